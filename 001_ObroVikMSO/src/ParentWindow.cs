using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>A window handle to own the module's message boxes.</summary>
    [ComVisible(false)]
    public class ParentWindow : IWin32Window
    {
        private readonly IntPtr handle;

        public ParentWindow(IntPtr handle)
        {
            this.handle = handle;
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>
        /// The dialog of the Windows Installer session that registers the type when there is one,
        /// else the foreground window.
        /// </summary>
        public static ParentWindow GetMSIParentWindow(Type type)
        {
            IntPtr[] dialogs = new FindWindow(IntPtr.Zero, 1, "MsiDialogCloseClass", null).Handles;
            return new ParentWindow(dialogs.Length > 0 ? dialogs[0] : Win32.GetForegroundWindow());
        }
    }
}
