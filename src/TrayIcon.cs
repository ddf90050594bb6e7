/*
 * Declares shared tray-icon state: three integer check-state constants and a static holder of
 * fixed-size arrays. Each array has a matching End counter that starts at zero. Each string table
 * has 101 rows and 6 columns, matching IconList's six column indexes.
 */
namespace App
{
	public class TrayIconCheckState
	{
		public const int False = 0;
		public const int True = 1;
		public const int Indeterminate = 2;

		public TrayIconCheckState()
		{

		}
	}

	public class IconLists
	{
		//// Master Icon lists ////
		public static TrayIcon[] TrayIcons = new TrayIcon[101];
		public static int TrayIconsEnd = 0;

		//// duplicates of current icon lists ////
		public static string[,] VisibleIcons = new string[101, 6];
		public static int VisibleIconsEnd = 0;

		public static string[,] ListedShowIcons = new string[101, 6];
		public static int ListedShowIconsEnd = 0;

		public static string[,] ListedHideIcons = new string[101, 6];
		public static int ListedHideIconsEnd = 0;

		public static string[,] ListedOffIcons = new string[101, 6];
		public static int ListedOffIconsEnd = 0;

		public static string[,] NonListedIcons = new string[101, 6];
		public static int NonListedIconsEnd = 0;

		public static string[,] WndsWithSameOwnerWnd = new string[101, 6];
		public static int WndsWithSameOwnerWndEnd = 0;

		public IconLists()
		{

		}
	}
}
