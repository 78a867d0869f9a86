using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A user's action on a ribbon control, as the host reports it: the control, and the pressed
    /// state, the chosen item or the typed text the callback brings. A handler of a repurposed
    /// built-in control sets CancelDefault to keep the host's own action from running.
    /// </summary>
    [ComVisible(false)]
    public class ADXRibbonOnActionEventArgs : EventArgs
    {
        private readonly IRibbonControl control;
        private readonly bool pressed;
        private readonly string selectedId = string.Empty;
        private readonly int selectedIndex = -1;
        private readonly string text = string.Empty;

        public ADXRibbonOnActionEventArgs(IRibbonControl control)
        {
            this.control = control;
        }

        public ADXRibbonOnActionEventArgs(IRibbonControl control, bool cancelDefault)
            : this(control)
        {
            CancelDefault = cancelDefault;
        }

        public ADXRibbonOnActionEventArgs(IRibbonControl control, bool pressed, bool cancelDefault)
            : this(control, cancelDefault)
        {
            this.pressed = pressed;
        }

        public ADXRibbonOnActionEventArgs(IRibbonControl control, string selectedId, int selectedIndex)
            : this(control)
        {
            this.selectedId = selectedId;
            this.selectedIndex = selectedIndex;
        }

        public ADXRibbonOnActionEventArgs(IRibbonControl control, string text)
            : this(control)
        {
            this.text = text;
        }

        public IRibbonControl Control
        {
            get { return control; }
        }

        public bool Pressed
        {
            get { return pressed; }
        }

        public string SelectedId
        {
            get { return selectedId; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
        }

        public string Text
        {
            get { return text; }
        }

        public bool CancelDefault { get; set; }
    }

    [ComVisible(false)]
    public delegate void ADXRibbonOnAction_EventHandler(object sender, ADXRibbonOnActionEventArgs e);
}
