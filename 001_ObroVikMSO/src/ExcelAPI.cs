using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Excel's C API: the entry points into the host and the calls made through them, with .NET
	/// values for arguments and result.
	/// </summary>
	internal static unsafe class ExcelAPI
	{
		/// <summary>
		/// Passed where a native value may be given: a new one is allocated instead.
		/// </summary>
		internal static readonly IntPtr CREATE_NEW = IntPtr.Zero;

		internal const int xlSpecial = 0x4000;
		internal const int xlFree = 0 | xlSpecial;
		internal const int xlCoerce = 2 | xlSpecial;
		internal const int xlSet = 3 | xlSpecial;
		internal const int xlSheetId = 4 | xlSpecial;
		internal const int xlSheetNm = 5 | xlSpecial;
		internal const int xlAsyncReturn = 16 | xlSpecial;
		internal const int xlfCaller = 89;
		internal const int xlfReftext = 146;
		internal const int xlCalculationManual = -4135;

		/// <summary>
		/// The XLOPER12 entry point; its arguments come in another order than Excel4v's.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		internal delegate int Excel12Proc(int xlfn, int count, XLOPER** opers, XLOPER* operRes);

		[DllImport("XLCALL32", CallingConvention = CallingConvention.StdCall)]
		internal static extern int Excel4v(int xlfn, XLOPER* operRes, int count, XLOPER** opers);

		[DllImport("XLCALL32", EntryPoint = "MdCallBack12", CallingConvention = CallingConvention.StdCall)]
		private static extern int MdCallBack12(int xlfn, int count, XLOPER** opers, XLOPER* operRes);

		/// <summary>
		/// Null where the host has no XLOPER12 entry point (before Excel 2007).
		/// </summary>
		internal static Excel12Proc Excel12v = HostExcel12();

		private static Excel12Proc HostExcel12()
		{
			try
			{
				Marshal.Prelink(typeof(ExcelAPI).GetMethod("MdCallBack12", BindingFlags.NonPublic | BindingFlags.Static));
				return MdCallBack12;
			}
			catch (EntryPointNotFoundException)
			{
				return null;
			}
			catch (DllNotFoundException)
			{
				return null;
			}
		}

		/// <summary>
		/// Calls Excel through the entry point of the host's version. freeOperationMemory releases
		/// the memory of the thread's earlier calls first.
		/// </summary>
		internal static object Excel(int xlfn, bool freeOperationMemory, params object[] args)
		{
			object result;
			int ret = Call(xlfn, out result, freeOperationMemory, ADXXLLModule._Version >= 12 && Excel12v != null, args);
			if (ret != (int)ADXXlReturnValue.xlReturnSuccess)
				throw new InvalidOperationException("Excel function " + xlfn + " failed, return code " + ret + ".");
			return result;
		}

		internal static int TryExcel12(int xlfn, out object result, bool freeOperationMemory, params object[] args)
		{
			return Call(xlfn, out result, freeOperationMemory, true, args);
		}

		/// <summary>
		/// For a thread that is not Excel's: its caller frees the memory once the call is made.
		/// </summary>
		internal static int TryExcel12Async(int xlfn, out object result, params object[] args)
		{
			return Call(xlfn, out result, false, true, args);
		}

		/// <summary>
		/// Builds the arguments of an xlSet of value into the range and returns them as Excel takes
		/// them, for a command that makes the call.
		/// </summary>
		internal static IntPtr PrepareExcelCall(ADXExcelRef range, object value)
		{
			return new ADXExcelObjectArrayMarshaler(1, true, true).MarshalManagedToNative(new object[] { range, value });
		}

		private static int Call(int xlfn, out object result, bool freeOperationMemory, bool excel12, object[] args)
		{
			if (freeOperationMemory)
				ADXXLLModule.FreeUnmanagedMemory();
			XLOPER** opers = (XLOPER**)new ADXExcelObjectArrayMarshaler(1, true, false).MarshalManagedToNative(args);
			XLOPER* res = XLOPER.create_XLOPER(CREATE_NEW, ADXExcelType.xlTypeEmpty);
			int ret = excel12 ? Excel12v(xlfn, args.Length, opers, res) : Excel4v(xlfn, res, args.Length, opers);
			result = null;
			if (ret == (int)ADXXlReturnValue.xlReturnSuccess)
			{
				// The result may hold memory of Excel's, which it takes back through xlFree.
				result = new ADXExcelObjectMarshaler().MarshalNativeToManaged((IntPtr)res);
				if (excel12)
					Excel12v(xlFree, 1, &res, null);
				else
					Excel4v(xlFree, null, 1, &res);
			}
			return ret;
		}
	}
}
