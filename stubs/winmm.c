/* Host stand-in for winmm.dll on Linux/X11: one mixer with one line (the speakers) and its volume control;
   the volume is kept in memory, first read from [volume] level= of the host data file (else 65535). */
#include "host.h"

#include <string.h>

/* Laid out as the C# structs of Win32.cs marshal (sequential, 4-byte ints, ByValTStr inline). */
typedef struct {
	int32_t cbStruct, dwDestination, dwSource, dwLineID, fdwLine, dwUser, dwComponentType, cChannels,
		cConnections, cControls;
	char szShortName[16], szName[64];
	int32_t dwType, dwDeviceID, wMid, wPid, vDriverVersion;
	char szPname[32];
} MIXERLINE;

typedef struct {
	int32_t cbStruct, dwLineID, dwControl, cControls, cbmxctrl;
	void *pamxctrl;
} MIXERLINECONTROLS;

typedef struct {
	int32_t cbStruct, dwControlID, dwControlType, fdwControl, cMultipleItems;
	char szShortName[16], szName[64];
	int32_t lMinimum, lMaximum, reserved[10];
} MIXERCONTROL;

typedef struct {
	int32_t cbStruct, dwControlID, cChannels, item, cbDetails;
	void *paDetails;
} MIXERCONTROLDETAILS;

#define MMSYSERR_BADDEVICEID   2
#define MMSYSERR_NOTSUPPORTED  8
#define MIXERR_INVALLINE       1024
#define MIXERR_INVALCONTROL    1025

#define SPEAKERS        4               /* MIXERLINE_COMPONENTTYPE_DST_SPEAKERS */
#define LINE_ID         0xFFFF0000
#define VOLUME_TYPE     0x50030001      /* MIXERCONTROL_CONTROLTYPE_VOLUME */
#define VOLUME_ID       1
#define VOLUME_MAX      65535

static long volume = -1;
static int32_t handles;

static void load(void)
{
	if (volume < 0)
		volume = host_data_int("volume", "level", VOLUME_MAX);
}

EXPORT int32_t mixerOpen(int32_t *hmx, int32_t id, int32_t callback, int32_t instance, int32_t flags)
{
	load();
	if (id != 0)
		return MMSYSERR_BADDEVICEID;
	*hmx = ++handles;
	return 0;
}

EXPORT int32_t mixerClose(int32_t hmx)
{
	return 0;
}

EXPORT int32_t mixerGetLineInfoA(int32_t hmx, MIXERLINE *ml, int32_t flags)
{
	if ((flags & 0xF) != 3)             /* MIXER_GETLINEINFOF_COMPONENTTYPE */
		return MMSYSERR_NOTSUPPORTED;
	if (ml->dwComponentType != SPEAKERS)
		return MIXERR_INVALLINE;
	ml->dwDestination = 0;
	ml->dwSource = 0;
	ml->dwLineID = (int32_t)LINE_ID;
	ml->fdwLine = 1;                    /* MIXERLINE_LINEF_ACTIVE */
	ml->cChannels = 1;
	ml->cConnections = 0;
	ml->cControls = 1;
	strcpy(ml->szShortName, "Volume");
	strcpy(ml->szName, "Master Volume");
	ml->dwType = 1;                     /* MIXERLINE_TARGETTYPE_WAVEOUT */
	strcpy(ml->szPname, "Host mixer");
	return 0;
}

EXPORT int32_t mixerGetLineControlsA(int32_t hmx, MIXERLINECONTROLS *mlc, int32_t flags)
{
	int how = flags & 0xF;              /* ALL 0, ONEBYID 1, ONEBYTYPE 2 */
	if (how > 2)
		return MMSYSERR_NOTSUPPORTED;
	if ((how == 0 && mlc->dwLineID != (int32_t)LINE_ID) || (how == 1 && mlc->dwControl != VOLUME_ID)
			|| (how == 2 && (mlc->dwLineID != (int32_t)LINE_ID || mlc->dwControl != VOLUME_TYPE)))
		return how == 0 ? MIXERR_INVALLINE : MIXERR_INVALCONTROL;
	MIXERCONTROL *c = mlc->pamxctrl;
	memset(c, 0, sizeof *c);
	c->cbStruct = sizeof *c;
	c->dwControlID = VOLUME_ID;
	c->dwControlType = VOLUME_TYPE;
	c->fdwControl = 1;                  /* MIXERCONTROL_CONTROLF_UNIFORM */
	strcpy(c->szShortName, "Volume");
	strcpy(c->szName, "Master Volume");
	c->lMinimum = 0;
	c->lMaximum = VOLUME_MAX;
	if (how == 0)
		mlc->cControls = 1;
	return 0;
}

EXPORT int32_t mixerGetControlDetailsA(int32_t hmx, MIXERCONTROLDETAILS *cd, int32_t flags)
{
	load();
	if (cd->dwControlID != VOLUME_ID)
		return MIXERR_INVALCONTROL;
	if ((flags & 0xF) != 0)             /* MIXER_GETCONTROLDETAILSF_VALUE */
		return MMSYSERR_NOTSUPPORTED;
	uint32_t *v = cd->paDetails;
	for (int i = 0; i < (cd->cChannels > 0 ? cd->cChannels : 1); i++)
		v[i] = (uint32_t)volume;
	return 0;
}

EXPORT int32_t mixerSetControlDetails(int32_t hmx, MIXERCONTROLDETAILS *cd, int32_t flags)
{
	load();
	if (cd->dwControlID != VOLUME_ID)
		return MIXERR_INVALCONTROL;
	if ((flags & 0xF) != 0)             /* MIXER_SETCONTROLDETAILSF_VALUE */
		return MMSYSERR_NOTSUPPORTED;
	long v = *(uint32_t *)cd->paDetails;
	if (v > VOLUME_MAX)
		v = VOLUME_MAX;
	if (v != volume)
		host_log("volume %ld -> %ld", volume, v);
	volume = v;
	return 0;
}

/* The plain names too. */
EXPORT int32_t mixerGetLineInfo(int32_t hmx, MIXERLINE *ml, int32_t flags)
{
	return mixerGetLineInfoA(hmx, ml, flags);
}

EXPORT int32_t mixerGetLineControls(int32_t hmx, MIXERLINECONTROLS *mlc, int32_t flags)
{
	return mixerGetLineControlsA(hmx, mlc, flags);
}

EXPORT int32_t mixerGetControlDetails(int32_t hmx, MIXERCONTROLDETAILS *cd, int32_t flags)
{
	return mixerGetControlDetailsA(hmx, cd, flags);
}
