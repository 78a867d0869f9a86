/*
 * Carries the data of two menu events. ADXRibbonOnCreateMenuEventArgs hands a handler the control,
 * the ribbon ID and the Dynamic flag, and takes back XmlContent. ADXRibbonCreateMenuEventArgs
 * hands a handler a control collection to fill. Each class has its own delegate type. Everything
 * except XmlContent is fixed at construction.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A request for a menu's content (the getContent callback): Dynamic when the host wants the
    /// menu XML, which the control leaves in XmlContent.
    /// </summary>
    [ComVisible(false)]
    public class ADXRibbonOnCreateMenuEventArgs : EventArgs
    {
        private readonly IRibbonControl control;
        private readonly string ribbonId;
        private readonly bool dynamic;

        public ADXRibbonOnCreateMenuEventArgs(IRibbonControl control, string ribbonId, bool dynamic)
        {
            this.control = control;
            this.ribbonId = ribbonId;
            this.dynamic = dynamic;
            // XmlContent starts as an empty string rather than null. A handler that writes nothing
            // therefore leaves an empty string for whoever reads it afterwards.
            XmlContent = string.Empty;
        }

        public IRibbonControl Control
        {
            get { return control; }
        }

        public string RibbonId
        {
            get { return ribbonId; }
        }

        public bool Dynamic
        {
            get { return dynamic; }
        }

        /// <summary>
        /// This is the only writable member, and it is the way a handler returns the menu XML.
        /// </summary>
        public string XmlContent { get; set; }
    }

    [ComVisible(false)]
    public delegate void ADXRibbonOnCreateMenu_EventHandler(object sender, ADXRibbonOnCreateMenuEventArgs e);

    /// <summary>A menu about to be built: its handler fills Controls.</summary>
    [ComVisible(false)]
    public class ADXRibbonCreateMenuEventArgs : EventArgs
    {
        private readonly ADXRibbonControlCollection controls;
        private readonly IRibbonControl control;
        private readonly string ribbonId;

        /// <summary>
        /// The collection reference is stored as given and not copied. Controls a handler adds
        /// through Controls therefore go into the very object the constructor received.
        /// </summary>
        public ADXRibbonCreateMenuEventArgs(ADXRibbonControlCollection controls, IRibbonControl control, string ribbonId)
        {
            this.controls = controls;
            this.control = control;
            this.ribbonId = ribbonId;
        }

        public ADXRibbonControlCollection Controls
        {
            get { return controls; }
        }

        public IRibbonControl Control
        {
            get { return control; }
        }

        public string RibbonId
        {
            get { return ribbonId; }
        }
    }

    [ComVisible(false)]
    public delegate void ADXRibbonCreateMenu_EventHandler(object sender, ADXRibbonCreateMenuEventArgs e);
}
