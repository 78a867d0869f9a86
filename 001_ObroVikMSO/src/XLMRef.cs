/*
 * Reads and writes a native multi-area reference block through raw pointers: a ushort count, then
 * a buffer of rectangles. When ADXXLLModule._Version is below 12, the buffer starts 2 bytes in and
 * each rectangle takes 6 bytes; otherwise it starts 4 bytes in and each rectangle takes 16 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLMRef
	{
		public static ushort get_Count(XLMRef* pNative)
		{
			return *(ushort *)pNative;
		}
		public static void set_Count(XLMRef* pNative, ushort value)
		{
			*(ushort *)pNative = value;
		}
		public static IntPtr get_Buffer(XLMRef* pNative)
		{
			if (ADXXLLModule._Version < 12)
				return (IntPtr)((Int32)pNative + 2);
			else
				return (IntPtr)((Int64)pNative + 4);
		}
		/// <summary>
		/// For index 3 at version 12 or above, four ints are read at buffer + 48; below 12, two
		/// ushort rows and then two byte columns are read at buffer + 18.
		/// </summary>
		public static XlRectangle get_Rectangle(XLMRef* pNative, Int32 index)
		{
			XlRectangle result = new XlRectangle();
			IntPtr ptr = get_Buffer(pNative);
			IntPtr curPtr;
			if (ADXXLLModule._Version < 12)
			{
				curPtr = (IntPtr)((Int32)ptr + index*6);
				result.RowFirst = (int)(*(ushort*)curPtr);
				result.RowLast = (int)(*(ushort*)((Int32)curPtr + 2));
				result.ColumnFirst = (int)(*(byte*)((Int32)curPtr + 4));
				result.ColumnLast = (int)(*(byte*)((Int32)curPtr + 5));
			}
			else
			{
				curPtr = (IntPtr)((Int64)ptr + index*16);
				result.RowFirst = *(int*)curPtr;
				result.RowLast = *(int*)((Int64)curPtr + 4);
				result.ColumnFirst = *(int*)((Int64)curPtr + 8);
				result.ColumnLast = *(int*)((Int64)curPtr + 12);
			}
			return result;
		}
		/// <summary>
		/// Below 12, the narrowing casts keep only 16 bits of each row and 8 bits of each column,
		/// so callers must keep values within those ranges.
		/// </summary>
		public static void set_Rectangle(XLMRef* pNative, Int32 index, XlRectangle value)
		{
			IntPtr ptr = get_Buffer(pNative);
			IntPtr curPtr;
			if (ADXXLLModule._Version < 12)
			{
				curPtr = (IntPtr)((Int32)ptr + index*6);
				*(ushort*)curPtr = (ushort)value.RowFirst;
				*(ushort*)((Int32)curPtr + 2) = (ushort)value.RowLast;
				*(byte*)((Int32)curPtr + 4) = (byte)value.ColumnFirst;
				*(byte*)((Int32)curPtr + 5) = (byte)value.ColumnLast;
			}
			else
			{
				curPtr = (IntPtr)((Int64)ptr + index*16);
				*(int*)curPtr = value.RowFirst;
				*(int*)((Int64)curPtr + 4) = value.RowLast;
				*(int*)((Int64)curPtr + 8) = value.ColumnFirst;
				*(int*)((Int64)curPtr + 12) = value.ColumnLast;
			}
		}
		public static void combine_Type(XLtypeSRef* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeSRef* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
