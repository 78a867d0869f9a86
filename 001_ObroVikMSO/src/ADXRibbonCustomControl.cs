/*
 * Holds the state every ribbon control shares and turns it into the attributes of its customUI
 * element. Property setters store values, and through SetProperty they ask a loaded ribbon to
 * re-read a control whose XML reads that value by callback. A control's place in the tree comes
 * from the collection that holds it, and GetRoot, IsDesignMode and IsStandalone walk up through
 * collection.Owner. Subclasses supply GetXmlType and GetAttributes, mostly by calling
 * GetControlAttributes and adjusting its result, and override DoInternalAction to store or raise
 * what the host reports.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// The base of every ribbon control: it stores the properties that the controls show under their
    /// own names (through AsRibbon), knows its place in the control tree, and says how it is written
    /// into the customUI XML (GetXmlType, GetAttributes, GetControls). The module's callbacks reach a
    /// control's values and events through DoChangeProperty, DoAction and DoCreateMenu.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [ComVisible(false)]
    public abstract class ADXRibbonCustomControl : Component, IADXRibbonComponent
    {
        /// <summary>
        /// Every control starts with this set of ribbons. The DefaultValue on Ribbons uses the same
        /// constant, so the designer writes Ribbons only when it differs from this set.
        /// </summary>
        internal const ADXRibbons DefaultRibbons = ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation | ADXRibbons.msrInfoPathDesigner | ADXRibbons.msrInfoPathFiller | ADXRibbons.msrInfoPathPrintPreview | ADXRibbons.msrProjectProject | ADXRibbons.msrVisioDrawing;

        /// <summary>
        /// Every string field starts empty and every string setter turns null into empty, so the
        /// code compares them with string.Empty and never checks them for null.
        /// </summary>
        private string id = string.Empty;
        private string idMso = string.Empty;
        /// <summary>
        /// When set, the interface's IdMso returns id instead of idMso, so the control's own Id
        /// names the built-in control it reuses.
        /// </summary>
        private bool builtIn;
        private ADXRibbons ribbons = DefaultRibbons;
        private int tag;
        private string label = string.Empty;
        private bool showLabel = true;
        private string description = string.Empty;
        private string screenTip = string.Empty;
        private string superTip = string.Empty;
        private string keyTip = string.Empty;
        private string title = string.Empty;
        private string text = string.Empty;
        private bool enabled = true;
        private bool visible = true;
        private bool pressed;
        private bool showImage = true;
        private ADXRibbonXControlSize size = ADXRibbonXControlSize.Regular;
        /// <summary>
        /// -1 means no image index; GetControlAttributes writes getImage only when this is 0 or
        /// more or when glyph is set.
        /// </summary>
        private int image = -1;
        private ImageList imageList;
        private Color imageTransparentColor = Color.Transparent;
        /// <summary>
        /// An image given directly; when it is not null, it also makes GetControlAttributes write
        /// getImage, whatever value image holds.
        /// </summary>
        private object glyph;
        private string imageMso = string.Empty;
        private string insertAfterMso = string.Empty;
        private string insertAfterQ = string.Empty;
        private string insertBeforeMso = string.Empty;
        private string insertBeforeQ = string.Empty;
        private bool useNamespace;
        /// <summary>
        /// Set through the interface's ADXModule. While it is null, SetProperty changes no ribbon
        /// and DoError rethrows instead of reporting.
        /// </summary>
        private ADXAddinModule module;
        /// <summary>
        /// The collection holding this control, set through the interface's Collection; null makes
        /// the control the root of its own tree.
        /// </summary>
        private ADXRibbonControlCollection collection;
        /// <summary>
        /// Written by SetUniqueId and read by AddIdAttribute, which appends it to the id when it is
        /// non-zero.
        /// </summary>
        private int uniqueId;

        /// <summary>
        /// Occurs when the ribbon asks for a property of the control, so that a handler can give
        /// another value for the window (Context) it asks for.
        /// </summary>
        [Description("Occurs when the ribbon asks for a property of the control.")]
        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        /// <summary>The ribbons the control is shown on (the designer sets it on every control of a tree).</summary>
        [DefaultValue(DefaultRibbons), Description("Ribbon types for which the control will be shown.")]
        public ADXRibbons Ribbons
        {
            get { return ribbons; }
            set { ribbons = value; }
        }

        #region properties the older controls override

        [Browsable(false)]
        public virtual bool BuiltIn
        {
            get { return builtIn; }
            set { builtIn = value; }
        }

        [DefaultValue(""), Localizable(true)]
        public virtual string Label
        {
            get { return label; }
            // null becomes empty before the compare in SetProperty, so setting null on an empty
            // label counts as no change.
            set { SetProperty(ref label, value ?? string.Empty, "getLabel"); }
        }

        [DefaultValue(true)]
        public virtual bool ShowLabel
        {
            get { return showLabel; }
            set { SetProperty(ref showLabel, value, "getShowLabel"); }
        }

        [DefaultValue(true)]
        public virtual bool Enabled
        {
            get { return enabled; }
            set { SetProperty(ref enabled, value, "getEnabled"); }
        }

        [DefaultValue(true)]
        public virtual bool Visible
        {
            get { return visible; }
            set { SetProperty(ref visible, value, "getVisible"); }
        }

        [DefaultValue(""), Localizable(true)]
        public virtual string KeyTip
        {
            get { return keyTip; }
            set { SetProperty(ref keyTip, value ?? string.Empty, "getKeytip"); }
        }

        [DefaultValue(""), Localizable(true)]
        public virtual string ScreenTip
        {
            get { return screenTip; }
            set { SetProperty(ref screenTip, value ?? string.Empty, "getScreentip"); }
        }

        [DefaultValue(""), Localizable(true)]
        public virtual string SuperTip
        {
            get { return superTip; }
            set { SetProperty(ref superTip, value ?? string.Empty, "getSupertip"); }
        }

        [DefaultValue("")]
        public virtual string InsertAfterMso
        {
            get { return insertAfterMso; }
            // Unlike the properties above, the insert positions bypass SetProperty, so changing
            // one never makes the host re-read the control.
            set { insertAfterMso = value ?? string.Empty; }
        }

        [DefaultValue("")]
        public virtual string InsertAfterQ
        {
            get { return insertAfterQ; }
            set { insertAfterQ = value ?? string.Empty; }
        }

        [DefaultValue("")]
        public virtual string InsertBeforeMso
        {
            get { return insertBeforeMso; }
            set { insertBeforeMso = value ?? string.Empty; }
        }

        [DefaultValue("")]
        public virtual string InsertBeforeQ
        {
            get { return insertBeforeQ; }
            set { insertBeforeQ = value ?? string.Empty; }
        }

        #endregion

        #region tree

        [Browsable(false)]
        public IADXRibbonComponent AsRibbon
        {
            // Returns the control itself as the interface. This reaches the explicitly implemented
            // members, such as Id, Text and Tag, that the class does not expose under those names.
            get { return this; }
        }

        [Browsable(false)]
        public ADXRibbonSplitButton AsRibbonSplitButton
        {
            // null when the control is of any other type.
            get { return this as ADXRibbonSplitButton; }
        }

        internal IADXRibbonComponent Root
        {
            get { return GetRoot(); }
        }

        internal bool IsDesignMode
        {
            // True when this component, or any owner up the tree, is in design mode, because each
            // step reads its owner's IsDesignMode.
            get { return DesignMode || (collection != null && collection.Owner.IsDesignMode); }
        }

        /// <summary>The number that tells this control's copies in several context menus apart (0: none).</summary>
        protected int GetUniqueId()
        {
            return uniqueId;
        }

        internal void SetUniqueId(int value)
        {
            uniqueId = value;
        }

        #endregion

        #region what the controls give

        protected abstract string GetXmlType();

        protected abstract SortedList GetAttributes();

        /// <summary>The root of the tree the control stands in; a control in no collection is its own.</summary>
        protected virtual IADXRibbonComponent GetRoot()
        {
            // Each step returns the owner's Root, which runs the owner's GetRoot. The walk
            // therefore climbs one collection at a time and stops at the first control that no
            // collection holds.
            return collection == null ? this : collection.Owner.Root;
        }

        protected virtual ADXRibbonControlCollection GetControls()
        {
            // null means the control has no such child collection. Container types override the
            // getters they have, as the gallery does with GetItems and GetControls.
            return null;
        }

        protected virtual ADXRibbonControlCollection GetItems()
        {
            return null;
        }

        protected virtual ADXRibbonControlCollection GetFirstColumn()
        {
            return null;
        }

        protected virtual ADXRibbonControlCollection GetSecondColumn()
        {
            return null;
        }

        protected virtual ADXRibbonControlCollection GetPrimaryItem()
        {
            return null;
        }

        protected virtual ADXRibbonControlCollection GetTopItems()
        {
            return null;
        }

        protected virtual ADXRibbonControlCollection GetBottomItems()
        {
            return null;
        }

        /// <summary>
        /// The id attribute of a custom control: idQ "default:Id" when the module qualifies its ids,
        /// else Id, with the suffix of its context-menu copy when it has one.
        /// </summary>
        internal void AddIdAttribute(SortedList attributes)
        {
            // The qualified form wins: with a non-empty Namespace the id is written as idQ and
            // uniqueId is not added. For example, id "btn" with uniqueId 3 and no namespace gives
            // id "btn_adx_context_menu_3".
            if (module != null && module.Namespace != string.Empty)
                attributes["idQ"] = "default:" + id;
            else if (uniqueId != 0)
                attributes["id"] = id + "_adx_context_menu_" + uniqueId.ToString();
            else
                attributes["id"] = id;
        }

        /// <summary>
        /// Stores a property's value. When it changes while the module is connected and its ribbon loaded,
        /// and the control's XML reads the property through the callback attribute given (getLabel,
        /// getEnabled, ...), the host is told through the module's IRibbonUI to ask the control again,
        /// by the id the XML gave it (an idQ's own part). The host's ribbon may not hold the control
        /// (it is written for the ribbons its Ribbons names): what the host answers is let go.
        /// </summary>
        private void SetProperty<T>(ref T field, T value, string callback)
        {
            // The static Equals compares boxed values for value types and calls Equals for
            // references, so two distinct but equal strings count as unchanged.
            bool changed = !Equals(field, value);
            // The field is written before the checks, so the value is kept even when the host
            // cannot be told. GetAttributes below also sees the new value: setting Image from -1
            // to 2 makes getImage appear, and the control is invalidated.
            field = value;
            if (!changed || module == null || module.RibbonUI == null)
                return;
            try
            {
                SortedList attributes = GetAttributes();
                // Only a control whose current attributes bind this callback is invalidated. id is
                // tried before idQ, and a control written with idMso alone yields null.
                string controlId = attributes == null || !attributes.Contains(callback) ? null : (string)attributes["id"] ?? (string)attributes["idQ"];
                if (controlId != null)
                    module.RibbonUI.InvalidateControl(controlId.Substring(controlId.IndexOf(':') + 1));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The attributes most controls share. A control that reuses a built-in one (IdMso) gets
        /// idMso and its fixed label and state; any other gets its id and the callbacks that read
        /// its label, tips, state (and image when image is true), and onAction when given. Then the
        /// first insert position set, the imageMso, and getSize where the control stands on its own.
        /// </summary>
        internal SortedList GetControlAttributes(bool image, string onAction)
        {
            SortedList attributes = new SortedList();
            IADXRibbonComponent c = this;
            // This is the interface's IdMso, which returns Id for a BuiltIn control.
            if (c.IdMso != string.Empty)
            {
                attributes["idMso"] = c.IdMso;
                // A built-in control inside a built-in owner gets idMso alone: no label, state,
                // insert position, imageMso or getSize.
                if (collection != null && collection.Owner.AsRibbon.IdMso != string.Empty)
                    return attributes;
                if (c.Caption != string.Empty)
                    attributes["label"] = c.Caption;
                // Built-in controls carry enabled and visible as fixed values rather than
                // callbacks. SetProperty therefore finds no getEnabled or getVisible to invalidate
                // for them.
                attributes["enabled"] = c.Enabled ? "true" : "false";
                attributes["visible"] = c.Visible ? "true" : "false";
            }
            else
            {
                AddIdAttribute(attributes);
                attributes["getLabel"] = "getLabel_Callback";
                attributes["getScreentip"] = "getScreenTip_Callback";
                attributes["getSupertip"] = "getSuperTip_Callback";
                attributes["getKeytip"] = "getKeytip_Callback";
                attributes["getEnabled"] = "getEnabled_Callback";
                attributes["getVisible"] = "getVisible_Callback";
                if (image)
                {
                    // An index of 0 or more, or any glyph, asks for getImage. With neither, the
                    // attribute is left out, but getShowImage and getShowLabel are still written.
                    if (c.Image >= 0 || c.Glyph != null)
                        attributes["getImage"] = "getImage_Callback";
                    attributes["getShowImage"] = "getShowImage_Callback";
                    attributes["getShowLabel"] = "getShowLabel_Callback";
                }
                if (onAction != null)
                    attributes["onAction"] = onAction;
            }
            // Only the first position set is written, in this order. For example, with both
            // InsertAfterMso and InsertBeforeQ set, only insertAfterMso appears.
            if (c.InsertAfterIdMso != string.Empty)
                attributes["insertAfterMso"] = c.InsertAfterIdMso;
            else if (c.InsertAfterId != string.Empty)
                attributes["insertAfterQ"] = c.InsertAfterId;
            else if (c.InsertBeforeIdMso != string.Empty)
                attributes["insertBeforeMso"] = c.InsertBeforeIdMso;
            else if (c.InsertBeforeId != string.Empty)
                attributes["insertBeforeQ"] = c.InsertBeforeId;
            // imageMso is written for built-in and custom controls alike, but only when the caller
            // asked for image attributes.
            if (image && c.ImageMso != string.Empty)
                attributes["imageMso"] = c.ImageMso;
            // getSize goes only to a control standing in a group. Inside a menu, split button,
            // button group, gallery, or either menu root, it is left out.
            if (image && IsStandalone)
                attributes["getSize"] = "getSize_Callback";
            return attributes;
        }

        /// <summary>Whether the control stands in a group rather than in a menu, split button or button group.</summary>
        internal bool IsStandalone
        {
            get
            {
                // A control in no collection has no owner, and it is standalone unless it is
                // itself an office menu or context menu.
                ADXRibbonCustomControl owner = collection == null ? null : collection.Owner;
                IADXRibbonComponent root = GetRoot();
                // The owner test looks one level up, while the root tests cover every depth. A
                // button in a menu fails on its owner, and any control under a context menu root
                // fails on the root however deep it stands.
                return !(owner is ADXRibbonMenu) && !(owner is ADXRibbonSplitButton) && !(owner is ADXRibbonButtonGroup)
                    && !(owner is ADXRibbonGallery) && !(root is ADXRibbonOfficeMenu) && !(root is ADXRibbonContextMenu);
            }
        }

        protected virtual bool GetDisposed()
        {
            return false;
        }

        /// <summary>Whether the designer may move the control to another collection.</summary>
        protected virtual bool GetMovable()
        {
            return true;
        }

        /// <summary>The most controls the control's Controls collection takes (0: no limit).</summary>
        protected virtual int GetControlsRestricted()
        {
            return 0;
        }

        /// <summary>The control types a child collection takes; null takes any.</summary>
        internal virtual Type[] GetAllowedTypes(string collectionName)
        {
            return null;
        }

        /// <summary>
        /// Receives the host's action for this control through DoAction. The base ignores it;
        /// derived controls store the reported value or raise their event here.
        /// </summary>
        protected virtual void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
        }

        /// <summary>
        /// Receives DoCreateMenu; the base does nothing.
        /// </summary>
        protected virtual void DoInternalCreateMenu(ADXRibbonOnCreateMenuEventArgs e)
        {
        }

        /// <summary>Calls an event's handlers; their exception goes to DoError.</summary>
        internal void RaiseEvent(Action handlers)
        {
            try
            {
                // All handlers run through one delegate call, so when one throws, the ones after
                // it are not called and the exception goes to DoError.
                handlers();
            }
            catch (Exception ex)
            {
                DoError(ex);
            }
        }

        /// <summary>Reports a handler's exception through the module, or throws it when there is no module.</summary>
        internal void DoError(Exception e)
        {
            if (module == null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            module.DoError(this, ADXExternalException.Wrap(e));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Asks the holding collection to remove this control only on an explicit dispose, not
            // when called from a finalizer.
            if (disposing && collection != null)
                collection.Remove(this);
            base.Dispose(disposing);
        }

        #region IADXRibbonComponent

        string IADXRibbonComponent.Id
        {
            get { return id; }
            set { id = value ?? string.Empty; }
        }

        string IADXRibbonComponent.IdMso
        {
            // With BuiltIn set, Id doubles as the built-in id and the stored idMso is ignored; the
            // setter still writes idMso.
            get { return BuiltIn ? id : idMso; }
            set { idMso = value ?? string.Empty; }
        }

        bool IADXRibbonComponent.BuiltIn
        {
            get { return BuiltIn; }
            set { BuiltIn = value; }
        }

        ADXRibbons IADXRibbonComponent.Ribbons
        {
            get { return ribbons; }
            set { ribbons = value; }
        }

        int IADXRibbonComponent.Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        string IADXRibbonComponent.Caption
        {
            // Caption, ShowCaption, ScreenTip, SuperTip, KeyTip, Enabled and Visible forward to
            // the virtual properties, so an override in a derived control also serves the
            // interface.
            get { return Label; }
            set { Label = value; }
        }

        bool IADXRibbonComponent.ShowCaption
        {
            get { return ShowLabel; }
            set { ShowLabel = value; }
        }

        string IADXRibbonComponent.Description
        {
            get { return description; }
            // Description, Title, Text, Pressed, ShowImage, Size and the image values pass through
            // SetProperty with the callback attribute that reads them. The four image values all
            // invalidate through getImage.
            set { SetProperty(ref description, value ?? string.Empty, "getDescription"); }
        }

        string IADXRibbonComponent.ScreenTip
        {
            get { return ScreenTip; }
            set { ScreenTip = value; }
        }

        string IADXRibbonComponent.SuperTip
        {
            get { return SuperTip; }
            set { SuperTip = value; }
        }

        string IADXRibbonComponent.KeyTip
        {
            get { return KeyTip; }
            set { KeyTip = value; }
        }

        string IADXRibbonComponent.Title
        {
            get { return title; }
            set { SetProperty(ref title, value ?? string.Empty, "getTitle"); }
        }

        string IADXRibbonComponent.Text
        {
            get { return text; }
            set { SetProperty(ref text, value ?? string.Empty, "getText"); }
        }

        bool IADXRibbonComponent.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        bool IADXRibbonComponent.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        bool IADXRibbonComponent.Pressed
        {
            get { return pressed; }
            set { SetProperty(ref pressed, value, "getPressed"); }
        }

        bool IADXRibbonComponent.ShowImage
        {
            get { return showImage; }
            set { SetProperty(ref showImage, value, "getShowImage"); }
        }

        ADXRibbonXControlSize IADXRibbonComponent.Size
        {
            get { return size; }
            set { SetProperty(ref size, value, "getSize"); }
        }

        int IADXRibbonComponent.Image
        {
            get { return image; }
            set { SetProperty(ref image, value, "getImage"); }
        }

        ImageList IADXRibbonComponent.ImageList
        {
            get { return imageList; }
            set { SetProperty(ref imageList, value, "getImage"); }
        }

        Color IADXRibbonComponent.ImageTransparentColor
        {
            get { return imageTransparentColor; }
            set { SetProperty(ref imageTransparentColor, value, "getImage"); }
        }

        object IADXRibbonComponent.Glyph
        {
            get { return glyph; }
            set { SetProperty(ref glyph, value, "getImage"); }
        }

        string IADXRibbonComponent.ImageMso
        {
            get { return imageMso; }
            // ImageMso is written into the XML as a fixed attribute, so its setter does not
            // invalidate the control.
            set { imageMso = value ?? string.Empty; }
        }

        string IADXRibbonComponent.InsertAfterIdMso
        {
            // InsertAfterIdMso and InsertAfterMso reach the same stored value, and so does each of
            // the other three pairs.
            get { return InsertAfterMso; }
            set { InsertAfterMso = value; }
        }

        string IADXRibbonComponent.InsertAfterId
        {
            get { return InsertAfterQ; }
            set { InsertAfterQ = value; }
        }

        string IADXRibbonComponent.InsertBeforeIdMso
        {
            get { return InsertBeforeMso; }
            set { InsertBeforeMso = value; }
        }

        string IADXRibbonComponent.InsertBeforeId
        {
            get { return InsertBeforeQ; }
            set { InsertBeforeQ = value; }
        }

        string IADXRibbonComponent.InsertAfterMso
        {
            get { return InsertAfterMso; }
            set { InsertAfterMso = value; }
        }

        string IADXRibbonComponent.InsertAfterQ
        {
            get { return InsertAfterQ; }
            set { InsertAfterQ = value; }
        }

        string IADXRibbonComponent.InsertBeforeMso
        {
            get { return InsertBeforeMso; }
            set { InsertBeforeMso = value; }
        }

        string IADXRibbonComponent.InsertBeforeQ
        {
            get { return InsertBeforeQ; }
            set { InsertBeforeQ = value; }
        }

        bool IADXRibbonComponent.UseNamespace
        {
            get { return useNamespace; }
            set { useNamespace = value; }
        }

        ADXAddinModule IADXRibbonComponent.ADXModule
        {
            get { return module; }
            set { module = value; }
        }

        ADXRibbonControlCollection IADXRibbonComponent.Collection
        {
            get { return collection; }
            set { collection = value; }
        }

        IADXRibbonComponent IADXRibbonComponent.Root
        {
            get { return GetRoot(); }
        }

        ADXRibbonControlCollection IADXRibbonComponent.Controls
        {
            get { return GetControls(); }
        }

        ADXRibbonControlCollection IADXRibbonComponent.Items
        {
            get { return GetItems(); }
        }

        string IADXRibbonComponent.XmlType
        {
            get { return GetXmlType(); }
        }

        SortedList IADXRibbonComponent.Attributes
        {
            get { return GetAttributes(); }
        }

        void IADXRibbonComponent.DoChangeProperty(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index)
        {
            // Without handlers, value is left as the caller passed it.
            if (PropertyChanging == null)
                return;
            ADXRibbonPropertyChangingEventArgs e = new ADXRibbonPropertyChangingEventArgs(propertyType, value, context, index);
            try
            {
                PropertyChanging(this, e);
                // The handler's e.Value is copied back to the caller's ref. If a handler throws,
                // this line is skipped: the caller keeps its original value, and the error goes to
                // DoError.
                value = e.Value;
            }
            catch (Exception ex)
            {
                DoError(ex);
            }
        }

        void IADXRibbonComponent.DoAction(ADXRibbonOnActionEventArgs e)
        {
            // Dispatches to the derived control's override; the base does nothing.
            DoInternalAction(e);
        }

        void IADXRibbonComponent.DoCreateMenu(ADXRibbonOnCreateMenuEventArgs e)
        {
            DoInternalCreateMenu(e);
        }

        #endregion
    }
}
