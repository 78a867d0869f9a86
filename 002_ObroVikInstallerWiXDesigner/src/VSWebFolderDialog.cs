/*
 * Models the web folder dialog in the installer's user interface designer, built on VSDialogBase.
 * Its only own member is BannerBitmap, which the property grid edits with a custom editor and
 * converter and stores through the base class helpers; initialization and deletion defer to the
 * base class.
 */
using System.ComponentModel;

namespace ObroVik.Installer.WiXDesigner
{
    class VSWebFolderDialog : VSDialogBase
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public VSWebFolderDialog(WiXProjectParser project)

            : base(project)
        {
        }


        /// <summary>
        /// Places the dialog in a user interface collection, tied to a WiX dialog element with its
        /// type, stage and scope, all handled by the base class.
        /// </summary>
        public VSWebFolderDialog(WiXProjectParser project, VSUserInterface collection, WiXDialog wixElement, DialogType dialogType, DialogStage dialogStage, DialogScope dialogScope)

            : base(project, collection, wixElement, dialogType, dialogStage, dialogScope)
        {
        }

        #endregion

        #region Properties

        #region BannerBitmap

        [Description("The bitmap or JPEG file containing the background image for the banner across the top of this dialog.")]
        [MergableProperty(false)]
        [DefaultValue(null)]
        [Editor(typeof(BannerBitmapEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(BannerBitmapConverter))]
        [Browsable(true)]
        public VSBaseFile BannerBitmap
        {
            get { return GetBannerBitmapValue(); }
            set { SetBannerBitmapValue(value); }
        }

        #endregion

        protected override void InitializeDialog()
        {
            base.InitializeDialog();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Deletes this item.
        /// </summary>
        public override void Delete()
        {
            base.Delete();
        }

        #endregion
    }
}
