/* Host stand-in for the Windows shell's notification area on Linux/X11: the icons of the [tray] section
   of the host data file, as the buttons of the tray toolbar (Shell_TrayWnd / TrayNotifyWnd / SysPager /
   ToolbarWindow32, made by shellwindows.c). It answers TB_BUTTONCOUNT, TB_GETBUTTON (a TBBUTTON laid out as
   on 64-bit Windows, whose dwData points at the icon's TRAYDATA), TB_GETBUTTONTEXTW (the tooltip) and
   TB_HIDEBUTTON (printed on stderr) in this process's memory, which is the shell's here. Each icon's owner
   is an in-memory window of the data's class whose process has the data's exe (see psapi.c). Its hIcon is
   what an HICON is under Mono: a GDI+ bitmap (libgdiplus), a 32-bit ARGB copy of the data's image file
   whatever the file's format (an indexed one too), as a Windows icon handle is always drawable. */
#include "host.h"

#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_USER 0x0400
#define TB_HIDEBUTTON (WM_USER + 4)
#define TB_GETBUTTON (WM_USER + 23)
#define TB_BUTTONCOUNT (WM_USER + 24)
#define TB_GETBUTTONTEXTW (WM_USER + 75)
#define TBSTATE_ENABLED 0x04
#define TBSTATE_HIDDEN 0x08
#define MAX_ICONS 32
#define PIXELFORMAT_32BPP_ARGB 0x0026200A

typedef struct {
	HWND hwnd;
	UINT uID;
	UINT uCallbackMessage;
	DWORD reserved[2];
	void *hIcon;
} TRAYDATA;

typedef struct {
	int32_t iBitmap;
	int32_t idCommand;
	unsigned char fsState;
	unsigned char fsStyle;
	unsigned char bReserved[6];
	uintptr_t dwData;
	intptr_t iString;
} TBBUTTON;

typedef struct {
	char tip[128];
	char image[1024];
	int id;
	unsigned char state;
	TRAYDATA data;
} tray_icon;

static tray_icon icons[MAX_ICONS];
static int nicons;
static pthread_once_t icons_once = PTHREAD_ONCE_INIT;

/* [tray] lines: owner window class | exe path | tooltip | image file (beside the data file, or a full
   path) | "hidden" when the shell hides the icon. */
static void icons_load(void)
{
	const char *const *lines;
	int n = host_data_lines("tray", &lines);
	const char *data = getenv("WINHOST_DATA");
	const char *slash = data ? strrchr(data, '/') : NULL;
	for (int i = 0; i < n && nicons < MAX_ICONS; i++) {
		char buf[1024], *f[5];
		int k = host_split(lines[i], buf, sizeof buf, f, 5);
		if (k < 4) {
			host_log("tray: line without class | exe | tooltip | image: %s", lines[i]);
			continue;
		}
		tray_icon *t = &icons[nicons];
		HWND owner = host_window_add(f[0], "", 0, NULL);
		host_window *sw = host_window_get(owner);
		if (!sw)
			continue;
		snprintf(sw->exe, sizeof sw->exe, "%s", f[1]);
		snprintf(t->tip, sizeof t->tip, "%s", f[2]);
		if (f[3][0] == '/' || !slash)
			snprintf(t->image, sizeof t->image, "%s", f[3]);
		else
			snprintf(t->image, sizeof t->image, "%.*s%s", (int)(slash - data + 1), data, f[3]);
		t->id = nicons + 1;
		t->state = TBSTATE_ENABLED | (k > 4 && strcmp(f[4], "hidden") == 0 ? TBSTATE_HIDDEN : 0);
		t->data.hwnd = owner;
		t->data.uID = 1;
		t->data.uCallbackMessage = WM_USER + 1;
		nicons++;
	}
}

/* UTF-8 text as UTF-16 (the Basic Multilingual Plane), NUL-terminated; the count of units. */
static size_t utf16(const char *s, uint16_t *w, size_t max)
{
	const unsigned char *u = (const unsigned char *)s;
	size_t n = 0;
	while (*u && n < max - 1) {
		if (*u < 0x80)
			w[n++] = *u++;
		else if ((*u & 0xE0) == 0xC0 && u[1])
			w[n++] = (uint16_t)((u[0] & 0x1F) << 6 | (u[1] & 0x3F)), u += 2;
		else if ((*u & 0xF0) == 0xE0 && u[1] && u[2])
			w[n++] = (uint16_t)((u[0] & 0x0F) << 12 | (u[1] & 0x3F) << 6 | (u[2] & 0x3F)), u += 3;
		else
			u++;
	}
	w[n] = 0;
	return n;
}

/* The icon as a GDI+ bitmap, made on first use: the image file drawn on a new 32-bit ARGB bitmap. The shell
   starts GDI+ for itself, as any user of it. */
static void *icon_image(tray_icon *t)
{
	static int (*from_file)(const uint16_t *, void **);
	static void *lib;
	if (t->data.hIcon)
		return t->data.hIcon;
	if (!from_file) {
		lib = dlopen("libgdiplus.so.0", RTLD_NOW);
		int (*startup)(uintptr_t *, const void *, void *) = lib ? dlsym(lib, "GdiplusStartup") : NULL;
		struct { uint32_t version; void *debug; BOOL no_thread, no_codecs; } input = { 1, NULL, 0, 0 };
		struct { void *hook, *unhook; } output;
		uintptr_t token;
		if (startup && startup(&token, &input, &output) == 0)
			from_file = (int (*)(const uint16_t *, void **))dlsym(lib, "GdipCreateBitmapFromFile");
		if (!from_file)
			return NULL;
	}
	int (*width)(void *, uint32_t *) = dlsym(lib, "GdipGetImageWidth");
	int (*height)(void *, uint32_t *) = dlsym(lib, "GdipGetImageHeight");
	int (*from_scan0)(int, int, int, int, void *, void **) = dlsym(lib, "GdipCreateBitmapFromScan0");
	int (*graphics_of)(void *, void **) = dlsym(lib, "GdipGetImageGraphicsContext");
	int (*draw)(void *, void *, int, int, int, int) = dlsym(lib, "GdipDrawImageRectI");
	int (*delete_graphics)(void *) = dlsym(lib, "GdipDeleteGraphics");
	int (*dispose)(void *) = dlsym(lib, "GdipDisposeImage");
	uint16_t path[1024];
	void *image, *graphics;
	uint32_t w = 0, h = 0;
	utf16(t->image, path, 1024);
	if (from_file(path, &image) != 0) {
		host_log("tray: cannot read the image %s", t->image);
		return NULL;
	}
	width(image, &w);
	height(image, &h);
	if (from_scan0((int)w, (int)h, 0, PIXELFORMAT_32BPP_ARGB, NULL, &t->data.hIcon) != 0)
		t->data.hIcon = NULL;
	else if (graphics_of(t->data.hIcon, &graphics) == 0) {
		draw(graphics, image, 0, 0, (int)w, (int)h);
		delete_graphics(graphics);
	}
	dispose(image);
	return t->data.hIcon;
}

static tray_icon *icon_by_id(WPARAM id)
{
	for (int i = 0; i < nicons; i++)
		if ((WPARAM)icons[i].id == id)
			return &icons[i];
	return NULL;
}

static LRESULT tray_proc(HWND hwnd, UINT msg, WPARAM wparam, LPARAM lparam)
{
	pthread_once(&icons_once, icons_load);
	tray_icon *t;
	switch (msg) {
	case TB_BUTTONCOUNT:
		return nicons;
	case TB_GETBUTTON: {
		if (wparam >= (WPARAM)nicons || !lparam)
			return 0;
		t = &icons[wparam];
		icon_image(t);
		TBBUTTON *b = (TBBUTTON *)lparam;
		memset(b, 0, sizeof *b);
		b->iBitmap = (int32_t)wparam;
		b->idCommand = t->id;
		b->fsState = t->state;
		b->dwData = (uintptr_t)&t->data;
		b->iString = -1;
		return 1;
	}
	case TB_GETBUTTONTEXTW: {
		if (!(t = icon_by_id(wparam)))
			return -1;
		uint16_t w[128];
		size_t n = utf16(t->tip, w, 128);
		if (lparam)
			memcpy((void *)lparam, w, (n + 1) * sizeof *w);
		return (LRESULT)n;
	}
	case TB_HIDEBUTTON: {
		if (!(t = icon_by_id(wparam)))
			return 0;
		unsigned char was = t->state;
		if (lparam & 0xFFFF)
			t->state |= TBSTATE_HIDDEN;
		else
			t->state &= ~TBSTATE_HIDDEN;
		if (was != t->state)
			host_log("tray icon \"%s\" (%s) %s", t->tip, host_window_get(t->data.hwnd)->cls,
				(t->state & TBSTATE_HIDDEN) ? "hidden" : "shown");
		return 1;
	}
	}
	return 0;
}

/* Answers for the notification area's toolbar (the ToolbarWindow32 inside SysPager). */
__attribute__((constructor(102))) static void init(void)
{
	host_window *sw, *parent;
	for (int i = 0; (sw = host_window_at(i)); i++)
		if (strcmp(sw->cls, "ToolbarWindow32") == 0 && (parent = host_window_get(sw->parent))
				&& strcmp(parent->cls, "SysPager") == 0)
			sw->proc = tray_proc;
}
