using System;
using System.Runtime.InteropServices;
using System.Text;

// The taskbar's button toolbar, the memory of the shell's process that its messages write into,
// and the process (exe) behind a window (Windows).
namespace Win32
{
	public partial class Win32ProcessThread
	{
		[DllImport("kernel32.dll")]
		public static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

		[DllImport("kernel32.dll")]
		public static extern bool CloseHandle(IntPtr hObject);

		[DllImport("kernel32.dll")]
		public static extern IntPtr VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, UIntPtr dwSize, uint flAllocationType, uint flProtect);

		[DllImport("kernel32.dll")]
		public static extern bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, UIntPtr dwSize, uint dwFreeType);

		[DllImport("kernel32.dll")]
		public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref Win32Struct.TBBUTTON lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);

		[DllImport("kernel32.dll")]
		public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, ref IntPtr lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);

		[DllImport("psapi.dll", CharSet = CharSet.Auto)]
		public static extern uint GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, StringBuilder lpFilename, uint nSize);

		public const uint PROCESS_VM_OPERATION = 0x0008;
		public const uint PROCESS_VM_READ = 0x0010;
		public const uint PROCESS_VM_WRITE = 0x0020;
		public const uint PROCESS_QUERY_INFORMATION = 0x0400;
		public const uint MEM_COMMIT = 0x1000;
		public const uint MEM_RELEASE = 0x8000;
		public const uint PAGE_READWRITE = 0x04;
	}

	public partial class Win32Const
	{
		public const int WM_USER = 0x0400;
		public const int TB_GETBUTTON = WM_USER + 23;
		public const int TB_BUTTONCOUNT = WM_USER + 24;
	}

	public partial class Win32Struct
	{
		/// <summary>
		/// A toolbar button. The natural alignment of dwData puts it at 12 on 32-bit and at 16 on
		/// 64-bit Windows, as the reserved bytes there do.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TBBUTTON
		{
			public int iBitmap;
			public int idCommand;
			public byte fsState;
			public byte fsStyle;
			public IntPtr dwData;
			public IntPtr iString;
		}
	}
}
