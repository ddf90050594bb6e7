/* Host stand-in for psapi.dll on Linux/X11: GetModuleFileNameEx, the exe of a process (a handle is its
   pid, see OpenProcess in shellwindows.c): /proc/<pid>/exe, or the exe given to an in-memory window whose
   process is its own (GetWindowThreadProcessId gives its HWND as the pid), such as a tray icon's owner. */
#include "host.h"

#include <stdio.h>
#include <string.h>
#include <unistd.h>

EXPORT DWORD GetModuleFileNameEx(HANDLE process, HANDLE module, char *buf, DWORD size)
{
	if (!buf || size == 0)
		return 0;
	host_window *sw = host_window_get(process);
	if (sw && sw->exe[0]) {
		snprintf(buf, size, "%s", sw->exe);
		return (DWORD)strlen(buf);
	}
	char link[64];
	snprintf(link, sizeof link, "/proc/%lu/exe", (unsigned long)(uintptr_t)process);
	ssize_t n = readlink(link, buf, size - 1);
	if (n < 0)
		n = 0;
	buf[n] = 0;
	return (DWORD)n;
}
