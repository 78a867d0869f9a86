using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Wrapper around a MAPI table (IMAPITable) that MAPI handed out: it holds the table's reference
    /// until it is disposed.
    /// Do not use this class in your code.
    /// </summary>
    /// <exclude/>
    [ComVisible(false)]
    internal class MAPITable : IDisposable
    {
        private IntPtr nativePtr;

        internal MAPITable(IntPtr lpTable)
        {
            this.nativePtr = lpTable;
        }

        public IntPtr UnknownPtr
        {
            get { return this.nativePtr; }
        }

        public void Dispose()
        {
            if (this.nativePtr != IntPtr.Zero)
                Marshal.Release(this.nativePtr);
            this.nativePtr = IntPtr.Zero;
        }
    }
}
