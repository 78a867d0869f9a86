/*
 * Provides a ribbon button component whose properties read and write the shared AsRibbon state.
 * When the ribbon XML is built, GetXmlType picks the element name and GetAttributes fills in the
 * attribute-to-callback map. When the host reports an action, DoInternalAction forwards it to
 * OnClick handlers through RaiseEvent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>A ribbon button; OnClick occurs when the user clicks it.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnClick")]
    public class ADXRibbonButton : ADXRibbonCustomControl
    {
        [Description("Occurs when the user clicks the button.")]
        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>
        /// Chains to the parameterless constructor first, then adds the button to the designer
        /// container.
        /// </summary>
        public ADXRibbonButton(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonButton()
        {
        }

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

        [DefaultValue(""), Localizable(true), Description("The description of the control, shown in menus.")]
        public string Description
        {
            get { return AsRibbon.Description; }
            set { AsRibbon.Description = value; }
        }

        /// <summary>
        /// A value of -1 means no ImageList index is chosen.
        /// </summary>
        [DefaultValue(-1), Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
        public int Image
        {
            get { return AsRibbon.Image; }
            set { AsRibbon.Image = value; }
        }

        [DefaultValue(null), Description("The ImageList component providing images for the control.")]
        public ImageList ImageList
        {
            get { return AsRibbon.ImageList; }
            set { AsRibbon.ImageList = value; }
        }

        [DefaultValue(""), Description("The Id of a built-in image.")]
        public string ImageMso
        {
            get { return AsRibbon.ImageMso; }
            set { AsRibbon.ImageMso = value; }
        }

        [DefaultValue(ADXRibbonXControlSize.Regular), Description("Returns or sets the size of the control.")]
        public ADXRibbonXControlSize Size
        {
            get { return AsRibbon.Size; }
            set { AsRibbon.Size = value; }
        }

        protected override string GetXmlType()
        {
            // A built-in button placed in a custom container is written as a generic control
            // element. For example, an IdMso of "Copy" inside an owner whose own IdMso is empty,
            // with IsStandalone true, gives "control". The same button in design mode, or outside
            // any collection, gives "button".
            if (IdMso != string.Empty && !DesignMode && AsRibbon.Collection != null && AsRibbon.Collection.Owner.AsRibbon.IdMso == string.Empty && IsStandalone)
                return "control";
            return "button";
        }

        protected override SortedList GetAttributes()
        {
            // Buttons route their action through the common action callback, while the check box
            // uses the state callback.
            SortedList attributes = GetControlAttributes(true, "onActionCommon_Callback");
            // As for a menu: a description shows in menus, but not in the Office menu or a context menu.
            IADXRibbonComponent root = AsRibbon.Root;
            // The getDescription callback is added only for custom buttons (empty IdMso) whose
            // direct owner is an ADXRibbonMenu.
            if (IdMso == string.Empty && AsRibbon.Collection != null && AsRibbon.Collection.Owner is ADXRibbonMenu && !(root is ADXRibbonOfficeMenu) && !(root is ADXRibbonContextMenu))
                attributes["getDescription"] = "getDescription_Callback";
            return attributes;
        }

        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // When no handler is attached, the action is dropped without calling RaiseEvent.
            if (OnClick != null)
                RaiseEvent(() => OnClick(this, e));
        }
    }
}
