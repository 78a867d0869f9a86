/*
 * Describes a ribbon check box element whose Caption and Pressed values live in AsRibbon. The XML
 * gets the state action callback plus a getPressed callback, so the host can both report and query
 * the checked state. DoInternalAction stores the host's reported state first, then raises OnClick.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A ribbon check box; OnClick occurs when the user checks or clears it.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnClick")]
    public class ADXRibbonCheckBox : ADXRibbonCustomControl
    {
        [Description("Occurs when the user checks or clears the check box.")]
        public event ADXRibbonOnAction_EventHandler OnClick;

        public ADXRibbonCheckBox(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonCheckBox()
        {
        }

        [DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }

        [DefaultValue(""), Localizable(true), Description("The caption string of the control.")]
        public string Caption
        {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }

        [DefaultValue(false), Description("True if the check box is checked.")]
        public bool Pressed
        {
            get { return AsRibbon.Pressed; }
            set { AsRibbon.Pressed = value; }
        }

        protected override string GetXmlType()
        {
            return "checkBox";
        }

        protected override SortedList GetAttributes()
        {
            // The false flag and the state callback set the check box apart from the button, which
            // passes true and the common callback.
            SortedList attributes = GetControlAttributes(false, "onActionState_Callback");
            // The host calls getPressed to read the checked state back when it draws the box.
            attributes["getPressed"] = "getPressed_Callback";
            return attributes;
        }

        /// <summary>The host's new state becomes the box's Pressed before OnClick.</summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // The new state is stored even when no OnClick handler is attached.
            AsRibbon.Pressed = e.Pressed;
            if (OnClick != null)
                RaiseEvent(() => OnClick(this, e));
        }
    }
}
