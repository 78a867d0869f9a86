/*
 * Writes a tab group as a group element. Its label, tips and visibility come from callbacks, or
 * from fixed values for a built-in group, and it carries no image attributes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A group of a ribbon tab, holding the tab's controls.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXRibbonGroup : ADXRibbonContainerControl
    {
        public ADXRibbonGroup(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonGroup()
            : base(0)
        {
        }

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon group.")]
        public string IdMso
        {
            get { return AsRibbon.IdMso; }
            set { AsRibbon.IdMso = value; }
        }

        [DefaultValue(""), Localizable(true), Description("The caption string of the group.")]
        public string Caption
        {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }

        protected override string GetXmlType()
        {
            return "group";
        }

        protected override SortedList GetAttributes()
        {
            // false keeps out getImage, getShowImage, getShowLabel, imageMso and getSize, so a
            // group never gets a size callback even when standalone.
            SortedList attributes = GetControlAttributes(false, null);
            // Only the callback is dropped: a built-in group still carries its literal enabled
            // attribute.
            attributes.Remove("getEnabled");
            return attributes;
        }
    }
}
