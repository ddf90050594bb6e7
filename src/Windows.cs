using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Win32;

namespace App
{
	/// <summary>
	/// Top-level windows: the taskbar's windows, windows that belong together, and each window's
	/// title, class, exe and icon.
	/// </summary>
	public class Windows
	{
		private const string m_traceArea = "Windows";
		private const uint GW_OWNER = 4;

		/// <summary>
		/// The taskbar's button toolbar, the shell's process that owns it, and the memory taken in
		/// that process, where TB_GETBUTTON writes a button.
		/// </summary>
		private static IntPtr m_hToolbar = IntPtr.Zero;
		private static IntPtr m_hProcess = IntPtr.Zero;
		private static IntPtr m_sharedMemory = IntPtr.Zero;

		/// <summary>
		/// Finds the taskbar's button toolbar and takes memory for one button in the shell's
		/// process. Run again when the taskbar is created anew.
		/// </summary>
		public static void SetUpSharedMemory()
		{
			if (m_hProcess != IntPtr.Zero) FreeSharedMemory();

			m_hToolbar = Win32Windows.FindWindow("Shell_TrayWnd", null);
			m_hToolbar = Win32Windows.FindWindowEx(m_hToolbar, IntPtr.Zero, "ReBarWindow32", null);
			m_hToolbar = Win32Windows.FindWindowEx(m_hToolbar, IntPtr.Zero, "MSTaskSwWClass", null);
			m_hToolbar = Win32Windows.FindWindowEx(m_hToolbar, IntPtr.Zero, "ToolbarWindow32", null);
			Tracing.TraceAdd(m_traceArea, "taskbar toolbar: " + m_hToolbar);
			if (m_hToolbar == IntPtr.Zero) return;

			uint lProcessId;
			Win32Windows.GetWindowThreadProcessId(m_hToolbar, out lProcessId);
			m_hProcess = Win32ProcessThread.OpenProcess(Win32ProcessThread.PROCESS_VM_OPERATION
				| Win32ProcessThread.PROCESS_VM_READ | Win32ProcessThread.PROCESS_VM_WRITE, false, lProcessId);
			m_sharedMemory = Win32ProcessThread.VirtualAllocEx(m_hProcess, IntPtr.Zero,
				(UIntPtr)Marshal.SizeOf(typeof(Win32Struct.TBBUTTON)), Win32ProcessThread.MEM_COMMIT, Win32ProcessThread.PAGE_READWRITE);
		}

		public static void FreeSharedMemory()
		{
			if (m_hProcess == IntPtr.Zero) return;
			Win32ProcessThread.VirtualFreeEx(m_hProcess, m_sharedMemory, UIntPtr.Zero, Win32ProcessThread.MEM_RELEASE);
			Win32ProcessThread.CloseHandle(m_hProcess);
			m_sharedMemory = IntPtr.Zero;
			m_hProcess = IntPtr.Zero;
		}

		/// <summary>
		/// Fills WindowsLists.TaskbarButtonHwnds and WindowsLists.TaskbarWindows from row 1 with the
		/// windows of the taskbar's buttons, special windows left out. A button's data begins with
		/// its window's handle.
		/// </summary>
		public static void GetTaskbarWindows()
		{
			WindowsLists.TaskbarButtonHwnds = new string[256, 3];
			WindowsLists.TaskbarButtonHwndsEnd = 0;
			WindowsLists.TaskbarWindows = new string[256, 6];
			WindowsLists.TaskbarWindowsEnd = 0;
			if (m_sharedMemory == IntPtr.Zero) return;

			int lCount = (int)Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_BUTTONCOUNT, IntPtr.Zero, IntPtr.Zero);
			for (int i = 0; i < lCount && WindowsLists.TaskbarButtonHwndsEnd < 255; i++)
			{
				Win32Struct.TBBUTTON lButton = new Win32Struct.TBBUTTON();
				IntPtr lHwnd = IntPtr.Zero;
				UIntPtr lRead;
				Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_GETBUTTON, (IntPtr)i, m_sharedMemory);
				Win32ProcessThread.ReadProcessMemory(m_hProcess, m_sharedMemory, ref lButton, (UIntPtr)Marshal.SizeOf(lButton), out lRead);
				Win32ProcessThread.ReadProcessMemory(m_hProcess, lButton.dwData, ref lHwnd, (UIntPtr)IntPtr.Size, out lRead);
				if (lHwnd == IntPtr.Zero || IsSpecialWindow(lHwnd)) continue;

				int lRow = ++WindowsLists.TaskbarButtonHwndsEnd;
				WindowsLists.TaskbarButtonHwnds[lRow, TaskbarButtonHwnd.WindowHwnd] = lHwnd.ToString();
				WindowsLists.TaskbarButtonHwnds[lRow, TaskbarButtonHwnd.OwnerHwnd] = Win32Windows.GetWindow(lHwnd, GW_OWNER).ToString();
				WindowsLists.TaskbarButtonHwnds[lRow, TaskbarButtonHwnd.ButtonID] = lButton.idCommand.ToString();
			}

			for (int i = 1; i < WindowsLists.TaskbarButtonHwndsEnd + 1; i++)
			{
				IntPtr lHwnd = (IntPtr)Convert.ToInt64(WindowsLists.TaskbarButtonHwnds[i, TaskbarButtonHwnd.WindowHwnd]);
				IntPtr lOwner = (IntPtr)Convert.ToInt64(WindowsLists.TaskbarButtonHwnds[i, TaskbarButtonHwnd.OwnerHwnd]);
				// The windows that belong with this one are counted from its owner, or from itself
				// when it has none.
				GetAssociatedWindows(lHwnd, lOwner == IntPtr.Zero ? lHwnd : lOwner);

				WindowsLists.TaskbarWindowsEnd = i;
				WindowsLists.TaskbarWindows[i, TaskbarWindows.Hwnd] = lHwnd.ToString();
				WindowsLists.TaskbarWindows[i, TaskbarWindows.OwnerWnd] = lOwner.ToString();
				WindowsLists.TaskbarWindows[i, TaskbarWindows.Title] = GetWindowTitle(lHwnd);
				WindowsLists.TaskbarWindows[i, TaskbarWindows.ClassName] = GetWindowClassName(lHwnd);
				WindowsLists.TaskbarWindows[i, TaskbarWindows.ExePath] = GetWinExePath(lHwnd);
				WindowsLists.TaskbarWindows[i, TaskbarWindows.NumWindows] = WindowsLists.AssociatedWindowsEnd.ToString();
			}
			Tracing.TraceAdd(m_traceArea, "taskbar windows: " + WindowsLists.TaskbarWindowsEnd);
		}

		/// <summary>
		/// Fills WindowsLists.AssociatedWindows from row 1 with the visible top-level windows that
		/// belong together: hOwner itself and every window that hOwner owns (hWnd among them).
		/// </summary>
		public static void GetAssociatedWindows(IntPtr hWnd, IntPtr hOwner)
		{
			WindowsLists.AssociatedWindows = new string[256, 6];
			WindowsLists.AssociatedWindowsEnd = 0;
			Win32Windows.EnumCallBackDelegate lCallBack = delegate(IntPtr hWindow, int lParam)
			{
				if (WindowsLists.AssociatedWindowsEnd == 255) return false;
				if (!Win32Windows.IsWindowVisible(hWindow)) return true;
				if (hWindow != hOwner && Win32Windows.GetWindow(hWindow, GW_OWNER) != hOwner) return true;

				int lRow = ++WindowsLists.AssociatedWindowsEnd;
				WindowsLists.AssociatedWindows[lRow, TaskbarWindows.Hwnd] = hWindow.ToString();
				WindowsLists.AssociatedWindows[lRow, TaskbarWindows.OwnerWnd] = hOwner.ToString();
				WindowsLists.AssociatedWindows[lRow, TaskbarWindows.Title] = GetWindowTitle(hWindow);
				WindowsLists.AssociatedWindows[lRow, TaskbarWindows.ClassName] = GetWindowClassName(hWindow);
				WindowsLists.AssociatedWindows[lRow, TaskbarWindows.ExePath] = GetWinExePath(hWindow);
				return true;
			};
			Win32Windows.EnumWindows(lCallBack, 0);
		}

		/// <summary>
		/// The full path of the exe of the window's process, or "" when it cannot be read.
		/// </summary>
		public static string GetWinExePath(IntPtr hWnd)
		{
			uint lProcessId;
			Win32Windows.GetWindowThreadProcessId(hWnd, out lProcessId);
			IntPtr lProcess = Win32ProcessThread.OpenProcess(Win32ProcessThread.PROCESS_QUERY_INFORMATION
				| Win32ProcessThread.PROCESS_VM_READ, false, lProcessId);
			if (lProcess == IntPtr.Zero) return "";
			StringBuilder lSb = new StringBuilder(260);
			Win32ProcessThread.GetModuleFileNameEx(lProcess, IntPtr.Zero, lSb, (uint)lSb.Capacity);
			Win32ProcessThread.CloseHandle(lProcess);
			return lSb.ToString();
		}

		/// <summary>
		/// The small icon of the exe, or the generic window icon when there is no exe to take it
		/// from.
		/// </summary>
		public static Image GetWinExeIcon(string className, string exePath)
		{
			if (File.Exists(exePath))
				return new Icon(Icon.ExtractAssociatedIcon(exePath), 16, 16).ToBitmap();
			return new Bitmap(AppGlobal.Run.ImagesFolder + "/window_16_256.ico");
		}

		public static string GetWindowTitle(IntPtr hWnd)
		{
			StringBuilder lSb = new StringBuilder(256);
			Win32Windows.GetWindowText(hWnd, lSb, lSb.Capacity);
			return lSb.ToString();
		}

		public static string GetWindowClassName(IntPtr hWnd)
		{
			StringBuilder lSb = new StringBuilder(256);
			Win32Windows.GetClassName(hWnd, lSb, lSb.Capacity);
			return lSb.ToString();
		}

		/// <summary>
		/// The desktop, the taskbar and this program's own windows, which are never picked or
		/// hidden.
		/// </summary>
		public static bool IsSpecialWindow(IntPtr hWnd)
		{
			if (hWnd == Win32Windows.GetDesktopWindow()) return true;
			if (hWnd == Win32Windows.FindWindow("Progman", null)) return true;
			if (hWnd == Win32Windows.FindWindow("Shell_TrayWnd", null)) return true;
			uint lProcessId;
			Win32Windows.GetWindowThreadProcessId(hWnd, out lProcessId);
			return lProcessId == (uint)Process.GetCurrentProcess().Id;
		}
	}
}
