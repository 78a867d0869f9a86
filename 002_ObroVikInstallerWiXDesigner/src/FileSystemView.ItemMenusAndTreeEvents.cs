/*
 * Handles the file-system designer's context menus, keyboard shortcuts, tree selection and
 * drag-over feedback, keeping a folder tree and an item list in step. Selecting a tree node
 * rebuilds the list from that node, and both are bracketed by the list's loading calls. Menu
 * clicks and key presses are sent to shared handlers that switch on an integer Tag on the sending
 * menu item. contextMenuItems_Opening sets the create-shortcut item's Tag (10 or 15) before
 * CommonItemsMenuItemClick reads it. DragOver and DragLeave share _prevDestinationNode, which
 * holds the node currently drawn as the drop target.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.ComponentModel;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;

namespace ObroVik.Installer.WiXDesigner
{
    internal partial class FileSystemView : ViewControlBase
    {
        /// <summary>
        /// Shows the folder context menu only when the tree has a selected node carrying a model
        /// object, and fits each entry to what that folder allows. The Tag is read as VSBaseFolder
        /// for every capability check.
        /// </summary>
        private void contextMenuFolder_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if ((this.treeFileSystemEditor.SelectedNode == null) 
                || (this.treeFileSystemEditor.SelectedNode.Tag == null))
            {
                // Cancelling keeps the menu closed after a right-click on empty space or on a node
                // with no model object behind it.
                e.Cancel = true;
                return;
            }

            renameToolStripMenuItem.Enabled = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanRename;
            deleteToolStripMenuItem.Enabled = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanDelete;
            folderToolStripMenuItem.Visible = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanHaveSubFolders;
            if (this.treeFileSystemEditor.SelectedNode.Tag is VSWebFolder)
                folderToolStripMenuItem.Text = "&Web Folder";
            else
                folderToolStripMenuItem.Text = "&Folder";
            createShortcutToToolStripMenuItem.Text = "&Create Shortcut to " + (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Name;
            // Project output can only be added when the project type is Product.
            projectOutputToolStripMenuItem.Visible = WiXModel.ProjectType == WiXProjectType.Product;

            // These items are reset to hidden and disabled on every opening because the menu is
            // reused across nodes. Only an application folder turns them back on.
            convertToWebStripMenuItem.Visible = false;
            toolStripSeparator5.Visible = false;
            convertToWebStripMenuItem.Enabled = false;
            if (this.treeFileSystemEditor.SelectedNode.Tag is VSApplicationFolder)
            {
                convertToWebStripMenuItem.Visible = true;
                toolStripSeparator5.Visible = true;
                // Conversion is enabled only when the file system holds exactly one entry and this
                // application folder is empty. For example, a single application folder that holds
                // one file leaves the item visible but disabled.
                if (WiXModel.FileSystem.Count == 1)
                    convertToWebStripMenuItem.Enabled = 
                        (this.treeFileSystemEditor.SelectedNode.Tag as VSApplicationFolder).Files.Count == 0
                        && (this.treeFileSystemEditor.SelectedNode.Tag as VSApplicationFolder).Folders.Count == 0;
            }

            // The assembly entry is hidden on every opening of this menu.
            assemblyToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Dispatches clicks from the root items menu by the integer in the sender's Tag. Any
        /// exception raised while handling the command is passed to WiXModel.DoError instead of
        /// escaping the event.
        /// </summary>
        private void CommonItemsRootMenuItemClick(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                try
                {
                    object tag = (sender as ToolStripMenuItem).Tag;

                    if (tag != null)
                    {
                        // Convert.ToInt32 accepts a boxed integer or a numeric string. A Tag that
                        // cannot be converted throws and ends up in the catch below. A Tag
                        // matching no case does nothing.
                        switch (Convert.ToInt32(tag))
                        {
                            case 10:    // (mnu) folderToolStripMenuItem:
                                // The insert commands are forwarded to CommonFolderMenuItemClick
                                // with the matching folder-menu item as sender, so they run the
                                // same code as the folder context menu.
                                CommonFolderMenuItemClick(this.folderToolStripMenuItem, e);
                                break;
                            case 20:    // (mnu) projectOutputToolStripMenuItem:
                                CommonFolderMenuItemClick(this.projectOutputToolStripMenuItem, e);
                                break;
                            case 30:    // (mnu) fileToolStripMenuItem:
                                CommonFolderMenuItemClick(this.fileToolStripMenuItem, e);
                                break;
                            case 40:    // (mnu) assemblyToolStripMenuItem:
                                CommonFolderMenuItemClick(this.assemblyToolStripMenuItem, e);
                                break;
                            case 50:    // (mnu) createShortcutToToolStripMenuItem:
                                // Creates a shortcut for the selected folder itself. If
                                // CreateShortcut returns null, the list is left untouched.
                                if ((this.treeFileSystemEditor.SelectedNode != null)
                                    && (this.treeFileSystemEditor.SelectedNode.Tag != null))
                                {
                                    VSBaseFolder folder = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder);
                                    VSShortcut shortcut = (folder.CreateShortcut());
                                    if (shortcut != null)
                                    {
                                        // Clearing the selection first leaves only the new
                                        // shortcut involved when its label edit starts.
                                        this.listFileSystemEditor.SelectedItems.Clear();

                                        // List groups are keyed "Component" plus the parent
                                        // component's Id and are created on first use, with that
                                        // Id as the header text.
                                        ListViewGroup listGroup = this.listFileSystemEditor.Groups["Component" + shortcut.ParentComponent.Id];
                                        if (listGroup == null)
                                            listGroup = this.listFileSystemEditor.Groups.Add("Component" + shortcut.ParentComponent.Id, shortcut.ParentComponent.Id);

                                        // The item key is "Item" plus the WiX element Id, so it
                                        // can be looked up later by the same rule.
                                        ListViewItem item = this.listFileSystemEditor.Items.Add("Item" + shortcut.WiXElement.Id, shortcut.Name, 10 + _imageIndexOffset);
                                        item.SubItems.Add("Shortcut");
                                        item.Group = listGroup;

                                        // Subscribing lets the list item react when the shortcut's
                                        // properties or parent change later.
                                        item.Tag = shortcut;
                                        (item.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                        (item.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                        // Sorting before BeginEdit places the item in its final
                                        // position before the label editor opens on it.
                                        this.listFileSystemEditor.Sort();

                                        // Starts in-place label editing so the user can name the
                                        // new shortcut straight away.
                                        item.BeginEdit();
                                    }
                                }
                                break;
                            // Toggles the grouped view. ShowGroups and GridLines both follow the
                            // new checked state. The list is rebuilt only when grouping is
                            // switched on.
                            case 60:
                                (sender as ToolStripMenuItem).Checked = !(sender as ToolStripMenuItem).Checked;
                                this.listFileSystemEditor.ShowGroups = (sender as ToolStripMenuItem).Checked;
                                this.listFileSystemEditor.GridLines = (sender as ToolStripMenuItem).Checked;
                                if (this.listFileSystemEditor.ShowGroups)
                                {
                                    // The loading calls are paired in try/finally, so the list
                                    // leaves its loading state even if BuildView throws.
                                    this.listFileSystemEditor.StartLoadingXml();
                                    try
                                    {
                                        BuildView(this.treeFileSystemEditor.SelectedNode);
                                    }
                                    finally
                                    {
                                        this.listFileSystemEditor.EndLoadingXml();
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WiXModel.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Applies the same guard as the folder menu, then shows only the insert entries that the
        /// selected folder and the project type permit. The assembly entry is always hidden.
        /// </summary>
        private void contextMenuItemsRoot_Opening(object sender, CancelEventArgs e)
        {
            if ((this.treeFileSystemEditor.SelectedNode == null)
                || (this.treeFileSystemEditor.SelectedNode.Tag == null))
            {
                e.Cancel = true;
                return;
            }

            toolStripMenuItemFolder.Visible = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanHaveSubFolders;
            if (this.treeFileSystemEditor.SelectedNode.Tag is VSWebFolder)
                toolStripMenuItemFolder.Text = "&Web Folder";
            else
                toolStripMenuItemFolder.Text = "&Folder";
            toolStripMenuItemProjectOutput.Visible = WiXModel.ProjectType == WiXProjectType.Product;
            toolStripMenuItemAssembly.Visible = false;
        }
        /// <summary>
        /// Runs the list-item commands chosen from the item context menu or from
        /// listFileSystemEditor_KeyDown. Tags 10 and 15 come from contextMenuItems_Opening,
        /// depending on how many items are selected.
        /// </summary>
        private void CommonItemsMenuItemClick(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                try
                {
                    object tag = (sender as ToolStripMenuItem).Tag;

                    if (tag != null)
                    {
                        switch (Convert.ToInt32(tag))
                        {
                            case 10:    // (mnu) contextMenuItemsCreateShortcut:
                                if ((this.treeFileSystemEditor.SelectedNode != null)
                                    && (this.treeFileSystemEditor.SelectedNode.Tag != null))
                                {
                                    VSBaseFolder folder = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder);
                                    VSShortcut shortcut = null; ;
                                    // The single-item case uses the focused item, not the
                                    // selection. A file or folder picks the matching
                                    // CreateShortcut overload. Any other Tag leaves shortcut null,
                                    // and nothing is added.
                                    if (this.listFileSystemEditor.FocusedItem != null
                                        && this.listFileSystemEditor.FocusedItem.Tag != null)
                                    {
                                        if (this.listFileSystemEditor.FocusedItem.Tag is VSBaseFile)
                                            shortcut = (folder.CreateShortcut(this.listFileSystemEditor.FocusedItem.Tag as VSBaseFile));
                                        if (this.listFileSystemEditor.FocusedItem.Tag is VSBaseFolder)
                                            shortcut = (folder.CreateShortcut(this.listFileSystemEditor.FocusedItem.Tag as VSBaseFolder));
                                    }
                                    if (shortcut != null)
                                    {
                                        this.listFileSystemEditor.SelectedItems.Clear();

                                        ListViewGroup listGroup = this.listFileSystemEditor.Groups["Component" + shortcut.ParentComponent.Id];
                                        if (listGroup == null)
                                            listGroup = this.listFileSystemEditor.Groups.Add("Component" + shortcut.ParentComponent.Id, shortcut.ParentComponent.Id);

                                        ListViewItem item = this.listFileSystemEditor.Items.Add("Item" + shortcut.WiXElement.Id, shortcut.Name, 10 + _imageIndexOffset);
                                        item.SubItems.Add("Shortcut");
                                        item.Group = listGroup;

                                        item.Tag = shortcut;
                                        (item.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                        (item.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                        this.listFileSystemEditor.Sort();

                                        item.BeginEdit();
                                    }
                                }
                                break;
                            case 15:    // (mnu) contextMenuItemsCreateShortcut:
                                if ((this.treeFileSystemEditor.SelectedNode != null)
                                    && (this.treeFileSystemEditor.SelectedNode.Tag != null))
                                {
                                    // The selection is copied to an array before it is cleared,
                                    // because SelectedItems is a live view that clearing would
                                    // empty.
                                    ListViewItem[] curItems = new ListViewItem[this.listFileSystemEditor.SelectedItems.Count];
                                    this.listFileSystemEditor.SelectedItems.CopyTo(curItems, 0);
                                    this.listFileSystemEditor.SelectedItems.Clear();

                                    VSBaseFolder folder = (this.treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder);

                                    foreach (ListViewItem item in curItems)
                                    {
                                        // Each selected item is handled on its own. Items that are
                                        // neither a file nor a folder, or for which CreateShortcut
                                        // returns null, are skipped.
                                        VSShortcut shortcut = null;
                                        if (item.Tag != null)
                                        {
                                            if (item.Tag is VSBaseFile)
                                                shortcut = (folder.CreateShortcut(item.Tag as VSBaseFile));
                                            else if (item.Tag is VSBaseFolder)
                                                shortcut = (folder.CreateShortcut(item.Tag as VSBaseFolder));
                                        }
                                        if (shortcut != null)
                                        {
                                            ListViewGroup listGroup = this.listFileSystemEditor.Groups["Component" + shortcut.ParentComponent.Id];
                                            if (listGroup == null)
                                                listGroup = this.listFileSystemEditor.Groups.Add("Component" + shortcut.ParentComponent.Id, shortcut.ParentComponent.Id);

                                            ListViewItem lvItem = this.listFileSystemEditor.Items.Add("Item" + shortcut.WiXElement.Id, shortcut.Name, 10 + _imageIndexOffset);
                                            lvItem.SubItems.Add("Shortcut");
                                            lvItem.Group = listGroup;

                                            lvItem.Tag = shortcut;
                                            (lvItem.Tag as VSComponentBase).PropertyChanged += new EventHandler(ListComponentPropertyChanged);
                                            (lvItem.Tag as VSComponentBase).ParentChanged += new EventHandler(ListComponentParentChanged);
                                            // Selecting each new shortcut means that, after the
                                            // loop, the selection is exactly the set of shortcuts
                                            // just created.
                                            lvItem.Selected = true;
                                        }
                                    }
                                     // The list is sorted once, after all shortcuts have been
                                     // added, rather than once per item.
                                     this.listFileSystemEditor.Sort();
                                }
                                break;
                            case 20:    // (mnu) contextMenuItemsRename:
                                // Rename acts only on the focused item and only when its component
                                // reports CanRename. The actual rename happens through label
                                // editing.
                                if ((this.listFileSystemEditor.FocusedItem != null)
                                    && (this.listFileSystemEditor.FocusedItem.Tag != null) 
                                    && (this.listFileSystemEditor.FocusedItem.Tag as VSComponentBase).CanRename)
                                {
                                    this.listFileSystemEditor.FocusedItem.BeginEdit();
                                }
                                break;
                            case 30:    // (mnu) contextMenuItemsDelete:
                                // Confirmation is asked only when more than one item is selected.
                                // A single item is deleted without a prompt, and answering No
                                // returns before anything is removed.
                                if (this.listFileSystemEditor.SelectedItems.Count > 1)
                                {
                                    if (Common.ShowMessage(this, "Are you sure that you want to delete the selected items?", Common.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                        return;
                                }
                                foreach (ListViewItem item in this.listFileSystemEditor.SelectedItems)
                                {
                                    // Items without a model object, or whose component refuses
                                    // deletion, are skipped without notice.
                                    if ((item != null) 
                                        && (item.Tag != null)
                                        && (item.Tag as VSComponentBase).CanDelete)
                                    {
                                        // TreeView
                                        if (item.Tag is VSBaseFolder)
                                        {
                                            // Tree nodes are keyed "Node" plus the WiX element Id.
                                            // A deleted folder's node is removed so the tree no
                                            // longer shows it.
                                            TreeNode curNode = this.treeFileSystemEditor.FindNode(this.treeFileSystemEditor.Nodes, "Node" + (item.Tag as VSBaseFolder).WiXElement.Id);
                                            if ((curNode != null) && (curNode.Tag != null))
                                                curNode.Remove();
                                        }
                                        if (item.Tag is VSMergeModule)
                                        {
                                            TreeNode curNode = this.treeFileSystemEditor.FindNode(this.treeFileSystemEditor.Nodes, "Node" + (item.Tag as VSMergeModule).WiXElement.Id);
                                            if ((curNode != null) && (curNode.Tag != null))
                                                curNode.Remove();
                                        }
                                        if (item.Tag is VSMergeModuleReference)
                                        {
                                            // Merge module reference nodes are looked up by the
                                            // element's RequiredId, not by an Id.
                                            TreeNode curNode = this.treeFileSystemEditor.FindNode(this.treeFileSystemEditor.Nodes, "Node" + (item.Tag as VSMergeModuleReference).WiXElement.RequiredId);
                                            if ((curNode != null) && (curNode.Tag != null))
                                                curNode.Remove();
                                        }

                                        // ListView
                                        VSComponent tempVSComponent = null;
                                        // The file's parent component is saved before the file is
                                        // deleted so that it can still be checked afterwards.
                                        if (item.Tag is VSBaseFile)
                                            tempVSComponent = (item.Tag as VSBaseFile).ParentComponent;
                                        (item.Tag as VSComponentBase).Delete();
                                        item.Remove();

                                        // After a file is removed, its component is deleted and
                                        // disposed too, but only when the component reports
                                        // CanBeDeleted.
                                        if ((tempVSComponent != null)
                                            && (tempVSComponent.CanBeDeleted))
                                        {
                                            tempVSComponent.Delete();
                                            tempVSComponent.Dispose();
                                        }
                                    }
                                }
                                break;
                            case 40:    // (mnu) contextMenuItemsProperties:
                                // Properties only brings the properties window forward, and only
                                // when a view manager exists. It sends no new selection.
                                if (WiXModel.ViewManager != null)
                                    WiXModel.ViewManager.OnActivatePropertiesWindow();
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WiXModel.DoError(ex);
                }
            }
        }

        /// <summary>
        /// Decides which item-menu entries apply to the current selection, and cancels the menu if
        /// any selected item lacks a model object.
        /// </summary>
        private void contextMenuItems_Opening(object sender, CancelEventArgs e)
        {
            foreach (ListViewItem item in this.listFileSystemEditor.SelectedItems)
                if ((item == null) || (item.Tag == null))
                {
                    e.Cancel = true;
                    return;
                }

            bool otherOutputsSelected = false;
            bool shortcutsSelected = false;
            // The rename and delete flags start true, and any single item lacking the ability
            // clears them. For example, selecting two items where one cannot be renamed disables
            // Rename for both.
            bool canBeDeleted = true;
            bool canBeRenamed = true;
            foreach (ListViewItem item in this.listFileSystemEditor.SelectedItems)
            {
                if ((item != null) && (item.Tag != null))
                {
                    // A project output outside the Binaries group, or an unknown project output,
                    // counts as an "other output". Either one blocks shortcut creation.
                    if (item.Tag is VSProjectOutputVDProj)
                    {
                        if ((item.Tag as VSProjectOutputVDProj).Group != OutputGroup.Binaries)
                            otherOutputsSelected = true;
                    }
                    else if (item.Tag is VSProjectOutputUnknown)
                        otherOutputsSelected = true;

                    if (item.Tag is VSShortcut)
                        shortcutsSelected = true;

                    if (item.Tag is VSComponentBase)
                    {
                        if (!(item.Tag as VSComponentBase).CanRename)
                            canBeRenamed = false;
                        if (!(item.Tag as VSComponentBase).CanDelete)
                            canBeDeleted = false;
                    }
                }
            }

            // Create Shortcut is hidden, together with its separator, when the selection holds any
            // shortcut or other output.
            if (shortcutsSelected || otherOutputsSelected)
            {
                contextMenuItemsCreateShortcut.Visible = false;
                toolStripSeparator4.Visible = false;
            }
            else
            {
                contextMenuItemsCreateShortcut.Visible = true;
                toolStripSeparator4.Visible = true;

                // With one item selected, the label names that item. Project output files use
                // Name, VSFile uses TargetName, and anything else uses the component Name.
                if (this.listFileSystemEditor.SelectedItems.Count == 1)
                {
                    if (this.listFileSystemEditor.SelectedItems[0].Tag is VSProjectOutputFile)
                        contextMenuItemsCreateShortcut.Text = "&Create Shortcut to " + (this.listFileSystemEditor.SelectedItems[0].Tag as VSProjectOutputFile).Name;
                    else if (this.listFileSystemEditor.SelectedItems[0].Tag is VSFile)
                        contextMenuItemsCreateShortcut.Text = "&Create Shortcut to " + (this.listFileSystemEditor.SelectedItems[0].Tag as VSFile).TargetName;
                    else
                        contextMenuItemsCreateShortcut.Text = "&Create Shortcut to " + (this.listFileSystemEditor.SelectedItems[0].Tag as VSComponentBase).Name;
                    // This Tag chooses the branch in CommonItemsMenuItemClick. For example, three
                    // selected items get Tag 15 and the plural label.
                    contextMenuItemsCreateShortcut.Tag = 10;
                }
                else
                {
                    contextMenuItemsCreateShortcut.Text = "&Create Shortcuts to Selected Items";
                    contextMenuItemsCreateShortcut.Tag = 15;
                }
            }
            // Rename stays enabled only when every selected item can be renamed and exactly one
            // item is selected.
            contextMenuItemsRename.Enabled = canBeRenamed;
            if (contextMenuItemsRename.Enabled)
                contextMenuItemsRename.Enabled = (this.listFileSystemEditor.SelectedItems.Count == 1);
            contextMenuItemsDelete.Enabled = canBeDeleted;
            contextMenuItemsProperties.Visible = true;
        }

        /// <summary>
        /// Maps unmodified F2, Delete and F4 on the tree to the folder menu's rename, delete and
        /// properties items through CommonFolderMenuItemClick, and marks each key as handled. Any
        /// key combined with Alt, Ctrl or Shift is ignored.
        /// </summary>
        private void treeFileSystemEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt || e.Control || e.Shift)
                return;

            switch (e.KeyCode)
            {
                case Keys.F2:
                    CommonFolderMenuItemClick(this.renameToolStripMenuItem, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    CommonFolderMenuItemClick(this.deleteToolStripMenuItem, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.F4:
                    CommonFolderMenuItemClick(this.propertiesWindowToolStripMenuItem, EventArgs.Empty);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Does the same for the list through CommonItemsMenuItemClick. This depends on those menu
        /// items carrying the Tag values 20, 30 and 40 that its switch expects.
        /// </summary>
        private void listFileSystemEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt || e.Control || e.Shift)
                return;

            switch (e.KeyCode)
            {
                case Keys.F2:
                    CommonItemsMenuItemClick(this.contextMenuItemsRename, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    CommonItemsMenuItemClick(this.contextMenuItemsDelete, EventArgs.Empty);
                    e.Handled = true;
                    break;
                case Keys.F4:
                    CommonItemsMenuItemClick(this.contextMenuItemsProperties, EventArgs.Empty);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// A click on blank tree space clears the selection and calls AfterSelect directly with a
        /// null node, so the properties and the list show the no-selection state.
        /// </summary>
        private void treeFileSystemEditor_MouseDown(object sender, MouseEventArgs e)
        {
            if ((sender as TreeView).HitTest(e.Location).Node == null)
            {
                (sender as TreeView).SelectedNode = null;
                treeFileSystemEditor_AfterSelect(sender, new TreeViewEventArgs(null, new TreeViewAction()));
            }
        }

        /// <summary>
        /// Sends the selected node's properties to the view manager, if one exists, then rebuilds
        /// the list for that node. The rebuild happens inside the loading bracket, and the finally
        /// block ends it even if something throws.
        /// </summary>
        private void treeFileSystemEditor_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.listFileSystemEditor.StartLoadingXml();
            try
            {
                if (WiXModel.ViewManager != null)
                    WiXModel.ViewManager.OnSelectionChanged(this.treeFileSystemEditor.PropertiesForSelectedNode);
                BuildView(this.treeFileSystemEditor.SelectedNode);
            }
            finally
            {
                this.listFileSystemEditor.EndLoadingXml();
            }
        }

        /// <summary>
        /// Only left-button drags of tagged nodes below level 1 start a move. Nodes at levels 0 and
        /// 1 cannot be dragged.
        /// </summary>
        private void treeFileSystemEditor_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (e.Item is TreeNode)
                {
                    TreeNode node = (e.Item as TreeNode);
                    if ((node.Level > 1) 
                        && (node.Tag != null))
                        this.DoDragDrop(e.Item, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Accepts whatever effect the source allows on entry. DragOver then narrows it on each
        /// move.
        /// </summary>
        private void treeFileSystemEditor_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// Repainting erases the drawn target highlight. Forgetting the node makes the next
        /// DragOver draw it again.
        /// </summary>
        private void treeFileSystemEditor_DragLeave(object sender, EventArgs e)
        {
            this.treeFileSystemEditor.Refresh();
            _prevDestinationNode = null;
        }

        /// <summary>
        /// Handles three drag sources: files from the shell, tree nodes and selected list items.
        /// The effect starts as None, so every early return leaves the drop refused.
        /// </summary>
        private void treeFileSystemEditor_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            TreeView treeView = sender as TreeView;
            if (treeView == null)
                return;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The dropped paths are used only for their count, which is checked against the
                // target's limits below.
                List<string> folders = new List<string>((string[])e.Data.GetData(DataFormats.FileDrop));

                Point pt = treeView.PointToClient(new Point(e.X, e.Y));
                TreeNode dstNode = treeView.GetNodeAt(pt);

                // When the hovered node changes, the tree is repainted so the previous node's
                // highlight disappears.
                if (_prevDestinationNode != dstNode)
                    treeView.Refresh();

                // Shell drops are accepted only on non-web folders that can hold subfolders.
                if ((dstNode == null)
                    || (dstNode.Tag == null)
                    || (dstNode.Tag is VSWebFolder)
                    || !(dstNode.Tag is VSBaseFolder)
                    || !(dstNode.Tag as VSBaseFolder).CanHaveSubFolders)
                {
                    _prevDestinationNode = null;
                    return;
                }
                // The number of dropped paths is added to both the target's folder count and its
                // file count. For example, 3 existing subfolders plus 3 dropped paths gives 6,
                // which is over 5, so the drop is refused.
                if ((dstNode.Tag as VSBaseFolder).Folders.Count + folders.Count > 5)
                    return;
                if ((dstNode.Tag as VSBaseFolder).Files.Count + folders.Count > 5)
                    return;

                // The hovered target is expanded so its contents become visible during the drag.
                dstNode.Expand();
                if (_prevDestinationNode != dstNode)
                {
                    // The highlight is drawn only once per new target. Any failure to create the
                    // renderer or draw with it is ignored, and the drag simply goes on without a
                    // highlight.
                    _prevDestinationNode = dstNode;
                    try
                    {
                        VisualStyleRenderer renderer = new VisualStyleRenderer("Explorer::TreeView", 1, 2);
                        RenderTreeNode(renderer, dstNode);
                    }
                    catch
                    {
                    }
                }
                e.Effect = DragDropEffects.Move;
            }
            else if ((e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false))
                || (e.Data.GetDataPresent("System.Windows.Forms.ListView+SelectedListViewItemCollection", false)))
            {
                // These format names are the full type names of the dragged objects, so at most
                // one of the two variables is non-null for a drag from this designer.
                TreeNode srcNode = e.Data.GetData("System.Windows.Forms.TreeNode") as TreeNode;
                ListView.SelectedListViewItemCollection srcItems = e.Data.GetData("System.Windows.Forms.ListView+SelectedListViewItemCollection") as ListView.SelectedListViewItemCollection;

                Point pt = treeView.PointToClient(new Point(e.X, e.Y));
                TreeNode dstNode = treeView.GetNodeAt(pt);

                if (_prevDestinationNode != dstNode)
                    treeView.Refresh();

                if (srcNode != null)
                {
                    // A node drag is refused over empty space, over an untagged node, over the
                    // node itself, over its current parent (which would change nothing), and over
                    // anything that is not a folder able to hold subfolders.
                    if ((dstNode == null)
                        || (dstNode.Tag == null)
                        || ((srcNode == dstNode))
                        || (srcNode.Parent != null && srcNode.Parent == dstNode)
                        || !(dstNode.Tag is VSBaseFolder)
                        || !(dstNode.Tag as VSBaseFolder).CanHaveSubFolders)
                    {
                        _prevDestinationNode = null;
                        return;
                    }
                    // Here a target that already has 5 subfolders is refused, because the move
                    // would add one more.
                    if ((dstNode.Tag as VSBaseFolder).Folders.Count >= 5)
                        return;
                    // The walk up the target's ancestors refuses any target that lies inside the
                    // dragged node, since the move would make the folder a child of its own
                    // descendant.
                    TreeNode curNode = dstNode.Parent;
                    while (curNode != null)
                    {
                        if (curNode == srcNode)
                        {
                            _prevDestinationNode = null;
                            return;
                        }
                        curNode = curNode.Parent;
                    }
                    // Web folders move only into web folders, and non-web folders only into
                    // non-web folders.
                    if (srcNode.Tag is VSWebFolder)
                    {
                        if (!(dstNode.Tag is VSWebFolder))
                        {
                            _prevDestinationNode = null;
                            return;
                        }
                    }
                    else
                    {
                        if (dstNode.Tag is VSWebFolder)
                        {
                            _prevDestinationNode = null;
                            return;
                        }
                    }
                    // Nodes cannot be dropped into a different tree view.
                    if (srcNode.TreeView != dstNode.TreeView)
                    {
                        _prevDestinationNode = null;
                        return;
                    }

                    dstNode.Expand();
                    if (_prevDestinationNode != dstNode)
                    {
                        _prevDestinationNode = dstNode;
                        try
                        {
                            VisualStyleRenderer renderer = new VisualStyleRenderer("Explorer::TreeView", 1, 2);
                            RenderTreeNode(renderer, dstNode);
                        }
                        catch
                        {
                        }
                    }
                    e.Effect = DragDropEffects.Move;
                }
                else if (srcItems != null)
                {
                    // CheckDraggedItems fills these flags and collects the dragged folders into
                    // the list.
                    List<VSBaseFolder> folders = new List<VSBaseFolder>();
                    bool foldersOnly;
                    bool onlyWithSubFolder;
                    bool withGac;
                    bool withApplication;
                    bool withApplicationFile;
                    bool withWeb;
                    CheckDraggedItems(srcItems, out foldersOnly, out withGac, out onlyWithSubFolder, out withApplication, out withApplicationFile, out withWeb, folders);
                    // Besides the basic target checks, this refuses the currently selected node,
                    // whose contents the list already shows. When the drag includes GAC items, it
                    // also refuses a target folder whose Property is "GAC".
                    if ((dstNode == null) 
                        || (dstNode.Tag == null) 
                        || (dstNode == this.treeFileSystemEditor.SelectedNode) 
                        || !(dstNode.Tag is VSBaseFolder)
                        || (onlyWithSubFolder && !(dstNode.Tag as VSBaseFolder).CanHaveSubFolders)
                        || (withGac && ((dstNode.Tag as VSBaseFolder).Property == "GAC")))
                    {
                        _prevDestinationNode = null;
                        return;
                    }
                    // Dragged folders count against the target's folders and the remaining items
                    // against its files. For example, 4 items including 1 folder add 3 files, so a
                    // target that already has 3 files would reach 6 and be refused.
                    if ((dstNode.Tag as VSBaseFolder).Folders.Count + folders.Count > 5)
                        return;
                    if ((dstNode.Tag as VSBaseFolder).Files.Count + (srcItems.Count - folders.Count) > 5)
                        return;
                    if (onlyWithSubFolder)
                    {
                        // The walk starts at the target itself, so dropping a dragged folder onto
                        // itself or onto any of its descendants is refused.
                        TreeNode curNode = dstNode;
                        while (curNode != null)
                        {
                            if (folders.Contains(curNode.Tag as VSBaseFolder))
                            {
                                _prevDestinationNode = null;
                                return;
                            }
                            curNode = curNode.Parent;
                        }

                        if (withWeb)
                        {
                            if (!(dstNode.Tag is VSWebFolder))
                            {
                                _prevDestinationNode = null;
                                return;
                            }
                        }
                        else
                        {
                            if (dstNode.Tag is VSWebFolder)
                            {
                                _prevDestinationNode = null;
                                return;
                            }
                        }
                    }
                    // The tree and the list must sit in the same grandparent container. The first
                    // dragged item stands in for the whole selection in this check.
                    if (dstNode.TreeView.Parent.Parent != srcItems[0].ListView.Parent.Parent)
                    {
                        _prevDestinationNode = null;
                        return;
                    }
                    dstNode.Expand();
                    if (_prevDestinationNode != dstNode)
                    {
                        _prevDestinationNode = dstNode;
                        try
                        {
                            VisualStyleRenderer renderer = new VisualStyleRenderer("Explorer::TreeView", 1, 2);
                            RenderTreeNode(renderer, dstNode);
                        }
                        catch
                        {
                        }
                    }
                    e.Effect = DragDropEffects.Move;
                }
            }
        }
    }
}
