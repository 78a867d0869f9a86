using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The controls of a command bar (or of a popup): created by type, found by tag, and, while the
    /// owner is connected to the host, each with its host control in the owner's host controls.
    /// </summary>
    [ComVisible(false)]
    public class ADXCommandBarControlCollection : ADXBaseControlCollection
    {
        private readonly object owner;
        private ADXAddinModule module;
        private object nativeControls;

        public ADXCommandBarControlCollection(ADXCommandBar owner)
            : this((object)owner)
        {
        }

        protected ADXCommandBarControlCollection(object owner)
        {
            this.owner = owner;
        }

        public override object Owner
        {
            get { return owner; }
        }

        /// <summary>Creates a control of the type; before is 1-based, 0 for the end.</summary>
        public override ADXCommandBarControl Add(Type controlType, string controlTag, int id, int before, bool temporary)
        {
            ADXCommandBarControl control = (ADXCommandBarControl)Activator.CreateInstance(controlType);
            control.ControlTag = controlTag;
            control.Id = id;
            control.Temporary = temporary;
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
                ADXCommandBarControl found = recursive && this[i].AsPopup != null ? this[i].AsPopup.Controls.Find(match, true) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>A control joins the collection (however it was added) and, while connected, the host's bar.</summary>
        protected override void OnInsertComplete(int index, object value)
        {
            ADXCommandBarControl control = (ADXCommandBarControl)value;
            control.SetCollection(this);
            if (nativeControls != null)
                ConnectControl(control, index + 1 < Count ? index + 1 : 0);
            base.OnInsertComplete(index, value);
        }

        protected override void RemoveControl(ADXCommandBarControl control)
        {
            if (nativeControls != null)
                control.Disconnect(true);
        }

        /// <summary>Makes the host's controls of the collection's controls in the host's controls collection.</summary>
        internal void Connect(ADXAddinModule module, object nativeControls)
        {
            this.module = module;
            this.nativeControls = nativeControls;
            for (int i = 0; i < Count; i++)
                ConnectControl(this[i], 0);
        }

        /// <summary>Lets the host's controls go; with remove, the temporary ones the module added are deleted.</summary>
        internal void Disconnect(bool remove)
        {
            nativeControls = null;
            for (int i = 0; i < Count; i++)
                this[i].Disconnect(remove && this[i].Temporary);
        }

        private void ConnectControl(ADXCommandBarControl control, int before)
        {
            try
            {
                control.Connect(module, nativeControls, before);
            }
            catch (Exception e)
            {
                module.DoError(control, e);
            }
        }
    }
}
