using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// What the module adds to the backstage view (the File tab of 2010 and later hosts): its
    /// Controls, and OnShow and OnHide as the user opens and leaves the view.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXBackstageView : ADXRibbonContainerControl
    {
        [Description("Occurs when the backstage view is shown.")]
        public event ADXBackstageEventHandler OnShow;

        [Description("Occurs when the backstage view is hidden.")]
        public event ADXBackstageEventHandler OnHide;

        public ADXBackstageView(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXBackstageView()
            : base(0)
        {
        }

        protected override string GetXmlType()
        {
            return "backstage";
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = new SortedList();
            attributes["onShow"] = "backstageOnShow_Callback";
            attributes["onHide"] = "backstageOnHide_Callback";
            return attributes;
        }

        internal void DoInternalOnShow(object context)
        {
            if (OnShow != null)
                RaiseEvent(() => OnShow(this, context));
        }

        internal void DoInternalOnHide(object context)
        {
            if (OnHide != null)
                RaiseEvent(() => OnHide(this, context));
        }
    }

    /// <summary>Context is the host window whose backstage view is shown or hidden.</summary>
    [ComVisible(false)]
    public delegate void ADXBackstageEventHandler(object sender, object context);
}
