/* Host stand-in for shell32.dll on Linux/X11. No shell32 function is imported yet; the shell's windows
   (taskbar, tray, desktop) are in-memory shell windows (host.h). */
#include "host.h"
