/* Stand-in for user32.dll (part of libwinstub.so, see Native.targets). A window is a Unix socket
 * named "<class>,<title>" (both URI-escaped) in the folder winstub-windows of the user's runtime
 * folder, so FindWindowA, EnumChildWindows and SendMessageA reach a window of another process;
 * SendMessageA waits for the window procedure's answer, as on Windows, PostMessageA does not. The
 * window's process serves sent and posted messages inside PeekMessageA.
 * RegisterWindowMessageA gives a name the same number in every process. GetForegroundWindow gives a
 * window of the caller's parent process, and LoadStringA reads the entries of user32's string table
 * that the project's code loads. */
#define _GNU_SOURCE
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <poll.h>
#include <sys/socket.h>
#include <sys/un.h>
#include "winstub.h"

typedef intptr_t (*WNDPROC)(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam);
typedef struct { uint32_t style; WNDPROC proc; int32_t clsExtra, wndExtra; void *instance, *icon, *cursor, *background;
                 const char *menuName, *className; } WNDCLASSA;
typedef struct { void *hwnd; uint32_t message; uintptr_t wParam; intptr_t lParam; uint32_t time; int32_t x, y; } MSG;
typedef struct { uintptr_t dwData; uint32_t cbData; void *lpData; } COPYDATASTRUCT;
/* What SendMessageA writes to a window's socket, followed by cbData bytes; the answer is an int64. */
typedef struct { uint32_t msg; int32_t wParam; int64_t lParam; uint32_t cbData; } Request;

enum { WM_COPYDATA = 0x4A };

typedef struct { pid_t pid; char *sock; int fd; WNDPROC proc; } Window;

char winstub_user32[] = "user32.dll";
static GPtrArray *windows; /* the windows by HWND, see handle_object */
static GHashTable *classes; /* class name -> WNDPROC */
/* The window table and the classes are shared by the process's threads, as user32's are. */
G_LOCK_DEFINE_STATIC(table);

static void *add_window(pid_t pid, char *sock, int fd, WNDPROC proc)
{
    Window *w = g_new0(Window, 1);
    *w = (Window){ pid, sock, fd, proc };
    G_LOCK(table);
    void *hwnd = GUINT_TO_POINTER(handle_add(&windows, w));
    G_UNLOCK(table);
    return hwnd;
}

static Window *window(void *hwnd)
{
    G_LOCK(table);
    Window *w = handle_object(windows, GPOINTER_TO_UINT(hwnd));
    G_UNLOCK(table);
    return w;
}

static char *window_folder(void)
{
    char *dir = g_build_filename(g_get_user_runtime_dir(), "winstub-windows", NULL);
    g_mkdir_with_parents(dir, 0700);
    return dir;
}

/* A window's name, "<class>,<title>": part i of it (0: class, 1: title), unescaped; NULL if it has none. */
static char *name_part(const char *name, int i)
{
    char **parts = g_strsplit(name, ",", 2);
    char *text = parts[0] && parts[1] ? g_uri_unescape_string(parts[i], NULL) : NULL;
    g_strfreev(parts);
    return text;
}

/* Copies text into buffer, cut to fit with its terminating zero; the characters copied. */
static int copy_text(char *buffer, int bufferMax, const char *text)
{
    if (!buffer || bufferMax <= 0)
        return 0;
    return MIN(g_strlcpy(buffer, text, bufferMax), (size_t)bufferMax - 1);
}

/* A Unix stream socket and the address of path in a; -1 when path is too long for one. */
static int unix_socket(const char *path, struct sockaddr_un *a)
{
    *a = (struct sockaddr_un){ .sun_family = AF_UNIX };
    if (strlen(path) >= sizeof a->sun_path)
        return -1;
    strcpy(a->sun_path, path);
    return socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
}

static int connect_to(const char *path, pid_t *pid)
{
    struct sockaddr_un a;
    int fd = unix_socket(path, &a);
    if (fd < 0 || connect(fd, (struct sockaddr *)&a, sizeof a) != 0) {
        if (fd >= 0)
            close(fd);
        return -1;
    }
    struct ucred cred;
    socklen_t len = sizeof cred;
    if (pid && getsockopt(fd, SOL_SOCKET, SO_PEERCRED, &cred, &len) == 0)
        *pid = cred.pid;
    return fd;
}

static gboolean io_all(int fd, void *buf, size_t size, gboolean writing)
{
    for (size_t done = 0; done < size;) {
        ssize_t n = writing ? send(fd, (char *)buf + done, size - done, MSG_NOSIGNAL) : read(fd, (char *)buf + done, size - done);
        if (n <= 0)
            return FALSE;
        done += n;
    }
    return TRUE;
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

int LoadStringA(void *instance, uint32_t id, char *buffer, int bufferMax)
{
    static const struct { uint32_t id; const char *text; } table[] = { { 805, "&Yes" }, { 806, "&No" } };
    if (instance != winstub_user32)
        return 0;
    for (size_t i = 0; i < G_N_ELEMENTS(table); i++)
        if (table[i].id == id)
            return copy_text(buffer, bufferMax, table[i].text);
    return 0;
}

typedef int (*WNDENUMPROC)(void *hwnd, intptr_t lParam);

/* Calls proc for each open window (a socket of the windows folder that answers, or a window of this
 * process) whose class and title match (NULL: any), until it returns 0. */
static void each_window(const char *className, const char *windowName, WNDENUMPROC proc, intptr_t lParam)
{
    char *dir = window_folder();
    GDir *d = g_dir_open(dir, 0, NULL);
    int more = 1;
    for (const char *entry; more && d && (entry = g_dir_read_name(d));) {
        char *cls = name_part(entry, 0);
        char *title = name_part(entry, 1);
        pid_t pid = getpid();
        char *sock = g_build_filename(dir, entry, NULL);
        void *found = NULL;
        G_LOCK(table);
        for (guint i = 0; windows && i < windows->len && !found; i++)
            if (g_strcmp0(((Window *)g_ptr_array_index(windows, i))->sock, sock) == 0)
                found = GUINT_TO_POINTER(i + 1);
        G_UNLOCK(table);
        if (title && (!className || g_strcmp0(className, cls) == 0) && (!windowName || g_strcmp0(windowName, title) == 0)) {
            /* a window of this process is not connected to: it may not serve its socket for a while */
            int fd = found && window(found)->proc ? -2 : connect_to(sock, &pid);
            if (fd >= 0)
                close(fd);
            if (fd != -1) {
                if (found)
                    window(found)->pid = pid;
                else
                    found = add_window(pid, g_strdup(sock), -1, NULL);
                more = proc(found, lParam);
            }
        }
        g_free(sock);
        g_free(cls);
        g_free(title);
    }
    if (d)
        g_dir_close(d);
    g_free(dir);
}

static int first_window(void *hwnd, intptr_t found)
{
    *(void **)found = hwnd;
    return 0;
}

void *FindWindowA(const char *className, const char *windowName)
{
    void *found = NULL;
    each_window(className, windowName, first_window, (intptr_t)&found);
    return found;
}

/* The stand-in's windows have no children: the desktop's (NULL) are all the open windows. */
int EnumChildWindows(void *parent, WNDENUMPROC proc, intptr_t lParam)
{
    if (!parent && proc)
        each_window(NULL, NULL, proc, lParam);
    return 1;
}

/* Part i (0: class, 1: title) of window hwnd's name into buffer; its length. */
static int window_name(void *hwnd, int i, char *buffer, int bufferMax)
{
    Window *w = window(hwnd);
    char *base = w && w->sock ? g_path_get_basename(w->sock) : NULL;
    char *text = base ? name_part(base, i) : NULL;
    int length = copy_text(buffer, bufferMax, text ? text : "");
    g_free(text);
    g_free(base);
    return length;
}

int GetClassNameA(void *hwnd, char *className, int maxCount)
{
    return window_name(hwnd, 0, className, maxCount);
}

int GetWindowTextA(void *hwnd, char *text, int maxCount)
{
    return window_name(hwnd, 1, text, maxCount);
}

/* The same name gives the same message in every process: one of 0xC000 to 0xFFFF. */
uint32_t RegisterWindowMessageA(const char *name)
{
    return name && *name ? 0xC000 + g_str_hash(name) % 0x4000 : 0;
}

/* Writes the message rq, then its rq->cbData bytes of data, to window w's socket; with result, waits
 * for the window procedure's answer. */
static gboolean deliver(Window *w, Request *rq, void *data, int64_t *result)
{
    int fd = w && w->sock ? connect_to(w->sock, NULL) : -1;
    gboolean ok = fd >= 0 && io_all(fd, rq, sizeof *rq, TRUE) && (!rq->cbData || io_all(fd, data, rq->cbData, TRUE)) &&
                  (!result || io_all(fd, result, sizeof *result, FALSE));
    if (fd >= 0)
        close(fd);
    return ok;
}

intptr_t SendMessageA(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    Window *w = window(hwnd);
    if (!w)
        return 0;
    if (w->proc)
        return w->proc(hwnd, msg, wParam, lParam);
    COPYDATASTRUCT *cds = msg == WM_COPYDATA ? (COPYDATASTRUCT *)lParam : NULL;
    Request rq = { msg, (int32_t)wParam, cds ? (int64_t)cds->dwData : lParam, cds ? cds->cbData : 0 };
    int64_t result = 0;
    deliver(w, &rq, cds ? cds->lpData : NULL, &result);
    return (intptr_t)result;
}

/* Writes the message to the window's socket and returns: its process serves it later. */
int PostMessageA(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    Request rq = { msg, (int32_t)wParam, lParam, 0 };
    return deliver(window(hwnd), &rq, NULL, NULL);
}

/* No message has a default action here. */
intptr_t DefWindowProcA(void *hwnd, uint32_t msg, uintptr_t wParam, intptr_t lParam)
{
    return 0;
}

uint16_t RegisterClassA(const WNDCLASSA *wc)
{
    if (!wc || !wc->className || !wc->proc)
        return 0;
    G_LOCK(table);
    if (!classes)
        classes = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, NULL);
    g_hash_table_replace(classes, g_strdup(wc->className), wc->proc);
    uint16_t atom = (uint16_t)(0xC000 + g_hash_table_size(classes));
    G_UNLOCK(table);
    return atom;
}

void *CreateWindowExA(uint32_t exStyle, const char *className, const char *windowName, uint32_t style, int x, int y,
                      int width, int height, void *parent, void *menu, void *instance, void *param)
{
    G_LOCK(table);
    WNDPROC proc = classes && className ? g_hash_table_lookup(classes, className) : NULL;
    G_UNLOCK(table);
    if (!proc)
        return NULL;
    char *dir = window_folder();
    char *cls = g_uri_escape_string(className, NULL, FALSE);
    char *title = g_uri_escape_string(windowName ? windowName : "", NULL, FALSE);
    char *name = g_strconcat(cls, ",", title, NULL);
    char *sock = g_build_filename(dir, name, NULL);
    g_free(dir);
    g_free(cls);
    g_free(title);
    g_free(name);
    struct sockaddr_un a;
    int fd = unix_socket(sock, &a);
    if (fd < 0) {
        g_free(sock);
        return NULL;
    }
    g_unlink(sock);
    if (bind(fd, (struct sockaddr *)&a, sizeof a) != 0 || listen(fd, 16) != 0) {
        close(fd);
        g_free(sock);
        return NULL;
    }
    return add_window(getpid(), sock, fd, proc);
}

int DestroyWindow(void *hwnd)
{
    Window *w = window(hwnd);
    if (!w || !w->proc)
        return 0;
    close(w->fd);
    g_unlink(w->sock);
    w->fd = -1;
    w->proc = NULL;
    return 1;
}

/* Serves one message sent to window i on connection fd. */
static void serve(guint i, int fd)
{
    Window *w = window(GUINT_TO_POINTER(i + 1));
    Request rq;
    if (!io_all(fd, &rq, sizeof rq, FALSE))
        return; /* FindWindowA only looked */
    void *data = g_malloc(rq.cbData + 1);
    COPYDATASTRUCT cds = { (uintptr_t)rq.lParam, rq.cbData, data };
    if (io_all(fd, data, rq.cbData, FALSE)) {
        int64_t result = w->proc(GUINT_TO_POINTER(i + 1), rq.msg, (uintptr_t)rq.wParam,
                                 rq.msg == WM_COPYDATA ? (intptr_t)&cds : (intptr_t)rq.lParam);
        io_all(fd, &result, sizeof result, TRUE);
    }
    g_free(data);
}

/* Serves the messages sent or posted to this process's windows that are waiting; how many, or -1
 * when there is no window. */
static int pump(void)
{
    GArray *fds = g_array_new(FALSE, FALSE, sizeof(struct pollfd));
    GArray *owners = g_array_new(FALSE, FALSE, sizeof(guint));
    int served = 0;
    G_LOCK(table);
    for (guint i = 0; windows && i < windows->len; i++) {
        Window *w = g_ptr_array_index(windows, i);
        if (w->proc) {
            struct pollfd p = { w->fd, POLLIN, 0 };
            g_array_append_val(fds, p);
            g_array_append_val(owners, i);
        }
    }
    G_UNLOCK(table);
    if (fds->len == 0 || poll((struct pollfd *)fds->data, fds->len, 0) < 0)
        served = -1;
    for (guint k = 0; served >= 0 && k < fds->len; k++)
        if (g_array_index(fds, struct pollfd, k).revents & POLLIN) {
            int c = accept4(g_array_index(fds, struct pollfd, k).fd, NULL, NULL, SOCK_CLOEXEC);
            if (c >= 0) {
                serve(g_array_index(owners, guint, k), c);
                close(c);
                served++;
            }
        }
    g_array_free(fds, TRUE);
    g_array_free(owners, TRUE);
    return served;
}

/* Serves the messages that are waiting, without blocking; none is handed out (no caller posts any
 * message to its own queue). */
int PeekMessageA(MSG *msg, void *hwnd, uint32_t filterMin, uint32_t filterMax, uint32_t removeMsg)
{
    while (pump() > 0)
        ;
    return 0;
}
