/* Host stand-in: shared internals of libwinhost.so, the library that Mono loads on Linux/X11 in place of
   user32.dll, gdi32.dll, kernel32.dll, winmm.dll, shell32.dll, psapi.dll and SystemHook.dll (see HOST.md). */
#ifndef HOST_H
#define HOST_H

#include <stddef.h>
#include <stdint.h>
#include <X11/Xlib.h>

/* Windows types as the C# declarations marshal them on 64-bit Mono. */
typedef void *HWND, *HANDLE, *HDC, *HGDIOBJ;
typedef int32_t BOOL;
typedef uint32_t UINT, DWORD;
typedef uintptr_t WPARAM;
typedef intptr_t LPARAM, LRESULT;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;

/* Marks a Windows entry point; everything else in the library stays hidden (-fvisibility=hidden). */
#define EXPORT __attribute__((visibility("default")))

#define WM_CLOSE 0x0010

/* X: one shared connection, opened on first use (thread-safe); a failure to open ends the process.
   host_open_display() opens another connection of its own (the hook thread). X errors on these
   connections are ignored: callers test the status that the Xlib call returns. */
Display *host_display(void);
Display *host_open_display(void);
Window host_root(void);
Window host_toplevel(Window w);            /* the child of the root that holds w (w itself if top-level) */
void host_post(Display *d, Window w, long msg, long wparam, long lparam);  /* _SWF_PostMessageAtom */

/* One line on stderr, prefixed "[host] ". Every change the stand-in makes is printed this way. */
void host_log(const char *fmt, ...) __attribute__((format(printf, 1, 2)));

/* The host data file named by $WINHOST_DATA (example: stubs/winhost.txt), read on first use.
   Lines of a section come without comments ('#' or ';' first), blank lines and outer spaces. */
int host_data_lines(const char *section, const char *const **lines);    /* count of lines */
const char *host_data_value(const char *section, const char *key);      /* "key=value" line, or NULL */
long host_data_int(const char *section, const char *key, long def);
int host_split(const char *line, char *buf, size_t size, char **fields, int max);  /* '|' fields, trimmed */

/* Virtual-key codes and X keysyms. */
int host_vk_syms(unsigned vk, KeySym *syms, int max);   /* the keysyms of a VK: generic codes give left and right */
unsigned host_sym_vk(KeySym sym);                       /* the VK of a keysym, generic for modifiers; 0 if none */

/* In-memory shell windows: the shell's windows that X has no counterpart for (taskbar, tray, desktop).
   Their HWNDs are HOST_HWND_BASE + n, out of the range of X ids (29 bits). SendMessage and PostMessage to
   one call its proc. A stand-in file adds its windows from a constructor
   (static void init(void) __attribute__((constructor))), parents first. */
#define HOST_HWND_BASE 0x7F000000u
#define HOST_MAX_WINDOWS 64
typedef LRESULT (*host_proc)(HWND hwnd, UINT msg, WPARAM wparam, LPARAM lparam);
typedef struct {
	HWND hwnd;
	char cls[64];
	char title[256];
	HWND parent;        /* 0: top-level */
	int visible;
	RECT rect;
	host_proc proc;     /* may be NULL */
	void *data;         /* for the owner's use */
} host_window;
HWND host_window_add(const char *cls, const char *title, HWND parent, host_proc proc);
host_window *host_window_get(HWND hwnd);     /* NULL if hwnd is no shell window */
host_window *host_window_at(int i);          /* in the order added; NULL past the end */

#endif
