/*
 * Turns a numeric Windows message ID, as a window procedure receives it, into a readable name for
 * debug output. ResolveWndProcMsg is one switch with no state. A value that has a case returns its
 * constant name, and any other value returns "UNKNOWN: " followed by the number in decimal.
 */
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Holds only a static helper and has no fields, so nothing needs setting up before it is
	/// called.
	/// </summary>
	public class DebugTools
	{
        /// <summary>
        /// Matches exact values only. Range bounds such as WM_USER (1024, 0x400) or
        /// WM_HANDHELDFIRST (856, 0x358) match just that one number, so 1025 or 860 fall to the
        /// default and come back as "UNKNOWN: 1025" or "UNKNOWN: 860". Because msg is a uint, the
        /// default text never shows a minus sign.
        /// </summary>
        public static string ResolveWndProcMsg(uint msg)
        {
            // The case labels are decimal, so compare them with hex tables by converting, for
            // example 786 is 0x312.
            switch (msg)
            {
                // Values 0 through 136 (0x00 to 0x88) are the general window messages. Gaps such
                // as 4, 9, 23 or 37 have no case and return UNKNOWN.
                case 0: return "WM_NULL";
                case 1: return "WM_CREATE";
                case 2: return "WM_DESTROY";
                case 3: return "WM_MOVE";
                case 5: return "WM_SIZE";
                case 6: return "WM_ACTIVATE";
                case 7: return "WM_SETFOCUS";
                case 8: return "WM_KILLFOCUS";
                case 10: return "WM_ENABLE";
                case 11: return "WM_SETREDRAW";
                case 12: return "WM_SETTEXT";
                case 13: return "WM_GETTEXT";
                case 14: return "WM_GETTEXTLENGTH";
                case 15: return "WM_PAINT";
                case 16: return "WM_CLOSE";
                case 17: return "WM_QUERYENDSESSION";
                case 18: return "WM_QUIT";
                case 19: return "WM_QUERYOPEN";
                case 20: return "WM_ERASEBKGND";
                case 21: return "WM_SYSCOLORCHANGE";
                case 22: return "WM_ENDSESSION";
                case 24: return "WM_SHOWWINDOW";
                // Two names share the value 26 (0x1A), so both are returned, joined by a slash,
                // instead of picking one.
                case 26: return "WM_SETTINGCHANGE/WM_WININICHANGE";
                case 27: return "WM_DEVMODECHANGE";
                case 28: return "WM_ACTIVATEAPP";
                case 29: return "WM_FONTCHANGE";
                case 30: return "WM_TIMECHANGE";
                case 31: return "WM_CANCELMODE";
                case 32: return "WM_SETCURSOR";
                case 33: return "WM_MOUSEACTIVATE";
                case 34: return "WM_CHILDACTIVATE";
                case 35: return "WM_QUEUESYNC";
                case 36: return "WM_GETMINMAXINFO";
                case 38: return "WM_PAINTICON";
                case 39: return "WM_ICONERASEBKGND";
                case 40: return "WM_NEXTDLGCTL";
                case 42: return "WM_SPOOLERSTATUS";
                case 43: return "WM_DRAWITEM";
                case 44: return "WM_MEASUREITEM";
                case 45: return "WM_DELETEITEM";
                case 46: return "WM_VKEYTOITEM";
                case 47: return "WM_CHARTOITEM";
                case 48: return "WM_SETFONT";
                case 49: return "WM_GETFONT";
                case 50: return "WM_SETHOTKEY";
                case 51: return "WM_GETHOTKEY";
                case 55: return "WM_QUERYDRAGICON";
                case 57: return "WM_COMPAREITEM";
                case 61: return "WM_GETOBJECT";
                case 65: return "WM_COMPACTING";
                case 70: return "WM_WINDOWPOSCHANGING";
                case 71: return "WM_WINDOWPOSCHANGED";
                case 72: return "WM_POWER";
                case 74: return "WM_COPYDATA";
                case 75: return "WM_CANCELJOURNAL";
                case 78: return "WM_NOTIFY";
                case 80: return "WM_INPUTLANGCHANGEREQUEST";
                case 81: return "WM_INPUTLANGCHANGE";
                case 82: return "WM_TCARD";
                case 83: return "WM_HELP";
                case 84: return "WM_USERCHANGED";
                case 85: return "WM_NOTIFYFORMAT";
                case 123: return "WM_CONTEXTMENU";
                case 124: return "WM_STYLECHANGING";
                case 125: return "WM_STYLECHANGED";
                case 126: return "WM_DISPLAYCHANGE";
                case 127: return "WM_GETICON";
                case 128: return "WM_SETICON";
                case 129: return "WM_NCCREATE";
                case 130: return "WM_NCDESTROY";
                case 131: return "WM_NCCALCSIZE";
                case 132: return "WM_NCHITTEST";
                case 133: return "WM_NCPAINT";
                case 134: return "WM_NCACTIVATE";
                case 135: return "WM_GETDLGCODE";
                case 136: return "WM_SYNCPAINT";
                // 160 to 169 (0xA0 to 0xA9) are the non-client mouse messages. Each sits 352 below
                // its client-area counterpart in the 512 to 521 block, for example 160 and 512 for
                // mouse move.
                case 160: return "WM_NCMOUSEMOVE";
                case 161: return "WM_NCLBUTTONDOWN";
                case 162: return "WM_NCLBUTTONUP";
                case 163: return "WM_NCLBUTTONDBLCLK";
                case 164: return "WM_NCRBUTTONDOWN";
                case 165: return "WM_NCRBUTTONUP";
                case 166: return "WM_NCRBUTTONDBLCLK";
                case 167: return "WM_NCMBUTTONDOWN";
                case 168: return "WM_NCMBUTTONUP";
                case 169: return "WM_NCMBUTTONDBLCLK";
                // 256 to 264 (0x100 to 0x108) are keyboard messages, and 264 is given the block's
                // end name.
                case 256: return "WM_KEYDOWN";
                case 257: return "WM_KEYUP";
                case 258: return "WM_CHAR";
                case 259: return "WM_DEADCHAR";
                case 260: return "WM_SYSKEYDOWN";
                case 261: return "WM_SYSKEYUP";
                case 262: return "WM_SYSCHAR";
                case 263: return "WM_SYSDEADCHAR";
                case 264: return "WM_KEYLAST";
                // 269 to 271 (0x10D to 0x10F) are IME composition messages. As with 26, the value
                // 271 returns two names joined by a slash.
                case 269: return "WM_IME_STARTCOMPOSITION";
                case 270: return "WM_IME_ENDCOMPOSITION";
                case 271: return "WM_IME_COMPOSITION/WM_IME_KEYLAST";
                // 272 to 294 (0x110 to 0x126) cover dialog setup, commands, timers, scroll bars
                // and menus.
                case 272: return "WM_INITDIALOG";
                case 273: return "WM_COMMAND";
                case 274: return "WM_SYSCOMMAND";
                case 275: return "WM_TIMER";
                case 276: return "WM_HSCROLL";
                case 277: return "WM_VSCROLL";
                case 278: return "WM_INITMENU";
                case 279: return "WM_INITMENUPOPUP";
                case 287: return "WM_MENUSELECT";
                case 288: return "WM_MENUCHAR";
                case 289: return "WM_ENTERIDLE";
                case 290: return "WM_MENURBUTTONUP";
                case 291: return "WM_MENUDRAG";
                case 292: return "WM_MENUGETOBJECT";
                case 293: return "WM_UNINITMENUPOPUP";
                case 294: return "WM_MENUCOMMAND";
                // 306 to 312 (0x132 to 0x138) are the WM_CTLCOLOR family, one per kind of control.
                case 306: return "WM_CTLCOLORMSGBOX";
                case 307: return "WM_CTLCOLOREDIT";
                case 308: return "WM_CTLCOLORLISTBOX";
                case 309: return "WM_CTLCOLORBTN";
                case 310: return "WM_CTLCOLORDLG";
                case 311: return "WM_CTLCOLORSCROLLBAR";
                case 312: return "WM_CTLCOLORSTATIC";
                // 512 to 522 (0x200 to 0x20A) are client-area mouse messages, ending with the
                // wheel.
                case 512: return "WM_MOUSEMOVE";
                case 513: return "WM_LBUTTONDOWN";
                case 514: return "WM_LBUTTONUP";
                case 515: return "WM_LBUTTONDBLCLK";
                case 516: return "WM_RBUTTONDOWN";
                case 517: return "WM_RBUTTONUP";
                case 518: return "WM_RBUTTONDBLCLK";
                case 519: return "WM_MBUTTONDOWN";
                case 520: return "WM_MBUTTONUP";
                case 521: return "WM_MBUTTONDBLCLK";
                case 522: return "WM_MOUSEWHEEL";
                // 528 to 564 (0x210 to 0x234) cover parent notification, menu loops, sizing and
                // moving, device changes and the MDI messages.
                case 528: return "WM_PARENTNOTIFY";
                case 529: return "WM_ENTERMENULOOP";
                case 530: return "WM_EXITMENULOOP";
                case 531: return "WM_NEXTMENU";
                case 532: return "WM_SIZING";
                case 533: return "WM_CAPTURECHANGED";
                case 534: return "WM_MOVING";
                case 537: return "WM_DEVICECHANGE";
                case 544: return "WM_MDICREATE";
                case 545: return "WM_MDIDESTROY";
                case 546: return "WM_MDIACTIVATE";
                case 547: return "WM_MDIRESTORE";
                case 548: return "WM_MDINEXT";
                case 549: return "WM_MDIMAXIMIZE";
                case 550: return "WM_MDITILE";
                case 551: return "WM_MDICASCADE";
                case 552: return "WM_MDIICONARRANGE";
                case 553: return "WM_MDIGETACTIVE";
                case 560: return "WM_MDISETMENU";
                case 561: return "WM_ENTERSIZEMOVE";
                case 562: return "WM_EXITSIZEMOVE";
                case 563: return "WM_DROPFILES";
                case 564: return "WM_MDIREFRESHMENU";
                // 641 to 657 (0x281 to 0x291) are the later IME messages, kept apart from the 269
                // to 271 block.
                case 641: return "WM_IME_SETCONTEXT";
                case 642: return "WM_IME_NOTIFY";
                case 643: return "WM_IME_CONTROL";
                case 644: return "WM_IME_COMPOSITIONFULL";
                case 645: return "WM_IME_SELECT";
                case 646: return "WM_IME_CHAR";
                case 648: return "WM_IME_REQUEST";
                case 656: return "WM_IME_KEYDOWN";
                case 657: return "WM_IME_KEYUP";
                // 672 to 675 (0x2A0 to 0x2A3) report the mouse hovering over or leaving the
                // non-client and client areas.
                case 672: return "WM_NCMOUSEHOVER";
                case 673: return "WM_MOUSEHOVER";
                case 674: return "WM_NCMOUSELEAVE";
                case 675: return "WM_MOUSELEAVE";
                // 768 to 792 (0x300 to 0x318) cover clipboard editing and viewer messages,
                // palettes, hot keys and printing.
                case 768: return "WM_CUT";
                case 769: return "WM_COPY";
                case 770: return "WM_PASTE";
                case 771: return "WM_CLEAR";
                case 772: return "WM_UNDO";
                case 773: return "WM_RENDERFORMAT";
                case 774: return "WM_RENDERALLFORMATS";
                case 775: return "WM_DESTROYCLIPBOARD";
                case 776: return "WM_DRAWCLIPBOARD";
                case 777: return "WM_PAINTCLIPBOARD";
                case 778: return "WM_VSCROLLCLIPBOARD";
                case 779: return "WM_SIZECLIPBOARD";
                case 780: return "WM_ASKCBFORMATNAME";
                case 781: return "WM_CHANGECBCHAIN";
                case 782: return "WM_HSCROLLCLIPBOARD";
                case 783: return "WM_QUERYNEWPALETTE";
                case 784: return "WM_PALETTEISCHANGING";
                case 785: return "WM_PALETTECHANGED";
                case 786: return "WM_HOTKEY";
                case 791: return "WM_PRINT";
                case 792: return "WM_PRINTCLIENT";
                // From here on the names are range bounds. Each pair marks the first and last
                // value of a reserved block, and only those two exact numbers are named, never the
                // values between them.
                case 856: return "WM_HANDHELDFIRST";
                case 863: return "WM_HANDHELDLAST";
                case 864: return "WM_AFXFIRST";
                case 895: return "WM_AFXLAST";
                case 896: return "WM_PENWINFIRST";
                case 911: return "WM_PENWINLAST";
                // 32768 (0x8000) is listed before 1024 (0x400). C# matches switch labels by value,
                // so this order has no effect on the result.
                case 32768: return "WM_APP";
                case 1024: return "WM_USER";
                // Any value without a case lands here and is formatted with uint's decimal
                // ToString. That includes every value from 1025 to 32767 and everything above
                // 32768.
                default: return ("UNKNOWN: " + msg);
            }
        }
	}
}
