/*
 * Reads and writes the single rectangle of a native same-sheet reference, converting between
 * XlRectangle and the layout chosen by ADXXLLModule._Version.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeSRef
	{
		/// <summary>
		/// Below 12, the rectangle starts 2 bytes in as two ushort rows and then two byte columns,
		/// so values are zero-extended. At 12 or above, it starts 4 bytes in as four ints at
		/// offsets 4, 8, 12 and 16 from the block start.
		/// </summary>
		public static XlRectangle get_Value(XLtypeSRef* pNative)
		{
			XlRectangle result = new XlRectangle();
			IntPtr ptr;

			if (ADXXLLModule._Version < 12)
			{
				ptr = (IntPtr)((Int32)pNative + 2);
				result.RowFirst = (int)(*(ushort*)ptr);
				result.RowLast = (int)(*(ushort*)((Int32)ptr + 2));
				result.ColumnFirst = (int)(*(byte*)((Int32)ptr + 4));
				result.ColumnLast = (int)(*(byte*)((Int32)ptr + 5));
			}
			else
			{
				ptr = (IntPtr)((Int64)pNative + 4);
				result.RowFirst = *(int*)ptr;
				result.RowLast = *(int*)((Int64)ptr + 4);
				result.ColumnFirst = *(int*)((Int64)ptr + 8);
				result.ColumnLast = *(int*)((Int64)ptr + 12);
			}
			return result;
		}
		/// <summary>
		/// Below 12, a RowFirst of 70000 is stored as the ushort 4464, and a column above 255 keeps
		/// only its low byte.
		/// </summary>
		public static void set_Value(XLtypeSRef* pNative, XlRectangle value)
		{
			IntPtr ptr;
			
			if (ADXXLLModule._Version < 12)
			{
				ptr = (IntPtr)((Int32)pNative + 2);
				*(ushort*)ptr = (ushort)value.RowFirst;
				*(ushort*)((Int32)ptr + 2) = (ushort)value.RowLast;
				*(byte*)((Int32)ptr + 4) = (byte)value.ColumnFirst;
				*(byte*)((Int32)ptr + 5) = (byte)value.ColumnLast;
			}
			else
			{
				ptr = (IntPtr)((Int64)pNative + 4);
				*(int*)ptr = (int)value.RowFirst;
				*(int*)((Int64)ptr + 4) = (int)value.RowLast;
				*(int*)((Int64)ptr + 8) = (int)value.ColumnFirst;
				*(int*)((Int64)ptr + 12) = (int)value.ColumnLast;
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
