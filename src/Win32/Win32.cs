/*
 * Declares the native calls with their constants, enums and structs, grouped by area: windows and
 * messages, GDI drawing, system settings, keyboard, mouse, process and thread, and the winmm audio
 * mixer. The classes hold no state. TrayIcons chains several of them: FindWindow and FindWindowEx
 * walk down to a window, GetWindowThreadProcessId gives its process, and SendMessage exchanges
 * data with it. Enum values are passed by casting them to the int or uint that a signature
 * declares.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

// P/Invoke declarations of the Windows API that the program calls, by their real DLL names,
// entry points and signatures.
namespace Win32
{
	public partial class Win32Windows
	{
		/// <summary>
		/// EnumWindows calls this once for each top-level window with the lParam it was given;
		/// returning false stops the walk early.
		/// </summary>
		public delegate bool EnumCallBackDelegate(IntPtr hWnd, int lParam);

		[DllImport("user32.dll")]
		public static extern int EnumWindows(EnumCallBackDelegate lpEnumFunc, int lParam);

		/// <summary>
		/// CharSet.Auto binds the Unicode entry point on NT systems; the StringBuilder needs a
		/// capacity of at least nMaxCount, and the return is the number of characters copied, 0 for
		/// none.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		/// <summary>
		/// Queues the message and returns without waiting for it to be handled; RefreshIconCaptions
		/// posts this way and then sleeps so the owners have time to react.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		/// <summary>
		/// Waits until the target window has handled the message. For a window of another process a
		/// pointer in lParam is read in that process, so TrayIcons passes the block it allocated
		/// inside the shell.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// The same string yields the same message id in every process, so two programs can agree
		/// on a message; 0 means the call failed.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern uint RegisterWindowMessage(string lpString);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		/// <summary>
		/// A Zero hwndChildAfter starts at the first child, and a Zero parent searches the
		/// desktop's children; TrayIcons feeds each result in as the next parent to walk down the
		/// taskbar.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDesktopWindow();

		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

		/// <summary>
		/// Both overloads bind the same entry point; GWL.STYLE and GWL_STYLE are both -16. Example:
		/// (GetWindowLong(h, GWL_STYLE) &amp; (int)WS_VSCROLL) != 0 is true when the window has a
		/// vertical scroll bar.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		public static extern int GetWindowLong(IntPtr hWnd, GWL nIndex);

		/// <summary>
		/// The length field must be set to Marshal.SizeOf of WINDOWPLACEMENT, 44 bytes, before the
		/// call.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool GetWindowPlacement(IntPtr hWnd, ref Win32Struct.WINDOWPLACEMENT lpwndpl);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref Win32Struct.RECT lpRect);

		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

		/// <summary>
		/// Unlike ShowWindow it posts the request to the window's thread and returns at once, so a
		/// hung window cannot block the caller; nCmdShow takes a ShowWindowCommands value cast to
		/// int.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool UpdateWindow(IntPtr hWnd);

		/// <summary>
		/// flags combine RedrawWindowFlags values; for example, invalidate, erase, all children and
		/// update now together give 0x0185.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

		[DllImport("user32.dll")]
		public static extern IntPtr SetCapture(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		public static extern IntPtr WindowFromPoint(Win32Struct.POINT Point);

		/// <summary>
		/// Returns the thread id and writes the process id; TrayIcons opens the shell's process
		/// with that id.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

		[DllImport("user32.dll")]
		public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

		public const int GWL_STYLE = -16;
		public const uint WS_VSCROLL = 0x00200000;

		public enum GWL
		{
			STYLE = -16
		}

		public enum WS_STYLE : uint
		{
			VSCROLL = 0x00200000
		}

		public enum ShowWindowCommands
		{
			SW_HIDE = 0,
			SW_SHOWNORMAL = 1,
			SW_SHOWMINIMIZED = 2,
			SW_SHOWMAXIMIZED = 3,
			SW_SHOWNOACTIVATE = 4,
			SW_SHOW = 5,
			SW_MINIMIZE = 6,
			SW_SHOWMINNOACTIVE = 7,
			SW_SHOWNA = 8,
			SW_RESTORE = 9
		}

		public enum ShowCmd
		{
			SW_HIDE = 0,
			SW_SHOWNORMAL = 1,
			SW_SHOWMINIMIZED = 2,
			SW_SHOWMAXIMIZED = 3
		}

		public enum GetAncestorFlags : uint
		{
			GA_PARENT = 1,
			GA_ROOT = 2,
			GA_ROOTOWNER = 3
		}

		public enum WindowRelationship : uint
		{
			First = 0,
			Last = 1,
			Next = 2,
			Previous = 3,
			Owner = 4,
			Child = 5
		}

		[Flags]
		public enum RedrawWindowFlags : uint
		{
			RDW_INVALIDATE = 0x0001,
			RDW_INTERNALPAINT = 0x0002,
			RDW_ERASE = 0x0004,
			RDW_ALLCHILDREN = 0x0080,
			RDW_UPDATENOW = 0x0100,
			RDW_FRAME = 0x0400
		}

		/// <summary>
		/// RefreshIconCaptions posts MOUSEMOVE as the lParam of an icon's callback message, which
		/// is where tray callbacks carry the mouse event.
		/// </summary>
		public enum WM
		{
			MOUSEMOVE = 0x0200,
			LBUTTONUP = 0x0202
		}
	}

	public partial class Win32Drawing
	{
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		/// <summary>
		/// Once SetWindowRgn succeeds the system owns the region, so it must not then be passed to
		/// DeleteObject; if the call fails, the caller still owns the region and must delete it.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool bRedraw);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// A DC from GetDC or GetWindowDC is given back with ReleaseDC, while one from
		/// CreateCompatibleDC is freed with DeleteDC.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		/// <summary>
		/// Returns the object it replaced; selecting that object back before deleting a created pen
		/// or bitmap keeps the DC from holding a deleted object.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		/// <summary>
		/// crColor is a COLORREF laid out as 0x00BBGGRR, so pure red is 0x000000FF.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, uint crColor);

		/// <summary>
		/// Stock objects are shared and are not deleted; with NULL_BRUSH selected, Rectangle draws
		/// only the pen outline.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr GetStockObject(int fnObject);

		[DllImport("gdi32.dll")]
		public static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		public enum PenStyle
		{
			PS_SOLID = 0
		}

		public enum StockObjects
		{
			NULL_BRUSH = 5
		}
	}

	public partial class Win32System
	{
		[DllImport("user32.dll")]
		public static extern int GetSystemMetrics(int nIndex);

		/// <summary>
		/// The ref uint overload serves the GET actions, which write their result into pvParam, for
		/// example the screen saver timeout in seconds.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref uint pvParam, uint fWinIni);

		/// <summary>
		/// The by-value overload serves the SET actions; SPI_SETSCREENSAVETIMEOUT takes its seconds
		/// in uiParam.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, uint pvParam, uint fWinIni);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, string pvParam, uint fWinIni);

		public const uint SPI_GETSCREENSAVETIMEOUT = 0x000E;
		public const uint SPI_SETSCREENSAVETIMEOUT = 0x000F;
		/// <summary>
		/// Combined (0x03), these two write the change to the user profile and broadcast it to
		/// top-level windows.
		/// </summary>
		public const uint SPIF_UPDATEINIFILE = 0x01;
		public const uint SPIF_SENDWININICHANGE = 0x02;
	}

	public partial class Win32Keyboard
	{
		/// <summary>
		/// A negative result (high bit set) means the key is down; the low bit is the toggle state
		/// of keys such as Caps Lock.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern short GetKeyState(uint nVirtKey);
	}

	public partial class Win32Mouse
	{
		[DllImport("user32.dll")]
		public static extern bool GetCursorPos(ref Win32Struct.POINT lpPoint);

		[DllImport("user32.dll")]
		public static extern IntPtr SetCursor(IntPtr hCursor);

		/// <summary>
		/// Returns IntPtr.Zero when the file cannot be loaded; SetCursor returns the cursor it
		/// replaced.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr LoadCursorFromFile(string lpFileName);
	}

	public partial class Win32ProcessThread
	{
		[DllImport("kernel32.dll")]
		public static extern void Sleep(uint dwMilliseconds);
	}

	public partial class Win32Class
	{
		public const int SRCCOPY = 0x00CC0020;

		public enum SystemMetric
		{
			SM_CXSCREEN = 0,
			SM_CYSCREEN = 1
		}
	}

	public partial class Win32Const
	{
		/// <summary>
		/// WM_QUERYENDSESSION asks each window whether the session may end, and WM_ENDSESSION then
		/// tells the window the outcome.
		/// </summary>
		public const int WM_QUERYENDSESSION = 0x0011;
		public const int WM_ENDSESSION = 0x0016;
	}

	public partial class Winuser
	{
		public const int GWL_STYLE = -16;
		public const uint WS_VSCROLL = 0x00200000;
	}

	public partial class Win32Struct
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SIZE
		{
			public int cx;
			public int cy;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct WINDOWPLACEMENT
		{
			public int length;
			public int flags;
			public int showCmd;
			public POINT ptMinPosition;
			public POINT ptMaxPosition;
			public RECT rcNormalPosition;
		}

		/// <summary>
		/// CharSet.Ansi with ByValTStr makes the names fixed arrays of 16, 64 and 32 chars, as the
		/// A entry points expect; cbStruct must be set to Marshal.SizeOf of this struct before
		/// mixerGetLineInfo.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MIXERLINE
		{
			public int cbStruct;
			public int dwDestination;
			public int dwSource;
			public int dwLineID;
			public int fdwLine;
			public int dwUser;
			public int dwComponentType;
			public int cChannels;
			public int cConnections;
			public int cControls;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string szShortName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string szName;
			public int dwType;
			public int dwDeviceID;
			public int wMid;
			public int wPid;
			public int vDriverVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string szPname;
		}

		/// <summary>
		/// cbmxctrl is the size of one MIXERCONTROL, and pamxctrl points to an unmanaged buffer for
		/// cControls of them; with MIXER_GETLINECONTROLSF_ONEBYTYPE, dwControl holds the wanted
		/// control type and cControls is 1.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MIXERLINECONTROLS
		{
			public int cbStruct;
			public int dwLineID;
			public int dwControl;
			public int cControls;
			public int cbmxctrl;
			public IntPtr pamxctrl;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct MIXERCONTROL
		{
			public int cbStruct;
			public int dwControlID;
			public int dwControlType;
			public int fdwControl;
			public int cMultipleItems;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string szShortName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string szName;
			/// <summary>
			/// lMinimum, lMaximum and the 10 reserved ints together fill the 12 doublewords of the
			/// native bounds and metrics.
			/// </summary>
			public int lMinimum;
			public int lMaximum;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public int[] reserved;
		}

		/// <summary>
		/// cbDetails is the size of one item, 4 for MIXERCONTROLDETAILS_UNSIGNED, and paDetails
		/// points to cChannels of them; a cChannels of 1 treats every channel as one value.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MIXERCONTROLDETAILS
		{
			public int cbStruct;
			public int dwControlID;
			public int cChannels;
			public int item;
			public int cbDetails;
			public IntPtr paDetails;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct MIXERCONTROLDETAILS_UNSIGNED
		{
			public int dwValue;
		}
	}

	public partial class Win32Enum
	{
		public enum MMSYSERR
		{
			MMSYSERR_NOERROR = 0
		}

		/// <summary>
		/// The full volume control type ORs the fader class, the unsigned units and this value:
		/// 0x50000000 | 0x00030000 | 0x1 = 0x50030001.
		/// </summary>
		public enum MixerControlType
		{
			MIXERCONTROL_CONTROLTYPE_VOLUME = 0x00000001
		}

		public enum MixerControlTypeFlags
		{
			MIXERCONTROL_CT_CLASS_FADER = 0x50000000,
			MIXERCONTROL_CT_UNITS_UNSIGNED = 0x00030000
		}

		public enum ComponentTypes
		{
			MIXERLINE_COMPONENTTYPE_DST_SPEAKERS = 0x00000004
		}

		public enum GetLineInfoFlags
		{
			MIXER_GETLINEINFOF_COMPONENTTYPE = 0x00000003
		}

		public enum GetLineControlsFlags
		{
			MIXER_GETLINECONTROLSF_ONEBYTYPE = 0x00000002
		}

		public enum ControlDetailsFlags
		{
			MIXER_GETCONTROLDETAILSF_VALUE = 0x00000000,
			MIXER_SETCONTROLDETAILSF_VALUE = 0x00000000
		}
	}

	public partial class Win32Audio
	{
		/// <summary>
		/// A uMxId of 0 opens the first mixer device, and a result of 0 (MMSYSERR_NOERROR) means
		/// success; the handle written to phmx is given back with mixerClose.
		/// </summary>
		[DllImport("winmm.dll")]
		public static extern int mixerOpen(out int phmx, int uMxId, int dwCallback, int dwInstance, int fdwOpen);

		[DllImport("winmm.dll")]
		public static extern int mixerClose(int hmx);

		[DllImport("winmm.dll", CharSet = CharSet.Ansi, EntryPoint = "mixerGetLineInfoA")]
		public static extern int mixerGetLineInfo(int hmxobj, ref Win32Struct.MIXERLINE pmxl, int fdwInfo);

		[DllImport("winmm.dll", CharSet = CharSet.Ansi, EntryPoint = "mixerGetLineControlsA")]
		public static extern int mixerGetLineControls(int hmxobj, ref Win32Struct.MIXERLINECONTROLS pmxlc, int fdwControls);

		[DllImport("winmm.dll", EntryPoint = "mixerGetControlDetailsA")]
		public static extern int mixerGetControlDetails(int hmxobj, ref Win32Struct.MIXERCONTROLDETAILS pmxcd, int fdwDetails);

		/// <summary>
		/// mixerSetControlDetails has no A and W forms, so it binds by its plain name, while the
		/// three calls above name their A entry points.
		/// </summary>
		[DllImport("winmm.dll")]
		public static extern int mixerSetControlDetails(int hmxobj, ref Win32Struct.MIXERCONTROLDETAILS pmxcd, int fdwDetails);
	}
}
