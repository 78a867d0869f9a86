using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    // The File System view's model: folders, components, files, shortcuts, project outputs and
    // merge modules as a Visual Studio setup project shows them, each kept on the WiX elements
    // that it stands for (Directory, Component, File, Shortcut, Merge, Dependency).
    //
    // The Application Folder is the TARGETDIR directory; the special folders are the children of
    // TARGETDIR whose Id is a SpecialFolderType name; custom folders are children of TARGETDIR
    // that carry the designer's adx:VSName; every other directory is a plain subfolder. A
    // directory without a Name whose Id is "<project>.<output group>" is a project output.

    /// <summary>
    /// Base of every object that the File System view lists.
    /// </summary>
    internal class VSComponentBase
    {
        internal WiXProjectParser _project;

        public event EventHandler PropertyChanged;
        public event EventHandler ParentChanged;

        public VSComponentBase() { }

        public VSComponentBase(WiXProjectParser project)
        {
            _project = project;
        }

        [Browsable(true)]
        [DisplayName("(Name)")]
        public virtual string Name
        {
            get { return string.Empty; }
            set { }
        }

        [Browsable(false)]
        public virtual bool CanDelete { get { return true; } }

        [Browsable(false)]
        public virtual bool CanRename { get { return true; } }

        public virtual void Delete() { }

        internal void DoPropertyChanged()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Renames the object by the element's adx:VSName; an empty or unchanged name is ignored.
        /// </summary>
        protected void SetDesignerName(WiXEntity element, string value)
        {
            if (string.IsNullOrEmpty(value) || value == Name)
                return;
            Common.SetDesignerName(element, value);
            element.SetDirty();
            DoPropertyChanged();
        }

        internal void DoParentChanged()
        {
            if (ParentChanged != null)
                ParentChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Creates an element in the namespace of the given node's document root.
        /// </summary>
        internal static XmlElement NewElement(WiXEntity near, string name, string[] names, string[] values)
        {
            return Common.CreateXmlElementWithAttributes(near.XmlNode.OwnerDocument, name, near.XmlNode.OwnerDocument.DocumentElement.NamespaceURI, names, values);
        }
    }

    /// <summary>
    /// A folder: a WiX Directory element with its components and subfolders.
    /// </summary>
    internal class VSBaseFolder : VSComponentBase
    {
        private readonly WiXEntity wixElement;
        private readonly VSFolders folders;
        private readonly List<VSBaseFile> files = new List<VSBaseFile>();
        private readonly List<VSComponent> components = new List<VSComponent>();
        private readonly List<VSProjectOutputUnknown> projectOutputs = new List<VSProjectOutputUnknown>();
        internal VSFolders ParentCollection;

        public VSBaseFolder(WiXProjectParser project, WiXEntity wixElement, VSFolders collection)
            : base(project)
        {
            this.wixElement = wixElement;
            this.ParentCollection = collection;
            this.folders = new VSFolders(project);
        }

        [Browsable(false)]
        public WiXEntity WiXElement { get { return wixElement; } }

        [Browsable(false)]
        public VSFolders Folders { get { return folders; } }

        [Browsable(false)]
        public List<VSBaseFile> Files { get { return files; } }

        [Browsable(false)]
        public List<VSComponent> Components { get { return components; } }

        [Browsable(false)]
        public List<VSProjectOutputUnknown> ProjectOutputs { get { return projectOutputs; } }

        /// <summary>
        /// The Windows Installer property that holds the folder's path: the Directory Id.
        /// </summary>
        [Description("Specifies the Windows Installer property that holds the folder's path")]
        [ReadOnly(true)]
        public string Property
        {
            get { return wixElement.GetAttributeValue("Id"); }
        }

        /// <summary>
        /// A plain folder is named by its Directory Name; a custom folder by the designer's
        /// adx:VSName as well.
        /// </summary>
        public override string Name
        {
            get
            {
                string vsName = Common.GetDesignerName(wixElement);
                return vsName ?? wixElement.GetAttributeValue("Name") ?? Property;
            }
            set
            {
                if (!CanRename || string.IsNullOrEmpty(value) || value == Name)
                    return;
                if (Common.GetDesignerName(wixElement) != null)
                    Common.SetDesignerName(wixElement, value);
                wixElement.SetAttributeValue("Name", value);
                wixElement.SetDirty();
                DoPropertyChanged();
            }
        }

        [Browsable(false)]
        public virtual bool CanHaveSubFolders { get { return true; } }

        public virtual VSBaseFolder AddFolder()
        {
            return AddSubFolder(false);
        }

        public virtual VSBaseFolder AddWebFolder()
        {
            return AddSubFolder(true);
        }

        private VSBaseFolder AddSubFolder(bool web)
        {
            string name = folders.NextName("New Folder #");
            XmlElement dir = NewElement(wixElement, "Directory", new string[] { "Id", "Name" },
                new string[] { "_" + Common.GenerateId(_project.ProjectType), name });
            WiXEntity entity = _project.AppendEntity(wixElement, dir);
            VSBaseFolder folder = web ? (VSBaseFolder)new VSWebFolder(_project, entity, folders) : new VSFolder(_project, entity, folders);
            folders.Add(folder);
            wixElement.SetDirty();
            return folder;
        }

        /// <summary>
        /// Adds the file in a component of its own; a .NET assembly becomes a VSAssembly.
        /// </summary>
        public virtual VSFile AddFile(string path)
        {
            if (Common.IsAssembly(path))
                return AddAssembly(path, null);
            VSComponent component = CreateComponent();
            XmlElement file = CreateFileElement(path, true);
            VSFile vsFile = new VSFile(_project, _project.AppendEntity(component.WiXElement, file), component);
            component.Files.Add(vsFile);
            files.Add(vsFile);
            component.WiXElement.SetDirty();
            return vsFile;
        }

        /// <summary>
        /// Without a component the assembly gets a component of its own and is its key path;
        /// with one, its File element joins that component, whose file list the caller keeps.
        /// </summary>
        public virtual VSAssembly AddAssembly(string path, VSComponent component)
        {
            bool ownComponent = component == null;
            if (ownComponent)
                component = CreateComponent();
            XmlElement file = CreateFileElement(path, ownComponent);
            if (Property == SpecialFolderType.GAC.ToString())
                file.SetAttribute("Assembly", ".net");
            VSAssembly assembly = new VSAssembly(_project, _project.AppendEntity(component.WiXElement, file), component);
            if (ownComponent)
                component.Files.Add(assembly);
            files.Add(assembly);
            component.WiXElement.SetDirty();
            return assembly;
        }

        /// <summary>
        /// Places the output's directory (Id "project.group", no Name) in this folder and
        /// references the harvested component group from the first feature.
        /// </summary>
        public virtual VSProjectOutputVDProj AddProjectOutput(string outputName, VsWiXProject.ReferenceDescriptor reference)
        {
            XmlElement dir = NewElement(wixElement, "Directory", new string[] { "Id" }, new string[] { outputName });
            WiXEntity directory = _project.AppendEntity(wixElement, dir);
            WiXEntity feature = _project.FirstFeature;
            if (feature != null)
            {
                XmlElement groupRef = NewElement(feature, "ComponentGroupRef", new string[] { "Id" }, new string[] { outputName });
                _project.AppendEntity(feature, groupRef);
                feature.SetDirty();
            }
            VSProjectOutputVDProj output = new VSProjectOutputVDProj(_project, directory, this, reference);
            projectOutputs.Add(output);
            wixElement.SetDirty();
            return output;
        }

        public VSShortcut CreateShortcut()
        {
            return CreateShortcut(this);
        }

        /// <summary>
        /// A shortcut in this folder to the given folder.
        /// </summary>
        public VSShortcut CreateShortcut(VSBaseFolder target)
        {
            return AddShortcut("Shortcut to " + target.Name, "[" + target.Property + "]", target.Property);
        }

        /// <summary>
        /// A shortcut in this folder to the given file, started in the file's folder.
        /// </summary>
        public VSShortcut CreateShortcut(VSBaseFile target)
        {
            string targetName = target is VSFile ? (target as VSFile).TargetName : target.Name;
            string targetId = target is VSFile ? (target as VSFile).WiXElement.Id : null;
            return AddShortcut("Shortcut to " + targetName, "[#" + targetId + "]", target.Folder != null ? target.Folder.Property : null);
        }

        /// <summary>
        /// A non-advertised shortcut needs a component of its own in the shortcut's folder, keyed by
        /// a per-user registry value.
        /// </summary>
        private VSShortcut AddShortcut(string name, string target, string workingDirectory)
        {
            VSComponent component = CreateComponent();
            string id = "_" + Common.GenerateId(_project.ProjectType);
            XmlElement shortcut = NewElement(wixElement, "Shortcut", new string[] { "Id", "Name", "Target", "WorkingDirectory" },
                new string[] { id, name, target, workingDirectory });
            XmlElement registry = NewElement(wixElement, "RegistryValue", new string[] { "Root", "Key", "Name", "Type", "Value", "KeyPath" },
                new string[] { "HKCU", @"Software\[Manufacturer]\[ProductName]", id, "integer", "1", "yes" });
            VSShortcut vsShortcut = new VSShortcut(_project, _project.AppendEntity(component.WiXElement, shortcut), component);
            _project.AppendEntity(component.WiXElement, registry);
            component.Files.Add(vsShortcut);
            files.Add(vsShortcut);
            component.WiXElement.SetDirty();
            return vsShortcut;
        }

        /// <summary>
        /// A new Component element in this folder, referenced from the first feature.
        /// </summary>
        internal VSComponent CreateComponent()
        {
            XmlElement element = NewElement(wixElement, "Component", new string[] { "Id", "Guid" },
                new string[] { "_" + Common.GenerateId(_project.ProjectType), Common.GenerateGuid() });
            WiXComponent entity = (WiXComponent)_project.AppendEntity(wixElement, element);
            VSComponent component = new VSComponent(_project, entity, this);
            WiXEntity feature = _project.FirstFeature;
            if (feature != null)
            {
                XmlElement componentRef = NewElement(feature, "ComponentRef", new string[] { "Id" }, new string[] { entity.Id });
                component.ComponentRefs.Add(_project.AppendEntity(feature, componentRef));
                feature.SetDirty();
            }
            components.Add(component);
            return component;
        }

        private XmlElement CreateFileElement(string path, bool keyPath)
        {
            List<string> names = new List<string> { "Id", "Name", "Source" };
            List<string> values = new List<string> { "_" + Common.GenerateId(_project.ProjectType), Path.GetFileName(path),
                CommonUtilities.RelativizePathIfPossible(path, _project.ProjectManager.RootDirectory) };
            if (keyPath)
            {
                names.Add("KeyPath");
                values.Add("yes");
            }
            return NewElement(wixElement, "File", names.ToArray(), values.ToArray());
        }

        /// <summary>
        /// Moves the Directory element under the destination's Directory element.
        /// </summary>
        public virtual void MoveTo(VSBaseFolder destination)
        {
            if (destination == null || destination == this || destination.WiXElement.XmlNode.OwnerDocument != wixElement.XmlNode.OwnerDocument)
                return;
            wixElement.XmlNode.ParentNode.RemoveChild(wixElement.XmlNode);
            destination.WiXElement.XmlNode.AppendChild(wixElement.XmlNode);
            if (ParentCollection != null)
                ParentCollection.Remove(this);
            ParentCollection = destination.Folders;
            destination.Folders.Add(this);
            destination.WiXElement.SetDirty();
            DoParentChanged();
        }

        /// <summary>
        /// Removes the Directory element, the references to its components and the folder from
        /// its collection.
        /// </summary>
        public override void Delete()
        {
            foreach (string id in GetComponentIDs())
                _project.RemoveRefs("ComponentRef", id);
            foreach (VSProjectOutputUnknown output in projectOutputs)
                _project.RemoveRefs("ComponentGroupRef", output.WiXElement.Id);
            wixElement.Delete();
            if (ParentCollection != null)
                ParentCollection.Remove(this);
        }

        internal List<string> GetComponentIDs()
        {
            List<string> ids = new List<string>();
            foreach (VSComponent component in components)
                ids.Add(component.Id);
            ids.AddRange(folders.GetAllComponentIDs());
            return ids;
        }
    }

    /// <summary>
    /// A subfolder or a custom folder.
    /// </summary>
    internal class VSFolder : VSBaseFolder
    {
        public VSFolder(WiXProjectParser project, WiXEntity wixElement, VSFolders collection)
            : base(project, wixElement, collection) { }
    }

    /// <summary>
    /// A standard Windows folder (Directory Id = the folder's property), named by its type.
    /// </summary>
    internal class VSSpecialFolder : VSBaseFolder
    {
        internal static readonly Dictionary<SpecialFolderType, string> DisplayNames = new Dictionary<SpecialFolderType, string>
        {
            { SpecialFolderType.AppDataFolder, "User's Application Data Folder" },
            { SpecialFolderType.CommonAppDataFolder, "Common Application Data Folder" },
            { SpecialFolderType.CommonFiles64Folder, "Common Files (64-bit) Folder" },
            { SpecialFolderType.CommonFilesFolder, "Common Files Folder" },
            { SpecialFolderType.DesktopFolder, "User's Desktop" },
            { SpecialFolderType.FavoritesFolder, "User's Favorites Folder" },
            { SpecialFolderType.FontsFolder, "Fonts Folder" },
            { SpecialFolderType.GAC, "Global Assembly Cache Folder" },
            { SpecialFolderType.MergeRedirectFolder, "Module Retargetable Folder" },
            { SpecialFolderType.PersonalFolder, "User's Personal Data Folder" },
            { SpecialFolderType.ProgramFiles64Folder, "Program Files (64-bit) Folder" },
            { SpecialFolderType.ProgramFilesFolder, "Program Files Folder" },
            { SpecialFolderType.ProgramMenuFolder, "User's Programs Menu" },
            { SpecialFolderType.SendToFolder, "User's Send To Menu" },
            { SpecialFolderType.StartMenuFolder, "User's Start Menu" },
            { SpecialFolderType.StartupFolder, "User's Startup Folder" },
            { SpecialFolderType.System64Folder, "System (64-bit) Folder" },
            { SpecialFolderType.SystemFolder, "System Folder" },
            { SpecialFolderType.TempFolder, "Temp Folder" },
            { SpecialFolderType.TemplateFolder, "User's Template Folder" },
            { SpecialFolderType.WindowsFolder, "Windows Folder" }
        };

        public VSSpecialFolder(WiXProjectParser project, WiXEntity wixElement, VSFolders collection)
            : base(project, wixElement, collection) { }

        public override string Name
        {
            get
            {
                SpecialFolderType type;
                if (Enum.TryParse<SpecialFolderType>(Property, out type))
                    return DisplayNames[type];
                return base.Name;
            }
            set { }
        }

        public override bool CanRename { get { return false; } }

        /// <summary>
        /// Assemblies in the global assembly cache have no folders.
        /// </summary>
        public override bool CanHaveSubFolders
        {
            get { return Property != SpecialFolderType.GAC.ToString(); }
        }
    }

    /// <summary>
    /// The Application Folder: the TARGETDIR directory.
    /// </summary>
    internal class VSApplicationFolder : VSBaseFolder
    {
        internal const string DirectoryId = "TARGETDIR";

        public VSApplicationFolder(WiXProjectParser project, WiXEntity wixElement, VSFolders collection)
            : base(project, wixElement, collection) { }

        public override string Name { get { return "Application Folder"; } set { } }
        public override bool CanRename { get { return false; } }
        public override bool CanDelete { get { return false; } }

        /// <summary>
        /// True when a component of the folder creates it (CreateFolder) even without files.
        /// </summary>
        [Description("Specifies whether the folder is created even when it holds no files")]
        public bool AlwaysCreate
        {
            get { return Components.Exists(c => Common.FindChild(c.WiXElement, "CreateFolder", false) != null); }
            set
            {
                if (value && !AlwaysCreate)
                    CreateDirectoryComponent();
                else if (!value)
                    foreach (VSComponent component in Components.FindAll(c => c.Files.Count == 0 && Common.FindChild(c.WiXElement, "CreateFolder", false) != null))
                        component.Delete();
                DoPropertyChanged();
            }
        }

        /// <summary>
        /// A component whose key path is the folder itself, which creates the folder.
        /// </summary>
        public VSComponent CreateDirectoryComponent()
        {
            VSComponent component = CreateComponent();
            component.WiXElement.SetAttributeValue("KeyPath", "yes");
            XmlElement createFolder = NewElement(WiXElement, "CreateFolder", null, null);
            _project.AppendEntity(component.WiXElement, createFolder);
            component.WiXElement.SetDirty();
            return component;
        }

        /// <summary>
        /// The folder leaves the view; its elements stay in the document.
        /// </summary>
        public void Dispose()
        {
            ParentCollection = null;
        }
    }

    /// <summary>
    /// A folder of a web application (its directory is served by IIS).
    /// </summary>
    internal class VSWebFolder : VSBaseFolder
    {
        public VSWebFolder(WiXProjectParser project, WiXEntity wixElement, VSFolders collection)
            : base(project, wixElement, collection) { }
    }

    /// <summary>
    /// The Web Application Folder: TARGETDIR of a web setup.
    /// </summary>
    internal class VSWebApplicationFolder : VSWebFolder
    {
        public VSWebApplicationFolder(WiXProjectParser project, WiXEntity wixElement, VSFolders collection)
            : base(project, wixElement, collection) { }

        public override string Name { get { return "Web Application Folder"; } set { } }
        public override bool CanRename { get { return false; } }
        public override bool CanDelete { get { return false; } }
    }

    /// <summary>
    /// The folders of the file system root or of one folder.
    /// </summary>
    internal class VSFolders : List<VSBaseFolder>
    {
        private readonly WiXProjectParser project;

        public VSFolders(WiXProjectParser project)
        {
            this.project = project;
        }

        /// <summary>
        /// The special folder's Directory (Id = the type name) under TARGETDIR.
        /// </summary>
        public VSBaseFolder AddSpecialFolder(SpecialFolderType folderType)
        {
            VSBaseFolder existing = Find(f => f.Property == folderType.ToString());
            if (existing != null)
                return existing;
            WiXEntity root = project.GetTargetDir(true);
            if (root == null)
                return null;
            XmlElement dir = VSComponentBase.NewElement(root, "Directory", new string[] { "Id" }, new string[] { folderType.ToString() });
            if (folderType == SpecialFolderType.GAC)
                dir.SetAttribute("Name", "GAC");
            VSSpecialFolder folder = new VSSpecialFolder(project, project.AppendEntity(root, dir), this);
            Add(folder);
            root.SetDirty();
            return folder;
        }

        public VSBaseFolder AddCustomFolder()
        {
            return AddCustomRootFolder("Custom Folder #", false);
        }

        public VSBaseFolder AddWebCustomFolder()
        {
            return AddCustomRootFolder("Web Custom Folder #", true);
        }

        /// <summary>
        /// A custom folder: a directory under TARGETDIR named by adx:VSName. A web custom folder
        /// gets a component that makes it an IIS virtual directory of the target site.
        /// </summary>
        private VSBaseFolder AddCustomRootFolder(string baseName, bool web)
        {
            WiXEntity root = project.GetTargetDir(true);
            if (root == null)
                return null;
            string name = NextName(baseName);
            string id = "_" + Common.GenerateId(project.ProjectType);
            XmlElement dir = VSComponentBase.NewElement(root, "Directory", new string[] { "Id", "Name" }, new string[] { id, name });
            WiXEntity entity = project.AppendEntity(root, dir);
            Common.SetDesignerName(entity, name);
            VSBaseFolder folder = web ? (VSBaseFolder)new VSWebFolder(project, entity, this) : new VSFolder(project, entity, this);
            if (web)
            {
                VSComponent component = folder.CreateComponent();
                XmlElement vdir = Common.CreateXmlElementWithAttributes(dir.OwnerDocument, "WebVirtualDir", IISSchema.TargetNamespace,
                    new string[] { "Id", "Alias", "Directory", "WebSite" }, new string[] { "webdir" + id, name, id, "TARGETSITE" }, "iis", false);
                project.AppendEntity(component.WiXElement, vdir);
                component.WiXElement.SetAttributeValue("KeyPath", "yes");
            }
            Add(folder);
            root.SetDirty();
            return folder;
        }

        /// <summary>
        /// The first "base n" not yet used by a folder of this collection.
        /// </summary>
        internal string NextName(string baseName)
        {
            int n = 1;
            while (Exists(f => f.Name == baseName + n))
                n++;
            return baseName + n;
        }

        /// <summary>
        /// The first item that find returns for one of these folders or their subfolders,
        /// depth first.
        /// </summary>
        internal T FindInFolders<T>(Func<VSBaseFolder, T> find) where T : class
        {
            foreach (VSBaseFolder folder in this)
            {
                T found = find(folder) ?? folder.Folders.FindInFolders(find);
                if (found != null)
                    return found;
            }
            return null;
        }

        public List<string> GetAllComponentIDs()
        {
            List<string> ids = new List<string>();
            foreach (VSBaseFolder folder in this)
                ids.AddRange(folder.GetComponentIDs());
            return ids;
        }
    }

    /// <summary>
    /// A WiX Component: the unit that installs its files together.
    /// </summary>
    internal class VSComponent : VSComponentBase, IDisposable
    {
        private WiXComponent wixElement;
        private readonly List<VSBaseFile> files = new List<VSBaseFile>();
        private readonly List<WiXEntity> componentRefs = new List<WiXEntity>();
        internal VSBaseFolder Folder;

        public VSComponent(WiXProjectParser project, WiXComponent wixElement, VSBaseFolder folder)
            : base(project)
        {
            this.wixElement = wixElement;
            this.Folder = folder;
        }

        public WiXComponent WiXElement { get { return wixElement; } }
        public string Id { get { return wixElement.Id; } }
        public List<VSBaseFile> Files { get { return files; } }

        /// <summary>
        /// The ComponentRef elements (in features) that reference this component.
        /// </summary>
        public List<WiXEntity> ComponentRefs { get { return componentRefs; } }

        public override string Name { get { return Id; } set { } }

        /// <summary>
        /// A component is deleted with its last file.
        /// </summary>
        public bool CanBeDeleted { get { return files.Count == 0; } }

        public override void Delete()
        {
            foreach (WiXEntity componentRef in componentRefs.ToArray())
                componentRef.Delete();
            componentRefs.Clear();
            wixElement.Delete();
            if (Folder != null)
                Folder.Components.Remove(this);
        }

        /// <summary>
        /// Moves the Component element with all its files into the destination folder.
        /// </summary>
        public void MoveTo(VSBaseFolder destination)
        {
            if (destination == null || destination == Folder)
                return;
            wixElement.XmlNode.ParentNode.RemoveChild(wixElement.XmlNode);
            destination.WiXElement.XmlNode.AppendChild(wixElement.XmlNode);
            if (Folder != null)
            {
                Folder.Components.Remove(this);
                foreach (VSBaseFile file in files)
                    Folder.Files.Remove(file);
            }
            Folder = destination;
            destination.Components.Add(this);
            foreach (VSBaseFile file in files)
            {
                destination.Files.Add(file);
                file.DoParentChanged();
            }
            destination.WiXElement.SetDirty();
        }

        /// <summary>
        /// Keeps exactly one key path: when no File of the component is its key path, the first
        /// File becomes it.
        /// </summary>
        public void AdjustKeyPath()
        {
            if (wixElement.GetAttributeValue("KeyPath") == "yes")
                return;
            VSFile first = null;
            foreach (VSBaseFile file in files)
            {
                VSFile vsFile = file as VSFile;
                if (vsFile == null)
                    continue;
                if (vsFile.WiXElement.GetAttributeValue("KeyPath") == "yes")
                    return;
                if (first == null)
                    first = vsFile;
            }
            if (first != null)
            {
                first.WiXElement.SetAttributeValue("KeyPath", "yes");
                first.WiXElement.SetDirty();
            }
        }

        public void Dispose()
        {
            files.Clear();
            Folder = null;
        }
    }

    /// <summary>
    /// An item of a component listed in a folder: a file or a shortcut.
    /// </summary>
    internal class VSBaseFile : VSComponentBase
    {
        private readonly WiXEntity wixElement;
        private VSComponent parentComponent;

        public VSBaseFile(WiXProjectParser project, WiXEntity wixElement, VSComponent parentComponent)
            : base(project)
        {
            this.wixElement = wixElement;
            this.parentComponent = parentComponent;
        }

        [Browsable(false)]
        public WiXEntity WiXElement { get { return wixElement; } }

        [Browsable(false)]
        public VSComponent ParentComponent { get { return parentComponent; } }

        [Browsable(false)]
        public VSBaseFolder Folder { get { return parentComponent != null ? parentComponent.Folder : null; } }

        /// <summary>
        /// The file's source on the build machine, resolved against the project folder.
        /// </summary>
        [Description("Specifies the location of the file on the development computer")]
        [ReadOnly(true)]
        public virtual string SourcePath
        {
            get
            {
                string source = wixElement.GetAttributeValue("Source") ?? wixElement.GetAttributeValue("src");
                if (string.IsNullOrEmpty(source))
                    return string.Empty;
                return CommonUtilities.AbsolutePathIfPossible(source, _project.ProjectManager.RootDirectory);
            }
        }

        /// <summary>
        /// The only item of a component moves with its component; any other leaves its component
        /// for a new one in the destination.
        /// </summary>
        public void MoveTo(VSBaseFolder destination)
        {
            if (destination == null || destination == Folder)
                return;
            if (parentComponent.Files.Count == 1)
            {
                parentComponent.MoveTo(destination);
                return;
            }
            VSComponent component = destination.CreateComponent();
            MoveTo(component);
            component.AdjustKeyPath();
        }

        /// <summary>
        /// Moves the element into another component; the key path stays with the old component.
        /// </summary>
        public void MoveTo(VSComponent destination)
        {
            if (destination == null || destination == parentComponent)
                return;
            VSComponent old = parentComponent;
            wixElement.SetAttributeValue("KeyPath", null);
            wixElement.XmlNode.ParentNode.RemoveChild(wixElement.XmlNode);
            destination.WiXElement.XmlNode.AppendChild(wixElement.XmlNode);
            old.Files.Remove(this);
            old.AdjustKeyPath();
            if (old.Folder != destination.Folder)
            {
                if (old.Folder != null)
                    old.Folder.Files.Remove(this);
                destination.Folder.Files.Add(this);
            }
            if (old.CanBeDeleted)
                old.Delete();
            parentComponent = destination;
            destination.Files.Add(this);
            destination.WiXElement.SetDirty();
            DoParentChanged();
        }

        public override void Delete()
        {
            wixElement.Delete();
            if (parentComponent != null)
            {
                parentComponent.Files.Remove(this);
                if (parentComponent.Folder != null)
                    parentComponent.Folder.Files.Remove(this);
            }
        }
    }

    /// <summary>
    /// A File element.
    /// </summary>
    internal class VSFile : VSBaseFile
    {
        public VSFile(WiXProjectParser project, WiXEntity wixElement, VSComponent parentComponent)
            : base(project, wixElement, parentComponent) { }

        /// <summary>
        /// The file's name on the target machine.
        /// </summary>
        [Description("Specifies the name of the file when it is installed on a target computer")]
        public string TargetName
        {
            get { return WiXElement.GetAttributeValue("Name") ?? Path.GetFileName(SourcePath); }
            set
            {
                if (string.IsNullOrEmpty(value) || value == TargetName)
                    return;
                WiXElement.SetAttributeValue("Name", value);
                WiXElement.SetDirty();
                DoPropertyChanged();
            }
        }

        public override string Name { get { return TargetName; } set { TargetName = value; } }
    }

    /// <summary>
    /// A .NET assembly file.
    /// </summary>
    internal class VSAssembly : VSFile
    {
        public VSAssembly(WiXProjectParser project, WiXEntity wixElement, VSComponent parentComponent)
            : base(project, wixElement, parentComponent) { }

        /// <summary>
        /// The assemblies beside it that the assembly references.
        /// </summary>
        [Description("Specifies the assemblies that the selected assembly depends on")]
        [Editor(typeof(DependenciesPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ReadOnly(true)]
        public List<string> Dependencies
        {
            get
            {
                string dependencies = string.Empty;
                if (File.Exists(SourcePath))
                    DependencyScanner.GetAssemblyDependencies(SourcePath, ref dependencies);
                return new List<string>(dependencies.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }

    /// <summary>
    /// A file of a project output's harvested group.
    /// </summary>
    internal class VSProjectOutputFile : VSFile
    {
        public VSProjectOutputFile(WiXProjectParser project, WiXEntity wixElement, VSComponent parentComponent)
            : base(project, wixElement, parentComponent) { }
    }

    /// <summary>
    /// A Shortcut element.
    /// </summary>
    internal class VSShortcut : VSBaseFile
    {
        public VSShortcut(WiXProjectParser project, WiXEntity wixElement, VSComponent parentComponent)
            : base(project, wixElement, parentComponent) { }

        public override string Name
        {
            get { return WiXElement.GetAttributeValue("Name"); }
            set
            {
                if (string.IsNullOrEmpty(value) || value == Name)
                    return;
                WiXElement.SetAttributeValue("Name", value);
                WiXElement.SetDirty();
                DoPropertyChanged();
            }
        }

        [Description("Specifies the target of the shortcut")]
        [ReadOnly(true)]
        public string Target { get { return WiXElement.GetAttributeValue("Target"); } }

        public override string SourcePath { get { return string.Empty; } }
    }

    /// <summary>
    /// A project output whose project the solution does not hold: its directory element only.
    /// </summary>
    internal class VSProjectOutputUnknown : VSComponentBase
    {
        private readonly WiXEntity wixElement;
        internal VSBaseFolder Folder;

        public VSProjectOutputUnknown(WiXProjectParser project, WiXEntity wixElement, VSBaseFolder folder)
            : base(project)
        {
            this.wixElement = wixElement;
            this.Folder = folder;
        }

        [Browsable(false)]
        public WiXEntity WiXElement { get { return wixElement; } }

        /// <summary>
        /// "Primary output from X" style name built from "X.Group".
        /// </summary>
        public override string Name
        {
            get
            {
                string id = wixElement.Id ?? string.Empty;
                int dot = id.LastIndexOf('.');
                return dot > 0 ? id.Substring(dot + 1) + " from " + id.Substring(0, dot) : id;
            }
            set { }
        }

        public override bool CanRename { get { return false; } }

        public void MoveTo(VSBaseFolder destination)
        {
            if (destination == null || destination == Folder)
                return;
            wixElement.XmlNode.ParentNode.RemoveChild(wixElement.XmlNode);
            destination.WiXElement.XmlNode.AppendChild(wixElement.XmlNode);
            Folder.ProjectOutputs.Remove(this);
            Folder = destination;
            destination.ProjectOutputs.Add(this);
            destination.WiXElement.SetDirty();
            DoParentChanged();
        }

        public override void Delete()
        {
            _project.RemoveRefs("ComponentGroupRef", wixElement.Id);
            wixElement.Delete();
            if (Folder != null)
                Folder.ProjectOutputs.Remove(this);
        }
    }

    /// <summary>
    /// A project output of a referenced project, harvested at build time.
    /// </summary>
    internal class VSProjectOutputVDProj : VSProjectOutputUnknown
    {
        private readonly VsWiXProject.ReferenceDescriptor referenceDescriptor;

        public VSProjectOutputVDProj(WiXProjectParser project, WiXEntity wixElement, VSBaseFolder folder, VsWiXProject.ReferenceDescriptor reference)
            : base(project, wixElement, folder)
        {
            this.referenceDescriptor = reference;
        }

        [Browsable(false)]
        public VsWiXProject.ReferenceDescriptor ReferenceDescriptor { get { return referenceDescriptor; } }

        [ReadOnly(true)]
        public OutputGroup Group
        {
            get { return GroupOf(WiXElement.Id); }
        }

        /// <summary>
        /// The output group that ends an output's Id ("Project.Binaries"), else Undefined.
        /// </summary>
        internal static OutputGroup GroupOf(string id)
        {
            OutputGroup group;
            id = id ?? string.Empty;
            return Enum.TryParse<OutputGroup>(id.Substring(id.LastIndexOf('.') + 1), out group) ? group : OutputGroup.Undefined;
        }

        /// <summary>
        /// The Id of the harvested key file, from the reference's output XML.
        /// </summary>
        [Browsable(false)]
        public string FileId { get { return referenceDescriptor != null ? referenceDescriptor.GetPrimaryOutput() : null; } }

        /// <summary>
        /// The output's key file as a file of the folder, for shortcuts and file types.
        /// </summary>
        [Browsable(false)]
        public VSProjectOutputFile KeyOutput
        {
            get
            {
                XmlElement file = WiXElement.XmlNode.OwnerDocument.CreateElement("File", WiXElement.XmlNode.NamespaceURI);
                file.SetAttribute("Id", FileId);
                file.SetAttribute("Name", Path.GetFileName(referenceDescriptor != null ? referenceDescriptor.GetProperty("TargetPath", null) : FileId));
                return new VSProjectOutputFile(_project, new WiXEntity(_project, WiXElement.Owner, null, file), null);
            }
        }

        /// <summary>
        /// The files that the output needs beside it, as file URIs.
        /// </summary>
        [Description("Specifies the files that the project output depends on")]
        [Editor(typeof(DependenciesPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ReadOnly(true)]
        public object Dependencies
        {
            get
            {
                if (referenceDescriptor == null || referenceDescriptor.ReferencedProject == null)
                    return null;
                return referenceDescriptor.ReferencedProject.Dependencies(Group);
            }
        }
    }

    /// <summary>
    /// A merge module of the project, kept on one element; its file is the module's .msm.
    /// </summary>
    internal abstract class VSMergeModuleBase : VSComponentBase
    {
        private readonly WiXEntity wixElement;

        protected VSMergeModuleBase(WiXProjectParser project, WiXEntity wixElement)
            : base(project)
        {
            this.wixElement = wixElement;
        }

        [Browsable(false)]
        public WiXEntity WiXElement { get { return wixElement; } }

        public override bool CanRename { get { return false; } }

        /// <summary>
        /// The module's file as the element names it.
        /// </summary>
        protected abstract string ModuleFile { get; }

        [ReadOnly(true)]
        public string SourcePath
        {
            get { return CommonUtilities.AbsolutePathIfPossible(ModuleFile ?? string.Empty, _project.ProjectManager.RootDirectory); }
        }

        /// <summary>
        /// The modules that the module requires (their Ids; none when its file is missing).
        /// </summary>
        [Description("Specifies the merge modules that the selected merge module depends on")]
        [Editor(typeof(DependenciesPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ReadOnly(true)]
        public List<string> Dependencies
        {
            get
            {
                List<string> ids = new List<string>();
                if (File.Exists(SourcePath))
                    using (MsiHelper helper = new MsiHelper())
                        foreach (ModuleDependency dependency in helper.GetModuleDependencies(SourcePath))
                            ids.Add(dependency.RequiredID);
                return ids;
            }
        }
    }

    /// <summary>
    /// A Merge element of a product: a merge module merged into the package.
    /// </summary>
    internal class VSMergeModule : VSMergeModuleBase
    {
        public VSMergeModule(WiXProjectParser project, WiXEntity wixElement)
            : base(project, wixElement) { }

        public override string Name { get { return Path.GetFileNameWithoutExtension(ModuleFile ?? string.Empty); } set { } }

        protected override string ModuleFile { get { return WiXElement.GetAttributeValue("SourceFile"); } }

        public override void Delete()
        {
            _project.RemoveRefs("MergeRef", WiXElement.Id);
            WiXElement.Delete();
            _project.MergeModules.Remove(this);
        }
    }

    /// <summary>
    /// A Dependency element of a module: another module that this one needs. The module file
    /// that it was added from is kept as the designer's name for the session; a reference read
    /// from the source is named by the module's Id, whose name comes before the dot and GUID.
    /// </summary>
    internal class VSMergeModuleReference : VSMergeModuleBase
    {
        public VSMergeModuleReference(WiXProjectParser project, WiXEntity wixElement)
            : base(project, wixElement) { }

        public override string Name
        {
            get
            {
                if (ModuleFile != null)
                    return Path.GetFileNameWithoutExtension(ModuleFile);
                string id = WiXElement.RequiredId;
                int dot = id.LastIndexOf('.');
                return dot > 0 ? id.Substring(0, dot) : id;
            }
            set { }
        }

        protected override string ModuleFile { get { return Common.GetDesignerName(WiXElement); } }

        public override void Delete()
        {
            WiXElement.Delete();
            _project.MergeModuleReferences.Remove(this);
        }
    }

    /// <summary>
    /// A file type (extension and verbs) of a component's file or of a project output.
    /// </summary>
    internal class VSFileType : VSComponentBase
    {
        public VSFileType(WiXProjectParser project, VSComponent parentComponent, VSProjectOutputVDProj parentOutput)
            : base(project)
        {
            ParentComponent = parentComponent;
            ParentOutput = parentOutput;
        }

        public VSComponent ParentComponent { get; private set; }
        public VSProjectOutputVDProj ParentOutput { get; private set; }
    }
}
