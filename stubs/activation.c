/* Host stand-in for the part of Windows that activates a window when it is shown: a top-level X window
   that is mapped becomes the active window (_NET_ACTIVE_WINDOW on the root, which Mono's Windows Forms
   reads as WM_ACTIVATE) and gets the input focus. Without it no form would ever be activated. */
#include "host.h"

#include <pthread.h>
#include <X11/Xatom.h>

static void *watch(void *arg)
{
	Display *d = arg;
	Window root = DefaultRootWindow(d);
	Atom active = XInternAtom(d, "_NET_ACTIVE_WINDOW", False);
	for (;;) {
		XEvent e;
		XNextEvent(d, &e);
		if (e.type != MapNotify || e.xmap.event != root || e.xmap.override_redirect)
			continue;
		Window w = e.xmap.window;
		XChangeProperty(d, root, active, XA_WINDOW, 32, PropModeReplace, (unsigned char *)&w, 1);
		XSetInputFocus(d, w, RevertToPointerRoot, CurrentTime);
		XFlush(d);
	}
	return NULL;
}

/* Watches from the moment the library is loaded, before the program shows its first form. */
__attribute__((constructor)) static void init(void)
{
	Display *d = host_open_display();
	XSelectInput(d, DefaultRootWindow(d), SubstructureNotifyMask);
	XFlush(d);
	pthread_t t;
	pthread_create(&t, NULL, watch, d);
	pthread_detach(t);
}
