using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using EnvDTE;
using Microsoft.Build.Construction;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The designer's side of one WiX project: its WiX files, references, designer panes and
    /// model, and the project's build file reached through the WiX project system.
    /// </summary>
    internal partial class VsWiXProject : IDisposable
    {
        private readonly IServiceProvider _serviceProvider;
        private readonly Project vsProject;
        private readonly IVsHierarchy hierarchy;
        private readonly Dictionary<uint, WiXFileDescriptor> allWiXFiles = new Dictionary<uint, WiXFileDescriptor>();
        private readonly SortedList<uint, ReferenceDescriptor> referenceList = new SortedList<uint, ReferenceDescriptor>();
        private readonly Dictionary<string, VsPaneBase> panes = new Dictionary<string, VsPaneBase>();
        private readonly List<ProjectDescriptor> solutionProjectList = new List<ProjectDescriptor>();
        private readonly System.Windows.Forms.Timer delayTimer = new System.Windows.Forms.Timer();
        private readonly HierarchyListener hierarchyListener;
        private DelayActionData delayActionEventData;
        private VsPaneBase initiallyActivePane;
        private IVsHierarchy lastSolutionRenamedProject;
        private bool lockChanges;
        private bool buildStarted;
        private bool multiLangSupport;
        private bool checkSupportedLanguages = true;
        private int lastPaneId;
        private bool disposed;

        internal VsWiXProject(IServiceProvider serviceProvider, Project project)
        {
            _serviceProvider = serviceProvider;
            vsProject = project;
            hierarchy = ProjectUtilities.GetHierarchyOfProject(project);
            WiXModel = new WiXProjectParser(this);
            ProjectProperties = new ProjectPropertiesObject(this);
            delayTimer.Interval = 500;
            delayTimer.Tick += new EventHandler(delayTimer_Tick);

            lockChanges = true;
            try
            {
                CollectWiXFiles(vsProject.ProjectItems);
                PopulateReferences();
                RefreshReferences(null, RefRefreshReason.ReferenceAdded);
                multiLangSupport = GetBuildProjectProperty("MakeProjectLocalizable") == "True";
            }
            finally
            {
                lockChanges = false;
            }
            if (hierarchy != null)
                hierarchyListener = new HierarchyListener(this, hierarchy);
        }

        #region Properties
        internal WiXProjectParser WiXModel { get; private set; }
        internal ProjectPropertiesObject ProjectProperties { get; private set; }
        internal Project VsProject { get { return vsProject; } }
        internal DTE VsDTE { get { return vsProject.DTE; } }
        internal IVsHierarchy Hierarchy { get { return hierarchy; } }
        internal Dictionary<uint, WiXFileDescriptor> AllWiXFiles { get { return allWiXFiles; } }
        internal SortedList<uint, ReferenceDescriptor> References { get { return referenceList; } }
        internal Dictionary<string, VsPaneBase> Panes { get { return panes; } }

        /// <summary>
        /// The folder of the .wixproj.
        /// </summary>
        internal string RootDirectory
        {
            get { return Path.GetDirectoryName(vsProject.FullName); }
        }

        /// <summary>
        /// The WiX namespace of the project's sources; WiX v3's when none is parsed yet.
        /// </summary>
        internal string WixNamespaceUri
        {
            get { return WiXModel.Namespace ?? WixNamespaceUri_V3; }
        }

        /// <summary>
        /// The project builds a transform per language (MakeProjectLocalizable is True).
        /// </summary>
        internal bool IsMultiLangSupported
        {
            get { return multiLangSupport; }
        }
        #endregion

        #region Files
        /// <summary>
        /// Every .wxs, .wxi and .wxl item of the project (at any depth) gets a descriptor, keyed
        /// by its hierarchy item id.
        /// </summary>
        private void CollectWiXFiles(ProjectItems items)
        {
            if (items == null)
                return;
            foreach (ProjectItem item in items)
            {
                string path = item.FileCount > 0 ? item.get_FileNames(1) : null;
                string extension = path != null ? Path.GetExtension(path).ToLowerInvariant() : null;
                if (extension == ".wxs" || extension == ".wxi" || extension == ".wxl")
                    AddWiXFile(path);
                CollectWiXFiles(item.ProjectItems);
            }
        }

        /// <summary>
        /// Tracks a WiX file added to the project.
        /// </summary>
        internal void AddWiXFile(string path)
        {
            uint itemId = GetItemId(path);
            if (!allWiXFiles.ContainsKey(itemId))
                allWiXFiles.Add(itemId, new WiXFileDescriptor(path, itemId, this, true));
            WiXModel.IsDirty = true;
        }

        private uint GetItemId(string path)
        {
            uint itemId;
            if (hierarchy != null && ErrorHandler.Succeeded(hierarchy.ParseCanonicalName(path, out itemId)))
                return itemId;
            return (uint)(allWiXFiles.Count + 1);
        }

        /// <summary>
        /// Parses the files again when they changed since the last parse.
        /// </summary>
        internal void CheckParseDone()
        {
            if (WiXModel.IsDirty)
                ParseXML(false);
        }

        /// <summary>
        /// Opens the files (without registering a designer) and parses them into the model.
        /// </summary>
        internal void ParseXML(bool forceParse)
        {
            if (!forceParse && !WiXModel.IsDirty)
                return;
            Dictionary<string, XmlDocument> documents;
            OpenWiXFiles(-1, out documents);
            WiXModel.Clear();
            if (documents != null)
                foreach (KeyValuePair<string, XmlDocument> pair in documents)
                    WiXModel.AddWiXSourceFile(pair.Key, pair.Value);
            WiXModel.Parse();
        }

        /// <summary>
        /// Writes the documents changed through the model into their files' buffers. The pane
        /// that made the change is not told of it again; changes made outside the panes (the
        /// property grid) go to all of them.
        /// </summary>
        internal void CommitXmlChanges()
        {
            int designerId = WiXModel.ViewManager != null ? WiXModel.ViewManager.Pane.ID : 0;
            XmlDocument[] documents = WiXModel.ChangedDocuments.ToArray();
            WiXModel.ChangedDocuments.Clear();
            foreach (XmlDocument document in documents)
            {
                string path = WiXModel.GetSourceFile(document);
                if (!string.IsNullOrEmpty(path))
                    ModifyWiXFile(designerId, path, document);
            }
        }

        internal void OnFileRemoved(string filePath, uint itemId)
        {
            WiXFileDescriptor file;
            if (allWiXFiles.TryGetValue(itemId, out file))
            {
                file.FileStatus = WiXFileDescriptor.Status.Removed;
                file.Dispose();
                allWiXFiles.Remove(itemId);
                WiXModel.IsDirty = true;
                NotifyDesigners(ChangeContextType.FileRemoved, filePath);
            }
        }
        #endregion

        #region Panes
        /// <summary>
        /// Shows the designer pane of that name, creating it (and its tool window frame) first;
        /// a new pane's view is filled from the project's files.
        /// </summary>
        internal VsPaneBase ShowWindow(string paneName, bool show, bool activate)
        {
            VsPaneBase pane;
            if (!panes.TryGetValue(paneName, out pane))
            {
                pane = CreatePane(paneName);
                if (pane == null)
                    return null;
                panes.Add(paneName, pane);
                pane.Initialize(this, ++lastPaneId, true, buildStarted);

                IVsUIShell shell = GetService(typeof(SVsUIShell)) as IVsUIShell;
                if (shell != null)
                {
                    Guid empty = Guid.Empty;
                    Guid slot = pane.GetType().GUID;
                    IVsWindowFrame frame;
                    ErrorHandler.ThrowOnFailure(shell.CreateToolWindow((uint)__VSCREATETOOLWIN.CTW_fInitNew, (uint)pane.ID, pane, ref empty, ref slot, ref empty,
                        null, pane.Caption, null, out frame));
                    pane.Frame = frame;
                }
                pane.ViewManager.RefreshView();
            }
            IVsWindowFrame paneFrame = pane.Frame as IVsWindowFrame;
            if (show && paneFrame != null)
                paneFrame.Show();
            if (activate)
                WiXModel.ViewManager = pane.ViewManager;
            return pane;
        }

        private static VsPaneBase CreatePane(string paneName)
        {
            switch (paneName)
            {
                case FileSystemPane.PaneName: return new FileSystemPane();
                case CustomActionsPane.PaneName: return new CustomActionsPane();
                case "Registry": return new RegistryPane();
                default: return null;
            }
        }

        internal VsViewManager GetViewManagerByDesignerID(int designerId)
        {
            foreach (VsPaneBase pane in panes.Values)
                if (pane.ID == designerId)
                    return pane.ViewManager;
            return null;
        }

        /// <summary>
        /// Tells the designers of a change of the project: after a change of files or references
        /// the views are filled again (not while a build runs).
        /// </summary>
        internal void NotifyDesigners(ChangeContextType context, object data)
        {
            if (context == ChangeContextType.BuildStarted)
                buildStarted = true;
            if (context == ChangeContextType.BuildStarted || context == ChangeContextType.BuildStopped || buildStarted || lockChanges)
                return;
            WiXModel.IsDirty = true;
            foreach (VsPaneBase pane in panes.Values)
                if (pane.ViewManager != null)
                    pane.ViewManager.RefreshView();
        }

        internal object GetService(Type serviceType)
        {
            return _serviceProvider != null ? _serviceProvider.GetService(serviceType) : null;
        }
        #endregion

        #region References
        internal void ClearSolutionProjectList()
        {
            foreach (ProjectDescriptor project in solutionProjectList)
                project.Dispose();
            solutionProjectList.Clear();
        }

        /// <summary>
        /// A reference node added to the project joins the references, with its output XML.
        /// </summary>
        private void OnReferenceAdded(uint itemId)
        {
            if (referenceList.ContainsKey(itemId))
                return;
            ReferenceDescriptor reference = CreateReferenceFromId(itemId);
            if (reference == null)
                return;
            referenceList.Add(itemId, reference);
            if (LoadReferenceProperties(null, reference, RefRefreshReason.ReferenceAdded))
                NotifyDesigners(ChangeContextType.ReferenceAdded, reference);
        }

        internal void OnRemoveReference(ReferenceDescriptor reference)
        {
            NotifyDesigners(ChangeContextType.ReferenceRemoved, reference);
        }

        internal void OnRenameReference(ReferenceDescriptor oldReference, ReferenceDescriptor newReference)
        {
            NotifyDesigners(ChangeContextType.ReferenceRenamed, newReference);
        }

        /// <summary>
        /// A delayed reference change: a renamed reference or project has its output XML file
        /// renamed with it, then the references are read again.
        /// </summary>
        private void delayTimer_Tick(object sender, EventArgs e)
        {
            delayTimer.Stop();
            DelayActionData data = delayActionEventData;
            delayActionEventData = new DelayActionData();
            try
            {
                if (data.ActionReason == RefRefreshReason.ReferenceRenamed && !string.IsNullOrEmpty(data.OldReferenceName))
                {
                    ProjectItem xslt = GetXSLTItem(VsProject);
                    ProjectItem xmlFile = xslt != null ? GetXMLFileItem("_" + data.OldReferenceName + ".xml", xslt.ProjectItems) : null;
                    if (xmlFile != null)
                        xmlFile.Name = "_" + data.NewReferenceName + ".xml";
                }
                RefreshReferences(data.NewReferenceName, data.ActionReason);
            }
            catch (Exception ex)
            {
                DTEHelperObject.ShowErrorDialog(this, ex);
            }
        }

        /// <summary>
        /// The reference's output XML file (XSLT\_name.xml), which the build's harvest fills
        /// and the designer reads the output groups' settings from; created when missing, with
        /// the XSLT folder's transforms that the harvest tasks run.
        /// </summary>
        internal ProjectItem AddReferenceXML(string referenceName)
        {
            ProjectItem xslt = GetXSLTItem(VsProject) ?? VsProject.ProjectItems.AddFolder("XSLT", EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
            string xsltFolder = Path.Combine(RootDirectory, "XSLT");
            Directory.CreateDirectory(xsltFolder);
            foreach (string transform in new string[] { "RegisterForCOM.xml", "XslRegisterForCOM.xslt", "XslFile.xslt", "XslProjectOutput.xslt" })
            {
                string transformPath = Path.Combine(xsltFolder, transform);
                if (GetXMLFileItem(transform, xslt.ProjectItems) != null)
                    continue;
                if (!File.Exists(transformPath))
                    using (Stream resource = typeof(VsWiXProject).Assembly.GetManifestResourceStream("ObroVik.Installer.WiXDesigner.XSLT." + transform))
                    using (FileStream file = File.Create(transformPath))
                        resource.CopyTo(file);
                xslt.ProjectItems.AddFromFile(transformPath);
            }
            string fileName = "_" + referenceName + ".xml";
            ProjectItem item = GetXMLFileItem(fileName, xslt.ProjectItems);
            if (item != null)
                return item;
            string path = Path.Combine(xsltFolder, fileName);
            if (!File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                XmlElement root = document.CreateElement("ProjectOutput");
                root.SetAttribute("Name", referenceName);
                root.SetAttribute("ProjectDirVar", "$(var." + referenceName + ".ProjectDir)");
                root.SetAttribute("TargetDirVar", "$(var." + referenceName + ".TargetDir)");
                document.AppendChild(root);
                document.Save(path);
            }
            return xslt.ProjectItems.AddFromFile(path);
        }
        #endregion

        #region Build file
        /// <summary>
        /// Marks the project file changed in the project system, so that it is saved with the
        /// solution; false when the project system cannot, and the caller saves it itself.
        /// </summary>
        internal bool MakeProjectDirty()
        {
            object projectObject = VsProject.Object;
            MethodInfo setDirty = projectObject != null ? projectObject.GetType().GetMethod("SetProjectFileDirty", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (setDirty == null)
                return false;
            setDirty.Invoke(projectObject, new object[] { true });
            return true;
        }

        /// <summary>
        /// The first property group without a condition, added when there is none.
        /// </summary>
        private ProjectPropertyGroupElement GetProjectPropertyGroup(Microsoft.Build.Evaluation.Project buildProject)
        {
            foreach (ProjectPropertyGroupElement group in buildProject.Xml.PropertyGroups)
                if (string.IsNullOrEmpty(group.Condition))
                    return group;
            return buildProject.Xml.AddPropertyGroup();
        }

        /// <summary>
        /// The BeforeBuild target without a condition, added when there is none.
        /// </summary>
        internal ProjectTargetElement GetBeforeBuildTarget(Microsoft.Build.Evaluation.Project buildProject)
        {
            foreach (ProjectTargetElement target in buildProject.Xml.Targets)
                if (string.Equals(target.Name, "BeforeBuild", StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(target.Condition))
                    return target;
            return buildProject.Xml.AddTarget("BeforeBuild");
        }

        /// <summary>
        /// The designer's harvest tasks are in the target when it runs the HeatProject task.
        /// </summary>
        internal bool IsBeforeBuildTasksAdded(ProjectTargetElement target)
        {
            foreach (ProjectTaskElement task in target.Tasks)
                if (task.Name == "HeatProject")
                    return true;
            return false;
        }

        private ProjectTargetElement GetAfterBuildTarget(Microsoft.Build.Evaluation.Project buildProject)
        {
            return ProjectProperties.GetAfterBuildTarget(buildProject);
        }
        #endregion

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            delayTimer.Stop();
            delayTimer.Dispose();
            if (hierarchyListener != null)
                hierarchyListener.Dispose();
            foreach (VsPaneBase pane in new List<VsPaneBase>(panes.Values))
            {
                UnregisterPane(pane.GetPaneName());
                pane.Dispose();
            }
            foreach (WiXFileDescriptor file in allWiXFiles.Values)
                file.Dispose();
            allWiXFiles.Clear();
            ClearReferences();
            ClearSolutionProjectList();
            ProjectProperties.Dispose();
        }

        /// <summary>
        /// Passes the hierarchy's item events to the project's listeners.
        /// </summary>
        private class HierarchyListener : IVsHierarchyEvents, IDisposable
        {
            private readonly VsWiXProject project;
            private readonly IVsHierarchy hierarchy;
            private uint cookie;

            internal HierarchyListener(VsWiXProject project, IVsHierarchy hierarchy)
            {
                this.project = project;
                this.hierarchy = hierarchy;
                ErrorHandler.ThrowOnFailure(hierarchy.AdviseHierarchyEvents(this, out cookie));
            }

            public int OnItemDeleted(uint itemid)
            {
                project.projectListener_OnDeleteProjectItem(hierarchy, new HierarchyEventArgs(itemid, 0));
                return VSConstants.S_OK;
            }

            public int OnPropertyChanged(uint itemid, int propid, uint flags)
            {
                project.projectListener_OnChangeProjectItem(hierarchy, new HierarchyEventArgs(itemid, propid));
                return VSConstants.S_OK;
            }

            public int OnItemAdded(uint itemidParent, uint itemidSiblingPrev, uint itemidAdded)
            {
                project.OnReferenceAdded(itemidAdded);
                return VSConstants.S_OK;
            }

            public int OnItemsAppended(uint itemidParent) { return VSConstants.S_OK; }
            public int OnInvalidateItems(uint itemidParent) { return VSConstants.S_OK; }
            public int OnInvalidateIcon(IntPtr hicon) { return VSConstants.S_OK; }

            public void Dispose()
            {
                if (cookie != 0)
                    hierarchy.UnadviseHierarchyEvents(cookie);
                cookie = 0;
            }
        }
    }
}
