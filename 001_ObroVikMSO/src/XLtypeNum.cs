/*
 * Reads and writes the native double stored at the start of the block, with no version check;
 * combine_Type hands the address to XLOPER.combine_Type.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeNum
	{
		public static double get_Value(XLtypeNum* pNative)
		{
			return *(double *)pNative;
		}
		public static void set_Value(XLtypeNum* pNative, double value)
		{
			*(double *)pNative = value;
		}

		public static void combine_Type(XLtypeNum* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeNum* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
