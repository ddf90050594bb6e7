using System;

namespace App
{
    public class Arrays1D
    {

	    /// <summary>
	    /// Sorts A[LO..HI] ascending with String.Compare in the current culture. It orders an index
	    /// array first and moves the strings only at the end. The copy-back covers indexes 1..HI,
	    /// so callers pass one-based arrays with LO = 1.
	    /// </summary>
	    public static void SortString(long LO, long HI, ref string[] A)
	    {
		    // Hybrid of insertion sort and complementary mergesort algorithms.
            double d;               // Divisor
		    long m;                 // Number of merge passes
		    long[] w;               // Array of boundary values
		    long i, r, j, k, t, s; 
		    string v;
		    long[] w0;              // Array for searching
		    long[] w1;              // Resulting array
		    bool flag;
            int A_compare;
		
		    // Create an initial array that is a permutation of [1..N]
            w0 = new long[HI + 1];
            w1 = new long[HI + 1];
		    // w0 and w1 both start as the identity permutation. Each merge pass reads one of them
		    // and writes the other.
		    for (i = LO; i < HI + 1; i++)
		    {
			    w0[i] = i;
			    w1[i] = i;
		    }

		    // Loop until HI-LO is less than 20
		    d = 1 + HI - LO;
		
		    // Splits the range into m runs of about d items, with m a power of 4 and d at most 20.
		    // For 100 items: d = 100, then 25, then 6.25, so m = 16.
		    m = 1;
		    while (d > 20) 
		    {
			    m *= 4;
			    d /= 4;
		    }	

		    // Create array of bounds
            w = new long[m + 1];
		    // Run ends are LO + floor(d * i). With LO = 1 and d = 6.25 they are 7, 13, 19, ... The
		    // last end is forced to HI so rounding cannot drop items.
		    for (i = 1; i < m; i++) w[i] = LO + (long)(d * i);
		    w[m] = HI;
		
		    // Straight insert between bounds
		    r = LO;
		    for (i = 1; i < m + 1; i++)
		    {
			    t = w[i];
			    k = r + 1;
			    // Insertion sort inside the run r..t. Only w0 is reordered; A stays untouched
			    // until the copy at the end.
			    for (; k < t + 1; k++)
			    {
				    // A(w0(k)) is inserted into the array
				    v = A[w0[k]];
				    j = k;
				    while (j > r)
				    {
					    A_compare = String.Compare(v, A[w0[j - 1]]);
					    // Strictly less only, so equal strings keep their input order.
					    if (A_compare < 0)
						    w0[j] = w0[j - 1];
					    else
						    break;
					    j -= 1;
				    }
				    // Correct only because w0[k] still equals k here: slots above k have not been
				    // touched yet.
				    w0[j] = k;
			    }
			    r = t + 1;
		    }
		    // flag true means the merge reads w0 and writes w1. Because m is a power of 4, the
		    // number of passes is even and the result always ends in w0.
		    flag = true;

		    // Merge w0 and w1 using the bounds
		    while (m > 1)
		    {
			    t = LO - 1;
			    if (flag)
			    {
				    // Merges adjacent runs pairwise: run i-1 (j..r) with run i (s..t). The merged
				    // run's end is then stored in w[i/2] for the next pass.
				    for (i = 2; i < m + 1; i += 2)
				    {
					    j = t + 1;
					    k = j;
					    r = w[i - 1];
					    s = r + 1;
					    t = w[i];

					    while (true)
					    {
                            A_compare = String.Compare(A[w0[j]], A[w0[s]]);
                            // Taking from the first run on ties keeps the sort stable.
                            if (A_compare <= 0)
						    {
							    w1[k] = w0[j];
							    k += 1;
							    j += 1;
							    if (j > r)
							    {
								    do					// Move remaining elements of the second list to the result
								    {
									    w1[k] = w0[s];
									    k += 1;
									    s += 1;
								    }
								    while (s < t + 1);
								    break;
							    }
						    }
						    else
						    {
							    w1[k] = w0[s];
							    k += 1;
							    s += 1;
							    if (s > t)
							    {
								    do					// Move remaining elements of the first list to the result
								    {
									    w1[k] = w0[j];
									    k += 1;
									    j += 1;
								    }
								    while (j < r + 1);
								    break;
							    }
						    }
					    }		// Row segment merge while	
					    w[i / 2] = t;
				    }			// Row merge for
			    }
			    else 
			    {
				    for (i = 2; i < m + 1; i += 2)
				    {
					    j = t + 1;
					    k = j;
					    r = w[i - 1];
					    s = r + 1;
					    t = w[i];

					    while (true)
					    {
                            A_compare = String.Compare(A[w1[j]], A[w1[s]]);
                            if (A_compare <= 0)
						    {
							    w0[k] = w1[j];
							    k += 1;
							    j += 1;
							    if (j > r)
							    {
								    do					// Move remaining elements of the second list to the result
								    {
									    w0[k] = w1[s];
									    k += 1;
									    s += 1;
								    }
								    while (s < t + 1);
								    break;                    // Exit loop
							    }
						    }
						    else
						    {
							    w0[k] = w1[s];
							    k += 1;
							    s += 1;
							    if (s > t)
							    {
								    do					// Move remaining elements of the first list to the result
								    {
									    w0[k] = w1[j];
									    k += 1;
									    j += 1;
								    }
								    while (j < r + 1);
								    break;
							    }
						    }
					    }		// Row segment merge while	
					    w[i / 2] = t;
				    }			// Row merge for
		    	}

		        // Halves the run count: 16, 8, 4, 2, 1 for the 100-item example.
		        m = m / 2;
		        flag = !flag;
		    }

		    // Copy result to A()
            string[] B = new string[HI + 1];
		    for (i = 1; i < HI + 1; i++)
		    {
			    B[i] = A[w0[i]];
		    }
		    for (i = 1; i < HI + 1; i++) A[i] = B[i];
		    B = new string[0];
	    } // End Function



        /// <summary>
        /// Same algorithm as SortString, comparing ints with the operators instead of
        /// String.Compare.
        /// </summary>
        public static void SortNumber(long LO, long HI, ref int[] A)
	    {
		    // Hybrid of insertion sort and complementary mergesort algorithms.

            // Divisor
            double d;
            // Number of merge passes
		    long m;
		    // Array of boundary values
            long[] w;
            long i, r, j, k, t, s;
		    int v;
		    // Array for searching
            long[] w0;
            // Resulting array
            long[] w1;
            bool flag;

		    // Create an initial array that is a permutation of [1..N]
            w0 = new long[HI + 1];
            w1 = new long[HI + 1];
		    for (i = LO; i < HI + 1; i++)
		    {
			    w0[i] = i;
			    w1[i] = i;
		    }

		    // Loop until HI-LO is less than 20
		    d = 1 + HI - LO;

		    m = 1;
		    while (d > 20) 
		    { 
			    m *= 4;
			    d /= 4;
		    }	

		    // Create array of bounds
            w = new long[m + 1];
		    for (i = 1; i < m; ++i) w[i] = LO + (long)(d * i);
		    w[m] = HI;

		    // Straight insert between bounds
		    r = LO;
		    for (i = 1; i < m + 1; i++)
		    {
			    t = w[i];

			    k = r + 1;

			    for (; k < t + 1; k++)
			    {
				    // A(w0(k)) is inserted into the array
				    v = A[w0[k]];
				    j = k;
				    while (j > r)
				    {
					    // Strictly greater only, so equal numbers keep their input order.
					    if (A[w0[j-1]] > v)
						    w0[j] = w0[j-1];
					    else
						    break;
					    --j;
				    }
				    w0[j] = k;
			    }
			    r = t + 1;
		    }
		    flag = true;

		    // Merge w0 and w1 using the bounds
		    while (m > 1)
		    {
			    t = LO - 1;

			    // Merge the column or row arrays				
			    if (flag)
			    {
				    for (i = 2; i < m + 1; i += 2)
				    {
					    j = t + 1;
					    k = j;
					    r = w[i - 1];
					    s = r + 1;
					    t = w[i];

					    while (true)
					    {
						    // The <= makes ties take from the first run, which keeps the merge
						    // stable.
						    if (A[w0[j]] <= A[w0[s]])
						    {
							    w1[k] = w0[j];
							    k += 1;
							    j += 1;
							    if (j > r)
							    {
								    do					// Move remaining elements of the second list to the result
								    {
									    w1[k] = w0[s];
									    k += 1;
									    s += 1;
								    }
								    while (s < t + 1);
                                    break;
							    }
						    }
						    else
						    {
							    w1[k] = w0[s];
							    k += 1;
							    s += 1;
							    if (s > t)
							    {
								    do					// Move remaining elements of the first list to the result
								    {
									    w1[k] = w0[j];
									    k += 1;
									    j += 1;
								    }
								    while (j < r + 1);
								    break;
							    }
						    }
					    }		// Row segment merge while	
					    w[i / 2] = t;
				    }			// Row merge for
			    }
			    else 
			    {
				    for (i = 2; i < m + 1; i += 2)
				    {
					    j = t + 1;
					    k = j;
					    r = w[i - 1];
					    s = r + 1;
					    t = w[i];

					    while (true)
					    {
						    if (A[w1[j]] <= A[w1[s]])
						    {
							    w0[k] = w1[j];
							    k += 1;
							    j += 1;
							    if (j > r)
							    {
								    do					// Move remaining elements of the second list to the result
								    {
									    w0[k] = w1[s];
									    k += 1;
									    s += 1;
								    }
								    while (s < t + 1);
								    break;
							    }
						    }
						    else
						    {
							    w0[k] = w1[s];
							    k += 1;
							    s += 1;
							    if (s > t)
							    {
								    do					// Move remaining elements of the first list to the result
								    {
									    w0[k] = w1[j];
									    k += 1;
									    j += 1;
								    }
								    while (j < r + 1);
								    break;
							    }
						    }
					    }		// Row segment merge while	
					    w[i / 2] = t;
				    }			// Row merge for
		    	}

                m = m / 2;
                flag = !flag;
		    }

		    // Copy result to A()
            int[] B = new int[HI + 1];
		    for (i = 1; i < HI + 1; i++)
		    {
			    B[i] = A[w0[i]];
		    }

		    for (i = 1; i < HI + 1; i++) A[i] = B[i];
		    B = new int[0];
	    } // End Function


        /// <summary>
        /// Expects sorted, one-based input in orig[1..origEnd]. A value is kept only when it
        /// differs from the next one, so one copy of each adjacent run survives. The last item is
        /// compared against the empty string.
        /// </summary>
        public static void RemoveDuplicates(ref string[] orig, ref int origEnd)
        {
            // remove duplicates
            string[] tempArr = new string[orig.GetUpperBound(0) + 1];
            int tempArrEnd = 0;
            string thisValue = "";
            string nextValue;

            for (int i = 1; i < origEnd + 1; i++)
            {
                thisValue = orig[i];

                nextValue = "";
                if (i + 1 < origEnd + 1)
                    nextValue = orig[i + 1];

                if (thisValue != nextValue)
                {
                    tempArrEnd++;
                    tempArr[tempArrEnd] = thisValue;
                }
            }

            // Replaces the caller's array with a new one of the same length. origEnd becomes the
            // count of kept values; slots above it hold null.
            orig = tempArr;
            origEnd = tempArrEnd;
        }

        /// <summary>
        /// Integer version. Here the last item is always kept, because the else branch adds it
        /// without any comparison.
        /// </summary>
        public static void RemoveDuplicatesNumber(ref int[] orig, ref int origEnd)
        {
            // remove duplicates
            int[] tempArr = new int[orig.GetUpperBound(0) + 1];
            int tempArrEnd = 0;
            int thisValue = 0;
            int nextValue = 0;

            for (int i = 1; i < origEnd + 1; i++)
            {
                thisValue = orig[i];

                if (i + 1 < origEnd + 1)
                {
                    nextValue = orig[i + 1];
                    if (thisValue != nextValue)
                    {
                        tempArrEnd++;
                        tempArr[tempArrEnd] = thisValue;
                    }
                }
                else
                {
                    // last record
                    tempArrEnd++;
                    tempArr[tempArrEnd] = thisValue;
                    break;
                }
            }

            orig = tempArr;
            origEnd = tempArrEnd;
        }

    } // END CLASS
} // END NAMESPACE
