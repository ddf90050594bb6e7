using System;

namespace App
{
    public class Arrays2D
    {

        public static void SortString(long LO, long HI, ref string[,] A, int sortColumn,
            string sortType, string sortDirection)
        {
		    // Hybrid of insertion sort and complementary mergesort algorithms.
		    // Returns a one base array.

            // Divisor
            double d;
            // Number of merge passes
		    long m;
		    // Array of boundary values
            long[] w;
            long i, r, j, k, t, s;
		    // Current value
		    string v;
		    int G;
		    // Array for searching
            long[] w0;
            // Resulting array
            long[] w1;
            bool flag;

            int A_compare = 0;

		    // Create an initial array that is a permutation of [1..N]
            w0 = new long[HI + 1];
            w1 = new long[HI + 1];
		    for (i = LO; i < HI + 1; i++)
		    {
			    w0[i] = i;
			    w1[i] = i;
		    }

		    // Loop until HI-LO is less than 20 ('let's say 20' part)
		    d = 1 + HI - LO;

		    m = 1;
		    while (d > 20)
		    {
			    m *= 4;
			    d /= 4;
		    }

		    // Create array of bounds
            w = new long[m + 1];
		    for (i = 1; i < m; i++) w[i] = LO + (long)(d * i);
		    w[m] = HI;

		    // Straight insert between bounds
		    r = LO;
		    for (i = 1; i < m + 1; i++)
		    {
			    t = w[i];
			    k = r + 1;

			    for (; k < t + 1; k++)
			    {
				    v = A[w0[k], sortColumn];
					
				    j = k;
						
				    while (j > r)
				    {
					    // Only "text" and "number" set A_compare. Any other sortType leaves the
					    // value from the previous comparison in place.
					    switch (sortType)
                        {
                            case "text":
                                A_compare = String.Compare(v, A[w0[j - 1], sortColumn]);
                                break;
                            case "number":
                                // compare the numbers
                                if (System.Convert.ToDouble(v) < System.Convert.ToDouble(A[w0[j - 1], sortColumn]))
                                {
                                    A_compare = -1;
                                }
                                else if (System.Convert.ToDouble(v) > System.Convert.ToDouble(A[w0[j - 1], sortColumn]))
                                {
                                    A_compare = 1;
                                }
                                else
                                {
                                    A_compare = 0;
                                }
                                break;
                        }

                        if (A_compare < 0)
							    w0[j] = w0[j - 1];
						    else
							    break;
						    j -= 1;
					    }
					    // Valid because w0[k] is still k while row k is being inserted.
					    w0[j] = k;

			    } // Insert sort for
			    r = t + 1; 
		    }

		    flag = true;

		    // Merge w0 and w1 using the bounds
		    while (m > 1)
		    {
			    t = LO - 1;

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
                            switch (sortType)
                            {
                                case "text":
                                    A_compare = String.Compare(A[w0[j], sortColumn], A[w0[s], sortColumn]);
                                    break;
                                case "number":
                                    // compare the numbers
                                    if (System.Convert.ToDouble(A[w0[j], sortColumn]) < System.Convert.ToDouble(A[w0[s], sortColumn]))
                                    {
                                        A_compare = -1;
                                    }
                                    else if (System.Convert.ToDouble(A[w0[j], sortColumn]) > System.Convert.ToDouble(A[w0[s], sortColumn]))
                                    {
                                        A_compare = 1;
                                    }
                                    else
                                    {
                                        A_compare = 0;
                                    }
                                    break;
                            }

                            // Ties take from the first run, so rows with equal keys keep their
                            // input order in the ascending pass.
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
                            switch (sortType)
                            {
                                case "text":
                                    A_compare = String.Compare(A[w1[j], sortColumn], A[w1[s], sortColumn]);
                                    break;
                                case "number":
                                    // compare the numbers
                                    if (System.Convert.ToDouble(A[w1[j], sortColumn]) < System.Convert.ToDouble(A[w1[s], sortColumn]))
                                    {
                                        A_compare = -1;
                                    }
                                    else if (System.Convert.ToDouble(A[w1[j], sortColumn]) > System.Convert.ToDouble(A[w1[s], sortColumn]))
                                    {
                                        A_compare = 1;
                                    }
                                    else
                                    {
                                        A_compare = 0;
                                    }
                                    break;
                            }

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
		    int sortMatrixEnd = A.GetUpperBound(1);
            int COL;
            // Rows are staged in sortMatrix, because w0 refers to the original row positions and
            // writing into A directly would overwrite rows not yet copied.
            string[,] sortMatrix = new string[HI + 1, sortMatrixEnd + 1];
		    for (i = 1; i < HI + 1; i++)
		    {
			    long I = w0[i];
			    for (COL = 0; COL < sortMatrixEnd + 1; COL++) sortMatrix[i, COL] = A[I, COL];
		    }

            switch (sortDirection)
            {
                case "asc":
                    // a to z or 0 to 9
                    for (i = 1; i < HI + 1; i++)
                    {
                        for (COL = 0; COL < sortMatrixEnd + 1; COL++)
                            A[i, COL] = sortMatrix[i, COL];
                    }
                    break;
                // "desc" reverses the ascending result, which also reverses the order of rows with
                // equal keys. Any direction other than "asc" or "desc" leaves A unchanged.
                case "desc":
                    // reverse
                    G = 0;
                    for (i = HI; i > 0; i--)
                    {
                        G++;
                        for (COL = 0; COL < sortMatrixEnd + 1; COL++)
                            A[G, COL] = sortMatrix[i, COL];
                    }
                    break;
            }

            sortMatrix = new string[0, sortMatrixEnd];
	    }



        /// <summary>
        /// Integer-row version of SortString. It is always ascending; sortDirection is not read.
        /// </summary>
        public static void SortNumber(long LO, long HI, ref int[,] A, int sortColumn, string sortDirection)
        {
		    // Hybrid of insertion sort and complementary mergesort algorithms

		    //Returns a one base array.

            // Divisor
            double d;
            // Number of merge passes
		    long m;
		    // Array of boundary values
            long[] w;
            long i, r, j, k, t, s;
		    // Current value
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

		    // Loop until HI-LO is less than 20 ('let's say 20' part)
		    d = 1 + HI - LO;

		    m = 1;
		    while (d > 20)
		    {
			    m *= 4;
			    d = d / 4;
		    }

		    // Create array of bounds
            w = new long[m + 1];
		    for (i = 1; i < m; i++) w[i] = LO + (long)(d * i);
		    w[m] = HI;

            // Straight insert between bounds
		    r = LO;
		    for (i = 1; i < m + 1; i++)
		    {
			    t = w[i];
			    k = r + 1;

			    for (; k < t + 1; k++)
			    {
				    v = A[w0[k], sortColumn];
					
				    j = k;
						
				    while (j > r)
				    {
					    // Strictly greater only, so rows with equal keys keep their order.
					    if (A[w0[j-1], sortColumn] > v)
						    w0[j] = w0[j - 1];
					    else
						    break;
					    j -= 1;
				    }
				    w0[j] = k;

			    } // Insert sort for

			    r = t + 1;
		    }

		    flag = true;

		    while (m > 1)
		    {
			    t = LO - 1;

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
                            if (A[w0[j], sortColumn] <= A[w0[s], sortColumn])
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
                            if (A[w1[j], sortColumn] <= A[w1[s], sortColumn])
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
            int sortMatrixEnd = A.GetUpperBound(1);
            int COL; //sortMatrixEnd would not allow for direct comparison
            int[,] sortMatrix = new int[HI + 1, sortMatrixEnd + 1];
		    for (i = 1; i < HI + 1; i++)
		    {
			    long I = w0[i];
			    for (COL = 0; COL < sortMatrixEnd + 1; COL++) sortMatrix[i, COL] = A[I, COL];
		    }

            // a to z or 0 to 9
            for (i = 1; i < HI + 1; i++)
            {
                for (COL = 0; COL < sortMatrixEnd + 1; COL++) A[i, COL] = sortMatrix[i, COL];
            }

            sortMatrix = new int[0, sortMatrixEnd];
	    }


        /// <summary>
        /// Input must already be grouped so that equal referenceColumn values sit in consecutive
        /// rows. Each group is sorted on its own by sortColumn, and groups keep their order. orig
        /// is replaced with the result.
        /// </summary>
        public static void SortString2Columns(
            ref string[,] orig, // by ref is important
            int origEnd, 
            int referenceColumn,
            int sortColumn,
            string sortType,
            string sortDirection)
        {
            // NOTE: this is a special sort that sorts each run of rows
            // sharing the same value in a reference column.

            string[,] outputArr = new string[orig.GetUpperBound(0) + 1, orig.GetUpperBound(1) + 1];     // output array
            int outputArrEnd = 0;                                                         // output row counter
            string[,] tempArr = new string[orig.GetUpperBound(0) + 1, orig.GetUpperBound(1) + 1];
            int tempArrEnd = 0;

            int j = 0;
            string thisID = "";
            string lastID = "";
            int i = 0;
            int col = 0;

            while (j < origEnd)
            {
                j++;
                thisID = orig[j, referenceColumn];
                // A group is collected in tempArr until the reference value changes. The group is
                // then sorted, appended to outputArr, and the current row starts the next group.
                if (tempArrEnd > 0)     // at least a second row should be in the array
                {
                    if (thisID == lastID)
                    {
                        tempArrEnd += 1;
                        col = 0;
                        for (; col < orig.GetUpperBound(1) + 1; col++)
                            tempArr[tempArrEnd, col] = orig[j, col];
                    }
                    else
                    {
                        // done storing matching IDs so sort and store the contents of the
                        // sort array in the output array

                        long LO = 1;
                        long HI = tempArrEnd;
                        // sortMatrix refers to the same array as tempArr, so the sort reorders
                        // tempArr in place, and the copy below reads the sorted rows.
                        string[,] sortMatrix = tempArr;

                        long[] w0 = new long[tempArrEnd + 1];
                        long[] w1 = new long[tempArrEnd + 1];
                        for (i = 1; i < tempArrEnd + 1; i++)
                        {
                            w0[i] = i;
                            w1[i] = i;
                        }

                        // note that we already know by virtue of being in this sub, that these
                        // records have identical IDs, so we can go ahead and sort
                        if (sortType == "text")
                        {
                            if (sortDirection == "asc")
                                SortString(LO, HI, ref sortMatrix, sortColumn, "text", "asc");
                            else if (sortDirection == "desc")
                                SortString(LO, HI, ref sortMatrix, sortColumn, "text", "desc");
                        }

                        else if (sortType == "number")
                        {
                            if (sortDirection == "asc")
                                SortString(LO, HI, ref sortMatrix, sortColumn, "number", "asc");
                            else if (sortDirection == "desc")
                                SortString(LO, HI, ref sortMatrix, sortColumn, "number", "desc");
                        }

                        i = 1;
                        for (; i < tempArrEnd + 1; i++)
                        {
                            outputArrEnd += 1;
                            col = 0;
                            for (; col < orig.GetUpperBound(1) + 1; col++)
                                outputArr[outputArrEnd, col] = tempArr[i, col];
                        }

                        // start a new temporary sort array
                        tempArrEnd = 0;

                        tempArrEnd += 1;
                        col = 0;
                        for (; col < orig.GetUpperBound(1) + 1; col++)
                            tempArr[tempArrEnd, col] = orig[j, col];

                        lastID = thisID;
                    }
                }
                else
                {
                    // first row
                    tempArrEnd += 1;
                    col = 0;
                    for (; col < orig.GetUpperBound(1) + 1; col++)
                        tempArr[tempArrEnd, col] = orig[j, col];

                    lastID = thisID;
                }
            }

            // The last group never meets a change of reference value inside the loop, so it is
            // sorted and appended here.
            SortString(1, tempArrEnd, ref tempArr, sortColumn, sortType, sortDirection);
            i = 1;
            for (; i < tempArrEnd + 1; i++)
            {
                outputArrEnd += 1;
                col = 0;
                for (; col < orig.GetUpperBound(1) + 1; col++)
                    outputArr[outputArrEnd, col] = tempArr[i, col];
            }

            orig = outputArr;
        }



        /// <summary>
        /// Integer version. Each group is sorted ascending only.
        /// </summary>
        public static void SortNumber2Columns(
            ref int[,] orig,
            int origEnd,
            int referenceColumn, 
            int sortColumn)
        {
            // NOTE: this is a special sort that sorts each run of rows
            // sharing the same value in a reference column.

            int[,] outputArr = new int[orig.GetUpperBound(0) + 1, orig.GetUpperBound(1) + 1];     // output array
            int outputArrEnd = 0;                                                         // output row counter
            int[,] tempArr = new int[orig.GetUpperBound(0) + 1, orig.GetUpperBound(1) + 1];
            int tempArrEnd = 0;

            int j = 1;
            int thisID = 0;
            int lastID = 0;
            int i = 0;
            int col = 0;

            while (j < origEnd + 1)
            {
                thisID = orig[j, referenceColumn];
                if (tempArrEnd > 0)     // at least a second row should be in the array
                {
                    if (thisID == lastID)
                    {
                        tempArrEnd += 1;
                        col = 0;
                        for (; col < orig.GetUpperBound(1) + 1; col++)
                            tempArr[tempArrEnd, col] = orig[j, col];
                    }
                    else
                    {
                        long LO = 1;
                        long HI = tempArrEnd;
                        int[,] sortMatrix = tempArr;

                        // done storing matching IDs, so sort array
                        long[] w0 = new long[tempArrEnd + 1];
                        long[] w1 = new long[tempArrEnd + 1];
                        i = 1;
                        for (; i < tempArrEnd + 1; i++)
                        {
                            w0[i] = i;
                            w1[i] = i;
                        }

                        // note that we already know by virtue of being in this sub, that these
                        // records have identical IDs, so we can go ahead and sort

                        // sort in ascending order
                        SortNumber(LO, HI, ref sortMatrix, sortColumn, "asc");

                        i = 1;
                        for (; i < tempArrEnd + 1; i++)
                        {
                            outputArrEnd += 1;
                            col = 0;
                            for (; col < orig.GetUpperBound(1) + 1; col++)
                                outputArr[outputArrEnd, col] = tempArr[i, col];
                        }

                        // start a new temporary sort array
                        tempArrEnd = 0;

                        tempArrEnd += 1;
                        col = 0;
                        for (; col < orig.GetUpperBound(1) + 1; col++)
                            tempArr[tempArrEnd, col] = orig[j, col];

                        lastID = thisID;
                    }
                }
                else
                {
                    // first row
                    tempArrEnd += 1;
                    col = 0;
                    for (; col < orig.GetUpperBound(1) + 1; col++)
                        tempArr[tempArrEnd, col] = orig[j, col];

                    lastID = thisID;
                }


                j += 1;
            }

            // The last group never meets a change of reference value inside the loop, so it is
            // sorted and appended here.
            SortNumber(1, tempArrEnd, ref tempArr, sortColumn, "asc");
            for (i = 1; i < tempArrEnd + 1; i++)
            {
                outputArrEnd++;
                col = 0;
                for (; col < orig.GetUpperBound(1) + 1; col++)
                    outputArr[outputArrEnd, col] = tempArr[i, col];
            }

            orig = outputArr;
        }


    } // END CLASS
} // END NAMESPACE
