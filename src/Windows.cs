using System;
using System.Drawing;

namespace App
{
	/// <summary>
	/// Top-level windows: the taskbar's windows, windows that belong together, and each window's
	/// title, class, exe and icon.
	/// </summary>
	public class Windows
	{
		public static void SetUpSharedMemory()
		{
			throw new NotImplementedException("issue 4: Windows.SetUpSharedMemory");
		}

		public static void FreeSharedMemory()
		{
			throw new NotImplementedException("issue 4: Windows.FreeSharedMemory");
		}

		public static void GetTaskbarWindows()
		{
			throw new NotImplementedException("issue 4: Windows.GetTaskbarWindows");
		}

		public static void GetAssociatedWindows(IntPtr hWnd, IntPtr hOwner)
		{
			throw new NotImplementedException("issue 4: Windows.GetAssociatedWindows");
		}

		public static string GetWinExePath(IntPtr hWnd)
		{
			throw new NotImplementedException("issue 4: Windows.GetWinExePath");
		}

		public static Image GetWinExeIcon(string className, string exePath)
		{
			throw new NotImplementedException("issue 4: Windows.GetWinExeIcon");
		}

		public static string GetWindowTitle(IntPtr hWnd)
		{
			throw new NotImplementedException("issue 4: Windows.GetWindowTitle");
		}

		public static string GetWindowClassName(IntPtr hWnd)
		{
			throw new NotImplementedException("issue 4: Windows.GetWindowClassName");
		}

		public static bool IsSpecialWindow(IntPtr hWnd)
		{
			throw new NotImplementedException("issue 4: Windows.IsSpecialWindow");
		}
	}
}
