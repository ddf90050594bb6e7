using System;
using System.Runtime.InteropServices;

// The shell call of the data clean: emptying the recycle bin.
namespace Win32
{
	public partial class Win32System
	{
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHEmptyRecycleBin(IntPtr hwnd, string pszRootPath, uint dwFlags);

		public const uint SHERB_NOCONFIRMATION = 0x00000001;
		public const uint SHERB_NOPROGRESSUI = 0x00000002;
		public const uint SHERB_NOSOUND = 0x00000004;
	}
}
