/* Host stand-in (Linux/X11): internals shared by the stand-ins of the Windows DLLs in libwinhost.so:
   the X connection, the log, the host data file, the VK table and the in-memory shell windows. */
#include "host.h"

#include <ctype.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <X11/keysym.h>

/* ---- X ---- */

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy;
static Display *own[8];
static int nown;
static XErrorHandler prev_handler;

static int on_error(Display *d, XErrorEvent *e)
{
	for (int i = 0; i < nown; i++)
		if (own[i] == d)
			return 0;
	return prev_handler ? prev_handler(d, e) : 0;
}

/* The handler is process-wide and Mono sets its own: keep ours first and pass other errors on. */
static void keep_handler(void)
{
	XErrorHandler h = XSetErrorHandler(on_error);
	if (h != on_error)
		prev_handler = h;
}

Display *host_open_display(void)
{
	XInitThreads();
	Display *d = XOpenDisplay(NULL);
	if (!d) {
		host_log("cannot open the X display '%s'", getenv("DISPLAY") ? getenv("DISPLAY") : "");
		exit(1);
	}
	pthread_mutex_lock(&lock);
	if (nown < (int)(sizeof own / sizeof own[0]))
		own[nown++] = d;
	pthread_mutex_unlock(&lock);
	keep_handler();
	return d;
}

Display *host_display(void)
{
	pthread_mutex_lock(&lock);
	if (!dpy) {
		pthread_mutex_unlock(&lock);
		Display *d = host_open_display();
		pthread_mutex_lock(&lock);
		if (!dpy)
			dpy = d;
		else
			XCloseDisplay(d);
	}
	pthread_mutex_unlock(&lock);
	keep_handler();
	return dpy;
}

Window host_root(void)
{
	return DefaultRootWindow(host_display());
}

Window host_toplevel(Window w)
{
	Display *d = host_display();
	Window root, parent, *children;
	unsigned n;
	while (w) {
		if (!XQueryTree(d, w, &root, &parent, &children, &n))
			return 0;
		if (children)
			XFree(children);
		if (w == root || parent == root)
			return w;
		w = parent;
	}
	return 0;
}

void host_post(Display *d, Window w, long msg, long wparam, long lparam)
{
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = w;
	ev.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = (long)w;
	ev.xclient.data.l[1] = msg;
	ev.xclient.data.l[2] = wparam;
	ev.xclient.data.l[3] = lparam;
	XSendEvent(d, w, False, NoEventMask, &ev);
	XFlush(d);
}

/* ---- log ---- */

void host_log(const char *fmt, ...)
{
	char buf[1024];
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(buf, sizeof buf, fmt, ap);
	va_end(ap);
	fprintf(stderr, "[host] %s\n", buf);
}

/* ---- host data file ---- */

typedef struct {
	char name[32];
	const char **lines;
	int n;
} section;

static section sections[32];
static int nsections;
static pthread_once_t data_once = PTHREAD_ONCE_INIT;

static char *trim(char *s)
{
	while (isspace((unsigned char)*s))
		s++;
	char *e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = 0;
	return s;
}

static void data_load(void)
{
	const char *path = getenv("WINHOST_DATA");
	if (!path || !*path) {
		host_log("WINHOST_DATA is not set: no host data");
		return;
	}
	FILE *f = fopen(path, "r");
	if (!f) {
		host_log("cannot read the host data file %s", path);
		return;
	}
	char buf[1024];
	section *cur = NULL;
	while (fgets(buf, sizeof buf, f)) {
		char *s = trim(buf);
		if (!*s || *s == '#' || *s == ';')
			continue;
		if (*s == '[') {
			char *e = strchr(s, ']');
			if (e)
				*e = 0;
			cur = NULL;
			for (int i = 0; i < nsections; i++)
				if (strcmp(sections[i].name, s + 1) == 0)
					cur = &sections[i];
			if (!cur && nsections < (int)(sizeof sections / sizeof sections[0])) {
				cur = &sections[nsections++];
				snprintf(cur->name, sizeof cur->name, "%s", s + 1);
			}
			continue;
		}
		if (!cur)
			continue;
		cur->lines = realloc(cur->lines, (cur->n + 1) * sizeof *cur->lines);
		cur->lines[cur->n++] = strdup(s);
	}
	fclose(f);
	host_log("host data read from %s", path);
}

int host_data_lines(const char *name, const char *const **lines)
{
	pthread_once(&data_once, data_load);
	for (int i = 0; i < nsections; i++)
		if (strcmp(sections[i].name, name) == 0) {
			*lines = sections[i].lines;
			return sections[i].n;
		}
	*lines = NULL;
	return 0;
}

const char *host_data_value(const char *name, const char *key)
{
	const char *const *lines;
	int n = host_data_lines(name, &lines);
	size_t k = strlen(key);
	for (int i = 0; i < n; i++) {
		const char *s = lines[i];
		if (strncmp(s, key, k) != 0)
			continue;
		s += k;
		while (*s == ' ' || *s == '\t')
			s++;
		if (*s != '=')
			continue;
		s++;
		while (*s == ' ' || *s == '\t')
			s++;
		return s;
	}
	return NULL;
}

long host_data_int(const char *name, const char *key, long def)
{
	const char *v = host_data_value(name, key);
	return v ? strtol(v, NULL, 0) : def;
}

int host_split(const char *line, char *buf, size_t size, char **fields, int max)
{
	snprintf(buf, size, "%s", line);
	int n = 0;
	char *s = buf;
	while (n < max) {
		char *e = strchr(s, '|');
		if (e)
			*e = 0;
		fields[n++] = trim(s);
		if (!e)
			break;
		s = e + 1;
	}
	return n;
}

/* ---- virtual keys ---- */

/* Generic codes first: host_sym_vk takes the first match. Letters, digits, F-keys and the keypad
   digits are computed in the functions below. */
static const struct { unsigned vk; KeySym sym; } vkeys[] = {
	{ 0x10, XK_Shift_L }, { 0x10, XK_Shift_R }, { 0x11, XK_Control_L }, { 0x11, XK_Control_R },
	{ 0x12, XK_Alt_L }, { 0x12, XK_Alt_R }, { 0x12, XK_Meta_L }, { 0x12, XK_Meta_R },
	{ 0x5B, XK_Super_L }, { 0x5C, XK_Super_R }, { 0x5D, XK_Menu },
	{ 0xA0, XK_Shift_L }, { 0xA1, XK_Shift_R }, { 0xA2, XK_Control_L }, { 0xA3, XK_Control_R },
	{ 0xA4, XK_Alt_L }, { 0xA5, XK_Alt_R },
	{ 0x08, XK_BackSpace }, { 0x09, XK_Tab }, { 0x0D, XK_Return }, { 0x0D, XK_KP_Enter },
	{ 0x13, XK_Pause }, { 0x14, XK_Caps_Lock }, { 0x1B, XK_Escape }, { 0x20, XK_space },
	{ 0x21, XK_Prior }, { 0x22, XK_Next }, { 0x23, XK_End }, { 0x24, XK_Home },
	{ 0x25, XK_Left }, { 0x26, XK_Up }, { 0x27, XK_Right }, { 0x28, XK_Down },
	{ 0x2C, XK_Print }, { 0x2D, XK_Insert }, { 0x2E, XK_Delete },
	{ 0x6A, XK_KP_Multiply }, { 0x6B, XK_KP_Add }, { 0x6D, XK_KP_Subtract }, { 0x6E, XK_KP_Decimal },
	{ 0x6F, XK_KP_Divide }, { 0x90, XK_Num_Lock }, { 0x91, XK_Scroll_Lock },
	{ 0xBA, XK_semicolon }, { 0xBB, XK_equal }, { 0xBC, XK_comma }, { 0xBD, XK_minus },
	{ 0xBE, XK_period }, { 0xBF, XK_slash }, { 0xC0, XK_grave }, { 0xDB, XK_bracketleft },
	{ 0xDC, XK_backslash }, { 0xDD, XK_bracketright }, { 0xDE, XK_apostrophe },
};

int host_vk_syms(unsigned vk, KeySym *syms, int max)
{
	int n = 0;
	if (vk >= 'A' && vk <= 'Z')
		syms[n++] = XK_a + (vk - 'A');
	else if (vk >= '0' && vk <= '9')
		syms[n++] = XK_0 + (vk - '0');
	else if (vk >= 0x60 && vk <= 0x69)
		syms[n++] = XK_KP_0 + (vk - 0x60);
	else if (vk >= 0x70 && vk <= 0x87)
		syms[n++] = XK_F1 + (vk - 0x70);
	for (size_t i = 0; i < sizeof vkeys / sizeof vkeys[0] && n < max; i++)
		if (vkeys[i].vk == vk)
			syms[n++] = vkeys[i].sym;
	return n;
}

unsigned host_sym_vk(KeySym sym)
{
	if (sym >= XK_a && sym <= XK_z)
		return 'A' + (sym - XK_a);
	if (sym >= XK_A && sym <= XK_Z)
		return sym;
	if (sym >= XK_0 && sym <= XK_9)
		return sym;
	if (sym >= XK_KP_0 && sym <= XK_KP_9)
		return 0x60 + (sym - XK_KP_0);
	if (sym >= XK_F1 && sym <= XK_F24)
		return 0x70 + (sym - XK_F1);
	for (size_t i = 0; i < sizeof vkeys / sizeof vkeys[0]; i++)
		if (vkeys[i].sym == sym)
			return vkeys[i].vk;
	return 0;
}

/* ---- in-memory shell windows ---- */

static host_window windows[HOST_MAX_WINDOWS];
static int nwindows;

HWND host_window_add(const char *cls, const char *title, HWND parent, host_proc proc)
{
	pthread_mutex_lock(&lock);
	if (nwindows == HOST_MAX_WINDOWS) {
		pthread_mutex_unlock(&lock);
		host_log("too many shell windows: %s not added", cls);
		return 0;
	}
	host_window *w = &windows[nwindows];
	w->hwnd = (HWND)(uintptr_t)(HOST_HWND_BASE + nwindows + 1);
	snprintf(w->cls, sizeof w->cls, "%s", cls ? cls : "");
	snprintf(w->title, sizeof w->title, "%s", title ? title : "");
	w->parent = parent;
	w->visible = 1;
	w->proc = proc;
	nwindows++;
	pthread_mutex_unlock(&lock);
	return w->hwnd;
}

host_window *host_window_get(HWND hwnd)
{
	uintptr_t v = (uintptr_t)hwnd;
	if (v <= HOST_HWND_BASE || v > HOST_HWND_BASE + (uintptr_t)nwindows)
		return NULL;
	return &windows[v - HOST_HWND_BASE - 1];
}

host_window *host_window_at(int i)
{
	return i >= 0 && i < nwindows ? &windows[i] : NULL;
}
