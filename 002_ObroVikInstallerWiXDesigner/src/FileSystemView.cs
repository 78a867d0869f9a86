/*
 * Shows the installer's target file system as a designer pane, with a tree of folders on one side
 * and a list of the selected node's contents on the other, both built from the WiX project model.
 * Model events drive it: when ViewXmlModelChanged fires for this pane, it reparses the XML
 * documents if the model is dirty, builds the tree with BuildTree, then fills the list for the
 * selected node with BuildView. Each folder, file or output shown is stored in its node's or row's
 * Tag and subscribed to, so later property or parent changes rename or drop the matching entry.
 * Folder lists, and a folder's files and outputs taken together, stop at five entries, after which
 * a placeholder carrying trialItem text may be added. InitializeView wires the handlers and
 * sorters and picks the image offset, so it must run before any model event arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using InterOp = Microsoft.VisualStudio.Shell.Interop;

namespace ObroVik.Installer.WiXDesigner {
    internal partial class FileSystemView : ViewControlBase {
        /// <summary>
        /// Text of the placeholder node and rows that stand in for entries past the fifth; those
        /// entries get a null Tag, so they carry no model object for the handlers to act on.
        /// </summary>
        internal const string trialItem = "Trial version limitations...";
        /// <summary>
        /// Recreated on every model change; it has a null Tag and level 0, which is how BuildView
        /// recognizes it and lists the top-level folders and merge modules.
        /// </summary>
        private TreeNode _treeNodeRoot = null;
        /// <summary>
        /// Recreated by each BuildView call; folder rows, including the folder placeholder, are put
        /// in this group.
        /// </summary>
        private ListViewGroup _listViewGroupFolders = null;
        /// <summary>
        /// Also recreated by each BuildView call; holds the project outputs attached directly to
        /// the selected folder.
        /// </summary>
        private ListViewGroup _listViewGroupOutputs = null;
        /// <summary>
        /// Assigned as the list's item sorter in InitializeView; the Sort call at the end of
        /// BuildView orders rows through it.
        /// </summary>
        private ListViewColumnSorter _listViewSorter = null;
        /// <summary>
        /// Assigned as the tree's node sorter in InitializeView; ViewXmlModelChanged calls Sort
        /// after the tree is filled.
        /// </summary>
        private TreeViewNodeSorter _treeViewNodeSorter = null;
        /// <summary>
        /// Disposed and set to null in Dispose(true), so a second dispose finds nothing to release.
        /// </summary>
        private Graphics _treeGraphics = null;
        private TreeNode _prevDestinationNode = null;
        /// <summary>
        /// Released in Dispose(true) in the same way as _treeGraphics.
        /// </summary>
        private Graphics _listGraphics = null;
        private ListViewItem _prevDestinationItem = null;
        /// <summary>
        /// Added to every image index. It is 14 on Visual Studio version 11 or later and 0
        /// otherwise, so the same slot numbers select a second run of images in imageList. For
        /// example, the delete icon at slot 5 becomes 19.
        /// </summary>
        private int _imageIndexOffset = 0;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Folder tree; its PropertiesSetChanged and PropertiesWindowActivated events are forwarded
        /// to the model's view manager.
        /// </summary>
        private TreeViewEditor treeFileSystemEditor;
        private System.Windows.Forms.ContextMenuStrip contextMenuRoot;
        private System.Windows.Forms.ToolStripMenuItem addSpecialFolderToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuFolder;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.SplitContainer panelRoot;
        /// <summary>
        /// Contents list for the selected tree node; it forwards the same two events as the tree.
        /// </summary>
        private ListViewEditor listFileSystemEditor;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        /// <summary>
        /// Single image list for tree nodes, list rows and menu icons; it is always indexed with
        /// _imageIndexOffset added.
        /// </summary>
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuItemsRoot;
        private System.Windows.Forms.ContextMenuStrip contextMenuItems;
        private System.Windows.Forms.ToolStripMenuItem commonFilesFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commonFiles64bitFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fontsFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem programFilesFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem programFiles64bitFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem systemFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem system64bitFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersApplicationDataFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersDesktopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersFavoritesFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersPersonalDataFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersProgramsMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersSendToMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersStartMenuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersStartupFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersTemplateFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowsFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem globalAssemblyCacheFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem customFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem webCustomFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moduleRetargetableFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem folderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem projectOutputToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem assemblyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createShortcutToToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFolder;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemProjectOutput;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFile;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAssembly;
        private System.Windows.Forms.ToolStripMenuItem createNewShortcutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Its Checked state sets the list's ShowGroups after each rebuild and is stored under
        /// FSV_ShowComponents.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem showComponentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemsCreateShortcut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemsRename;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemsDelete;
        private System.Windows.Forms.ToolStripMenuItem contextMenuItemsProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem convertToWebStripMenuItem;
        private System.Windows.Forms.Panel panelTrial;
        private System.Windows.Forms.Label labelTrial8;
        private System.Windows.Forms.Label labelTrial7;
        private System.Windows.Forms.Label labelTrial6;
        private System.Windows.Forms.Label labelTrial5;
        private System.Windows.Forms.Label labelTrial4;
        private System.Windows.Forms.Label labelTrial3;
        private System.Windows.Forms.Label labelTrial2;
        private System.Windows.Forms.Label labelTrial1;
        private System.Windows.Forms.Label labelTrialLeft;
        private System.Windows.Forms.Label labelTrial9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem addMergeModuleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commonApplicationDataFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tempFolderToolStripMenuItem;

        /// <summary>
        /// Visual styles are enabled before InitializeComponent creates the controls.
        /// </summary>
        public FileSystemView() {
            Application.EnableVisualStyles();
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the view for one model and pane. Every step below relies on the model set by the
        /// base call.
        /// </summary>
        internal override void InitializeView(WiXProjectParser wixModel, VsPaneBase parentPane) {
            base.InitializeView(wixModel, parentPane);

            // The version check must come before any image lookup, because each index below adds
            // the offset.
            if(VsPackage.CurrentInstance.GetVSVersion() >= 11) {
                _imageIndexOffset = 14;
            }

            // Menu icons use slot 5 for delete and slot 6 for properties, plus the offset (19 and
            // 20 when it is 14).
            deleteToolStripMenuItem.Image = imageList.Images[5 + _imageIndexOffset];
            contextMenuItemsDelete.Image = imageList.Images[5 + _imageIndexOffset];
            propertiesWindowToolStripMenuItem.Image = imageList.Images[6 + _imageIndexOffset];
            contextMenuItemsProperties.Image = imageList.Images[6 + _imageIndexOffset];

            // These subscriptions are removed in Dispose. Each handler ignores events whose pane
            // id is not this pane's ID.
            WiXModel.ViewXmlModelChanged += new ViewXmlModelChangedEventHandler(this.ViewXmlModelChanged);
            WiXModel.ToolWindowCreated += new ToolWindowCreatedEventHandler(this.viewModel_ToolWindowCreated);
            WiXModel.ToolWindowBeforeClose += new ToolWindowBeforeCloseEventHandler(this.viewModel_ToolWindowBeforeClose);
            WiXModel.BeforeShowError += new BeforeShowErrorEventHandler(this.viewModel_BeforeShowError);
            WiXModel.ThemeChanged += new ThemeChangedEventHandler(this.viewModel_ThemeChanged);

            // Both editors report selection changes as property-set changes. Both activation
            // events share one handler.
            treeFileSystemEditor.PropertiesSetChanged += new EventHandler(this.TreePropertiesSetChangedHandler);
            treeFileSystemEditor.PropertiesWindowActivated += new EventHandler(this.PropertiesWindowActivateHandler);
            listFileSystemEditor.PropertiesSetChanged += new EventHandler(this.ListPropertiesSetChangedHandler);
            listFileSystemEditor.PropertiesWindowActivated += new EventHandler(this.PropertiesWindowActivateHandler);

            // The sorters are installed before the first rebuild, so the Sort calls there use
            // them.
            _treeViewNodeSorter = new TreeViewNodeSorter();
            treeFileSystemEditor.TreeViewNodeSorter = _treeViewNodeSorter;
            _listViewSorter = new ListViewColumnSorter();
            listFileSystemEditor.ListViewItemSorter = _listViewSorter;

            #region Trial
            // Only labels 2 to 9 get text here; labelTrial1 and labelTrialLeft keep their designer
            // values.
            labelTrial2.Text = "You are using a 7-days Trial version of Designer for Visual Studio WiX Setup Projects.";
            labelTrial3.Text = " ";
            labelTrial4.Text = "Trial version limitations:";
            labelTrial5.Text = "- It is intended for evaluation purposes only.";
            labelTrial6.Text = "- It allows adding 5 folders.";
            labelTrial7.Text = "- It allows adding 5 files or project outputs.";
            labelTrial8.Text = " ";
            labelTrial9.Text = "The full version has no limitations.";
            
            // Colors are set to the system control text color; viewModel_ThemeChanged sets them
            // again on each theme change.
            labelTrial2.ForeColor = SystemColors.ControlText;
            labelTrial3.ForeColor = SystemColors.ControlText;
            labelTrial4.ForeColor = SystemColors.ControlText;
            labelTrial5.ForeColor = SystemColors.ControlText;
            labelTrial6.ForeColor = SystemColors.ControlText;
            labelTrial7.ForeColor = SystemColors.ControlText;
            labelTrial8.ForeColor = SystemColors.ControlText;
            labelTrial9.ForeColor = SystemColors.ControlText;
            #endregion Trial
        }

        /// <summary>
        /// Releases the designer components and cached Graphics, then detaches the model handlers.
        /// Removal builds new delegates for the same method and target, and these compare equal to
        /// the ones added in InitializeView.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            if (disposing) {
                if (_treeGraphics != null) {
                    _treeGraphics.Dispose();
                    _treeGraphics = null;
                }
                if (_listGraphics != null) {
                    _listGraphics.Dispose();
                    _listGraphics = null;
                }
                //unsubscribe all events to prevent unwanted calls since the model isn't die immediately
                WiXModel.ViewXmlModelChanged -= new ViewXmlModelChangedEventHandler(this.ViewXmlModelChanged);
                WiXModel.ToolWindowCreated -= new ToolWindowCreatedEventHandler(this.viewModel_ToolWindowCreated);
                WiXModel.ToolWindowBeforeClose -= new ToolWindowBeforeCloseEventHandler(this.viewModel_ToolWindowBeforeClose);
                WiXModel.BeforeShowError -= new BeforeShowErrorEventHandler(this.viewModel_BeforeShowError);
                WiXModel.ThemeChanged -= new ThemeChangedEventHandler(this.viewModel_ThemeChanged);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hands the designer component container to the base class.
        /// </summary>
        internal override IContainer GetContainer() {
            return components;
        }

        /// <summary>
        /// Rebuilds both editors for this pane. The tree is filled between StartLoadingXml and
        /// EndLoadingXml, with the end call in finally so an exception during parsing or building
        /// still ends loading mode. The list is then built from the node the tree has selected at
        /// that point.
        /// </summary>
        private void ViewXmlModelChanged(int paneID, Dictionary<string, XmlDocument> documents) {
            if (paneID == Pane.ID) {
                treeFileSystemEditor.StartLoadingXml();
                try {
                    // The root uses image slot 0 plus the offset for both normal and selected
                    // states. It gets a context menu but no Tag.
                    _treeNodeRoot = new TreeNode("File System on Target Machine", _imageIndexOffset, _imageIndexOffset);
                    _treeNodeRoot.Name = "NodeRoot";
                    _treeNodeRoot.ContextMenuStrip = contextMenuRoot;
                    treeFileSystemEditor.Nodes.Add(_treeNodeRoot);

                    // Only a dirty model is reloaded: it is cleared, each document is added under
                    // its key, and Parse runs before FileSystem and the merge module lists are
                    // read below.
                    if (WiXModel.IsDirty) {
                        WiXModel.Clear();
                        foreach (KeyValuePair<string, XmlDocument> pair in documents) {
                            WiXModel.AddWiXSourceFile(pair.Key, pair.Value);
                        }
                        WiXModel.Parse();
                    }

                    // Top-level folders go under the root; BuildTree keeps at most five per level.
                    BuildTree(WiXModel.FileSystem, _treeNodeRoot.Nodes);

                    // Merge modules follow the folders with image slot 12 and are named Node plus
                    // their Id. References use slot 13 and are keyed by RequiredId.
                    for (int i = 0; i < WiXModel.MergeModules.Count; i++) {
                        TreeNode treeNodeMergeModule = new TreeNode(WiXModel.MergeModules[i].Name, 12 + _imageIndexOffset, 12 + _imageIndexOffset);
                        treeNodeMergeModule.Name = "Node" + WiXModel.MergeModules[i].WiXElement.Id;
                        treeNodeMergeModule.Tag = WiXModel.MergeModules[i];
                        _treeNodeRoot.Nodes.Add(treeNodeMergeModule);
                    }

                    for (int i = 0; i < WiXModel.MergeModuleReferences.Count; i++) {
                        TreeNode treeNodeMergeModuleRef = new TreeNode(WiXModel.MergeModuleReferences[i].Name, 13 + _imageIndexOffset, 13 + _imageIndexOffset);
                        treeNodeMergeModuleRef.Name = "Node" + WiXModel.MergeModuleReferences[i].WiXElement.RequiredId;
                        treeNodeMergeModuleRef.Tag = WiXModel.MergeModuleReferences[i];
                        _treeNodeRoot.Nodes.Add(treeNodeMergeModuleRef);
                    }

                    // Expanding and then sorting shows the first level in sorter order once
                    // loading ends.
                    _treeNodeRoot.Expand();
                    treeFileSystemEditor.Sort();
                } finally {
                    treeFileSystemEditor.EndLoadingXml();
                }

                listFileSystemEditor.StartLoadingXml();
                try {
                    // SelectedNode may be null here, in which case BuildView only recreates its
                    // groups.
                    BuildView(treeFileSystemEditor.SelectedNode);
                    // The components menu item's Checked state decides whether group headers are
                    // shown.
                    listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
                } finally {
                    listFileSystemEditor.EndLoadingXml();
                }
            }
        }

        /// <summary>
        /// Recursively adds one node per folder. For example, with seven folders at one level,
        /// nodes are made for folders 0 to 4, then one trialItem node with a null Tag, and the
        /// method returns, so folders 5 and 6 and their subtrees never appear. Special, application
        /// and web application folders use image slots 1 and 2 (normal and selected); other folders
        /// use 3 and 4.
        /// </summary>
        private void BuildTree(VSFolders folders, TreeNodeCollection nodes) {
            for (int i = 0; i < folders.Count; i++) {
                TreeNode treeNode = null;
                if (i >= 5) {
                    treeNode = new TreeNode(trialItem, 11 + _imageIndexOffset, 11 + _imageIndexOffset);
                    treeNode.Tag = null;
                    nodes.Add(treeNode);
                    return;
                }
                if (folders[i] is VSSpecialFolder || folders[i] is VSApplicationFolder || folders[i] is VSWebApplicationFolder) {
                    treeNode = new TreeNode(folders[i].Name, 1 + _imageIndexOffset, 2 + _imageIndexOffset);
                }
                else {
                    treeNode = new TreeNode(folders[i].Name, 3 + _imageIndexOffset, 4 + _imageIndexOffset);
                }
                // The name Node plus Id is the key FindNode uses in the property-change handlers
                // to find this node again.
                treeNode.Name = "Node" + folders[i].WiXElement.Id;
                treeNode.ContextMenuStrip = contextMenuFolder;
                treeNode.Tag = folders[i];
                (treeNode.Tag as VSComponentBase).PropertyChanged += new EventHandler(this.TreeComponentPropertyChanged);
                nodes.Add(treeNode);
                // Subfolders are built under this node with the same five-per-level limit.
                if (folders[i].Folders.Count > 0) { // Recursievly Build sub-tree
                    BuildTree(folders[i].Folders, treeNode.Nodes);
                }
            }
        }

        /// <summary>
        /// Fills the list for one tree node. For the root it shows top-level folders plus all merge
        /// modules and references. For a folder it shows subfolders, then component files grouped
        /// per component, then the folder's own project outputs. Any other node whose Tag is not a
        /// folder (merge module, reference or placeholder) adds no rows and calls
        /// ShowTrialPanel(true).
        /// </summary>
        private void BuildView(TreeNode selectedNode) {
            // The groups are created before the null check, so the list has them even when no node
            // is selected.
            _listViewGroupFolders = new ListViewGroup("Folders", HorizontalAlignment.Left);
            _listViewGroupFolders.Header = "Folders";
            _listViewGroupFolders.Name = "listViewGroupFolders";

            _listViewGroupOutputs = new ListViewGroup("Primary outputs", HorizontalAlignment.Left);
            _listViewGroupOutputs.Header = "Primary outputs";
            _listViewGroupOutputs.Name = "listViewGroupPrimaryoutputs";

            listFileSystemEditor.Groups.AddRange(new ListViewGroup[] {_listViewGroupFolders, _listViewGroupOutputs});

            if (selectedNode == null) return;

            // This is null for the root and for merge module, reference and placeholder nodes.
            VSBaseFolder selectedFolder = selectedNode.Tag as VSBaseFolder;
            VSFolders folders = null;
            if (selectedFolder == null) {
                if (selectedNode.Level == 0) {
                    folders = WiXModel.FileSystem;
                }
                else {
                    // Merge Modules
                    ShowTrialPanel(true);
                    return;
                }
            }
            else {
                folders = selectedFolder.Folders;
            }

            ShowTrialPanel(false);
            // Records that the folder limit was hit, so the file loop does not add a second
            // placeholder.
            bool isMore = false;

            for (int i = 0; i < folders.Count; i++) {
                ListViewItem listViewItem;
                // From the sixth folder on, a single ItemMore row is added to the Folders group
                // and the loop stops.
                if (i >= 5) {
                    listViewItem = listFileSystemEditor.Items.Add("ItemMore", trialItem, 11 + _imageIndexOffset);
                    listViewItem.Group = _listViewGroupFolders;
                    listViewItem.Tag = null;
                    isMore = true;
                    break;
                }
                if (folders[i] is VSSpecialFolder || folders[i] is VSApplicationFolder || folders[i] is VSWebApplicationFolder) {
                    listViewItem = listFileSystemEditor.Items.Add("Item" + folders[i].WiXElement.Id, folders[i].Name, 1 + _imageIndexOffset);
                }
                else {
                    listViewItem = listFileSystemEditor.Items.Add("Item" + folders[i].WiXElement.Id, folders[i].Name, 3 + _imageIndexOffset);
                }
                listViewItem.SubItems.Add("Folder");
                listViewItem.Group = _listViewGroupFolders;
                listViewItem.Tag = folders[i];
                (listViewItem.Tag as VSComponentBase).PropertyChanged += new EventHandler(this.ListComponentPropertyChanged);
                (listViewItem.Tag as VSComponentBase).ParentChanged += new EventHandler(this.ListComponentParentChanged);
            }

            // Merge modules and references are not limited. Their groups are created on first use,
            // so empty lists add no empty group.
            if (selectedFolder == null) {
                ListViewGroup listViewMergeModule = null;
                ListViewGroup listViewMergeModuleRef = null;
                for (int i = 0; i < WiXModel.MergeModules.Count; i++) {
                    if (listViewMergeModule == null) {
                        listViewMergeModule = listFileSystemEditor.Groups.Add("Merge Modules", "Merge Modules");
                    }
                    ListViewItem listViewItem = listFileSystemEditor.Items.Add("Item" + WiXModel.MergeModules[i].WiXElement.Id, WiXModel.MergeModules[i].Name, 12 + _imageIndexOffset);
                    listViewItem.SubItems.Add("Merge Module");
                    listViewItem.Tag = WiXModel.MergeModules[i];
                    listViewItem.Group = listViewMergeModule;
                }

                for (int i = 0; i < WiXModel.MergeModuleReferences.Count; i++) {
                    if (listViewMergeModuleRef == null) {
                        listViewMergeModuleRef = listFileSystemEditor.Groups.Add("Merge Module References", "Merge Module References");
                    }
                    ListViewItem listViewItem = listFileSystemEditor.Items.Add("Item" + WiXModel.MergeModuleReferences[i].WiXElement.RequiredId, WiXModel.MergeModuleReferences[i].Name, 13 + _imageIndexOffset);
                    listViewItem.SubItems.Add("Merge Module Reference");
                    listViewItem.Tag = WiXModel.MergeModuleReferences[i];
                    listViewItem.Group = listViewMergeModuleRef;
                }
            }

            // i counts rows added across all components and then the outputs, so together they
            // stop at five. For example, components with 3 and 4 files give 3 rows, then 2, and i
            // reaches 5. The ItemMoreFile placeholder is added only if a further component is then
            // reached and no folder placeholder was added.
            if (selectedFolder != null) {
                int i = 0;
                foreach (VSComponent folder in selectedFolder.Components) {
                    ListViewItem listViewItem = null;
                    if (i >= 5) {
                        if(isMore) break;
                        listViewItem = listFileSystemEditor.Items.Add("ItemMoreFile", trialItem, 11 + _imageIndexOffset);
                        listViewItem.Tag = null;
                        break;
                    }
                    // One group per component, named Component plus Id and headed by the Id; it is
                    // created only while the count is below five.
                    ListViewGroup listViewGroup = listFileSystemEditor.Groups.Add("Component" + folder.Id, folder.Id);
                    foreach (VSBaseFile file in folder.Files) {
                        if (i >= 5) {
                            break;
                        }
                        // The row text is Name for outputs and shortcuts and TargetName for
                        // assemblies and plain files. The image slots are 7, 9, 8 and 10, and the
                        // sub-item gives the type shown in the second column.
                        if (file is VSProjectOutputFile) {
                            listViewItem = listFileSystemEditor.Items.Add("Item" + (file as VSProjectOutputFile).WiXElement.Id, (file as VSProjectOutputFile).Name, 7 + _imageIndexOffset);
                            listViewItem.SubItems.Add("Output");
                        }
                        else if (file is VSAssembly) {
                            listViewItem = listFileSystemEditor.Items.Add("Item" + (file as VSAssembly).WiXElement.Id, (file as VSAssembly).TargetName, 9 + _imageIndexOffset);
                            listViewItem.SubItems.Add("Assembly");
                        }
                        else if (file is VSFile) {
                            listViewItem = listFileSystemEditor.Items.Add("Item" + (file as VSFile).WiXElement.Id, (file as VSFile).TargetName, 8 + _imageIndexOffset);
                            listViewItem.SubItems.Add("File");
                        }
                        else if (file is VSShortcut) {
                            listViewItem = listFileSystemEditor.Items.Add("Item" + (file as VSShortcut).WiXElement.Id, (file as VSShortcut).Name, 10 + _imageIndexOffset);
                            listViewItem.SubItems.Add("Shortcut");
                        }
                        // A recognized file gets its group, its Tag, the change handlers and a
                        // place in the count.
                        if (listViewItem != null) {
                            listViewItem.Group = listViewGroup;
                            listViewItem.Tag = file;
                            (listViewItem.Tag as VSComponentBase).PropertyChanged += new EventHandler(this.ListComponentPropertyChanged);
                            (listViewItem.Tag as VSComponentBase).ParentChanged += new EventHandler(this.ListComponentParentChanged);
                            i++;
                        }
                    }
                }
                // Project outputs share the same count as component files, so they fill only the
                // rows those files left free.
                foreach (VSProjectOutputUnknown netAssembly in selectedFolder.ProjectOutputs) {
                    if (i >= 5) break;
                    ListViewItem listViewItem = listFileSystemEditor.Items.Add("Item" + netAssembly.WiXElement.Id, netAssembly.Name, 7 + _imageIndexOffset);
                    listViewItem.SubItems.Add("Output");
                    listViewItem.Group = _listViewGroupOutputs;
                    listViewItem.Tag = netAssembly;
                    (listViewItem.Tag as VSComponentBase).PropertyChanged += new EventHandler(this.ListComponentPropertyChanged);
                    (listViewItem.Tag as VSComponentBase).ParentChanged += new EventHandler(this.ListComponentParentChanged);
                    i++;
                }
            }

            // Rows are ordered by the ListViewColumnSorter set in InitializeView.
            listFileSystemEditor.Sort();
        }

        /// <summary>
        /// Restores the layout saved by viewModel_ToolWindowBeforeClose, using the current designer
        /// values as defaults.
        /// </summary>
        private void viewModel_ToolWindowCreated(int paneId, int x, int y, int cx, int cy) {
            if (Pane.ID == paneId) {
                int spDistance = Convert.ToInt32(LoadSettings("FSV_SplitterDistance", panelRoot.SplitterDistance));
                // The width is at least twice the splitter distance: a saved distance of 300 with
                // cx 500 gives a width of 600, and with cx 700 the width stays 700. The width is
                // set first so the control is wide enough for the restored distance.
                this.Width = (spDistance * 2 < cx) ? cx : spDistance * 2;
                panelRoot.SplitterDistance = spDistance;
                listFileSystemEditor.Columns[0].Width = Convert.ToInt32(LoadSettings("FSV_ColumnNameWidth", listFileSystemEditor.Columns[0].Width));
                listFileSystemEditor.Columns[1].Width = Convert.ToInt32(LoadSettings("FSV_ColumnTypeWidth", listFileSystemEditor.Columns[1].Width));
                showComponentsToolStripMenuItem.Checked = Convert.ToBoolean(LoadSettings("FSV_ShowComponents", showComponentsToolStripMenuItem.Checked));
            }
        }

        /// <summary>
        /// Stores the same four keys that viewModel_ToolWindowCreated reads, only for this pane.
        /// </summary>
        private void viewModel_ToolWindowBeforeClose(int paneId, bool userAction) {
            if (Pane.ID == paneId) {
                SaveSettings("FSV_SplitterDistance", panelRoot.SplitterDistance);
                SaveSettings("FSV_ColumnNameWidth", listFileSystemEditor.Columns[0].Width);
                SaveSettings("FSV_ColumnTypeWidth", listFileSystemEditor.Columns[1].Width);
                SaveSettings("FSV_ShowComponents", showComponentsToolStripMenuItem.Checked);
            }
        }

        /// <summary>
        /// Leaves cancelErrorView unchanged, so errors are shown as usual.
        /// </summary>
        private void viewModel_BeforeShowError(Exception error, ref bool cancelErrorView) {
        }

        /// <summary>
        /// Reapplies the system text color to the labels after a theme change, as InitializeView
        /// does at startup.
        /// </summary>
        private void viewModel_ThemeChanged() {
            labelTrial2.ForeColor = SystemColors.ControlText;
            labelTrial3.ForeColor = SystemColors.ControlText;
            labelTrial4.ForeColor = SystemColors.ControlText;
            labelTrial5.ForeColor = SystemColors.ControlText;
            labelTrial6.ForeColor = SystemColors.ControlText;
            labelTrial7.ForeColor = SystemColors.ControlText;
            labelTrial8.ForeColor = SystemColors.ControlText;
            labelTrial9.ForeColor = SystemColors.ControlText;
        }

        /// <summary>
        /// Passes the selected node's property set to the view manager so the Properties window
        /// follows the tree. Nothing happens when no manager is set.
        /// </summary>
        private void TreePropertiesSetChangedHandler(object sender, System.EventArgs e) {
            if (WiXModel.ViewManager != null)
                WiXModel.ViewManager.OnSelectionChanged(treeFileSystemEditor.PropertiesForSelectedNode);
        }

        /// <summary>
        /// Same as the tree handler, but passes the properties of all selected list rows.
        /// </summary>
        private void ListPropertiesSetChangedHandler(object sender, System.EventArgs e) {
            if (WiXModel.ViewManager != null)
                WiXModel.ViewManager.OnSelectionChanged(listFileSystemEditor.PropertiesForSelectedItems);
        }

        /// <summary>
        /// Asks the view manager to activate the Properties window for either editor.
        /// </summary>
        private void PropertiesWindowActivateHandler(object sender, System.EventArgs e) {
            if (WiXModel.ViewManager != null)
                WiXModel.ViewManager.OnActivatePropertiesWindow();
        }

        /// <summary>
        /// Renames the tree node of a folder whose properties changed. It finds the node by its
        /// Node plus Id name and only renames nodes that carry a model object.
        /// </summary>
        private void TreeComponentPropertyChanged(object sender, System.EventArgs e) {
            if (sender is VSBaseFolder) {
                TreeNode treeNode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, "Node" + (sender as VSBaseFolder).WiXElement.Id);
                if (treeNode != null && treeNode.Tag != null) {
                    treeNode.Text = (sender as VSComponentBase).Name;
                }
            }
        }

        /// <summary>
        /// The row updated is the one whose Tag is the sender. The text property is
        /// picked by that row's type: TargetName for files, Name for shortcuts and
        /// everything else.
        /// </summary>
        private void ListComponentPropertyChanged(object sender, System.EventArgs e) {
            ListViewItem senderItem = FindListItemByTag(sender);
            if (senderItem != null) {
                // The type test reads the row's Tag, which is the sender itself because
                // FindListItemByTag matches by reference.
                if (senderItem.Tag is VSFile) {
                    senderItem.Text = (sender as VSFile).TargetName;
                } else if (senderItem.Tag is VSShortcut) {
                    senderItem.Text = (sender as VSShortcut).Name;
                } else {
                    senderItem.Text = (sender as VSComponentBase).Name;
                    // A folder renamed through the list also renames its tree node, so both
                    // editors show the same name.
                    if (sender is VSBaseFolder) {
                        TreeNode treeNode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, "Node" + (sender as VSBaseFolder).WiXElement.Id);
                        if (treeNode != null && treeNode.Tag != null) {
                            treeNode.Text = senderItem.Text;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by reference equality over all rows. It returns null when the sender has
        /// no row, for example when the limit left it out.
        /// </summary>
        private ListViewItem FindListItemByTag(object tag) {
            foreach (ListViewItem item in listFileSystemEditor.Items) {
                if (item.Tag == tag) return item;
            }
            return null;
        }

        /// <summary>
        /// Runs when a shown object reports a new parent. The focused row is removed if it holds a
        /// file whose Folder is no longer the folder selected in the tree. Only the focused row is
        /// checked, not the sender's row.
        /// </summary>
        private void ListComponentParentChanged(object sender, System.EventArgs e) {
            if ((listFileSystemEditor.FocusedItem != null) && (listFileSystemEditor.FocusedItem.Tag is VSBaseFile) &&
                ((listFileSystemEditor.FocusedItem.Tag as VSBaseFile).Folder != (treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder))) {
                listFileSystemEditor.FocusedItem.Remove();
            }
        }
    }
}
