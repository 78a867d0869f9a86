/*
 * Adds controls to a built-in context menu. The base constructor allows up to 1000 children of the
 * listed types. The element is written as contextMenu and carries only the idMso attribute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Controls added to a built-in context menu (IdMso), a component of the module written into
    /// the contextMenus of the customUI (2010 and later hosts).
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXRibbonContextMenu : ADXRibbonContainerControl
    {
        public ADXRibbonContextMenu(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Controls beyond 1000, or of any type not listed here, are rejected by the Controls
        /// collection.
        /// </summary>
        public ADXRibbonContextMenu()
            : base(1000, typeof(ADXRibbonButton), typeof(ADXRibbonToggleButton), typeof(ADXRibbonCheckBox), typeof(ADXRibbonMenu), typeof(ADXRibbonDynamicMenu), typeof(ADXRibbonMenuSeparator), typeof(ADXRibbonGallery), typeof(ADXRibbonSplitButton))
        {
        }

        [DefaultValue(""), Description("The Id of the built-in context menu.")]
        public string IdMso
        {
            get { return AsRibbon.IdMso; }
            set { AsRibbon.IdMso = value; }
        }

        protected override string GetXmlType()
        {
            return "contextMenu";
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = new SortedList();
            // The element carries only idMso and no id, so the built-in menu is the target; an
            // empty IdMso is still written as is.
            attributes["idMso"] = IdMso;
            return attributes;
        }
    }
}
