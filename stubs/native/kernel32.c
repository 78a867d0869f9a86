/* Stand-in for kernel32.dll (part of libwinstub.so, see Native.targets): the console functions
 * answer as Windows does for a process that already has a console. */
#include <errno.h>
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
