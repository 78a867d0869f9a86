/*
 * Reads and writes a native integer at the start of the block. Below version 12 it is a signed
 * short, so get_Value sign-extends it and set_Value keeps the low 16 bits; otherwise it is a full
 * int.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeInt
	{
		public static int get_Value(XLtypeInt* pNative)
		{
			if (ADXXLLModule._Version < 12)
				return *(short *)pNative;
			else
				return *(int *)pNative;
		}
		public static void set_Value(XLtypeInt* pNative, int value)
		{
			if (ADXXLLModule._Version < 12)
				*(short *)pNative = (short)value;
			else
				*(int *)pNative = value;
		}
		public static void combine_Type(XLtypeInt* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeInt* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
