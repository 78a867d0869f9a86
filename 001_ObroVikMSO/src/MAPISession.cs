/*
 * Wraps an unmanaged MAPI session pointer so managed code can list message stores, open one by
 * entry ID, and log off. The constructor obtains the session interface from the pointer and keeps
 * the raw pointer in nativePtr. Dispose releases that pointer, zeroes it and clears the interface
 * field.
 */
namespace ObroVik.MSO {

    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wrapper around the C++ interface (IMAPISession).
    /// Do not use this class in your code.
    /// </summary>
    /// <exclude/>	
    [ComVisible(false)]
    internal class MAPISession : IDisposable {
        #region Fields

        private bool disposed = false;
        private IMAPISession mapiInterface = null;

        private IntPtr nativePtr = IntPtr.Zero;

        #endregion

        #region Constructors

        internal MAPISession(IntPtr lpSession) {
            object unkObj = null;
            IntPtr iUnknown = IntPtr.Zero;

            try {
                System.Guid iid = typeof(IMAPISession).GUID;
                // QueryInterface adds a reference, and the finally block releases it whether or
                // not the cast below succeeds. When no pointer comes back, nativePtr stays zero
                // and mapiInterface stays null.
                Marshal.QueryInterface(lpSession, ref iid, out iUnknown);

                if (iUnknown != IntPtr.Zero) {
                    this.nativePtr = iUnknown;
                    // convert a COM pointer to a .NET wrapper
                    unkObj = Marshal.GetObjectForIUnknown(iUnknown);
                    // get .NET COM object instance
                    this.mapiInterface = unkObj as IMAPISession;

                    if (this.mapiInterface == null)
                        throw new System.Runtime.InteropServices.COMException("Can't cast the pointer to an instance of the MAPISession class.");
                }
            }
            finally {
                if (iUnknown != IntPtr.Zero)
                    Marshal.Release(iUnknown);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the native session pointer and suppresses finalization.
        /// </summary>
        public void Dispose() {
            // The flag turns a second Dispose into a no-op, apart from the call to
            // SuppressFinalize.
            if (!this.disposed) {
                this.disposed = true;
                if (this.nativePtr != IntPtr.Zero)
                    Marshal.Release(this.nativePtr);

                this.nativePtr = IntPtr.Zero;
                this.mapiInterface = null;
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        public IntPtr UnknownPtr {
            get {
                return this.nativePtr;
            }
        }
        #endregion

        #region Operators

        public static explicit operator MAPISession(IntPtr unk) {
            return new MAPISession(unk);
        }

        #endregion

        #region Methods

        public MAPITable GetMsgStoresTable(uint ulFlags) {
            IntPtr hTable = IntPtr.Zero;

            // An HRESULT of zero means success; any other result returns null, so callers must
            // check the return value.
            if (this.mapiInterface.GetMsgStoresTable(ulFlags, out hTable) == 0)
                return new MAPITable(hTable);

            return null;
        }

        public MAPIMsgStore GetMsgStore(EntryID entry) {
            System.Guid guid = typeof(IMsgStore).GUID;
            IntPtr hStore = IntPtr.Zero;

            // Passes the entry's length and bytes and asks for the IMsgStore interface. A nonzero
            // result yields null instead of a store.
            if (this.mapiInterface.OpenMsgStore(0, entry.Length, entry.Entry, ref guid, 17u, out hStore) == 0)
                return new MAPIMsgStore(hStore);

            return null;
        }

        public void Logoff() {
            this.mapiInterface.Logoff(0, 1u, 0);
        }
        #endregion
    }
}
