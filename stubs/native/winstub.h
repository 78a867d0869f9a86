/* Shared by the files of libwinstub.so, the native stand-in for the Windows DLLs the project's
 * code P/Invokes (msi.dll, kernel32, user32, shell32); see Native.targets. */
#ifndef WINSTUB_H
#define WINSTUB_H
#include <glib.h>
#include <glib/gstdio.h>
#include <gio/gio.h>

/* The module handle LoadLibraryA gives for user32.dll; LoadStringA reads its string table. */
extern char winstub_user32[];

#endif
