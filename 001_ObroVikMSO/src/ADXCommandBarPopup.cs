using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command-bar control that drops down its own Controls.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        private readonly ADXCommandBarPopupControlCollection controls;

        public ADXCommandBarPopup()
        {
            controls = new ADXCommandBarPopupControlCollection(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ADXBaseControlCollection Controls
        {
            get { return controls; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                controls.Clear();
            base.Dispose(disposing);
        }
    }

    /// <summary>The controls of a popup: created by type, found by tag.</summary>
    [ComVisible(false)]
    public class ADXCommandBarPopupControlCollection : ADXBaseControlCollection
    {
        private readonly ADXCommandBarPopup owner;

        public ADXCommandBarPopupControlCollection(ADXCommandBarPopup owner)
        {
            this.owner = owner;
        }

        public override object Owner
        {
            get { return owner; }
        }

        public override ADXCommandBarControl Add(Type controlType, string controlTag, int id, int before, bool temporary)
        {
            ADXCommandBarControl control = (ADXCommandBarControl)Activator.CreateInstance(controlType);
            control.ControlTag = controlTag;
            control.SetCollection(this);
            if (before > 0 && before <= Count)
                List.Insert(before - 1, control);
            else
                List.Add(control);
            return control;
        }

        public override ADXCommandBarControl GetControlByTag(string tag, bool recursive)
        {
            return Find(control => control.Tag == tag, recursive);
        }

        public override ADXCommandBarControl GetControlByControlTag(string controlTag, bool recursive)
        {
            return Find(control => control.ControlTag == controlTag, recursive);
        }

        private ADXCommandBarControl Find(Predicate<ADXCommandBarControl> match, bool recursive)
        {
            for (int i = 0; i < Count; i++)
            {
                if (match(this[i]))
                    return this[i];
                ADXCommandBarControl found = recursive && this[i].AsPopup != null ? ((ADXCommandBarPopupControlCollection)this[i].AsPopup.Controls).Find(match, true) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        protected override void RemoveControl(ADXCommandBarControl control)
        {
        }
    }
}
