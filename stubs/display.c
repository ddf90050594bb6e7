/* Host stand-in for the display settings of user32.dll on Linux/X11: EnumDisplaySettingsA and
   ChangeDisplaySettingsA on the modes of the [display] section of the host data file (the first one is the
   mode at start). The current mode is kept here, and each change is printed; the X screen stays as it is.
   DEVMODEA is laid out as the program's C# struct marshals it (ANSI, 156 bytes). */
#include "host.h"

#include <stdlib.h>
#include <string.h>

#define ENUM_CURRENT_SETTINGS   (-1)
#define ENUM_REGISTRY_SETTINGS  (-2)
#define DM_BITSPERPEL           0x00040000
#define DM_PELSWIDTH            0x00080000
#define DM_PELSHEIGHT           0x00100000
#define DM_DISPLAYFREQUENCY     0x00400000
#define DISP_CHANGE_SUCCESSFUL  0
#define DISP_CHANGE_BADMODE     (-2)
#define CDS_TEST                0x00000002

typedef struct {
	char dmDeviceName[32];
	int16_t dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
	uint32_t dmFields;
	int32_t dmPositionX, dmPositionY;
	uint32_t dmDisplayOrientation, dmDisplayFixedOutput;
	int16_t dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
	char dmFormName[32];
	int16_t dmLogPixels;
	uint32_t dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
	uint32_t dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2;
	uint32_t dmPanningWidth, dmPanningHeight;
} DEVMODEA;

_Static_assert(sizeof(DEVMODEA) == 156, "DEVMODEA as the C# struct marshals it");

typedef struct { uint32_t width, height, bpp, freq; } mode;

static mode modes[256];
static int nmodes = -1;
static mode current;

static void load(void)
{
	if (nmodes >= 0)
		return;
	const char *const *lines;
	int n = host_data_lines("display", &lines);
	nmodes = 0;
	for (int i = 0; i < n && nmodes < (int)(sizeof modes / sizeof modes[0]); i++) {
		char buf[256], *f[4];
		if (host_split(lines[i], buf, sizeof buf, f, 4) != 4)
			continue;
		modes[nmodes++] = (mode){ atoi(f[0]), atoi(f[1]), atoi(f[2]), atoi(f[3]) };
	}
	if (nmodes)
		current = modes[0];
}

EXPORT BOOL EnumDisplaySettingsA(const char *device, int32_t num, DEVMODEA *dm)
{
	load();
	const mode *m;
	if (num == ENUM_CURRENT_SETTINGS && nmodes)
		m = &current;
	else if (num == ENUM_REGISTRY_SETTINGS && nmodes)
		m = &modes[0];
	else if (num >= 0 && num < nmodes)
		m = &modes[num];
	else
		return 0;
	memset(dm, 0, sizeof *dm);
	strcpy(dm->dmDeviceName, "DISPLAY");
	dm->dmSize = sizeof *dm;
	dm->dmFields = DM_BITSPERPEL | DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFREQUENCY;
	dm->dmPelsWidth = m->width;
	dm->dmPelsHeight = m->height;
	dm->dmBitsPerPel = m->bpp;
	dm->dmDisplayFrequency = m->freq;
	return 1;
}

/* The fields that dm leaves out keep the current mode's values. NULL: back to the mode at start. */
EXPORT int32_t ChangeDisplaySettingsA(DEVMODEA *dm, uint32_t flags)
{
	load();
	mode want = dm ? current : modes[0];
	if (dm && (dm->dmFields & DM_PELSWIDTH))
		want.width = dm->dmPelsWidth;
	if (dm && (dm->dmFields & DM_PELSHEIGHT))
		want.height = dm->dmPelsHeight;
	if (dm && (dm->dmFields & DM_BITSPERPEL))
		want.bpp = dm->dmBitsPerPel;
	if (dm && (dm->dmFields & DM_DISPLAYFREQUENCY))
		want.freq = dm->dmDisplayFrequency;
	int i = 0;
	while (i < nmodes && memcmp(&modes[i], &want, sizeof want) != 0)
		i++;
	if (i == nmodes) {
		host_log("display mode %ux%u, %u bits, %u Hz refused: no such mode", want.width, want.height,
			want.bpp, want.freq);
		return DISP_CHANGE_BADMODE;
	}
	if (flags & CDS_TEST)
		return DISP_CHANGE_SUCCESSFUL;
	host_log("display mode changed from %ux%u, %u bits, %u Hz to %ux%u, %u bits, %u Hz", current.width,
		current.height, current.bpp, current.freq, want.width, want.height, want.bpp, want.freq);
	current = want;
	return DISP_CHANGE_SUCCESSFUL;
}
