/* Stand-in for kernel32.dll (part of libwinstub.so, see Native.targets): the console functions
 * answer as Windows does for a process that already has a console, and LoadLibraryA gives the
 * module handle of the DLL it names. */
#include <errno.h>
#include <dlfcn.h>
#include <string.h>
#include "winstub.h"

enum { ERROR_ACCESS_DENIED = 5 };

/* A process has one console: allocating or attaching another is refused. */
int AllocConsole(void)
{
    errno = ERROR_ACCESS_DENIED;
    return 0;
}

int AttachConsole(int processId)
{
    errno = ERROR_ACCESS_DENIED;
    return 0;
}

int FreeConsole(void)
{
    return 1;
}

/* The Windows DLLs this library stands in for are loaded already; any other path is dlopen'ed. */
void *LoadLibraryA(const char *fileName)
{
    if (!fileName)
        return NULL;
    const char *base = fileName + strlen(fileName);
    while (base > fileName && base[-1] != '\\' && base[-1] != '/')
        base--;
    if (g_ascii_strcasecmp(base, "user32.dll") == 0 || g_ascii_strcasecmp(base, "user32") == 0)
        return winstub_user32;
    return dlopen(fileName, RTLD_NOW);
}
