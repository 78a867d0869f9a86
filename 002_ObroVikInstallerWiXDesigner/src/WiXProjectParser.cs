using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The designer's model of a WiX project: the project's source files (.wxs, .wxl) parsed into
    /// entities, and the views' models built on them (file system, merge modules, languages,
    /// icons). One model serves all the designer panes of a project; the panes' events pass
    /// through it.
    /// </summary>
    internal class WiXProjectParser
    {
        internal const string AdxNamespace = @"http://schemas.obrovik.com/wixdesigner";

        private readonly VsWiXProject projectManager;
        private readonly List<KeyValuePair<string, XmlDocument>> sources = new List<KeyValuePair<string, XmlDocument>>();
        private readonly List<WiXProjectItem> projectItems = new List<WiXProjectItem>();
        private readonly List<XmlDocument> changedDocuments = new List<XmlDocument>();
        private readonly List<WiXEntity> supportedEntities = new List<WiXEntity>();
        private readonly VSFolders fileSystem;
        private readonly List<VSMergeModule> mergeModules = new List<VSMergeModule>();
        private readonly List<VSMergeModuleReference> mergeModuleReferences = new List<VSMergeModuleReference>();
        private readonly Dictionary<string, string> sessionNames = new Dictionary<string, string>();
        private readonly List<WiXLocalization> languages = new List<WiXLocalization>();
        private readonly List<WiXIcon> icons = new List<WiXIcon>();
        private readonly VSCustomActions customActions;
        private readonly VSSearches searches;
        private readonly VSUserInterface userInterface;
        private bool parsing;

        public event ViewXmlModelChangedEventHandler ViewXmlModelChanged;
        public event ToolWindowCreatedEventHandler ToolWindowCreated;
        public event ToolWindowBeforeCloseEventHandler ToolWindowBeforeClose;
        public event BeforeShowErrorEventHandler BeforeShowError;
        // The views listen for a change of Visual Studio's colour theme; nothing here changes it.
#pragma warning disable 0067
        public event ThemeChangedEventHandler ThemeChanged;
#pragma warning restore 0067

        internal WiXProjectParser(VsWiXProject projectManager)
        {
            this.projectManager = projectManager;
            this.fileSystem = new VSFolders(this);
            this.customActions = new VSCustomActions(this);
            this.searches = new VSSearches(this);
            this.userInterface = new VSUserInterface(this);
            this.IsDirty = true;
        }

        #region Properties
        internal VsWiXProject ProjectManager { get { return projectManager; } }

        /// <summary>
        /// The view manager of the designer pane that works on the model now.
        /// </summary>
        internal VsViewManager ViewManager { get; set; }

        /// <summary>
        /// True when the sources changed since the last Parse (set on text changes), so that the
        /// views parse again before they read the model.
        /// </summary>
        internal bool IsDirty { get; set; }

        internal List<WiXEntity> SupportedEntities { get { return supportedEntities; } }
        internal VSFolders FileSystem { get { return fileSystem; } }
        internal List<VSMergeModule> MergeModules { get { return mergeModules; } }
        internal List<VSMergeModuleReference> MergeModuleReferences { get { return mergeModuleReferences; } }

        /// <summary>
        /// The designer's names of the elements that WiX takes no adx:VSName on (Common.SetDesignerName),
        /// kept across the parses of the session.
        /// </summary>
        internal Dictionary<string, string> SessionNames { get { return sessionNames; } }

        internal List<WiXLocalization> Languages { get { return languages; } }
        internal List<WiXIcon> Icons { get { return icons; } }
        internal VSCustomActions CustomActions { get { return customActions; } }

        /// <summary>
        /// The launch conditions' searches.
        /// </summary>
        internal VSSearches Searches { get { return searches; } }

        /// <summary>
        /// The dialogs of the installer's user interface.
        /// </summary>
        internal VSUserInterface UserInterface { get { return userInterface; } }

        /// <summary>
        /// The WiX namespace of the project's sources (that of the first Wix root).
        /// </summary>
        internal string Namespace { get; private set; }

        internal WiXProjectType ProjectType { get; private set; }

        /// <summary>
        /// A web setup uses the IIS extension's elements.
        /// </summary>
        internal bool IsWebSetup { get; private set; }

        /// <summary>
        /// The first Feature of the product, where new components are referenced.
        /// </summary>
        internal WiXEntity FirstFeature
        {
            get { return supportedEntities.Find(e => e.Name == "Feature"); }
        }

        /// <summary>
        /// The documents changed through the model since they were last committed.
        /// </summary>
        internal List<XmlDocument> ChangedDocuments { get { return changedDocuments; } }
        #endregion

        #region Sources and parsing
        internal void Clear()
        {
            sources.Clear();
            projectItems.Clear();
            supportedEntities.Clear();
            fileSystem.Clear();
            mergeModules.Clear();
            mergeModuleReferences.Clear();
            languages.Clear();
            icons.Clear();
            customActions.Clear();
            searches.Clear();
            userInterface.Clear();
            Namespace = null;
            ProjectType = WiXProjectType.Unknown;
            IsWebSetup = false;
        }

        internal void AddWiXSourceFile(string filePath, XmlDocument document)
        {
            if (document != null)
                sources.Add(new KeyValuePair<string, XmlDocument>(filePath, document));
        }

        internal string GetSourceFile(XmlDocument document)
        {
            KeyValuePair<string, XmlDocument> pair = sources.Find(p => p.Value == document);
            return pair.Key;
        }

        /// <summary>
        /// Wraps every element of the sources into entities, then builds the views' models.
        /// </summary>
        internal void Parse()
        {
            parsing = true;
            try
            {
                foreach (KeyValuePair<string, XmlDocument> source in sources)
                {
                    XmlElement root = source.Value.DocumentElement;
                    if (root == null)
                        continue;
                    WiXProjectItem item = new WiXProjectItem(this, source.Key, root);
                    projectItems.Add(item);
                    if (root.LocalName == "WixLocalization")
                    {
                        languages.Add(AddEntity(new WiXLocalization(this, item, null, root)));
                        continue;
                    }
                    if (Namespace == null)
                        Namespace = root.NamespaceURI;
                    ParseChildren(item, item);
                }

                if (supportedEntities.Exists(e => e.Name == "Product"))
                    ProjectType = WiXProjectType.Product;
                else if (supportedEntities.Exists(e => e.Name == "Module"))
                    ProjectType = WiXProjectType.Module;
                IsWebSetup = supportedEntities.Exists(e => e.XmlNode.NamespaceURI == IISSchema.TargetNamespace);

                BuildFileSystem();
                customActions.Parse();
                searches.Parse();
                userInterface.Parse();
                foreach (WiXEntity entity in supportedEntities)
                {
                    if (entity.Name == "Merge")
                        mergeModules.Add(new VSMergeModule(this, entity));
                    else if (entity.Name == "Dependency" && entity.RequiredId != null)
                        mergeModuleReferences.Add(new VSMergeModuleReference(this, entity));
                    else if (entity is WiXIcon)
                        icons.Add(entity as WiXIcon);
                }
                IsDirty = false;
            }
            finally
            {
                parsing = false;
            }
        }

        /// <summary>
        /// An element's text or CDATA (a Property's value, a Custom's condition) is a child entity
        /// of the element, which the project properties read as its FirstChild, but no supported
        /// entity.
        /// </summary>
        private void ParseChildren(WiXProjectItem owner, WiXEntity parent)
        {
            foreach (XmlNode node in parent.XmlNode.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.CDATA)
                    new WiXEntity(this, owner, parent, node);
                else if (node.NodeType == XmlNodeType.Element)
                    ParseChildren(owner, AddEntity(CreateEntity(owner, parent, node)));
            }
        }

        private WiXEntity CreateEntity(IWiXEntity owner, IWiXEntity parent, XmlNode node)
        {
            switch (node.LocalName)
            {
                case "Product": return new WiXProduct(this, owner, parent, node);
                case "Package": return new WiXPackage(this, owner, parent, node);
                case "Property": return new WiXProperty(this, owner, parent, node);
                case "Custom": return new WiXCustom(this, owner, parent, node);
                case "CustomAction": return new WiXCustomAction(this, owner, parent, node);
                case "InstallUISequence": return new WiXInstallUISequence(this, owner, parent, node);
                case "InstallExecuteSequence": return new WiXInstallExecuteSequence(this, owner, parent, node);
                case "Upgrade": return new WiXUpgrade(this, owner, parent, node);
                case "Icon": return new WiXIcon(this, owner, parent, node);
                case "Dialog": return new WiXDialog(this, owner, parent, node);
                case "Control": return new WiXControl(this, owner, parent, node);
                case "Directory": return new WiXDirectory(this, owner, parent, node);
                case "Component": return new WiXComponent(this, owner, parent, node);
                case "ComponentRef": return new WiXComponentRef(this, owner, parent, node);
                case "RegistrySearch": return new WiXRegistrySearch(this, owner, parent, node);
                case "RegistryValue": return new WiXRegistryValue(this, owner, parent, node);
                case "DirectorySearchRef": return new WiXDirectorySearchRef(this, owner, parent, node);
                case "Extension": return new WiXExtension(this, owner, parent, node);
                case "Verb": return new WiXVerb(this, owner, parent, node);
                case "RadioButtonGroup": return new WiXRadioButtonGroup(this, owner, parent, node);
                default: return new WiXEntity(this, owner, parent, node);
            }
        }

        internal T AddEntity<T>(T entity) where T : WiXEntity
        {
            supportedEntities.Add(entity);
            return entity;
        }

        /// <summary>
        /// Appends a new element to the parent's element and adds its entity, of the class that
        /// a parse gives that element.
        /// </summary>
        internal WiXEntity AppendEntity(WiXEntity parent, XmlElement element)
        {
            parent.XmlNode.AppendChild(element);
            return AddEntity(CreateEntity(parent.Owner, parent, element));
        }

        /// <summary>
        /// The TARGETDIR directory, created under the Product or Module when asked for.
        /// </summary>
        internal WiXEntity GetTargetDir(bool create)
        {
            WiXEntity targetDir = supportedEntities.Find(e => e is WiXDirectory && e.Id == VSApplicationFolder.DirectoryId);
            if (targetDir == null && create)
            {
                WiXEntity container = supportedEntities.Find(e => e.Name == "Product" || e.Name == "Module");
                if (container == null)
                    return null;
                XmlElement dir = VSComponentBase.NewElement(container, "Directory", new string[] { "Id", "Name" }, new string[] { VSApplicationFolder.DirectoryId, "SourceDir" });
                targetDir = AppendEntity(container, dir);
                container.SetDirty();
            }
            return targetDir;
        }

        /// <summary>
        /// TARGETDIR is the Application Folder; its children with a special folder's Id and the
        /// custom folders (adx:VSName) are root folders beside it. Components of a DirectoryRef
        /// belong to the directory that it names.
        /// </summary>
        private void BuildFileSystem()
        {
            WiXEntity targetDir = GetTargetDir(false);
            if (targetDir == null)
                return;
            bool web = IsWebSetup && Common.FindChild(targetDir, "WebVirtualDir", true) != null;
            VSBaseFolder appFolder = web ? (VSBaseFolder)new VSWebApplicationFolder(this, targetDir, fileSystem) : new VSApplicationFolder(this, targetDir, fileSystem);
            fileSystem.Add(appFolder);
            FillFolder(appFolder, web);
            foreach (WiXEntity child in targetDir.ChildEntities)
            {
                if (!(child is WiXDirectory) || IsProjectOutput(child))
                    continue;
                if (IsSpecialFolder(child))
                {
                    VSSpecialFolder special = new VSSpecialFolder(this, child, fileSystem);
                    fileSystem.Add(special);
                    FillFolder(special, false);
                }
                else if (Common.GetDesignerName(child) != null)
                {
                    bool webFolder = Common.FindChild(child, "WebVirtualDir", true) != null;
                    VSBaseFolder custom = webFolder ? (VSBaseFolder)new VSWebFolder(this, child, fileSystem) : new VSFolder(this, child, fileSystem);
                    fileSystem.Add(custom);
                    FillFolder(custom, webFolder);
                }
            }
        }

        /// <summary>
        /// A directory whose Id names a special folder.
        /// </summary>
        private static bool IsSpecialFolder(WiXEntity directory)
        {
            SpecialFolderType type;
            return Enum.TryParse<SpecialFolderType>(directory.Id, out type) && Enum.IsDefined(typeof(SpecialFolderType), type);
        }

        private static bool IsProjectOutput(WiXEntity directory)
        {
            string id = directory.Id;
            return directory.GetAttributeValue("Name") == null && id != null && id.IndexOf('.') > 0 &&
                   VSProjectOutputVDProj.GroupOf(id) > OutputGroup.None;
        }

        private void FillFolder(VSBaseFolder folder, bool web)
        {
            bool root = folder.WiXElement.Id == VSApplicationFolder.DirectoryId;
            List<WiXEntity> children = new List<WiXEntity>(folder.WiXElement.ChildEntities);
            foreach (WiXEntity directoryRef in supportedEntities.FindAll(e => e.Name == "DirectoryRef" && e.Id == folder.Property))
                children.AddRange(directoryRef.ChildEntities);
            foreach (WiXEntity child in children)
            {
                if (child is WiXComponent)
                    AddComponent(folder, child as WiXComponent);
                else if (child is WiXDirectory)
                {
                    if (IsProjectOutput(child))
                    {
                        folder.ProjectOutputs.Add(CreateProjectOutput(folder, child));
                        continue;
                    }
                    if (root && (IsSpecialFolder(child) || Common.GetDesignerName(child) != null))
                        continue;
                    VSBaseFolder sub = web ? (VSBaseFolder)new VSWebFolder(this, child, folder.Folders) : new VSFolder(this, child, folder.Folders);
                    folder.Folders.Add(sub);
                    FillFolder(sub, web);
                }
            }
        }

        private VSProjectOutputUnknown CreateProjectOutput(VSBaseFolder folder, WiXEntity directory)
        {
            string id = directory.Id;
            string prefix = id.Substring(0, id.LastIndexOf('.') + 1);
            foreach (VsWiXProject.ReferenceDescriptor reference in projectManager.References.Values)
                if (reference.IsXSLTOutputsSupported && reference.DirectoryIDPrefix == prefix)
                    return new VSProjectOutputVDProj(this, directory, folder, reference);
            return new VSProjectOutputUnknown(this, directory, folder);
        }

        private void AddComponent(VSBaseFolder folder, WiXComponent entity)
        {
            VSComponent component = new VSComponent(this, entity, folder);
            foreach (WiXEntity componentRef in supportedEntities.FindAll(e => e is WiXComponentRef && e.Id == entity.Id))
                component.ComponentRefs.Add(componentRef);
            foreach (WiXEntity child in entity.ChildEntities)
            {
                VSBaseFile file = null;
                if (child.Name == "File")
                {
                    string source = child.GetAttributeValue("Source");
                    bool assembly = child.GetAttributeValue("Assembly") != null ||
                        (source != null && Common.IsAssembly(CommonUtilities.AbsolutePathIfPossible(source, projectManager.RootDirectory)));
                    file = assembly ? new VSAssembly(this, child, component) : new VSFile(this, child, component);
                }
                else if (child.Name == "Shortcut")
                    file = new VSShortcut(this, child, component);
                if (file != null)
                {
                    component.Files.Add(file);
                    folder.Files.Add(file);
                }
            }
            folder.Components.Add(component);
        }
        #endregion

        #region Changes
        /// <summary>
        /// Records that the entity's document changed; outside a parse the change is committed
        /// to the file's buffer at once.
        /// </summary>
        internal void SetDirty(IWiXEntity entity)
        {
            if (entity == null || entity.XmlNode == null)
                return;
            XmlDocument document = entity.XmlNode as XmlDocument ?? entity.XmlNode.OwnerDocument;
            if (document != null && !changedDocuments.Contains(document))
                changedDocuments.Add(document);
            if (!parsing)
                projectManager.CommitXmlChanges();
        }

        /// <summary>
        /// Deletes the references (ComponentRef, ComponentGroupRef, MergeRef) to that Id.
        /// </summary>
        internal void RemoveRefs(string elementName, string id)
        {
            RemoveElements(elementName, "Id", id);
        }

        /// <summary>
        /// Deletes the elements of that name whose attribute has the value.
        /// </summary>
        internal void RemoveElements(string elementName, string attribute, string value)
        {
            foreach (WiXEntity entity in supportedEntities.FindAll(e => e.Name == elementName && e.GetAttributeValue(attribute) == value))
                entity.Delete();
        }
        #endregion

        #region Merge modules
        /// <summary>
        /// A Merge element under TARGETDIR and its MergeRef in the first feature.
        /// </summary>
        internal VSMergeModule AddMergeModule(string filePath)
        {
            WiXEntity targetDir = GetTargetDir(true);
            if (targetDir == null)
                return null;
            string id = "_" + Common.GenerateId(ProjectType);
            XmlElement merge = VSComponentBase.NewElement(targetDir, "Merge", new string[] { "Id", "SourceFile", "DiskId", "Language" },
                new string[] { id, CommonUtilities.RelativizePathIfPossible(filePath, projectManager.RootDirectory), "1", "0" });
            VSMergeModule module = new VSMergeModule(this, AppendEntity(targetDir, merge));
            WiXEntity feature = FirstFeature;
            if (feature != null)
            {
                XmlElement mergeRef = VSComponentBase.NewElement(feature, "MergeRef", new string[] { "Id" }, new string[] { id });
                AppendEntity(feature, mergeRef);
            }
            mergeModules.Add(module);
            targetDir.SetDirty();
            return module;
        }

        /// <summary>
        /// A Dependency element of the module on the given module, identified by its signature.
        /// </summary>
        internal VSMergeModuleReference AddMergeModuleReference(string filePath)
        {
            WiXEntity module = supportedEntities.Find(e => e.Name == "Module");
            if (module == null)
                return null;
            ModuleDependency signature;
            using (MsiHelper helper = new MsiHelper())
                signature = helper.GetModuleSignature(filePath);
            if (signature == null)
                return null;
            XmlElement dependency = VSComponentBase.NewElement(module, "Dependency", new string[] { "RequiredId", "RequiredLanguage", "RequiredVersion" },
                new string[] { signature.RequiredID, signature.RequiredLanguage, signature.RequiredVersion });
            WiXEntity entity = AppendEntity(module, dependency);
            Common.SetDesignerName(entity, CommonUtilities.RelativizePathIfPossible(filePath, projectManager.RootDirectory));
            VSMergeModuleReference reference = new VSMergeModuleReference(this, entity);
            mergeModuleReferences.Add(reference);
            module.SetDirty();
            return reference;
        }
        #endregion

        #region Events and errors
        /// <summary>
        /// A reference's harvested output changed: the model is parsed again before it is read,
        /// which binds the project outputs that name the reference to it (or leaves them unknown).
        /// </summary>
        internal void OnReferenceRefreshed(VsWiXProject.ReferenceDescriptor reference)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Shows the error unless a view cancels it first.
        /// </summary>
        internal void DoError(Exception error)
        {
            bool cancel = false;
            if (BeforeShowError != null)
                BeforeShowError(error, ref cancel);
            if (!cancel)
                Common.ShowMessage(null, error.Message, Common.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        internal void OnViewXmlModelChanged(int paneId, Dictionary<string, XmlDocument> documents)
        {
            if (ViewXmlModelChanged != null)
                ViewXmlModelChanged(paneId, documents);
        }

        internal void OnToolWindowCreated(int paneId, int x, int y, int cx, int cy)
        {
            if (ToolWindowCreated != null)
                ToolWindowCreated(paneId, x, y, cx, cy);
        }

        internal void OnToolWindowBeforeClose(int paneId, bool userAction)
        {
            if (ToolWindowBeforeClose != null)
                ToolWindowBeforeClose(paneId, userAction);
        }
        #endregion
    }
}
