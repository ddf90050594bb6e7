/* Host stand-in (Linux/X11): the message numbers of src/CustomMessages.cs (and AppGlobal.WM) for the C side.
   They MUST match src/CustomMessages.cs: change both together.

   PostMessage conventions (HOST.md):
   - PostMessage/SendMessage to an X window (HWND = X window id) send it an X ClientMessage whose
     message_type is the atom _SWF_PostMessageAtom, format 32, data.l[0..3] = hwnd, message, wParam,
     lParam (XSendEvent, no event mask: it goes to the window's creator). Mono's Windows Forms delivers it
     to that form's WndProc as a posted message. SendMessage does not wait and returns 0.
   - WM_CLOSE to a window that takes WM_DELETE_WINDOW (another program's top-level window, or a form's
     top-level X window) becomes a WM_PROTOCOLS/WM_DELETE_WINDOW ClientMessage instead.
   - To an in-memory shell window (host.h), both call its handler.
   - The hook (systemhook.c) posts to the window given to InstallHook: GH_KEYBOARD with wParam = the VK code
     of a key going down (modifiers too, generic codes 0x10/0x11/0x12, Win 0x5B/0x5C), HCM_* on mouse button
     changes, HZM_ZONEACTIVATED with wParam = x, lParam = y when the pointer moves. */
#ifndef CUSTOMMESSAGES_H
#define CUSTOMMESSAGES_H

#define WM_USER                  0x0400

/* AppGlobal.WM */
#define GH_KEYDOWN               (WM_USER + 4000)
#define GH_KEYUP                 (GH_KEYDOWN + 1)
#define GH_SYSKEYDOWN            (GH_KEYDOWN + 2)
#define GH_SYSKEYUP              (GH_KEYDOWN + 3)
#define GH_KEYBOARDOTHER         (GH_KEYDOWN + 4)
#define GH_LBUTTONDBLCLK         (GH_KEYDOWN + 20)
#define GH_LBUTTONDOWN           (GH_KEYDOWN + 21)
#define GH_LBUTTONUP             (GH_KEYDOWN + 22)
#define GH_MBUTTONDBLCLK         (GH_KEYDOWN + 23)
#define GH_MBUTTONDOWN           (GH_KEYDOWN + 24)
#define GH_MBUTTONUP             (GH_KEYDOWN + 25)
#define GH_RBUTTONDBLCLK         (GH_KEYDOWN + 26)
#define GH_RBUTTONDOWN           (GH_KEYDOWN + 27)
#define GH_RBUTTONUP             (GH_KEYDOWN + 28)
#define GH_MOUSEMOVE             (GH_KEYDOWN + 32)
#define GH_WINOTHER              (GH_KEYDOWN + 40)

/* CustomMessages */
#define CWM_SHOWSETTINGS         (WM_USER + 6001)      /* 7025 */
#define CWM_HIDESETTINGS         (WM_USER + 6002)
#define CWM_RESTART              (WM_USER + 6003)
#define CWM_REFRESH              (WM_USER + 6004)
#define CWM_RESTOREWINDOWS       (WM_USER + 6005)
#define CWM_SENDSHUTDOWNREPLY    (WM_USER + 6006)
#define CWM_GETMAINDESKTOPTOHIDE (WM_USER + 6007)

#define GH_KEYBOARD              GH_KEYDOWN            /* 5024 */
#define GH_KEYBOARDSTATE         (GH_KEYDOWN + 5)
/* GH_KEYBOARDOTHER as above */

#define HCM_LEFTREPEAT           GH_LBUTTONDBLCLK
#define HCM_LEFTDOWN             GH_LBUTTONDOWN
#define HCM_LEFTUP               GH_LBUTTONUP
#define HCM_MIDDLEREPEAT         GH_MBUTTONDBLCLK
#define HCM_MIDDLEDOWN           GH_MBUTTONDOWN
#define HCM_MIDDLEUP             GH_MBUTTONUP
#define HCM_RIGHTREPEAT          GH_RBUTTONDBLCLK
#define HCM_RIGHTDOWN            GH_RBUTTONDOWN
#define HCM_RIGHTUP              GH_RBUTTONUP

#define HZM_ZONEACTIVATED        GH_MOUSEMOVE          /* 5056 */

#define WH_KEYBOARD              (GH_KEYDOWN + 35)
#define WH_MOUSE                 (GH_KEYDOWN + 36)
#define GH_SHELL                 GH_WINOTHER
#define GH_CBT                   (GH_WINOTHER + 1)

#endif
