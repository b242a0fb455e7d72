/*
 * Stand-in for the Windows host's kernel32.dll, for running DispConf and Solvimex under Mono on
 * Linux. It is not Windows: it serves only the calls the program makes.
 *   LoadLibraryA   "name.dll" -> libname.so beside this file (NULL when there is none)
 *   GetProcAddress dlsym
 *   FreeLibrary    dlclose (FALSE for NULL)
 *   GetVersionExA  the Windows version from the environment variable STUB_WINVER ("major.minor",
 *                  default "6.1", Windows 7)
 * and a stand-in of the BIOS driver, read from the stand-in machine's settings (machine.h) when
 * its device is opened:
 *   CreateFileA     of \\.\NAME, when a line "driver NAME" is there (else INVALID_HANDLE_VALUE)
 *   DeviceIoControl the HCI calls in the registers AX, BX, CX, DX: AX 0xFE00 reads, 0xFF00 writes;
 *                   BX 0xC000 display hotkey flags (CX capable, DX hotkey: "hotkey CAPABLE HOTKEY"),
 *                   0x4D EC memory (CX type << 8 | address, DX value; starts as zeros),
 *                   0x70 BIOS memory read (CX address, DX size 1, 2 or 4; zeros unless
 *                   "bios ADDRESS TEXT" lines put bytes in 0xC0000-0xFFFFF).
 *                   Other calls answer AX 0x8000 (not supported).
 *   CloseHandle
 */
#include "machine.h"
#include <ctype.h>
#include <stdint.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;

void *LoadLibraryA(const char *name)
{
	char dir[4096], base[256], path[4608];
	const char *start;
	size_t n = 0;
	if (!name)
		return NULL;
	start = strrchr(name, '\\');
	start = start ? start + 1 : name;
	while (start[n] && n < sizeof(base) - 1) {
		base[n] = (char)tolower((unsigned char)start[n]);
		n++;
	}
	base[n] = '\0';
	if (n > 4 && strcmp(base + n - 4, ".dll") == 0)
		base[n - 4] = '\0';
	stub_dir(dir, sizeof(dir));
	snprintf(path, sizeof(path), "%slib%s.so", dir, base);
	if (access(path, R_OK) != 0)
		return NULL;
	return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
	return module ? dlsym(module, name) : NULL;
}

BOOL FreeLibrary(void *module)
{
	return module != NULL && dlclose(module) == 0;
}

typedef struct {
	DWORD dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
	char szCSDVersion[128];
} OSVERSIONINFOA;

BOOL GetVersionExA(OSVERSIONINFOA *info)
{
	const char *ver = getenv("STUB_WINVER");
	unsigned major = 6, minor = 1;
	if (!info)
		return 0;
	if (ver)
		sscanf(ver, "%u.%u", &major, &minor);
	info->dwMajorVersion = major;
	info->dwMinorVersion = minor;
	info->dwBuildNumber = 7601;
	info->dwPlatformId = 2;
	info->szCSDVersion[0] = '\0';
	return 1;
}

/* ---- BIOS driver ---- */

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define BIOS_BASE 0xC0000u
#define BIOS_SIZE 0x40000u

static struct {
	uint32_t capable, hotkey;
	unsigned char bios[BIOS_SIZE];
	unsigned char ec[256][256];
	int open;
} driver;

void *CreateFileA(const char *name, DWORD access, DWORD share, void *sa, DWORD disposition,
		  DWORD flags, void *template_file)
{
	char line[1024], word[64], arg[512];
	int found = 0;
	FILE *f;
	if (!name || strncmp(name, "\\\\.\\", 4) != 0 || !(f = open_machine("r")))
		return INVALID_HANDLE_VALUE;
	driver.capable = driver.hotkey = 0;
	memset(driver.bios, 0, sizeof(driver.bios));
	while (fgets(line, sizeof(line), f)) {
		unsigned address;
		int used = 0;
		if (sscanf(line, "%63s %511s", word, arg) < 2)
			continue;
		if (strcmp(word, "driver") == 0 && strcmp(arg, name + 4) == 0)
			found = 1;
		else if (strcmp(word, "hotkey") == 0)
			sscanf(line, "%*s %i %i", (int *)&driver.capable, (int *)&driver.hotkey);
		else if (strcmp(word, "bios") == 0 && sscanf(line, "%*s %i %n", (int *)&address, &used) == 1 &&
			 address >= BIOS_BASE && used > 0) {
			size_t n = strcspn(line + used, "\r\n");
			if (address - BIOS_BASE + n <= BIOS_SIZE)
				memcpy(driver.bios + (address - BIOS_BASE), line + used, n);
		}
	}
	fclose(f);
	if (!found)
		return INVALID_HANDLE_VALUE;
	driver.open++;
	return (void *)&driver;
}

static uint32_t bios_read(uint32_t address, uint32_t size)
{
	uint32_t value = 0, i;
	for (i = 0; i < size; i++)
		if (address + i >= BIOS_BASE && address + i - BIOS_BASE < BIOS_SIZE)
			value |= (uint32_t)driver.bios[address + i - BIOS_BASE] << (8 * i);
	return value;
}

BOOL DeviceIoControl(void *device, DWORD code, void *in, DWORD in_size, void *out, DWORD out_size,
		     DWORD *returned, void *overlapped)
{
	uint32_t r[4];
	if (device != (void *)&driver || code != 0x00222000u || in_size < sizeof(r) || out_size < sizeof(r))
		return 0;
	memcpy(r, in, sizeof(r));
	if (r[0] == 0xFE00u && r[1] == 0xC000u) {
		r[2] = driver.capable;
		r[3] = driver.hotkey;
		r[0] = 0;
	} else if ((r[0] == 0xFE00u || r[0] == 0xFF00u) && r[1] == 0x4Du && r[2] <= 0xFFFFu) {
		if (r[0] == 0xFE00u)
			r[3] = driver.ec[r[2] >> 8][r[2] & 0xFF];
		else
			driver.ec[r[2] >> 8][r[2] & 0xFF] = (unsigned char)r[3];
		r[0] = 0;
	} else if (r[0] == 0xFE00u && r[1] == 0x70u && (r[3] == 1 || r[3] == 2 || r[3] == 4)) {
		r[3] = bios_read(r[2], r[3]);
		r[0] = 0;
	} else {
		r[0] = 0x8000u;
	}
	memcpy(out, r, sizeof(r));
	if (returned)
		*returned = sizeof(r);
	return 1;
}

BOOL CloseHandle(void *handle)
{
	if (handle != (void *)&driver || driver.open == 0)
		return 0;
	driver.open--;
	return 1;
}
