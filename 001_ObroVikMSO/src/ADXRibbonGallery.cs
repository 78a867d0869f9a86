/*
 * Describes a gallery element whose items and buttons live in two child collections the gallery
 * owns. The XML binds the host's selection to onActionSelected_Callback. For a custom gallery it
 * also binds the item count, ids and images to their callbacks. The chosen item then arrives
 * through DoAction and is raised as OnClick. Because IsStandalone excludes a gallery owner, the
 * gallery's buttons get no getSize.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A gallery: the host asks for its Items through the item callbacks, shows its Controls
    /// (buttons) below them, and OnClick tells which item the user chose.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnClick")]
    public class ADXRibbonGallery : ADXRibbonCustomControl
    {
        /// <summary>
        /// Returned by GetAllowedTypes, so the designer puts only items in Items and only buttons
        /// in Controls.
        /// </summary>
        private static readonly Type[] itemTypes = new Type[] { typeof(ADXRibbonItem) };
        private static readonly Type[] controlTypes = new Type[] { typeof(ADXRibbonButton) };
        private readonly ADXRibbonControlCollection items;
        private readonly ADXRibbonControlCollection controls;

        [Description("Occurs when the user chooses an item.")]
        public event ADXRibbonOnAction_EventHandler OnClick;

        public ADXRibbonGallery(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonGallery()
        {
            // The gallery is passed as owner, which is how its children reach it through
            // collection.Owner; the names match what GetAllowedTypes tests.
            items = new ADXRibbonControlCollection(this, 1000, "Items");
            controls = new ADXRibbonControlCollection(this, 16, "Controls");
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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Items of the gallery.")]
        public ADXRibbonControlCollection Items
        {
            get { return items; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Buttons shown below the items.")]
        public ADXRibbonControlCollection Controls
        {
            get { return controls; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The gallery disposes both collections itself before base disposal.
                items.Dispose();
                controls.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override string GetXmlType()
        {
            return "gallery";
        }

        protected override SortedList GetAttributes()
        {
            SortedList attributes = GetControlAttributes(true, "onActionSelected_Callback");
            // A built-in gallery keeps only what GetControlAttributes gave it, so its items are
            // never asked for.
            if (AsRibbon.IdMso == string.Empty)
            {
                attributes["getItemCount"] = "getItemCount_Callback";
                attributes["getItemID"] = "getItemID_Callback";
                attributes["getItemImage"] = "getItemImage_Callback";
            }
            return attributes;
        }

        protected override ADXRibbonControlCollection GetItems()
        {
            return items;
        }

        protected override ADXRibbonControlCollection GetControls()
        {
            return controls;
        }

        internal override Type[] GetAllowedTypes(string collectionName)
        {
            // Any name other than "Items", not only "Controls", gets the button list.
            return collectionName == "Items" ? itemTypes : controlTypes;
        }

        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // Unlike a text box, the gallery stores nothing from the action; handlers read the
            // choice from e.
            if (OnClick != null)
                RaiseEvent(() => OnClick(this, e));
        }
    }
}
