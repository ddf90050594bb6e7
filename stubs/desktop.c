/* Host stand-in for the desktop's icon view on Linux/X11: the SysListView32 window of Progman /
   SHELLDLL_DefView (shellwindows.c) answers the list-view messages that the program sends to it. Its icons
   (name and position) and its auto-arrange style come from the [desktop] section of the host data file;
   every move is printed. The LVITEM that the program writes into the shell's memory (kernel32's process
   memory calls, shellwindows.c) is laid out as on 64-bit Windows. */
#include "host.h"

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define LVM_FIRST               0x1000
#define LVM_GETITEMCOUNT        (LVM_FIRST + 4)
#define LVM_SETITEMPOSITION     (LVM_FIRST + 15)
#define LVM_GETITEMPOSITION     (LVM_FIRST + 16)
#define LVM_GETITEMTEXTW        (LVM_FIRST + 115)
#define LVS_AUTOARRANGE         0x0100
#define WM_STYLECHANGED         0x007D
#define GWL_STYLE               (-16)

/* Where auto-arrange puts the icons: one column from the top left, a grid cell apart. */
#define ARRANGE_LEFT            16
#define ARRANGE_TOP             16
#define ARRANGE_CELL            80

typedef struct {
	UINT mask;
	int32_t iItem, iSubItem;
	UINT state, stateMask;
	uint16_t *pszText;
	int32_t cchTextMax, iImage;
	LPARAM lParam;
	int32_t iIndent;
} LVITEMW;

typedef struct { uint32_t styleOld, styleNew; } STYLESTRUCT;

typedef struct {
	char name[260];
	int32_t x, y;
} icon;

static icon icons[256];
static int nicons;

static void arrange(void)
{
	for (int i = 0; i < nicons; i++) {
		icons[i].x = ARRANGE_LEFT;
		icons[i].y = ARRANGE_TOP + i * ARRANGE_CELL;
		host_log("desktop icon '%s' arranged to %d,%d", icons[i].name, icons[i].x, icons[i].y);
	}
}

/* The name as UTF-16 in text (at most max units with the NUL); the count of units copied. */
static int utf16(const char *s, uint16_t *text, int max)
{
	const unsigned char *p = (const unsigned char *)s;
	int n = 0;
	while (*p && n < max - 1) {
		uint32_t c = *p++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more ? 0x3F >> more : 0x7F;
		while (more-- && (*p & 0xC0) == 0x80)
			c = (c << 6) | (*p++ & 0x3F);
		if (c >= 0x10000) {
			if (n + 2 > max - 1)
				break;
			text[n++] = (uint16_t)(0xD800 + ((c - 0x10000) >> 10));
			c = 0xDC00 + ((c - 0x10000) & 0x3FF);
		}
		text[n++] = (uint16_t)c;
	}
	if (max > 0)
		text[n] = 0;
	return n;
}

static LRESULT listview(HWND hwnd, UINT msg, WPARAM wparam, LPARAM lparam)
{
	int i = (int)wparam;
	switch (msg) {
	case LVM_GETITEMCOUNT:
		return nicons;
	case LVM_GETITEMPOSITION:
		if (i < 0 || i >= nicons)
			return 0;
		((POINT *)lparam)->x = icons[i].x;
		((POINT *)lparam)->y = icons[i].y;
		return 1;
	case LVM_SETITEMPOSITION:
		if (i < 0 || i >= nicons)
			return 0;
		if (host_window_get(hwnd)->style & LVS_AUTOARRANGE) {
			host_log("desktop icon '%s' stays at %d,%d: auto-arrange", icons[i].name, icons[i].x, icons[i].y);
			return 1;
		}
		if (icons[i].x != (int16_t)(lparam & 0xFFFF) || icons[i].y != (int16_t)((lparam >> 16) & 0xFFFF)) {
			icons[i].x = (int16_t)(lparam & 0xFFFF);
			icons[i].y = (int16_t)((lparam >> 16) & 0xFFFF);
			host_log("desktop icon '%s' moved to %d,%d", icons[i].name, icons[i].x, icons[i].y);
		}
		return 1;
	case LVM_GETITEMTEXTW:
		if (i < 0 || i >= nicons)
			return 0;
		return utf16(icons[i].name, ((LVITEMW *)lparam)->pszText, ((LVITEMW *)lparam)->cchTextMax);
	case WM_STYLECHANGED:
		if ((int)wparam == GWL_STYLE) {
			STYLESTRUCT *ss = (STYLESTRUCT *)lparam;
			if ((ss->styleOld ^ ss->styleNew) & LVS_AUTOARRANGE) {
				host_log("desktop auto-arrange %s", ss->styleNew & LVS_AUTOARRANGE ? "on" : "off");
				if (ss->styleNew & LVS_AUTOARRANGE)
					arrange();
			}
		}
		return 0;
	}
	return 0;
}

static void init(void) __attribute__((constructor));
static void init(void)
{
	host_window *w;
	for (int i = 0; (w = host_window_at(i)); i++)
		if (strcmp(w->cls, "SysListView32") == 0)
			break;
	if (!w)
		return;
	w->proc = listview;
	const char *const *lines;
	int n = host_data_lines("desktop", &lines);
	for (int i = 0; i < n && nicons < (int)(sizeof icons / sizeof icons[0]); i++) {
		char buf[512], *f[3];
		if (host_split(lines[i], buf, sizeof buf, f, 3) != 3)
			continue;
		snprintf(icons[nicons].name, sizeof icons[nicons].name, "%s", f[0]);
		icons[nicons].x = atoi(f[1]);
		icons[nicons].y = atoi(f[2]);
		nicons++;
	}
	if (host_data_int("desktop", "autoarrange", 0))
		w->style |= LVS_AUTOARRANGE;
}
