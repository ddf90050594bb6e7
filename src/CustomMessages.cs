namespace App
{
	/// <summary>
	/// Message numbers that the global hook (SystemHook.dll) posts to the main form, and that the
	/// program posts to itself. The hook's C side (stubs/custommessages.h) keeps the same values.
	/// </summary>
	public class CustomMessages
	{
		// Window messages
		public const int CWM_SHOWSETTINGS = AppGlobal.WM.CWM_SHOWSETTINGS;
		public const int CWM_HIDESETTINGS = AppGlobal.WM.CWM_HIDESETTINGS;
		public const int CWM_RESTART = AppGlobal.WM.CWM_RESTART;
		public const int CWM_REFRESH = AppGlobal.WM.WM_USER + 6004;
		public const int CWM_RESTOREWINDOWS = AppGlobal.WM.CWM_RESTOREWINDOWS;
		public const int CWM_SENDSHUTDOWNREPLY = AppGlobal.WM.WM_USER + 6006;
		public const int CWM_GETMAINDESKTOPTOHIDE = AppGlobal.WM.WM_USER + 6007;

		// Keyboard hook: WParam is the virtual-key code of a key going down
		public const int GH_KEYBOARD = AppGlobal.WM.GH_KEYDOWN;
		public const int GH_KEYBOARDSTATE = AppGlobal.WM.GH_KEYDOWN + 5;
		public const int GH_KEYBOARDOTHER = AppGlobal.WM.GH_KEYBOARDOTHER;

		// Mouse hook: button downs, ups and repeats
		public const int HCM_LEFTREPEAT = AppGlobal.WM.GH_LBUTTONDBLCLK;
		public const int HCM_LEFTDOWN = AppGlobal.WM.GH_LBUTTONDOWN;
		public const int HCM_LEFTUP = AppGlobal.WM.GH_LBUTTONUP;
		public const int HCM_MIDDLEREPEAT = AppGlobal.WM.GH_MBUTTONDBLCLK;
		public const int HCM_MIDDLEDOWN = AppGlobal.WM.GH_MBUTTONDOWN;
		public const int HCM_MIDDLEUP = AppGlobal.WM.GH_MBUTTONUP;
		public const int HCM_RIGHTREPEAT = AppGlobal.WM.GH_RBUTTONDBLCLK;
		public const int HCM_RIGHTDOWN = AppGlobal.WM.GH_RBUTTONDOWN;
		public const int HCM_RIGHTUP = AppGlobal.WM.GH_RBUTTONUP;

		// Mouse hook: the pointer moved; WParam and LParam are its x and y
		public const int HZM_ZONEACTIVATED = AppGlobal.WM.GH_MOUSEMOVE;

		// Hooks installed, and shell and CBT hook events
		public const int WH_KEYBOARD = AppGlobal.WM.GH_KEYDOWN + 35;
		public const int WH_MOUSE = AppGlobal.WM.GH_KEYDOWN + 36;
		public const int GH_SHELL = AppGlobal.WM.GH_WINOTHER;
		public const int GH_CBT = AppGlobal.WM.GH_WINOTHER + 1;
	}
}
