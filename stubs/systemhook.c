/* Host stand-in for SystemHook.dll (the program's global keyboard and mouse hook) on Linux/X11: a thread
   with its own X connections takes the key and button events from the RECORD extension (a click that
   xdotool makes has no length, so polling would miss it), polls the pointer's position, and posts what
   the hook posts on Windows. */
#include "host.h"
#include "custommessages.h"

#include <pthread.h>
#include <string.h>
#include <time.h>
#include <X11/XKBlib.h>
#include <X11/extensions/record.h>

#define POLL_MS 5

static pthread_t thread;
static volatile int running;
static volatile int trap;
static Window target;

static unsigned char vk[256];

/* One recorded key or button event, in the order they happened: a key going down, a button down or up. */
static void on_record(XPointer closure, XRecordInterceptData *data)
{
	static const long buttons[][2] = {
		{ HCM_LEFTDOWN, HCM_LEFTUP }, { HCM_MIDDLEDOWN, HCM_MIDDLEUP }, { HCM_RIGHTDOWN, HCM_RIGHTUP },
	};
	Display *d = (Display *)closure;
	if (data->category == XRecordFromServer && !trap) {     /* trap: swallowed, nothing is posted */
		int type = data->data[0] & 0x7F, detail = data->data[1];     /* the xEvent's type and detail */
		if (type == KeyPress && vk[detail])
			host_post(d, target, GH_KEYBOARD, vk[detail], 0);
		else if ((type == ButtonPress || type == ButtonRelease) && detail >= 1 && detail <= 3)
			host_post(d, target, buttons[detail - 1][type == ButtonRelease], 0, 0);
	}
	XRecordFreeData(data);
}

static void *poll_input(void *arg)
{
	Display *d = host_open_display(), *rd = host_open_display();
	Window root = DefaultRootWindow(d), r, c;
	for (int kc = 8; kc < 256; kc++)
		vk[kc] = (unsigned char)host_sym_vk(XkbKeycodeToKeysym(d, (KeyCode)kc, 0, 0));
	XRecordClientSpec clients = XRecordAllClients;
	XRecordRange *range = XRecordAllocRange();
	range->device_events.first = KeyPress;
	range->device_events.last = ButtonRelease;
	XRecordContext ctx = XRecordCreateContext(d, 0, &clients, 1, &range, 1);
	XFree(range);
	XSync(d, False);
	if (!ctx || !XRecordEnableContextAsync(rd, ctx, on_record, (XPointer)d))
		host_log("hook: no RECORD extension, no key or button messages");
	int x, y, ox, oy, wx, wy;
	unsigned mask;
	XQueryPointer(d, root, &r, &c, &ox, &oy, &wx, &wy, &mask);
	while (running) {
		struct timespec t = { 0, POLL_MS * 1000000L };
		nanosleep(&t, NULL);
		XRecordProcessReplies(rd);
		XQueryPointer(d, root, &r, &c, &x, &y, &wx, &wy, &mask);
		if ((x != ox || y != oy) && !trap)
			host_post(d, target, HZM_ZONEACTIVATED, x, y);
		ox = x, oy = y;
	}
	if (ctx) {
		XRecordDisableContext(d, ctx);
		XRecordFreeContext(d, ctx);
		XSync(d, False);
	}
	XCloseDisplay(rd);
	XCloseDisplay(d);
	return NULL;
}

EXPORT void RemoveHook(void)
{
	if (!running)
		return;
	running = 0;
	pthread_join(thread, NULL);
	host_log("hook removed");
}

EXPORT void InstallHook(HWND hwnd)
{
	RemoveHook();
	target = (Window)(uintptr_t)hwnd;
	running = 1;
	pthread_create(&thread, NULL, poll_input, NULL);
	host_log("hook installed for 0x%lx", (unsigned long)target);
}

/* While on, the hook swallows the input: it posts no keyboard or mouse message. */
EXPORT void SetInputTrap(int32_t mode)
{
	if (trap != (mode != 0))
		host_log("input trap %s", mode ? "on" : "off");
	trap = mode != 0;
}
