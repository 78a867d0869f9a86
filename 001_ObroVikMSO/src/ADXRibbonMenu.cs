/*
 * A ribbon menu component that forwards most designer properties to the wrapped ribbon component
 * (AsRibbon) and keeps its own child collection, item size and dynamic flag. When the Ribbon XML
 * is built, GetXmlType picks the element name and GetAttributes builds a name-sorted attribute
 * map, choosing between a built-in (IdMso) form and a custom form that points Office at named
 * callbacks. At runtime DoInternalCreateMenu raises OnCreate so a handler can fill Controls. It
 * then registers the children with the add-in module and, for a dynamic menu, writes the menu's
 * content XML into the event arguments.
 */
namespace ObroVik.MSO;

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// Kept out of the toolbox and hidden from COM; the designer shows Controls as the default
/// property.
/// </summary>
[DesignTimeVisible(false), ToolboxItem(false)]
[DefaultProperty("Controls")]
[ComVisible(false)]
public class ADXRibbonMenu : ADXRibbonCustomControl
{
    /// <summary>
    /// Set before the child collection is disposed, so a second Dispose(true) does not dispose it
    /// again.
    /// </summary>
    private bool disposed;
    private Container components;
    /// <summary>
    /// Child items of this menu; GetControls and the Controls property both return this reference,
    /// and OnCreate handlers fill it directly.
    /// </summary>
    private ADXRibbonControlCollection controls;
    /// <summary>
    /// Held here rather than on AsRibbon; read only by GetAttributes for non-dynamic menus and by
    /// the dynamic content writer.
    /// </summary>
    private ADXRibbonXItemSize itemSize;
    /// <summary>
    /// When set, GetXmlType emits "dynamicMenu" and GetAttributes adds getContent instead of
    /// itemSize.
    /// </summary>
    private bool dynamic;
    /// <summary>
    /// Reentrancy guard: while an OnCreate handler runs, a nested DoInternalCreateMenu on this menu
    /// skips raising the event again.
    /// </summary>
    private bool inUse;

    /// <summary>
    /// Passed to the child collection's constructor and returned by GetControlsRestricted.
    /// </summary>
    private int collectionRestricted = 0x3e8;
    /// <summary>
    /// Returned for every collection name, so these six types are the only ones offered as
    /// children.
    /// </summary>
    private Type[] allowedTypes = new Type[] { typeof(ADXRibbonButton), typeof(ADXRibbonCheckBox), typeof(ADXRibbonMenu), typeof(ADXRibbonMenuSeparator), typeof(ADXRibbonGallery), typeof(ADXRibbonSplitButton) };

    [Description("If the Dynamic property is False, occurs when the control is created. If the Dynamic property is True, occurs also when the menu is about to drop down.")]
    public event ADXRibbonCreateMenu_EventHandler OnCreate;
    /// <summary>
    /// Adds itself to the container before the child collection is created.
    /// </summary>
    public ADXRibbonMenu(System.ComponentModel.IContainer container)
    {
        container.Add(this);
        InitializeComponent();
    }

    public ADXRibbonMenu() : base()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs once per type, before first use, to adjust this type's attributes.
    /// </summary>
    static ADXRibbonMenu()
    {
        ObroVik.Projects.Common.Utilities.UpdateTypeAttributes(typeof(ADXRibbonMenu));
    }

    /// <summary>
    /// The base Dispose is called on every path, including repeat calls and finalizer calls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && !this.disposed)
        {
            this.disposed = true;
            this.controls.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Both constructors call this, so controls is never null after construction.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
    }

    [Browsable(true)]
    [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation | ADXRibbons.msrInfoPathDesigner | ADXRibbons.msrInfoPathFiller | ADXRibbons.msrInfoPathPrintPreview | ADXRibbons.msrProjectProject | ADXRibbons.msrVisioDrawing)]
    [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
    [Description("Ribbon types for which the Ribbon control will be shown.")]
    public ADXRibbons Ribbons
    {
        get { return this.AsRibbon.Ribbons; }
        set { this.AsRibbon.Ribbons = value; }
    }


    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the control's Id.")]
    public string Id
    {
        get { return this.AsRibbon.Id; }
        set { this.AsRibbon.Id = value; }
    }


    /// <summary>
    /// A non-empty value switches GetAttributes to the built-in branch and can make GetXmlType
    /// return "control".
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A string value representing the Id of a built-in Ribbon control.")]
    public string IdMso
    {
        get { return this.AsRibbon.IdMso; }
        set { this.AsRibbon.IdMso = value; }
    }


    /// <summary>
    /// Values below zero mean no image index; GetAttributes adds getImage when this is 0 or more,
    /// or when Glyph is set.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(-1)]
    [Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
    [Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [SupportedInVisualDesigner]
    public int Image
    {
        get { return this.AsRibbon.Image; }
        set { this.AsRibbon.Image = value; }
    }

    [Browsable(true)]
    [Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
    [SupportedInVisualDesigner]
    public System.Drawing.Color ImageTransparentColor
    {
        get { return this.AsRibbon.ImageTransparentColor; }
        set { this.AsRibbon.ImageTransparentColor = value; }
    }


    [Browsable(true)]
    [DefaultValue((string)null)]
    [Description("The ImageList component providing images for the control.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [SupportedInVisualDesigner]
    public System.Windows.Forms.ImageList ImageList
    {
        get { return this.AsRibbon.ImageList; }
        set { this.AsRibbon.ImageList = value; }
    }

    [Browsable(true)]
    [DefaultValue((string)null)]
    [Editor("ObroVik.Design.ResourcePickerDialog, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [TypeConverter("ObroVik.Design.ImageConverter, ObroVik.Design.2005")]
    [Description("Gets or sets an image for the ribbon control.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    [SupportedInVisualDesigner]
    public object Glyph
    {
        get { return this.AsRibbon.Glyph; }
        set { this.AsRibbon.Glyph = value; }
    }

    /// <summary>
    /// Written as the imageMso attribute. In the IdMso branch it also decides whether showImage is
    /// "true" or "false".
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The Id of a built-in image.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string ImageMso
    {
        get { return this.AsRibbon.ImageMso; }
        set { this.AsRibbon.ImageMso = value; }
    }


    /// <summary>
    /// Hidden from the property grid but serialized as content. The setter swaps the reference, and
    /// Dispose disposes whichever collection is current.
    /// </summary>
    [Browsable(false)]
    [Description("Controls of the ribbon menu.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [SupportedInVisualDesigner]
    public ADXRibbonControlCollection Controls
    {
        get { return this.controls; }
        set { this.controls = value; }
    }

    /// <summary>
    /// GetAttributes writes only the first non-empty of the four insert properties, in the order
    /// InsertAfterIdMso, InsertAfterId, InsertBeforeIdMso, InsertBeforeId.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string InsertAfterIdMso
    {
        get { return this.AsRibbon.InsertAfterIdMso; }
        set { this.AsRibbon.InsertAfterIdMso = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string InsertAfterId
    {
        get { return this.AsRibbon.InsertAfterId; }
        set { this.AsRibbon.InsertAfterId = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string InsertBeforeIdMso
    {
        get { return this.AsRibbon.InsertBeforeIdMso; }
        set { this.AsRibbon.InsertBeforeIdMso = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string InsertBeforeId
    {
        get { return this.AsRibbon.InsertBeforeId; }
        set { this.AsRibbon.InsertBeforeId = value; }
    }

    /// <summary>
    /// Written as a literal label in the IdMso branch; otherwise Office reads it through
    /// getLabel_Callback.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The caption string of the control.")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    public string Caption
    {
        get { return this.AsRibbon.Caption; }
        set { this.AsRibbon.Caption = value; }
    }


    [Browsable(true)]
    [DefaultValue(true)]
    [Description("True if the caption is visible.")]
    [SupportedInVisualDesigner]
    public bool ShowCaption
    {
        get
        {
            return this.AsRibbon.ShowCaption;
        }
        set { this.AsRibbon.ShowCaption = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Description("The description of the control.")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    public string Description
    {
        get { return this.AsRibbon.Description; }
        set { this.AsRibbon.Description = value; }
    }

    [Browsable(true)]
    [DefaultValue(ADXRibbonXControlSize.Regular)]
    [Description("Returns or sets the size of the control.")]
    [SupportedInVisualDesigner]
    public ADXRibbonXControlSize Size
    {
        get
        {
            return this.AsRibbon.Size;
        }
        set { this.AsRibbon.Size = value; }
    }

    [Browsable(true)]
    [DefaultValue(ADXRibbonXItemSize.Normal)]
    [Description("The size of an item of a Ribbon control.")]
    [SupportedInVisualDesigner]
    public ADXRibbonXItemSize ItemSize
    {
        get { return this.itemSize; }
        set { this.itemSize = value; }
    }

    /// <summary>
    /// Requested through getTitle_Callback only when the root is an Office menu and the title is
    /// non-empty.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The title of the menu.")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    public string Title
    {
        get { return this.AsRibbon.Title; }
        set { this.AsRibbon.Title = value; }
    }


    [Browsable(true)]
    [DefaultValue(true)]
    [Description("True if the control is enabled.")]
    [SupportedInVisualDesigner]
    public bool Enabled
    {
        get { return this.AsRibbon.Enabled; }
        set { this.AsRibbon.Enabled = value; }
    }


    [Browsable(true)]
    [DefaultValue(true)]
    [Description("True if the control is visible.")]
    [SupportedInVisualDesigner]
    public bool Visible
    {
        get { return this.AsRibbon.Visible; }
        set { this.AsRibbon.Visible = value; }
    }

    /// <summary>
    /// Written literally when the parent is a split button; otherwise it goes through
    /// getSuperTip_Callback.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The text string shown when the user moves the mouse pointer over the control.")]
    [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    public string SuperTip
    {
        get { return this.AsRibbon.SuperTip; }
        set { this.AsRibbon.SuperTip = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Description("The text string shown when the user moves the mouse pointer over the control.")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    public string ScreenTip
    {
        get { return this.AsRibbon.ScreenTip; }
        set { this.AsRibbon.ScreenTip = value; }
    }

    [Browsable(true)]
    [DefaultValue("")]
    [Description("Returns or sets a string value indicating the key or key combination to be pressed to access the control.")]
    [Localizable(true)]
    [SupportedInVisualDesigner]
    public string KeyTip
    {
        get { return this.AsRibbon.KeyTip; }
        set { this.AsRibbon.KeyTip = value; }
    }


    /// <summary>
    /// The setter ignores the value when the parent is a split button; the warning appears only in
    /// design mode, and at runtime the change is silently dropped.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("True if the control is Dynamic Menu.")]
    public bool Dynamic
    {
        get { return this.dynamic; }
        set
        {
            if (this.AsRibbon.Collection != null && this.AsRibbon.Collection.Owner.AsRibbonSplitButton != null)
            {
                if (IsDesignMode)
                    MsgBox.ShowWarning(null, "The ADXRibbonSplitButton control cannot contain a dynamic menu!", "ObroVik Designer");
            }
            else
                this.dynamic = value;
        }
    }

    /// <summary>
    /// A menu inside a split button cannot be moved; any other parent, or no collection yet, allows
    /// it.
    /// </summary>
    protected override bool GetMovable()
    {
        if (this.AsRibbon.Collection != null && this.AsRibbon.Collection.Owner.AsRibbonSplitButton != null)
            return false;
        return true;
    }

    protected override ADXRibbonControlCollection GetControls()
    {
        return this.controls;
    }

    /// <summary>
    /// A menu has only its single Controls list, so this and the other column and item accessors
    /// below return null.
    /// </summary>
    protected override ADXRibbonControlCollection GetFirstColumn()
    {
        return null;
    }

    protected override ADXRibbonControlCollection GetSecondColumn()
    {
        return null;
    }

    protected override ADXRibbonControlCollection GetPrimaryItem()
    {
        return null;
    }

    protected override ADXRibbonControlCollection GetTopItems()
    {
        return null;
    }

    protected override ADXRibbonControlCollection GetBottomItems()
    {
        return null;
    }

    protected override ADXRibbonControlCollection GetItems()
    {
        return null;
    }

    /// <summary>
    /// Example: IdMso "FileSave", not in design mode, parent IdMso empty and root neither an Office
    /// menu nor a context menu gives "control". A built-in IdMso takes precedence over Dynamic.
    /// Short-circuiting means Collection is touched only when IdMso is set and not in design mode.
    /// </summary>
    protected override string GetXmlType()
    {
        if (this.IdMso != string.Empty && !this.DesignMode && this.AsRibbon.Collection.Owner.AsRibbon.IdMso == string.Empty && !(this.GetRoot() is ADXRibbonOfficeMenu) && !(this.GetRoot() is ADXRibbonContextMenu))
            return "control";
        if (this.dynamic)
            return "dynamicMenu";
        return "menu";
    }

    /// <summary>
    /// SortedList keys the attributes by name, so they come out in alphabetical order rather than
    /// insertion order.
    /// </summary>
    protected override SortedList GetAttributes()
    {
        SortedList result = new SortedList();
        IADXRibbonComponent c = this.AsRibbon;

        if (this.IdMso != string.Empty)
        {
            result["idMso"] = c.IdMso;
            // When the parent is itself a built-in control, only idMso is emitted; insert,
            // imageMso, getSize and getVisible are all skipped by this early return.
            if (this.AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
                return result;
            if (c.ImageMso != string.Empty)
                result["showImage"] = "true";
            else
                result["showImage"] = "false";

            result["showLabel"] = c.ShowCaption ? "true" : "false";
            result["enabled"] = c.Enabled ? "true" : "false";
            if (!(this.GetRoot() is ADXRibbonOfficeMenu) && !(this.GetRoot() is ADXRibbonContextMenu) && c.Description != string.Empty)
                result["description"] = c.Description;

            if (c.KeyTip != string.Empty)
                result["keytip"] = c.KeyTip;
            if (c.Caption != string.Empty)
                result["label"] = c.Caption;
            if (c.SuperTip != string.Empty)
                result["supertip"] = c.SuperTip;
            if (c.ScreenTip != string.Empty)
                result["screentip"] = c.ScreenTip;
        }
        else
        {
            // With a module namespace the id is qualified as "default:"+Id, matching the
            // xmlns:default written for dynamic content. Otherwise a non-zero unique id is
            // appended: Id "menu1" with unique id 3 gives "menu1_adx_context_menu_3".
            if (c.ADXModule.Namespace != string.Empty)
                result["idQ"] = "default:" + c.Id;
            else if (this.GetUniqueId() != 0)
                result["id"] = c.Id + "_adx_context_menu_" + this.GetUniqueId().ToString();
            else
                result["id"] = c.Id;

            // Dynamic menus get content through getContent_Callback, which is called again on each
            // drop because of invalidateContentOnDrop; item size is then written inside the
            // generated content instead.
            if (this.dynamic)
            {
                result["invalidateContentOnDrop"] = "true";
                result["getContent"] = "getContent_Callback";
            }
            else
            {
                // Any itemSize other than Normal or Large writes no attribute.
                if (this.itemSize == ADXRibbonXItemSize.Normal)
                    result["itemSize"] = "normal";
                else if (this.itemSize == ADXRibbonXItemSize.Large)
                    result["itemSize"] = "large";
            }
            if (c.Image >= 0 || c.Glyph != null)
                result["getImage"] = "getImage_Callback";

            result["getShowImage"] = "getShowImage_Callback";
            result["getShowLabel"] = "getShowLabel_Callback";
            result["getEnabled"] = "getEnabled_Callback";
            if (!(this.GetRoot() is ADXRibbonOfficeMenu) && !(this.GetRoot() is ADXRibbonContextMenu))
                result["getDescription"] = "getDescription_Callback";
            result["getKeytip"] = "getKeytip_Callback";
            result["getLabel"] = "getLabel_Callback";
            if (c.Collection.Owner is ADXRibbonSplitButton)
            {
                if (c.SuperTip != string.Empty)
                    result["supertip"] = c.SuperTip;
            }
            else
                result["getSupertip"] = "getSuperTip_Callback";

            result["getScreentip"] = "getScreenTip_Callback";

            if (this.GetRoot() is ADXRibbonOfficeMenu && c.Title != string.Empty)
                result["getTitle"] = "getTitle_Callback";
        }

        if (c.InsertAfterIdMso != string.Empty)
            result["insertAfterMso"] = c.InsertAfterIdMso;
        else if (c.InsertAfterId != string.Empty)
            result["insertAfterQ"] = c.InsertAfterId;
        else if (c.InsertBeforeIdMso != string.Empty)
            result["insertBeforeMso"] = c.InsertBeforeIdMso;
        else if (c.InsertBeforeId != string.Empty)
            result["insertBeforeQ"] = c.InsertBeforeId;

        if (c.ImageMso != string.Empty)
            result["imageMso"] = c.ImageMso;

        // getSize is requested only for a menu placed directly in a group-level container, not
        // inside another menu, split button or button group, nor under an Office or context menu
        // root.
        if (!(c.Collection.Owner is ADXRibbonMenu) && !(c.Collection.Owner is ADXRibbonSplitButton) && !(c.Collection.Owner is ADXRibbonButtonGroup) && !(this.GetRoot() is ADXRibbonOfficeMenu) && !(this.GetRoot() is ADXRibbonContextMenu))
            result["getSize"] = "getSize_Callback";

        // Reached on every path except the built-in-parent early return.
        result["getVisible"] = "getVisible_Callback";
        return result;
    }

    /// <summary>
    /// Walks the tree depth-first, giving every descendant this menu's module. A component is added
    /// only if its Id is not yet in RibbonControlsCollection, so on duplicates the first
    /// registration stays, but recursion into its children still happens. A null collection ends
    /// the recursion.
    /// </summary>
    private void RegisterDynamicControls(ADXRibbonControlCollection collection)
    {
        if (collection != null)
        {
            ADXAddinModule m = this.AsRibbon.ADXModule;
            IADXRibbonComponent c;
            for (int i = 0; i < collection.Count; i++)
            {
                c = collection[i].AsRibbon;
                c.ADXModule = m;
                if (!m.RibbonControlsCollection.Contains(c.Id))
                {
                    m.RibbonControlsCollection[c.Id] = c;
                    if (c.IdMso != string.Empty)
                        m.MsoRibbonControlsCollection.Add(c);
                }
                this.RegisterDynamicControls(c.Controls);
            }
        }
    }

    /// <summary>
    /// Raises OnCreate (if subscribed and not reentrant) and then, only for a dynamic request,
    /// serializes the children into e.XmlContent.
    /// </summary>
    protected override void DoInternalCreateMenu(ADXRibbonOnCreateMenuEventArgs e)
    {
        XmlTextWriter writer = null;
        IADXRibbonComponent c = null;
        if (this.OnCreate != null && !this.inUse)
        {
            this.inUse = true;
            try
            {
                // The args carry this menu's own Controls, so whatever the handler adds ends up in
                // the collection serialized below.
                ADXRibbonCreateMenuEventArgs args = new ADXRibbonCreateMenuEventArgs(this.Controls, e.Control, e.RibbonId);
                this.OnCreate(this, args);
                // Registration follows the handler so newly added children can be found when
                // Office calls back by id.
                RegisterDynamicControls(Controls);
            }
            catch (Exception ex)
            {
                // Handler failures are reported through the module's DoError and not rethrown; the
                // XML step below still runs.
                this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                this.inUse = false;
            }
        }
        if (e.Dynamic)
        {
            try
            {
                IADXRibbonComponent c1 = this.AsRibbon;
                // The stream uses Encoding.Default; the same encoding is used to decode the bytes
                // further down.
                writer = new System.Xml.XmlTextWriter(new System.IO.MemoryStream(), System.Text.Encoding.Default);
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartElement("menu");
                writer.WriteAttributeString("xmlns", "http://schemas.microsoft.com/office/2006/01/customui");
                // Binds the "default" prefix to the module's ProgID, matching the "default:"
                // qualified ids written for children when a namespace is set.
                if (c1.ADXModule.Namespace != string.Empty)
                    writer.WriteAttributeString("xmlns:default", c1.ADXModule.GetProgID());
                // Only Large is written here; Normal relies on the schema default.
                if (this.ItemSize == ADXRibbonXItemSize.Large)
                    writer.WriteAttributeString("itemSize", "large");
                for (int i = 0; i < Controls.Count; i++)
                {
                    c = Controls[i];
                    // Each child is written with the "All" selector, this menu's unique id and the
                    // requesting control, so nested ids match those used by the static XML.
                    c1.ADXModule.ProcessChildren(writer, c, "All", GetUniqueId(), e.Control);
                }
                writer.WriteEndElement();
                // Flush must happen before the stream's bytes are read, or buffered output would
                // be missing.
                writer.Flush();
                (writer.BaseStream as System.IO.MemoryStream).Close();
                // ToArray gives only the bytes written and stays readable after Close. An encoding
                // that writes a byte-order mark (UTF-8, as under Mono) leaves it as the first
                // character, which is no part of the XML.
                e.XmlContent = System.Text.Encoding.Default.GetString((writer.BaseStream as System.IO.MemoryStream).ToArray()).TrimStart('\uFEFF');
            }
            finally
            {
                // Closes the writer even when serialization throws, in which case e.XmlContent is
                // left unassigned.
                if (writer != null)
                    writer.Close();
            }
        }
    }

    /// <summary>
    /// Takes the root from the parent's component, so a collection with an owner must be attached
    /// before this is called.
    /// </summary>
    protected override IADXRibbonComponent GetRoot()
    {
        return this.AsRibbon.Collection.Owner.AsRibbon.Root;
    }

    protected override int GetControlsRestricted()
    {
        return this.collectionRestricted;
    }

    /// <summary>
    /// The collection name is ignored; every collection gets the same list.
    /// </summary>
    internal override Type[] GetAllowedTypes(string collectionName)
    {
        return this.allowedTypes;
    }
}
