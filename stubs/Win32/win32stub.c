/*
 * Stand-in, for Mono on Linux, for the Windows DLL entry points that the uploader calls and Mono
 * lacks (user32.dll RegisterWindowMessage and SendNotifyMessage).
 * The uploader's MovieUploaderForYouTube.exe.config maps them here with dllmap.
 * RegisterWindowMessage gives every process the same id for the same name (case-insensitive,
 * as on Windows), in the range 0xC000-0xFFFF. There are no windows of other processes to notify
 * here, so SendNotifyMessage only reports success.
 */
#include <ctype.h>
#include <stdint.h>

unsigned int RegisterWindowMessage(const char *name)
{
	uint32_t hash = 2166136261u;
	if (name == 0 || *name == 0)
		return 0;
	for (; *name; name++) {
		hash ^= (unsigned char)tolower((unsigned char)*name);
		hash *= 16777619u;
	}
	return 0xC000u + hash % 0x4000u;
}

intptr_t SendNotifyMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
	return 1;
}
