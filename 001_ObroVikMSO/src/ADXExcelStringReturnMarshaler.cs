using System;
using System.Text;

namespace ObroVik.MSO
{
	internal partial class ADXExcelStringReturnMarshaler
	{
		/// <summary>
		/// Writes a counted string: before version 12 a length byte and up to 255 bytes in the
		/// default code page, from 12 on a 16-bit length and up to 32767 UTF-16 characters. A
		/// buffer given at construction is written in place; otherwise new memory is taken and the
		/// memory of the thread's previous call is released first.
		/// </summary>
		public unsafe IntPtr MarshalManagedToNative(object ManagedObj)
		{
			string value = (string)ManagedObj ?? string.Empty;
			IntPtr pNative = pExcelNative;
			bool old = ADXXLLModule._Version < 12;
			int count = Math.Min(value.Length, old ? 255 : 32767);
			if (pNative == IntPtr.Zero)
			{
				ADXXLLModule.FreeUnmanagedMemory();
				pNative = ADXXLLModule.AllocUnmanagedMemory(old ? 256UL : (UInt64)(count + 1) * 2);
			}
			fixed (char* text = value)
			{
				if (old)
					*(byte*)pNative = (byte)Encoding.Default.GetBytes(text, count, (byte*)pNative + 1, 255);
				else
				{
					*(ushort*)pNative = (ushort)count;
					for (int i = 0; i < count; i++)
						((char*)pNative)[i + 1] = text[i];
				}
			}
			return pNative;
		}
	}
}
