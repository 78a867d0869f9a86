/* Stand-in for Excel's C API on a machine without Excel (not Excel's code): the library XLCALL32
 * that an XLL calls, with Excel4v and the XLOPER12 entry point MdCallBack12 of Excel 2007 and later.
 * It holds a workbook of two small sheets and answers the functions the XLL code calls: xlFree,
 * xlCoerce, xlSet, xlSheetNm, xlSheetId, xlfCaller and xlAsyncReturn; it plays Excel 2007 or later,
 * so Excel4v (the older XLOPER interface) answers xlretFailed. Two more exports let a test act as
 * Excel: xlstubSetCaller names the cell being calculated, xlstubAsyncResult gives the value that
 * was returned for an asynchronous call. Built by gcc from ObroVik.MSO.csproj into libXLCALL32.so. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define PASCAL __stdcall
#else
#define EXPORT __attribute__((visibility("default")))
#define PASCAL
#endif

enum { xltypeNum = 1, xltypeStr = 2, xltypeBool = 4, xltypeRef = 8, xltypeErr = 0x10, xltypeMulti = 0x40,
	xltypeMissing = 0x80, xltypeNil = 0x100, xltypeSRef = 0x400, xltypeBigData = 0x802, xlbitXLFree = 0x1000 };
enum { xlretSuccess = 0, xlretInvXlfn = 2, xlretFailed = 32 };
enum { xlFree = 0x4000, xlCoerce = 0x4002, xlSet = 0x4003, xlSheetId = 0x4004, xlSheetNm = 0x4005,
	xlAsyncReturn = 0x4010, xlfCaller = 89 };
enum { xlerrValue = 15, xlerrRef = 23, xlerrNA = 42 };

typedef uint16_t XCHAR;
typedef struct { int32_t rwFirst, rwLast, colFirst, colLast; } XLREF12;
typedef struct { uint16_t count; XLREF12 reftbl[1]; } XLMREF12;
typedef struct xloper12 {
	union {
		double num;
		XCHAR *str;
		int32_t xbool, err;
		struct { uint16_t count; XLREF12 ref; } sref;
		struct { XLMREF12 *lpmref; uintptr_t idSheet; } mref;
		struct { struct xloper12 *lparray; int32_t rows, columns; } array;
		struct { void *handle; int32_t cbData; } bigdata;
	} val;
	uint32_t xltype;
} XLOPER12;

#define SHEETS 2
#define ROWS 64
#define COLUMNS 16
static const char *sheetNames[SHEETS] = { "[Book1]Sheet1", "[Book1]Sheet2" };
static XLOPER12 cells[SHEETS][ROWS][COLUMNS];   /* a cell never set has type 0: empty */
static int activeSheet = 0;
static uintptr_t callerSheet;                   /* sheet ids are 1 + the sheet's index; 0: no caller */
static int callerRow, callerColumn;
static struct { void *handle; XLOPER12 value; } asyncResults[16];

static int typeOf(const XLOPER12 *x) { return x->xltype & 0xFFF; }

static void freeValue(XLOPER12 *x)
{
	int t = typeOf(x), i;
	if (t == xltypeStr)
		free(x->val.str);
	else if (t == xltypeMulti) {
		for (i = 0; i < x->val.array.rows * x->val.array.columns; i++)
			freeValue(&x->val.array.lparray[i]);
		free(x->val.array.lparray);
	} else if (t == xltypeRef)
		free(x->val.mref.lpmref);
	x->xltype = xltypeNil;
}

/* A deep copy of a value that a cell or a result may hold; references and binary data become #VALUE!. */
static void copyValue(XLOPER12 *dst, const XLOPER12 *src)
{
	int t = typeOf(src), i, n;
	*dst = *src;
	dst->xltype = t ? t : xltypeNil;
	if (t == xltypeStr) {
		dst->val.str = malloc((src->val.str[0] + 1) * sizeof(XCHAR));
		memcpy(dst->val.str, src->val.str, (src->val.str[0] + 1) * sizeof(XCHAR));
	} else if (t == xltypeMulti) {
		n = src->val.array.rows * src->val.array.columns;
		dst->val.array.lparray = malloc((n ? n : 1) * sizeof(XLOPER12));
		for (i = 0; i < n; i++)
			copyValue(&dst->val.array.lparray[i], &src->val.array.lparray[i]);
	} else if (t == xltypeRef || t == xltypeSRef || t == xltypeBigData) {
		dst->xltype = xltypeErr;
		dst->val.err = xlerrValue;
	}
}

static void setString(XLOPER12 *x, const char *text)
{
	size_t i, n = strlen(text);
	x->val.str = malloc((n + 1) * sizeof(XCHAR));
	x->val.str[0] = (XCHAR)n;
	for (i = 0; i < n; i++)
		x->val.str[i + 1] = (unsigned char)text[i];
	x->xltype = xltypeStr | xlbitXLFree;
}

static void setError(XLOPER12 *x, int err) { x->xltype = xltypeErr; x->val.err = err; }

/* The sheet index and first rectangle of a reference; -1 for any other value. Sheet id 0 is the active sheet. */
static int rangeOf(const XLOPER12 *x, XLREF12 *ref)
{
	int t = typeOf(x);
	if (t == xltypeSRef) {
		*ref = x->val.sref.ref;
		return activeSheet;
	}
	if (t != xltypeRef || x->val.mref.idSheet > SHEETS)
		return -1;
	if (x->val.mref.lpmref && x->val.mref.lpmref->count > 0)
		*ref = x->val.mref.lpmref->reftbl[0];
	return x->val.mref.idSheet ? (int)x->val.mref.idSheet - 1 : activeSheet;
}

static XLOPER12 *cellAt(int sheet, int row, int column)
{
	static XLOPER12 outside;
	if (row < 0 || row >= ROWS || column < 0 || column >= COLUMNS) {
		outside.xltype = xltypeNil;
		return &outside;
	}
	return &cells[sheet][row][column];
}

static int coerce(XLOPER12 *value, XLOPER12 *res)
{
	XLREF12 r = { 0, 0, 0, 0 };
	int sheet = rangeOf(value, &r), rows = r.rwLast - r.rwFirst + 1, columns = r.colLast - r.colFirst + 1, i;
	if (sheet < 0)
		copyValue(res, value);
	else if (rows == 1 && columns == 1)
		copyValue(res, cellAt(sheet, r.rwFirst, r.colFirst));
	else {
		res->xltype = xltypeMulti;
		res->val.array.rows = rows;
		res->val.array.columns = columns;
		res->val.array.lparray = malloc(rows * columns * sizeof(XLOPER12));
		for (i = 0; i < rows * columns; i++)
			copyValue(&res->val.array.lparray[i], cellAt(sheet, r.rwFirst + i / columns, r.colFirst + i % columns));
	}
	res->xltype |= xlbitXLFree;
	return xlretSuccess;
}

/* An array fills the range from its top left corner, #N/A beyond its size; a single value fills every cell. */
static int set(int count, XLOPER12 **opers, XLOPER12 *res)
{
	XLREF12 r = { 0, 0, 0, 0 };
	XLOPER12 empty = { .xltype = xltypeNil }, na = { .xltype = xltypeErr, .val.err = xlerrNA }, *src;
	XLOPER12 *value = count > 1 && typeOf(opers[1]) != xltypeMissing ? opers[1] : &empty;
	int sheet = count > 0 ? rangeOf(opers[0], &r) : -1, row, column;
	if (sheet < 0)
		return xlretFailed;
	for (row = r.rwFirst; row <= r.rwLast; row++)
		for (column = r.colFirst; column <= r.colLast; column++) {
			XLOPER12 *cell = cellAt(sheet, row, column);
			src = value;
			if (typeOf(value) == xltypeMulti)
				src = row - r.rwFirst < value->val.array.rows && column - r.colFirst < value->val.array.columns
					? &value->val.array.lparray[(row - r.rwFirst) * value->val.array.columns + column - r.colFirst] : &na;
			freeValue(cell);
			copyValue(cell, src);
		}
	res->xltype = xltypeBool;
	res->val.xbool = 1;
	return xlretSuccess;
}

static int sameName(const XCHAR *name, const char *sheetName)
{
	const char *shortName = strchr(sheetName, ']') + 1;
	int i, n = name[0];
	if ((size_t)n == strlen(shortName))
		sheetName = shortName;
	if ((size_t)n != strlen(sheetName))
		return 0;
	for (i = 0; i < n; i++)
		if (name[i + 1] != (unsigned char)sheetName[i])
			return 0;
	return 1;
}

EXPORT int PASCAL MdCallBack12(int xlfn, int count, XLOPER12 **opers, XLOPER12 *res)
{
	XLREF12 r;
	int i, sheet;
	switch (xlfn) {
	case xlFree:
		for (i = 0; i < count; i++)
			if (opers[i]->xltype & xlbitXLFree)
				freeValue(opers[i]);
		return xlretSuccess;
	case xlCoerce:
		return count > 0 ? coerce(opers[0], res) : xlretFailed;
	case xlSet:
		return set(count, opers, res);
	case xlSheetNm:
		if (count < 1 || (sheet = rangeOf(opers[0], &r)) < 0)
			return xlretFailed;
		setString(res, sheetNames[sheet]);
		return xlretSuccess;
	case xlSheetId:
		setError(res, xlerrRef);
		for (i = 0; i < SHEETS; i++)
			if (count < 1 ? i == activeSheet : typeOf(opers[0]) == xltypeStr && sameName(opers[0]->val.str, sheetNames[i])) {
				res->xltype = xltypeRef;
				res->val.mref.lpmref = NULL;
				res->val.mref.idSheet = i + 1;
			}
		return xlretSuccess;
	case xlfCaller:
		if (!callerSheet) {
			setError(res, xlerrRef);
			return xlretSuccess;
		}
		res->xltype = xltypeRef | xlbitXLFree;
		res->val.mref.idSheet = callerSheet;
		res->val.mref.lpmref = malloc(sizeof(XLMREF12));
		res->val.mref.lpmref->count = 1;
		res->val.mref.lpmref->reftbl[0] = (XLREF12){ callerRow, callerRow, callerColumn, callerColumn };
		return xlretSuccess;
	case xlAsyncReturn:
		if (count < 2 || typeOf(opers[0]) != xltypeBigData)
			return xlretFailed;
		for (i = 0; i < 16 && asyncResults[i].handle && asyncResults[i].handle != opers[0]->val.bigdata.handle; i++)
			;
		if (i == 16)
			return xlretFailed;
		if (asyncResults[i].handle)
			freeValue(&asyncResults[i].value);
		asyncResults[i].handle = opers[0]->val.bigdata.handle;
		copyValue(&asyncResults[i].value, opers[1]);
		res->xltype = xltypeBool;
		res->val.xbool = 1;
		return xlretSuccess;
	}
	return xlretInvXlfn;
}

EXPORT int PASCAL Excel4v(int xlfn, void *res, int count, void **opers)
{
	return xlretFailed;
}

EXPORT void xlstubSetCaller(int sheetId, int row, int column)
{
	callerSheet = sheetId;
	callerRow = row;
	callerColumn = column;
}

EXPORT const XLOPER12 *xlstubAsyncResult(void *handle)
{
	int i;
	for (i = 0; i < 16; i++)
		if (handle && asyncResults[i].handle == handle)
			return &asyncResults[i].value;
	return NULL;
}
