/* Host stand-in for the part of Windows that activates a window when it is shown: as the display's window
   manager (when no other runs), it makes a top-level X window that asks to be mapped the active window
   (_NET_ACTIVE_WINDOW on the root, which Mono's Windows Forms reads as WM_ACTIVATE) before mapping it,
   so the activation is queued by the time Show returns, and gives it the input focus. Without it no form
   would ever be activated. Move and resize requests are granted as asked. */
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
		if (e.type == ConfigureRequest) {
			XWindowChanges c = { e.xconfigurerequest.x, e.xconfigurerequest.y, e.xconfigurerequest.width,
				e.xconfigurerequest.height, e.xconfigurerequest.border_width, e.xconfigurerequest.above,
				e.xconfigurerequest.detail };
			XConfigureWindow(d, e.xconfigurerequest.window, e.xconfigurerequest.value_mask, &c);
		} else if (e.type == MapRequest) {
			Window w = e.xmaprequest.window;
			XChangeProperty(d, root, active, XA_WINDOW, 32, PropModeReplace, (unsigned char *)&w, 1);
			XMapWindow(d, w);
			XSetInputFocus(d, w, RevertToPointerRoot, CurrentTime);
		}
		XFlush(d);
	}
	return NULL;
}

/* Manages from the moment the library is loaded, before the program shows its first form. */
__attribute__((constructor)) static void init(void)
{
	Display *d = host_open_display();
	XSelectInput(d, DefaultRootWindow(d), SubstructureRedirectMask);
	XFlush(d);
	pthread_t t;
	pthread_create(&t, NULL, watch, d);
	pthread_detach(t);
}
