/*
 * Shows a project's custom actions as a tree with a fixed root and four section nodes (Install,
 * Commit, Rollback, Uninstall), each holding one node per action whose Tag is that action's model
 * object. The tree is rebuilt from the parsed WiX model whenever the model reports a change for
 * this view's pane. Context-menu commands, keys and drag-and-drop then edit that model directly.
 * After every reorder, delete or cross-section move, RebuildSequences walks the sections in tree
 * order and rewrites each action's After link so the scheduled order matches the tree. The section
 * node fields and the image offset are shared state set during initialization and reload, and the
 * handlers compare against them.
 */
namespace ObroVik.Installer.WiXDesigner {
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.VisualStudio.Shell.Interop;
    using System.Drawing;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Serialization;
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;

    internal partial class CustomActionsView : ViewControlBase {
        /// <summary>
        /// Visual styles are enabled before the controls are built so they use themed drawing; the
        /// drop highlight in DragOver also draws with a visual-style renderer.
        /// </summary>
        public CustomActionsView() {
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeComponent();
        }
        /// <summary>
        /// Picks the icon set, wires menu images and attaches model and editor events. It must run
        /// before any model change for this pane is handled, because ViewXmlModelChanged reads
        /// _imageIndexOffset.
        /// </summary>
        internal override void InitializeView(WiXProjectParser wixModel, VsPaneBase parentPane) {
            base.InitializeView(wixModel, parentPane);
            // The image list holds two parallel sets of seven icons in the same order, at indices
            // 0–6 and 7–13. On VS version 11 or later the offset 7 selects the second set, so the
            // delete icon is 5 + 7 = 12; otherwise the offset stays 0.
            if (VsPackage.CurrentInstance.GetVSVersion() >= 11) {
                _imageIndexOffset = 7;
            }

            moveUpToolStripMenuItem.Image = imageList.Images[3 + _imageIndexOffset];
            moveDownToolStripMenuItem.Image = imageList.Images[4 + _imageIndexOffset];
            deleteToolStripMenuItem.Image = imageList.Images[5 + _imageIndexOffset];
            propertiesWindowToolStripMenuItem.Image = imageList.Images[6 + _imageIndexOffset];

            // Each subscription here is removed in Dispose; one added here but not removed there
            // would keep the view reachable from the model.
            WiXModel.ViewXmlModelChanged += ViewXmlModelChanged;
            WiXModel.ToolWindowCreated += viewModel_ToolWindowCreated;
            WiXModel.ToolWindowBeforeClose += viewModel_ToolWindowBeforeClose;
            WiXModel.BeforeShowError += viewModel_BeforeShowError;
            WiXModel.ThemeChanged += viewModel_ThemeChanged;

            treeCustomActionsEditor.PropertiesSetChanged += PropertiesSetChangedHandler;
            treeCustomActionsEditor.PropertiesWindowActivated += PropertiesWindowActivateHandler;

            treeCustomActionsEditor.ExpandAll();
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Releases the cached drag-highlight Graphics from RenderTreeNode and detaches the
            // five model events attached in InitializeView.
            if (disposing) {
                if (_treeGraphics != null) {
                    _treeGraphics.Dispose();
                    _treeGraphics = null;
                }
                WiXModel.ViewXmlModelChanged -= ViewXmlModelChanged;
                WiXModel.ToolWindowCreated -= viewModel_ToolWindowCreated;
                WiXModel.ToolWindowBeforeClose -= viewModel_ToolWindowBeforeClose;
                WiXModel.BeforeShowError -= viewModel_BeforeShowError;
                WiXModel.ThemeChanged -= viewModel_ThemeChanged;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Exposes the designer container, which owns the image list and both context menus.
        /// </summary>
        internal override IContainer GetContainer() {
            return components;
        }   
        /// <summary>
        /// Rebuilds the tree for this pane only; notifications for other pane IDs are ignored.
        /// Fresh section nodes are created on every call, so the fields point at the nodes of the
        /// latest build, which the add, move, drop and sequence code compare against.
        /// </summary>
        private void ViewXmlModelChanged(int paneID, Dictionary<string, XmlDocument> documents) {
            if (paneID == this.Pane.ID) {
                // StartLoadingXml and EndLoadingXml bracket the rebuild, and the finally makes
                // sure loading ends even if parsing or node creation throws.
                treeCustomActionsEditor.StartLoadingXml();
                try {
                    // Section nodes use image 1 plus the offset and the main menu, which offers
                    // only adding an action.
                    _treeNodeInstall = new TreeNode("Install", 1 + _imageIndexOffset, 1 + _imageIndexOffset);
                    _treeNodeInstall.Name = "NodeInstall";
                    _treeNodeInstall.ContextMenuStrip = this.contextMenuMain;

                    _treeNodeCommit = new TreeNode("Commit", 1 + _imageIndexOffset, 1 + _imageIndexOffset);
                    _treeNodeCommit.Name = "NodeCommit";
                    _treeNodeCommit.ContextMenuStrip = this.contextMenuMain;

                    _treeNodeRollback = new TreeNode("Rollback", 1 + _imageIndexOffset, 1 + _imageIndexOffset);
                    _treeNodeRollback.Name = "NodeRollback";
                    _treeNodeRollback.ContextMenuStrip = this.contextMenuMain;

                    _treeNodeUninstall = new TreeNode("Uninstall", 1 + _imageIndexOffset, 1 + _imageIndexOffset);
                    _treeNodeUninstall.Name = "Uninstall";
                    _treeNodeUninstall.ContextMenuStrip = this.contextMenuMain;

                    // The root uses image 0 plus the offset and holds the four sections in display
                    // order, which is also the order in which RebuildSequences chains them.
                    _treeNodeRoot = new TreeNode("Custom Actions", _imageIndexOffset, _imageIndexOffset, new TreeNode[] { _treeNodeInstall, _treeNodeCommit, _treeNodeRollback, _treeNodeUninstall });
                    _treeNodeRoot.Name = "NodeRoot";
                    _treeNodeRoot.ContextMenuStrip = this.contextMenuMain;
                    treeCustomActionsEditor.Nodes.Add(this._treeNodeRoot);

                    // A dirty model is reparsed: it is cleared, each document is re-added under
                    // its key, and Parse rebuilds CustomActions before the lists below are read.
                    if (WiXModel.IsDirty) {
                        WiXModel.Clear();
                        foreach (KeyValuePair<string, XmlDocument> docInfo in documents) {
                            WiXModel.AddWiXSourceFile(docInfo.Key, docInfo.Value);
                        }
                        WiXModel.Parse();
                    }

                    // Each action becomes a child node named "Node_" plus its WiX Id, with the
                    // item image and item menu. The Tag holds the action so the menu and drag
                    // handlers can reach it, and PropertyChanged keeps the label in step with the
                    // properties window. The three loops below repeat this for the other sections.
                    List<VSCustomActionBase> customActionsInstall = WiXModel.CustomActions.Install;
                    for (int i = 0; i < customActionsInstall.Count; i++) {
                        TreeNode node = new TreeNode(customActionsInstall[i].Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                        node.Name = "Node_" + customActionsInstall[i].WiXCustomAction.Id;
                        node.ContextMenuStrip = this.contextMenuItem;
                        node.Tag = customActionsInstall[i];
                        ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                        _treeNodeInstall.Nodes.Add(node);
                    }

                    List<VSCustomActionBase> customActionsCommit = WiXModel.CustomActions.Commit;
                    for (int i = 0; i < customActionsCommit.Count; i++) {
                        TreeNode node = new TreeNode(customActionsCommit[i].Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                        node.Name = "Node_" + customActionsCommit[i].WiXCustomAction.Id;
                        node.ContextMenuStrip = this.contextMenuItem;
                        node.Tag = customActionsCommit[i];
                        ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                        _treeNodeCommit.Nodes.Add(node);
                    }

                    List<VSCustomActionBase> customActionsRollback = WiXModel.CustomActions.Rollback;
                    for (int i = 0; i < customActionsRollback.Count; i++) {
                        TreeNode node = new TreeNode(customActionsRollback[i].Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                        node.Name = "Node_" + customActionsRollback[i].WiXCustomAction.Id;
                        node.ContextMenuStrip = this.contextMenuItem;
                        node.Tag = customActionsRollback[i];
                        ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                        _treeNodeRollback.Nodes.Add(node);
                    }

                    List<VSCustomActionBase> customActionsUninstall = WiXModel.CustomActions.Uninstall;
                    for (int i = 0; i < customActionsUninstall.Count; i++) {
                        TreeNode node = new TreeNode(customActionsUninstall[i].Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                        node.Name = "Node_" + customActionsUninstall[i].WiXCustomAction.Id;
                        node.ContextMenuStrip = this.contextMenuItem;
                        node.Tag = customActionsUninstall[i];
                        ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                        _treeNodeUninstall.Nodes.Add(node);
                    }

                    treeCustomActionsEditor.ExpandAll();
                }
                finally {
                    treeCustomActionsEditor.EndLoadingXml();
                }
            }
        }
        private void viewModel_ToolWindowCreated(int paneId, int x, int y, int cx, int cy) {
            // no op
        }
        private void viewModel_ToolWindowBeforeClose(int paneId, bool userAction) { 
            // no op
        }
        private void viewModel_BeforeShowError(Exception error, ref bool cancelErrorView) { 
            // no op
        }
        private void viewModel_ThemeChanged() {
            WiXModel.ProjectManager.GetVsColor(VsSysColors.TOOLWINDOW_TEXT);
        }
        /// <summary>
        /// Forwards the editor's property set for the selected node to the view manager; with no
        /// view manager the change is dropped.
        /// </summary>
        private void PropertiesSetChangedHandler(object sender, EventArgs e) {
            if (WiXModel.ViewManager != null) {
                WiXModel.ViewManager.OnSelectionChanged(treeCustomActionsEditor.PropertiesForSelectedNode);
            }
        }
        private void PropertiesWindowActivateHandler(object sender, EventArgs e) {
            if (WiXModel.ViewManager != null) {
                WiXModel.ViewManager.OnActivatePropertiesWindow();
            }
        }
        /// <summary>
        /// Writes the sender's name onto whichever node is selected at the time.
        /// </summary>
        private void ComponentPropertyChanged(object sender, EventArgs e) {
            // sync the node name with changes made in the props window
            treeCustomActionsEditor.SelectedNode.Text = ((VSComponentBase)sender).Name;
        }

        /// <summary>
        /// Move Up and Move Down are enabled only when the selected node has a sibling in that
        /// direction, so the first action in a section cannot move up and the last cannot move
        /// down.
        /// </summary>
        private void contextMenuItem_Opening(object sender, CancelEventArgs e) {
            moveUpToolStripMenuItem.Enabled = (treeCustomActionsEditor.SelectedNode.PrevNode != null);
            moveDownToolStripMenuItem.Enabled = (treeCustomActionsEditor.SelectedNode.NextNode != null);
        }

        /// <summary>
        /// With the root selected, the model's Add() returns a list mapped by position: 0 to
        /// Install, 1 to Commit, 2 to Rollback, 3 to Uninstall. A list of two adds one node under
        /// Install and one under Commit, and a null or empty list adds nothing. With a section
        /// selected, one action is added to that section.
        /// </summary>
        private void addCustomActionToolStripMenuItem_Click(object sender, EventArgs e) {
            if (this.treeCustomActionsEditor.SelectedNode == this._treeNodeRoot) {
                List<VSCustomActionBase> actions = WiXModel.CustomActions.Add();
                if (actions != null && actions.Count > 0) {
                    // BeginUpdate and EndUpdate suspend repainting while up to four nodes are
                    // added; the finally restores painting even if node creation throws.
                    treeCustomActionsEditor.BeginUpdate();
                    try {
                        if (actions.Count > 0) {
                            VSCustomActionBase action = actions[0];
                            TreeNode node = new TreeNode(action.Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                            node.Name = "Node_" + action.WiXCustomAction.Id;
                            node.ContextMenuStrip = this.contextMenuItem;
                            node.Tag = action;
                            ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                            _treeNodeInstall.Nodes.Add(node);
                        }
                        if (actions.Count > 1) {
                            VSCustomActionBase action = actions[1];
                            TreeNode node = new TreeNode(action.Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                            node.Name = "Node_" + action.WiXCustomAction.Id;
                            node.ContextMenuStrip = this.contextMenuItem;
                            node.Tag = action;
                            ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                            _treeNodeCommit.Nodes.Add(node);
                        }
                        if (actions.Count > 2) {
                            VSCustomActionBase action = actions[2];
                            TreeNode node = new TreeNode(action.Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                            node.Name = "Node_" + action.WiXCustomAction.Id;
                            node.ContextMenuStrip = this.contextMenuItem;
                            node.Tag = action;
                            ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                            _treeNodeRollback.Nodes.Add(node);
                        }
                        if (actions.Count > 3) {
                            VSCustomActionBase action = actions[3];
                            TreeNode node = new TreeNode(action.Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset);
                            node.Name = "Node_" + action.WiXCustomAction.Id;
                            node.ContextMenuStrip = this.contextMenuItem;
                            node.Tag = action;
                            ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                            _treeNodeUninstall.Nodes.Add(node);
                        }
                    }
                    finally {
                        treeCustomActionsEditor.EndUpdate();
                    }
                    treeCustomActionsEditor.ExpandAll();
                    return;
                }
            }
            else {
                // Maps the section to the numeric type 0–3 in the same order as the root case; any
                // other selected node leaves the type at 0, Install.
                int actionType = 0;
                if (this.treeCustomActionsEditor.SelectedNode == this._treeNodeInstall) {
                    actionType = 0;
                }
                if (this.treeCustomActionsEditor.SelectedNode == this._treeNodeCommit) {
                    actionType = 1;
                }
                if (this.treeCustomActionsEditor.SelectedNode == this._treeNodeRollback) {
                    actionType = 2;
                }
                if (this.treeCustomActionsEditor.SelectedNode == this._treeNodeUninstall) {
                    actionType = 3;
                }

                VSCustomActionBase action = WiXModel.CustomActions.Add(actionType);
                if (action != null) {
                    TreeNode node = new TreeNode(action.Name, 2 + _imageIndexOffset, 2 + _imageIndexOffset); 
                    node.Name = "Node_" + action.WiXCustomAction.Id;
                    node.ContextMenuStrip = this.contextMenuItem;
                    node.Tag = action;
                    ((VSComponentBase)node.Tag).PropertyChanged += ComponentPropertyChanged;
                    // The new node goes under the selected section and is then selected and put
                    // into label edit, so the user can name it at once.
                    treeCustomActionsEditor.SelectedNode.Nodes.Add(node);
                    treeCustomActionsEditor.SelectedNode = node;
                    treeCustomActionsEditor.SelectedNode.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Only action items move: both the selected node and its previous sibling must carry a
        /// Tag, which the section nodes built here never do. Moving changes only tree order, so
        /// RebuildSequences then rewrites the After links.
        /// </summary>
        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e) {
            if (treeCustomActionsEditor.SelectedNode == null ||
                treeCustomActionsEditor.SelectedNode.PrevNode == null ||
                treeCustomActionsEditor.SelectedNode.Tag == null ||
                treeCustomActionsEditor.SelectedNode.PrevNode.Tag == null)
                return;

            treeCustomActionsEditor.SelectedNode.MoveUp();

            RebuildSequences();
        }

        /// <summary>
        /// Mirrors moving up, checked against the next sibling.
        /// </summary>
        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e) {
            if (treeCustomActionsEditor.SelectedNode == null ||
               treeCustomActionsEditor.SelectedNode.NextNode == null ||
               treeCustomActionsEditor.SelectedNode.Tag == null ||
               treeCustomActionsEditor.SelectedNode.NextNode.Tag == null)
                return;

            treeCustomActionsEditor.SelectedNode.MoveDown();

            RebuildSequences();
        }

        /// <summary>
        /// Label editing through this command is allowed only for nodes with a Tag, so the root and
        /// section labels stay fixed.
        /// </summary>
        private void renameToolStripMenuItem_Click(object sender, EventArgs e) {
            if (treeCustomActionsEditor.SelectedNode != null && treeCustomActionsEditor.SelectedNode.Tag != null) {
                treeCustomActionsEditor.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// The model object is deleted first and its node removed next, so the following
        /// RebuildSequences chains only the remaining actions and relinks the action that followed
        /// the deleted one.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
            if (treeCustomActionsEditor.SelectedNode != null && treeCustomActionsEditor.SelectedNode.Tag != null) {
                ((VSComponentBase)treeCustomActionsEditor.SelectedNode.Tag).Delete();

                treeCustomActionsEditor.SelectedNode.Remove();

                RebuildSequences();
            }
        }

        /// <summary>
        /// Opens the properties window only when an action node is selected and a view manager
        /// exists.
        /// </summary>
        private void propertiesWindowToolStripMenuItem_Click(object sender, EventArgs e) {
            if (WiXModel.ViewManager != null && treeCustomActionsEditor.SelectedNode != null && treeCustomActionsEditor.SelectedNode.Tag != null) {
                WiXModel.ViewManager.OnActivatePropertiesWindow();
            }
        }

        /// <summary>
        /// Chains each action's After to the previous action's WiXCustom.Action in tree order.
        /// Install, Commit and Rollback form one chain starting after "StartServices", and
        /// Uninstall starts its own. For example, with A and B under Install and C under Commit, A
        /// follows StartServices, B follows A and C follows B. When an action has a
        /// WiXCustomSetProperty, that element gets the After instead, but the chain still continues
        /// from WiXCustom.Action.
        /// </summary>
        private void RebuildSequences() {
            string tmp = "StartServices";
            for (int i = 0; i < _treeNodeInstall.Nodes.Count; i++) {
                VSCustomActionBase node = _treeNodeInstall.Nodes[i].Tag as VSCustomActionBase;
                if (node != null) {
                    if (node.WiXCustomSetProperty != null) {
                        node.WiXCustomSetProperty.After = tmp;
                    }
                    else {
                        node.WiXCustom.After = tmp;
                    }
                    // Nodes whose Tag is not an action are skipped and do not break the chain.
                    tmp = node.WiXCustom.Action;
                }
            }
            for (int i = 0; i < _treeNodeCommit.Nodes.Count; i++) {
                VSCustomActionBase node = _treeNodeCommit.Nodes[i].Tag as VSCustomActionBase;
                if (node != null) {
                    if (node.WiXCustomSetProperty != null) {
                        node.WiXCustomSetProperty.After = tmp;
                    }
                    else {
                        node.WiXCustom.After = tmp;
                    }
                    tmp = node.WiXCustom.Action;
                }
            }
            for (int i = 0; i < _treeNodeRollback.Nodes.Count; i++) {
                VSCustomActionBase node = _treeNodeRollback.Nodes[i].Tag as VSCustomActionBase;
                if (node != null) {
                    if (node.WiXCustomSetProperty != null) {
                        node.WiXCustomSetProperty.After = tmp;
                    }
                    else {
                        node.WiXCustom.After = tmp;
                    }
                    tmp = node.WiXCustom.Action;
                }
            }

            // Uninstall actions do not continue the install chain; they are anchored to their own
            // starting action.
            tmp = "MsiUnpublishAssemblies";
            for (int i = 0; i < _treeNodeUninstall.Nodes.Count; i++) {
                VSCustomActionBase node = _treeNodeUninstall.Nodes[i].Tag as VSCustomActionBase;
                if (node != null) {
                    if (node.WiXCustomSetProperty != null) {
                        node.WiXCustomSetProperty.After = tmp;
                    }
                    else {
                        node.WiXCustom.After = tmp;
                    }
                    tmp = node.WiXCustom.Action;
                }
            }
        }

        /// <summary>
        /// Modified keys are ignored, so only bare F2, Delete and F4 run the rename, delete and
        /// properties commands. F3 is matched but does nothing and is not marked handled.
        /// </summary>
        private void treeCustomActionsEditor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.Alt || e.Control || e.Shift) {
                return;
            }
            switch (e.KeyCode) {
                case Keys.F2:
                    renameToolStripMenuItem_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    deleteToolStripMenuItem_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.F4:
                    propertiesWindowToolStripMenuItem_Click(null, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.F3:
                    break;
            }
        }

        /// <summary>
        /// Only left-button drags from nodes below level 1 start a move. The root is level 0 and
        /// the sections are level 1, so drags come only from action items.
        /// </summary>
        private void treeCustomActionsEditor_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) {
            if (e.Button == MouseButtons.Left && e.Item is TreeNode) {
                TreeNode node = e.Item as TreeNode;
                if (node.Level > 1) {
                    DoDragDrop(e.Item, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Accepts whatever effect the source allows on entry; DragOver then narrows it for each
        /// target.
        /// </summary>
        private void treeCustomActionsEditor_DragEnter(object sender, DragEventArgs e) {
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// Repainting wipes any highlight drawn by RenderTreeNode, and clearing the remembered
        /// target makes the next DragOver draw it again.
        /// </summary>
        private void treeCustomActionsEditor_DragLeave(object sender, EventArgs e) {
            this.treeCustomActionsEditor.Refresh();
            this._prevDestinationNode = null;
        }

        /// <summary>
        /// The effect starts as None and becomes Move only when the pointer is over a section node
        /// in the same tree that is not the dragged action's own section.
        /// </summary>
        private void treeCustomActionsEditor_DragOver(object sender, DragEventArgs e) {
            e.Effect = DragDropEffects.None;
            TreeView view = sender as TreeView;
            if (view == null) {
                return;
            }
            
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false)) {
                TreeNode sourceNode = e.Data.GetData("System.Windows.Forms.TreeNode") as TreeNode;
                Point destinationNodeCoordinates = view.PointToClient(new Point(e.X, e.Y));
                TreeNode destinationNode = view.GetNodeAt(destinationNodeCoordinates);

                #region Drop Feedback
                // Repaints only when the pointer reaches a different node, which clears the old
                // highlight without redrawing on every move over the same node.
                if (this._prevDestinationNode != destinationNode) {
                    view.Refresh();
                }
                #endregion

                if (sourceNode != null) {
                    // The null test on destinationNode comes first so the later parts can read its
                    // Parent and Level. Rejected targets are empty space, the node itself, its own
                    // section, a sibling action and anything not at level 1.
                    if ((destinationNode == null) ||
                      (sourceNode == destinationNode) ||
                      ((sourceNode.Parent != null) && (sourceNode.Parent == destinationNode)) ||
                      ((sourceNode.Parent != null) && destinationNode.Parent != null && (sourceNode.Parent == destinationNode.Parent)) ||
                      destinationNode.Level != 1) {
                        this._prevDestinationNode = null;
                        return;
                    }

                    if (sourceNode.TreeView != destinationNode.TreeView) {
                        this._prevDestinationNode = null;
                        return;
                    }
                    
                    // The target section expands so its actions are visible. The highlight is
                    // drawn once per new target, and any exception from the renderer is swallowed,
                    // so only the highlight is lost and the drop is still allowed.
                    destinationNode.Expand();
                    if (this._prevDestinationNode != destinationNode) {
                        this._prevDestinationNode = destinationNode;
                        try {
                            System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer = new System.Windows.Forms.VisualStyles.VisualStyleRenderer("Explorer::TreeView", 1, 2);
                            RenderTreeNode(renderer, destinationNode);
                        }
                        catch { }
                    }
                    e.Effect = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// Repeats the target checks, then retargets the action to the new section: it sets the
        /// execution mode, rewrites the managed "/action=" argument and the condition, moves the
        /// node and rebuilds the sequences.
        /// </summary>
        private void treeCustomActionsEditor_DragDrop(object sender, DragEventArgs e) {
            TreeView view = sender as TreeView;
            if (view == null) {
                return;
            }
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false)) {
                this._prevDestinationNode = null;
                TreeNode sourceNode = e.Data.GetData("System.Windows.Forms.TreeNode") as TreeNode;
                Point destinationNodeCoordinates = view.PointToClient(new Point(e.X, e.Y));
                TreeNode destinationNode = view.GetNodeAt(destinationNodeCoordinates);
                if (sourceNode != null) {
                    if (sourceNode == null ||
                        destinationNode == null ||
                        sourceNode.Tag == null ||
                        sourceNode == destinationNode ||
                        (sourceNode.Parent != null && destinationNode.Parent != null && (sourceNode.Parent == destinationNode.Parent)) ||
                        destinationNode.Level != 1) {
                        return;
                    }

                    // Install and Uninstall both run deferred, while Commit and Rollback use their
                    // own modes. actionType is the word written into the "/action=" argument and
                    // also chooses the condition form below.
                    string destinationQualifier= String.Empty;
                    string actionType = String.Empty;
                    if (destinationNode == this._treeNodeInstall) {
                        destinationQualifier = "deferred";
                        actionType = "install";
                    }
                    else if (destinationNode == this._treeNodeCommit) {
                        destinationQualifier = "commit";
                        actionType = "commit";
                    }
                    else if (destinationNode == this._treeNodeRollback) {
                        destinationQualifier = "rollback";
                        actionType = "rollback";
                    }
                    else if (destinationNode == this._treeNodeUninstall) {
                        destinationQualifier = "deferred";
                        actionType = "uninstall";
                    }
                    VSCustomActionBase s = sourceNode.Tag as VSCustomActionBase;
                    if (s != null) {
                        s.WiXCustomAction.Execute = destinationQualifier;
                        // For managed actions with a set-property element, the first "/action="
                        // value found is replaced by the new type, checking install, commit,
                        // rollback and uninstall in that order. For example, "/action=install"
                        // dropped on Rollback becomes "/action=rollback".
                        if (s._isManaged && s.WiXCustomActionSetProperty != null) {
                            if (s.WiXCustomActionSetProperty.Value.ToLower().Contains("/action=install")) {
                                s.WiXCustomActionSetProperty.Value = s.WiXCustomActionSetProperty.Value.Replace("/action=install", "/action=" + actionType);
                            }
                            else if (s.WiXCustomActionSetProperty.Value.ToLower().Contains("/action=commit")) {
                                s.WiXCustomActionSetProperty.Value = s.WiXCustomActionSetProperty.Value.Replace("/action=commit", "/action=" + actionType);
                            }
                            else if (s.WiXCustomActionSetProperty.Value.ToLower().Contains("/action=rollback")) {
                                s.WiXCustomActionSetProperty.Value = s.WiXCustomActionSetProperty.Value.Replace("/action=rollback", "/action=" + actionType);
                            }
                            else if (s.WiXCustomActionSetProperty.Value.ToLower().Contains("/action=uninstall")) {
                                s.WiXCustomActionSetProperty.Value = s.WiXCustomActionSetProperty.Value.Replace("/action=uninstall", "/action=" + actionType);
                            }
                        }
                        // Finds the component whose state gates the action. A VSFile gives its
                        // parent component Id and a VSProjectOutputVDProj gives "com" plus its
                        // file Id. Otherwise the existing condition text is searched for a "$id>2"
                        // or "$id=2" term for a known component Id. If none matches, componentId
                        // stays empty.
                        if (s.WiXCustom != null) {
                            string componentId = String.Empty;
                            if (s.File is VSFile) {
                                componentId = ((VSFile)s.File).ParentComponent.Id;
                            }
                            else if (s.File is VSProjectOutputVDProj) {
                                componentId = "com" + ((VSProjectOutputVDProj)s.File).FileId;
                            }
                            else {
                                string t = String.IsNullOrEmpty(s.WiXCustom.Text) ? string.Empty : s.WiXCustom.Text;
                                if (!string.IsNullOrEmpty(t)) {
                                    List<string> ids = WiXModel.FileSystem.GetAllComponentIDs();
                                    if (ids != null && ids.Count > 0) {
                                        foreach (string id in ids) {
                                            if (t.Contains(("$" + id + ">2")) || t.Contains(("$" + id + "=2"))) {
                                                componentId = id;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // In Windows Installer conditions, $Id is a component's action state;
                            // "=2" (absent) marks removal and ">2" an install to local or source.
                            // Uninstall gets "$Id=2" and the other sections get "$Id>2", with
                            // REMOVE-based tests when there is no component. Any Condition is
                            // appended with AND, so component C1 moved to Uninstall with Condition
                            // "VersionNT" gives "$C1=2 AND VersionNT".
                            string condition = s.Condition;
                            string newField = string.Empty;
                            if (actionType == "uninstall") {
                                if (String.IsNullOrEmpty(componentId)) {
                                    newField = "REMOVE~=\"ALL\" AND ProductState <> 1";
                                }
                                else {
                                    newField = "$" + componentId + "=2";
                                }
                            }
                            else {
                                if (String.IsNullOrEmpty(componentId)) {
                                    newField = "NOT REMOVE~=\"ALL\"";
                                }
                                else {
                                    newField = "$" + componentId + ">2";
                                }
                            }
                            if (!String.IsNullOrEmpty(condition)) {
                                s.WiXCustom.Text = newField + " AND " + condition;
                            }
                            else {
                                s.WiXCustom.Text = newField;
                            }
                            // The set-property element gets the same condition text, so both run
                            // under the same test.
                            if (s.WiXCustomSetProperty != null) {
                                s.WiXCustomSetProperty.Text = s.WiXCustom.Text;
                            }
                        }
                        // The node is moved only after the model is updated, and RebuildSequences
                        // then relinks both the old and the new section from tree order.
                        sourceNode.Parent.Nodes.Remove(sourceNode);
                        destinationNode.Nodes.Add(sourceNode);
                        destinationNode.Expand();

                        this.RebuildSequences();
                    }
                }
            }
        }
        /// <summary>
        /// Draws the drop highlight straight onto the tree with a Graphics that is created once and
        /// kept in _treeGraphics until Dispose. The label is redrawn one pixel right and one pixel
        /// up within the node bounds, over the themed background, in the tree's font and colour.
        /// </summary>
        private void RenderTreeNode(System.Windows.Forms.VisualStyles.VisualStyleRenderer renderer, TreeNode aNode) {
            if (this._treeGraphics == null) {
                this._treeGraphics = treeCustomActionsEditor.CreateGraphics();
            }
            Rectangle bounds = aNode.Bounds;
            renderer.DrawBackground(_treeGraphics, bounds);
            Rectangle rect = new Rectangle(bounds.Location.X + 1, bounds.Location.Y - 1, bounds.Width, bounds.Height);
            TextRenderer.DrawText(_treeGraphics, aNode.Text, this.treeCustomActionsEditor.Font, rect, this.treeCustomActionsEditor.ForeColor);
        }
    }
}
