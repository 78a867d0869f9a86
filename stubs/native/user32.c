/* Stand-in for user32.dll (part of libwinstub.so, see Native.targets). GetForegroundWindow gives
 * a window of the caller's parent process. */
#include <stdint.h>
#include <unistd.h>
#include "winstub.h"

typedef intptr_t (*WNDPROC)(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam);
typedef struct { pid_t pid; char *sock; int fd; WNDPROC proc; } Window;

static GPtrArray *windows; /* a HWND is an index into it plus 1 */

static void *add_window(pid_t pid, char *sock, int fd, WNDPROC proc)
{
    Window *w = g_new0(Window, 1);
    *w = (Window){ pid, sock, fd, proc };
    if (!windows)
        windows = g_ptr_array_new();
    g_ptr_array_add(windows, w);
    return GUINT_TO_POINTER(windows->len);
}

static Window *window(void *hwnd)
{
    guint i = GPOINTER_TO_UINT(hwnd);
    return windows && i > 0 && i <= windows->len ? g_ptr_array_index(windows, i - 1) : NULL;
}

void *GetForegroundWindow(void)
{
    static void *parent;
    if (!parent)
        parent = add_window(getppid(), NULL, -1, NULL);
    return parent;
}

uint32_t GetWindowThreadProcessId(void *hwnd, uint32_t *processId)
{
    Window *w = window(hwnd);
    if (!w)
        return 0;
    if (processId)
        *processId = w->pid;
    return w->pid;
}
