// Stand-in for Visual Studio (not the real product): the WiX project system for one .wixproj,
// read and written by MSBuild: the project's automation object (EnvDTE.Project and its items),
// its hierarchy and the project node that the designer reaches by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using MSBuild = Microsoft.Build.Evaluation;

namespace VisualStudioStandIn
{
    /// <summary>
    /// A project of the solution (a .wixproj, or another MSBuild project it references).
    /// </summary>
    public class WixProject
    {
        private readonly VsShell shell;
        private readonly Dictionary<uint, IVsHierarchyEvents> sinks = new Dictionary<uint, IVsHierarchyEvents>();
        private readonly List<WixProjectItem> allItems = new List<WixProjectItem>();
        private readonly List<ReferenceNode> references = new List<ReferenceNode>();
        private uint lastSink;
        private uint lastItemId;

        internal WixProject(VsShell shell, string path)
        {
            this.shell = shell;
            // MSBuild finds its environment through the path of an existing file of its own.
            if (Environment.GetEnvironmentVariable("MSBUILD_EXE_PATH") == null)
                Environment.SetEnvironmentVariable("MSBUILD_EXE_PATH", typeof(MSBuild.Project).Assembly.Location);
            FullName = Path.GetFullPath(path);
            BuildProject = new MSBuild.Project(FullName, null, null, new MSBuild.ProjectCollection());
            Items = new WixProjectItems(this, null);
            foreach (MSBuild.ProjectItem item in BuildProject.Items)
            {
                if (item.ItemType == "Compile" || item.ItemType == "Content" || item.ItemType == "EmbeddedResource")
                    AddFile(Path.Combine(Path.GetDirectoryName(FullName), item.EvaluatedInclude.Replace('\\', Path.DirectorySeparatorChar)), false);
                else if (item.ItemType == "ProjectReference")
                    references.Add(new ReferenceNode(this, item, ++lastItemId));
            }
            Automation = StandIn.Create<Project>(this);
            Hierarchy = StandIn.Create<IVsHierarchy>(this, typeof(IVsProject));
        }

        public string FullName { get; private set; }
        public string UniqueName { get { return Path.GetFileName(FullName); } }
        public string Name { get { return Path.GetFileNameWithoutExtension(FullName); } }

        /// <summary>
        /// The project's build file (the WiX project node's non-public BuildProject).
        /// </summary>
        internal MSBuild.Project BuildProject { get; private set; }

        internal WixProjectItems Items { get; private set; }

        /// <summary>
        /// The project as EnvDTE.Project.
        /// </summary>
        public Project Automation { get; private set; }

        public IVsHierarchy Hierarchy { get; private set; }

        /// <summary>
        /// A file of the project (under its folder, in the folder item of its directory).
        /// </summary>
        internal WixProjectItem AddFile(string path, bool addToBuild)
        {
            string relative = path.Substring(Path.GetDirectoryName(FullName).Length + 1);
            WixProjectItems items = Items;
            string[] parts = relative.Split(Path.DirectorySeparatorChar);
            for (int i = 0; i < parts.Length - 1; i++)
                items = items.Folder(parts[i]).Items;
            WixProjectItem file = items.Find(path) ?? items.Add(new WixProjectItem(this, ++lastItemId, path, EnvDTE.Constants.vsProjectItemKindPhysicalFile));
            if (addToBuild && !new List<MSBuild.ProjectItem>(BuildProject.Items).Exists(i => i.EvaluatedInclude == relative.Replace(Path.DirectorySeparatorChar, (char)92)))
            {
                BuildProject.AddItem(path.EndsWith(".wxs") || path.EndsWith(".wxl") ? "Compile" : "Content", relative.Replace('/', '\\'));
                BuildProject.Save();
            }
            return file;
        }

        internal WixProjectItem NewFolderItem(string path)
        {
            return new WixProjectItem(this, ++lastItemId, path, EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
        }

        internal void Register(WixProjectItem item) { allItems.Add(item); }

        internal void Removed(WixProjectItem item)
        {
            allItems.Remove(item);
            string relative = item.Path.Substring(Path.GetDirectoryName(FullName).Length + 1).Replace('/', '\\');
            foreach (MSBuild.ProjectItem buildItem in new List<MSBuild.ProjectItem>(BuildProject.Items))
                if (buildItem.EvaluatedInclude == relative)
                    BuildProject.RemoveItem(buildItem);
            BuildProject.Save();
            Raise(sink => sink.OnItemDeleted(item.Id));
        }

        internal void Raise(Action<IVsHierarchyEvents> hierarchyEvent)
        {
            foreach (IVsHierarchyEvents sink in new List<IVsHierarchyEvents>(sinks.Values))
                hierarchyEvent(sink);
        }

        #region EnvDTE.Project
        public DTE DTE { get { return (DTE)Marshal(typeof(SDTE)); } }
        public ProjectItems ProjectItems { get { return Items.Automation; } }

        /// <summary>
        /// The WiX project node (the object the designer reflects on).
        /// </summary>
        public object Object { get { return new ProjectNode(this); } }

        /// <summary>
        /// FileName is ignored and the build file is saved where it was loaded, whereas
        /// EnvDTE.Project.Save writes the project under FileName when one is given.
        /// </summary>
        public void Save(string FileName)
        {
            BuildProject.Save();
        }

        /// <summary>
        /// The active configuration: the evaluated Configuration and Platform.
        /// </summary>
        public ConfigurationManager ConfigurationManager
        {
            get { return StandIn.Create<ConfigurationManager>(new Configurations(this)); }
        }

        private class Configurations
        {
            private readonly WixProject project;

            internal Configurations(WixProject project)
            {
                this.project = project;
            }

            public Configuration ActiveConfiguration { get { return StandIn.Create<Configuration>(this); } }
            public string ConfigurationName { get { return project.BuildProject.GetPropertyValue("Configuration"); } }
            public string PlatformName { get { return project.BuildProject.GetPropertyValue("Platform"); } }
        }

        private object Marshal(Type service)
        {
            Guid guid = service.GUID, unknown = VSConstants.IID_IUnknown;
            IntPtr pointer;
            shell.ServiceProvider.QueryService(ref guid, ref unknown, out pointer);
            return System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(pointer);
        }
        #endregion

        #region IVsHierarchy, IVsProject
        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = null;
            // Only the root's ExtObject and an item's Name or Caption are answered here; every
            // other property gives DISP_E_MEMBERNOTFOUND, whereas Visual Studio's hierarchy also
            // answers properties such as the parent and first child.
            if (itemid == VSConstants.VSITEMID_ROOT && propid == (int)__VSHPROPID.VSHPROPID_ExtObject)
                pvar = Automation;
            else if (propid == (int)__VSHPROPID.VSHPROPID_Name || propid == (int)__VSHPROPID.VSHPROPID_Caption)
                pvar = itemid == VSConstants.VSITEMID_ROOT ? Name : Path.GetFileName(ItemPath(itemid));
            return pvar != null ? VSConstants.S_OK : VSConstants.DISP_E_MEMBERNOTFOUND;
        }

        public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        {
            pguid = Guid.Empty;
            if (propid != (int)__VSHPROPID.VSHPROPID_ProjectIDGuid)
                return VSConstants.DISP_E_MEMBERNOTFOUND;
            Guid.TryParse(BuildProject.GetPropertyValue("ProjectGuid"), out pguid);
            return VSConstants.S_OK;
        }

        public int ParseCanonicalName(string pszName, out uint pitemid)
        {
            WixProjectItem item = allItems.Find(i => string.Equals(i.Path, pszName, StringComparison.OrdinalIgnoreCase));
            pitemid = item != null ? item.Id : VSConstants.VSITEMID_NIL;
            return item != null ? VSConstants.S_OK : VSConstants.E_FAIL;
        }

        public int GetMkDocument(uint itemid, out string pbstrMkDocument)
        {
            pbstrMkDocument = ItemPath(itemid);
            return pbstrMkDocument != null ? VSConstants.S_OK : VSConstants.E_FAIL;
        }

        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie)
        {
            pdwCookie = ++lastSink;
            sinks.Add(pdwCookie, pEventSink);
            return VSConstants.S_OK;
        }

        public int UnadviseHierarchyEvents(uint dwCookie)
        {
            sinks.Remove(dwCookie);
            return VSConstants.S_OK;
        }

        private string ItemPath(uint itemid)
        {
            if (itemid == VSConstants.VSITEMID_ROOT)
                return FullName;
            WixProjectItem item = allItems.Find(i => i.Id == itemid);
            return item != null ? item.Path : null;
        }
        #endregion

        /// <summary>
        /// The WiX project node: the build file, the reference container and the nodes by id.
        /// </summary>
        private class ProjectNode
        {
            private readonly WixProject project;

            internal ProjectNode(WixProject project)
            {
                this.project = project;
            }

            private MSBuild.Project BuildProject { get { return project.BuildProject; } }

            /// <summary>
            /// Reads the project's references again from its build file; the hierarchy's
            /// listeners hear of the added and the removed ones.
            /// </summary>
            private void ProcessReferences()
            {
                project.BuildProject.ReevaluateIfNecessary();
                foreach (ReferenceNode removed in project.references.FindAll(r => !project.BuildProject.Items.Contains(r.Item)))
                {
                    project.references.Remove(removed);
                    project.Raise(sink => sink.OnItemDeleted(removed.ID));
                }
                foreach (MSBuild.ProjectItem item in project.BuildProject.GetItems("ProjectReference"))
                {
                    if (project.references.Exists(r => r.Item == item))
                        continue;
                    ReferenceNode added = new ReferenceNode(project, item, ++project.lastItemId);
                    project.references.Add(added);
                    project.Raise(sink => sink.OnItemAdded(VSConstants.VSITEMID_ROOT, VSConstants.VSITEMID_NIL, added.ID));
                }
            }

            public object GetReferenceContainer()
            {
                return this;
            }

            public IEnumerable EnumReferences()
            {
                return new List<object>(project.references);
            }

            public object NodeFromItemId(uint id)
            {
                return project.references.Find(r => r.ID == id);
            }

            /// <summary>
            /// Always null in this stub, unlike the WiX project node, whose NodeProperties object
            /// is what the property grid shows for the node.
            /// </summary>
            public object NodeProperties { get { return null; } }
        }

        /// <summary>
        /// A project reference of the WiX project.
        /// </summary>
        private class ReferenceNode
        {
            private readonly WixProject project;

            internal ReferenceNode(WixProject project, MSBuild.ProjectItem item, uint id)
            {
                this.project = project;
                Item = item;
                ID = id;
            }

            internal MSBuild.ProjectItem Item { get; private set; }
            public uint ID { get; private set; }
            public bool Harvest
            {
                get { return Item.GetMetadataValue("DoNotHarvest") != "True"; }
                set { Item.SetMetadataValue("DoNotHarvest", value ? string.Empty : "True"); }
            }

            public string RefProjectOutputGroups
            {
                get { return Item.GetMetadataValue("RefProjectOutputGroups"); }
                set { Item.SetMetadataValue("RefProjectOutputGroups", value ?? string.Empty); }
            }

            /// <summary>
            /// The referenced project, when the solution holds it.
            /// </summary>
            private Project ReferencedProjectObject
            {
                get
                {
                    WixProject referenced = project.shell.Projects.Find(p => string.Equals(p.FullName, Url, StringComparison.OrdinalIgnoreCase));
                    return referenced != null ? referenced.Automation : null;
                }
            }

            public string Caption
            {
                get
                {
                    string name = Item.GetMetadataValue("Name");
                    return string.IsNullOrEmpty(name) ? Path.GetFileNameWithoutExtension(Item.EvaluatedInclude) : name;
                }
            }

            public string Url
            {
                get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(project.FullName), Item.EvaluatedInclude.Replace('\\', Path.DirectorySeparatorChar))); }
            }

            public void Remove(bool removeFromStorage)
            {
                project.BuildProject.RemoveItem(Item);
                project.BuildProject.Save();
                project.references.Remove(this);
            }
        }
    }

    /// <summary>
    /// The items of the project or of a folder (EnvDTE.ProjectItems).
    /// </summary>
    internal class WixProjectItems
    {
        private readonly WixProject project;
        private readonly WixProjectItem owner;
        private readonly List<WixProjectItem> items = new List<WixProjectItem>();

        internal WixProjectItems(WixProject project, WixProjectItem owner)
        {
            this.project = project;
            this.owner = owner;
            Automation = StandIn.Create<ProjectItems>(this);
        }

        internal ProjectItems Automation { get; private set; }

        internal WixProjectItem Add(WixProjectItem item)
        {
            items.Add(item);
            item.Collection = this;
            project.Register(item);
            return item;
        }

        internal WixProjectItem Find(string path)
        {
            return items.Find(i => string.Equals(i.Path, path, StringComparison.OrdinalIgnoreCase));
        }

        internal void Remove(WixProjectItem item)
        {
            items.Remove(item);
        }

        internal WixProjectItem Folder(string name)
        {
            string path = Path.Combine(owner != null ? owner.Path : Path.GetDirectoryName(project.FullName), name);
            return Find(path) ?? Add(project.NewFolderItem(path));
        }

        public int Count { get { return items.Count; } }

        /// <summary>
        /// By 1-based index or by name.
        /// </summary>
        public ProjectItem Item(object index)
        {
            // A name that matches no item gives null in this stub, whereas EnvDTE throws
            // ArgumentException.
            WixProjectItem item = index is string ? items.Find(i => string.Equals(i.Name, (string)index, StringComparison.OrdinalIgnoreCase)) : items[Convert.ToInt32(index) - 1];
            return item != null ? item.Automation : null;
        }

        public IEnumerator GetEnumerator()
        {
            return items.ConvertAll(i => i.Automation).GetEnumerator();
        }

        public ProjectItem AddFromFile(string FileName)
        {
            return project.AddFile(Path.GetFullPath(FileName), true).Automation;
        }

        public ProjectItem AddFolder(string Name, string Kind)
        {
            WixProjectItem folder = Folder(Name);
            Directory.CreateDirectory(folder.Path);
            return folder.Automation;
        }
    }

    /// <summary>
    /// A file or folder of the project (EnvDTE.ProjectItem).
    /// </summary>
    internal class WixProjectItem
    {
        private readonly WixProject project;

        internal WixProjectItem(WixProject project, uint id, string path, string kind)
        {
            this.project = project;
            Id = id;
            Path = path;
            Kind = kind;
            Items = new WixProjectItems(project, this);
            Automation = StandIn.Create<ProjectItem>(this);
        }

        internal uint Id { get; private set; }
        internal string Path { get; private set; }
        internal WixProjectItems Collection { get; set; }
        internal WixProjectItems Items { get; private set; }
        internal ProjectItem Automation { get; private set; }

        public string Kind { get; private set; }
        public short FileCount { get { return 1; } }
        public ProjectItems ProjectItems { get { return Items.Automation; } }
        /// <summary>
        /// Always null here, whereas Visual Studio gives the Document when the file is open in an
        /// editor.
        /// </summary>
        public Document Document { get { return null; } }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
            set
            {
                // Renaming moves the file on disk but leaves the build file's item under the old
                // name, whereas a rename in Visual Studio also rewrites the project's entry.
                string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), value);
                if (File.Exists(Path))
                    File.Move(Path, newPath);
                Path = newPath;
            }
        }

        public string get_FileNames(short index)
        {
            return Path;
        }

        public void Remove()
        {
            Collection.Remove(this);
            project.Removed(this);
        }

        public void Delete()
        {
            Remove();
            if (File.Exists(Path))
                File.Delete(Path);
        }
    }
}
