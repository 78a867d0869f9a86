/*
 * Treats the block's first pointer-sized field as a pointer to 16-bit characters; get_Value and
 * set_Value only read or replace that pointer, never the characters it points to.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeStr
	{
		public static ushort* get_Value(XLtypeStr* pNative)
		{
			return (ushort *)Marshal.ReadIntPtr((IntPtr)pNative);
		}
		public static void set_Value(XLtypeStr* pNative, ushort* value)
		{
			Marshal.WriteIntPtr((IntPtr)pNative, (IntPtr)value);
		}
		public static void combine_Type(XLtypeStr* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeStr* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
