/*
 * Holds six constant indexes, 0 through 5, one for each column of the six-wide string tables.
 */
using App;

namespace App
{
	public class IconList
	{
		public const int Caption = 0;
		public const int Show = 1;
		public const int Special = 2;
		public const int ClassName = 3;
		public const int AppExe = 4;
		public const int ImageName = 5;

		public IconList()
		{

		}
	}
}
