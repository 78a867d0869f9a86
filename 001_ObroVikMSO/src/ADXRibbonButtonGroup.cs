/*
 * Describes a ribbon buttonGroup element, which holds a row of controls. The base constructor sets
 * no limit on how many controls it holds but restricts them to the listed types. Only the id and
 * the visibility callback are written as attributes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A row of buttons, menus and split buttons shown together in a group.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXRibbonButtonGroup : ADXRibbonContainerControl
    {
        public ADXRibbonButtonGroup(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// The 0 means any number of controls. Types outside this list fail the Controls
        /// collection's validation when they are added.
        /// </summary>
        public ADXRibbonButtonGroup()
            : base(0, typeof(ADXRibbonButton), typeof(ADXRibbonToggleButton), typeof(ADXRibbonMenu), typeof(ADXRibbonDynamicMenu), typeof(ADXRibbonSplitButton), typeof(ADXRibbonGallery))
        {
        }

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        protected override string GetXmlType()
        {
            return "buttonGroup";
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = new SortedList();
            AddIdAttribute(attributes);
            // Visibility is the only dynamic attribute a button group gets; it has no caption or
            // image callbacks.
            attributes["getVisible"] = "getVisible_Callback";
            return attributes;
        }
    }
}
