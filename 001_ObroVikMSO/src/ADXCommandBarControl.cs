using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The base of the controls the module places on its command bars: their state, the Outlook item
    /// types they are meant for, the collection that holds them, and the host's control (ControlObj)
    /// made for them while their bar is connected. Id 1 makes a control of the module's own; another
    /// Id puts the host's built-in command of that Id on the bar. ControlTag is the host control's Tag,
    /// by which a permanent control of an earlier session is found again.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarControlDesigner))]
    public abstract class ADXCommandBarControl : Component
    {
        private ADXBaseControlCollection collection;
        private readonly List<ADXEventSink> sinks = new List<ADXEventSink>();
        private ADXAddinModule module;
        private object controlObj;
        private bool added;
        private string caption = string.Empty;
        private string tooltipText = string.Empty;
        private bool visible = true;
        private bool enabled = true;
        private bool beginGroup;

        protected ADXCommandBarControl()
        {
            Id = 1;
            Tag = string.Empty;
            ControlTag = Guid.NewGuid().ToString();
        }

        protected ADXCommandBarControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>The host's control type, an MsoControlType.</summary>
        protected abstract int ControlType { get; }

        [DefaultValue(1), Description("1 for a control of the module's own, else the Id of the host's built-in command.")]
        public int Id { get; set; }

        [Browsable(false)]
        public bool BuiltIn
        {
            get { return Id != 1; }
        }

        [DefaultValue(""), Localizable(true)]
        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; SetNative("Caption", caption); }
        }

        [DefaultValue(""), Localizable(true)]
        public string TooltipText
        {
            get { return tooltipText; }
            set { tooltipText = value ?? string.Empty; SetNative("TooltipText", tooltipText); }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; SetNative("Visible", value); }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; SetNative("Enabled", value); }
        }

        [DefaultValue(false)]
        public bool BeginGroup
        {
            get { return beginGroup; }
            set { beginGroup = value; SetNative("BeginGroup", value); }
        }

        /// <summary>True when the host drops the control as it closes.</summary>
        [DefaultValue(false)]
        public bool Temporary { get; set; }

        /// <summary>The author's own text for the control.</summary>
        [DefaultValue("")]
        public string Tag { get; set; }

        /// <summary>The Tag of the host's control, unique within the module.</summary>
        public string ControlTag { get; set; }

        /// <summary>Counts the control's changes in the designer.</summary>
        [DefaultValue(0), Browsable(false)]
        public int UpdateCounter { get; set; }

        /// <summary>The item types of the Outlook explorer folders the control is meant for.</summary>
        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes OlExplorerItemTypes { get; set; }

        /// <summary>The item types of the Outlook inspectors the control is meant for.</summary>
        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes OlInspectorItemTypes { get; set; }

        /// <summary>What the control does in a folder or an item of another type: shows only, or is enabled only, for its own.</summary>
        [DefaultValue(ADXOLItemTypeAction.adxOlActionNone)]
        public ADXOLItemTypeAction OlItemTypeAction { get; set; }

        /// <summary>The host's control while the control's bar is connected.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ControlObj
        {
            get { return controlObj; }
        }

        [Browsable(false)]
        public ADXCommandBarPopup AsPopup
        {
            get { return this as ADXCommandBarPopup; }
        }

        protected ADXAddinModule Module
        {
            get { return module; }
            set { module = value; }
        }

        /// <summary>The command bar the control is on, through the popups that hold it; null when it is on none.</summary>
        public ADXCommandBar GetCommandBar()
        {
            object owner = collection == null ? null : collection.Owner;
            return owner is ADXCommandBarControl ? ((ADXCommandBarControl)owner).GetCommandBar() : owner as ADXCommandBar;
        }

        internal void SetCollection(ADXBaseControlCollection collection)
        {
            this.collection = collection;
        }

        /// <summary>
        /// Makes the host's control in the host's controls collection: a permanent control left by an
        /// earlier session (same Tag) is taken again, else one is added before the before'th (at the
        /// end for 0). Then the control's properties go to it.
        /// </summary>
        internal virtual void Connect(ADXAddinModule module, object nativeControls, int before)
        {
            this.module = module;
            controlObj = null;
            for (int index = 1; !Temporary && index <= Convert.ToInt32(Globals.Get(nativeControls, "Count")); index++)
            {
                object native = Globals.Invoke(nativeControls, "Item", BindingFlags.GetProperty, index);
                if (Convert.ToString(Globals.Get(native, "Tag")) == ControlTag)
                    controlObj = native;
            }
            added = controlObj == null;
            if (added)
                controlObj = Globals.Invoke(nativeControls, "Add", BindingFlags.InvokeMethod, ControlType, Id, Missing.Value, before > 0 ? (object)before : Missing.Value, Temporary);
            SetNative("Tag", ControlTag);
            if (!BuiltIn || caption.Length > 0)
                SetNative("Caption", caption);
            if (tooltipText.Length > 0)
                SetNative("TooltipText", tooltipText);
            SetNative("Visible", visible);
            SetNative("Enabled", enabled);
            SetNative("BeginGroup", beginGroup);
            OnConnect();
        }

        /// <summary>Sets the control's own properties on the host's control and advises its events.</summary>
        protected virtual void OnConnect()
        {
        }

        /// <summary>Lets the host's control go: deleted when remove is true and the module added it.</summary>
        internal virtual void Disconnect(bool remove)
        {
            foreach (ADXEventSink sink in sinks)
                sink.Dispose();
            sinks.Clear();
            if (remove && added && controlObj != null)
            {
                try
                {
                    Globals.Invoke(controlObj, "Delete", BindingFlags.InvokeMethod);
                }
                catch (Exception e)
                {
                    module.DoError(this, e);
                }
            }
            controlObj = null;
            added = false;
        }

        /// <summary>Advises a sink on the host's control; it is let go when the control disconnects.</summary>
        protected void Advise(ADXEventSink sink, object source)
        {
            if (sink.Advise(source, false))
                sinks.Add(sink);
        }

        /// <summary>Sets a property of the host's control while there is one; the host's refusal goes to the module's errors.</summary>
        protected void SetNative(string property, object value)
        {
            if (controlObj == null)
                return;
            try
            {
                Globals.Invoke(controlObj, property, BindingFlags.SetProperty, value);
            }
            catch (Exception e)
            {
                module.DoError(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && collection != null)
                collection.Remove(this);
            base.Dispose(disposing);
        }
    }
}
