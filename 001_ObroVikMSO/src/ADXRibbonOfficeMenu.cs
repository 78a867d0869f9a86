/*
 * Describes the officeMenu element of the ribbon XML as a container control whose own element
 * carries no attributes. The designer constructor chains to the parameterless one, which passes
 * its argument to the base container.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Controls added to the Office button's menu (2007 hosts), a component of the module.</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXRibbonOfficeMenu : ADXRibbonContainerControl
    {
        public ADXRibbonOfficeMenu(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonOfficeMenu()
            : base(1000)
        {
        }

        protected override string GetXmlType()
        {
            return "officeMenu";
        }

        protected override SortedList GetAttributes()
        {
            // A new empty list is returned on each call, so nothing a caller adds to it is kept
            // for the next call.
            return new SortedList();
        }
    }
}
