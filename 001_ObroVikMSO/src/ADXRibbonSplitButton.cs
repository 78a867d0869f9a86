/*
 * Describes the splitButton element, a container whose allowed children are a button, a toggle
 * button or a menu. Id and Size read and write through AsRibbon. GetAttributes starts from the
 * shared control attribute list and strips five callbacks from it before the element is written.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A split button: its Controls hold the button (or toggle button) that acts and the menu that
    /// drops down.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXRibbonSplitButton : ADXRibbonContainerControl
    {
        public ADXRibbonSplitButton(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Passes 2 and the three permitted child types to the base container. Any other control
        /// type is not among those listed.
        /// </summary>
        public ADXRibbonSplitButton()
            : base(2, typeof(ADXRibbonButton), typeof(ADXRibbonToggleButton), typeof(ADXRibbonMenu))
        {
        }

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [DefaultValue(ADXRibbonXControlSize.Regular), Description("Returns or sets the size of the control.")]
        public ADXRibbonXControlSize Size
        {
            get { return AsRibbon.Size; }
            set { AsRibbon.Size = value; }
        }

        protected override string GetXmlType()
        {
            return "splitButton";
        }

        protected override SortedList GetAttributes()
        {
            // GetControlAttributes(true, null) builds the common callback list, and the removals
            // below take out the label, screentip, supertip, image and showImage callbacks.
            // SortedList.Remove does nothing for a key that is absent, so each removal is harmless
            // if the shared list lacks that entry.
            SortedList attributes = GetControlAttributes(true, null);
            attributes.Remove("getLabel");
            attributes.Remove("getScreentip");
            attributes.Remove("getSupertip");
            attributes.Remove("getImage");
            attributes.Remove("getShowImage");
            return attributes;
        }
    }
}
