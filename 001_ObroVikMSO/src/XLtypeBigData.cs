/*
 * Accesses a native block whose first pointer-sized field holds a buffer pointer and whose next
 * field holds an int count, so the count sits 4 bytes in for 32-bit processes and 8 bytes in for
 * 64-bit ones.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeBigData
	{
		public static int get_Count(XLtypeBigData* pNative)
		{
			return *(int*)(IntPtr)((Int64)pNative + Marshal.SizeOf(typeof(IntPtr)));
		}
		public static void set_Count(XLtypeBigData* pNative, int value)
		{
			*(int*)(IntPtr)((Int64)pNative + Marshal.SizeOf(typeof(IntPtr))) = value;
		}
		public static IntPtr get_Buffer(XLtypeBigData* pNative)
		{
			return Marshal.ReadIntPtr((IntPtr)pNative);
		}
		public static void set_Buffer(XLtypeBigData* pNative, IntPtr value)
		{
			Marshal.WriteIntPtr((IntPtr)pNative, value);
		}
		public static void combine_Type(XLtypeBigData* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeBigData* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
