/*
 * Converts between managed values and Excel's native XLOPER/XLOPER12 cells for custom interop
 * marshaling. The array marshaler writes a one- or two-dimensional object array into a multi-cell
 * block in three passes. The first pass creates each cell, writes scalars and tallies the space
 * that strings, byte arrays and references need; later passes fill that space from shared
 * unmanaged buffers. Nested arrays recurse through child marshaler instances. Reading goes through
 * ADXExcelObjectMarshaler and reshapes the result to the requested rank. The decimal and DateTime
 * marshalers only read a native double and convert it, and every GetInstance hands out per-thread
 * cached instances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;

namespace ObroVik.MSO
{
	#region ADXExcelMarshaler classes

	// xlOper can handle any value.
	// Can take (recursive) arrays.
	internal class ADXExcelObjectArrayMarshaler : ICustomMarshaler, IDisposable
	{
        /// <summary>
        /// Selects the managed shape: 1 means object[] and 2 means object[,]; any other value makes
        /// both marshal methods throw InvalidOperationException.
        /// </summary>
        private int rank;
        /// <summary>
        /// When true, MarshalManagedToNative returns an unmanaged array of pointers to the cells
        /// instead of the block, and it rethrows failures instead of returning an error cell.
        /// </summary>
        private bool isExcel4v = false;

		/// <summary>
		/// ThreadStatic gives each thread its own cached instance per cookie, so nestedInstances
		/// and the clearing step in one instance are used by one thread only.
		/// </summary>
		[ThreadStatic]
		private static ADXExcelObjectArrayMarshaler instance1;

		[ThreadStatic]
		private static ADXExcelObjectArrayMarshaler instance2;

        private bool disposed;

		/// <summary>
		/// Leaves rank at 0, which both marshal methods reject with InvalidOperationException.
		/// </summary>
		public ADXExcelObjectArrayMarshaler()
		{

		}

		public ADXExcelObjectArrayMarshaler(int rank)
		{
			this.rank = rank;
		}

		/// <summary>
		/// The cookie argument is ignored; turning clearing off keeps a nested call from running
		/// FreeUnmanagedMemory in the middle of the outer call.
		/// </summary>
		public ADXExcelObjectArrayMarshaler(int rank, string cookie)
		{
			this.rank = rank;
		    performClearMemory = false;
		}

	    public ADXExcelObjectArrayMarshaler(int rank, bool isExcel4v, bool performClearMemory)
	    {
	        this.rank = rank;
	        this.isExcel4v = isExcel4v;
	        this.performClearMemory = performClearMemory;
	    }

        /// <summary>
        /// Targets an existing multi block: sizes are read from that block, and strings, references
        /// and nested arrays are written straight into its cells through other marshalers instead
        /// of through the shared buffers.
        /// </summary>
        public ADXExcelObjectArrayMarshaler(int rank, IntPtr pExcelNative)
		{
			this.rank = rank;
		    performClearMemory = false;
            this.pExcelNative = pExcelNative;
		}

		/// <summary>
		/// Cookie "1" yields a rank-1 marshaler and "2" a rank-2 one; any other cookie throws
		/// ArgumentException. Instances made here clear memory at each call and build a fresh
		/// block.
		/// </summary>
		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			if (marshalCookie == "1")
			{
				if (instance1 == null)
				{
					instance1 = new ADXExcelObjectArrayMarshaler(1);
				}       
			
				return instance1;
			}
			if (marshalCookie == "2")
			{
				if (instance2 == null)
				{
					instance2 = new ADXExcelObjectArrayMarshaler(2);
				}       
			
				return instance2;
			}

			throw new System.ArgumentException("Invalid cookie for ADXExcelObjectArrayMarshaler");
		}

        /// <summary>
        /// When this equals IntPtr.Zero, a new multi block is created and cell addresses are
        /// computed by offset; any other value is treated as an existing block and accessed through
        /// XLtypeMulti.
        /// </summary>
        private IntPtr pExcelNative = ExcelAPI.CREATE_NEW;
        /// <summary>
        /// When true, each MarshalManagedToNative call starts by calling
        /// ADXXLLModule.FreeUnmanagedMemory before making new allocations.
        /// </summary>
        private bool performClearMemory = true;
        /// <summary>
        /// Holds the child marshalers built for nested arrays on a fresh block; they are disposed
        /// and dropped at the start of the next call on this instance.
        /// </summary>
        private List<ADXExcelObjectArrayMarshaler> nestedInstances = new List<ADXExcelObjectArrayMarshaler>();

        /// <summary>
        /// The first loop types every cell and writes numbers, errors, booleans and nested arrays,
        /// while only sizing strings, byte arrays and references. The second and third passes
        /// allocate one buffer each and fill those cells. On success the block is flagged
        /// xlBitDLLFree, or, in the Excel4v form, a pointer array is returned.
        /// </summary>
        public unsafe IntPtr MarshalManagedToNative(object ManagedObj)
		{
            UInt32 rows = 0, columns = 0, columnsCount = 0;
            Exception error = null;
            IntPtr pRange = IntPtr.Zero;

            if (performClearMemory)
                ADXXLLModule.FreeUnmanagedMemory();

            try
			{
                // Children from the previous call are released here, before new children may be
                // added by this call.
                if (nestedInstances.Count > 0)
                {
                    foreach (ADXExcelObjectArrayMarshaler im in nestedInstances)
                        im.Dispose();
                    nestedInstances.Clear();
                }

                if (rank == 1)
                {
                    // Output is clipped to the sheet limits of 16384 columns and 1048576 rows.
                    // columnsCount keeps the width used to map flat indices back to the managed
                    // array.
                    object[] values = (object[])ManagedObj;
                    rows = 1;
                    columnsCount = (UInt32)values.Length;
                    columns = (UInt32)Math.Min(values.Length, 16384);
                }
                else if (rank == 2)
                {
                    // Rows are clipped to the sheet height, so a 2000000-row array yields 1048576
                    // rows.
                    object[,] values = (object[,])ManagedObj;
                    rows = (UInt32)Math.Min(values.GetLength(0), 1048576);
                    columnsCount = (UInt32)Math.Min(values.GetLength(1), 16384);
                    columns = (UInt32)Math.Min(values.GetLength(1), 16384);
                }
                else
                    throw new InvalidOperationException("Broken ADXExcelObjectArrayMarshaler rank");
                
                // bigDataSize totals the bytes of the shared string and byte buffer; refCount
                // counts reference cells and refCountMaxSize counts all their rectangles, for the
                // third pass.
                long bigDataSize = 0;
                int refCount = 0, refCountMaxSize = 0;                
                pRange = pExcelNative;
                if (pRange == IntPtr.Zero)
                    pRange = (IntPtr)XLOPER.create_XLtypeMulti(ExcelAPI.CREATE_NEW, rows, columns);
                else
                {
                    // For an existing block, its own dimensions replace those of the managed
                    // array, and columnsCount follows them so indexing uses the block's width.
                    rows = XLtypeMulti.get_RowsCount((XLtypeMulti*)pRange);
                    columns = XLtypeMulti.get_ColumnsCount((XLtypeMulti*)pRange);
                    columnsCount = columns;
                }

                // In a flat rank-2 index i, row = i / columnsCount and column = i % columnsCount;
                // with 3 columns, i = 7 is row 2, column 1. When the output is clipped to 16384
                // columns, the loop divides by the clipped width.
                for (UInt32 i = 0; i < rows*columns; ++i)
				{
					object ValueObj;
					
					if (rank == 1)
						ValueObj = ((object[])ManagedObj)[i];
                    else
					{
						UInt32 row = i / columnsCount;
						UInt32 column = i % columnsCount;

						ValueObj = ((object[,])ManagedObj)[row, column];
                    }

					IntPtr pXLOPER;
                    // On a fresh block the cells follow the header at whole cell-size steps, so
                    // cell i sits (i+1) cell sizes past pRange; before version 12 the smaller
                    // XLOPER size is used.
                    if (pExcelNative == IntPtr.Zero)
                    {
                        if (ADXXLLModule._Version < 12)
                            pXLOPER = (IntPtr)(pRange.ToInt32() + (i + 1) * XLOPER.XLOPER_size);
                        else
                            pXLOPER = (IntPtr)(pRange.ToInt64() + (i + 1) * XLOPER.XLOPER12_size);
                    }
                    else
                        pXLOPER = (IntPtr)XLtypeMulti.get_XLOPER((XLtypeMulti*)pRange, i);

					// The first matching type wins; values of any type not listed below become
					// #VALUE! errors.
					if (ValueObj is double)
					{
						// Doubles are put into xlOpers as xlNums. 
						XLOPER.create_XLtypeNum(pXLOPER);
                        XLtypeNum.set_Value((XLtypeNum*)pXLOPER, (double)ValueObj);
					}
					else if (ValueObj is string)
					{
						// Strings are put into xlOpers as xlStr. These point to an unmanaged string. 
						// The string is allocated and freed in the managed code.
						string myString = (string)ValueObj;
                        XLOPER.create_XLtypeStr(pXLOPER);
                        // On a fresh block, strings are only sized here and written in the second
                        // pass, into one shared buffer. Before version 12, each non-empty string
                        // reserves 256 bytes: a count byte plus up to 255 characters. From 12 on,
                        // it takes two bytes per character, capped at 32767 characters, plus a two-byte
                        // count; "abc" needs 8.
                        if (pExcelNative == IntPtr.Zero)
                        {
                            if (ADXXLLModule._Version < 12)
                                bigDataSize += (myString.Length > 0) ? 256 : (long)0;
                            else
                                bigDataSize += (Math.Min(myString.Length, 32767)*2 + 2);
                        }
                        else
                        {
                            // On an existing block the string is written at once through
                            // ADXExcelStringReturnMarshaler, at the cell's current string pointer.
                            ADXExcelStringReturnMarshaler srm = new ADXExcelStringReturnMarshaler((IntPtr)XLtypeStr.get_Value((XLtypeStr*)pXLOPER));
                            srm.MarshalManagedToNative(myString); 
                        }

					}
					else if (ValueObj is DateTime)
					{
						XLOPER.create_XLtypeNum(pXLOPER);
                        // ToOADate gives days as a double, with the time of day as the fraction,
                        // so noon adds 0.5.
                        XLtypeNum.set_Value((XLtypeNum*)pXLOPER, ((DateTime)(ValueObj)).ToOADate());
					}
					else if (ValueObj is ADXExcelError)
					{
						XLOPER.create_XLtypeErr(pXLOPER);
                        XLtypeErr.set_Value((XLtypeErr*)pXLOPER, (ADXExcelError)ValueObj);
					}					
					else if (ValueObj is ADXExcelAsyncCallObject)
					{
						// An async call object becomes a BigData cell whose buffer is the object's
						// handle and whose count is 0; the second pass skips such cells so the
						// handle is kept.
						ADXExcelAsyncCallObject asyncCall = (ADXExcelAsyncCallObject)ValueObj;
						
						XLOPER.create_XLtypeBigData(pXLOPER);
                        XLtypeBigData.set_Buffer((XLtypeBigData*)pXLOPER, asyncCall.Handle); 
                        XLtypeBigData.set_Count((XLtypeBigData*)pXLOPER, 0); 
					}
                    else if (ValueObj is Boolean)
                    {
                        XLOPER.create_XLtypeBool(pXLOPER);
                        // Booleans are written as 1 for true and 0 for false.
                        XLtypeBool.set_Value((XLtypeBool*)pXLOPER, (bool)ValueObj ? 1 : 0);
                    }
                    else if (ValueObj is UInt16)
                    {
                        XLOPER.create_XLtypeNum(pXLOPER);
                        XLtypeNum.set_Value((XLtypeNum*)pXLOPER, (UInt16)ValueObj);
                    }
                    else if (ValueObj is Int32)
                    {
                        XLOPER.create_XLtypeNum(pXLOPER);
                        XLtypeNum.set_Value((XLtypeNum*)pXLOPER, (Int32)ValueObj);
                    }
                    else if (ValueObj is Decimal)
                    {
                        XLOPER.create_XLtypeNum(pXLOPER);
                        XLtypeNum.set_Value((XLtypeNum*)pXLOPER, (Double)((Decimal)ValueObj));
                    }
                    else if (ValueObj is ADXExcelRef)
                    {
                        // On a fresh block a reference cell is only typed here; its sheet and
                        // rectangles are written in the third pass.
                        if (pExcelNative == IntPtr.Zero)
                        {
                            XLOPER.create_XLtypeRef(pXLOPER);
                            ++refCount;
                            refCountMaxSize += ((ADXExcelRef)ValueObj).References.Count;
                        }
                        else
                        {
                            // On an existing block the reference is written directly into this
                            // cell by ADXExcelObjectMarshaler.
                            ADXExcelObjectMarshaler em = new ADXExcelObjectMarshaler(pXLOPER);
                            em.MarshalManagedToNative(ValueObj);
                        }
                    }
                    else if (ValueObj is object[])
                    {
                        if (pExcelNative == IntPtr.Zero)
                        {
                            // The child builds its own fresh block; this cell then becomes a multi
                            // of the same shape that points at the child's cell array. Keeping the
                            // child in nestedInstances ties its disposal to this instance's next
                            // call.
                            ADXExcelObjectArrayMarshaler em = new ADXExcelObjectArrayMarshaler(1, "");
                            lock (nestedInstances)
                                nestedInstances.Add(em);
                            IntPtr pXLOPERVal = em.MarshalManagedToNative(ValueObj);
                            XLOPER.create_XLtypeMulti(pXLOPER, XLtypeMulti.get_RowsCount((XLtypeMulti*)pXLOPERVal), XLtypeMulti.get_ColumnsCount((XLtypeMulti*)pXLOPERVal));
                            XLtypeMulti.set_array((XLtypeMulti*)pXLOPER, XLtypeMulti.get_array((XLtypeMulti*)pXLOPERVal));
                        }
                        else
                        {
                            // On an existing block, the child marshaler writes into the nested
                            // multi that this cell already holds.
                            ADXExcelObjectArrayMarshaler em = new ADXExcelObjectArrayMarshaler(1, pXLOPER);
                            em.MarshalManagedToNative(ValueObj);
                        }
                    }
                    else if (ValueObj is object[,])
                    {
                        if (pExcelNative == IntPtr.Zero)
                        {
                            ADXExcelObjectArrayMarshaler em = new ADXExcelObjectArrayMarshaler(2, "");
                            lock (nestedInstances)
                                nestedInstances.Add(em);
                            IntPtr pXLOPERVal = em.MarshalManagedToNative(ValueObj);
                            XLOPER.create_XLtypeMulti(pXLOPER, XLtypeMulti.get_RowsCount((XLtypeMulti*)pXLOPERVal), XLtypeMulti.get_ColumnsCount((XLtypeMulti*)pXLOPERVal));
                            XLtypeMulti.set_array((XLtypeMulti*)pXLOPER, XLtypeMulti.get_array((XLtypeMulti*)pXLOPERVal));
                        }
                        else
                        {
                            ADXExcelObjectArrayMarshaler em = new ADXExcelObjectArrayMarshaler(2, pXLOPER);
                            em.MarshalManagedToNative(ValueObj);
                        }
                    }
                    else if (ValueObj is Missing)
                        XLOPER.set_Type(pXLOPER, ADXExcelType.xlTypeMissing);
                    else if(ValueObj == null)
                        XLOPER.set_Type(pXLOPER, ADXExcelType.xlTypeEmpty);
                    else if (ValueObj is byte[])
                    {
                        // The byte array is only sized here; its bytes are copied into the shared
                        // buffer in the second pass.
                        XLOPER.create_XLtypeBigData(pXLOPER);
                        bigDataSize += ((byte[])ValueObj).Length;
                    }
                    else
                    {
                        XLOPER.create_XLtypeErr(pXLOPER);
                        XLtypeErr.set_Value((XLtypeErr*)pXLOPER, ADXExcelError.xlErrorValue);
                    }
				}

                if (bigDataSize > 0)
                {
                    // One allocation holds all strings and byte arrays back to back; xls is a
                    // cursor that each cell advances by exactly what the first pass reserved or
                    // less.
                    Byte* xls = (Byte*)ADXXLLModule.AllocUnmanagedMemory((System.UInt64)bigDataSize);
                    for (UInt32 i = 0; i < rows * columns; ++i)
                    {
                        IntPtr pXLOPER = (IntPtr)XLtypeMulti.get_XLOPER((XLtypeMulti*)pRange, i); 
                        ADXExcelType xt = XLOPER.get_Type(pXLOPER);
                        if (xt == ADXExcelType.xlTypeString)
                        {
                            String value; 
                            if (rank == 1)
                                value = (string)((object[])ManagedObj)[i];
                            else
                            {
                                UInt32 row = i / columnsCount;
                                UInt32 column = i % columnsCount;
                                value = (string)((object[,])ManagedObj)[row, column];
                            }
                            // The cell's string pointer is set to the cursor before the length
                            // prefix and characters are written there.
                            XLtypeStr.set_Value((XLtypeStr*)pXLOPER, (UInt16*)xls); 
                            if (ADXXLLModule._Version < 12)
                            {
                                // Before version 12 the string is a count byte followed by ANSI
                                // bytes from Encoding.Default, capped at 255 characters; for "abc"
                                // the count byte is 3 and the cursor moves 4.
                                Int32 count = Math.Min(value.Length, 255); 
                                fixed(Char *ns = value)
                                {
                                    Byte* buff = xls + 1;
                                    Int32 c = Encoding.Default.GetBytes(ns, count, buff, 255);
                                    *xls = (Byte)c; 
                                    xls += c + 1; 
                                }
                            }
                            else
                            {
                                // From version 12 on, a 16-bit character count precedes UTF-16
                                // text; for "abc" the count is 3, 6 bytes follow, and the cursor
                                // moves 8, the same amount the first pass reserved.
                                Int32 count = Math.Min(value.Length, 32767);
                                Int32 byteCount = count*2; 
                                fixed(Char *ns = value)
                                {
                                    *(UInt16*)xls = (UInt16)count; 
                                    Byte* buff = xls + 2;
                                    Int32 c = Encoding.Unicode.GetBytes(ns, count, buff, byteCount);
                                    xls += c + 2; 
                                }
                            }
                        }
                        else if (xt == ADXExcelType.xlTypeBigData
                            && !(rank == 1 && ((object[])ManagedObj)[i] is ADXExcelAsyncCallObject)
                            && !(rank == 2 && ((object[,])ManagedObj)[i / columnsCount, i % columnsCount] is ADXExcelAsyncCallObject))
                        {
                            // Byte-array cells, but not async call cells, get the cursor as buffer
                            // and the array length as count, then the bytes are copied and the
                            // cursor advances by that length.
                            Byte[] bytes; 
                            if (rank == 1)
                                bytes = (Byte[])((object[])ManagedObj)[i];
                            else
                            {
                                UInt32 row = i / columnsCount;
                                UInt32 column = i % columnsCount;
                                bytes = (Byte[])((object[,])ManagedObj)[row, column];
                            }
                            XLtypeBigData.set_Buffer((XLtypeBigData*)pXLOPER, (IntPtr)xls);
                            XLtypeBigData.set_Count((XLtypeBigData*)pXLOPER, bytes.Length);
                            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, (IntPtr)xls, bytes.Length); 
                            xls += bytes.Length; 
                        }
                    }
                }

                // The third pass lays out each reference as a count followed by rectangles, in one
                // allocation shared by all reference cells.
                if (refCount > 0)
                {
                    Int64 pRefSize; 
                    // Each reference reserves a count plus one entry per rectangle: 2 and 6 bytes
                    // before version 12, 4 and 16 bytes after. Two references with 1 and 3
                    // rectangles need 2*4 + 4*16 = 72 bytes in the newer form.
                    if (ADXXLLModule._Version < 12)
                        pRefSize = refCount * 2 + refCountMaxSize * 6;
                    else
                        pRefSize = refCount * 4 + refCountMaxSize * 16;
                    IntPtr pRefAddress = ADXXLLModule.AllocUnmanagedMemory((UInt64)pRefSize);
                    Int32 itRef = 0;
                    Int32 refSize; 
                    IntPtr ptr = pRefAddress;
                    List<ADXExcelRef> lxr;
                    XlRectangle rec = new XlRectangle();

                    // The scan ends early once all refCount reference cells are filled.
                    for (UInt32 i = 0; i < rows * columns && itRef < refCount; ++i)
                    {
                        IntPtr pXLOPER = (IntPtr)XLtypeMulti.get_XLOPER((XLtypeMulti*)pRange, i); 
                        if (XLOPER.get_Type(pXLOPER) == ADXExcelType.xlTypeReference)
                        {
                            ADXExcelRef objval;
                            if (rank == 1)
                                objval = (ADXExcelRef)((object[])ManagedObj)[i];
                            else
                            {
                                UInt32 row = i / columnsCount;
                                UInt32 column = i % columnsCount;
                                objval = (ADXExcelRef)((object[,])ManagedObj)[row, column];
                            }

                            lxr = objval.References;
                            if (ADXXLLModule._Version < 12)
                                refSize = Marshal.SizeOf(typeof(UInt16)) + lxr.Count * 6;
                            else
                                refSize = Marshal.SizeOf(typeof(UInt32)) + lxr.Count * 16;
                            // The cell gets the sheet id and a pointer to its slot; the slot gets
                            // the rectangle count, then each rectangle copied from the managed
                            // reference list.
                            XLtypeRef.set_Sheet((XLtypeRef*)pXLOPER, objval._SheetId);
                            XLtypeRef.set_Array((XLtypeRef*)pXLOPER, ptr);
                            XLMRef.set_Count((XLMRef*)ptr, (UInt16)lxr.Count);
                            for (Int32 ixr = 0; ixr < lxr.Count; ++ixr)
                            {
                                rec.RowFirst = lxr[ixr].RowFirst;
                                rec.RowLast = lxr[ixr].RowLast;
                                rec.ColumnFirst = lxr[ixr].ColumnFirst;
                                rec.ColumnLast = lxr[ixr].ColumnLast;
                                XLMRef.set_Rectangle((XLMRef*)ptr, ixr, rec); 
                            }
                            // Moves to the next reference's slot, using the same per-reference
                            // size that pRefSize reserved.
                            ptr = IntPtr.Add(ptr, refSize); 
                            ++itRef;
                        }
                    }
                }
			}
            catch (Exception exc)
            {
                // Outside the Excel4v form, any failure is turned into a #NULL! error result
                // further down, so no exception escapes back to the native caller.
                error = new Exception(exc.Message, exc);
            }

            // Outside the Excel4v form, the result is flagged xlBitDLLFree, the Excel C API bit
            // asking Excel to call the DLL's free callback. On failure, a new single #NULL! cell
            // is returned instead of the block.
            if (!isExcel4v)
            {
                if (error != null)
                {
                    XLtypeErr* xe = XLOPER.create_XLtypeErr(ExcelAPI.CREATE_NEW);
                    XLtypeErr.set_Value(xe, ADXExcelError.xlErrorNull);
                    XLtypeErr.combine_Type(xe, ADXXLLModule.xlBitDLLFree);
                    return (IntPtr)xe; 
                }
                else
                {
                    XLOPER.combine_Type(pRange, ADXXLLModule.xlBitDLLFree);
                    return pRange; 
                }
            }
            else
            {
                // In the Excel4v form failures are rethrown to the caller.
                if (error != null)
                    throw error;
                Int32 ptrSize = Marshal.SizeOf(typeof(IntPtr));
                // Allocates one pointer per column, each pointing at cell i of the block; with 3
                // columns they point at cells 0, 1 and 2, one, two and three cell sizes past
                // pRange.
                IntPtr pxlOpers = ADXXLLModule.AllocUnmanagedMemory((UInt64)columns * (UInt64)ptrSize);
                if (ADXXLLModule._Version < 12)
                {
                    for (Int32 i = 0; i < (Int64)columns; ++i)
                    {
                        Marshal.WriteIntPtr((IntPtr)(pxlOpers.ToInt32() + ptrSize * i), (IntPtr)(pRange.ToInt32() + (i + 1) * XLOPER.XLOPER_size));
                    }
                }
                else
                {
                    for (Int32 i = 0; i < (Int64)columns; ++i)
                    {
                        Marshal.WriteIntPtr((IntPtr)(pxlOpers.ToInt64() + ptrSize * i), (IntPtr)(pRange.ToInt64() + (i + 1) * XLOPER.XLOPER12_size));
                    }
                }
                return pxlOpers; 
            }
		}

		/// <summary>
		/// Reads the native value with the shared ADXExcelObjectMarshaler, then reshapes it to this
		/// marshaler's rank.
		/// </summary>
		public object MarshalNativeToManaged(IntPtr pNativeData)
		{			
			ADXExcelObjectMarshaler m = (ADXExcelObjectMarshaler)ADXExcelObjectMarshaler.GetInstance("");
			object obj = m.MarshalNativeToManaged(pNativeData);

		    switch (rank)
		    {
		        case 1:
		            // A null or non-array value becomes a one-element array. For an array, a
		            // second dimension of 1 gives the first column, so 3x1 yields 3 items;
		            // otherwise the first row is taken, so 2x4 yields its first row's 4 items.
		            if (obj == null || !(obj is object[,]))
		                return new object[] {obj};
		            int width = ((object[,]) obj).GetLength(0);
		            int height = ((object[,]) obj).GetLength(1);
		            object[] values;
		            if (height == 1)
		            {
		                values = new object[width];
		                for (int i = 0; i < width; ++i)
		                    values[i] = ((object[,]) obj)[i, 0];
		            }
		            else
		            {
		                values = new object[height];
		                for (int i = 0; i < height; ++i)
		                    values[i] = ((object[,]) obj)[0, i];
		            }
		            return values;
		        case 2:
		            // A null or non-array value is wrapped in a 1x1 array; a 2-D array is returned
		            // as is.
		            if (obj == null || !(obj is object[,]))
		                return new object[,] {{obj}};
		            return obj;
		        default:
		            throw new InvalidOperationException("Broken ADXExcelObjectArrayMarshaler rank");
		    }
		}

		/// <summary>
		/// Nothing is freed here; unmanaged memory from a call is released by FreeUnmanagedMemory
		/// at the start of a later call.
		/// </summary>
		public void CleanUpManagedData(object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}

		#region IDisposable Members 

		/// <summary>
		/// Disposing only sets the disposed flag; it releases no unmanaged memory and no nested
		/// marshalers.
		/// </summary>
		public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }

	    protected virtual void Dispose(bool disposing)
	    {
	        if (!this.disposed)
	        {
	            disposed = true;
	        }
	    }

	    ~ADXExcelObjectArrayMarshaler()
	    {
	        Dispose(false);
	    }
        #endregion

    }

	/// <summary>
	/// Converts a native double argument to a managed decimal; it is used only in the
	/// native-to-managed direction.
	/// </summary>
	internal class ADXExcelDecimalParameterMarshaler : ICustomMarshaler
	{
		[ThreadStatic]
		private static ICustomMarshaler instance;

		public ADXExcelDecimalParameterMarshaler()
		{

		}

		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			if (instance == null)
			{
				instance = new ADXExcelDecimalParameterMarshaler();
			}       
			
			return instance;
		}

		public IntPtr MarshalManagedToNative(object ManagedObj)
		{
			throw new NotImplementedException("This marshaler only used for native to managed parameter marshaling.");
		}

		/// <summary>
		/// Reads a double at the pointer and converts it to decimal. Values outside decimal's
		/// range, such as 1e30, or NaN make the conversion throw, and null is returned instead.
		/// </summary>
		public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
		{
            Decimal d;

			try
			{
				Double n = *((Double*)(pNativeData));
				d = (Decimal)n;
			}
			catch
			{
				// Do anything to prevent crash.
                return null; 
			}

			return d;
		}

		public void CleanUpManagedData(object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}
	}

	/// <summary>
	/// Converts a native double argument, an OLE Automation date, to a managed DateTime; it is used
	/// only in the native-to-managed direction.
	/// </summary>
	internal class ADXExcelDateTimeParameterMarshaler : ICustomMarshaler
	{
		[ThreadStatic]
		private static ICustomMarshaler instance;

		public ADXExcelDateTimeParameterMarshaler()
		{

		}

		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			if (instance == null)
			{
				instance = new ADXExcelDateTimeParameterMarshaler();
			}       
			
			return instance;
		}

		public IntPtr MarshalManagedToNative(object ManagedObj)
		{
			throw new NotImplementedException("This marshaler only used for native to managed parameter marshaling.");
		}

		/// <summary>
		/// FromOADate turns the whole part into days and the fraction into time, so 0.5 is noon of
		/// the OLE base day. Values it rejects make it return default(DateTime) instead.
		/// </summary>
		public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
		{
			DateTime dt;

			try
			{
				Double d = *((Double*)(pNativeData));
				dt = DateTime.FromOADate(d);
			}
			catch
			{
				// Do anything to prevent crash.
                return default(DateTime);
			}

			return dt;
		}

		public void CleanUpManagedData(object ManagedObj)
		{
		}

		public void CleanUpNativeData(IntPtr pNativeData)
		{
		}

		public int GetNativeDataSize()
		{
			return -1;
		}
	}

	#endregion
}
