/* Host stand-in for the taskbar's button toolbar (Shell_TrayWnd > ReBarWindow32 > MSTaskSwWClass >
   ToolbarWindow32) on Linux/X11: its buttons are the top-level X windows that a taskbar shows (mapped,
   not override-redirect, no WM_TRANSIENT_FOR owner), kept in the order they appeared. It answers
   TB_BUTTONCOUNT and TB_GETBUTTON; a button's data (dwData) begins with its window's handle. */
#include "host.h"

#include <string.h>
#include <X11/Xutil.h>

#define WM_USER 0x0400
#define TB_GETBUTTON (WM_USER + 23)
#define TB_BUTTONCOUNT (WM_USER + 24)
#define TBSTATE_ENABLED 0x04
#define MAX_BUTTONS 256

/* A toolbar button as on 64-bit Windows. */
typedef struct {
	int32_t iBitmap;
	int32_t idCommand;
	uint8_t fsState;
	uint8_t fsStyle;
	uint8_t bReserved[6];
	uintptr_t dwData;
	intptr_t iString;
} TBBUTTON;

/* What a button's dwData points at. */
typedef struct {
	HWND hwnd;
	int32_t id;
} button;

static button buttons[MAX_BUTTONS];
static int nbuttons;
static int32_t next_id = 1;

static int shown(Display *d, Window w)
{
	XWindowAttributes a;
	Window owner;
	return XGetWindowAttributes(d, w, &a) && a.map_state == IsViewable && !a.override_redirect
		&& a.class == InputOutput && !XGetTransientForHint(d, w, &owner);
}

/* Drops the buttons of windows gone, and adds the new windows at the end (bottom of the stack first). */
static void refresh(void)
{
	Display *d = host_display();
	Window root, parent, *children = NULL;
	unsigned n = 0;
	if (!XQueryTree(d, host_root(), &root, &parent, &children, &n))
		n = 0;
	int kept = 0;
	for (int i = 0; i < nbuttons; i++) {
		int found = 0;
		for (unsigned j = 0; j < n && !found; j++)
			found = (HWND)(uintptr_t)children[j] == buttons[i].hwnd;
		if (found && shown(d, (Window)(uintptr_t)buttons[i].hwnd))
			buttons[kept++] = buttons[i];
	}
	nbuttons = kept;
	for (unsigned j = 0; j < n && nbuttons < MAX_BUTTONS; j++) {
		HWND h = (HWND)(uintptr_t)children[j];
		int found = 0;
		for (int i = 0; i < nbuttons && !found; i++)
			found = buttons[i].hwnd == h;
		if (!found && shown(d, children[j])) {
			buttons[nbuttons].hwnd = h;
			buttons[nbuttons++].id = next_id++;
		}
	}
	if (children)
		XFree(children);
}

static LRESULT proc(HWND hwnd, UINT msg, WPARAM wparam, LPARAM lparam)
{
	switch (msg) {
	case TB_BUTTONCOUNT:
		refresh();
		return nbuttons;
	case TB_GETBUTTON: {
		refresh();
		if (wparam >= (WPARAM)nbuttons || !lparam)
			return 0;
		TBBUTTON *b = (TBBUTTON *)lparam;
		memset(b, 0, sizeof *b);
		b->idCommand = buttons[wparam].id;
		b->fsState = TBSTATE_ENABLED;
		b->dwData = (uintptr_t)&buttons[wparam];
		return 1;
	}
	}
	return 0;
}

static void init(void) __attribute__((constructor));
static void init(void)
{
	host_window *w;
	for (int i = 0; (w = host_window_at(i)); i++) {
		host_window *parent = host_window_get(w->parent);
		if (strcmp(w->cls, "ToolbarWindow32") == 0 && parent && strcmp(parent->cls, "MSTaskSwWClass") == 0)
			w->proc = proc;
	}
}
