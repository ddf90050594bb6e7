using System;
using System.Runtime.InteropServices;

// The shell's notification area: its toolbar messages and the memory of the shell's process that
// they write into (TrayIcons).
namespace Win32
{
	public partial class Win32ProcessThread
	{
		[DllImport("kernel32.dll")]
		public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref Win32Struct.TRAYDATA lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);

		[DllImport("kernel32.dll")]
		public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, byte[] lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);
	}

	public partial class Win32Const
	{
		public const int TB_HIDEBUTTON = WM_USER + 4;
		public const int TB_GETBUTTONTEXTW = WM_USER + 75;
		public const byte TBSTATE_HIDDEN = 0x08;
	}

	public partial class Win32Struct
	{
		/// <summary>
		/// What a notification-area button's dwData points at: the icon's owner window, its id,
		/// callback message and icon.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TRAYDATA
		{
			public IntPtr hwnd;
			public uint uID;
			public uint uCallbackMessage;
			public uint Reserved0;
			public uint Reserved1;
			public IntPtr hIcon;
		}
	}
}
