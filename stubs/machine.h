/*
 * Shared by the stand-ins: finds the stand-in machine's settings file, machine.txt beside the
 * stand-in library, or the file that the environment variable STUB_MACHINE names.
 */
#ifndef STUB_MACHINE_H
#define STUB_MACHINE_H
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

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

static void machine_path(char *path, size_t size)
{
	const char *env = getenv("STUB_MACHINE");
	char dir[4096];
	if (env && *env) {
		snprintf(path, size, "%s", env);
		return;
	}
	stub_dir(dir, sizeof(dir));
	snprintf(path, size, "%smachine.txt", dir);
}

static FILE *open_machine(const char *mode)
{
	char path[4200];
	machine_path(path, sizeof(path));
	return fopen(path, mode);
}

#endif
