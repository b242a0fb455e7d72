/*
 * Stand-in for the Windows host's kernel32.dll, for running DispConf and Solvimex under Mono on
 * Linux. It is not Windows: it serves only the calls the program makes.
 *   LoadLibraryA   "name.dll" -> libname.so beside this file (NULL when there is none)
 *   GetProcAddress dlsym
 *   FreeLibrary    dlclose (FALSE for NULL)
 *   GetVersionExA  the Windows version from the environment variable STUB_WINVER ("major.minor",
 *                  default "6.1", Windows 7)
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;

/* The folder this library was loaded from, with a trailing slash. */
static void stub_dir(char *dir, size_t size)
{
	Dl_info info;
	dir[0] = '\0';
	if (dladdr((void *)stub_dir, &info) && info.dli_fname) {
		const char *slash = strrchr(info.dli_fname, '/');
		size_t n = slash ? (size_t)(slash - info.dli_fname + 1) : 0;
		if (n < size) {
			memcpy(dir, info.dli_fname, n);
			dir[n] = '\0';
		}
	}
}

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
