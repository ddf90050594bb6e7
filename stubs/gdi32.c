/* Host stand-in for gdi32.dll on Linux/X11 (and user32's GetDC, GetWindowDC, ReleaseDC, SetWindowRgn):
   a window DC draws on the X window with a GC; a memory DC holds a bitmap's pixels in memory. */
#include "host.h"

#include <stdlib.h>
#include <string.h>
#include <X11/Xutil.h>

enum { OBJ_PEN = 1, OBJ_BRUSH, OBJ_BITMAP, OBJ_REGION };

typedef struct {
	int type;
	int stock;
	int style, width;           /* pen; style 5 (PS_NULL / BS_NULL) draws nothing */
	uint32_t color;             /* pen, brush: COLORREF 0x00BBGGRR */
	int w, h;                   /* bitmap */
	uint32_t *pixels;           /* bitmap: 0x00RRGGBB, w * h */
	RECT rect;                  /* region */
} object;

typedef struct {
	Window win;                 /* 0 for a memory DC */
	GC gc;
	object *pen, *brush, *bitmap;
} dc;

#define WIN(h) ((Window)(uintptr_t)(h))

static object stock[19];

/* WHITE_BRUSH 0, LTGRAY 1, GRAY 2, DKGRAY 3, BLACK 4, NULL_BRUSH 5, WHITE_PEN 6, BLACK_PEN 7, NULL_PEN 8 */
EXPORT HGDIOBJ GetStockObject(int32_t i)
{
	static const uint32_t colors[] = { 0xFFFFFF, 0xC0C0C0, 0x808080, 0x404040, 0, 0, 0xFFFFFF, 0, 0 };
	if (i < 0 || i > 8)
		return 0;
	object *o = &stock[i];
	o->type = i <= 5 ? OBJ_BRUSH : OBJ_PEN;
	o->stock = 1;
	o->style = i == 5 || i == 8 ? 5 : 0;
	o->width = 1;
	o->color = colors[i];
	return o;
}

/* COLORREF to an X pixel of a 24-bit TrueColor visual (Xvfb's default). */
static unsigned long pixel(uint32_t colorref)
{
	return ((colorref & 0xFF) << 16) | (colorref & 0xFF00) | ((colorref >> 16) & 0xFF);
}

static dc *new_dc(Window w)
{
	dc *c = calloc(1, sizeof *c);
	c->win = w;
	c->pen = GetStockObject(7);
	c->brush = GetStockObject(0);
	if (w) {
		XGCValues v;
		v.subwindow_mode = IncludeInferiors;    /* draw over the children too */
		c->gc = XCreateGC(host_display(), w, GCSubwindowMode, &v);
	}
	return c;
}

EXPORT HDC GetDC(HWND h)
{
	if (host_window_get(h))
		return new_dc(0);
	XWindowAttributes a;
	Window w = h ? WIN(h) : host_root();
	if (!XGetWindowAttributes(host_display(), w, &a))
		return 0;
	return new_dc(w);
}

/* The window DC of a top-level X window is its own: X windows have no frame of their own. */
EXPORT HDC GetWindowDC(HWND h)
{
	return GetDC(h);
}

EXPORT int32_t ReleaseDC(HWND h, HDC hdc)
{
	dc *c = hdc;
	if (!c)
		return 0;
	if (c->gc)
		XFreeGC(host_display(), c->gc);
	free(c);
	return 1;
}

EXPORT HDC CreateCompatibleDC(HDC hdc)
{
	return new_dc(0);
}

EXPORT int32_t DeleteDC(HDC hdc)
{
	return ReleaseDC(0, hdc);
}

EXPORT HGDIOBJ CreateCompatibleBitmap(HDC hdc, int32_t w, int32_t h)
{
	if (w <= 0 || h <= 0)
		return 0;
	object *o = calloc(1, sizeof *o);
	o->type = OBJ_BITMAP;
	o->w = w;
	o->h = h;
	o->pixels = calloc((size_t)w * h, sizeof *o->pixels);
	return o;
}

EXPORT HGDIOBJ CreatePen(int32_t style, int32_t width, uint32_t color)
{
	object *o = calloc(1, sizeof *o);
	o->type = OBJ_PEN;
	o->style = style;
	o->width = width < 1 ? 1 : width;
	o->color = color;
	return o;
}

EXPORT HGDIOBJ CreateRectRgn(int32_t left, int32_t top, int32_t right, int32_t bottom)
{
	object *o = calloc(1, sizeof *o);
	o->type = OBJ_REGION;
	o->rect = (RECT){ left, top, right, bottom };
	return o;
}

EXPORT int32_t DeleteObject(HGDIOBJ h)
{
	object *o = h;
	if (!o)
		return 0;
	if (!o->stock) {
		free(o->pixels);
		free(o);
	}
	return 1;
}

EXPORT HGDIOBJ SelectObject(HDC hdc, HGDIOBJ h)
{
	dc *c = hdc;
	object *o = h, *prev = NULL;
	if (!c || !o)
		return 0;
	object **slot = o->type == OBJ_PEN ? &c->pen : o->type == OBJ_BRUSH ? &c->brush
		: o->type == OBJ_BITMAP ? &c->bitmap : NULL;
	if (!slot)
		return 0;
	prev = *slot;
	*slot = o;
	return prev;
}

/* The outline with the pen, the inside with the brush (nothing for the null ones). */
EXPORT int32_t Rectangle(HDC hdc, int32_t left, int32_t top, int32_t right, int32_t bottom)
{
	dc *c = hdc;
	if (!c)
		return 0;
	if (!c->win)
		return 1;
	Display *d = host_display();
	int w = right - left - 1, h = bottom - top - 1;
	if (c->brush && c->brush->style != 5) {
		XSetForeground(d, c->gc, pixel(c->brush->color));
		XFillRectangle(d, c->win, c->gc, left, top, w + 1, h + 1);
	}
	if (c->pen && c->pen->style != 5) {
		XSetForeground(d, c->gc, pixel(c->pen->color));
		XSetLineAttributes(d, c->gc, c->pen->width, LineSolid, CapButt, JoinMiter);
		XDrawRectangle(d, c->win, c->gc, left, top, w, h);
	}
	XFlush(d);
	return 1;
}

/* Only from a window DC (the screen) into a memory DC's bitmap, the one use there is. */
EXPORT int32_t BitBlt(HDC dst, int32_t x, int32_t y, int32_t w, int32_t h, HDC src, int32_t sx, int32_t sy, int32_t rop)
{
	dc *to = dst, *from = src;
	if (!to || !from || to->win || !to->bitmap || !from->win || w <= 0 || h <= 0)
		return 0;
	XImage *img = XGetImage(host_display(), from->win, sx, sy, w, h, AllPlanes, ZPixmap);
	if (!img)
		return 0;
	object *b = to->bitmap;
	for (int j = 0; j < h; j++)
		for (int i = 0; i < w; i++)
			if (x + i >= 0 && x + i < b->w && y + j >= 0 && y + j < b->h)
				b->pixels[(y + j) * b->w + x + i] = (uint32_t)XGetPixel(img, i, j) & 0xFFFFFF;
	XDestroyImage(img);
	return 1;
}

/* The region is recorded, not applied (X would need the Shape extension). */
static struct { HWND hwnd; RECT rect; } regions[64];
static int nregions;

EXPORT int32_t SetWindowRgn(HWND h, HGDIOBJ rgn, int32_t redraw)
{
	object *o = rgn;
	RECT r = o && o->type == OBJ_REGION ? o->rect : (RECT){ 0, 0, 0, 0 };
	int i = 0;
	while (i < nregions && regions[i].hwnd != h)
		i++;
	if (i == nregions && nregions < 64)
		nregions++;
	if (i < 64) {
		regions[i].hwnd = h;
		regions[i].rect = r;
	}
	host_log("SetWindowRgn 0x%lx (%d,%d)-(%d,%d)%s", (unsigned long)(uintptr_t)h, r.left, r.top, r.right,
		r.bottom, o ? "" : " (none)");
	return 1;
}
