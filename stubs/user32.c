/* Host stand-in for user32.dll on Linux/X11: windows are the real X top-level windows (HWND = X window id)
   plus the in-memory shell windows of host.h; input goes through XTest. GetDC, GetWindowDC, ReleaseDC
   and SetWindowRgn, which work on GDI objects, are in gdi32.c. */
#include "host.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/XKBlib.h>
#include <X11/extensions/XTest.h>
#include <X11/extensions/XRes.h>

#define WIN(h) ((Window)(uintptr_t)(h))
#define HW(w) ((HWND)(uintptr_t)(w))

/* ---- X window helpers ---- */

static int copy_text(char *dst, int max, const char *src)
{
	if (!dst || max <= 0)
		return 0;
	int n = (int)strlen(src);
	if (n > max - 1) {
		n = max - 1;
		while (n > 0 && (src[n] & 0xC0) == 0x80)    /* do not cut a UTF-8 sequence */
			n--;
	}
	memcpy(dst, src, n);
	dst[n] = 0;
	return n;
}

/* A property as a malloc'd buffer (NUL-terminated), or NULL. */
static unsigned char *get_prop(Window w, const char *name, Atom type, unsigned long *count)
{
	Display *d = host_display();
	Atom real;
	int format;
	unsigned long n, after;
	unsigned char *data = NULL;
	if (XGetWindowProperty(d, w, XInternAtom(d, name, False), 0, 1 << 16, False, type,
			&real, &format, &n, &after, &data) != Success || !data)
		return NULL;
	if (real == None || n == 0) {
		XFree(data);
		return NULL;
	}
	if (count)
		*count = n;
	return data;
}

/* The window's title: _NET_WM_NAME, else WM_NAME, of the window itself or else of its top-level
   window (a form's HWND is the client window inside the top-level one that holds the title). */
static int window_text(Window w, char *buf, int max)
{
	Display *d = host_display();
	for (int pass = 0; pass < 2 && w; pass++) {
		unsigned char *s = get_prop(w, "_NET_WM_NAME", XInternAtom(d, "UTF8_STRING", False), NULL);
		if (!s)
			s = get_prop(w, "WM_NAME", AnyPropertyType, NULL);
		if (s) {
			int n = copy_text(buf, max, (char *)s);
			XFree(s);
			return n;
		}
		Window top = host_toplevel(w);
		if (top == w)
			break;
		w = top;
	}
	copy_text(buf, max, "");
	return 0;
}

/* The class part of WM_CLASS, of the window or else of its top-level window. */
static int window_class(Window w, char *buf, int max)
{
	Display *d = host_display();
	for (int pass = 0; pass < 2 && w; pass++) {
		XClassHint hint;
		if (XGetClassHint(d, w, &hint)) {
			int n = copy_text(buf, max, hint.res_class ? hint.res_class : "");
			XFree(hint.res_name);
			XFree(hint.res_class);
			return n;
		}
		Window top = host_toplevel(w);
		if (top == w)
			break;
		w = top;
	}
	copy_text(buf, max, "");
	return 0;
}

static long window_pid(Window w)
{
	for (int pass = 0; pass < 2 && w; pass++) {
		unsigned char *p = get_prop(w, "_NET_WM_PID", XA_CARDINAL, NULL);
		if (p) {
			long pid = *(long *)p;
			XFree(p);
			return pid;
		}
		w = host_toplevel(w);
	}
	/* A window without _NET_WM_PID (Mono's forms, xmessage): the pid of the local client that made it,
	   from the X-Resource extension. */
	XResClientIdSpec spec = { w, XRES_CLIENT_ID_PID_MASK };
	XResClientIdValue *ids = NULL;
	long n = 0, pid = 0;
	if (XResQueryClientIds(host_display(), 1, &spec, &n, &ids) == Success) {
		for (long i = 0; i < n && pid <= 0; i++)
			pid = XResGetClientPid(&ids[i]);
		XResClientIdsDestroy(n, ids);
	}
	return pid > 0 ? pid : 0;
}

static int takes_delete(Window w)
{
	Display *d = host_display();
	Atom *protocols;
	int n, found = 0;
	if (XGetWMProtocols(d, w, &protocols, &n)) {
		for (int i = 0; i < n; i++)
			if (protocols[i] == XInternAtom(d, "WM_DELETE_WINDOW", False))
				found = 1;
		XFree(protocols);
	}
	return found;
}

/* The children of w, bottom to top, and the parent; 0 if w is no window. */
static int tree(Window w, Window **children, unsigned *n, Window *parent)
{
	Window root, p;
	if (!XQueryTree(host_display(), w, &root, &p, children, n))
		return 0;
	if (parent)
		*parent = p;
	return 1;
}

static int viewable(Window w)
{
	XWindowAttributes a;
	return XGetWindowAttributes(host_display(), w, &a) && a.map_state == IsViewable;
}

static int window_rect(Window w, RECT *r)
{
	Display *d = host_display();
	XWindowAttributes a;
	Window child;
	int x, y;
	if (!XGetWindowAttributes(d, w, &a) || !XTranslateCoordinates(d, w, a.root, 0, 0, &x, &y, &child))
		return 0;
	r->left = x - a.border_width;           /* the rect takes the border in, as Windows takes the frame */
	r->top = y - a.border_width;
	r->right = x + a.width + a.border_width;
	r->bottom = y + a.height + a.border_width;
	return 1;
}

static const char *name_of(HWND h, char *buf, int max)
{
	host_window *sw = host_window_get(h);
	if (sw)
		return sw->cls;
	snprintf(buf, max, "0x%lx \"", (unsigned long)WIN(h));
	int n = (int)strlen(buf);
	n += window_text(WIN(h), buf + n, max - n - 1);
	snprintf(buf + n, max - n, "\"");
	return buf;
}

/* ---- windows ---- */

EXPORT int32_t EnumWindows(int32_t (*proc)(HWND, int32_t), int32_t lparam)
{
	Window *children;
	unsigned n;
	if (!tree(host_root(), &children, &n, NULL))
		return 0;
	for (unsigned i = n; i-- > 0;)          /* top of the stacking order first, as on Windows */
		if (!proc(HW(children[i]), lparam))
			break;
	if (children)
		XFree(children);
	return 1;
}

EXPORT int32_t GetWindowText(HWND h, char *buf, int32_t max)
{
	host_window *sw = host_window_get(h);
	if (sw)
		return copy_text(buf, max, sw->title);
	return window_text(WIN(h), buf, max);
}

EXPORT int32_t GetClassName(HWND h, char *buf, int32_t max)
{
	host_window *sw = host_window_get(h);
	if (sw)
		return copy_text(buf, max, sw->cls);
	return window_class(WIN(h), buf, max);
}

/* Mono's Windows Forms hands a posted message to the form whose Handle is the window named in it: that is
   the client window inside the form's top-level X window (which has no WM_CLASS and that one child).
   A message for such a top-level window (from EnumWindows, say) goes to the form's client window. */
static Window form_window(Window w)
{
	Window *children, parent, result = w;
	unsigned n;
	XClassHint hint;
	if (!tree(w, &children, &n, &parent))
		return w;
	if (parent == host_root() && n == 1 && !XGetClassHint(host_display(), w, &hint))
		result = children[0];
	if (children)
		XFree(children);
	return result;
}

static long deliver(HWND h, UINT msg, long wparam, long lparam, int *ok)
{
	host_window *sw = host_window_get(h);
	*ok = 1;
	if (sw)
		return sw->proc ? sw->proc(h, msg, (WPARAM)wparam, (LPARAM)lparam) : 0;
	Display *d = host_display();
	XWindowAttributes a;
	if (!h || !XGetWindowAttributes(d, WIN(h), &a)) {
		*ok = 0;
		return 0;
	}
	if (msg == WM_CLOSE && takes_delete(WIN(h))) {
		XEvent ev;
		memset(&ev, 0, sizeof ev);
		ev.xclient.type = ClientMessage;
		ev.xclient.window = WIN(h);
		ev.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
		ev.xclient.format = 32;
		ev.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
		ev.xclient.data.l[1] = CurrentTime;
		XSendEvent(d, WIN(h), False, NoEventMask, &ev);
		XFlush(d);
		char buf[300];
		host_log("WM_CLOSE to %s: WM_DELETE_WINDOW sent", name_of(h, buf, sizeof buf));
		return 0;
	}
	host_post(d, form_window(WIN(h)), msg, wparam, lparam);
	return 0;
}

/* Returned as intptr_t: RegistryViewerForm declares it returning IntPtr, Win32.cs returning bool. */
EXPORT intptr_t PostMessage(HWND h, int32_t msg, int32_t wparam, int32_t lparam)
{
	int ok;
	deliver(h, (UINT)msg, wparam, lparam, &ok);
	return ok;
}

EXPORT intptr_t SendMessage(HWND h, int32_t msg, intptr_t wparam, intptr_t lparam)
{
	int ok;
	return deliver(h, (UINT)msg, wparam, lparam, &ok);
}

EXPORT uint32_t RegisterWindowMessage(const char *name)
{
	/* An atom is the same for every X client, so the id is too. */
	return 0xC000 + (uint32_t)(XInternAtom(host_display(), name, False) % 0x4000);
}

static int matches(const char *cls, const char *title, const char *wcls, const char *wtitle)
{
	return (!cls || strcasecmp(cls, wcls) == 0) && (!title || strcasecmp(title, wtitle) == 0);
}

EXPORT HWND FindWindowEx(HWND parent, HWND after, const char *cls, const char *title)
{
	/* Shell windows first (the children of a shell window, or the top-level ones), then the X children
	   of parent (the root for 0), top first. */
	host_window *sw;
	if (!after || host_window_get(after)) {
		int started = !after;
		for (int i = 0; (sw = host_window_at(i)); i++) {
			if (sw->parent != parent)
				continue;
			if (started && matches(cls, title, sw->cls, sw->title))
				return sw->hwnd;
			if (sw->hwnd == after)
				started = 1;
		}
	}
	Window *children;
	unsigned n;
	HWND found = 0;
	if (host_window_get(parent) || !tree(parent ? WIN(parent) : host_root(), &children, &n, NULL))
		return 0;
	int started = !after || host_window_get(after);
	for (unsigned i = n; i-- > 0 && !found;) {
		char wcls[256], wtitle[1024];
		if (started) {
			window_class(children[i], wcls, sizeof wcls);
			window_text(children[i], wtitle, sizeof wtitle);
			if (matches(cls, title, wcls, wtitle))
				found = HW(children[i]);
		}
		if (HW(children[i]) == after)
			started = 1;
	}
	if (children)
		XFree(children);
	return found;
}

EXPORT HWND FindWindow(const char *cls, const char *title)
{
	return FindWindowEx(0, 0, cls, title);
}

EXPORT HWND GetDesktopWindow(void)
{
	return HW(host_root());
}

EXPORT HWND GetForegroundWindow(void)
{
	Window focus;
	int revert;
	XGetInputFocus(host_display(), &focus, &revert);
	if (focus == None || focus == PointerRoot)
		return 0;
	return HW(host_toplevel(focus));
}

EXPORT int32_t SetForegroundWindow(HWND h)
{
	Display *d = host_display();
	if (host_window_get(h) || !viewable(WIN(h)))
		return 0;
	XRaiseWindow(d, host_toplevel(WIN(h)));
	XSetInputFocus(d, WIN(h), RevertToParent, CurrentTime);
	XSync(d, False);
	return 1;
}

enum { GW_HWNDFIRST, GW_HWNDLAST, GW_HWNDNEXT, GW_HWNDPREV, GW_OWNER, GW_CHILD };

EXPORT HWND GetWindow(HWND h, uint32_t cmd)
{
	host_window *sw = host_window_get(h), *o;
	if (sw) {
		HWND parent = cmd == GW_CHILD ? h : sw->parent, prev = 0, first = 0, last = 0;
		int after = 0;
		if (cmd == GW_OWNER)
			return 0;
		for (int i = 0; (o = host_window_at(i)); i++) {
			if (o->parent != parent)
				continue;
			if (cmd == GW_HWNDNEXT && after)
				return o->hwnd;
			if (cmd == GW_HWNDPREV && o == sw)
				return prev;
			if (o == sw)
				after = 1;
			if (!first)
				first = o->hwnd;
			last = prev = o->hwnd;
		}
		return cmd == GW_HWNDFIRST || cmd == GW_CHILD ? first : cmd == GW_HWNDLAST ? last : 0;
	}
	Display *d = host_display();
	Window w = WIN(h), parent, *children, result = 0;
	unsigned n;
	if (cmd == GW_OWNER)
		return XGetTransientForHint(d, w, &result) ? HW(result) : 0;
	if (!tree(w, &children, &n, &parent))
		return 0;
	if (cmd != GW_CHILD) {                  /* the siblings */
		if (children)
			XFree(children);
		if (!tree(parent, &children, &n, NULL))
			return 0;
	}
	for (unsigned i = 0; i < n; i++)        /* bottom to top: Windows' next is the one below */
		if (children[i] == w && cmd == GW_HWNDNEXT && i > 0)
			result = children[i - 1];
		else if (children[i] == w && cmd == GW_HWNDPREV && i + 1 < n)
			result = children[i + 1];
	if (n && (cmd == GW_CHILD || cmd == GW_HWNDFIRST))
		result = children[n - 1];
	if (n && cmd == GW_HWNDLAST)
		result = children[0];
	if (children)
		XFree(children);
	return HW(result);
}

enum { GA_PARENT = 1, GA_ROOT, GA_ROOTOWNER };

EXPORT HWND GetAncestor(HWND h, uint32_t flags)
{
	host_window *sw = host_window_get(h);
	if (sw) {
		if (flags == GA_PARENT)
			return sw->parent ? sw->parent : GetDesktopWindow();
		while (sw->parent)
			sw = host_window_get(sw->parent);
		return sw->hwnd;
	}
	Display *d = host_display();
	Window w = WIN(h), parent, owner, *children = NULL;
	unsigned n;
	if (flags == GA_PARENT) {
		if (!tree(w, &children, &n, &parent))
			return 0;
		if (children)
			XFree(children);
		return HW(parent);
	}
	w = host_toplevel(w);
	if (flags == GA_ROOTOWNER)
		while (w && XGetTransientForHint(d, w, &owner) && owner && owner != w)
			w = host_toplevel(owner);
	return HW(w);
}

#define GWL_STYLE   (-16)
#define WS_VISIBLE  0x10000000
#define WS_CHILD    0x40000000

EXPORT int32_t GetWindowLong(HWND h, int32_t index)
{
	if (index != GWL_STYLE)
		return 0;
	host_window *sw = host_window_get(h);
	if (sw)
		return (sw->visible ? WS_VISIBLE : 0) | (sw->parent ? WS_CHILD : 0) | (int32_t)sw->style;
	/* No scroll bar or frame bits: X does not tell them. */
	return (viewable(WIN(h)) ? WS_VISIBLE : 0) | (host_toplevel(WIN(h)) != WIN(h) ? WS_CHILD : 0);
}

#define WM_STYLECHANGED 0x007D

typedef struct { uint32_t styleOld, styleNew; } STYLESTRUCT;

/* The style of a shell window (its owner's proc hears of it by WM_STYLECHANGED, as on Windows); X windows'
   styles are not kept. */
EXPORT int32_t SetWindowLong(HWND h, int32_t index, int32_t value)
{
	host_window *sw = host_window_get(h);
	if (index != GWL_STYLE || !sw)
		return 0;
	int32_t old = GetWindowLong(h, index);
	STYLESTRUCT ss = { (uint32_t)old, (uint32_t)value };
	sw->style = (uint32_t)value & ~(uint32_t)(WS_VISIBLE | WS_CHILD);
	if (sw->proc)
		sw->proc(h, WM_STYLECHANGED, (WPARAM)(intptr_t)GWL_STYLE, (LPARAM)&ss);
	return old;
}

typedef struct {
	int32_t length, flags, showCmd;
	POINT ptMinPosition, ptMaxPosition;
	RECT rcNormalPosition;
} WINDOWPLACEMENT;

EXPORT int32_t GetWindowRect(HWND h, RECT *r)
{
	host_window *sw = host_window_get(h);
	if (sw) {
		*r = sw->rect;
		return 1;
	}
	return window_rect(WIN(h), r);
}

EXPORT int32_t GetWindowPlacement(HWND h, WINDOWPLACEMENT *p)
{
	if (!GetWindowRect(h, &p->rcNormalPosition))
		return 0;
	p->flags = 0;
	p->showCmd = 1;                         /* SW_SHOWNORMAL */
	if (!host_window_get(h)) {
		Display *d = host_display();
		unsigned char *state = get_prop(host_toplevel(WIN(h)), "WM_STATE", XInternAtom(d, "WM_STATE", False), NULL);
		if (state && *(long *)state == IconicState)
			p->showCmd = 2;                 /* SW_SHOWMINIMIZED */
		if (state)
			XFree(state);
	}
	p->ptMinPosition.x = p->ptMinPosition.y = -1;
	p->ptMaxPosition.x = p->ptMaxPosition.y = -1;
	return 1;
}

EXPORT int32_t IsWindowVisible(HWND h)
{
	host_window *sw = host_window_get(h);
	if (sw)
		return sw->visible && (!sw->parent || IsWindowVisible(sw->parent));
	return viewable(WIN(h));
}

EXPORT int32_t ShowWindow(HWND h, int32_t cmd)
{
	static const char *names[] = { "hide", "shownormal", "showminimized", "showmaximized", "shownoactivate",
		"show", "minimize", "showminnoactive", "showna", "restore", "showdefault", "forceminimize" };
	const char *what = cmd >= 0 && cmd <= 11 ? names[cmd] : "show";
	int hide = cmd == 0, minimize = cmd == 2 || cmd == 6 || cmd == 7 || cmd == 11;
	char buf[300];
	host_window *sw = host_window_get(h);
	if (sw) {
		int was = sw->visible;
		sw->visible = !hide && !minimize;
		if (was != sw->visible)
			host_log("ShowWindow %s %s", sw->cls, what);
		return was;
	}
	Display *d = host_display();
	XWindowAttributes a;
	if (!h || !XGetWindowAttributes(d, WIN(h), &a))
		return 0;
	int was = a.map_state == IsViewable;
	if (hide)
		XUnmapWindow(d, WIN(h));
	else if (minimize)
		XIconifyWindow(d, WIN(h), DefaultScreen(d));
	else
		XMapWindow(d, WIN(h));
	XSync(d, False);
	/* A map goes through the window manager (activation.c): wait for it, as Windows shows at once. */
	for (int i = 0; i < 100 && !hide && !minimize && !viewable(WIN(h)); i++)
		usleep(10000);
	if (was != viewable(WIN(h)))
		host_log("ShowWindow %s %s", name_of(h, buf, sizeof buf), what);
	return was;
}

EXPORT int32_t ShowWindowAsync(HWND h, int32_t cmd)
{
	return ShowWindow(h, cmd);
}

EXPORT int32_t UpdateWindow(HWND h)
{
	XFlush(host_display());
	return h != 0;
}

static void expose(Display *d, Window w, int all)
{
	Window *children;
	unsigned n;
	XClearArea(d, w, 0, 0, 0, 0, True);
	if (all && tree(w, &children, &n, NULL)) {
		for (unsigned i = 0; i < n; i++)
			expose(d, children[i], all);
		if (children)
			XFree(children);
	}
}

#define RDW_ALLCHILDREN 0x0080

/* Repaints by exposing the window (and its children): each owner redraws its part. */
EXPORT int32_t RedrawWindow(HWND h, RECT *update, HANDLE rgn, uint32_t flags)
{
	if (host_window_get(h))
		return 1;
	Display *d = host_display();
	expose(d, h ? WIN(h) : host_root(), (flags & RDW_ALLCHILDREN) != 0);
	XSync(d, False);
	return 1;
}

/* SetCapture and ReleaseCapture are in capture.c. */

EXPORT HWND WindowFromPoint(POINT pt)
{
	Window *children, found = 0;
	unsigned n;
	if (!tree(host_root(), &children, &n, NULL))
		return 0;
	for (unsigned i = n; i-- > 0 && !found;) {
		XWindowAttributes a;
		RECT r;
		if (XGetWindowAttributes(host_display(), children[i], &a) && a.map_state == IsViewable
				&& a.class == InputOutput && window_rect(children[i], &r)
				&& pt.x >= r.left && pt.x < r.right && pt.y >= r.top && pt.y < r.bottom)
			found = children[i];
	}
	if (children)
		XFree(children);
	return HW(found);
}

/* No threads are known: the pid stands for the thread id too. */
EXPORT uint32_t GetWindowThreadProcessId(HWND h, uint32_t *pid)
{
	XWindowAttributes a;
	long p = 0;
	host_window *sw = host_window_get(h);
	if (sw)
		p = sw->exe[0] ? (long)(uintptr_t)h : getpid();     /* a process of its own: its pid is the HWND */
	else if (h && XGetWindowAttributes(host_display(), WIN(h), &a))
		p = window_pid(WIN(h));
	if (pid)
		*pid = (uint32_t)p;
	return (uint32_t)p;
}

EXPORT int32_t ExitWindowsEx(uint32_t flags, uint32_t reason)
{
	host_log("ExitWindowsEx flags=0x%x reason=0x%x", flags, reason);
	return 1;
}

/* ---- system ---- */

EXPORT int32_t GetSystemMetrics(int32_t index)
{
	Display *d = host_display();
	if (index == 0)
		return DisplayWidth(d, DefaultScreen(d));
	if (index == 1)
		return DisplayHeight(d, DefaultScreen(d));
	return 0;
}

#define SPI_GETSCREENSAVETIMEOUT 14
#define SPI_SETSCREENSAVETIMEOUT 15
#define SPI_SETDESKWALLPAPER     20

static long saver_timeout = -1;
static char wallpaper[1024];

/* One entry for the three C# overloads: pv is a uint* (get), unused (set timeout: uiParam) or a string. */
EXPORT int32_t SystemParametersInfo(uint32_t action, uint32_t param, void *pv, uint32_t winini)
{
	if (saver_timeout < 0)
		saver_timeout = host_data_int("screensaver", "timeout", 0);
	switch (action) {
	case SPI_GETSCREENSAVETIMEOUT:
		*(uint32_t *)pv = (uint32_t)saver_timeout;
		return 1;
	case SPI_SETSCREENSAVETIMEOUT:
		host_log("screen-saver timeout %ld -> %u", saver_timeout, param);
		saver_timeout = param;
		return 1;
	case SPI_SETDESKWALLPAPER:
		snprintf(wallpaper, sizeof wallpaper, "%s", pv ? (const char *)pv : "");
		host_log("wallpaper set to \"%s\"", wallpaper);
		return 1;
	}
	return 0;
}

/* ---- keyboard and mouse ---- */

static int key_down(Display *d, const char *keys, KeySym sym)
{
	KeyCode kc = XKeysymToKeycode(d, sym);
	return kc && (keys[kc >> 3] & (1 << (kc & 7)));
}

EXPORT int16_t GetKeyState(uint32_t vk)
{
	Display *d = host_display();
	if (vk == 1 || vk == 2 || vk == 4) {    /* mouse buttons: left, right, middle */
		Window r, c;
		int x, y, wx, wy;
		unsigned mask;
		XQueryPointer(d, host_root(), &r, &c, &x, &y, &wx, &wy, &mask);
		unsigned bit = vk == 1 ? Button1Mask : vk == 2 ? Button3Mask : Button2Mask;
		return (mask & bit) ? (int16_t)0x8000 : 0;
	}
	char keys[32];
	KeySym syms[8];
	int n = host_vk_syms(vk, syms, 8);
	XQueryKeymap(d, keys);
	for (int i = 0; i < n; i++)
		if (key_down(d, keys, syms[i]))
			return (int16_t)0x8000;
	return 0;
}

EXPORT HANDLE GetKeyboardLayout(uint32_t thread)
{
	return (HANDLE)(intptr_t)0x04090409;    /* the one layout there is (en-US) */
}

/* Scan codes are X keycodes less 8 (the Linux key codes, which are the PC scan codes of the main keys). */
EXPORT uint32_t MapVirtualKeyEx(uint32_t code, uint32_t type, HANDLE layout)
{
	Display *d = host_display();
	KeySym syms[8];
	switch (type) {
	case 0:     /* MAPVK_VK_TO_VSC */
	case 4: {   /* MAPVK_VK_TO_VSC_EX */
		KeyCode kc = host_vk_syms(code, syms, 8) ? XKeysymToKeycode(d, syms[0]) : 0;
		return kc ? kc - 8u : 0;
	}
	case 1:     /* MAPVK_VSC_TO_VK */
	case 3:     /* MAPVK_VSC_TO_VK_EX */
		return code + 8 < 256 ? host_sym_vk(XkbKeycodeToKeysym(d, code + 8, 0, 0)) : 0;
	case 2:     /* MAPVK_VK_TO_CHAR */
		if ((code >= 'A' && code <= 'Z') || (code >= '0' && code <= '9'))
			return code;
		return host_vk_syms(code, syms, 8) && syms[0] < 0x100 ? (uint32_t)syms[0] : 0;
	}
	return 0;
}

#define KEYEVENTF_KEYUP 0x0002

EXPORT void keybd_event(uint32_t vk, uint32_t scan, uint32_t flags, intptr_t extra)
{
	Display *d = host_display();
	KeySym syms[8];
	KeyCode kc = host_vk_syms(vk & 0xFF, syms, 8) ? XKeysymToKeycode(d, syms[0]) : 0;
	if (!kc && scan)
		kc = (KeyCode)(scan + 8);
	if (!kc)
		return;
	XTestFakeKeyEvent(d, kc, !(flags & KEYEVENTF_KEYUP), CurrentTime);
	XFlush(d);
}

enum {
	MOUSEEVENTF_MOVE = 0x1, MOUSEEVENTF_LEFTDOWN = 0x2, MOUSEEVENTF_LEFTUP = 0x4, MOUSEEVENTF_RIGHTDOWN = 0x8,
	MOUSEEVENTF_RIGHTUP = 0x10, MOUSEEVENTF_MIDDLEDOWN = 0x20, MOUSEEVENTF_MIDDLEUP = 0x40,
	MOUSEEVENTF_WHEEL = 0x800, MOUSEEVENTF_ABSOLUTE = 0x8000
};

EXPORT void mouse_event(uint32_t flags, int32_t dx, int32_t dy, uint32_t data, int32_t extra)
{
	Display *d = host_display();
	if (flags & MOUSEEVENTF_MOVE) {
		if (flags & MOUSEEVENTF_ABSOLUTE)   /* 0..65535 across the screen */
			XTestFakeMotionEvent(d, -1, (int)((long)dx * GetSystemMetrics(0) / 65536),
				(int)((long)dy * GetSystemMetrics(1) / 65536), CurrentTime);
		else
			XTestFakeRelativeMotionEvent(d, dx, dy, CurrentTime);
	}
	static const struct { uint32_t flag; unsigned button; int down; } buttons[] = {
		{ MOUSEEVENTF_LEFTDOWN, 1, 1 }, { MOUSEEVENTF_LEFTUP, 1, 0 }, { MOUSEEVENTF_RIGHTDOWN, 3, 1 },
		{ MOUSEEVENTF_RIGHTUP, 3, 0 }, { MOUSEEVENTF_MIDDLEDOWN, 2, 1 }, { MOUSEEVENTF_MIDDLEUP, 2, 0 },
	};
	for (size_t i = 0; i < sizeof buttons / sizeof buttons[0]; i++)
		if (flags & buttons[i].flag)
			XTestFakeButtonEvent(d, buttons[i].button, buttons[i].down, CurrentTime);
	if (flags & MOUSEEVENTF_WHEEL) {        /* 120 a notch; up is button 4 */
		int notches = (int32_t)data / 120;
		for (int i = 0; i < abs(notches); i++) {
			XTestFakeButtonEvent(d, notches > 0 ? 4 : 5, True, CurrentTime);
			XTestFakeButtonEvent(d, notches > 0 ? 4 : 5, False, CurrentTime);
		}
	}
	XFlush(d);
}

EXPORT int32_t BlockInput(int32_t block)
{
	host_log("BlockInput %d (input is not blocked here)", block);
	return 1;
}

EXPORT int32_t GetCursorPos(POINT *p)
{
	Window r, c;
	int x, y, wx, wy;
	unsigned mask;
	if (!XQueryPointer(host_display(), host_root(), &r, &c, &x, &y, &wx, &wy, &mask))
		return 0;
	p->x = x;
	p->y = y;
	return 1;
}

EXPORT int32_t SetCursorPos(int32_t x, int32_t y)
{
	Display *d = host_display();
	XWarpPointer(d, None, host_root(), 0, 0, 0, 0, x, y);
	XFlush(d);
	return 1;
}

static HANDLE cursor;

EXPORT HANDLE SetCursor(HANDLE h)
{
	HANDLE prev = cursor;
	cursor = h;
	return prev;
}

/* A real X cursor (a crosshair: X does not read .cur files), so that Mono can use the handle as one. */
EXPORT HANDLE LoadCursorFromFile(const char *path)
{
	char buf[4096];
	snprintf(buf, sizeof buf, "%s", path ? path : "");
	for (char *s = buf; *s; s++)
		if (*s == '\\')
			*s = '/';
	if (access(buf, R_OK) != 0)
		return 0;
	Display *d = host_display();
	Cursor c = XCreateFontCursor(d, 34);    /* XC_crosshair */
	XFlush(d);
	return (HANDLE)(uintptr_t)c;
}
