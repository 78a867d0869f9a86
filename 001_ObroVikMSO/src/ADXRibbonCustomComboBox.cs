/*
 * Gives the ribbon's text-entry controls their shared behaviour. The XML they write binds getText
 * and onChange to the module's callbacks. The text the host reports is stored before any OnChange
 * handler runs, so handlers already read the new Text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The base of the ribbon's text boxes: the host shows Text (getText) and reports what the user
    /// typed (onChange), which becomes Text before OnChange occurs.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnChange")]
    public abstract class ADXRibbonCustomComboBox : ADXRibbonCustomControl
    {
        [Description("Occurs when the user changes the text.")]
        public event ADXRibbonOnAction_EventHandler OnChange;

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon control.")]
        public string IdMso
        {
            get { return AsRibbon.IdMso; }
            set { AsRibbon.IdMso = value; }
        }

        [DefaultValue(""), Localizable(true), Description("The caption string of the control.")]
        public string Caption
        {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }

        [DefaultValue(""), Description("The text in the box.")]
        public string Text
        {
            get { return AsRibbon.Text; }
            set { AsRibbon.Text = value; }
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = GetControlAttributes(true, null);
            // getSize is dropped even where GetControlAttributes added it for a box standing in a
            // group, so the box's size is never read through a callback.
            attributes.Remove("getSize");
            // A box that reuses a built-in one (IdMso set) gets neither callback, so its text is
            // never read from Text or reported to OnChange.
            if (IdMso == string.Empty)
            {
                attributes["getText"] = "getText_Callback";
                attributes["onChange"] = "OnChange_Callback";
            }
            return attributes;
        }

        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // Writing through AsRibbon.Text runs SetProperty, so a changed text makes a loaded
            // ribbon read getText again; the text is stored even when no handler is attached.
            AsRibbon.Text = e.Text;
            if (OnChange != null)
                RaiseEvent(() => OnChange(this, e));
        }
    }
}
