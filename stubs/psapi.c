/* Host stand-in for psapi.dll on Linux/X11: a process's exe path from /proc/<pid>/exe. A process handle
   is its pid (OpenProcess in shellwindows.c). */
#include "host.h"

#include <stdio.h>
#include <unistd.h>

EXPORT DWORD GetModuleFileNameEx(HANDLE process, HANDLE module, char *buf, DWORD size)
{
	char path[64];
	if (!buf || size == 0)
		return 0;
	snprintf(path, sizeof path, "/proc/%lu/exe", (unsigned long)(uintptr_t)process);
	ssize_t n = readlink(path, buf, size - 1);
	if (n < 0)
		n = 0;
	buf[n] = 0;
	return (DWORD)n;
}
