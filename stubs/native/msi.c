/* Stand-in for the Windows Installer's msi.dll (part of libwinstub.so, see Native.targets).
 * It exports the entry points the project's code P/Invokes, under the names Mono looks up
 * (the W forms take UTF-16, the A forms UTF-8), and hands the work on to Debian's libmsi.
 * Rows assigned to _Storages are written by this file itself with libgsf at MsiDatabaseCommit,
 * because libmsi does not carry them into the committed file. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <libmsi.h>
#include <gsf/gsf.h>
#include <gsf/gsf-infile-msole.h>
#include <gsf/gsf-outfile-msole.h>
#include "winstub.h"

typedef uint32_t MSIHANDLE;
typedef struct { uint32_t low, high; } FILETIME;

enum { ERROR_SUCCESS = 0, ERROR_INVALID_HANDLE = 6, ERROR_OPEN_FAILED = 110,
       ERROR_CALL_NOT_IMPLEMENTED = 120, ERROR_MORE_DATA = 234, ERROR_NO_MORE_ITEMS = 259, ERROR_INVALID_PARAMETER = 87,
       ERROR_UNKNOWN_PROPERTY = 1608, ERROR_BAD_QUERY_SYNTAX = 1615, ERROR_FUNCTION_FAILED = 1627,
       ERROR_DATATYPE_MISMATCH = 1629 };
enum { VT_EMPTY = 0, VT_I2 = 2, VT_I4 = 3, VT_LPSTR = 30, VT_FILETIME = 64 };
enum { MSIMODIFY_ASSIGN = 3 };
enum { KIND_DATABASE = 1, KIND_SUMMARY, KIND_VIEW, KIND_RECORD };

typedef struct {
    int kind;
    GObject *obj;
    char *path;         /* database: the file a commit writes */
    GHashTable *storages; /* database: _Storages rows to write at commit, name -> GBytes */
    MSIHANDLE db;       /* view: its database */
    char *table;        /* view: the table after FROM */
} MsiObject;

static GPtrArray *handles;

uint32_t MsiCloseHandle(MSIHANDLE h);

/* As Windows at the end of a process, frees the handles still open (libmsi then drops the
 * temporary file of an uncommitted transaction). */
static void close_all(void)
{
    for (guint i = handles->len; i > 0; i--)
        MsiCloseHandle(i);
}

static MSIHANDLE new_handle(int kind, gpointer obj)
{
    MsiObject *o = g_new0(MsiObject, 1);
    o->kind = kind;
    o->obj = obj;
    if (!handles)
        atexit(close_all);
    return handle_add(&handles, o);
}

static MsiObject *get(MSIHANDLE h, int kind)
{
    MsiObject *o = handle_object(handles, h);
    return o && o->kind == kind ? o : NULL;
}

static char *utf8(const gunichar2 *s)
{
    return s ? g_utf16_to_utf8(s, -1, NULL, NULL, NULL) : NULL;
}

/* Gives text (length units of unit bytes) as msi.dll does: buffer holds *size units and gets the
 * text, cut to fit with its terminating zero; *size gets the length, ERROR_MORE_DATA when it did
 * not fit. */
static uint32_t copy_out(void *buffer, uint32_t *size, const void *text, size_t length, size_t unit)
{
    uint32_t error = ERROR_SUCCESS;
    if (buffer && size) {
        if (length >= *size)
            error = ERROR_MORE_DATA;
        if (*size > 0) {
            size_t n = MIN(length, *size - 1);
            memcpy(buffer, text, n * unit);
            memset((char *)buffer + n * unit, 0, unit);
        }
    }
    if (size)
        *size = length;
    return error;
}

uint32_t MsiCloseHandle(MSIHANDLE h)
{
    MsiObject *o = handle_object(handles, h);
    if (!o)
        return ERROR_INVALID_HANDLE;
    g_ptr_array_index(handles, h - 1) = NULL;
    if (o->obj)
        g_object_unref(o->obj);
    if (o->storages)
        g_hash_table_destroy(o->storages);
    g_free(o->path);
    g_free(o->table);
    g_free(o);
    return ERROR_SUCCESS;
}

/* szPersist is MSIDBOPEN_READONLY (0) or MSIDBOPEN_TRANSACT (1), the modes the callers give; a commit
 * writes the file that was opened. */
uint32_t MsiOpenDatabaseW(const gunichar2 *path, const gunichar2 *persist, MSIHANDLE *phDatabase)
{
    static const guint modes[] = { LIBMSI_DB_FLAGS_READONLY, LIBMSI_DB_FLAGS_TRANSACT };
    uintptr_t mode = (uintptr_t)persist;
    if (!path || !phDatabase || mode >= G_N_ELEMENTS(modes))
        return ERROR_INVALID_PARAMETER;
    char *file = utf8(path);
    LibmsiDatabase *db = libmsi_database_new(file, modes[mode], NULL, NULL);
    if (!db) {
        g_free(file);
        return ERROR_OPEN_FAILED;
    }
    *phDatabase = new_handle(KIND_DATABASE, db);
    MsiObject *o = get(*phDatabase, KIND_DATABASE);
    o->path = file;
    o->storages = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, (GDestroyNotify)g_bytes_unref);
    return ERROR_SUCCESS;
}

/* The summary of an open database (no caller gives szDatabasePath instead). */
uint32_t MsiGetSummaryInformationA(MSIHANDLE hDatabase, const char *path, uint32_t updateCount, MSIHANDLE *phSummaryInfo)
{
    MsiObject *d = get(hDatabase, KIND_DATABASE);
    if (!d)
        return ERROR_INVALID_HANDLE;
    LibmsiSummaryInfo *si = libmsi_summary_info_new((LibmsiDatabase *)d->obj, updateCount, NULL);
    if (!si)
        return ERROR_FUNCTION_FAILED;
    *phSummaryInfo = new_handle(KIND_SUMMARY, si);
    return ERROR_SUCCESS;
}

/* The VARIANT type a property holds on Windows. */
static uint32_t property_type(uint32_t id)
{
    if (id == 1)
        return VT_I2;
    if (id >= 10 && id <= 13)
        return VT_FILETIME;
    if (id == 14 || id == 15 || id == 16 || id == 19)
        return VT_I4;
    return id >= 2 && id <= 18 ? VT_LPSTR : VT_EMPTY;
}

static uint32_t summary_property(MSIHANDLE h, uint32_t id, LibmsiSummaryInfo **si)
{
    MsiObject *o = get(h, KIND_SUMMARY);
    if (!o)
        return ERROR_INVALID_HANDLE;
    *si = (LibmsiSummaryInfo *)o->obj;
    return property_type(id) == VT_EMPTY ? ERROR_UNKNOWN_PROPERTY : ERROR_SUCCESS;
}

uint32_t MsiSummaryInfoGetPropertyA(MSIHANDLE h, uint32_t id, uint32_t *type, int32_t *intValue,
                                    FILETIME *fileTime, char *value, uint32_t *valueSize)
{
    LibmsiSummaryInfo *si;
    uint32_t error = summary_property(h, id, &si);
    if (error != ERROR_SUCCESS)
        return error;
    LibmsiPropertyType t = libmsi_summary_info_get_property_type(si, id, NULL);
    if (t == LIBMSI_PROPERTY_TYPE_EMPTY) {
        if (type)
            *type = VT_EMPTY;
        return ERROR_SUCCESS;
    }
    if (type)
        *type = property_type(id);
    if (t == LIBMSI_PROPERTY_TYPE_INT && intValue)
        *intValue = libmsi_summary_info_get_int(si, id, NULL);
    if (t == LIBMSI_PROPERTY_TYPE_FILETIME && fileTime) {
        guint64 ft = libmsi_summary_info_get_filetime(si, id, NULL);
        fileTime->low = (uint32_t)ft;
        fileTime->high = (uint32_t)(ft >> 32);
    }
    if (t != LIBMSI_PROPERTY_TYPE_STRING)
        return ERROR_SUCCESS;
    const char *s = libmsi_summary_info_get_string(si, id, NULL);
    return copy_out(value, valueSize, s, s ? strlen(s) : 0, 1);
}

uint32_t MsiSummaryInfoSetPropertyA(MSIHANDLE h, uint32_t id, uint32_t type, int32_t intValue,
                                    const FILETIME *fileTime, const char *value)
{
    LibmsiSummaryInfo *si;
    uint32_t error = summary_property(h, id, &si);
    if (error != ERROR_SUCCESS)
        return error;
    if (type != property_type(id))
        return ERROR_DATATYPE_MISMATCH;
    gboolean ok;
    if (type == VT_LPSTR)
        ok = value && libmsi_summary_info_set_string(si, id, value, NULL);
    else if (type == VT_FILETIME)
        ok = fileTime && libmsi_summary_info_set_filetime(si, id, ((guint64)fileTime->high << 32) | fileTime->low, NULL);
    else
        ok = libmsi_summary_info_set_int(si, id, intValue, NULL);
    return ok ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiSummaryInfoPersist(MSIHANDLE h)
{
    MsiObject *o = get(h, KIND_SUMMARY);
    if (!o)
        return ERROR_INVALID_HANDLE;
    return libmsi_summary_info_persist((LibmsiSummaryInfo *)o->obj, NULL) ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

uint32_t MsiDatabaseOpenViewW(MSIHANDLE hDatabase, const gunichar2 *query, MSIHANDLE *phView)
{
    MsiObject *d = get(hDatabase, KIND_DATABASE);
    if (!d)
        return ERROR_INVALID_HANDLE;
    char *sql = utf8(query);
    LibmsiQuery *q = sql ? libmsi_query_new((LibmsiDatabase *)d->obj, sql, NULL) : NULL;
    if (!q) {
        g_free(sql);
        return ERROR_BAD_QUERY_SYNTAX;
    }
    *phView = new_handle(KIND_VIEW, q);
    MsiObject *v = get(*phView, KIND_VIEW);
    v->db = hDatabase;
    /* the table is the first name after FROM, with or without backquotes */
    char *lower = g_ascii_strdown(sql, -1);
    char *from = strstr(lower, " from ");
    if (from) {
        const char *t = sql + (from - lower) + 6;
        t += strspn(t, " `");
        v->table = g_strndup(t, strcspn(t, " `,"));
    }
    g_free(lower);
    g_free(sql);
    return ERROR_SUCCESS;
}

uint32_t MsiViewExecute(MSIHANDLE hView, MSIHANDLE hRecord)
{
    MsiObject *v = get(hView, KIND_VIEW);
    MsiObject *r = get(hRecord, KIND_RECORD);
    if (!v || (hRecord && !r))
        return ERROR_INVALID_HANDLE;
    return libmsi_query_execute((LibmsiQuery *)v->obj, r ? (LibmsiRecord *)r->obj : NULL, NULL)
        ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

/* The next row of an executed view as a new record; ERROR_NO_MORE_ITEMS after the last. */
uint32_t MsiViewFetch(MSIHANDLE hView, MSIHANDLE *phRecord)
{
    MsiObject *v = get(hView, KIND_VIEW);
    if (!v)
        return ERROR_INVALID_HANDLE;
    if (!phRecord)
        return ERROR_INVALID_PARAMETER;
    GError *error = NULL;
    LibmsiRecord *rec = libmsi_query_fetch((LibmsiQuery *)v->obj, &error);
    if (!rec) {
        uint32_t result = error ? ERROR_FUNCTION_FAILED : ERROR_NO_MORE_ITEMS;
        g_clear_error(&error);
        return result;
    }
    *phRecord = new_handle(KIND_RECORD, rec);
    return ERROR_SUCCESS;
}

uintptr_t MsiCreateRecord(uint32_t cParams)
{
    return new_handle(KIND_RECORD, libmsi_record_new(cParams));
}

/* Sets a field of a record through set, from UTF-16 text: the string, or the file a stream is read from. */
static uint32_t set_field(MSIHANDLE hRecord, uint32_t field, const gunichar2 *text,
                          gboolean (*set)(LibmsiRecord *, guint, const gchar *))
{
    MsiObject *r = get(hRecord, KIND_RECORD);
    if (!r)
        return ERROR_INVALID_HANDLE;
    char *s = utf8(text);
    gboolean ok = set((LibmsiRecord *)r->obj, field, s);
    g_free(s);
    return ok ? ERROR_SUCCESS : ERROR_INVALID_PARAMETER;
}

uint32_t MsiRecordSetStringW(MSIHANDLE hRecord, uint32_t field, const gunichar2 *value)
{
    return set_field(hRecord, field, value, libmsi_record_set_string);
}

/* A field as text (an integer in decimal, a null field empty) in UTF-16, given out as copy_out does. */
uint32_t MsiRecordGetStringW(MSIHANDLE hRecord, uint32_t field, gunichar2 *szValueBuf, uint32_t *pcchValueBuf)
{
    MsiObject *r = get(hRecord, KIND_RECORD);
    if (!r)
        return ERROR_INVALID_HANDLE;
    if (szValueBuf && !pcchValueBuf)
        return ERROR_INVALID_PARAMETER;
    LibmsiRecord *rec = (LibmsiRecord *)r->obj;
    char *s = field <= libmsi_record_get_field_count(rec) ? libmsi_record_get_string(rec, field) : NULL;
    glong len = 0;
    gunichar2 *text = g_utf8_to_utf16(s ? s : "", -1, NULL, &len, NULL);
    uint32_t error = copy_out(szValueBuf, pcchValueBuf, text, len, sizeof(gunichar2));
    g_free(text);
    g_free(s);
    return error;
}

uint32_t MsiRecordSetStreamW(MSIHANDLE hRecord, uint32_t field, const gunichar2 *filePath)
{
    return filePath ? set_field(hRecord, field, filePath, libmsi_record_load_stream) : ERROR_INVALID_PARAMETER;
}

/* Only rows of _Storages are modified here: Name (field 1) and Data (field 2) are kept with
 * the database and written as a sub-storage at MsiDatabaseCommit, replacing one of that name. */
uint32_t MsiViewModify(MSIHANDLE hView, int32_t mode, MSIHANDLE hRecord)
{
    MsiObject *v = get(hView, KIND_VIEW);
    MsiObject *r = get(hRecord, KIND_RECORD);
    MsiObject *d = v ? get(v->db, KIND_DATABASE) : NULL;
    if (!d || !r)
        return ERROR_INVALID_HANDLE;
    if (mode != MSIMODIFY_ASSIGN || g_strcmp0(v->table, "_Storages") != 0)
        return ERROR_CALL_NOT_IMPLEMENTED;
    LibmsiRecord *rec = (LibmsiRecord *)r->obj;
    char *name = libmsi_record_get_string(rec, 1);
    GInputStream *in = libmsi_record_get_stream(rec, 2);
    GOutputStream *mem = g_memory_output_stream_new_resizable();
    gboolean ok = name && *name && in &&
        g_output_stream_splice(mem, in, G_OUTPUT_STREAM_SPLICE_CLOSE_TARGET, NULL, NULL) >= 0;
    if (ok)
        g_hash_table_replace(d->storages, name, g_memory_output_stream_steal_as_bytes(G_MEMORY_OUTPUT_STREAM(mem)));
    else
        g_free(name);
    g_object_unref(mem);
    if (in)
        g_object_unref(in);
    return ok ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

static void copy_storage(GsfInfile *in, GsfOutfile *out, GHashTable *replaced, GHashTable *class_ids);

static gboolean is_storage(GsfInput *child)
{
    return GSF_IS_INFILE(child) && gsf_infile_num_children(GSF_INFILE(child)) >= 0;
}

/* Copies child as name into out; a storage gets clsid when given, else its own class id. */
static void copy_child(GsfInput *child, const char *name, GsfOutfile *out, const guint8 *clsid)
{
    gboolean dir = is_storage(child);
    GsfOutput *o = gsf_outfile_new_child(out, name, dir);
    if (dir) {
        guint8 own[16];
        copy_storage(GSF_INFILE(child), GSF_OUTFILE(o), NULL, NULL);
        if (!clsid && gsf_infile_msole_get_class_id(GSF_INFILE_MSOLE(child), own))
            clsid = own;
        if (clsid)
            gsf_outfile_msole_set_class_id(GSF_OUTFILE_MSOLE(o), clsid);
    } else
        gsf_input_copy(child, o);
    gsf_output_close(o);
    g_object_unref(o);
}

/* Copies every stream and storage of in to out, leaving out those named in replaced; a storage
 * named in class_ids gets the class id found there. */
static void copy_storage(GsfInfile *in, GsfOutfile *out, GHashTable *replaced, GHashTable *class_ids)
{
    for (int i = 0; i < gsf_infile_num_children(in); i++) {
        const char *name = gsf_infile_name_by_index(in, i);
        if (replaced && g_hash_table_contains(replaced, name))
            continue;
        GsfInput *child = gsf_infile_child_by_index(in, i);
        copy_child(child, name, out, class_ids ? g_hash_table_lookup(class_ids, name) : NULL);
        g_object_unref(child);
    }
}

/* A pending sub-storage's data opened as a structured-storage file, NULL when it is none. */
static GsfInfile *open_storage(GBytes *data)
{
    gsize size;
    const guint8 *bytes = g_bytes_get_data(data, &size);
    GsfInput *mem = gsf_input_memory_new(bytes, size, FALSE);
    GsfInfile *sub = gsf_infile_msole_new(mem, NULL);
    g_object_unref(mem);
    return sub;
}

/* The class ids of the sub-storages of the package at path, name -> 16 bytes. */
static GHashTable *read_class_ids(const char *path)
{
    GHashTable *ids = g_hash_table_new_full(g_str_hash, g_str_equal, g_free, g_free);
    GsfInput *src = gsf_input_stdio_new(path, NULL);
    GsfInfile *in = src ? gsf_infile_msole_new(src, NULL) : NULL;
    for (int i = 0; in && i < gsf_infile_num_children(in); i++) {
        GsfInput *child = gsf_infile_child_by_index(in, i);
        guint8 clsid[16];
        if (is_storage(child) && gsf_infile_msole_get_class_id(GSF_INFILE_MSOLE(child), clsid))
            g_hash_table_insert(ids, g_strdup(gsf_infile_name_by_index(in, i)), g_memdup2(clsid, sizeof clsid));
        g_object_unref(child);
    }
    if (in)
        g_object_unref(in);
    if (src)
        g_object_unref(src);
    return ids;
}

/* Rewrites the committed package with the pending sub-storages, each a structured-storage file;
 * the storages already there get back the class ids read before the commit. */
static gboolean write_storages(const char *path, GHashTable *storages, GHashTable *class_ids)
{
    GsfInput *src = gsf_input_stdio_new(path, NULL);
    GsfInfile *in = src ? gsf_infile_msole_new(src, NULL) : NULL;
    char *tmp = g_strconcat(path, ".tmp", NULL);
    GsfOutput *sink = in ? gsf_output_stdio_new(tmp, NULL) : NULL;
    gboolean ok = sink != NULL;
    if (ok) {
        GsfOutfile *out = gsf_outfile_msole_new(sink);
        guint8 clsid[16];
        if (gsf_infile_msole_get_class_id(GSF_INFILE_MSOLE(in), clsid))
            gsf_outfile_msole_set_class_id(GSF_OUTFILE_MSOLE(out), clsid);
        copy_storage(in, out, storages, class_ids);
        GHashTableIter it;
        gpointer name, data;
        g_hash_table_iter_init(&it, storages);
        while (ok && g_hash_table_iter_next(&it, &name, &data)) {
            GsfInfile *sub = open_storage(data);
            ok = sub != NULL;
            if (ok) {
                copy_child(GSF_INPUT(sub), name, out, NULL);
                g_object_unref(sub);
            }
        }
        ok = gsf_output_close(GSF_OUTPUT(out)) && ok; /* closes the sink too */
        g_object_unref(out);
        g_object_unref(sink);
        ok = ok && g_rename(tmp, path) == 0;
        if (!ok)
            g_unlink(tmp);
    }
    if (in)
        g_object_unref(in);
    if (src)
        g_object_unref(src);
    g_free(tmp);
    return ok;
}

uint32_t MsiDatabaseCommit(MSIHANDLE hDatabase)
{
    MsiObject *d = get(hDatabase, KIND_DATABASE);
    if (!d)
        return ERROR_INVALID_HANDLE;
    /* as on Windows, the summary and the storages are committed together: nothing is written
     * when a pending storage is no structured-storage file */
    GHashTableIter it;
    gpointer data;
    g_hash_table_iter_init(&it, d->storages);
    while (g_hash_table_iter_next(&it, NULL, &data)) {
        GsfInfile *sub = open_storage(data);
        if (!sub)
            return ERROR_FUNCTION_FAILED;
        g_object_unref(sub);
    }
    /* libmsi's commit drops the class ids of the sub-storages, so they are read before it */
    GHashTable *class_ids = read_class_ids(d->path);
    gboolean ok = libmsi_database_commit((LibmsiDatabase *)d->obj, NULL) &&
        (g_hash_table_size(d->storages) == 0 || write_storages(d->path, d->storages, class_ids));
    g_hash_table_destroy(class_ids);
    if (!ok)
        return ERROR_FUNCTION_FAILED;
    g_hash_table_remove_all(d->storages);
    return ERROR_SUCCESS;
}
