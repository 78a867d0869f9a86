using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A MAPI entry ID (the bytes that name a store, folder or message) in native memory, as MAPI's
    /// methods take it: Length bytes at Entry, freed when disposed.
    /// Do not use this class in your code.
    /// </summary>
    /// <exclude/>
    [ComVisible(false)]
    internal class EntryID : IDisposable
    {
        private IntPtr entry;
        private readonly int length;

        internal EntryID(byte[] entryID)
        {
            this.length = entryID.Length;
            this.entry = Marshal.AllocHGlobal(Math.Max(length, 1));
            Marshal.Copy(entryID, 0, this.entry, length);
        }

        public int Length
        {
            get { return this.length; }
        }

        public IntPtr Entry
        {
            get { return this.entry; }
        }

        public void Dispose()
        {
            if (this.entry != IntPtr.Zero)
                Marshal.FreeHGlobal(this.entry);
            this.entry = IntPtr.Zero;
        }
    }
}
