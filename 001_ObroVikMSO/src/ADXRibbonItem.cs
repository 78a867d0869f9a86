/*
 * Describes an item entry inside a ribbon control's collection. Every public property reads and
 * writes straight through AsRibbon, so the item keeps no values of its own. The overrides report
 * its XML element as "item", supply no attributes or child collections, and borrow the root from
 * whoever owns the collection holding it.
 */
namespace ObroVik.MSO
{
    using System.Drawing;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using ObroVik.Projects.Common;

    [ ToolboxItem(false),
    DesignTimeVisible(false),
    System.Runtime.InteropServices.ComVisible(false)]
    public class ADXRibbonItem : ADXRibbonCustomControl
    {
        #region Designer generated code
        private IContainer components;

        /// <summary>
        /// Runs once, before the type is first used, so UpdateTypeAttributes sees ADXRibbonItem
        /// ahead of any instance.
        /// </summary>
        static ADXRibbonItem()
        {
            Utilities.UpdateTypeAttributes(typeof(ADXRibbonItem));
        }
        /// <summary>
        /// Adds the item to the given container before InitializeComponent runs; a null container
        /// throws a NullReferenceException at the Add call.
        /// </summary>
        public ADXRibbonItem(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXRibbonItem()
        {
            InitializeComponent();
        }


        private bool disposed;
        /// <summary>
        /// The disposed flag only guards against marking the object twice; base.Dispose is still
        /// called on every call, whatever the flag or the disposing value.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing && !this.disposed)
            {       
                this.disposed = true;
            }
      
            base.Dispose(disposing);
        }

        private void 
            InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Shared properties
        /// <summary>
        /// Id and the properties after it have no backing field here: each accessor forwards to the
        /// matching member of AsRibbon, so AsRibbon must be available whenever the designer or code
        /// reads them.
        /// </summary>
        [Browsable(true), DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
        {
            get
            {
                return this.AsRibbon.Id;
            }
            set
            {
                this.AsRibbon.Id = value;
            }
        }
        /// <summary>
        /// The designer treats a value equal to the DefaultValue of -1 as unchanged and does not
        /// serialize it.
        /// </summary>
        [Browsable(true), DefaultValue(-1), Description("Specifies the index of an image in an Imagelist that supplies images for the control."), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"), Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), RefreshProperties( RefreshProperties.Repaint), SupportedInVisualDesigner]
        public int Image
        {
            get
            {
                return this.AsRibbon.Image;
            }
            set
            {
                this.AsRibbon.Image = value;
            }
        }
        [Browsable(true), SupportedInVisualDesigner]
        [Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
        public Color ImageTransparentColor
        {
            get
            {
                return this.AsRibbon.ImageTransparentColor;
            }
            set
            {
                this.AsRibbon.ImageTransparentColor = value;
            }
        }
        [Browsable(true), DefaultValue(null), Description("The ImageList component providing images for the control."), RefreshProperties(RefreshProperties.Repaint), SupportedInVisualDesigner]
        public ImageList ImageList
        {
            get
            {
                return this.AsRibbon.ImageList;
            }
            set
            {
                this.AsRibbon.ImageList = value;
            }
        }
        [Browsable(true), DefaultValue(null), Description("Gets or sets an image for the ribbon control."), RefreshProperties(RefreshProperties.Repaint), TypeConverter("ObroVik.Design.ImageConverter, ObroVik.Design.2005"), Editor("ObroVik.Design.ResourcePickerDialog, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), SupportedInVisualDesigner]
        public object Glyph
        {
            get
            {
                return this.AsRibbon.Glyph;
            }
            set
            {
                this.AsRibbon.Glyph = value;
            }
        }

        [Browsable(true), DefaultValue(""), Localizable(true), Description("The caption string of the control."), SupportedInVisualDesigner]
        public string Caption
        {
            get
            {
                return this.AsRibbon.Caption;
            }
            set
            {
                this.AsRibbon.Caption = value;
            }
        }
        [Browsable(true), DefaultValue(""), Localizable(true), Description("The text string shown when the user moves the mouse pointer over the control."), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design", typeof(UITypeEditor)), SupportedInVisualDesigner]
		public string SuperTip
        {
            get
            {
                return this.AsRibbon.SuperTip;
            }
            set
            {
                this.AsRibbon.SuperTip = value;
            }
        }

        /// <summary>
        /// Kept apart from SuperTip: it reads and writes AsRibbon.ScreenTip, not AsRibbon.SuperTip.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), Description("The text string shown when the user moves the mouse pointer over the control."), SupportedInVisualDesigner]
		public string ScreenTip
		{
			get
			{
				return AsRibbon.ScreenTip;
			}
			set
			{
				AsRibbon.ScreenTip = value;
			}
		}
#endregion
        /// <summary>
        /// Always "item", whatever the Id or design mode.
        /// </summary>
        protected override string GetXmlType()
		{
            return "item";
        }
        /// <summary>
        /// Returns null rather than an empty SortedList, so the item adds no attributes through
        /// this override.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            return null;
        }
        /// <summary>
        /// Climbs the chain from the collection holding this item, to its Owner, to that owner's
        /// Root. The item must already sit in a collection whose Owner is set, or the chain reaches
        /// null and throws.
        /// </summary>
        protected override IADXRibbonComponent GetRoot()
		{
			return AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		/// <summary>
		/// An item has no nested controls, so this and each column, primary, top, bottom and items
		/// override below return null instead of empty collections.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			return null;
		}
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
    }
}
