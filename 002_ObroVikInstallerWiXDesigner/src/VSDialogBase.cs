using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;
using ObroVik.Installer.WiXDesigner.WiXEngine.UserInterface;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A dialog of the installer's user interface (a WiX Dialog element), of a kind, at a stage
    /// of the installation and in a scope (the user or the administrative install). Its static
    /// helpers find a dialog's navigation buttons and make the standard UI's localization files.
    /// </summary>
    internal class VSDialogBase : VSComponentBase
    {
        private readonly VSUserInterface collection;

        public VSDialogBase() { }

        public VSDialogBase(WiXProjectParser project)
            : base(project) { }

        public VSDialogBase(WiXProjectParser project, VSUserInterface collection, WiXDialog wixElement, DialogType dialogType,
                            DialogStage dialogStage, DialogScope dialogScope)
            : base(project)
        {
            this.collection = collection;
            WiXElement = wixElement;
            DialogType = dialogType;
            DialogStage = dialogStage;
            DialogScope = dialogScope;
            InitializeDialog();
        }

        [Browsable(false)] public WiXDialog WiXElement { get; private set; }
        [Browsable(false)] public DialogType DialogType { get; private set; }
        [Browsable(false)] public DialogStage DialogStage { get; private set; }
        [Browsable(false)] public DialogScope DialogScope { get; private set; }

        /// <summary>
        /// The designer's name of the dialog, else its Title, else its Id.
        /// </summary>
        public override string Name
        {
            get { return Common.GetDesignerName(WiXElement) ?? WiXElement.GetAttributeValue("Title") ?? WiXElement.Id; }
            set { SetDesignerName(WiXElement, value); }
        }

        /// <summary>
        /// The kind's own setup after the dialog is read; the base has none.
        /// </summary>
        protected virtual void InitializeDialog() { }

        /// <summary>
        /// Removes the Dialog element and the sequences' Show elements of it.
        /// </summary>
        public override void Delete()
        {
            _project.RemoveElements("Show", "Dialog", WiXElement.Id);
            WiXElement.Delete();
            if (collection != null)
                collection.Remove(this);
        }

        /// <summary>
        /// The file of the File System that the dialog's banner (its BannerBmp control) shows.
        /// </summary>
        protected VSBaseFile GetBannerBitmapValue()
        {
            WiXEntity binary = BannerBinary();
            string source = binary != null ? binary.GetAttributeValue("SourceFile") : null;
            if (string.IsNullOrEmpty(source))
                return null;
            string path = CommonUtilities.AbsolutePathIfPossible(source, _project.ProjectManager.RootDirectory);
            return _project.FileSystem.FindInFolders(folder => folder.Files.Find(f => string.Equals(f.SourcePath, path, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Points the banner's Binary at the file (created with the banner's first file).
        /// </summary>
        protected void SetBannerBitmapValue(VSBaseFile file)
        {
            WiXEntity control = BannerControl();
            if (control == null || file == null)
                return;
            WiXEntity binary = BannerBinary();
            string source = file.WiXElement.GetAttributeValue("Source");
            if (binary == null)
            {
                WiXEntity container = WiXElement.Parent as WiXEntity;
                string id = "_" + Common.GenerateId(_project.ProjectType);
                XmlElement element = NewElement(container, "Binary", new string[] { "Id", "SourceFile" }, new string[] { id, source });
                container.XmlNode.InsertBefore(element, WiXElement.XmlNode);
                binary = _project.AddEntity(new WiXEntity(_project, container.Owner, container, element));
                control.SetAttributeValue("Text", id);
            }
            else
                binary.SetAttributeValue("SourceFile", source);
            binary.SetDirty();
            DoPropertyChanged();
        }

        private WiXEntity BannerControl()
        {
            return WiXElement.ChildEntities.Find(c => c is WiXControl && c.Id == "BannerBmp");
        }

        private WiXEntity BannerBinary()
        {
            WiXEntity control = BannerControl();
            string id = control != null ? control.GetAttributeValue("Text") : null;
            return id == null ? null : _project.SupportedEntities.Find(e => e.Name == "Binary" && e.Id == id);
        }

        internal static WiXControl GetNextButton(List<WiXEntity> controls)
        {
            return FindButton(controls, "Next");
        }

        internal static WiXControl GetPrevButton(List<WiXEntity> controls)
        {
            return FindButton(controls, "Prev") ?? FindButton(controls, "Back");
        }

        private static WiXControl FindButton(List<WiXEntity> controls, string word)
        {
            return controls.Find(c => c is WiXControl && c.GetAttributeValue("Type") == "PushButton" &&
                (c.GetAttributeValue("Id") ?? string.Empty).IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) as WiXControl;
        }

        /// <summary>
        /// The culture's invariant culture for a neutral LCID ("0"), else the LCID's culture.
        /// </summary>
        internal static CultureInfo GetCultureInfoByLCID(string lcid)
        {
            return ProjectUtilities.IsNeutralLCID(lcid) ? CultureInfo.InvariantCulture : ProjectUtilities.GetCultureInfo(lcid);
        }

        /// <summary>
        /// The culture name used in localization file names ("en-US", or "neutral").
        /// </summary>
        internal static string GetCultureByLCID(string lcid)
        {
            CultureInfo culture = GetCultureInfoByLCID(lcid);
            return culture == CultureInfo.InvariantCulture ? "neutral" : culture.Name;
        }

        /// <summary>
        /// True when the standard UI strings exist in that language.
        /// </summary>
        internal static bool IsLCIDSupported(string lcid)
        {
            CultureInfo culture = GetCultureInfoByLCID(lcid);
            if (culture == CultureInfo.InvariantCulture)
                return false;
            try
            {
                return UIMultiLangResources.ResourceManager.GetResourceSet(culture, true, false) != null;
            }
            catch (MissingManifestResourceException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the standard UI's strings as a .wxl of the culture beside the project (the
        /// culture's own strings where the resources have them, else the neutral ones) and adds
        /// the file to the project.
        /// </summary>
        internal static WiXLocalization AddStandardUILocProjectItem(WiXProjectParser model, string wixNamespace, string fileName, CultureInfo culture, bool isSupported)
        {
            VsWiXProject project = model.ProjectManager;
            string path = Path.Combine(project.RootDirectory, fileName);
            XmlDocument document = new XmlDocument();
            document.LoadXml(UIMultiLangResources.ResourceManager.GetString("Strings_neutral", isSupported ? culture : CultureInfo.InvariantCulture));
            XmlElement root = document.DocumentElement;
            root.SetAttribute("Culture", culture == CultureInfo.InvariantCulture ? string.Empty : culture.Name);
            root.SetAttribute("Language", culture == CultureInfo.InvariantCulture ? "0" : culture.LCID.ToString());
            document.Save(path);
            project.VsProject.ProjectItems.AddFromFile(path);
            project.AddWiXFile(path);
            return new WiXLocalization(model, null, null, root);
        }
    }

    /// <summary>
    /// The dialogs of the installer's user interface. A dialog's kind comes from its Id, its
    /// scope from the sequence that shows it (InstallUISequence or AdminUISequence) and its stage
    /// from its place around the progress dialog.
    /// </summary>
    internal class VSUserInterface : List<VSDialogBase>
    {
        private static readonly Dictionary<string, DialogType> Kinds = new Dictionary<string, DialogType>
        {
            { "WelcomeForm", DialogType.Welcome }, { "FolderForm", DialogType.InstallationFolder }, { "WebFolderForm", DialogType.InstallationAddress },
            { "ConfirmInstallForm", DialogType.ConfirmInstallation }, { "ProgressForm", DialogType.Progress }, { "FinishedForm", DialogType.Finished },
            { "LicenseForm", DialogType.LicenseAgreement }, { "ReadmeForm", DialogType.ReadMe }, { "SplashForm", DialogType.Splash },
            { "CustomerInfoForm", DialogType.CustomerInformation }, { "RegisterUserForm", DialogType.RegisterUser }
        };
        private readonly WiXProjectParser project;

        internal VSUserInterface(WiXProjectParser project)
        {
            this.project = project;
        }

        internal void Parse()
        {
            Clear();
            foreach (WiXEntity entity in project.SupportedEntities)
            {
                WiXDialog dialog = entity as WiXDialog;
                if (dialog == null)
                    continue;
                WiXEntity show = project.SupportedEntities.Find(e => e.Name == "Show" && e.GetAttributeValue("Dialog") == dialog.Id);
                DialogScope scope = show == null ? DialogScope.Undefined :
                    show.Parent.Name == "AdminUISequence" ? DialogScope.AdministrativeInstall : DialogScope.UserInstall;
                DialogType type;
                if (!Kinds.TryGetValue(dialog.Id ?? string.Empty, out type))
                    type = DialogType.Custom;
                DialogStage stage = type == DialogType.Progress ? DialogStage.Progress :
                    type == DialogType.Finished || (show != null && show.GetAttributeValue("OnExit") != null) ? DialogStage.End : DialogStage.Start;
                Add(type == DialogType.InstallationAddress
                    ? (VSDialogBase)new VSWebFolderDialog(project, this, dialog, type, stage, scope)
                    : new VSCustomDialog(project, this, dialog, type, stage, scope));
            }
        }
    }
}
