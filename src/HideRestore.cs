using System;
using System.Text;
using Win32;

namespace App
{
	/// <summary>
	/// The "hide" action: hides what the settings say and restores exactly that.
	/// Hide puts each window it hides into the list of its group (WindowsLists.BlackWindows,
	/// WhiteWindows or NonListedWindows), and the desktop parts it hides into flags; Restore shows
	/// the groups again in the order of AppSettings.WinRestoreOrder, then the desktop parts.
	/// </summary>
	public class HideRestore
	{
		const string m_traceArea = "HideRestore";

		const int WM_CLOSE = 0x0010;

		// Hides the windows that appear while hidden (HideNewWindows)
		static System.Windows.Forms.Timer tmrHideNew;

		// The window groups that the last Hide hid
		static bool m_hideBlack = false;
		static bool m_hideWhite = false;
		static bool m_hideOther = false;

		// The desktop parts that the last Hide hid
		static bool m_taskbarHidden = false;
		static bool m_clockHidden = false;
		static bool m_desktopIconsHidden = false;
		static bool m_wallpaperHidden = false;
		static bool m_trayIconsHidden = false;
		static bool m_volumeSet = false;

		public static void SetUpTimer()
		{
			tmrHideNew = new System.Windows.Forms.Timer();
			tmrHideNew.Interval = 500;
			tmrHideNew.Tick += new EventHandler(tmrHideNew_Tick);
			// Only Hide enables it, with HideNewWindows; Restore disables it.
			tmrHideNew.Enabled = false;
		}

		/// <summary>
		/// Shows the focus form on top and clicks its one pixel (screen 0,20), so that this program
		/// has the last input and may bring the settings window to the front. The cursor goes back
		/// where it was.
		/// </summary>
		public static void SetUpGetFocus()
		{
			GetFocusForm lForm = AppGlobal.Run.GetFocusForm;
			lForm.Clicked = false;
			lForm.Show();
			Win32Windows.SetForegroundWindow(lForm.Handle);
			Win32Struct.POINT lCursor = new Win32Struct.POINT();
			Win32Mouse.GetCursorPos(ref lCursor);
			Win32Mouse.SetCursorPos(0, 20);
			Win32Mouse.mouse_event(Win32Mouse.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
			Win32Mouse.mouse_event(Win32Mouse.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
			Win32Mouse.SetCursorPos(lCursor.x, lCursor.y);
		}

		/// <summary>
		/// Shows the hidden window groups in the order of WinRestoreOrder, then the desktop parts,
		/// tray icons and volume that Hide changed.
		/// </summary>
		public static void Restore()
		{
			Tracing.TraceAdd(m_traceArea, "Restore()");
			tmrHideNew.Enabled = false;

			char[] lSplitter = {','};
			foreach (string lGroup in AppSettings.WinRestoreOrder.Split(lSplitter))
				switch (lGroup) {
				case "Black List":
					RestoreWindows(WindowsLists.BlackWindows, ref WindowsLists.BlackWindowsEnd);
					break;
				case "White List":
					RestoreWindows(WindowsLists.WhiteWindows, ref WindowsLists.WhiteWindowsEnd);
					break;
				case "Other Windows":
					RestoreWindows(WindowsLists.NonListedWindows, ref WindowsLists.NonListedWindowsEnd);
					break;
				}
			m_hideBlack = false;
			m_hideWhite = false;
			m_hideOther = false;

			if (m_taskbarHidden) SpecialWindows.Taskbar(true);
			if (m_clockHidden) SpecialWindows.Clock(true);
			if (m_desktopIconsHidden) SpecialWindows.Desktop(true);
			if (m_wallpaperHidden) SpecialWindows.Wallpaper(true);
			if (m_trayIconsHidden) TrayIcons.RestoreIcons();
			if (m_volumeSet) Audio.MasterVolume(true);
			m_taskbarHidden = false;
			m_clockHidden = false;
			m_desktopIconsHidden = false;
			m_wallpaperHidden = false;
			m_trayIconsHidden = false;
			m_volumeSet = false;

			// The activate image turns to idle a second later, as HideMode is then "show".
			AppTrayIcon.Image("activate");
			AppGlobal.Run.HideMode = "show";
		}

		/// <summary>
		/// Hides what the settings say; Restore puts it back.
		/// With the black list on its windows are hidden, or every window with HideAllActiveWins;
		/// with the white list on every window that is not on it is hidden.
		/// </summary>
		public static void Hide()
		{
			Tracing.TraceAdd(m_traceArea, "Hide()");
			m_hideBlack = AppSettings.BlackListEnabled;
			m_hideWhite = AppSettings.BlackListEnabled && AppSettings.HideAllActiveWins && !AppSettings.WhiteListEnabled;
			m_hideOther = (AppSettings.BlackListEnabled && AppSettings.HideAllActiveWins) || AppSettings.WhiteListEnabled;
			WindowsLists.BlackWindowsEnd = 0;
			WindowsLists.WhiteWindowsEnd = 0;
			WindowsLists.NonListedWindowsEnd = 0;

			IntPtr lActive = IntPtr.Zero;
			if (AppSettings.BlackListEnabled && AppSettings.CloseActiveWin) lActive = Win32Windows.GetForegroundWindow();
			GetVisibleWindows();
			HideVisibleWindows(lActive);
			if (AppSettings.WhiteListEnabled && AppSettings.BringWinToTop) BringFirstWhiteWindowToTop();

			m_taskbarHidden = AppSettings.HideTaskbar;
			if (m_taskbarHidden) SpecialWindows.Taskbar(false);
			// The clock goes with the taskbar; the settings grey its option out then.
			m_clockHidden = AppSettings.HideClock && !AppSettings.HideTaskbar;
			if (m_clockHidden) SpecialWindows.Clock(false);
			m_desktopIconsHidden = AppSettings.HideDesktopIcons;
			if (m_desktopIconsHidden) SpecialWindows.Desktop(false);
			m_wallpaperHidden = AppSettings.HideWallpaper;
			if (m_wallpaperHidden) SpecialWindows.Wallpaper(false);
			m_trayIconsHidden = AppSettings.TrayIconsEnabled;
			if (m_trayIconsHidden) TrayIcons.HideIcons();
			m_volumeSet = AppSettings.SetSoundVolume && AppGlobal.Run.AudioExists;
			if (m_volumeSet) Audio.MasterVolume(false);

			AppTrayIcon.Image("hide");
			AppGlobal.Run.HideMode = "hide";
			// HideNewWindows is an option of the black list
			tmrHideNew.Enabled = AppSettings.BlackListEnabled && AppSettings.HideNewWindows;
		}

		private static void tmrHideNew_Tick(object sender, EventArgs e)
		{
			GetVisibleWindows();
			HideVisibleWindows(IntPtr.Zero);
		}

		/// <summary>
		/// Fills WindowsLists.VisibleWindows with the visible top-level windows, in the order of
		/// EnumWindows (top first), leaving out this program's own and the special windows.
		/// </summary>
		private static void GetVisibleWindows()
		{
			WindowsLists.VisibleWindowsEnd = 0;
			Win32Windows.EnumWindows(new Win32Windows.EnumCallBackDelegate(AddVisibleWindow), 0);
		}

		private static bool AddVisibleWindow(IntPtr hWnd, int lParam)
		{
			if (!Win32Windows.IsWindowVisible(hWnd)) return true;
			uint lProcessId;
			Win32Windows.GetWindowThreadProcessId(hWnd, out lProcessId);
			if (lProcessId == (uint)System.Diagnostics.Process.GetCurrentProcess().Id) return true;
			if (Windows.IsSpecialWindow(hWnd)) return true;
			// rows are 1-based, so a list of 256 rows holds 255 windows
			if (WindowsLists.VisibleWindowsEnd == WindowsLists.VisibleWindows.GetUpperBound(0)) return false;

			StringBuilder lTitle = new StringBuilder(256);
			Win32Windows.GetWindowText(hWnd, lTitle, lTitle.Capacity);
			StringBuilder lClass = new StringBuilder(256);
			Win32Windows.GetClassName(hWnd, lClass, lClass.Capacity);
			int i = ++WindowsLists.VisibleWindowsEnd;
			WindowsLists.VisibleWindows[i, CurrentWindows.Hwnd] = hWnd.ToString();
			WindowsLists.VisibleWindows[i, CurrentWindows.OwnerWnd] = Win32Windows.GetWindow(hWnd, (uint)Win32Windows.WindowRelationship.Owner).ToString();
			WindowsLists.VisibleWindows[i, CurrentWindows.Title] = lTitle.ToString();
			WindowsLists.VisibleWindows[i, CurrentWindows.ClassName] = lClass.ToString();
			WindowsLists.VisibleWindows[i, CurrentWindows.ListOrder] = "0";
			WindowsLists.VisibleWindows[i, CurrentWindows.TaskbarOrder] = "";
			return true;
		}

		/// <summary>
		/// Hides each visible window whose group is to be hidden and adds it to its group's list
		/// (ListOrder: the row of the list it matched). The window active is closed instead.
		/// </summary>
		private static void HideVisibleWindows(IntPtr active)
		{
			for (int i = 1; i < WindowsLists.VisibleWindowsEnd + 1; i++) {
				IntPtr lHwnd = (IntPtr)Convert.ToInt64(WindowsLists.VisibleWindows[i, CurrentWindows.Hwnd]);
				string lTitle = WindowsLists.VisibleWindows[i, CurrentWindows.Title];
				string lClass = WindowsLists.VisibleWindows[i, CurrentWindows.ClassName];
				// The black list sorts only while it is on; then a window on both lists counts as
				// black-listed.
				int lBlackRow = 0;
				if (AppSettings.BlackListEnabled) lBlackRow = ListRow(AppSettings.WinBlackList, AppSettings.WinBlackListEnd, lTitle, lClass);
				int lWhiteRow = ListRow(AppSettings.WinWhiteList, AppSettings.WinWhiteListEnd, lTitle, lClass);
				bool lHide;
				if (lBlackRow > 0) lHide = m_hideBlack;
				else if (lWhiteRow > 0) lHide = m_hideWhite;
				else lHide = m_hideOther;
				if (!lHide) continue;

				if (lHwnd == active) {
					Tracing.TraceAdd(m_traceArea, "close " + lHwnd + " " + lClass + " " + lTitle);
					Win32Windows.PostMessage(lHwnd, WM_CLOSE, 0, 0);
					continue;
				}
				Tracing.TraceAdd(m_traceArea, "hide " + lHwnd + " " + lClass + " " + lTitle);
				Win32Windows.ShowWindow(lHwnd, Win32Windows.ShowWindowCommands.SW_HIDE);
				if (lBlackRow > 0) {
					WindowsLists.VisibleWindows[i, CurrentWindows.ListOrder] = Convert.ToString(lBlackRow);
					AddWindow(WindowsLists.BlackWindows, ref WindowsLists.BlackWindowsEnd, i);
				} else if (lWhiteRow > 0) {
					WindowsLists.VisibleWindows[i, CurrentWindows.ListOrder] = Convert.ToString(lWhiteRow);
					AddWindow(WindowsLists.WhiteWindows, ref WindowsLists.WhiteWindowsEnd, i);
				} else
					AddWindow(WindowsLists.NonListedWindows, ref WindowsLists.NonListedWindowsEnd, i);
			}
		}

		/// <summary>
		/// The first row of the list (1-based) that matches the window, or 0. A row matches on
		/// class, and on title unless its title is empty (any title of the class).
		/// </summary>
		private static int ListRow(string[,] list, int listEnd, string title, string className)
		{
			for (int i = 1; i < listEnd + 1; i++)
				if (list[i, ListedWindows.ClassName] == className
					&& (list[i, ListedWindows.Title].Trim() == "" || list[i, ListedWindows.Title] == title))
					return i;
			return 0;
		}

		private static void AddWindow(string[,] windows, ref int windowsEnd, int visibleRow)
		{
			if (windowsEnd == windows.GetUpperBound(0)) return;
			windowsEnd++;
			for (int j = 0; j < windows.GetLength(1); j++)
				windows[windowsEnd, j] = WindowsLists.VisibleWindows[visibleRow, j];
		}

		/// <summary>
		/// Brings to the front the shown window that matches the earliest row of the white list.
		/// </summary>
		private static void BringFirstWhiteWindowToTop()
		{
			IntPtr lHwnd = IntPtr.Zero;
			int lFirstRow = 0;
			for (int i = 1; i < WindowsLists.VisibleWindowsEnd + 1; i++) {
				IntPtr lWindow = (IntPtr)Convert.ToInt64(WindowsLists.VisibleWindows[i, CurrentWindows.Hwnd]);
				int lRow = ListRow(AppSettings.WinWhiteList, AppSettings.WinWhiteListEnd,
					WindowsLists.VisibleWindows[i, CurrentWindows.Title], WindowsLists.VisibleWindows[i, CurrentWindows.ClassName]);
				// a window on the black list too has just been hidden
				if (lRow > 0 && (lFirstRow == 0 || lRow < lFirstRow) && Win32Windows.IsWindowVisible(lWindow)) {
					lFirstRow = lRow;
					lHwnd = lWindow;
				}
			}
			if (lHwnd != IntPtr.Zero) Win32Windows.SetForegroundWindow(lHwnd);
		}

		/// <summary>
		/// Shows the windows of one group, the lowest first, and empties the group.
		/// </summary>
		private static void RestoreWindows(string[,] windows, ref int windowsEnd)
		{
			for (int i = windowsEnd; i > 0; i--) {
				Tracing.TraceAdd(m_traceArea, "show " + windows[i, CurrentWindows.Hwnd] + " " + windows[i, CurrentWindows.ClassName] + " " + windows[i, CurrentWindows.Title]);
				Win32Windows.ShowWindow((IntPtr)Convert.ToInt64(windows[i, CurrentWindows.Hwnd]), Win32Windows.ShowWindowCommands.SW_SHOW);
			}
			windowsEnd = 0;
		}
	}
}
