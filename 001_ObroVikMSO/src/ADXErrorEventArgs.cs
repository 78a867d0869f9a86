using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>An error the module met; a handler sets Handled once it has dealt with it.</summary>
    [ComVisible(false)]
    public class ADXErrorEventArgs : EventArgs
    {
        private readonly Exception error;

        public ADXErrorEventArgs(Exception error)
        {
            this.error = error;
        }

        public Exception ADXError
        {
            get { return error; }
        }

        public bool Handled { get; set; }
    }

    [ComVisible(false)]
    public delegate void ADXError_EventHandler(object sender, ADXErrorEventArgs e);
}
