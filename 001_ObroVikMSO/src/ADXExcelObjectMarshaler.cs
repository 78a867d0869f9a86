using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.MSO
{
	/// <summary>
	/// Marshals one Excel value (XLOPER/XLOPER12) to a .NET value and back: numbers, strings,
	/// booleans, errors, integers, arrays, references, binary data, missing and empty values.
	/// </summary>
	internal class ADXExcelObjectMarshaler : ICustomMarshaler
	{
		[ThreadStatic]
		private static ADXExcelObjectMarshaler instance;

		/// <summary>
		/// A value of Excel's that is read and written in place; zero for a marshaler that
		/// allocates what it writes.
		/// </summary>
		private IntPtr pExcelNative = IntPtr.Zero;

		public ADXExcelObjectMarshaler()
		{
		}

		public ADXExcelObjectMarshaler(IntPtr pNative)
		{
			this.pExcelNative = pNative;
		}

		public static ICustomMarshaler GetInstance(string marshalCookie)
		{
			if (instance == null)
				instance = new ADXExcelObjectMarshaler();
			return instance;
		}

		public object MarshalNativeToManaged(IntPtr pNativeData)
		{
			return ToManaged(pNativeData);
		}

		/// <summary>
		/// Without a value in place, the value is built in new memory and the memory of the
		/// thread's previous call is released first.
		/// </summary>
		public IntPtr MarshalManagedToNative(object ManagedObj)
		{
			if (pExcelNative == IntPtr.Zero)
				return Build(ManagedObj, true);
			Write(pExcelNative, ManagedObj);
			return pExcelNative;
		}

		public unsafe object GetElement(uint row, uint column)
		{
			return ToManaged((IntPtr)XLtypeMulti.get_XLOPER((XLtypeMulti*)pExcelNative, row, column));
		}

		public unsafe void SetElement(uint row, uint column, object value)
		{
			Write((IntPtr)XLtypeMulti.get_XLOPER((XLtypeMulti*)pExcelNative, row, column), value);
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

		/// <summary>
		/// The value is built as the one cell of a new array, which lays out every kind of value.
		/// </summary>
		private static IntPtr Build(object value, bool clearMemory)
		{
			IntPtr cells = new ADXExcelObjectArrayMarshaler(1, true, clearMemory).MarshalManagedToNative(new object[] { value });
			return Marshal.ReadIntPtr(cells);
		}

		/// <summary>
		/// A string into a string and an array into an array are written into Excel's memory; any
		/// other value replaces the one in place.
		/// </summary>
		private static unsafe void Write(IntPtr pNative, object value)
		{
			ADXExcelType type = TypeOf(pNative);
			if (type == ADXExcelType.xltypeStr && value is string)
				new ADXExcelStringReturnMarshaler((IntPtr)XLtypeStr.get_Value((XLtypeStr*)pNative)).MarshalManagedToNative(value);
			else if (type == ADXExcelType.xltypeMulti && (value is object[] || value is object[,]))
				new ADXExcelObjectArrayMarshaler(value is object[] ? 1 : 2, pNative).MarshalManagedToNative(value);
			else
			{
				byte* src = (byte*)Build(value, false);
				int size = ADXXLLModule._Version < 12 ? XLOPER.XLOPER_size : XLOPER.XLOPER12_size;
				for (int i = 0; i < size; i++)
					((byte*)pNative)[i] = src[i];
			}
		}

		/// <summary>
		/// The type without the bits that tell who frees the value's memory.
		/// </summary>
		private static ADXExcelType TypeOf(IntPtr pNative)
		{
			return (ADXExcelType)((int)XLOPER.get_Type(pNative) & ~(0x1000 | ADXXLLModule.xlBitDLLFree));
		}

		private static unsafe object ToManaged(IntPtr pNative)
		{
			switch (TypeOf(pNative))
			{
				case ADXExcelType.xltypeNum:
					return XLtypeNum.get_Value((XLtypeNum*)pNative);
				case ADXExcelType.xltypeStr:
					return ToString(XLtypeStr.get_Value((XLtypeStr*)pNative));
				case ADXExcelType.xltypeBool:
					return XLtypeBool.get_Value((XLtypeBool*)pNative) != 0;
				case ADXExcelType.xltypeErr:
					return XLtypeErr.get_Value((XLtypeErr*)pNative);
				case ADXExcelType.xltypeInt:
					return XLtypeInt.get_Value((XLtypeInt*)pNative);
				case ADXExcelType.xlTypeMissing:
					return Missing.Value;
				case ADXExcelType.xltypeMulti:
				{
					XLtypeMulti* multi = (XLtypeMulti*)pNative;
					uint rows = XLtypeMulti.get_RowsCount(multi);
					uint columns = XLtypeMulti.get_ColumnsCount(multi);
					object[,] values = new object[rows, columns];
					for (uint row = 0; row < rows; row++)
						for (uint column = 0; column < columns; column++)
							values[row, column] = ToManaged((IntPtr)XLtypeMulti.get_XLOPER(multi, row, column));
					return values;
				}
				case ADXExcelType.xltypeRef:
				{
					// xlSheetId answers with a sheet and no rectangles.
					XLMRef* mref = (XLMRef*)XLtypeRef.get_Array((XLtypeRef*)pNative);
					int count = mref == null ? 0 : XLMRef.get_Count(mref);
					XlRectangle first = count > 0 ? XLMRef.get_Rectangle(mref, 0) : new XlRectangle();
					ADXExcelRef range = new ADXExcelRef(first.RowFirst, first.RowLast, first.ColumnFirst, first.ColumnLast, XLtypeRef.get_Sheet((XLtypeRef*)pNative));
					for (int i = 1; i < count; i++)
					{
						XlRectangle next = XLMRef.get_Rectangle(mref, i);
						range.AddReference(next.RowFirst, next.RowLast, next.ColumnFirst, next.ColumnLast);
					}
					return range;
				}
				case ADXExcelType.xltypeSRef:
				{
					// A reference without a sheet lies on the sheet of the calling cell.
					XlRectangle rect = XLtypeSRef.get_Value((XLtypeSRef*)pNative);
					ADXExcelRef range = new ADXExcelRef(rect.RowFirst, rect.RowLast, rect.ColumnFirst, rect.ColumnLast, 0UL);
					range._SheetId = range.GetCallerSheetID();
					return range;
				}
				case ADXExcelType.xltypeBigData:
				{
					// An asynchronous call's handle comes as binary data of no length.
					IntPtr buffer = XLtypeBigData.get_Buffer((XLtypeBigData*)pNative);
					int count = XLtypeBigData.get_Count((XLtypeBigData*)pNative);
					if (count == 0 && buffer != IntPtr.Zero)
						return new ADXExcelAsyncCallObject(buffer);
					byte[] data = new byte[count];
					if (count > 0)
						Marshal.Copy(buffer, data, 0, count);
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Before version 12 a string is a length byte and text in the default code page; from 12
		/// on, a 16-bit length and UTF-16 text.
		/// </summary>
		private static unsafe string ToString(ushort* text)
		{
			if (text == null)
				return null;
			if (ADXXLLModule._Version < 12)
				return new string((sbyte*)text, 1, *(byte*)text, Encoding.Default);
			return new string((char*)text, 1, *text);
		}
	}
}
