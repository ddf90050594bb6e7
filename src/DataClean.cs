using System;

namespace App
{
	/// <summary>
	/// The "dataclean" action: cleans the ticked preset and custom items and writes cleanlog.txt.
	/// </summary>
	public class DataClean
	{
		public static void Clean()
		{
			throw new NotImplementedException("issue 9: DataClean.Clean");
		}
	}
}
