/*
 * Reads and writes a native boolean at the start of the block, as a ushort when
 * ADXXLLModule._Version is below 12 and as an int otherwise; in the first case set_Value keeps
 * only 16 bits.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeBool
	{
		public static int get_Value(XLtypeBool* pNative)
		{
			if (ADXXLLModule._Version < 12)
				return *(ushort *)pNative;
			else
				return *(int *)pNative;
		}
		public static void set_Value(XLtypeBool* pNative, int value)
		{
			if (ADXXLLModule._Version < 12)
				*(ushort *)pNative = (ushort)value;
			else
				*(int *)pNative = value;
		}
		public static void combine_Type(XLtypeBool* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeBool* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
