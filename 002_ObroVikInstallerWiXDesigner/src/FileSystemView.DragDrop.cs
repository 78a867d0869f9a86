/*
 * Drag-and-drop for the file system editor, covering both its folder tree and its item list. Paths
 * dropped from the Windows shell are imported as new folders and files. Tree folders and list
 * selections (folders, project outputs, components, files) are moved between folders, and list
 * files can be moved into another file's component. The DragOver handlers choose the allowed
 * effect and paint a highlight on the hovered item through RenderListViewItem. The DragDrop
 * handlers repeat the key checks, change the model through MoveTo, AddFolder and AddFile, then
 * rebuild tree nodes and refill the list with BuildView between StartLoadingXml and EndLoadingXml.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using EnvDTE80;
using System.Xml.XPath;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.IO;
#pragma warning disable 1591

namespace ObroVik.Installer.WiXDesigner
{
	internal partial class FileSystemView : ObroVik.Installer.WiXDesigner.ViewControlBase
	{
		#region File System Tab

		/// <summary>
		/// Handles drops on the tree. Shell paths are imported beneath the node under the cursor,
		/// and a dragged tree node or list selection is moved into that node's folder; any other
		/// data format is ignored.
		/// </summary>
		private void treeFileSystemEditor_DragDrop(object sender, DragEventArgs e)
		{
			TreeView senderTree = sender as TreeView;
			if (senderTree == null)
				return;

			// Shell drop branch: FileDrop data is a string array of full paths.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				_prevDestinationNode = null;
				// Drag coordinates arrive in screen space and must be converted to client space
				// before GetNodeAt can find the node under the cursor.
				Point pt = senderTree.PointToClient(new Point(e.X, e.Y));
				TreeNode destinationNode = senderTree.GetNodeAt(pt);

				// Dropping on empty space or on a node without a model object does nothing.
				if (destinationNode == null || destinationNode.Tag == null)
					return;

				List<string> droppedItems = new List<string>((string[])e.Data.GetData(DataFormats.FileDrop));

				// processing folders
				List<string> folders = droppedItems.FindAll(x =>
												(File.GetAttributes(x) & FileAttributes.Directory) == FileAttributes.Directory);
				// Folders and files are split apart and each list sorted, so folders are imported
				// before files and both in name order. For example, dropping "b.txt", directory
				// "A" and "a.txt" gives folders ["A"] and files ["a.txt", "b.txt"].
				folders.Sort();

				// processing files
				List<string> files = droppedItems.FindAll(x =>
												(File.GetAttributes(x) & FileAttributes.Directory) != FileAttributes.Directory);
				files.Sort();

				// Painting is suspended while nodes are added; the finally restores painting and
				// the cursor even if the import throws.
				senderTree.BeginUpdate();
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

				try
				{
					VSBaseFolder destinationFolder = destinationNode.Tag as VSBaseFolder;

					DoHandleDroppedFiles(destinationNode, destinationFolder, folders, files);

					// The list always shows the selected node's contents, so it is rebuilt from
					// SelectedNode and not from the drop target. StartLoadingXml and EndLoadingXml
					// are paired in try/finally so the end call runs even if BuildView throws.
					listFileSystemEditor.StartLoadingXml();
					try
					{
						BuildView(treeFileSystemEditor.SelectedNode);
						listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
					}
					finally
					{
						listFileSystemEditor.EndLoadingXml();
					}
				}
				catch (Exception ex)
				{
					// Import errors are reported through WiXModel.DoError and do not propagate out
					// of the event handler.
					WiXModel.DoError(ex);
				}
				finally
				{
					senderTree.EndUpdate();
					this.Cursor = System.Windows.Forms.Cursors.Default;
				}
			}
			else if (e.Data.GetDataPresent(typeof(TreeNode)) || e.Data.GetDataPresent(typeof(ListView.SelectedListViewItemCollection)))
			{
				_prevDestinationNode = null;
				TreeNode droppedNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
				ListView.SelectedListViewItemCollection draggedItems = e.Data.GetData(typeof(ListView.SelectedListViewItemCollection)) as ListView.SelectedListViewItemCollection;

				Point pt = senderTree.PointToClient(new Point(e.X, e.Y));
				TreeNode destinationNode = senderTree.GetNodeAt(pt);

				if (droppedNode != null)
				{
					// Rejects dropping a node onto itself or onto its current parent, where the
					// move would change nothing.
					if (
						   droppedNode == null ||
						   destinationNode == null ||
						   droppedNode.Tag == null ||
						   destinationNode.Tag == null ||
						   droppedNode == destinationNode ||
						   (droppedNode.Parent != null && droppedNode.Parent == destinationNode)
					   )
						return;


					VSBaseFolder destinationFolder = destinationNode.Tag as VSBaseFolder;
					VSBaseFolder draggedFolder = droppedNode.Tag as VSBaseFolder;

					// The model is moved first, then the same TreeNode object is reparented, so
					// its child nodes travel with it.
					draggedFolder.MoveTo(destinationFolder);

					droppedNode.Remove();
					destinationNode.Nodes.Add(droppedNode);

					listFileSystemEditor.StartLoadingXml();
					try
					{
						BuildView(treeFileSystemEditor.SelectedNode);
						listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
					}
					finally
					{
						listFileSystemEditor.EndLoadingXml();
					}
				}
				else if (draggedItems != null)
				{
					List<VSBaseFolder> draggedFolders = new List<VSBaseFolder>();
					bool containsFile;
					bool containsShortcut;
					bool containsDirectory;
					bool containsOutput;
					bool containsAssembly;
					bool containsWebDirectory;


					CheckDraggedItems(draggedItems,
										out containsFile,
										out containsShortcut,
										out containsDirectory,
										out containsOutput,
										out containsAssembly,
										out containsWebDirectory,
										draggedFolders);

					// Refused cases: no target, the target is the selected node (the dragged
					// items' current folder), folders dragged into a folder that cannot have
					// subfolders, or shortcuts dragged into a folder whose Property is "GAC".
					if (
							destinationNode == null ||
							destinationNode.Tag == null ||
							destinationNode == treeFileSystemEditor.SelectedNode ||
							((containsDirectory && !(destinationNode.Tag as VSBaseFolder).CanHaveSubFolders)) ||
							(containsShortcut && (destinationNode.Tag as VSBaseFolder).Property == "GAC")
						)
					{
						return;
					}

					// Climbs from the target up to the root. If the target or any ancestor is a
					// dragged folder, the move would put a folder inside itself, so the drop is
					// abandoned; for example, dragging A onto A/B finds A on the step from B to
					// its parent.
					if (containsDirectory)
					{
						TreeNode tempNode = destinationNode;

						while (tempNode != null)
						{
							if (draggedFolders.Contains(tempNode.Tag as VSBaseFolder))
							{
								_prevDestinationNode = null;
								return;
							}
							tempNode = tempNode.Parent;
						}
						// A selection containing a web folder needs a web-folder target, and a
						// selection of plain folders may not go into a web folder.
						if (containsWebDirectory)
						{
							if (!(destinationNode.Tag is VSWebFolder))
							{
								_prevDestinationNode = null;
								return;
							}
						}
						else if (destinationNode.Tag is VSWebFolder)
						{
							_prevDestinationNode = null;
							return;
						}
					}

					VSBaseFolder destinationFolder = destinationNode.Tag as VSBaseFolder;

					// Items are moved in a fixed order: folders, then project outputs, then the
					// components and files from CheckComponents. CheckComponents returns the
					// component list and fills the file list through ref; either may be null, so
					// both are checked.
					listFileSystemEditor.BeginUpdate();
					#region Dragged Items  Moving

					try
					{
						// First process directories
						foreach (ListViewItem item in draggedItems)
						{
							if (item.Tag is VSBaseFolder)
							{
								(item.Tag as VSBaseFolder).MoveTo(destinationFolder);
							}
						}

						// Then - project outputs
						foreach (ListViewItem item in draggedItems)
						{
							if (item.Tag is VSProjectOutputUnknown)
							{
								(item.Tag as VSProjectOutputUnknown).MoveTo(destinationFolder);
							}
						}

						List<ListViewItem> files = null;
						List<VSComponent> cps = CheckComponents(draggedItems, ref files);
						if (cps != null)
						{
							foreach (VSComponent cp in cps)
							{
								cp.MoveTo(destinationFolder);
							}
						}

						if (files != null)
						{
							foreach (ListViewItem item in files)
							{
								if (item.Tag is VSBaseFile)
								{
									(item.Tag as VSBaseFile).MoveTo(destinationFolder);
								}
							}
						}
					}
					finally
					{
						listFileSystemEditor.EndUpdate();
					}
					#endregion

					string selected;
					TreeNode tnode;

					// When folders moved, both the old parent (the selected node) and the
					// destination have their children rebuilt from the model. The selected node's
					// Name is saved first so the selection can be restored by name after the
					// rebuild.
					if (containsDirectory)
					{
						treeFileSystemEditor.BeginUpdate();
						try
						{
							selected = treeFileSystemEditor.SelectedNode.Name;

							treeFileSystemEditor.SelectedNode.Nodes.Clear();
							BuildTree((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Folders, treeFileSystemEditor.SelectedNode.Nodes);

							destinationNode.Nodes.Clear();
							BuildTree((destinationNode.Tag as VSBaseFolder).Folders, destinationNode.Nodes);

							// restore selection and expand node
							tnode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, "Node" + destinationFolder.WiXElement.Id);
							if (tnode != null)
							{
								tnode.Expand();
								tnode.EnsureVisible();
							}
							tnode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, selected);
							if (tnode != null)
								treeFileSystemEditor.SelectedNode = tnode;
						}
						finally
						{
							treeFileSystemEditor.EndUpdate();
						}
					}

					listFileSystemEditor.StartLoadingXml();
					try
					{
						BuildView(treeFileSystemEditor.SelectedNode);
						listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
					}
					finally
					{
						listFileSystemEditor.EndLoadingXml();
					}
					// The selection is cleared after the list has been refilled.
					listFileSystemEditor.SelectedItems.Clear();
				}
			}

		}

		/// <summary>
		/// Imports paths recursively. Each directory becomes a new model folder and tree node with
		/// the same name, and its subdirectories and files are then imported into it. Each file is
		/// added through AddFile, and the assemblies in its component are scanned so that their
		/// dependencies can be added as further assemblies.
		/// </summary>
		private void DoHandleDroppedFiles(TreeNode destinationTreeNode, VSBaseFolder destinationFolder, List<string> folders, List<string> files)
		{
			folders.ForEach(delegate(string path)
			{
				string folderName = Path.GetFileName(path);
				// AddFolder may return null, in which case that directory and everything below it
				// are skipped.
				VSBaseFolder newFolder = destinationFolder.AddFolder();
				if (newFolder != null)
				{
					newFolder.Name = folderName;
					// Image indices 3 and 4, shifted by _imageIndexOffset, pick the closed and
					// open folder icons. The name "Node" plus the element Id lets FindNode look
					// the node up later.
					TreeNode node = new TreeNode(newFolder.Name, 3 + _imageIndexOffset, 4 + _imageIndexOffset); //  Icons.FolderClosedIcon, Icons.FolderOpenIcon);
					node.Name = "Node" + newFolder.WiXElement.Id;
					node.ContextMenuStrip = this.contextMenuFolder;
					node.Tag = newFolder;
					(node.Tag as VSComponentBase).PropertyChanged += TreeComponentPropertyChanged;
					destinationTreeNode.Nodes.Add(node);
					List<string> subFolders = new List<string>(Directory.GetDirectories(path));
					List<string> subFiles = new List<string>(Directory.GetFiles(path));
					// Recursion depth follows the directory depth on disk.
					DoHandleDroppedFiles(node, newFolder, subFolders, subFiles);
					destinationTreeNode.Expand();
				}
			});

			files.ForEach(delegate(string path)
			{
				string fileName = Path.GetFileName(path);
				VSFile newFile = destinationFolder.AddFile(path);
				// Walks every file in the new file's component, not only the new file, so
				// assemblies already in that component are scanned again.
				foreach (VSFile aFile in newFile.ParentComponent.Files)
				{
					if (aFile is VSAssembly)
					{
						string assemblyDependency = string.Empty;

						try
						{
							// Scan failures are swallowed; assemblyDependency then stays empty and
							// no dependencies are added.
							DependencyScanner.GetAssemblyDependencies(aFile.SourcePath, ref assemblyDependency);
						}
						catch { }

						if (!string.IsNullOrEmpty(assemblyDependency))
						{
							// The result is a semicolon-separated path list. For example,
							// "C:\x\A.dll;C:\x\B.dll" yields two paths, and each is added only if
							// it exists on disk and no file in destinationFolder already has that
							// SourcePath.
							string[] dependentAssemblies = assemblyDependency.Split(';');

							if (dependentAssemblies != null && dependentAssemblies.Length > 0)
							{
								VSComponent aAssemblyComponent = null;

								foreach (string fName in dependentAssemblies)
								{
									if (File.Exists(fName))
									{
										if (destinationFolder.Files.Find(p => p.SourcePath == fName) == null)
										{
											VSAssembly newAssemblyFile = destinationFolder.AddAssembly(fName, aAssemblyComponent);
											if (newAssemblyFile != null)
											{
												if (aAssemblyComponent != null)
													aAssemblyComponent.Files.Add(newAssemblyFile);

												aAssemblyComponent = null;
											}
										}
									}
								}
							}
						}
					}
				}
			});
		}

		/// <summary>
		/// A right-click chooses the context menu before it opens: the item menu over an item, the
		/// root menu over empty space. Other buttons leave the menu unchanged.
		/// </summary>
		private void listFileSystemEditor_MouseDown(object sender, MouseEventArgs e)
		{
			bool itemSelected = false;
			if (e.Button == MouseButtons.Right)
			{
				itemSelected = ((sender as ListView).GetItemAt(e.X, e.Y) != null);
				if (itemSelected)
				{
					(sender as ListView).ContextMenuStrip = this.contextMenuItems;
				}
				else
				{
					(sender as ListView).ContextMenuStrip = this.contextMenuItemsRoot;
				}
			}
		}
		/// <summary>
		/// Double-clicking a folder item selects and reveals its tree node. A focused item with a
		/// null Tag instead calls ShowTrialPanel(true).
		/// </summary>
		private void listFileSystemEditor_DoubleClick(object sender, EventArgs e)
		{
			if (listFileSystemEditor.FocusedItem != null && listFileSystemEditor.FocusedItem.Tag != null && (listFileSystemEditor.FocusedItem.Tag is VSBaseFolder))
			{
				VSBaseFolder folder = listFileSystemEditor.FocusedItem.Tag as VSBaseFolder;

				TreeNode tempNode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, "Node" + folder.WiXElement.Id);
				if (tempNode != null && tempNode.Tag != null)
				{
					treeFileSystemEditor.SelectedNode = tempNode;
					tempNode.EnsureVisible();
				}
			}
			if (listFileSystemEditor.FocusedItem != null && listFileSystemEditor.FocusedItem.Tag == null)
			{
				this.ShowTrialPanel(true);
			}
		}
		/// <summary>
		/// Clicking the column already being sorted flips its order, and clicking a new column
		/// starts at ascending. Sort then applies _listViewSorter's settings.
		/// </summary>
		private void listFileSystemEditor_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Determine if clicked column is already the column that is being sorted.
			if (e.Column == _listViewSorter.SortColumn)
			{
				// Reverse the current sort direction for this column.
				if (_listViewSorter.Order == SortOrder.Ascending)
				{
					_listViewSorter.Order = SortOrder.Descending;
				}
				else
				{
					_listViewSorter.Order = SortOrder.Ascending;
				}
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				_listViewSorter.SortColumn = e.Column;
				_listViewSorter.Order = SortOrder.Ascending;
			}

			// Perform the sort with these new sort options.
			listFileSystemEditor.Sort();
		}
		/// <summary>
		/// Starts a move drag of the whole selection on the left button, but only when the selected
		/// tree node has a model object. If any selected item has a null Tag, no drag begins.
		/// </summary>
		private void listFileSystemEditor_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (e.Button == MouseButtons.Left && treeFileSystemEditor.SelectedNode != null && treeFileSystemEditor.SelectedNode.Tag != null)
			{
				// Check whether item can be dragged
				foreach (ListViewItem item in (sender as ListView).SelectedItems)
				{
					if (item.Tag == null)
						return;
				}
				// Set the drag data and initiate the drag.
				DoDragDrop((sender as ListView).SelectedItems, DragDropEffects.Move);
			}
		}
		/// <summary>
		/// Accepts whatever the source allows on entry; DragOver then narrows the effect for each
		/// position.
		/// </summary>
		private void listFileSystemEditor_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = e.AllowedEffect;
		}
		/// <summary>
		/// Refresh erases the highlight painted directly on the control, and forgetting the target
		/// prevents the next DragOver from comparing against an item no longer hovered.
		/// </summary>
		private void listFileSystemEditor_DragLeave(object sender, EventArgs e)
		{
			listFileSystemEditor.Refresh();
			_prevDestinationItem = null;
		}
		/// <summary>
		/// The effect starts as None, so every early return refuses the drop at this position; only
		/// paths that set Move allow it.
		/// </summary>
		private void listFileSystemEditor_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;

			ListView senderList = sender as ListView;
			if (senderList == null)
				return;

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				List<string> droppedItems = new List<string>((string[])e.Data.GetData(DataFormats.FileDrop));

				Point pt = senderList.PointToClient(new Point(e.X, e.Y));
				ListViewItem destinationItem = senderList.GetItemAt(pt.X, pt.Y);

				// The highlight is not part of normal painting, so moving onto a different item
				// repaints the list to erase the old one.
				if (_prevDestinationItem != destinationItem && _prevDestinationItem != null)
				{
					senderList.Refresh();
				}

				// A shell drop into the list needs a selected folder that can have subfolders and
				// is not a web folder, and the hovered item, if any, must not be a web folder.
				if (treeFileSystemEditor.SelectedNode == null ||
						treeFileSystemEditor.SelectedNode.Tag == null ||
						treeFileSystemEditor.SelectedNode.Tag is VSWebFolder ||
						(destinationItem != null && (destinationItem.Tag is VSWebFolder)) ||
						!(treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanHaveSubFolders
					)
				{
					_prevDestinationItem = null;
					return;
				}

				// Both limits count every dropped path, files and folders alike. For example, 3
				// existing subfolders plus 3 dropped paths gives 6 > 5, so the drop is refused.
				if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Folders.Count + droppedItems.Count > 5)
				{
					return;
				}

				if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Files.Count + droppedItems.Count > 5)
				{
					return;
				}

				_prevDestinationItem = destinationItem;

				// Over an item, the item is highlighted, but the move is allowed only if it is a
				// folder; over empty space, the target is the selected folder itself.
				if (destinationItem != null)
				{
					try
					{
						//Renderer object for list view
						VisualStyleRenderer renderer = new VisualStyleRenderer("Explorer::ListView", 1, 2);
						RenderListViewItem(renderer, destinationItem);
					}
					catch { }

					if (!(destinationItem.Tag is VSBaseFolder))
					{
						return;
					}
				}

				e.Effect = DragDropEffects.Move;
				return;
			}
			else if (e.Data.GetDataPresent(typeof(TreeNode)) || e.Data.GetDataPresent(typeof(ListView.SelectedListViewItemCollection)))
			{
				TreeNode droppedNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
				ListView.SelectedListViewItemCollection draggedItems = e.Data.GetData(typeof(ListView.SelectedListViewItemCollection)) as ListView.SelectedListViewItemCollection;

				Point pt = senderList.PointToClient(new Point(e.X, e.Y));
				ListViewItem destinationItem = senderList.GetItemAt(pt.X, pt.Y);

				if (_prevDestinationItem != destinationItem && _prevDestinationItem != null)
				{
					senderList.Refresh();
				}

				// Tree folder dragged into the list: the target is the selected folder whose
				// contents the list shows.
				if (droppedNode != null)
				{
					if (
						treeFileSystemEditor.SelectedNode == null ||
						treeFileSystemEditor.SelectedNode.Tag == null ||
						   (droppedNode == treeFileSystemEditor.SelectedNode) ||
						   ((droppedNode.Parent != null && droppedNode.Parent == treeFileSystemEditor.SelectedNode)) ||
						   (!(treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).CanHaveSubFolders)
					   )
					{
						_prevDestinationItem = null;
						return;
					}

					// Uses >= here because one folder is added: with 5 existing subfolders the
					// result would be 6.
					if ((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Folders.Count >= 5)
					{
						return;
					}

					// If the dragged node is an ancestor of the selected node, the move would nest
					// it inside its own descendant, so it is refused.
					TreeNode tempNode = treeFileSystemEditor.SelectedNode.Parent;

					while (tempNode != null)
					{
						if (tempNode == droppedNode)
						{
							_prevDestinationItem = null;
							return;
						}
						tempNode = tempNode.Parent;
					}
					// Web folders may only move into web folders, and other folders may not move
					// into one.
					if (droppedNode.Tag is VSWebFolder)
					{
						if (!(treeFileSystemEditor.SelectedNode.Tag is VSWebFolder))
						{
							_prevDestinationItem = null;
							return;
						}
					}
					else if (treeFileSystemEditor.SelectedNode.Tag is VSWebFolder)
					{
						_prevDestinationItem = null;
						return;
					}

					// The tree and the list must share the same grandparent control, or the drag
					// is refused.
					if (droppedNode.TreeView.Parent.Parent != (listFileSystemEditor.Parent.Parent))
					{
						_prevDestinationItem = null;
						return;
					}

					_prevDestinationItem = destinationItem;

					if (destinationItem != null)
					{
						try
						{
							//Renderer object for list view
							VisualStyleRenderer renderer = new VisualStyleRenderer("Explorer::ListView", 1, 2);
							RenderListViewItem(renderer, destinationItem);
						}
						catch { }

						if (!(destinationItem.Tag is VSBaseFolder))
						{
							return;
						}
					}

					e.Effect = DragDropEffects.Move;
					return;
				}
				else if (draggedItems != null)
				{
					List<VSBaseFolder> draggedFolders = new List<VSBaseFolder>();
					bool containsFile;
					bool containsShortcut;
					bool containsDirectory;
					bool containsOutput;
					bool containsAssembly;
					bool containsWebDirectory;

					CheckDraggedItems(draggedItems,
										out containsFile,
										out containsShortcut,
										out containsDirectory,
										out containsOutput,
										out containsAssembly,
										out containsWebDirectory,
										draggedFolders);

					// A list-to-list move must hover an item that has a model object.
					if (destinationItem == null || destinationItem.Tag == null)
					{
						return;
					}

					try
					{
						//Renderer object for  list view
						VisualStyleRenderer renderer = new VisualStyleRenderer("Explorer::ListView", 1, 2);
						RenderListViewItem(renderer, destinationItem);
					}
					catch { }

					if (destinationItem.Tag is VSBaseFolder)
					{
						// The file count uses every non-folder dragged item. For example, 2
						// existing files plus 5 dragged items, 1 of them a folder, gives 2 + 4 = 6
						// > 5, so the drop is refused.
						if ((destinationItem.Tag as VSBaseFolder).Folders.Count + draggedFolders.Count > 5)
						{
							return;
						}
						if ((destinationItem.Tag as VSBaseFolder).Files.Count + ((draggedItems.Count) - draggedFolders.Count) > 5)
						{
							return;
						}
					}

					// The dragged items' list must share the same grandparent control as this
					// list.
					if (listFileSystemEditor.Parent.Parent != (draggedItems[0].ListView.Parent.Parent))
					{
						_prevDestinationItem = null;
						return;
					}

					_prevDestinationItem = destinationItem;

					// The hovered item is remembered first, but dropping a selection onto one of
					// its own items is refused.
					if (draggedItems.Contains(destinationItem))
					{
						return;
					}

					// Dropping on a non-folder item means joining that file's component. It is
					// allowed only when components are shown, with no folders or outputs in the
					// selection, onto a file target, and when no dragged file already belongs to
					// that component.
					if (!(destinationItem.Tag is VSBaseFolder))
					{
						if (!showComponentsToolStripMenuItem.Checked)
						{
							return;
						}
						if (containsDirectory || containsOutput)
						{
							return;
						}
						if (destinationItem.Tag is VSProjectOutputUnknown)
						{
							return;
						}
						if (!(destinationItem.Tag is VSBaseFile))
						{
							return;
						}
						VSComponent aComponent = (destinationItem.Tag as VSBaseFile).ParentComponent;
						foreach (ListViewItem item in draggedItems)
						{
							if (item.Tag is VSBaseFile)
							{
								if ((item.Tag as VSBaseFile).ParentComponent == aComponent)
									return;
							}
						}
					}

					e.Effect = DragDropEffects.Move;
				}
			}

		}
		/// <summary>
		/// Drop handler for the list, following the same branches as DragOver. The target is the
		/// hovered folder item, or the selected folder when over empty space.
		/// </summary>
		private void listFileSystemEditor_DragDrop(object sender, DragEventArgs e)
		{
			ListView senderList = sender as ListView;
			if (senderList == null)
				return;

			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				_prevDestinationItem = null;
				List<string> droppedItems = new List<string>((string[])e.Data.GetData(DataFormats.FileDrop));
				Point pt = senderList.PointToClient(new Point(e.X, e.Y));
				ListViewItem destinationItem = senderList.GetItemAt(pt.X, pt.Y);

				if (treeFileSystemEditor.SelectedNode == null || treeFileSystemEditor.SelectedNode.Tag == null)
					return;

				// processing folders
				List<string> folders = droppedItems.FindAll(x =>
												(File.GetAttributes(x) & FileAttributes.Directory) == FileAttributes.Directory);
				folders.Sort();

				// processing files
				List<string> files = droppedItems.FindAll(x =>
												(File.GetAttributes(x) & FileAttributes.Directory) != FileAttributes.Directory);
				files.Sort();

				VSBaseFolder destinationFolder = null;
				TreeNode destinationNode = null;

				// Over empty space, paths go into the selected folder and its node. Over an item,
				// that folder's tree node is found by its "Node" plus Id name.
				if (destinationItem == null)
				{
					destinationFolder = treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder;
					destinationNode = treeFileSystemEditor.SelectedNode;
				}
				else
				{
					destinationFolder = destinationItem.Tag as VSBaseFolder;
					destinationNode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, "Node" + destinationFolder.WiXElement.Id);
				}

				treeFileSystemEditor.BeginUpdate();
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

				try
				{
					// DoHandleDroppedFiles adds tree nodes, so it runs inside the tree's
					// BeginUpdate/EndUpdate bracket.
					DoHandleDroppedFiles(destinationNode, destinationFolder, folders, files);

					listFileSystemEditor.StartLoadingXml();
					try
					{
						BuildView(treeFileSystemEditor.SelectedNode);
						listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
					}
					finally
					{
						listFileSystemEditor.EndLoadingXml();
					}
				}
				catch (Exception ex)
				{
					WiXModel.DoError(ex);
				}
				finally
				{
					treeFileSystemEditor.EndUpdate();
					this.Cursor = System.Windows.Forms.Cursors.Default;
				}

			}
			else if (e.Data.GetDataPresent(typeof(TreeNode)) || e.Data.GetDataPresent(typeof(ListView.SelectedListViewItemCollection)))
			{
				_prevDestinationItem = null;

				TreeNode droppedNode = e.Data.GetData(typeof(TreeNode)) as TreeNode;
				ListView.SelectedListViewItemCollection draggedItems = e.Data.GetData(typeof(ListView.SelectedListViewItemCollection)) as ListView.SelectedListViewItemCollection;

				Point pt = senderList.PointToClient(new Point(e.X, e.Y));
				ListViewItem destinationItem = senderList.GetItemAt(pt.X, pt.Y);

				if (droppedNode != null)
				{
					// As in the tree handler, dropping onto itself or its current parent is a
					// no-op.
					if (
							treeFileSystemEditor.SelectedNode == null ||
							treeFileSystemEditor.SelectedNode.Tag == null ||
							droppedNode == null ||
							treeFileSystemEditor.SelectedNode == null ||
							droppedNode.Tag == null ||
							(droppedNode == treeFileSystemEditor.SelectedNode) ||
							(droppedNode.Parent != null && droppedNode.Parent == treeFileSystemEditor.SelectedNode)
						)
						return;

					VSBaseFolder draggedFolder = droppedNode.Tag as VSBaseFolder;

					VSBaseFolder destinationFolder = null;

					// Over empty space, the folder moves under the selected node, and the list is
					// rebuilt because the shown folder gained a child.
					if (destinationItem == null)
					{
						destinationFolder = treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder;

						draggedFolder.MoveTo(destinationFolder);

						droppedNode.Remove();
						treeFileSystemEditor.SelectedNode.Nodes.Add(droppedNode);

						listFileSystemEditor.StartLoadingXml();
						try
						{
							BuildView(treeFileSystemEditor.SelectedNode);
							listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
						}
						finally
						{
							listFileSystemEditor.EndLoadingXml();
						}
					}
					else
					{
						destinationFolder = destinationItem.Tag as VSBaseFolder;

						TreeNode destTreeNode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, "Node" + destinationFolder.WiXElement.Id);
						// If the target folder has no tree node, nothing is moved, so the model
						// and the tree stay in step.
						if (destTreeNode == null)
							return;

						draggedFolder.MoveTo(destinationFolder);

						droppedNode.Remove();
						destTreeNode.Nodes.Add(droppedNode);
					}
				}
				else if (draggedItems != null)
				{
					List<VSBaseFolder> draggedFolders = new List<VSBaseFolder>();
					bool containsFile;
					bool containsShortcut;
					bool containsDirectory;
					bool containsOutput;
					bool containsAssembly;
					bool containsWebDirectory;

					CheckDraggedItems(draggedItems,
										out containsFile,
										out containsShortcut,
										out containsDirectory,
										out containsOutput,
										out containsAssembly,
										out containsWebDirectory,
										draggedFolders);

					if (destinationItem == null || destinationItem.Tag == null)
					{
						return;
					}

					// Files dropped on a file join that file's component, and non-file items in
					// the selection are skipped. AdjustKeyPath runs once, after all the moves, so
					// it sees the component's final file set.
					if (destinationItem.Tag is VSBaseFile)
					{
						VSComponent destinationComponent = (destinationItem.Tag as VSBaseFile).ParentComponent;

						listFileSystemEditor.BeginUpdate();
						try
						{
							foreach (ListViewItem item in draggedItems)
							{
								if (item.Tag is VSBaseFile)
								{
									VSBaseFile aFile = item.Tag as VSBaseFile;
									aFile.MoveTo(destinationComponent);
								}
							}
							destinationComponent.AdjustKeyPath();
						}
						finally
						{
							listFileSystemEditor.EndUpdate();
						}
						listFileSystemEditor.StartLoadingXml();
						try
						{
							BuildView(treeFileSystemEditor.SelectedNode);
							listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
						}
						finally
						{
							listFileSystemEditor.EndLoadingXml();
						}

						listFileSystemEditor.SelectedItems.Clear();

						return;
					}

					// Same move order as the tree drop: folders, outputs, components, then files.
					if (destinationItem.Tag is VSBaseFolder)
					{
						VSBaseFolder destinationFolder = destinationItem.Tag as VSBaseFolder;

						listFileSystemEditor.BeginUpdate();
						#region Dragged Items  Moving

						try
						{
							// First process directories
							foreach (ListViewItem item in draggedItems)
							{
								if (item.Tag is VSBaseFolder)
								{
									VSBaseFolder aFolder = item.Tag as VSBaseFolder;
									aFolder.MoveTo(destinationFolder);
								}
							}

							// Then - project outputs
							foreach (ListViewItem item in draggedItems)
							{
								if (item.Tag is VSProjectOutputUnknown)
								{
									(item.Tag as VSProjectOutputUnknown).MoveTo(destinationFolder);
								}
							}

							List<ListViewItem> files = null;
							List<VSComponent> cps = CheckComponents(draggedItems, ref files);

							if (cps != null)
							{
								foreach (VSComponent cp in cps)
								{
									cp.MoveTo(destinationFolder);
								}
							}

							if (files != null)
							{
								foreach (ListViewItem item in files)
								{
									if (item.Tag is VSBaseFile)
									{
										VSBaseFile aFile = item.Tag as VSBaseFile;
										aFile.MoveTo(destinationFolder);
									}
								}
							}
						}
						finally
						{
							listFileSystemEditor.EndUpdate();
						}
						#endregion

						// The selected node's Name is saved before Clear, because rebuilding
						// replaces the node objects and the selection must be found again by name.
						if (containsDirectory)
						{
							treeFileSystemEditor.BeginUpdate();
							try
							{
								string selected = treeFileSystemEditor.SelectedNode.Name;
								treeFileSystemEditor.SelectedNode.Nodes.Clear();
								BuildTree((treeFileSystemEditor.SelectedNode.Tag as VSBaseFolder).Folders, treeFileSystemEditor.SelectedNode.Nodes);

								//drop is done on the same level, so no need to re-build node

								TreeNode tnode = treeFileSystemEditor.FindNode(treeFileSystemEditor.Nodes, selected);
								if (tnode != null)
									treeFileSystemEditor.SelectedNode = tnode;
							}
							finally
							{
								treeFileSystemEditor.EndUpdate();
							}
						}

						listFileSystemEditor.StartLoadingXml();
						try
						{
							BuildView(treeFileSystemEditor.SelectedNode);
							listFileSystemEditor.ShowGroups = showComponentsToolStripMenuItem.Checked;
						}
						finally
						{
							listFileSystemEditor.EndLoadingXml();
						}

						listFileSystemEditor.SelectedItems.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Paints the drag-over highlight straight onto the list: the renderer draws the background
		/// over the label bounds, then the item text is redrawn one pixel to the left. The Graphics
		/// object is created once and cached in _listGraphics; the drawing does not persist, so a
		/// Refresh wipes it.
		/// </summary>
		private void RenderListViewItem(VisualStyleRenderer renderer, ListViewItem destinationItem)
		{
			if (_listGraphics == null)
			{
				_listGraphics = listFileSystemEditor.CreateGraphics();
			}

			Rectangle itemBounds = destinationItem.GetBounds(ItemBoundsPortion.Label);

			// Renderering the background for dragOver
			renderer.DrawBackground(_listGraphics, itemBounds);

			Point destinationItemLocation = itemBounds.Location;
			Rectangle textBounds = new Rectangle(destinationItemLocation.X - 1, itemBounds.Location.Y, itemBounds.Width, itemBounds.Height);
			TextRenderer.DrawText(_listGraphics, destinationItem.Text, listFileSystemEditor.Font, textBounds, listFileSystemEditor.ForeColor, Color.Transparent, TextFormatFlags.VerticalCenter);
		}
		/// <summary>
		/// Tree counterpart of RenderListViewItem, drawing over the whole node bounds with the text
		/// shifted one pixel right and one up, using a cached _treeGraphics.
		/// </summary>
		private void RenderTreeNode(VisualStyleRenderer renderer, TreeNode aNode)
		{
			if (_treeGraphics == null)
			{
				_treeGraphics = treeFileSystemEditor.CreateGraphics();
			}

			Rectangle itemBounds = aNode.Bounds;
			// Renderering the background for dragOver
			renderer.DrawBackground(_treeGraphics, itemBounds);

			Point destinationItemLocation = itemBounds.Location;
			Rectangle textBounds = new Rectangle(destinationItemLocation.X + 1, itemBounds.Location.Y-1, itemBounds.Width, itemBounds.Height);
			TextRenderer.DrawText(_treeGraphics, aNode.Text, treeFileSystemEditor.Font, textBounds, treeFileSystemEditor.ForeColor);
		}

		/// <summary>
		/// Classifies a list selection. Each tagged item sets the flag of the first type it
		/// matches, in the order assembly, file, shortcut, folder, output, so order matters for
		/// items matching several types. Web folders set both containsDirectory and
		/// containsWebDirectory. Every folder is appended to draggedFolders, which is not cleared,
		/// so callers pass a fresh list.
		/// </summary>
		private void CheckDraggedItems(
			ListView.SelectedListViewItemCollection draggedItems, 
			out bool containsFile,
			out bool containsShortcut,
			out bool containsDirectory,
			out bool containsOutput,
			out bool containsAssembly,
			out bool containsWebDirectory,
			List<VSBaseFolder> draggedFolders
			)
		{
			containsFile = false;
			containsShortcut = false;
			containsDirectory = false;
			containsOutput = false;
			containsAssembly = false;
			containsWebDirectory = false;

			foreach (ListViewItem item in draggedItems)
			{
				if (item.Tag != null)
				{
					if (item.Tag is VSAssembly)
					{
						containsAssembly = true;
					}
					else if (item.Tag is VSFile)
					{
						containsFile = true;
					}
					else if (item.Tag is VSShortcut)
					{
						containsShortcut = true;
					}
					else if (item.Tag is VSBaseFolder)
					{
						containsDirectory = true;
						draggedFolders.Add(item.Tag as VSBaseFolder);
						if (item.Tag is VSWebFolder)
						{
							containsWebDirectory = true;
						}
					}
					else if (item.Tag is VSProjectOutputUnknown)
					{
						containsOutput = true;
					}
				}
			}
		}

		#endregion
	}
}
