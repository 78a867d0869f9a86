/*
 * Handles the context-menu commands of the file-system editor. The root menu adds top-level
 * special, custom or web folders and merge modules (or merge module references) to the model. The
 * folder menu adds subfolders, project outputs, files and shortcuts, renames, deletes, converts an
 * application folder and opens the properties window. Before the root menu shows, its Opening
 * handler hides items that don't fit the project type and disables special folders already
 * present. Each change is made in WiXModel first, then mirrored as a TreeNode or ListViewItem
 * tagged with the model object and subscribed to its change events, with exceptions passed to
 * WiXModel.DoError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using ObroVik.Installer.WiXDesigner;

namespace ObroVik.Installer.WiXDesigner
{
    internal partial class FileSystemView : ViewControlBase
    {
        #region Event handlers
        /// <summary>
        /// Shared Click handler for every root-menu item. Items for special folders carry a
        /// SpecialFolderType in Tag; untagged items are told apart by comparing Name with the
        /// designer fields. Folder branches only set folder, and the common tail from the folder !=
        /// null check builds the node. The merge module branch builds its own nodes and leaves
        /// folder null.
        /// </summary>
        private void CommonRootMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem mi = sender as ToolStripMenuItem;
                if (mi != null)
                {
                    VSBaseFolder folder = null;

                    // This check runs before any branch. With five or more top-level entries
                    // nothing is added, merge modules included, and ShowTrialMessage is shown
                    // instead.
                    if (WiXModel.FileSystem.Count >= 5)
                    {
                        ShowTrialMessage();
                        return;
                    }

                    if (mi.Tag != null)
                    {
                        // Unboxing cast. Tag must hold a boxed SpecialFolderType. Any other type
                        // throws InvalidCastException, which the outer catch hands to DoError.
                        SpecialFolderType folderType = (SpecialFolderType)mi.Tag;
                        folder = WiXModel.FileSystem.AddSpecialFolder(folderType);
                    }
                    else
                    {
                        // Items are matched by Name string rather than by reference, so a menu
                        // item only needs the same Name as the designer field to take this path.
                        if (mi.Name == this.customFolderToolStripMenuItem.Name)
                        {
                            folder = WiXModel.FileSystem.AddCustomFolder();
                        }
                        else if (mi.Name == this.webCustomFolderToolStripMenuItem.Name)
                        {
                            folder = WiXModel.FileSystem.AddWebCustomFolder();
                        }
                        else if (mi.Name == this.addMergeModuleToolStripMenuItem.Name)
                        {
                            using (OpenFileDialog ofd = new OpenFileDialog())
                            {
                                ofd.Filter = "Merge Module Files (*.msm)|*.msm|All Files (*.*)|*.*";
                                // The dialog opens in the "Merge Modules" subfolder of the
                                // machine's Common Program Files folder, and Multiselect lets
                                // several .msm files be added in one pass.
                                ofd.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Merge Modules");
                                ofd.Multiselect = true;
                                ofd.Title = "Add Modules";
                                if (ofd.ShowDialog() == DialogResult.OK)
                                {
                                    // BeginUpdate and the wait cursor are undone in the finally
                                    // block, so the tree repaints and the cursor is restored even
                                    // when adding a module throws.
                                    treeFileSystemEditor.BeginUpdate();
                                    Cursor.Current = Cursors.WaitCursor;
                                    try
                                    {
                                        string[] names = ofd.FileNames;
                                        foreach (string name in names)
                                        {
                                            // Product projects get merge modules and Module
                                            // projects get merge module references (the second
                                            // block). For any other project type the loop adds
                                            // nothing, and the Opening handler keeps the menu item
                                            // disabled for those types anyway.
                                            if (WiXModel.ProjectType == WiXProjectType.Product)
                                            {
                                                // Paths are compared case-insensitively. If a module
                                                // with the same source path already exists, no copy
                                                // is added; the else branch selects its existing
                                                // node instead.
                                                VSMergeModule module = WiXModel.MergeModules.Find(delegate(VSMergeModule m) { return string.Compare(m.SourcePath, name, true) == 0; });
                                                if (module == null)
                                                {
                                                    module = WiXModel.AddMergeModule(name);
                                                    if (module != null)
                                                    {
                                                        // The node Name "Node" + element Id is the key that
                                                        // Nodes.Find uses later to locate this node. The
                                                        // icon pair is image _imageIndexOffset + 12 for both
                                                        // states.
                                                        TreeNode node = new TreeNode(module.Name, _imageIndexOffset + 12, _imageIndexOffset + 12);
                                                        node.Name = "Node" + module.WiXElement.Id;
                                                        node.Tag = module;
                                                        _treeNodeRoot.Nodes.Add(node);
                                                        treeFileSystemEditor.SelectedNode = node;

                                                        // MsiHelper is disposed once the dependency list has
                                                        // been handled. Only the chosen module's own
                                                        // dependency list is read, and modules pulled in by
                                                        // it are not scanned in turn.
                                                        using (MsiHelper helper = new MsiHelper())
                                                        {
                                                            List<ModuleDependency> deps = helper.GetModuleDependencies(name);
                                                            if (deps != null && deps.Count > 0)
                                                            {
                                                                for (int i = 0; i < deps.Count; i++)
                                                                {
                                                                    // A dependency with no path is looked up by its
                                                                    // required ID, language and version. If that lookup
                                                                    // also yields no path, the dependency is skipped
                                                                    // silently.
                                                                    if (string.IsNullOrEmpty(deps[i].Path))
                                                                        deps[i].Path = helper.FindStandardMSM(deps[i].RequiredID, deps[i].RequiredLanguage, deps[i].RequiredVersion);
                                                                    if (!string.IsNullOrEmpty(deps[i].Path))
                                                                    {
                                                                        // The anonymous delegate captures i, but Find runs
                                                                        // right away inside this iteration, so it sees the
                                                                        // current index.
                                                                        VSMergeModule merge = WiXModel.MergeModules.Find(delegate(VSMergeModule m) { return string.Compare(m.SourcePath, deps[i].Path, true) == 0; });
                                                                        if (merge == null)
                                                                        {
                                                                            merge = WiXModel.AddMergeModule(deps[i].Path);
                                                                            if (merge != null)
                                                                            {
                                                                                // Dependency nodes are added under the root but not
                                                                                // selected, so the selection stays on the module the
                                                                                // user picked.
                                                                                TreeNode nodedep = new TreeNode(merge.Name, _imageIndexOffset + 12, _imageIndexOffset + 12);
                                                                                nodedep.Name = "Node" + merge.WiXElement.Id;
                                                                                nodedep.Tag = merge;
                                                                                _treeNodeRoot.Nodes.Add(nodedep);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // searchAllChildren is false, so only direct
                                                    // children of the root are searched, which is where
                                                    // module nodes are placed.
                                                    TreeNode[] nodes = _treeNodeRoot.Nodes.Find("Node" + module.WiXElement.Id, false);
                                                    if (nodes != null && nodes.Length > 0)
                                                        treeFileSystemEditor.SelectedNode = nodes[0];
                                                }
                                            }
                                            if (WiXModel.ProjectType == WiXProjectType.Module)
                                            {
                                                VSMergeModuleReference module = WiXModel.MergeModuleReferences.Find(delegate(VSMergeModuleReference m) { return string.Compare(m.SourcePath, name, true) == 0; });
                                                if (module == null)
                                                {
                                                    module = WiXModel.AddMergeModuleReference(name);
                                                    if (module != null)
                                                    {
                                                        TreeNode node = new TreeNode(module.Name, _imageIndexOffset + 13, _imageIndexOffset + 13);
                                                        // References are keyed by WiXElement.RequiredId
                                                        // rather than Id. The lookup in the else branch
                                                        // builds the same key, so the two must stay in step.
                                                        // The icon is _imageIndexOffset + 13.
                                                        node.Name = "Node" + module.WiXElement.RequiredId;
                                                        node.Tag = module;
                                                        _treeNodeRoot.Nodes.Add(node);
                                                        treeFileSystemEditor.SelectedNode = node;
                                                    }
                                                }
                                                else
                                                {
                                                    TreeNode[] nodes = _treeNodeRoot.Nodes.Find("Node" + module.WiXElement.RequiredId, false);
                                                    if (nodes != null && nodes.Length > 0)
                                                        treeFileSystemEditor.SelectedNode = nodes[0];
                                                }
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        Cursor.Current = Cursors.Default;
                                        treeFileSystemEditor.EndUpdate();
                                    }
                                }
                            }
                        }
                    }

                    // folder stays null on the merge module path and when an Add call returns
                    // null, so no folder node is created then.
                    if (folder != null)
                    {
                        TreeNode folderNode = null;
                        // Special, application and web application folders use icon pair
                        // _imageIndexOffset + 1/+2. All other folders use +3/+4, the same pair
                        // given to subfolders elsewhere.
                        if (folder is VSSpecialFolder || folder is VSApplicationFolder || folder is VSWebApplicationFolder)
                            folderNode = new TreeNode(folder.Name, _imageIndexOffset + 1, _imageIndexOffset + 2);
                        else
                            folderNode = new TreeNode(folder.Name, _imageIndexOffset + 3, _imageIndexOffset + 4);
                        folderNode.Name = "Node" + folder.WiXElement.Id;
                        // Each folder node gets the folder context menu, and the model's
                        // PropertyChanged event is wired to TreeComponentPropertyChanged so later
                        // model edits reach the tree.
                        folderNode.ContextMenuStrip = this.contextMenuFolder;
                        folderNode.Tag = folder;
                        (folderNode.Tag as VSComponentBase).PropertyChanged += new EventHandler(TreeComponentPropertyChanged);
                        // A new folder may come with child folders already. Only Folders[0] gets a
                        // node here, and any further children are not mirrored by this handler.
                        if (folder.Folders.Count > 0)
                        {
                            VSBaseFolder subFolder = folder.Folders[0];
                            TreeNode subNode = new TreeNode(subFolder.Name, _imageIndexOffset + 3, _imageIndexOffset + 4);
                            subNode.Name = "Node" + subFolder.WiXElement.Id;
                            subNode.ContextMenuStrip = this.contextMenuFolder;
                            subNode.Tag = subFolder;
                            (subNode.Tag as VSComponentBase).PropertyChanged += new EventHandler(TreeComponentPropertyChanged);
                            folderNode.Nodes.Add(subNode);
                            folderNode.Expand();
                        }
                        _treeNodeRoot.Nodes.Add(folderNode);
                        treeFileSystemEditor.SelectedNode = folderNode;
                        // Untagged items (custom and web custom folders) open label editing at
                        // once so the user can name the new folder. Special folders keep their set
                        // names.
                        if (mi.Tag == null)
                            folderNode.BeginEdit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the model or the dialogs is reported through DoError instead
                // of escaping the UI event.
                WiXModel.DoError(ex);
            }
        }

        /// <summary>
        /// Recomputes the root menu each time it opens, so item states follow the current model. It
        /// runs before any root-menu Click handler can fire.
        /// </summary>
        private void contextMenuRoot_Opening(object sender, CancelEventArgs e)
        {
            this.customFolderToolStripMenuItem.Visible = true;
            // The web custom folder is shown only for web setups. The module retargetable folder
            // is shown only for Module projects and is also disabled once a MergeRedirectFolder
            // exists.
            this.webCustomFolderToolStripMenuItem.Visible = WiXModel.IsWebSetup;
            this.moduleRetargetableFolderToolStripMenuItem.Visible = WiXModel.ProjectType == WiXProjectType.Module;

            // Each special-folder item is enabled only while no top-level folder has a Property
            // equal to the enum member's name. For example, once a folder with Property
            // "FontsFolder" exists, the fonts item is greyed out, which prevents duplicates. The
            // delegate parameter is e1 because e is already this method's parameter.
            this.commonFilesFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.CommonFilesFolder.ToString(); });
            this.commonFiles64bitFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.CommonFiles64Folder.ToString(); });
            this.fontsFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.FontsFolder.ToString(); });
            this.programFilesFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.ProgramFilesFolder.ToString(); });
            this.programFiles64bitFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.ProgramFiles64Folder.ToString(); });
            this.systemFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.SystemFolder.ToString(); });
            this.system64bitFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.System64Folder.ToString(); });
            this.usersApplicationDataFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.AppDataFolder.ToString(); });
            this.usersDesktopToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.DesktopFolder.ToString(); });
            this.usersFavoritesFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.FavoritesFolder.ToString(); });
            this.usersPersonalDataFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.PersonalFolder.ToString(); });
            this.usersProgramsMenuToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.ProgramMenuFolder.ToString(); });
            this.usersSendToMenuToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.SendToFolder.ToString(); });
            this.usersStartMenuToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.StartMenuFolder.ToString(); });
            this.usersStartupFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.StartupFolder.ToString(); });
            this.usersTemplateFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.TemplateFolder.ToString(); });
            this.windowsFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.WindowsFolder.ToString(); });
            this.globalAssemblyCacheFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.GAC.ToString(); });
            this.commonApplicationDataFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.CommonAppDataFolder.ToString(); });
            this.tempFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.TempFolder.ToString(); });
            this.moduleRetargetableFolderToolStripMenuItem.Enabled = !WiXModel.FileSystem.Exists(delegate(VSBaseFolder e1) { return e1.Property == SpecialFolderType.MergeRedirectFolder.ToString(); });
            // Merge module adding is enabled only for Product and Module projects. The caption is
            // set to match the branch the Click handler takes, and for other project types it is
            // left unchanged.
            this.addMergeModuleToolStripMenuItem.Enabled = (WiXModel.ProjectType == WiXProjectType.Product || WiXModel.ProjectType == WiXProjectType.Module);
            if (WiXModel.ProjectType == WiXProjectType.Product)
                this.addMergeModuleToolStripMenuItem.Text = "Add &Merge Module...";
            if (WiXModel.ProjectType == WiXProjectType.Module)
                this.addMergeModuleToolStripMenuItem.Text = "Add &Merge Module Reference...";
        }

        /// <summary>
        /// Shared Click handler for folder context-menu items. Tag holds a numeric command code
        /// read with Convert.ToInt32. A null Tag or a code with no case does nothing. Most cases
        /// act on the model object tagged on the selected tree node.
        /// </summary>
        private void CommonFolderMenuItemClick(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem mi = sender as ToolStripMenuItem;
                if (mi != null)
                {
                    object tag = (mi).Tag;
                    if (tag != null)
                    {
                        switch (Convert.ToInt32(tag))
                        {
                            case 10:
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
                                {
                                    // Case 10 adds a subfolder. It is refused with
                                    // ShowTrialMessage once the selected folder already has five
                                    // or more child folders.
                                    if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Folders.Count >= 5)
                                    {
                                        ShowTrialMessage();
                                        return;
                                    }

                                    VSBaseFolder folder = null;
                                    
                                    // A web folder gets a child made by AddWebFolder, so the child
                                    // matches the parent's kind. Any other folder uses AddFolder.
                                    if (treeFileSystemEditor.SelectedNode.Tag is VSWebFolder)
                                        folder = (treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).AddWebFolder();
                                    else
                                        folder = (treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).AddFolder();

                                    if (folder != null)
                                    {
                                        TreeNode node = new TreeNode(folder.Name, _imageIndexOffset + 3, _imageIndexOffset + 4);
                                        node.Name = "Node" + folder.WiXElement.Id;
                                        node.ContextMenuStrip = this.contextMenuFolder;
                                        node.Tag = folder;
                                        (node.Tag as VSComponentBase).PropertyChanged += new EventHandler(TreeComponentPropertyChanged);
                                        // The node is added and the parent expanded. Selection
                                        // then moves to the new node before BeginEdit, so the
                                        // label editor opens on a visible, selected node.
                                        treeFileSystemEditor.SelectedNode.Nodes.Add(node);
                                        treeFileSystemEditor.SelectedNode.Expand();
                                        treeFileSystemEditor.SelectedNode = node;
                                        node.BeginEdit();
                                    }
                                }
                                break;
                            case 20:
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
                                {
                                    // Case 20 adds a project output. The five-file limit is
                                    // checked before the dialog opens and again before the output
                                    // is added to the folder.
                                    if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Files.Count >= 5)
                                    {
                                        ShowTrialMessage();
                                        return;
                                    }

                                    FormAddProjectOutput fe = new FormAddProjectOutput();
                                    // The dialog is filled with the solution's projects. An output
                                    // is added only if an id, a group other than None and a
                                    // project were all chosen.
                                    List<ProjectDescriptor> prjs = WiXModel.ProjectManager.GetSolutionProjects(true);
                                    fe.Initialize(prjs);
                                    if (fe.ShowDialog() == DialogResult.OK)
                                    {
                                        string outputName = ProjectUtilities.NormalizeProjectOutputName(fe.SelectedId);
                                        OutputGroup selectedGroup = fe.SelectedGroup;
                                        ProjectDescriptor selectedProject = fe.SelectedProject;
                                        if (!string.IsNullOrEmpty(outputName) && selectedGroup != OutputGroup.None && selectedProject != null)
                                        {
                                            // The output is registered with the project manager
                                            // before the reference lookup and the folder update
                                            // below.
                                            WiXModel.ProjectManager.AddProjectOutput(selectedGroup, selectedProject);

                                            VsWiXProject.ReferenceDescriptor reference = null;

                                            // The prefix keeps everything up to and including the
                                            // last dot. For "App.Binaries", LastIndexOf gives 3,
                                            // so Remove(4) leaves "App.".
                                            string prefix = outputName.Remove(outputName.LastIndexOf(".") + 1);

                                            foreach (VsWiXProject.ReferenceDescriptor rf in WiXModel.ProjectManager.References.Values)
                                            {
                                                // The first reference that supports XSLT outputs and
                                                // whose DirectoryIDPrefix equals the prefix is used.
                                                // If none matches, no file is added to the folder.
                                                if (rf.IsXSLTOutputsSupported && prefix == rf.DirectoryIDPrefix)
                                                {
                                                    reference = rf;
                                                    break;
                                                }
                                            }

                                            if (reference != null)
                                            {
                                                if ((treeFileSystemEditor.SelectedNode.Tag  as VSBaseFolder).Files.Count >= 5)
                                                {
                                                    ShowTrialMessage();
                                                    return;
                                                }

                                                VSBaseFolder folder = treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder;

                                                VSProjectOutputVDProj file = folder.AddProjectOutput(outputName, reference);
                                                if (file != null)
                                                {
                                                    listFileSystemEditor.SelectedItems.Clear();
                                                    // The list item key "Item" + element Id mirrors the
                                                    // tree's "Node" naming. The item uses icon
                                                    // _imageIndexOffset + 7 and the outputs group. The
                                                    // list is sorted before the item is selected, so
                                                    // selection follows the item's final position.
                                                    ListViewItem item = this.listFileSystemEditor.Items.Add("Item" + file.WiXElement.Id, file.Name, _imageIndexOffset + 7);
                                                    item.SubItems.Add("Output");
                                                    item.Group = _listViewGroupOutputs;
                                                    item.Tag = file;
                                                    (item.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                                    (item.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                                    listFileSystemEditor.Sort();
                                                    item.Selected = true;

                                                    if (selectedGroup == OutputGroup.Binaries)
                                                    {
                                                        string[] deps = (string[])file.Dependencies;
                                                        if (deps != null && deps.Length > 0)
                                                        {
                                                            VSComponent commonComponent = null;
                                                            ListViewGroup comGroup = null;
                                                            foreach (string dep in deps)
                                                            {
                                                                Uri depUri = null;
                                                                // The predicate is built before depUri is set, but
                                                                // it captures the variable. Because &&
                                                                // short-circuits, Find runs only after TryCreate has
                                                                // filled depUri and the file was found on disk.
                                                                Predicate<VSBaseFile> predicate = delegate(VSBaseFile p) { return p.SourcePath == depUri.LocalPath; };

                                                                if (Uri.TryCreate(dep, UriKind.Absolute, out depUri) &&
                                                                    File.Exists(depUri.LocalPath) &&
                                                                    (folder.Files.Find(predicate) == null))
                                                                {
                                                                    // A dependency is added only if it parses as an
                                                                    // absolute URI, exists on disk, and the folder has
                                                                    // no file with the same source path.
                                                                    VSAssembly assembly = folder.AddAssembly(depUri.LocalPath, commonComponent);
                                                                    if (assembly != null)
                                                                    {
                                                                        if (commonComponent == null)
                                                                        {
                                                                            commonComponent = assembly.ParentComponent;
                                                                            // Each dependency assembly is listed with icon
                                                                            // _imageIndexOffset + 9 under a group keyed
                                                                            // "Component" + its parent component's Id, and is
                                                                            // wired to the list's change handlers.
                                                                            comGroup = this.listFileSystemEditor.Groups.Add("Component" + commonComponent.Id, commonComponent.Id);
                                                                        }
                                                                        else
                                                                        {
                                                                            commonComponent.Files.Add(assembly);
                                                                        }
                                                                        commonComponent = null;

                                                                        ListViewItem itemd = this.listFileSystemEditor.Items.Add("Item" + assembly.WiXElement.Id, assembly.Name, _imageIndexOffset + 9);
                                                                        itemd.SubItems.Add("Assembly");
                                                                        itemd.Group = comGroup;
                                                                        itemd.Tag = assembly;
                                                                        (itemd.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                                                        (itemd.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // Sorting once after the loop places all new
                                                        // dependency items in order without re-sorting per
                                                        // item.
                                                        listFileSystemEditor.Sort();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The form is disposed explicitly because it was not created
                                    // in a using block.
                                    fe.Dispose();
                                }
                                break;
                            case 30:
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
                                {
                                    // Case 30 adds files picked in the designer's openFileDialog.
                                    // The five-file limit is checked before the dialog and again
                                    // for each picked file.
                                    if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Files.Count >= 5)
                                    {
                                        ShowTrialMessage();
                                        return;
                                    }

                                    if (this.openFileDialog.ShowDialog() == DialogResult.OK)
                                    {
                                        // The finally block ends the update even when the per-file
                                        // limit check returns from the middle of the loop.
                                        listFileSystemEditor.BeginUpdate();
                                        try
                                        {
                                            listFileSystemEditor.SelectedItems.Clear();
                                            foreach (string name in openFileDialog.FileNames)
                                            {
                                                // Because the limit is checked per file, a
                                                // multi-file pick stops partway once the folder
                                                // holds five files. Files added before that point
                                                // remain.
                                                if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Files.Count >= 5)
                                                {
                                                    ShowTrialMessage();
                                                    return;
                                                }

                                                VSBaseFolder folder = treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder;
                                                VSFile file = folder.AddFile(name);
                                                // A group is added for the new file's component, and
                                                // then every file of that component is listed under
                                                // it, not only the new one.
                                                ListViewGroup group = this.listFileSystemEditor.Groups.Add("Component" + file.ParentComponent.Id, file.ParentComponent.Id);
                                                foreach (VSFile f in file.ParentComponent.Files)
                                                {
                                                    ListViewItem item = null;
                                                    if (f is VSAssembly)
                                                    {
                                                        item = this.listFileSystemEditor.Items.Add("Item" + f.WiXElement.Id, f.TargetName, _imageIndexOffset + 9);
                                                        item.SubItems.Add("Assembly");

                                                        string deps = string.Empty;
                                                        // The scanner fills deps with a semicolon-separated
                                                        // list of paths. Any exception is swallowed, so an
                                                        // assembly that can't be scanned is still listed,
                                                        // just without dependencies.
                                                        try { DependencyScanner.GetAssemblyDependencies(f.SourcePath, ref deps); }
                                                        catch { }
                                                        if (!string.IsNullOrEmpty(deps))
                                                        {
                                                            string[] adeps = deps.Split(new char[] { ';' });
                                                            if (adeps != null && adeps.Length > 0)
                                                            {
                                                                VSComponent commonComponent = null;
                                                                ListViewGroup comGroup = null;
                                                                Predicate<VSBaseFile> predicate;
                                                                foreach (string dep in adeps)
                                                                {
                                                                    // fName is a per-iteration copy that the predicate
                                                                    // captures. Find runs at once, so it always compares
                                                                    // against the current dependency.
                                                                    string fName = dep;
                                                                    predicate = delegate(VSBaseFile p) { return p.SourcePath == fName; };
                                                                    // String == is an ordinal, case-sensitive
                                                                    // comparison, unlike the case-insensitive path match
                                                                    // used for merge modules. A dependency differing
                                                                    // only in case from a file already in the folder
                                                                    // would be added again.
                                                                    if (File.Exists(fName) && (folder.Files.Find(predicate) == null))
                                                                    {
                                                                        VSAssembly assembly = folder.AddAssembly(fName, commonComponent);
                                                                        if (assembly != null)
                                                                        {
                                                                            if (commonComponent == null)
                                                                            {
                                                                                commonComponent = assembly.ParentComponent;
                                                                                comGroup = this.listFileSystemEditor.Groups.Add("Component" + commonComponent.Id, commonComponent.Id);
                                                                            }
                                                                            else
                                                                            {
                                                                                commonComponent.Files.Add(assembly);
                                                                            }
                                                                            commonComponent = null;

                                                                            ListViewItem itemd = this.listFileSystemEditor.Items.Add("Item" + assembly.WiXElement.Id, assembly.Name, _imageIndexOffset + 9);
                                                                            itemd.SubItems.Add("Assembly");
                                                                            itemd.Group = comGroup;
                                                                            itemd.Tag = assembly;
                                                                            (itemd.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                                                            (itemd.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Non-assembly files get icon _imageIndexOffset + 8
                                                        // and the "File" type column. Assemblies use +9 and
                                                        // are the only ones scanned for dependencies.
                                                        item = this.listFileSystemEditor.Items.Add("Item" + f.WiXElement.Id, f.TargetName, _imageIndexOffset + 8);
                                                        item.SubItems.Add("File");
                                                    }
                                                    item.Group = group;
                                                    item.Tag = f;
                                                    (item.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                                    (item.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                                    // Each listed item is selected, and the selection
                                                    // was cleared before the loop, so the whole batch
                                                    // ends up as the selection.
                                                    item.Selected = true;
                                                }
                                            }
                                        }
                                        finally
                                        {
                                            this.listFileSystemEditor.EndUpdate();
                                        }
                                    }
                                }
                                break;
                            case 50:
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
                                {
                                    VSBaseFolder folder = treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder;
                                    // Case 50 creates a shortcut in the selected folder, passing
                                    // the folder itself as the argument.
                                    VSShortcut shortcut = folder.CreateShortcut(folder);
                                    if (shortcut != null)
                                    {
                                        listFileSystemEditor.SelectedItems.Clear();
                                        // An existing group is looked up by its "Component" + Id
                                        // key and reused, and is created only when missing. Adding
                                        // a second group with the same key would give duplicate
                                        // headers.
                                        ListViewGroup group = this.listFileSystemEditor.Groups["Component" + shortcut.ParentComponent.Id];
                                        if (group == null)
                                        {
                                            group = this.listFileSystemEditor.Groups.Add("Component" + shortcut.ParentComponent.Id, shortcut.ParentComponent.Id);
                                        }
                                        ListViewItem item = this.listFileSystemEditor.Items.Add("Item" + shortcut.WiXElement.Id, shortcut.Name, _imageIndexOffset + 10);
                                        item.SubItems.Add("Shortcut");
                                        item.Group = group;
                                        item.Tag = shortcut;
                                        (item.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                        (item.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                        listFileSystemEditor.Sort();
                                        // Label editing opens right after sorting so the user
                                        // names the new shortcut.
                                        item.BeginEdit();
                                    }
                                }
                                break;
                            case 55:
                                // Case 55 applies only when the selected node holds a
                                // VSApplicationFolder.
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null &&
                                    (treeFileSystemEditor.SelectedNode.Tag is VSApplicationFolder))
                                {
                                    // For Product projects the application folder is replaced: a
                                    // directory component is created, AlwaysCreate is set, the
                                    // KeyPath is cleared, and the folder is removed from the
                                    // model, disposed and dropped from the tree. The owner entity
                                    // and component then go to DoConvertToWebSetup.
                                    if (WiXModel.ProjectType == WiXProjectType.Product)
                                    {
                                        VSApplicationFolder afolder = treeFileSystemEditor.SelectedNode.Tag as VSApplicationFolder;
                                        VSComponent component = afolder.CreateDirectoryComponent();
                                        afolder.AlwaysCreate = true;
                                        component.WiXElement.KeyPath = null;
                                        // The owner is read before the folder is removed and
                                        // disposed, so the conversion receives the element that
                                        // held the folder.
                                        WiXEntity package = afolder.WiXElement.Owner as WiXEntity;
                                        afolder._project.FileSystem.Remove(afolder);
                                        afolder.Dispose();
                                        treeFileSystemEditor.SelectedNode.Remove();

                                        DoConvertToWebSetup(package, component);
                                    }

                                    // For every project type the view is then rebuilt from the
                                    // source files. A new root node is created, the model is
                                    // cleared, the WiX documents are reopened and parsed, and
                                    // BuildTree repopulates the tree. EndLoadingXml runs in
                                    // finally, so loading mode ends even on error.
                                    treeFileSystemEditor.StartLoadingXml();
                                    try
                                    {
                                        // The _treeNodeRoot field is reassigned, so later
                                        // root-menu additions go under this new root node.
                                        _treeNodeRoot = new TreeNode("File System on Target Machine", _imageIndexOffset, _imageIndexOffset);
                                        _treeNodeRoot.Name = "NodeRoot";
                                        _treeNodeRoot.ContextMenuStrip = this.contextMenuRoot;
                                        treeFileSystemEditor.Nodes.Add(_treeNodeRoot);

                                        // The model must be cleared before the documents are
                                        // re-added, or Parse would see both the old and the new
                                        // content.
                                        WiXModel.Clear();
                                        Dictionary<string, XmlDocument> docs;
                                        this.Pane.ProjectManager.OpenWiXFiles(Pane.ID, out docs);
                                        foreach (KeyValuePair<string, XmlDocument> pair in docs)
                                        {
                                            WiXModel.AddWiXSourceFile(pair.Key, pair.Value);
                                        }
                                        WiXModel.Parse();
                                        BuildTree(WiXModel.FileSystem, _treeNodeRoot.Nodes);
                                        _treeNodeRoot.Expand();
                                        treeFileSystemEditor.Sort();
                                    }
                                    finally
                                    {
                                        treeFileSystemEditor.EndLoadingXml();
                                    }
                                }
                                break;
                            case 60:
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
                                {
                                    // Case 60 starts label editing only when the folder allows
                                    // renaming. The rename itself is handled by the tree's
                                    // label-edit events.
                                    if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanRename)
                                    {
                                        treeFileSystemEditor.SelectedNode.BeginEdit();
                                    }
                                }
                                break;
                            case 70:
                                if (treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
                                {
                                    // Case 70 deletes the model object first and then removes its
                                    // node. Folders use VSBaseFolder.Delete, other component types
                                    // use VSComponentBase.Delete, and each is gated by its
                                    // CanDelete. A node with any other Tag is left alone.
                                    if (treeFileSystemEditor.SelectedNode.Tag is VSBaseFolder)
                                    {
                                        if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanDelete)
                                        {
                                            (treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Delete();
                                            treeFileSystemEditor.SelectedNode.Remove();
                                        }
                                    }
                                    else
                                    {
                                        if (treeFileSystemEditor.SelectedNode.Tag is VSComponentBase &&
                                            (treeFileSystemEditor.SelectedNode.Tag as VSComponentBase).CanDelete)
                                        {
                                            (treeFileSystemEditor.SelectedNode.Tag as VSComponentBase).Delete();
                                            treeFileSystemEditor.SelectedNode.Remove();
                                        }
                                    }
                                }
                                break;
                            case 80:
                                // Case 80 opens the properties window, and only when a view
                                // manager is attached.
                                if (WiXModel.ViewManager != null)
                                    WiXModel.ViewManager.OnActivatePropertiesWindow();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the root handler, failures in any command are routed to DoError rather
                // than thrown to the menu.
                WiXModel.DoError(ex);
            }
        }
        #endregion
    }
}
