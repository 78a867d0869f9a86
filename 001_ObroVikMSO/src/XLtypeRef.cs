/*
 * Accesses a native external reference: a pointer to the area array at offset zero, followed by a
 * sheet id placed one pointer's width in.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal unsafe struct XLtypeRef
	{
		/// <summary>
		/// With 8-byte pointers, the sheet id is read as an Int64 at offset 8; with 4-byte
		/// pointers, it is a uint at offset 4, zero-extended to ulong.
		/// </summary>
		public static ulong get_Sheet(XLtypeRef* pNative)
		{
			Int32 pointer_size = Marshal.SizeOf(typeof(IntPtr));
			IntPtr pSheet = (IntPtr)((Int64)pNative + pointer_size);

			if (pointer_size > 4)
				return (ulong)(*(Int64 *)pSheet);
			else
				return (*(uint *)pSheet);
		}
		/// <summary>
		/// On 32-bit processes only the low 32 bits of value are written.
		/// </summary>
		public static void set_Sheet(XLtypeRef* pNative, ulong value)
		{
			Int32 pointer_size = Marshal.SizeOf(typeof(IntPtr));
			IntPtr pSheet = (IntPtr)((Int64)pNative + pointer_size);

			if (pointer_size > 4)
				*(Int64 *)pSheet = (Int64)(value);
			else
				*(uint *)pSheet = (uint)(value);
		}
		public static IntPtr get_Array(XLtypeRef* pNative)
		{
			return Marshal.ReadIntPtr((IntPtr)pNative);
		}
		public static void set_Array(XLtypeRef* pNative, IntPtr value)
		{
			Marshal.WriteIntPtr((IntPtr)pNative, value);
		}
		public static void combine_Type(XLtypeRef* pNative, ADXExcelType type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
		public static void combine_Type(XLtypeRef* pNative, ushort type)
		{
			XLOPER.combine_Type((IntPtr)pNative, type);
		}
	}
}
