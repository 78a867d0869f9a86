using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>An event a handler can cancel: Cancel goes back to the host.</summary>
    [ComVisible(false)]
    public class ADXCancelEventArgs : EventArgs
    {
        public ADXCancelEventArgs()
        {
        }

        public ADXCancelEventArgs(bool cancel)
        {
            Cancel = cancel;
        }

        public bool Cancel { get; set; }
    }
}
