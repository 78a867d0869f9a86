/*
 * Reads and writes a native error code at the start of the block as ADXExcelError. It is stored as
 * a ushort when ADXXLLModule._Version is below 12 and as an int otherwise; combine_Type forwards
 * the address to XLOPER.combine_Type.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeErr
	{
		public static ADXExcelError get_Value(XLtypeErr* pNative)
		{
			if (ADXXLLModule._Version < 12)
				return (ADXExcelError)(*(ushort *)pNative);
			else
				return (ADXExcelError)(*(int *)pNative);
		}
		public static void set_Value(XLtypeErr* pNative, ADXExcelError value)
		{
			if (ADXXLLModule._Version < 12)
				*(ushort *)pNative = (ushort)value;
			else
				*(int *)pNative = (int)value;
		}
		public static void combine_Type(XLtypeErr* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeErr* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
