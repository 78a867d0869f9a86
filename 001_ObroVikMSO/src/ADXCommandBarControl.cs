using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The base of the controls the module adds to command bars: their state, the Outlook item
    /// types they are meant for, and the collection that holds them.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public abstract class ADXCommandBarControl : Component
    {
        private ADXBaseControlCollection collection;

        [DefaultValue(false)]
        public bool BuiltIn { get; set; }

        [DefaultValue(true)]
        public bool Visible { get; set; } = true;

        [DefaultValue(true)]
        public bool Enabled { get; set; } = true;

        [DefaultValue("")]
        public string Tag { get; set; } = string.Empty;

        [DefaultValue("")]
        public string ControlTag { get; set; } = string.Empty;

        /// <summary>The item types of the Outlook explorer folders the control is meant for.</summary>
        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes OlExplorerItemTypes { get; set; }

        /// <summary>The item types of the Outlook inspectors the control is meant for.</summary>
        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes OlInspectorItemTypes { get; set; }

        [DefaultValue(ADXOLItemTypeAction.adxOlActionNone)]
        public ADXOLItemTypeAction OlItemTypeAction { get; set; }

        [Browsable(false)]
        public ADXCommandBarPopup AsPopup
        {
            get { return this as ADXCommandBarPopup; }
        }

        internal void SetCollection(ADXBaseControlCollection collection)
        {
            this.collection = collection;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && collection != null)
                collection.Remove(this);
            base.Dispose(disposing);
        }
    }
}
