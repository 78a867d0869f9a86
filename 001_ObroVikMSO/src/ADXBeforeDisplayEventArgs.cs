using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// A warning the module is about to show (the host processes that must close first); a handler
    /// may change its text and caption, or set Handled to show it itself.
    /// </summary>
    [ComVisible(false)]
    public class ADXBeforeDisplayEventArgs : EventArgs
    {
        private readonly IWin32Window owner;
        private readonly Process[] processes;

        public ADXBeforeDisplayEventArgs(IWin32Window owner, string text, string caption, Process[] processes, bool handled)
        {
            this.owner = owner;
            this.processes = processes;
            Text = text;
            Caption = caption;
            Handled = handled;
        }

        public IWin32Window Owner
        {
            get { return owner; }
        }

        public Process[] Processes
        {
            get { return processes; }
        }

        public string Text { get; set; }

        public string Caption { get; set; }

        public bool Handled { get; set; }
    }

    [ComVisible(false)]
    public delegate void ADXBeforeDisplayAlerts_EventHandler(object sender, ADXBeforeDisplayEventArgs e);
}
