/*
 * Abstract base for backstage view buttons. Its Id, Caption, Image, ImageList and ImageMso are
 * read and written through AsRibbon rather than fields of this class, while IsDefinitive is kept
 * here as an auto-property. When the action arrives, DoInternalAction raises OnClick through
 * RaiseEvent, and only if a handler is attached.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>The base of the backstage view's buttons: their text, image and OnClick.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnClick")]
    public abstract class ADXBackstageButtonBase : ADXRibbonCustomControl
    {
        [Description("Occurs when the user clicks the button.")]
        public event ADXRibbonOnAction_EventHandler OnClick;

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

        /// <summary>
        /// Names a built-in image by its Id, unlike Image, which is an index into ImageList.
        /// </summary>
        [DefaultValue(""), Description("The Id of a built-in image.")]
        public string ImageMso
        {
            get { return AsRibbon.ImageMso; }
            set { AsRibbon.ImageMso = value; }
        }

        /// <summary>True when clicking the button closes the backstage view.</summary>
        [DefaultValue(false), Description("True if a click closes the backstage view.")]
        public bool IsDefinitive { get; set; }

        /// <summary>
        /// Runs when the button's action is reported; with no OnClick handler attached it does
        /// nothing.
        /// </summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            if (OnClick != null)
                RaiseEvent(() => OnClick(this, e));
        }
    }
}
