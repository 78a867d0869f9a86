using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The base of the ribbon controls that hold other controls (tabs, groups, split buttons,
    /// context menus, ...): their Controls collection, the types it takes and how many.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultProperty("Controls")]
    public abstract class ADXRibbonContainerControl : ADXRibbonCustomControl
    {
        private readonly ADXRibbonControlCollection controls;
        private readonly int restricted;
        private readonly Type[] allowedTypes;

        /// <param name="restricted">The most controls Controls takes (0: any number).</param>
        /// <param name="allowedTypes">The control types it takes (none given: any).</param>
        protected ADXRibbonContainerControl(int restricted, params Type[] allowedTypes)
        {
            this.restricted = restricted;
            this.allowedTypes = allowedTypes.Length == 0 ? null : allowedTypes;
            controls = new ADXRibbonControlCollection(this, restricted, "Controls");
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("The controls of the control.")]
        public ADXRibbonControlCollection Controls
        {
            get { return controls; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                controls.Dispose();
            base.Dispose(disposing);
        }

        protected override ADXRibbonControlCollection GetControls()
        {
            return controls;
        }

        protected override int GetControlsRestricted()
        {
            return restricted;
        }

        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return allowedTypes;
        }
    }
}
