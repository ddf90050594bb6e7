/* Host stand-in for the Windows shell's windows on Linux/X11: the taskbar, notification area, clock and
   desktop as in-memory windows (their messages are answered by taskbar.c, tray.c and desktop.c), and the
   kernel32.dll process-memory calls, which act on this process: the shell's process is the stand-in. */
#include "host.h"

#include <stdlib.h>
#include <string.h>

/* Runs before the other files' constructors, which look these windows up by class. */
__attribute__((constructor(101))) static void init(void)
{
	HWND tray = host_window_add("Shell_TrayWnd", "", 0, NULL);
	HWND rebar = host_window_add("ReBarWindow32", "", tray, NULL);
	HWND tasks = host_window_add("MSTaskSwWClass", "Running Applications", rebar, NULL);
	host_window_add("ToolbarWindow32", "Running Applications", tasks, NULL);
	HWND notify = host_window_add("TrayNotifyWnd", "", tray, NULL);
	HWND pager = host_window_add("SysPager", "", notify, NULL);
	host_window_add("ToolbarWindow32", "Notification Area", pager, NULL);
	host_window_add("TrayClockWClass", "", notify, NULL);
	HWND progman = host_window_add("Progman", "Program Manager", 0, NULL);
	HWND view = host_window_add("SHELLDLL_DefView", "", progman, NULL);
	host_window_add("SysListView32", "FolderView", view, NULL);
}

/* The shell's process is this one: a handle is its pid, and its memory is this process's. */
EXPORT HANDLE OpenProcess(DWORD access, BOOL inherit, DWORD pid)
{
	return (HANDLE)(uintptr_t)pid;
}

EXPORT BOOL CloseHandle(HANDLE h)
{
	return 1;
}

EXPORT void *VirtualAllocEx(HANDLE process, void *address, size_t size, DWORD type, DWORD protect)
{
	return calloc(1, size);
}

EXPORT BOOL VirtualFreeEx(HANDLE process, void *address, size_t size, DWORD type)
{
	free(address);
	return 1;
}

EXPORT BOOL ReadProcessMemory(HANDLE process, const void *base, void *buffer, size_t size, size_t *read)
{
	memcpy(buffer, base, size);
	if (read)
		*read = size;
	return 1;
}

EXPORT BOOL WriteProcessMemory(HANDLE process, void *base, const void *buffer, size_t size, size_t *written)
{
	memcpy(base, buffer, size);
	if (written)
		*written = size;
	return 1;
}
