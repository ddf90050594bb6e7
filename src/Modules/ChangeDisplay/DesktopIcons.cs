using System;

namespace App.Modules.ChangeDisplay
{
	/// <summary>
	/// The desktop icon layout: names and positions of the icons of the desktop list view.
	/// </summary>
	public class DesktopIcons
	{
		/// <summary>
		/// 1-based rows of name, x, y.
		/// </summary>
		public static string[,] CurrentIcons = new string[256, 3];
		public static int CurrentIconsEnd = 0;

		public static void SetUpSharedMemory()
		{
			throw new NotImplementedException("issue 8: DesktopIcons.SetUpSharedMemory");
		}

		public static void FreeSharedMemory()
		{
			throw new NotImplementedException("issue 8: DesktopIcons.FreeSharedMemory");
		}

		public static void GetIconPositions()
		{
			throw new NotImplementedException("issue 8: DesktopIcons.GetIconPositions");
		}

		public static bool IsAutoArrange()
		{
			throw new NotImplementedException("issue 8: DesktopIcons.IsAutoArrange");
		}
	}
}
