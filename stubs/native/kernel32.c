/* Stand-in for kernel32.dll (part of libwinstub.so, see Native.targets): the console functions
 * answer as Windows does for a process that already has a console, and LoadLibraryA gives the
 * module handle of user32.dll, the one DLL the project's code loads. */
#include <string.h>
#include "winstub.h"

/* A process has one console: allocating or attaching another is refused. */
int AllocConsole(void)
{
    return 0;
}

int AttachConsole(int processId)
{
    return 0;
}

int FreeConsole(void)
{
    return 1;
}

/* user32.dll by any path; any other DLL is not there. */
void *LoadLibraryA(const char *fileName)
{
    if (!fileName)
        return NULL;
    const char *base = fileName + strlen(fileName);
    while (base > fileName && base[-1] != '\\' && base[-1] != '/')
        base--;
    return g_ascii_strcasecmp(base, "user32.dll") == 0 ? winstub_user32 : NULL;
}
