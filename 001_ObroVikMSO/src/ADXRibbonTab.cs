using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A ribbon tab: a component of the module (written into the ribbon's tabs) or a tab of a tab
    /// collection or tab set. It holds the groups; with IdMso set it adds them to a built-in tab.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXRibbonTab : ADXRibbonContainerControl
    {
        public ADXRibbonTab(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonTab()
            : base(0, typeof(ADXRibbonGroup))
        {
        }

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon tab.")]
        public string IdMso
        {
            get { return AsRibbon.IdMso; }
            set { AsRibbon.IdMso = value; }
        }

        [DefaultValue(""), Localizable(true), Description("The caption string of the tab.")]
        public string Caption
        {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }

        protected override string GetXmlType()
        {
            return "tab";
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = GetControlAttributes(false, null);
            attributes.Remove("getScreentip");
            attributes.Remove("getSupertip");
            attributes.Remove("getEnabled");
            return attributes;
        }
    }
}
