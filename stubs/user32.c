/*
 * Stand-in for the Windows host's user32.dll, for running DispConf and Solvimex under Mono on
 * Linux. It is not Windows: it serves only the calls the program makes.
 *
 * Window functions (Program.cs): RegisterWindowMessageA gives one id from 0xC000 up per string,
 * the same id again for the same string; PostMessageA, ShowWindow, SetForegroundWindow,
 * GetForegroundWindow (no window: NULL), GetWindowThreadProcessId, AttachThreadInput and
 * SetActiveWindow answer as Windows does when there is nothing to do.
 *
 * Display configuration API over the stand-in machine's settings file (machine.h): adapters,
 * targets and the active paths (see stubs/machine.txt for the lines).
 *   GetDisplayConfigBufferSizes, QueryDisplayConfig  QDC_ALL_PATHS (every source x target of each
 *       adapter, active paths first) and QDC_ONLY_ACTIVE_PATHS, with their source and target modes
 *   DisplayConfigGetDeviceInfo  adapter name, target name, target preferred mode
 *   SetDisplayConfig  checks the request (known, available targets; source ids below the adapter's
 *       sources; each target once), makes its active paths the active set, with the targets'
 *       preferred modes and the sources side by side, and writes them back to the settings file.
 *       A bad request answers ERROR_INVALID_PARAMETER (87).
 */
#include "machine.h"
#include <stdint.h>

typedef int BOOL;
typedef uint32_t UINT32;

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122

/* ---- window functions ---- */

#define MAX_MESSAGES 256
static char *messages[MAX_MESSAGES];

UINT32 RegisterWindowMessageA(const char *name)
{
	int i;
	if (!name || !*name)
		return 0;
	for (i = 0; i < MAX_MESSAGES && messages[i]; i++)
		if (strcmp(messages[i], name) == 0)
			return 0xC000 + i;
	if (i == MAX_MESSAGES || !(messages[i] = strdup(name)))
		return 0;
	return 0xC000 + i;
}

BOOL PostMessageA(void *hwnd, UINT32 msg, intptr_t wparam, intptr_t lparam) { return 1; }
int ShowWindow(void *hwnd, int cmd) { return 0; }
BOOL SetForegroundWindow(void *hwnd) { return hwnd != NULL; }
void *GetForegroundWindow(void) { return NULL; }
UINT32 GetWindowThreadProcessId(void *hwnd, UINT32 *pid) { return 0; }
BOOL AttachThreadInput(UINT32 attach, UINT32 attach_to, BOOL on) { return attach_to != 0 && attach != attach_to; }
void *SetActiveWindow(void *hwnd) { return NULL; }

/* ---- the machine ---- */

#define MAX_ADAPTERS 4
#define MAX_TARGETS 16
#define MAX_PATHS 16

typedef struct { UINT32 low; int32_t high; } LUID;

typedef struct {
	UINT32 luid, sources;
	char path[256];
} adapter_t;

typedef struct {
	UINT32 luid, id, tech, available, manufacturer, product, width, height, hz;
	char name[64];
} target_t;

typedef struct { UINT32 luid, source, target; } active_t;

typedef struct {
	int adapters, targets, actives;
	adapter_t adapter[MAX_ADAPTERS];
	target_t target[MAX_TARGETS];
	active_t active[MAX_PATHS];
} machine_t;

static int load_machine(machine_t *m)
{
	char line[1024];
	FILE *f = open_machine("r");
	memset(m, 0, sizeof(*m));
	if (!f)
		return 0;
	while (fgets(line, sizeof(line), f)) {
		int used = 0;
		line[strcspn(line, "\r\n")] = '\0';
		if (strncmp(line, "adapter ", 8) == 0 && m->adapters < MAX_ADAPTERS) {
			adapter_t *a = &m->adapter[m->adapters];
			if (sscanf(line, "adapter %i %i %255s", (int *)&a->luid, (int *)&a->sources, a->path) == 3)
				m->adapters++;
		} else if (strncmp(line, "target ", 7) == 0 && m->targets < MAX_TARGETS) {
			target_t *t = &m->target[m->targets];
			long tech;
			if (sscanf(line, "target %i %i %li %i %i %i %i %i %i %n", (int *)&t->luid, (int *)&t->id,
				   &tech, (int *)&t->available, (int *)&t->manufacturer, (int *)&t->product,
				   (int *)&t->width, (int *)&t->height, (int *)&t->hz, &used) == 9 && used > 0) {
				t->tech = (UINT32)tech;
				snprintf(t->name, sizeof(t->name), "%s", line + used);
				m->targets++;
			}
		} else if (strncmp(line, "active ", 7) == 0 && m->actives < MAX_PATHS) {
			active_t *p = &m->active[m->actives];
			if (sscanf(line, "active %i %i %i", (int *)&p->luid, (int *)&p->source, (int *)&p->target) == 3)
				m->actives++;
		}
	}
	fclose(f);
	return 1;
}

/* Keeps every line but the active paths, which it writes anew. */
static int save_active(const active_t *active, int count)
{
	char line[1024], *text = NULL;
	size_t size = 0, length;
	FILE *f = open_machine("r"), *out;
	int i;
	if (!f)
		return 0;
	out = open_memstream(&text, &size);
	while (fgets(line, sizeof(line), f))
		if (strncmp(line, "active ", 7) != 0)
			fputs(line, out);
	fclose(f);
	for (i = 0; i < count; i++)
		fprintf(out, "active 0x%X %u 0x%X\n", active[i].luid, active[i].source, active[i].target);
	fclose(out);
	length = size;
	if (!(f = open_machine("w"))) {
		free(text);
		return 0;
	}
	fwrite(text, 1, length, f);
	fclose(f);
	free(text);
	return 1;
}

static adapter_t *find_adapter(machine_t *m, UINT32 luid)
{
	int i;
	for (i = 0; i < m->adapters; i++)
		if (m->adapter[i].luid == luid)
			return &m->adapter[i];
	return NULL;
}

static target_t *find_target(machine_t *m, UINT32 luid, UINT32 id)
{
	int i;
	for (i = 0; i < m->targets; i++)
		if (m->target[i].luid == luid && m->target[i].id == id)
			return &m->target[i];
	return NULL;
}

/* ---- display configuration types (Win32 layouts) ---- */

typedef struct { UINT32 Numerator, Denominator; } DISPLAYCONFIG_RATIONAL;
typedef struct { UINT32 cx, cy; } DISPLAYCONFIG_2DREGION;
typedef struct { int32_t x, y; } POINTL;

typedef struct {
	uint64_t pixelRate;
	DISPLAYCONFIG_RATIONAL hSyncFreq, vSyncFreq;
	DISPLAYCONFIG_2DREGION activeSize, totalSize;
	UINT32 videoStandard, scanLineOrdering;
} DISPLAYCONFIG_VIDEO_SIGNAL_INFO;

typedef struct {
	UINT32 width, height, pixelFormat;
	POINTL position;
} DISPLAYCONFIG_SOURCE_MODE;

typedef struct {
	UINT32 infoType, id;
	LUID adapterId;
	union {
		DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetMode;
		DISPLAYCONFIG_SOURCE_MODE sourceMode;
	};
} DISPLAYCONFIG_MODE_INFO;

typedef struct {
	LUID adapterId;
	UINT32 id, modeInfoIdx, statusFlags;
} DISPLAYCONFIG_PATH_SOURCE_INFO;

typedef struct {
	LUID adapterId;
	UINT32 id, modeInfoIdx, outputTechnology, rotation, scaling;
	DISPLAYCONFIG_RATIONAL refreshRate;
	UINT32 scanLineOrdering;
	BOOL targetAvailable;
	UINT32 statusFlags;
} DISPLAYCONFIG_PATH_TARGET_INFO;

typedef struct {
	DISPLAYCONFIG_PATH_SOURCE_INFO sourceInfo;
	DISPLAYCONFIG_PATH_TARGET_INFO targetInfo;
	UINT32 flags;
} DISPLAYCONFIG_PATH_INFO;

typedef struct {
	UINT32 type, size;
	LUID adapterId;
	UINT32 id;
} DISPLAYCONFIG_DEVICE_INFO_HEADER;

typedef struct {
	DISPLAYCONFIG_DEVICE_INFO_HEADER header;
	uint16_t adapterDevicePath[128];
} DISPLAYCONFIG_ADAPTER_NAME;

typedef struct {
	DISPLAYCONFIG_DEVICE_INFO_HEADER header;
	UINT32 flags, outputTechnology;
	uint16_t edidManufactureId, edidProductCodeId;
	UINT32 connectorInstance;
	uint16_t monitorFriendlyDeviceName[64];
	uint16_t monitorDevicePath[128];
} DISPLAYCONFIG_TARGET_DEVICE_NAME;

typedef struct {
	DISPLAYCONFIG_DEVICE_INFO_HEADER header;
	UINT32 width, height;
	DISPLAYCONFIG_VIDEO_SIGNAL_INFO targetMode;
} DISPLAYCONFIG_TARGET_PREFERRED_MODE;

#define QDC_ALL_PATHS 1
#define QDC_ONLY_ACTIVE_PATHS 2
#define DISPLAYCONFIG_PATH_ACTIVE 1
#define DISPLAYCONFIG_PATH_MODE_IDX_INVALID 0xFFFFFFFFu
#define DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE 1
#define DISPLAYCONFIG_MODE_INFO_TYPE_TARGET 2
#define DISPLAYCONFIG_PIXELFORMAT_32BPP 4
#define DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE 1
#define DISPLAYCONFIG_ROTATION_IDENTITY 1
#define DISPLAYCONFIG_SCALING_IDENTITY 1
#define DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME 2
#define DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE 3
#define DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME 4
#define SDC_APPLY 0x80

static LUID luid_of(UINT32 low)
{
	LUID l = { low, 0 };
	return l;
}

/* The preferred mode: a blanking of 160 x 45 around the active size. */
static DISPLAYCONFIG_VIDEO_SIGNAL_INFO signal_of(const target_t *t)
{
	DISPLAYCONFIG_VIDEO_SIGNAL_INFO s;
	memset(&s, 0, sizeof(s));
	s.activeSize.cx = t->width;
	s.activeSize.cy = t->height;
	s.totalSize.cx = t->width + 160;
	s.totalSize.cy = t->height + 45;
	s.pixelRate = (uint64_t)s.totalSize.cx * s.totalSize.cy * t->hz;
	s.hSyncFreq.Numerator = (UINT32)s.pixelRate;
	s.hSyncFreq.Denominator = s.totalSize.cx;
	s.vSyncFreq.Numerator = t->hz;
	s.vSyncFreq.Denominator = 1;
	s.videoStandard = 255;
	s.scanLineOrdering = DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE;
	return s;
}

/* Paths and modes as Windows reports them; NULL arrays only count. */
static void describe(machine_t *m, UINT32 flags, UINT32 *num_paths, DISPLAYCONFIG_PATH_INFO *paths,
		     UINT32 *num_modes, DISPLAYCONFIG_MODE_INFO *modes)
{
	UINT32 np = 0, nm = 0, x = 0;
	UINT32 source_mode[MAX_PATHS];
	int i, j, a;
	UINT32 s;
	for (i = 0; i < m->actives; i++) {
		active_t *p = &m->active[i];
		target_t *t = find_target(m, p->luid, p->target);
		DISPLAYCONFIG_PATH_INFO info;
		source_mode[i] = DISPLAYCONFIG_PATH_MODE_IDX_INVALID;
		for (j = 0; j < i; j++)
			if (m->active[j].luid == p->luid && m->active[j].source == p->source)
				source_mode[i] = source_mode[j];
		if (!t)
			continue;
		if (source_mode[i] == DISPLAYCONFIG_PATH_MODE_IDX_INVALID) {
			source_mode[i] = nm;
			if (modes) {
				DISPLAYCONFIG_MODE_INFO *mode = &modes[nm];
				memset(mode, 0, sizeof(*mode));
				mode->infoType = DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE;
				mode->id = p->source;
				mode->adapterId = luid_of(p->luid);
				mode->sourceMode.width = t->width;
				mode->sourceMode.height = t->height;
				mode->sourceMode.pixelFormat = DISPLAYCONFIG_PIXELFORMAT_32BPP;
				mode->sourceMode.position.x = (int32_t)x;
			}
			x += t->width;
			nm++;
		}
		if (modes) {
			DISPLAYCONFIG_MODE_INFO *mode = &modes[nm];
			memset(mode, 0, sizeof(*mode));
			mode->infoType = DISPLAYCONFIG_MODE_INFO_TYPE_TARGET;
			mode->id = t->id;
			mode->adapterId = luid_of(p->luid);
			mode->targetMode = signal_of(t);
		}
		if (paths) {
			memset(&info, 0, sizeof(info));
			info.sourceInfo.adapterId = info.targetInfo.adapterId = luid_of(p->luid);
			info.sourceInfo.id = p->source;
			info.sourceInfo.modeInfoIdx = source_mode[i];
			info.sourceInfo.statusFlags = 1;
			info.targetInfo.id = t->id;
			info.targetInfo.modeInfoIdx = nm;
			info.targetInfo.outputTechnology = t->tech;
			info.targetInfo.rotation = DISPLAYCONFIG_ROTATION_IDENTITY;
			info.targetInfo.scaling = DISPLAYCONFIG_SCALING_IDENTITY;
			info.targetInfo.refreshRate.Numerator = t->hz;
			info.targetInfo.refreshRate.Denominator = 1;
			info.targetInfo.scanLineOrdering = DISPLAYCONFIG_SCANLINE_ORDERING_PROGRESSIVE;
			info.targetInfo.targetAvailable = t->available != 0;
			info.targetInfo.statusFlags = 1;
			info.flags = DISPLAYCONFIG_PATH_ACTIVE;
			paths[np] = info;
		}
		nm++;
		np++;
	}
	if (flags == QDC_ALL_PATHS) {
		for (a = 0; a < m->adapters; a++)
			for (s = 0; s < m->adapter[a].sources; s++)
				for (i = 0; i < m->targets; i++) {
					target_t *t = &m->target[i];
					int active = 0;
					if (t->luid != m->adapter[a].luid)
						continue;
					for (j = 0; j < m->actives; j++)
						if (m->active[j].luid == t->luid && m->active[j].source == s && m->active[j].target == t->id)
							active = 1;
					if (active)
						continue;
					if (paths) {
						DISPLAYCONFIG_PATH_INFO info;
						memset(&info, 0, sizeof(info));
						info.sourceInfo.adapterId = info.targetInfo.adapterId = luid_of(t->luid);
						info.sourceInfo.id = s;
						info.sourceInfo.modeInfoIdx = info.targetInfo.modeInfoIdx = DISPLAYCONFIG_PATH_MODE_IDX_INVALID;
						info.targetInfo.id = t->id;
						info.targetInfo.outputTechnology = t->tech;
						info.targetInfo.targetAvailable = t->available != 0;
						paths[np] = info;
					}
					np++;
				}
	}
	*num_paths = np;
	*num_modes = nm;
}

int GetDisplayConfigBufferSizes(UINT32 flags, UINT32 *num_paths, UINT32 *num_modes)
{
	machine_t m;
	if (!num_paths || !num_modes || (flags != QDC_ALL_PATHS && flags != QDC_ONLY_ACTIVE_PATHS))
		return ERROR_INVALID_PARAMETER;
	load_machine(&m);
	describe(&m, flags, num_paths, NULL, num_modes, NULL);
	return ERROR_SUCCESS;
}

int QueryDisplayConfig(UINT32 flags, UINT32 *num_paths, DISPLAYCONFIG_PATH_INFO *paths, UINT32 *num_modes,
		       DISPLAYCONFIG_MODE_INFO *modes, void *current_topology)
{
	machine_t m;
	UINT32 np, nm;
	if (!num_paths || !num_modes || !paths || !modes || current_topology ||
	    (flags != QDC_ALL_PATHS && flags != QDC_ONLY_ACTIVE_PATHS))
		return ERROR_INVALID_PARAMETER;
	load_machine(&m);
	describe(&m, flags, &np, NULL, &nm, NULL);
	if (np > *num_paths || nm > *num_modes)
		return ERROR_INSUFFICIENT_BUFFER;
	describe(&m, flags, num_paths, paths, num_modes, modes);
	return ERROR_SUCCESS;
}

static void put_wide(uint16_t *out, size_t size, const char *text)
{
	size_t i;
	for (i = 0; i + 1 < size && text[i]; i++)
		out[i] = (unsigned char)text[i];
	out[i] = 0;
}

int DisplayConfigGetDeviceInfo(DISPLAYCONFIG_DEVICE_INFO_HEADER *header)
{
	machine_t m;
	adapter_t *a;
	target_t *t;
	if (!header)
		return ERROR_INVALID_PARAMETER;
	load_machine(&m);
	a = find_adapter(&m, header->adapterId.low);
	t = find_target(&m, header->adapterId.low, header->id);
	switch (header->type) {
	case DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME: {
		DISPLAYCONFIG_ADAPTER_NAME *p = (DISPLAYCONFIG_ADAPTER_NAME *)header;
		if (!a || header->size < sizeof(*p))
			return ERROR_INVALID_PARAMETER;
		put_wide(p->adapterDevicePath, 128, a->path);
		return ERROR_SUCCESS;
	}
	case DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME: {
		DISPLAYCONFIG_TARGET_DEVICE_NAME *p = (DISPLAYCONFIG_TARGET_DEVICE_NAME *)header;
		char path[160];
		if (!t || header->size < sizeof(*p))
			return ERROR_INVALID_PARAMETER;
		p->flags = t->available ? 5 : 0; /* friendly name from EDID, EDID ids valid */
		p->outputTechnology = t->tech;
		p->edidManufactureId = (uint16_t)t->manufacturer;
		p->edidProductCodeId = (uint16_t)t->product;
		p->connectorInstance = 1;
		put_wide(p->monitorFriendlyDeviceName, 64, t->available ? t->name : "");
		snprintf(path, sizeof(path), "\\\\?\\DISPLAY#STUB%04X#%X#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}", t->product, t->id);
		put_wide(p->monitorDevicePath, 128, path);
		return ERROR_SUCCESS;
	}
	case DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE: {
		DISPLAYCONFIG_TARGET_PREFERRED_MODE *p = (DISPLAYCONFIG_TARGET_PREFERRED_MODE *)header;
		if (!t || !t->available || header->size < sizeof(*p))
			return ERROR_INVALID_PARAMETER;
		p->width = t->width;
		p->height = t->height;
		p->targetMode = signal_of(t);
		return ERROR_SUCCESS;
	}
	}
	return ERROR_INVALID_PARAMETER;
}

int SetDisplayConfig(UINT32 num_paths, DISPLAYCONFIG_PATH_INFO *paths, UINT32 num_modes,
		     DISPLAYCONFIG_MODE_INFO *modes, UINT32 flags)
{
	machine_t m;
	active_t active[MAX_PATHS];
	int count = 0, i, j;
	UINT32 k;
	if (!paths || num_paths == 0 || num_paths > MAX_PATHS || !(flags & SDC_APPLY))
		return ERROR_INVALID_PARAMETER;
	load_machine(&m);
	for (k = 0; k < num_paths; k++) {
		DISPLAYCONFIG_PATH_INFO *p = &paths[k];
		adapter_t *a;
		target_t *t;
		if (!(p->flags & DISPLAYCONFIG_PATH_ACTIVE))
			continue;
		a = find_adapter(&m, p->sourceInfo.adapterId.low);
		t = find_target(&m, p->targetInfo.adapterId.low, p->targetInfo.id);
		if (!a || !t || !t->available || p->sourceInfo.adapterId.low != p->targetInfo.adapterId.low ||
		    p->sourceInfo.id >= a->sources)
			return ERROR_INVALID_PARAMETER;
		for (j = 0; j < count; j++)
			if (active[j].luid == t->luid && active[j].target == t->id)
				return ERROR_INVALID_PARAMETER;
		active[count].luid = t->luid;
		active[count].source = p->sourceInfo.id;
		active[count].target = t->id;
		count++;
	}
	if (count == 0)
		return ERROR_INVALID_PARAMETER;
	/* sources in order, so that source 0 stands at the left (the primary) */
	for (i = 1; i < count; i++)
		for (j = i; j > 0 && active[j - 1].source > active[j].source; j--) {
			active_t swap = active[j];
			active[j] = active[j - 1];
			active[j - 1] = swap;
		}
	return save_active(active, count) ? ERROR_SUCCESS : ERROR_INVALID_PARAMETER;
}
