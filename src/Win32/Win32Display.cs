/*
 * Declares the user32 and kernel32 entry points, message numbers and struct layouts for two jobs:
 * reading and changing display modes, and reading the desktop's icon list view from the process
 * that owns it. EnumDisplaySettings fills a DEVMODE, and ChangeDisplaySettings takes a DEVMODE
 * back, applying only the fields flagged in dmFields. List view messages take pointers that must
 * be valid in the owner's process. The ReadProcessMemory and WriteProcessMemory overloads here
 * move a POINT or an LVITEM across that process boundary.
 */
using System;
using System.Runtime.InteropServices;

// The display's modes (VideoMode), and the desktop's icon list view with the memory of the shell's
// process that its messages write into (DesktopIcons).
namespace Win32
{
	public partial class Win32System
	{
		/// <summary>
		/// The ANSI entry point matches DEVMODE's ANSI layout, so each ByValTStr field is 32
		/// one-byte characters. Windows expects dmSize to be set before the call. The call returns
		/// false once iModeNum passes the last mode; ENUM_CURRENT_SETTINGS (-1) asks for the mode
		/// in use.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Ansi, EntryPoint = "EnumDisplaySettingsA")]
		public static extern bool EnumDisplaySettings(string lpszDeviceName, int iModeNum, ref Win32Struct.DEVMODE lpDevMode);

		/// <summary>
		/// A result other than DISP_CHANGE_SUCCESSFUL (0) means the mode was not applied.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Ansi, EntryPoint = "ChangeDisplaySettingsA")]
		public static extern int ChangeDisplaySettings(ref Win32Struct.DEVMODE lpDevMode, int dwFlags);

		public const int ENUM_CURRENT_SETTINGS = -1;
		/// <summary>
		/// These are the dmFields bits that name which fields ChangeDisplaySettings applies. For
		/// example, width plus height is 0x00080000 | 0x00100000 = 0x00180000.
		/// </summary>
		public const int DM_BITSPERPEL = 0x00040000;
		public const int DM_PELSWIDTH = 0x00080000;
		public const int DM_PELSHEIGHT = 0x00100000;
		public const int DM_DISPLAYFREQUENCY = 0x00400000;
		public const int DISP_CHANGE_SUCCESSFUL = 0;
	}

	public partial class Win32Windows
	{
		[DllImport("user32.dll")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
	}

	public partial class Win32ProcessThread
	{
		[DllImport("kernel32.dll")]
		public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref Win32Struct.POINT lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);

		/// <summary>
		/// Copies an LVITEM into the other process so a message such as LVM_GETITEMTEXTW can read
		/// it there; its pszText must also point into that process.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref Win32Struct.LVITEM lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesWritten);
	}

	public partial class Win32Const
	{
		/// <summary>
		/// Each LVM message number is an offset from LVM_FIRST; for example, LVM_GETITEMTEXTW is
		/// 0x1000 + 115 = 0x1073.
		/// </summary>
		public const int LVM_FIRST = 0x1000;
		public const int LVM_GETITEMCOUNT = LVM_FIRST + 4;
		public const int LVM_SETITEMPOSITION = LVM_FIRST + 15;
		public const int LVM_GETITEMPOSITION = LVM_FIRST + 16;
		public const int LVM_GETITEMTEXTW = LVM_FIRST + 115;
		public const int LVIF_TEXT = 0x0001;
		public const int LVS_AUTOARRANGE = 0x0100;
	}

	public partial class Win32Struct
	{
		/// <summary>
		/// The display mode: its size, colour depth and frequency (ANSI layout, 156 bytes).
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct DEVMODE
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName;
			public short dmSpecVersion;
			public short dmDriverVersion;
			public short dmSize;
			public short dmDriverExtra;
			public int dmFields;
			/// <summary>
			/// dmPositionX through dmDisplayFixedOutput take the display members of the native
			/// union that printers use for paper fields.
			/// </summary>
			public int dmPositionX;
			public int dmPositionY;
			public int dmDisplayOrientation;
			public int dmDisplayFixedOutput;
			public short dmColor;
			public short dmDuplex;
			public short dmYResolution;
			public short dmTTOption;
			public short dmCollate;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName;
			public short dmLogPixels;
			public int dmBitsPerPel;
			public int dmPelsWidth;
			public int dmPelsHeight;
			public int dmDisplayFlags;
			public int dmDisplayFrequency;
			public int dmICMMethod;
			public int dmICMIntent;
			public int dmMediaType;
			public int dmDitherType;
			public int dmReserved1;
			public int dmReserved2;
			public int dmPanningWidth;
			public int dmPanningHeight;
		}

		/// <summary>
		/// A list view item; pszText points into the list view's process.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct LVITEM
		{
			public int mask;
			public int iItem;
			public int iSubItem;
			public int state;
			public int stateMask;
			public IntPtr pszText;
			/// <summary>
			/// This is the buffer size in characters; with LVM_GETITEMTEXTW each character is two
			/// bytes.
			/// </summary>
			public int cchTextMax;
			public int iImage;
			/// <summary>
			/// Because lParam is an IntPtr, the struct is larger on 64-bit, so Marshal.SizeOf gives
			/// the size that matches the target process.
			/// </summary>
			public IntPtr lParam;
			public int iIndent;
		}
	}
}
