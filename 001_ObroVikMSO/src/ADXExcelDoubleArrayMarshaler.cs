/*
 * Builds Excel XLOPER, XLOPER12 and FP array structures in unmanaged memory. The layout depends on
 * ADXXLLModule._Version: below 12.0 an operand is 16 bytes with a 16-bit type tag at byte 8,
 * otherwise it is 32 bytes with a 32-bit tag at byte 24. Each create_ helper allocates a new block
 * when given IntPtr.Zero, or else writes into the caller's block; it stamps the header and returns
 * a typed pointer. ADXExcelDoubleArrayMarshaler is a custom marshaler, picked by the cookie "1" or
 * "2", that reads and fills an FP block of doubles held in pExcelNative, indexed row by row.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
  #region XLOPER
  /// <summary>
  /// Static helpers only; the two constants are the byte sizes of one operand in the older and the
  /// version 12 layouts, and the create_ methods allocate exactly these sizes.
  /// </summary>
  internal struct XLOPER {
    public const int XLOPER_size = 16;
    public const int XLOPER12_size = 32;

    /// <summary>
    /// Reads the tag as a 16-bit value at byte 8 (the fifth UInt16) or as a 32-bit value at byte 24
    /// (the seventh UInt32), so the version must match the layout the block was built with.
    /// </summary>
    public static unsafe ADXExcelType get_Type(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0)
        return (ADXExcelType)(*((UInt16*)pNative.ToPointer() + 4));
      else
        return (ADXExcelType)(*((UInt32*)pNative.ToPointer() + 6));
    }
    /// <summary>
    /// Replaces the whole tag, unlike combine_Type, which keeps bits already set.
    /// </summary>
    public static unsafe void set_Type(IntPtr pNative, ADXExcelType type) {
      if (ADXXLLModule._Version < 12.0)
        *((ADXExcelType*)(IntPtr)((short*)pNative.ToPointer() + 4)) = type;
      else
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)type;
    }
    /// <summary>
    /// ORs flag bits into the existing tag, so the base type written earlier stays in place.
    /// </summary>
    public static unsafe void combine_Type(IntPtr pNative, ADXExcelType type) {
      if (ADXXLLModule._Version < 12.0)
        *((UInt16*)pNative.ToPointer() + 4) |= (UInt16)type;
      else
        *((UInt32*)pNative.ToPointer() + 6) |= (UInt32)type;
    }
    /// <summary>
    /// Same as the overload above for a raw 16-bit flag value, which is widened to 32 bits for the
    /// version 12 layout.
    /// </summary>
    public static unsafe void combine_Type(IntPtr pNative, UInt16 type) {
      if (ADXXLLModule._Version < 12.0)
        *((UInt16*)pNative.ToPointer() + 4) |= type;
      else
        *((UInt32*)pNative.ToPointer() + 6) |= type;
    }

    /// <summary>
    /// When pNative is nonzero, no size check is made, so the caller's block must already hold a
    /// full operand for the current version.
    /// </summary>
    public  static unsafe XLOPER* create_XLOPER(IntPtr pNative, ADXExcelType type) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((ADXExcelType*)(IntPtr)((short*)pNative.ToPointer() + 4)) = type;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)type;
      }
      return (XLOPER*)pNative.ToPointer();
    }
    /// <summary>
    /// The typed create_ helpers below all follow this allocate-or-reuse pattern and differ only in
    /// the tag they write and the pointer type they return.
    /// </summary>
    public static unsafe XLtypeNum* create_XLtypeNum(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeNum;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeNum;
      }
      return (XLtypeNum*)pNative.ToPointer();
    }
    public static unsafe XLtypeStr* create_XLtypeStr(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeStr;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeStr;
      }
      return (XLtypeStr*)pNative.ToPointer();
    }
    public static unsafe XLtypeBool* create_XLtypeBool(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeBool;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeBool;
      }
      return (XLtypeBool*)pNative.ToPointer();
    }
    public static unsafe XLtypeErr* create_XLtypeErr(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero) {
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        }
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeErr;
      } else {
        if (pNative == IntPtr.Zero) {
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        }
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeErr;
      }
      return (XLtypeErr*)pNative.ToPointer();
    }
    public static unsafe XLtypeInt* create_XLtypeInt(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeInt;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeInt;
      }
      return (XLtypeInt*)pNative.ToPointer();
    }
    public static unsafe XLtypeSRef* create_XLtypeSRef(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeSRef;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeSRef;
      }
      return (XLtypeSRef*)pNative.ToPointer();
    }
    public static unsafe XLtypeBigData* create_XLtypeBigData(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeBigData;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeBigData;
      }
      return (XLtypeBigData*)pNative.ToPointer();
    }
    public static unsafe XLtypeRef* create_XLtypeRef(IntPtr pNative) {
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER_size);
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeRef;
      } else {
        if (pNative == IntPtr.Zero)
          pNative = ADXXLLModule.AllocUnmanagedMemory(XLOPER12_size);
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeRef;
      }
      return (XLtypeRef*)pNative.ToPointer();
    }
    /// <summary>
    /// Sizes the block as a count header plus count six-byte entries in the older layout, or a
    /// four-byte header plus 16-byte entries in the newer one; for count 3 that is 20 or 52 bytes.
    /// With a zero count and no block, nothing is allocated and a null pointer is returned. An
    /// existing block is neither resized nor given a new count.
    /// </summary>
    public static unsafe XLMRef* create_XLMRef(IntPtr pNative, UInt16 count) {
      if (ADXXLLModule._Version < 12.0) {
        if ((pNative == System.IntPtr.Zero) && (count > 0)) {
          //If pNative == NULL allocate memory for new xlMRef, else - don't try to reallocate existing memory
          //Allocate memory for Count * size of SRef + count
          pNative = ADXXLLModule.AllocUnmanagedMemory((UInt32)(count * 6 + 2));
          *((UInt16*)pNative.ToPointer()) = count;//xlMRef.count
        }
      } else {
        if ((pNative == System.IntPtr.Zero) && (count > 0)) {
          pNative = ADXXLLModule.AllocUnmanagedMemory((UInt32)(count * 16 + 4));
          *((UInt16*)pNative.ToPointer()) = count;
        }
      }
      return (XLMRef*)pNative.ToPointer();
    }
    /// <summary>
    /// Allocates one header operand followed directly by rows*columns element operands; for 2 rows
    /// and 3 columns in the older layout that is 16 + 16*6 = 112 bytes.
    /// </summary>
    public static unsafe XLtypeMulti* create_XLtypeMulti(IntPtr pNative, UInt32 rows, UInt32 columns) {
      int iPointerSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.IntPtr));
      if (ADXXLLModule._Version < 12.0) {
        if (pNative == System.IntPtr.Zero) {
          pNative = ADXXLLModule.AllocUnmanagedMemory((UInt32)(XLOPER_size + XLOPER_size * (rows * columns)));
        }
        // The first pointer-sized field of the header is set to the element array just after the
        // header, so the elements live in the same block and are released with it.
        Marshal.WriteIntPtr(pNative, new System.IntPtr(pNative.ToInt32() + XLOPER_size));
        *((UInt16*)pNative.ToPointer() + 4) = (UInt16)ADXExcelType.xltypeMulti;
        *((UInt16*)(pNative.ToInt32() + iPointerSize)) = (UInt16)rows;
        *((UInt16*)(pNative.ToInt32() + iPointerSize + 2)) = (UInt16)columns;
      } else {
        if (pNative == System.IntPtr.Zero) {
          pNative = ADXXLLModule.AllocUnmanagedMemory((UInt32)(XLOPER12_size + XLOPER12_size * (rows * columns)));
        }
        Marshal.WriteIntPtr(pNative, new System.IntPtr(pNative.ToInt64() + XLOPER12_size));
        *((UInt32*)pNative.ToPointer() + 6) = (UInt32)ADXExcelType.xltypeMulti;
        *((UInt32*)(pNative.ToInt64() + iPointerSize)) = rows;
        *((UInt32*)(pNative.ToInt64() + iPointerSize + 4)) = columns;
      }
      return (XLtypeMulti*)pNative.ToPointer();
    }
    /// <summary>
    /// The size allows 16 bytes for the header and first double plus eight bytes for each further
    /// element; for 2 rows and 3 columns that is 16 + 8*5 = 56 bytes. Unlike the other helpers, the
    /// size does not depend on the version.
    /// </summary>
    public static unsafe XLFP* create_XLFP(IntPtr pNative, UInt32 rows, UInt32 columns) {
      int iPointerSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.IntPtr));
      UInt32 iSize = (UInt32)(16 + System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.Double)) * (rows * columns - 1));
      if (pNative == System.IntPtr.Zero) {
        pNative = ADXXLLModule.AllocUnmanagedMemory(iSize);
      }
      // The counts are written as two 16-bit values in the older layout and as two 32-bit values
      // in the newer one, so the array starts at a different offset in each.
      if (ADXXLLModule._Version < 12.0) {
        *((UInt16*)pNative.ToPointer()) = (UInt16)rows;
        *((UInt16*)(pNative.ToInt32() + 2)) = (UInt16)columns;
      } else {
        *((UInt32*)pNative.ToPointer()) = rows;
        *((UInt32*)(pNative.ToInt64() + 4)) = columns;
      }
      return (XLFP*)pNative.ToPointer();
    }
  }
  #endregion

  #region ADXExcelDoubleArrayMarshaler
  internal partial class ADXExcelDoubleArrayMarshaler : System.Runtime.InteropServices.ICustomMarshaler {
    /// <summary>
    /// ThreadStatic gives each thread its own lazily created instance per rank, so the instances
    /// are never shared across threads.
    /// </summary>
    [System.ThreadStatic]
    static ADXExcelDoubleArrayMarshaler instance1;
    [System.ThreadStatic]
    static ADXExcelDoubleArrayMarshaler instance2;
    /// <summary>
    /// FP block that GetElement, SetElement and AllocateFPAndCopy work on; it stays IntPtr.Zero
    /// unless the two-argument constructor supplies it.
    /// </summary>
    private IntPtr pExcelNative = IntPtr.Zero;
    private int rank = 0;

    public ADXExcelDoubleArrayMarshaler(int rank) {
      this.rank = rank;
    }
    public ADXExcelDoubleArrayMarshaler(int rank, IntPtr pExcelNative) {
      this.rank = rank;
      this.pExcelNative = pExcelNative;
    }
    #region Create Instance

    /// <summary>
    /// Returns the instance for rank 1 or rank 2; any other cookie throws ArgumentException.
    /// Instances made here have no FP block.
    /// </summary>
    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string marshalCookie) {
      if (marshalCookie == "1") {
        if (instance1 == null) {
          instance1 = new ADXExcelDoubleArrayMarshaler(1);
        }
        return instance1;
      }
      if (marshalCookie == "2") {
        if (instance2 == null) {
          instance2 = new ADXExcelDoubleArrayMarshaler(2);
        }
        return instance2;
      }
      throw new System.ArgumentException("Invalid cookie for ADXExcelDoubleArrayMarshaler");
    }
    #endregion

    #region FP Helpers
    /// <summary>
    /// Row-major lookup using the block's stored column count: with 3 columns, row 1 and column 2
    /// map to element 5. Nothing checks row or column against the counts, so the caller must keep
    /// them in range.
    /// </summary>
    public unsafe double GetElement(uint row, uint column) {
      uint cols = XLFP.get_ColumnsCount((XLFP*)pExcelNative.ToPointer());
      return XLFP.get_Value((XLFP*)pExcelNative.ToPointer(), row * cols + column);
    }
    public unsafe void SetElement(uint row, uint column, double managedObj) {
      uint cols = XLFP.get_ColumnsCount((XLFP*)pExcelNative.ToPointer());
      XLFP.set_Value((XLFP*)pExcelNative.ToPointer(), row * cols + column, managedObj);
    }
    /// <summary>
    /// Copies a rows x columns window from a row-major source whose rows are allColumns wide. With
    /// zero columns it returns the existing block unchanged, or a new 16-byte 1x1 block holding
    /// 0.0.
    /// </summary>
    private unsafe IntPtr AllocateFPAndCopy(double* pSrc, uint rows, uint columns, uint allColumns) {
      IntPtr pDestNative = this.pExcelNative;
      if (columns == 0) {
        if (pDestNative == System.IntPtr.Zero) {
          pDestNative = ADXXLLModule.AllocUnmanagedMemory(16);
          XLFP.set_RowsCount((XLFP*)pDestNative.ToPointer(), 1);
          XLFP.set_ColumnsCount((XLFP*)pDestNative.ToPointer(), 1);
          XLFP.set_Value((XLFP*)pDestNative.ToPointer(), 0, 0.0);
        }
        return pDestNative;
      }
      // The counts are written only for a new block, so a supplied pExcelNative must already have
      // counts and room matching rows and columns.
      if (pDestNative == System.IntPtr.Zero) {
        pDestNative = new System.IntPtr(XLOPER.create_XLFP(ExcelAPI.CREATE_NEW, rows, columns));
        XLFP.set_RowsCount((XLFP*)pDestNative.ToPointer(), rows);
        XLFP.set_ColumnsCount((XLFP*)pDestNative.ToPointer(), columns);
      }
      uint count = rows * columns;
      // When the window spans full source rows, the source is contiguous and is copied in one
      // pass.
      if (columns == allColumns)
        CopyDoubles(pSrc, (double*)XLFP.get_Array((XLFP*)pDestNative.ToPointer()).ToPointer(), (int)count);
      else {
        // Otherwise each row is read with a stride of allColumns; for a 4-wide source and a 2x2
        // window, element (1,1) reads pSrc[5] and writes destination index 3.
        for (uint i = 0; i < rows; i++) {
          for (uint j = 0; j < columns; j++)
            XLFP.set_Value((XLFP*)pDestNative.ToPointer(), i * columns + j, *(pSrc + (i * allColumns + j)));
        }
      }
      return pDestNative;
    }
    /// <summary>
    /// Plain element-by-element copy of count doubles; the two ranges are assumed not to overlap.
    /// </summary>
    private unsafe void CopyDoubles(double* pSrc, double* pDest, int count) {
      for (int i = 0; i < count; i++)
        *(pDest + i) = *(pSrc + i);
    }

    #endregion

    #region ICustomMarshaler Members
    /// <summary>
    /// Both cleanup callbacks are empty, so this marshaler never frees managed or native data.
    /// </summary>
    public void CleanUpManagedData(object ManagedObj) {
    }
    public void CleanUpNativeData(IntPtr pNativeData) {
    }
    /// <summary>
    /// Returning -1 tells the runtime that the native data has no fixed size.
    /// </summary>
    public int GetNativeDataSize() {
      return -1;
    }
    #endregion

  }

  #endregion
}
