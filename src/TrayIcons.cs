using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Win32;

namespace App
{
	/// <summary>
	/// One notification-area icon of another program.
	/// </summary>
	public class TrayIcon
	{
		public string Caption;
		public string ClassName;
		public string AppExe;
		public Image SmallIcon;
		public bool IsHidden;
		/// <summary>
		/// The tray button's command id, which TB_HIDEBUTTON takes.
		/// </summary>
		public int ButtonId;
	}

	/// <summary>
	/// The shell's notification-area icons: reading, hiding and restoring them. The icons are the
	/// buttons of the tray toolbar, whose messages write into memory of the shell's process.
	/// </summary>
	public class TrayIcons
	{
		private const string m_traceArea = "TrayIcons";
		private const uint m_sharedMemorySize = 4096;

		private static IntPtr m_hToolbar = IntPtr.Zero;
		private static IntPtr m_hProcess = IntPtr.Zero;
		private static IntPtr m_sharedMemory = IntPtr.Zero;
		private static NotifyIcon m_dummyIcon;

		/// <summary>
		/// The program's own placeholder icon: showing it for a moment makes the shell lay out and
		/// redraw its notification area.
		/// </summary>
		public static void SetUpDummyIcons()
		{
			m_dummyIcon = new NotifyIcon();
			m_dummyIcon.Text = "";
			m_dummyIcon.Icon = new Icon(AppGlobal.Run.ImagesFolder + "\\" + "dummy_16_256.ico");
			m_dummyIcon.Visible = false;
		}

		/// <summary>
		/// Finds the tray toolbar and takes a block of memory in the shell's process, where the
		/// toolbar messages write what they answer. Run again when the taskbar is created anew.
		/// </summary>
		public static void SetUpSharedMemory()
		{
			if (m_hProcess != IntPtr.Zero)
				FreeSharedMemory();

			m_hToolbar = Win32Windows.FindWindow("Shell_TrayWnd", null);
			m_hToolbar = Win32Windows.FindWindowEx(m_hToolbar, IntPtr.Zero, "TrayNotifyWnd", null);
			// From XP on the toolbar lies inside a pager; on 2000 it is a child of TrayNotifyWnd.
			if (AppGlobal.Run.Platform != "2000")
				m_hToolbar = Win32Windows.FindWindowEx(m_hToolbar, IntPtr.Zero, "SysPager", null);
			m_hToolbar = Win32Windows.FindWindowEx(m_hToolbar, IntPtr.Zero, "ToolbarWindow32", null);
			Tracing.TraceAdd(m_traceArea, "tray toolbar: " + m_hToolbar);

			uint processId;
			Win32Windows.GetWindowThreadProcessId(m_hToolbar, out processId);
			m_hProcess = Win32ProcessThread.OpenProcess(Win32ProcessThread.PROCESS_VM_OPERATION | Win32ProcessThread.PROCESS_VM_READ | Win32ProcessThread.PROCESS_VM_WRITE, false, processId);
			m_sharedMemory = Win32ProcessThread.VirtualAllocEx(m_hProcess, IntPtr.Zero, (UIntPtr)m_sharedMemorySize, Win32ProcessThread.MEM_COMMIT, Win32ProcessThread.PAGE_READWRITE);
		}

		public static void FreeSharedMemory()
		{
			Win32ProcessThread.VirtualFreeEx(m_hProcess, m_sharedMemory, UIntPtr.Zero, Win32ProcessThread.MEM_RELEASE);
			Win32ProcessThread.CloseHandle(m_hProcess);
			m_sharedMemory = IntPtr.Zero;
			m_hProcess = IntPtr.Zero;
		}

		/// <summary>
		/// Shows the placeholder icon and takes it away at once, so the shell redraws its icons.
		/// </summary>
		public static void BriefShowDummyIcon()
		{
			m_dummyIcon.Visible = true;
			m_dummyIcon.Visible = false;
		}

		/// <summary>
		/// The text that two icons share when they are the same icon. "special" leaves out the
		/// caption, for icons whose caption text changes; "full" takes all three.
		/// </summary>
		public static string GetIconIdentifier(string caption, string className, string appExe, string type)
		{
			if (type == "special")
				return className + "|" + appExe;
			return caption + "|" + className + "|" + appExe;
		}

		/// <summary>
		/// Fills trayIcons from index 1 with every icon of the notification area, hidden ones
		/// included, and sets trayIconsEnd to the last index filled.
		/// </summary>
		public static void GetSysTrayIcons(ref TrayIcon[] trayIcons, ref int trayIconsEnd)
		{
			trayIconsEnd = 0;
			int count = GetButtonCount();
			for (int i = 0; i < count && trayIconsEnd < trayIcons.Length - 1; i++)
			{
				Win32Struct.TBBUTTON tbButton = new Win32Struct.TBBUTTON();
				Win32Struct.TRAYDATA trayData = new Win32Struct.TRAYDATA();
				if (!GetButton(i, ref tbButton, ref trayData))
					continue;

				TrayIcon trayIcon = new TrayIcon();
				trayIcon.Caption = GetButtonText(tbButton.idCommand);
				trayIcon.ClassName = Windows.GetWindowClassName(trayData.hwnd);
				trayIcon.AppExe = Windows.GetWinExePath(trayData.hwnd);
				trayIcon.SmallIcon = Icon.FromHandle(trayData.hIcon).ToBitmap();
				trayIcon.IsHidden = (tbButton.fsState & Win32Const.TBSTATE_HIDDEN) != 0;
				trayIcon.ButtonId = tbButton.idCommand;

				trayIconsEnd++;
				trayIcons[trayIconsEnd] = trayIcon;
			}
		}

		/// <summary>
		/// Many programs set their icon's caption only when the pointer is over it: each owner is
		/// sent the mouse move its icon would get, and is given a moment to answer.
		/// </summary>
		public static void RefreshIconCaptions()
		{
			int count = GetButtonCount();
			for (int i = 0; i < count; i++)
			{
				Win32Struct.TBBUTTON tbButton = new Win32Struct.TBBUTTON();
				Win32Struct.TRAYDATA trayData = new Win32Struct.TRAYDATA();
				if (GetButton(i, ref tbButton, ref trayData))
					Win32Windows.PostMessage(trayData.hwnd, (int)trayData.uCallbackMessage, (int)trayData.uID, (int)Win32Windows.WM.MOUSEMOVE);
			}
			Win32ProcessThread.Sleep(100);
		}

		/// <summary>
		/// Hides the icons that the tray icons page says (for HideRestore.Hide).
		/// </summary>
		public static void HideIcons()
		{
			GetSysTrayIcons(ref IconLists.TrayIcons, ref IconLists.TrayIconsEnd);
			SortIcons();
			for (int i = 1; i <= IconLists.VisibleIconsEnd; i++)
			{
				if (IconLists.VisibleIcons[i, 5] != "hide")
					continue;
				Tracing.TraceAdd(m_traceArea, "hide icon: " + IconLists.VisibleIcons[i, 0]);
				Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_HIDEBUTTON, (IntPtr)Convert.ToInt32(IconLists.VisibleIcons[i, 3]), (IntPtr)1);
			}
			BriefShowDummyIcon();
		}

		/// <summary>
		/// Shows again the icons that HideIcons hid.
		/// </summary>
		public static void RestoreIcons()
		{
			for (int i = 1; i <= IconLists.VisibleIconsEnd; i++)
			{
				if (IconLists.VisibleIcons[i, 5] != "hide")
					continue;
				Tracing.TraceAdd(m_traceArea, "restore icon: " + IconLists.VisibleIcons[i, 0]);
				Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_HIDEBUTTON, (IntPtr)Convert.ToInt32(IconLists.VisibleIcons[i, 3]), IntPtr.Zero);
			}
			// Nothing is left to restore, so a second restore shows nothing.
			IconLists.VisibleIconsEnd = 0;
			BriefShowDummyIcon();
		}

		/// <summary>
		/// Sorts the visible icons of IconLists.TrayIcons by the tray icons list into the listed
		/// show, listed hide, listed off and non-listed lists, and records in VisibleIcons whether
		/// each is to "hide" or "show": every one with HideAllIcons; else a listed icon as its show
		/// box says, and an icon whose box is off or that is not listed when HideUnlistedIcons.
		/// Hidden icons and the program's own stay as they are. A row holds caption, class, exe,
		/// button id, identifier and the action.
		/// </summary>
		public static void SortIcons()
		{
			IconLists.VisibleIconsEnd = 0;
			IconLists.ListedShowIconsEnd = 0;
			IconLists.ListedHideIconsEnd = 0;
			IconLists.ListedOffIconsEnd = 0;
			IconLists.NonListedIconsEnd = 0;

			for (int i = 1; i <= IconLists.TrayIconsEnd; i++)
			{
				TrayIcon trayIcon = IconLists.TrayIcons[i];
				if (trayIcon.IsHidden || trayIcon.Caption == "La Boss Key")
					continue;

				string identifier = GetIconIdentifier(trayIcon.Caption, trayIcon.ClassName, trayIcon.AppExe, "full");
				int show = -1;
				for (int j = 1; j <= AppSettings.TrayIconsListEnd; j++)
				{
					string type = Convert.ToBoolean(AppSettings.TrayIconsList[j, IconList.Special]) ? "special" : "full";
					if (GetIconIdentifier(AppSettings.TrayIconsList[j, IconList.Caption], AppSettings.TrayIconsList[j, IconList.ClassName], AppSettings.TrayIconsList[j, IconList.AppExe], type) == GetIconIdentifier(trayIcon.Caption, trayIcon.ClassName, trayIcon.AppExe, type))
					{
						show = Convert.ToInt32(AppSettings.TrayIconsList[j, IconList.Show]);
						break;
					}
				}

				string action = AppSettings.HideUnlistedIcons ? "hide" : "show";
				switch (show)
				{
					case TrayIconCheckState.True:
						action = "show";
						AddIcon(IconLists.ListedShowIcons, ref IconLists.ListedShowIconsEnd, trayIcon, identifier, action);
						break;
					case TrayIconCheckState.False:
						action = "hide";
						AddIcon(IconLists.ListedHideIcons, ref IconLists.ListedHideIconsEnd, trayIcon, identifier, action);
						break;
					case TrayIconCheckState.Indeterminate:
						AddIcon(IconLists.ListedOffIcons, ref IconLists.ListedOffIconsEnd, trayIcon, identifier, action);
						break;
					default:
						AddIcon(IconLists.NonListedIcons, ref IconLists.NonListedIconsEnd, trayIcon, identifier, action);
						break;
				}
				if (AppSettings.HideAllIcons)
					action = "hide";
				AddIcon(IconLists.VisibleIcons, ref IconLists.VisibleIconsEnd, trayIcon, identifier, action);
			}
		}

		private static void AddIcon(string[,] list, ref int listEnd, TrayIcon trayIcon, string identifier, string action)
		{
			listEnd++;
			list[listEnd, 0] = trayIcon.Caption;
			list[listEnd, 1] = trayIcon.ClassName;
			list[listEnd, 2] = trayIcon.AppExe;
			list[listEnd, 3] = trayIcon.ButtonId.ToString();
			list[listEnd, 4] = identifier;
			list[listEnd, 5] = action;
		}

		private static int GetButtonCount()
		{
			return Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_BUTTONCOUNT, IntPtr.Zero, IntPtr.Zero).ToInt32();
		}

		/// <summary>
		/// Reads the toolbar's button at index and the tray data it points at.
		/// </summary>
		private static bool GetButton(int index, ref Win32Struct.TBBUTTON tbButton, ref Win32Struct.TRAYDATA trayData)
		{
			UIntPtr read;
			if (Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_GETBUTTON, (IntPtr)index, m_sharedMemory) == IntPtr.Zero)
				return false;
			if (!Win32ProcessThread.ReadProcessMemory(m_hProcess, m_sharedMemory, ref tbButton, (UIntPtr)System.Runtime.InteropServices.Marshal.SizeOf(tbButton), out read))
				return false;
			return Win32ProcessThread.ReadProcessMemory(m_hProcess, tbButton.dwData, ref trayData, (UIntPtr)System.Runtime.InteropServices.Marshal.SizeOf(trayData), out read);
		}

		/// <summary>
		/// The button's text, which is its icon's caption (tooltip).
		/// </summary>
		private static string GetButtonText(int buttonId)
		{
			UIntPtr read;
			int length = Win32Windows.SendMessage(m_hToolbar, Win32Const.TB_GETBUTTONTEXTW, (IntPtr)buttonId, m_sharedMemory).ToInt32();
			if (length <= 0)
				return "";
			byte[] buffer = new byte[length * 2];
			Win32ProcessThread.ReadProcessMemory(m_hProcess, m_sharedMemory, buffer, (UIntPtr)buffer.Length, out read);
			return Encoding.Unicode.GetString(buffer);
		}
	}
}
