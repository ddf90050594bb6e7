using System;
using System.Runtime.InteropServices;

// P/Invoke declarations that HideRestore.SetUpGetFocus uses: the click on the focus form.
namespace Win32
{
	public partial class Win32Mouse
	{
		public const uint MOUSEEVENTF_LEFTDOWN = 0x0002;
		public const uint MOUSEEVENTF_LEFTUP = 0x0004;

		[DllImport("user32.dll")]
		public static extern bool SetCursorPos(int X, int Y);

		[DllImport("user32.dll")]
		public static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, IntPtr dwExtraInfo);
	}
}
