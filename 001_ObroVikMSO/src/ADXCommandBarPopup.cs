/*
 * Makes a popup on a host command bar and holds a second level of controls in it. Connecting the
 * popup connects its Controls to the popup's host controls, and disconnecting it lets them go
 * first.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command-bar control that drops down its own Controls.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarPopupDesigner))]
    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        private readonly ADXCommandBarPopupControlCollection controls;

        public ADXCommandBarPopup()
        {
            controls = new ADXCommandBarPopupControlCollection(this);
        }

        public ADXCommandBarPopup(IContainer container)
            : this()
        {
            container.Add(this);
        }

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlPopup; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ADXCommandBarPopupControlCollection Controls
        {
            get { return controls; }
        }

        protected override void OnConnect()
        {
            // The children need the popup's host control, so they connect only after the base has
            // made or found it.
            controls.Connect(Module, Globals.Get(ControlObj, "Controls"));
        }

        internal override void Disconnect(bool remove)
        {
            // The children are let go without being deleted one by one; whether the popup itself
            // is deleted is left to the base.
            controls.Disconnect(false);
            base.Disconnect(remove);
        }

        protected override void Dispose(bool disposing)
        {
            // Empties the child collection before the base removes the popup from its own
            // collection.
            if (disposing)
                controls.Clear();
            base.Dispose(disposing);
        }
    }
}
