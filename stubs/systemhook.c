/* Host stand-in for SystemHook.dll (the program's global keyboard and mouse hook) on Linux/X11: a thread
   with its own X connection polls the keyboard and the pointer and posts what the hook posts on Windows. */
#include "host.h"
#include "custommessages.h"

#include <pthread.h>
#include <string.h>
#include <time.h>
#include <X11/XKBlib.h>

/* xdotool holds a key for about 12 ms: poll more often than that. */
#define POLL_MS 5

static pthread_t thread;
static volatile int running;
static volatile int trap;
static Window target;

static int is_modifier(unsigned vk)
{
	return vk == 0x10 || vk == 0x11 || vk == 0x12 || vk == 0x5B || vk == 0x5C;
}

static void *poll_input(void *arg)
{
	Display *d = host_open_display();
	Window root = DefaultRootWindow(d), r, c;
	unsigned char vk[256] = { 0 };
	for (int kc = 8; kc < 256; kc++)
		vk[kc] = (unsigned char)host_sym_vk(XkbKeycodeToKeysym(d, (KeyCode)kc, 0, 0));
	char keys[32], old[32];
	int x, y, ox, oy, wx, wy;
	unsigned mask, omask;
	XQueryKeymap(d, old);
	XQueryPointer(d, root, &r, &c, &ox, &oy, &wx, &wy, &omask);
	static const struct { unsigned bit; long down, up; } buttons[] = {
		{ Button1Mask, HCM_LEFTDOWN, HCM_LEFTUP }, { Button2Mask, HCM_MIDDLEDOWN, HCM_MIDDLEUP },
		{ Button3Mask, HCM_RIGHTDOWN, HCM_RIGHTUP },
	};
	while (running) {
		struct timespec t = { 0, POLL_MS * 1000000L };
		nanosleep(&t, NULL);
		XQueryKeymap(d, keys);
		XQueryPointer(d, root, &r, &c, &x, &y, &wx, &wy, &mask);
		if (trap) {                     /* swallowed: nothing is posted */
			memcpy(old, keys, sizeof keys);
			ox = x, oy = y, omask = mask;
			continue;
		}
		/* Keys that went down since the last poll, modifiers first (as they are pressed first). */
		for (int pass = 0; pass < 2; pass++)
			for (int kc = 8; kc < 256; kc++) {
				int down = keys[kc >> 3] & (1 << (kc & 7)), was = old[kc >> 3] & (1 << (kc & 7));
				if (down && !was && vk[kc] && is_modifier(vk[kc]) == !pass)
					host_post(d, target, GH_KEYBOARD, vk[kc], 0);
			}
		memcpy(old, keys, sizeof keys);
		if (x != ox || y != oy)
			host_post(d, target, HZM_ZONEACTIVATED, x, y);
		ox = x, oy = y;
		for (size_t i = 0; i < sizeof buttons / sizeof buttons[0]; i++)
			if ((mask ^ omask) & buttons[i].bit)
				host_post(d, target, (mask & buttons[i].bit) ? buttons[i].down : buttons[i].up, 0, 0);
		omask = mask;
	}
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
