using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Finds the window of an Outlook explorer or inspector: from 2010 on both hand out their
    /// window through IOleWindow.
    /// </summary>
    [ComVisible(false)]
    internal class OutlookWindowHandle : IDisposable
    {
        internal enum ADXOutlookVersion
        {
            v2010 = 14
        }

        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleWindow
        {
            [PreserveSig]
            int GetWindow(out IntPtr phwnd);
        }

        private readonly ADXAddinModule module;

        public OutlookWindowHandle(ADXAddinModule module)
        {
            this.module = module;
        }

        /// <summary>The window of the explorer or inspector window; IntPtr.Zero when it gives none.</summary>
        public IntPtr GetOutlookWindowHandle(object window, ADXOutlookVersion version)
        {
            IntPtr handle;
            IOleWindow oleWindow = window as IOleWindow;
            if (oleWindow != null && module.HostMajorVersion >= (int)version && oleWindow.GetWindow(out handle) == 0)
                return handle;
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }
    }
}
