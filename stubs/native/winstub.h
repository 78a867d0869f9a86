/* Shared by the files of libwinstub.so, the native stand-in for the Windows DLLs the project's
 * code P/Invokes (msi.dll, kernel32, user32); see Native.targets. */
#ifndef WINSTUB_H
#define WINSTUB_H
#include <glib.h>
#include <glib/gstdio.h>
#include <gio/gio.h>

/* The module handle LoadLibraryA gives for user32.dll; LoadStringA reads its string table. */
extern char winstub_user32[];

/* A handle (an MSIHANDLE, a HWND) is the index of its object in a table plus 1. */
static inline gpointer handle_object(GPtrArray *table, guint handle)
{
    return table && handle > 0 && handle <= table->len ? g_ptr_array_index(table, handle - 1) : NULL;
}

/* Puts object in the first free slot of *table (made on first use) and gives its handle. */
static inline guint handle_add(GPtrArray **table, gpointer object)
{
    if (!*table)
        *table = g_ptr_array_new();
    for (guint i = 0; i < (*table)->len; i++)
        if (!g_ptr_array_index(*table, i)) {
            g_ptr_array_index(*table, i) = object;
            return i + 1;
        }
    g_ptr_array_add(*table, object);
    return (*table)->len;
}

#endif
