using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// The module of an Excel XLL add-in: the host version, the running instance and the native
	/// memory that the worksheet-function marshalers hand to Excel.
	/// </summary>
	[System.ComponentModel.Designer(typeof(XLLModuleDesigner), typeof(System.ComponentModel.Design.IRootDesigner))]
	public class ADXXLLModule : System.ComponentModel.Component
	{
		/// <summary>
		/// Marks a value returned to Excel as memory of the add-in.
		/// </summary>
		internal const ushort xlBitDLLFree = 0x4000;

		/// <summary>
		/// The host's version (12.0 for Excel 2007), which picks the XLOPER or the XLOPER12 layout.
		/// </summary>
		internal static double _Version;

		internal static ADXXLLModule CurrentInstance;

		/// <summary>
		/// Set on a thread that is not one of Excel's: its memory then goes to the static pool,
		/// which that thread frees once its call is made.
		/// </summary>
		[ThreadStatic]
		internal static bool UseStaticMemoryPool;

		/// <summary>
		/// Memory handed to Excel stays valid until the next call on the same thread frees it.
		/// </summary>
		[ThreadStatic]
		private static List<IntPtr> threadMemory;
		private static readonly List<IntPtr> staticMemory = new List<IntPtr>();

		internal string uniqueName;

		public ADXXLLModule()
		{
			CurrentInstance = this;
		}

		/// <summary>
		/// Asynchronous worksheet functions came with Excel 2010.
		/// </summary>
		internal bool IsAsycnUDFSupported
		{
			get { return _Version >= 14; }
		}

		private static List<IntPtr> MemoryPool
		{
			get
			{
				if (UseStaticMemoryPool)
					return staticMemory;
				if (threadMemory == null)
					threadMemory = new List<IntPtr>();
				return threadMemory;
			}
		}

		/// <summary>
		/// Allocates zeroed native memory that the next FreeUnmanagedMemory of the pool releases.
		/// </summary>
		internal static unsafe IntPtr AllocUnmanagedMemory(UInt64 size)
		{
			IntPtr p = Marshal.AllocHGlobal(new IntPtr((long)Math.Max(size, 1)));
			byte* b = (byte*)p;
			for (UInt64 i = 0; i < size; i++)
				b[i] = 0;
			List<IntPtr> pool = MemoryPool;
			lock (pool)
				pool.Add(p);
			return p;
		}

		internal static void FreeUnmanagedMemory()
		{
			List<IntPtr> pool = MemoryPool;
			lock (pool)
			{
				foreach (IntPtr p in pool)
					Marshal.FreeHGlobal(p);
				pool.Clear();
			}
		}
	}
}
