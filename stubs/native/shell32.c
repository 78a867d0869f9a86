/* Stand-in for shell32.dll (part of libwinstub.so, see Native.targets): ShellExecuteA opens a
 * program with its parameters; a .NET .exe runs through mono. */
#include <stdint.h>
#include "winstub.h"

enum { SE_ERR_FNF = 2, SE_ERR_NOASSOC = 31, SE_OK = 33 };

intptr_t ShellExecuteA(void *hwnd, const char *operation, const char *file, const char *parameters,
                       const char *directory, int showCmd)
{
    if (!file)
        return SE_ERR_FNF;
    if (operation && g_ascii_strcasecmp(operation, "open") != 0)
        return SE_ERR_NOASSOC;
    gchar **params = NULL;
    if (parameters && *parameters && !g_shell_parse_argv(parameters, NULL, &params, NULL))
        return SE_ERR_FNF;
    GPtrArray *argv = g_ptr_array_new();
    if (g_str_has_suffix(file, ".exe") || g_str_has_suffix(file, ".EXE"))
        g_ptr_array_add(argv, "mono");
    g_ptr_array_add(argv, (gpointer)file);
    for (gchar **p = params; p && *p; p++)
        g_ptr_array_add(argv, *p);
    g_ptr_array_add(argv, NULL);
    gboolean ok = g_spawn_async(directory, (gchar **)argv->pdata, NULL, G_SPAWN_SEARCH_PATH, NULL, NULL, NULL, NULL);
    g_ptr_array_free(argv, TRUE);
    g_strfreev(params);
    return ok ? SE_OK : SE_ERR_FNF;
}
