/*
 * Hands the result of an asynchronous Excel call back through xlAsyncReturn for the native handle
 * given at construction. The constructor records the creating thread's id. ReturnResult compares
 * that id with the current thread: on another thread it calls TryExcel12Async, and on the same
 * thread it calls TryExcel12. It returns false when no module instance exists or async UDFs are
 * unsupported.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents an asynchronous call object.
	/// </summary>
	[ComVisible(false)]
	public class ADXExcelAsyncCallObject
	{
		private int ExcelThreadId;
		internal IntPtr Handle = IntPtr.Zero;

		internal ADXExcelAsyncCallObject(IntPtr pHandle)
		{
			this.Handle = pHandle;
			this.ExcelThreadId = Win32.GetCurrentThreadId();
		}

		/// <summary>
		/// Returns the result of an async macro to Microsoft Excel.
		/// </summary>
		public bool ReturnResult(object value)
		{
			object _tempRes;
			ADXXlReturnValue result = ADXXlReturnValue.xlReturnFailed;
			
			if ((ADXXLLModule.CurrentInstance == null) || (!ADXXLLModule.CurrentInstance.IsAsycnUDFSupported))
				return false;
			
			if (this.ExcelThreadId != Win32.GetCurrentThreadId())
			{
				// Enabled before the call so that marshalled arguments come from the static pool;
				// the finally block frees that memory even if the call throws.
				ADXXLLModule.UseStaticMemoryPool = true;
				try
				{
					result = (ADXXlReturnValue)ExcelAPI.TryExcel12Async(ExcelAPI.xlAsyncReturn, out _tempRes, this, value);
				}
				finally
				{
					ADXXLLModule.FreeUnmanagedMemory();
				}
			}
			else
				result = (ADXXlReturnValue)ExcelAPI.TryExcel12(ExcelAPI.xlAsyncReturn, out _tempRes, true, this, value);

			return (result == ADXXlReturnValue.xlReturnSuccess);
		}
	}
}
