/*
 * Reads and writes the fields of native Excel array structures through raw pointer offsets instead
 * of declared struct fields. Every accessor checks ADXXLLModule._Version. Below 12 it uses 16-bit
 * row and column counts and XLOPER_size elements; at 12 or above it uses 32-bit counts and
 * XLOPER12_size elements. The custom marshaler keeps one instance per thread and only supports
 * managed-to-native return values.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the combined types of two-dimensional arrays.
    /// </summary>
    internal struct XLtypeMulti
    {
        #region internal static members

        /// <summary>
        /// The block starts with the array pointer, so the row count sits one pointer size in. For
        /// example, with 8-byte pointers it is read at offset 8.
        /// </summary>
        public static unsafe UInt32 get_RowsCount(XLtypeMulti* pNative)
        {
            Int32 pointerSize = Marshal.SizeOf(typeof(IntPtr));
            if (ADXXLLModule._Version < 12)
                return (UInt16)Marshal.ReadInt16(new IntPtr(((IntPtr)pNative).ToInt32() + pointerSize));
            else
                return (UInt32)Marshal.ReadInt32(new IntPtr(((IntPtr)pNative).ToInt64() + pointerSize));
        }

        /// <summary>
        /// The column count follows the row count, 2 bytes later for 16-bit counts and 4 bytes
        /// later for 32-bit counts. For example, with 8-byte pointers and version 12 or above it is
        /// read at offset 12.
        /// </summary>
        public static unsafe UInt32 get_ColumnsCount(XLtypeMulti* pNative)
        {
            Int32 pointerSize = Marshal.SizeOf(typeof(IntPtr));
            if (ADXXLLModule._Version < 12)
                return (UInt16)Marshal.ReadInt16(new IntPtr(((IntPtr)pNative).ToInt32() + pointerSize + 2));
            else
                return (UInt32)Marshal.ReadInt32(new IntPtr(((IntPtr)pNative).ToInt64() + pointerSize + 4));
        }

        public static unsafe IntPtr get_array(XLtypeMulti* pNative)
        {
            return Marshal.ReadIntPtr(new IntPtr(pNative));
        }

        public static unsafe void set_array(XLtypeMulti* pNative, IntPtr pArray)
        {
            Marshal.WriteIntPtr(new IntPtr(pNative), pArray);
        }

        /// <summary>
        /// Elements are stored row by row. With 3 columns, row 2 and column 1 give index 2 * 3 + 1
        /// = 7, so the result is the array address plus 7 element sizes. Bounds are not checked.
        /// </summary>
        public static unsafe XLOPER* get_XLOPER(XLtypeMulti* pNative, UInt32 row, UInt32 column)
        {
            IntPtr array = get_array(pNative);
            UInt32 columnsCount = get_ColumnsCount(pNative);
            UInt32 index = row * columnsCount + column;

            if (ADXXLLModule._Version < 12)
                return (XLOPER*)(array.ToInt32() + (index * XLOPER.XLOPER_size));
            else
                return (XLOPER*)(array.ToInt64() + (index * XLOPER.XLOPER12_size));   
        }

        /// <summary>
        /// Takes an already flattened row-major index, so callers can walk every element from 0 to
        /// rows * columns - 1 without reading the column count.
        /// </summary>
        public static unsafe XLOPER* get_XLOPER(XLtypeMulti* pNative, UInt32 index)
        {
            IntPtr array = get_array(pNative);

            if (ADXXLLModule._Version < 12)
                return (XLOPER*)(array.ToInt32() + (index * XLOPER.XLOPER_size));
            else
                return (XLOPER*)(array.ToInt64() + (index * XLOPER.XLOPER12_size));
        }

        public static unsafe void combine_Type(XLtypeMulti* pNative, ADXExcelType type)
        {
            XLOPER.combine_Type(new IntPtr(pNative), type);
        }

        public static unsafe void combine_Type(XLtypeMulti* pNative, UInt16 type)
        {
            XLOPER.combine_Type(new IntPtr(pNative), type);
        }

        #endregion
    }

    /// <summary>
    /// Represents the combined types of two-dimensional arrays with double values.
    /// </summary>
    internal struct XLFP
    {
        #region internal static members

        /// <summary>
        /// Unlike XLtypeMulti, the row count is the first field here, at offset 0, with no pointer
        /// before it.
        /// </summary>
        public static unsafe UInt32 get_RowsCount(XLFP* pNative)
        {
            if (ADXXLLModule._Version < 12)
                return (UInt16)Marshal.ReadInt16(new IntPtr(pNative));
            else
                return (UInt32)Marshal.ReadInt32(new IntPtr(pNative));
        }

        public static unsafe UInt32 get_ColumnsCount(XLFP* pNative)
        {
            if (ADXXLLModule._Version < 12)
                return (UInt16)Marshal.ReadInt16(new IntPtr(((IntPtr)pNative).ToInt32() + 2));
            else
                return (UInt32)Marshal.ReadInt32(new IntPtr(((IntPtr)pNative).ToInt64() + 4));
        }

        /// <summary>
        /// Counts are cast before writing. In the 16-bit layout, values above 65535 keep only their
        /// low 16 bits.
        /// </summary>
        public static unsafe void set_RowsCount(XLFP* pNative, UInt32 count)
        {
            if (ADXXLLModule._Version < 12)
                Marshal.WriteInt16(new IntPtr(pNative), (Int16)count);
            else
                Marshal.WriteInt32(new IntPtr(pNative), (Int32)count);
        }

        public static unsafe void set_ColumnsCount(XLFP* pNative, UInt32 count)
        {
            if (ADXXLLModule._Version < 12)
                Marshal.WriteInt16(new IntPtr(((IntPtr)pNative).ToInt32() + 2), (Int16)count);
            else
                Marshal.WriteInt32(new IntPtr(((IntPtr)pNative).ToInt64() + 4), (Int32)count);
        }
        
        /// <summary>
        /// The doubles always start 8 bytes in, whatever the count width. In the 16-bit layout,
        /// bytes 4 to 7 after the two counts are skipped.
        /// </summary>
        public static unsafe IntPtr get_Array(XLFP* pNative)
        {
            return new IntPtr(((IntPtr)pNative).ToInt64() + 8);
        }

        /// <summary>
        /// The value is read in place at the array start plus index * 8 bytes. The index is not
        /// checked against rows * columns.
        /// </summary>
        public static unsafe double get_Value(XLFP* pNative, UInt32 index)
        {
            return *((double*)(new IntPtr(get_Array(pNative).ToInt64() + (index * Marshal.SizeOf(typeof(double))))));
        }

        public static unsafe void set_Value(XLFP* pNative, UInt32 index, double value)
        {
            *((double*)(new IntPtr(get_Array(pNative).ToInt64() + (index * Marshal.SizeOf(typeof(double)))))) = value;
        }

        #endregion
    }

    /// <summary>
    /// Custom marshaler class to marshal an ADXExcelString to an
    /// unmanaged byte or XCHAR return value.
    /// </summary>
    internal partial class ADXExcelStringReturnMarshaler : ICustomMarshaler
    {
        #region private fields

        /// <summary>
        /// ThreadStatic gives each thread its own lazily created instance, so the marshaler is
        /// never shared across threads.
        /// </summary>
        [ThreadStatic]
        static ICustomMarshaler instance;

        /// <summary>
        /// Native pointer supplied through the second constructor. Instances made by GetInstance
        /// leave it at IntPtr.Zero.
        /// </summary>
        IntPtr pExcelNative = IntPtr.Zero;

        #endregion

        #region constructor

        public ADXExcelStringReturnMarshaler()
        {

        }

        public ADXExcelStringReturnMarshaler(IntPtr pNative)
        {
            pExcelNative = pNative;
        }

        #endregion

        #region implementation of ICustomMarshaler

        /// <summary>
        /// The marshal cookie is ignored. The first call on each thread creates the instance, and
        /// later calls on that thread return the same one.
        /// </summary>
        public static ICustomMarshaler GetInstance(string marshalCookie)
        {
            if (instance == null)
            {
                instance = new ADXExcelStringReturnMarshaler();
            }
            return instance;
        }

        /// <summary>
        /// Throws on any native-to-managed marshaling, so this marshaler can only be used for
        /// return values passed to native code.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            throw new NotImplementedException(
                "This marshaler only used for managed to native return type marshaling.");
        }
        public void CleanUpManagedData(object ManagedObj)
        {

        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            
        }

        /// <summary>
        /// Returning -1 tells the runtime that this marshaler does not report a fixed native size.
        /// </summary>
        public int GetNativeDataSize()
        {
            return -1;
        }

        #endregion
    }
}
