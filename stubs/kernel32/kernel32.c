/* Stand-in for Windows' kernel32.dll, put in front of Mono with LD_PRELOAD
 * (Mono looks kernel32 functions up in the process itself). Only what the program calls:
 *  - LoadLibrary(name): non-zero when the stand-in of that DLL (lib<name less .dll>.so,
 *    found on the library path) can be opened, 0 otherwise.
 *  - SetSystemTime(SYSTEMTIME*): writes the time it was given to the file named by
 *    SYSTEMTIME_FILE; it never sets the clock. */
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

int LoadLibrary(const char *name)
{
    char so[512];
    size_t n = strlen(name);
    if (n > 4 && strcasecmp(name + n - 4, ".dll") == 0)
        n -= 4;
    if (n > sizeof(so) - 8)
        return 0;
    snprintf(so, sizeof(so), "lib%.*s.so", (int)n, name);
    void *h = dlopen(so, RTLD_LAZY);
    if (h == NULL)
        return 0;
    dlclose(h);
    return 1;
}

void SetSystemTime(const SYSTEMTIME *st)
{
    const char *path = getenv("SYSTEMTIME_FILE");
    FILE *f;
    if (path == NULL || (f = fopen(path, "w")) == NULL)
        return;
    fprintf(f, "%04d-%02d-%02d %02d:%02d:%02d.%03d\n", st->wYear, st->wMonth, st->wDay,
            st->wHour, st->wMinute, st->wSecond, st->wMilliseconds);
    fclose(f);
}
