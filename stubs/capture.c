/* Host stand-in for user32.dll's mouse capture on Linux/X11 (SetCapture, ReleaseCapture): while a window
   has the capture, the pointer's moves and the left button's release anywhere on the screen are posted
   to it as WM_MOUSEMOVE and WM_LBUTTONUP (client coordinates in lParam), as Windows sends them to the
   capture window. A thread of its own polls the pointer. */
#include "host.h"

#include <pthread.h>
#include <unistd.h>

#define WM_MOUSEMOVE 0x0200
#define WM_LBUTTONUP 0x0202
#define MK_LBUTTON 0x0001

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static HWND capture;
static int started;

static void *watch(void *arg)
{
	Display *d = arg;
	Window root = DefaultRootWindow(d), w = 0;
	int lx = 0, ly = 0;
	unsigned lmask = 0;
	for (;; usleep(20000)) {
		pthread_mutex_lock(&lock);
		Window c = (Window)(uintptr_t)capture;
		pthread_mutex_unlock(&lock);
		Window r, child;
		int x, y, wx, wy;
		unsigned mask;
		if (!c || !XQueryPointer(d, root, &r, &child, &x, &y, &wx, &wy, &mask)) {
			w = 0;
			continue;
		}
		if (c != w) {                       /* a new capture: the state it starts from */
			w = c;
			lx = x, ly = y, lmask = mask;
			continue;
		}
		if (!XTranslateCoordinates(d, root, w, x, y, &wx, &wy, &child))
			continue;
		long lparam = (long)(((unsigned)wy & 0xFFFF) << 16 | ((unsigned)wx & 0xFFFF));
		if (x != lx || y != ly)
			host_post(d, w, WM_MOUSEMOVE, (mask & Button1Mask) ? MK_LBUTTON : 0, lparam);
		if ((lmask & Button1Mask) && !(mask & Button1Mask))
			host_post(d, w, WM_LBUTTONUP, 0, lparam);
		lx = x, ly = y, lmask = mask;
	}
	return NULL;
}

EXPORT HWND SetCapture(HWND h)
{
	pthread_mutex_lock(&lock);
	HWND prev = capture;
	capture = h;
	if (!started) {
		pthread_t t;
		started = pthread_create(&t, NULL, watch, host_open_display()) == 0;
		if (started)
			pthread_detach(t);
	}
	pthread_mutex_unlock(&lock);
	return prev;
}

EXPORT int32_t ReleaseCapture(void)
{
	pthread_mutex_lock(&lock);
	capture = 0;
	pthread_mutex_unlock(&lock);
	return 1;
}
