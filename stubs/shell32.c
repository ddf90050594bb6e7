/* Host stand-in for shell32.dll on Linux/X11: SHEmptyRecycleBin (the data clean). The recycle bin is kept
   in memory: its items are the [recyclebin] lines of the host data file (name | original path). Emptying
   it removes the items of every drive, or of the drive of the root path given, and prints each removal
   on stderr. */
#include <ctype.h>
#include <pthread.h>
#include <stdio.h>
#include "host.h"

#define MAX_ITEMS 256

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int loaded, nitems;
static char names[MAX_ITEMS][260], paths[MAX_ITEMS][260];

static void load(void)
{
	const char *const *lines;
	int n = host_data_lines("recyclebin", &lines);
	for (int i = 0; i < n && nitems < MAX_ITEMS; i++) {
		char buf[600], *f[2];
		if (host_split(lines[i], buf, sizeof buf, f, 2) < 2)
			continue;
		snprintf(names[nitems], sizeof names[0], "%s", f[0]);
		snprintf(paths[nitems], sizeof paths[0], "%s", f[1]);
		nitems++;
	}
	loaded = 1;
}

/* HRESULT SHEmptyRecycleBin(HWND hwnd, LPCTSTR pszRootPath, DWORD dwFlags): S_OK. The flags only silence
   the confirmation, progress and sound that this stand-in does not have. */
EXPORT int32_t SHEmptyRecycleBin(HWND hwnd, const char *root, DWORD flags)
{
	pthread_mutex_lock(&lock);
	if (!loaded)
		load();
	int kept = 0, removed = 0;
	for (int i = 0; i < nitems; i++) {
		if (root && *root && tolower((unsigned char)root[0]) != tolower((unsigned char)paths[i][0])) {
			snprintf(names[kept], sizeof names[0], "%s", names[i]);
			snprintf(paths[kept], sizeof paths[0], "%s", paths[i]);
			kept++;
			continue;
		}
		host_log("recycle bin: removed %s (%s)", names[i], paths[i]);
		removed++;
	}
	nitems = kept;
	host_log("SHEmptyRecycleBin(%s, 0x%x): %d removed, %d left", root && *root ? root : "all drives",
		(unsigned)flags, removed, kept);
	pthread_mutex_unlock(&lock);
	return 0;
}
