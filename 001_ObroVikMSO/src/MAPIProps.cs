namespace ObroVik.MSO {

    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wrapper around the C++ interface (IMAPIProp).
    /// Do not use this class in your code.
    /// </summary>
    /// <exclude/>	
    [ComVisible(false)]	
    internal class MAPIProp : IDisposable {
        #region Fields

        private bool disposed = false;
        private IMAPIProp mapiInterface = null;

        private IntPtr nativePtr = IntPtr.Zero;

        #endregion

        #region Constructors

        /// <summary>
        /// This constructor calls the virtual GetGuid and CastUnknown, so a derived override runs
        /// before the derived constructor body. Overrides must not rely on anything that body sets.
        /// </summary>
        internal MAPIProp(IntPtr lpProp) {
            object unkObj = null;
            IntPtr iUnknown = IntPtr.Zero;

            try {
                System.Guid iid = GetGuid();
                Marshal.QueryInterface(lpProp, ref iid, out iUnknown);

                if (iUnknown != IntPtr.Zero) {
                    this.nativePtr = iUnknown;
                    // convert a COM pointer to a .NET wrapper
                    unkObj = Marshal.GetObjectForIUnknown(iUnknown);
                    // A failed cast throws a COMException naming the runtime type, for example
                    // "MAPIMsgStore".
                    if (!CastUnknown(unkObj))
                        throw new System.Runtime.InteropServices.COMException("Can't cast the pointer to an instance of the " + this.GetType().Name + " class.");
                }
            }
            finally {
                // Runs both on success and after the throw above.
                if (iUnknown != IntPtr.Zero)
                    Marshal.Release(iUnknown); 
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Frees the native resources and suppresses finalization.
        /// </summary>
        public void Dispose() {
            // Free is virtual so that a derived class can release its own resources before the
            // base releases nativePtr.
            this.Free();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Virtual methods

        protected virtual Guid GetGuid() {
            return typeof(IMAPIProp).GUID;
        }

        /// <summary>
        /// Sets only this level's interface field. Derived overrides call it so that both levels
        /// hold an interface.
        /// </summary>
        protected virtual bool CastUnknown(object unkObj) {
            this.mapiInterface = unkObj as IMAPIProp;
            
            return this.mapiInterface != null;
        }

        /// <summary>
        /// Guarded by its own disposed flag, so a second call releases nothing.
        /// </summary>
        protected virtual void Free() {
            if (!this.disposed) {
                this.disposed = true;
                if (this.nativePtr != IntPtr.Zero)
                    Marshal.Release(this.nativePtr);

                this.nativePtr = IntPtr.Zero;
                this.mapiInterface = null;
            }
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

        public static explicit operator MAPIProp(IntPtr unk) {
            return new MAPIProp(unk);
        }
        #endregion
    }

    #region MAPIMsgStore

    // Represents an open message store object

    /// <summary>
    /// Wrapper around the C++ interface (IMsgStore).
    /// Do not use this class in your code.
    /// </summary>
    /// <exclude/>	
    [ComVisible(false)]	
    internal class MAPIMsgStore : MAPIProp {
        #region Fields

        private bool disposed = false;

        private IMsgStore mapiInterface = null;
        private ArrayList connections;

        private IntPtr nativePtr = IntPtr.Zero;

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor has already queried and cast through these same overrides. This
        /// body queries again with the same GUID and creates the connections list.
        /// </summary>
        internal MAPIMsgStore(IntPtr lpMsgStore) : base(lpMsgStore) {
            object unkObj = null;
            IntPtr iUnknown = IntPtr.Zero;

            try {
                System.Guid iid = GetGuid();
                Marshal.QueryInterface(lpMsgStore, ref iid, out iUnknown);

                if (iUnknown != IntPtr.Zero) {
                    this.nativePtr = iUnknown;
                    // convert a COM pointer to a .NET wrapper
                    unkObj = Marshal.GetObjectForIUnknown(iUnknown);
                    // get .NET COM object instance
                    if (!CastUnknown(unkObj))
                        throw new System.Runtime.InteropServices.COMException("Can't cast the pointer to an instance of the " + this.GetType().Name + " class.");

                    // The list is created only when the query returned a pointer.
                    this.connections = new ArrayList();
                }
            }
            finally {
                if (iUnknown != IntPtr.Zero)
                    Marshal.Release(iUnknown);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Unadvises every recorded connection while the store interface is still set, then lets
        /// base.Free release the base pointer.
        /// </summary>
        protected override void Free() {
            if (!this.disposed) {
                this.disposed = true;
                
                for (int i = 0; i < this.connections.Count; i++)
                    this.mapiInterface.Unadvise((int)this.connections[i]);

                this.mapiInterface = null;
            }
            base.Free();
        }

        protected override bool CastUnknown(object unkObj) {
            this.mapiInterface = unkObj as IMsgStore;

            // Both the IMsgStore and the IMAPIProp casts must succeed, otherwise construction
            // throws.
            return (this.mapiInterface != null && base.CastUnknown(unkObj));
        }

        protected override Guid GetGuid() {
            return typeof(IMsgStore).GUID;
        }
        #endregion

        #region Operators

        public static explicit operator MAPIMsgStore(IntPtr unk) {
            return new MAPIMsgStore(unk);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each successful Advise adds its connection handle, and Free unadvises every handle in
        /// the list. A nonzero HRESULT throws with the value in lowercase hex, for example -1 shows
        /// as "ffffffff".
        /// </summary>
        public void Advise(int eventMask, MAPIAdviseSink sink) {
            int handle = 0;
            int res = this.mapiInterface.Advise(0, IntPtr.Zero, eventMask, sink, out handle);

            if (res == 0)
                this.connections.Add(handle);
            else
                throw new System.Runtime.InteropServices.COMException(String.Format("The connection failed (HRESULT = {0:x}).", res));
        }
        #endregion
    }
    #endregion

    #region MAPIAdviseSink
    /// <summary>
    /// Wrapper around the C++ interface (IMAPIAdviseSink).
    /// Do not use this class in your code.
    /// </summary>
    /// <exclude/>	
    internal class MAPIAdviseSink : IMAPIAdviseSink {
        private IntPtr handle;

        public MAPIAdviseSink(IntPtr handle) {
			this.handle = handle;
        }

        /// <summary>
        /// SendMessage waits until the window has handled the message. The window therefore receives the
        /// notification count as wParam and the lpNotifications pointer as lParam before
        /// OnNotify returns, while the pointer is still valid.
        /// </summary>
        uint IMAPIAdviseSink.OnNotify(int cNotif, IntPtr lpNotifications) {
            Win32.SendMessage(this.handle, 2024u, new IntPtr(cNotif), lpNotifications);
            // Returns 0 whether or not the send succeeded.
            return 0;
        }
    }
    #endregion
}
