using System;
using System.Runtime.InteropServices;
using System.Text;
using Win32;

namespace App.Modules.ChangeDisplay
{
	/// <summary>
	/// The desktop icon layout: names and positions of the icons of the desktop list view.
	/// </summary>
	public class DesktopIcons
	{
		private const string m_traceArea = "DesktopIcons";
		// The item text buffer, in characters, that follows the LVITEM in the shared memory.
		private const int m_textMax = 260;

		/// <summary>
		/// 1-based rows of name, x, y.
		/// </summary>
		public static string[,] CurrentIcons = new string[256, 3];
		public static int CurrentIconsEnd = 0;

		private static IntPtr m_listView = IntPtr.Zero;
		private static IntPtr m_process = IntPtr.Zero;
		private static IntPtr m_sharedMemory = IntPtr.Zero;

		// The user's own layout, kept while the saved one is in its place.
		private static string[,] m_userIcons = new string[256, 3];
		private static int m_userIconsEnd = 0;
		private static bool m_userAutoArrange = false;
		private static bool m_userLayoutKept = false;

		/// <summary>
		/// Finds the desktop list view and allocates, in the shell's process, the memory that its
		/// messages write into: an LVITEM followed by the item text.
		/// </summary>
		public static void SetUpSharedMemory()
		{
			IntPtr lProgman = Win32Windows.FindWindow("Progman", null);
			IntPtr lDefView = Win32Windows.FindWindowEx(lProgman, IntPtr.Zero, "SHELLDLL_DefView", null);
			m_listView = Win32Windows.FindWindowEx(lDefView, IntPtr.Zero, "SysListView32", null);
			uint lProcessId;
			Win32Windows.GetWindowThreadProcessId(m_listView, out lProcessId);
			m_process = Win32ProcessThread.OpenProcess(Win32ProcessThread.PROCESS_VM_OPERATION | Win32ProcessThread.PROCESS_VM_READ | Win32ProcessThread.PROCESS_VM_WRITE, false, lProcessId);
			m_sharedMemory = Win32ProcessThread.VirtualAllocEx(m_process, IntPtr.Zero, (UIntPtr)(Marshal.SizeOf(typeof(Win32Struct.LVITEM)) + m_textMax * 2), Win32ProcessThread.MEM_COMMIT, Win32ProcessThread.PAGE_READWRITE);
			Tracing.TraceAdd(m_traceArea, "SetUpSharedMemory: list view " + m_listView + ", memory " + m_sharedMemory);
		}

		public static void FreeSharedMemory()
		{
			Win32ProcessThread.VirtualFreeEx(m_process, m_sharedMemory, UIntPtr.Zero, Win32ProcessThread.MEM_RELEASE);
			Win32ProcessThread.CloseHandle(m_process);
			m_sharedMemory = IntPtr.Zero;
			m_process = IntPtr.Zero;
		}

		/// <summary>
		/// Fills CurrentIcons with the name and position of each desktop icon.
		/// </summary>
		public static void GetIconPositions()
		{
			int lCount = (int)Win32Windows.SendMessage(m_listView, Win32Const.LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
			for (int i = 0; i < lCount; i++)
			{
				Win32Struct.POINT lPoint = new Win32Struct.POINT();
				UIntPtr lRead;
				Win32Windows.SendMessage(m_listView, Win32Const.LVM_GETITEMPOSITION, (IntPtr)i, m_sharedMemory);
				Win32ProcessThread.ReadProcessMemory(m_process, m_sharedMemory, ref lPoint, (UIntPtr)Marshal.SizeOf(lPoint), out lRead);
				CurrentIcons[i + 1, 0] = GetIconText(i);
				CurrentIcons[i + 1, 1] = lPoint.x.ToString();
				CurrentIcons[i + 1, 2] = lPoint.y.ToString();
			}
			CurrentIconsEnd = lCount;
			Tracing.TraceAdd(m_traceArea, "GetIconPositions: " + CurrentIconsEnd + " icons");
		}

		public static bool IsAutoArrange()
		{
			return (Win32Windows.GetWindowLong(m_listView, Win32Windows.GWL_STYLE) & Win32Const.LVS_AUTOARRANGE) != 0;
		}

		/// <summary>
		/// Keeps the user's own layout and puts the saved one (the desktop page's snapshot) in its
		/// place, when there is one.
		/// </summary>
		public static void UseSavedLayout()
		{
			GetIconPositions();
			Array.Copy(CurrentIcons, m_userIcons, CurrentIcons.Length);
			m_userIconsEnd = CurrentIconsEnd;
			m_userAutoArrange = IsAutoArrange();
			m_userLayoutKept = true;
			if (AppSettings.UserDesktopIconsEnd > 0)
				SetIconPositions(AppSettings.UserDesktopIcons, AppSettings.UserDesktopIconsEnd, AppSettings.UserAutoArrange);
		}

		/// <summary>
		/// Puts back the layout that UseSavedLayout kept.
		/// </summary>
		public static void RestoreUserLayout()
		{
			if (!m_userLayoutKept) return;
			SetIconPositions(m_userIcons, m_userIconsEnd, m_userAutoArrange);
			m_userLayoutKept = false;
		}

		/// <summary>
		/// Sets auto-arrange as given; without it, moves each icon to the position of the row of
		/// the same name in icons (1-based rows of name, x, y). Icons without a row stay.
		/// </summary>
		private static void SetIconPositions(string[,] icons, int iconsEnd, bool autoArrange)
		{
			int lStyle = Win32Windows.GetWindowLong(m_listView, Win32Windows.GWL_STYLE);
			if (autoArrange)
			{
				Win32Windows.SetWindowLong(m_listView, Win32Windows.GWL_STYLE, lStyle | Win32Const.LVS_AUTOARRANGE);
				return;
			}
			Win32Windows.SetWindowLong(m_listView, Win32Windows.GWL_STYLE, lStyle & ~Win32Const.LVS_AUTOARRANGE);
			int lCount = (int)Win32Windows.SendMessage(m_listView, Win32Const.LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
			for (int i = 0; i < lCount; i++)
			{
				string lName = GetIconText(i);
				for (int j = 1; j < iconsEnd + 1; j++)
				{
					if (icons[j, 0] != lName) continue;
					int lX = Convert.ToInt32(icons[j, 1]);
					int lY = Convert.ToInt32(icons[j, 2]);
					// MAKELPARAM(x, y)
					Win32Windows.SendMessage(m_listView, Win32Const.LVM_SETITEMPOSITION, (IntPtr)i, (IntPtr)((lY << 16) | (lX & 0xFFFF)));
					break;
				}
			}
		}

		/// <summary>
		/// The item's text, which the list view writes (UTF-16) into the shared memory after the
		/// LVITEM.
		/// </summary>
		private static string GetIconText(int item)
		{
			int lItemSize = Marshal.SizeOf(typeof(Win32Struct.LVITEM));
			Win32Struct.LVITEM lItem = new Win32Struct.LVITEM();
			lItem.mask = Win32Const.LVIF_TEXT;
			lItem.iItem = item;
			lItem.pszText = (IntPtr)(m_sharedMemory.ToInt64() + lItemSize);
			lItem.cchTextMax = m_textMax;
			UIntPtr lDone;
			Win32ProcessThread.WriteProcessMemory(m_process, m_sharedMemory, ref lItem, (UIntPtr)lItemSize, out lDone);
			int lLength = (int)Win32Windows.SendMessage(m_listView, Win32Const.LVM_GETITEMTEXTW, (IntPtr)item, m_sharedMemory);
			byte[] lText = new byte[lLength * 2];
			Win32ProcessThread.ReadProcessMemory(m_process, lItem.pszText, lText, (UIntPtr)lText.Length, out lDone);
			return Encoding.Unicode.GetString(lText);
		}
	}
}
