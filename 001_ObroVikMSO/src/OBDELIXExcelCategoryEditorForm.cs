/*
 * Edits an Excel function category at design time as a three-level tree: the category is the root,
 * its function descriptors sit below it, and each function's parameter descriptors sit below that
 * function. OnEditValueChanged rebuilds the tree from the edited instance and Items. UpdateEnabled
 * then turns on the toolbar buttons and menu items that fit the kind of node selected. The add,
 * remove, move and drag-drop handlers change both the tree nodes and the backing descriptor
 * collections, set the shared dirty flag, and, in some paths, write Items back from the root's
 * children. When a collection below the edited instance changes, it is replaced through its
 * property descriptor with a copy, and the old collection is cleared and disposed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace ObroVik.MSO {
	/// <summary>
	/// Tree-based collection form whose toolbar and context menu are looked up by position, so the
	/// item order built in InitializeComponent must stay the same in both.
	/// </summary>
	internal class ADXExcelCategoryEditorForm : ADXCustomTreeViewCollectionEditor.ADXCustomCollectionForm {
	#region Designer

		/// <summary>
		/// Items in order: add function, add parameter, separator, delete, separator, move up, move
		/// down. UpdateEnabled and IsRemoveItemAllowed use these indexes directly.
		/// </summary>
		private System.Windows.Forms.ToolStrip controlToolStrip;
		private System.Windows.Forms.ToolStripButton addFunctionButton;
		private System.Windows.Forms.ToolStripButton addParameterButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton deleteItemButton;
		/// <summary>
		/// Shared by the tree, the toolbar and the owner-drawn menu. Tree images are 0 to 2
		/// (category, function, parameter), and toolbar images are 1 to 5.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Mirrors the toolbar order item for item, separators included, so a menu item's Index
		/// also picks the toolbar button whose image it draws.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem addFuncMenuItem;
		private System.Windows.Forms.MenuItem addParamMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		private System.Windows.Forms.MenuItem upMenuItem;
		private System.Windows.Forms.MenuItem downMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.ToolStripButton moveUpButton;
        private System.Windows.Forms.ToolStripButton moveDownButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.ComponentModel.IContainer components;

		public ADXExcelCategoryEditorForm() {
			InitializeComponent();
        }

        public ADXExcelCategoryEditorForm(ADXCustomTreeViewCollectionEditor editor)
            : base(editor) {
            InitializeComponent();
            // Moves the layout panel up and makes it taller by the same amount, so its bottom edge
            // stays put. For example, with topPanel 25 high, Top drops by 75 and Height grows by
            // 75.
            overArchingTableLayoutPanel.Top -= 100 - topPanel.Height;
            overArchingTableLayoutPanel.Height += 100 - topPanel.Height;
        }

        /// <summary>
        /// Clean up any resources being used.		
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ADXExcelCategoryEditorForm));
            this.controlToolStrip = new System.Windows.Forms.ToolStrip();
            this.addFunctionButton = new System.Windows.Forms.ToolStripButton();
            this.addParameterButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteItemButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpButton = new System.Windows.Forms.ToolStripButton();
            this.moveDownButton = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addFuncMenuItem = new System.Windows.Forms.MenuItem();
            this.addParamMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.upMenuItem = new System.Windows.Forms.MenuItem();
            this.downMenuItem = new System.Windows.Forms.MenuItem();
            this.topPanel.SuspendLayout();
            this.controlToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.AutoSize = true;
            this.topPanel.Controls.Add(this.controlToolStrip);
            this.topPanel.Size = new System.Drawing.Size(677, 25);
            // 
            // controlToolStrip
            // 
            this.controlToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addFunctionButton,
            this.addParameterButton,
            this.toolStripSeparator2,
            this.deleteItemButton,
            this.toolStripSeparator1,
            this.moveUpButton,
            this.moveDownButton});
            this.controlToolStrip.Location = new System.Drawing.Point(0, 0);
            this.controlToolStrip.Name = "controlToolStrip";
            this.controlToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.controlToolStrip.Size = new System.Drawing.Size(677, 25);
            this.controlToolStrip.TabIndex = 0;
            this.controlToolStrip.Text = "toolStrip1";
            this.controlToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.controlToolStrip_ItemClicked);
            // 
            // addFunctionButton
            // 
            this.addFunctionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addFunctionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addFunctionButton.Name = "addFunctionButton";
            this.addFunctionButton.Size = new System.Drawing.Size(23, 22);
            this.addFunctionButton.Text = "Add Function";
            // 
            // addParameterButton
            // 
            this.addParameterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addParameterButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addParameterButton.Name = "addParameterButton";
            this.addParameterButton.Size = new System.Drawing.Size(23, 22);
            this.addParameterButton.Text = "Add Parameter";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // deleteItemButton
            // 
            this.deleteItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteItemButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteItemButton.Name = "deleteItemButton";
            this.deleteItemButton.Size = new System.Drawing.Size(23, 22);
            this.deleteItemButton.Text = "Delete Item";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // moveUpButton
            // 
            this.moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveUpButton.Image = ((System.Drawing.Image)(resources.GetObject("moveUpButton.Image")));
            this.moveUpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new System.Drawing.Size(23, 22);
            this.moveUpButton.Text = "toolStripButton1";
            this.moveUpButton.Visible = false;
            // 
            // moveDownButton
            // 
            this.moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveDownButton.Image = ((System.Drawing.Image)(resources.GetObject("moveDownButton.Image")));
            this.moveDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(23, 22);
            this.moveDownButton.Text = "toolStripButton2";
            this.moveDownButton.Visible = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "5.ico");
            this.imageList1.Images.SetKeyName(1, "3.ico");
            this.imageList1.Images.SetKeyName(2, "4.ico");
            this.imageList1.Images.SetKeyName(3, "delete.bmp");
            this.imageList1.Images.SetKeyName(4, "moveUP.bmp");
            this.imageList1.Images.SetKeyName(5, "moveDOWN.bmp");
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addFuncMenuItem,
            this.addParamMenuItem,
            this.menuItem1,
            this.deleteMenuItem,
            this.menuItem2,
            this.upMenuItem,
            this.downMenuItem});

            // 
            // addFuncMenuItem
            // 
			this.addFuncMenuItem.Index = 0;
			this.addFuncMenuItem.Text = "Add Excel Function";
			this.addFuncMenuItem.Click += new System.EventHandler(this.menuItem_Click);
			this.addFuncMenuItem.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			this.addFuncMenuItem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.addFuncMenuItem.OwnerDraw = true;
            this.addFuncMenuItem.Enabled = false;
			// 
			// addParamMenuItem
			// 
			this.addParamMenuItem.Index = 1;
			this.addParamMenuItem.Text = "Add Function Parameter";
			this.addParamMenuItem.Click += new System.EventHandler(this.menuItem_Click);
			this.addParamMenuItem.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			this.addParamMenuItem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.addParamMenuItem.OwnerDraw = true;
            this.addParamMenuItem.Enabled = false;
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
            // deleteMenuItem
			// 
            this.deleteMenuItem.Index = 3;
			this.deleteMenuItem.Text = "Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.menuItem_Click);
			this.deleteMenuItem.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.deleteMenuItem.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			this.deleteMenuItem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.deleteMenuItem.OwnerDraw = true;
            this.deleteMenuItem.Enabled = false;
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// upMenuItem
			// 
			this.upMenuItem.Index = 5;
			this.upMenuItem.Text = "Move Up";
			this.upMenuItem.Click += new System.EventHandler(this.menuItem_Click);
			this.upMenuItem.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			this.upMenuItem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.upMenuItem.OwnerDraw = true;
            this.upMenuItem.Enabled = false;
			// 
			// downMenuItem
			// 
			this.downMenuItem.Index = 6;
			this.downMenuItem.Text = "Move Down";
			this.downMenuItem.Click += new System.EventHandler(this.menuItem_Click);
			this.downMenuItem.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.menuItem_MeasureItem);
			this.downMenuItem.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.menuItem_DrawItem);
			this.downMenuItem.OwnerDraw = true;
            this.downMenuItem.Enabled = false;
			// 
			// ADXExcelCategoryEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "ADXExcelCategoryEditorForm";
			this.Load += new System.EventHandler(this.ADXTreeViewEditorForm_Load);
            this.topPanel.ResumeLayout(false);
            this.topPanel.PerformLayout();
            this.controlToolStrip.ResumeLayout(false);
            this.controlToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
		/// <summary>
		/// This editor does not create or destroy a designer.
		/// </summary>
		internal override void CreateDesigner() { }
		internal override void DestroyDesigner() { }

		/// <summary>
		/// Adds one child node under parent for each parameter, in collection order. A node shows
		/// the parameter's name, or the site name when the name is empty. Each parameter is also
		/// recorded in originalItems so that ComponentChanged can detect edits to it.
		/// </summary>
		private void ProcessSubNodes(TreeNode parent, ADXExcelParameterDescriptors parameters) {
			ListItem item;
			TreeNode node;
			ADXExcelParameterDescriptor parameter;
			int i = 0;
			while(i < parameters.Count) {
				parameter = parameters[i];
				node = new TreeNode();
				item = new ListItem(parameter);
				node.Tag = item;
				node.ImageIndex = SetImage(parameter);
				node.SelectedImageIndex = node.ImageIndex;
				if(parameter.ParameterName != string.Empty)
					node.Text = parameter.ParameterName;
				else
					node.Text = parameter.Site.Name;
				parent.Nodes.Add(node);
				originalItems.Add(parameter);
				i++;
			}
		}

		protected override void OnEditValueChanged() {
			ListItem item;
			TreeNode node, node1;
			ADXExcelFunctionCategory functionCategory = null;
			ADXExcelFunctionDescriptor function = null;

			// Clears all per-edit state before the rebuild, so reopening the editor does not carry
			// over nodes or tracked items from the last session.
			collectionUpdated = false;
            if (originalItems == null)
                originalItems = new ArrayList();
			originalItems.Clear();
			listBox.Nodes.Clear();
			if(EditValue != null) {
				try {
					// BeginUpdate is paired with EndUpdate in the finally block, so tree drawing
					// resumes even if building a node throws.
					listBox.BeginUpdate();
					Text = "ADXExcelFunctionCategory Controls Collection";
					propertyBrowser.Site = new PropertyGridSite(Context, propertyBrowser);
					// Category
					node1 = new TreeNode();
					// The root node comes from the edited instance, not from Items. Items supplies
					// only the function level.
					functionCategory = Context.Instance as ADXExcelFunctionCategory;
					item = new ListItem(functionCategory);
					node1.Tag = item;
					node1.ImageIndex = SetImage(functionCategory);
					node1.SelectedImageIndex = node1.ImageIndex;
					if(functionCategory.CategoryName != string.Empty)
						node1.Text = functionCategory.CategoryName;
					else
						node1.Text = functionCategory.Site.Name;
					listBox.Nodes.Add(node1);
					// CategoryItems
					foreach(object obj in Items) {
						function = obj as ADXExcelFunctionDescriptor;
						node = new TreeNode();
						item = new ListItem(function);
						node.Tag = item;
						node.ImageIndex = SetImage(function);
						node.SelectedImageIndex = node.ImageIndex;
						if(function.FunctionName != string.Empty)
							node.Text = function.FunctionName;
						else
							node.Text = function.Site.Name;
						node1.Nodes.Add(node);
						originalItems.Add(function);
						if(function.ParameterDescriptors.Count > 0)
							this.ProcessSubNodes(node, function.ParameterDescriptors);
					}
				} finally {
					listBox.EndUpdate();
				}
				// Selecting the root after the rebuild makes UpdateEnabled start with only "add
				// function" available.
				listBox.SelectedNode = node1;
				listBox.ExpandAll();
				UpdateEnabled();
			}
			AdjustListBoxItemHeight();
		}

		/// <summary>
		/// Maps a component to its image index in imageList1: 0 for a category, 1 for a function, 2
		/// for a parameter, and -1 for anything else.
		/// </summary>
		private int SetImage(object component) {
			if(component is ADXExcelFunctionCategory)
				return 0;
			if(component is ADXExcelFunctionDescriptor)
				return 1;
			if(component is ADXExcelParameterDescriptor)
				return 2;
			return -1;
		}

		protected override bool IsRemoveItemAllowed() {
			// Index 3 is the delete button, so removal is allowed exactly when UpdateEnabled
			// enabled delete for the current selection.
			return (controlToolStrip.Items[3].Enabled);
		}

		/// <summary>
		/// Disables every toolbar and menu item first, then turns back on only what suits the
		/// selection. A category allows adding functions. A function allows adding parameters and
		/// deleting. A parameter allows deleting. The hidden toolbar move buttons are never turned
		/// back on; moving goes through the base up/down buttons and menu items 5 and 6, which
		/// depend on whether a previous or next sibling exists.
		/// </summary>
		protected override void UpdateEnabled() {
			bool bEnab = listBox.SelectedNode != null && CollectionEditable;

			propertyBrowser.Enabled = bEnab;
			for(int i = 0; i < controlToolStrip.Items.Count; i++)
				controlToolStrip.Items[i].Enabled = false;
			for(int i = 0; i < contextMenu.MenuItems.Count; i++)
				contextMenu.MenuItems[i].Enabled = false;
			upButton.Enabled = false;
			downButton.Enabled = false;
			
			if(bEnab) {
				if(listBox.SelectedNode.PrevNode != null) {
					upButton.Enabled = true;
					contextMenu.MenuItems[5].Enabled = true;
				}
				if(listBox.SelectedNode.NextNode != null) {
					downButton.Enabled = true;
					contextMenu.MenuItems[6].Enabled = true;
				}

				object parentObject = null;
				if(listBox.SelectedNode.Parent != null)
					parentObject = ((ListItem)listBox.SelectedNode.Parent.Tag).Value;

				object obj;
				obj = obj = ((ListItem)listBox.SelectedNode.Tag).Value;
				if(obj is ADXExcelFunctionCategory) {
					controlToolStrip.Items[0].Enabled = CollectionEditable;
					contextMenu.MenuItems[0].Enabled = CollectionEditable;
				} else if(obj is ADXExcelFunctionDescriptor) {
					controlToolStrip.Items[1].Enabled = CollectionEditable;
					controlToolStrip.Items[3].Enabled = CollectionEditable;
					contextMenu.MenuItems[1].Enabled = CollectionEditable;
					contextMenu.MenuItems[3].Enabled = CollectionEditable;
				} else if(obj is ADXExcelParameterDescriptor) {
					controlToolStrip.Items[3].Enabled = CollectionEditable;
					contextMenu.MenuItems[3].Enabled = CollectionEditable;
				}
			}
			base.UpdateEnabled();
		}

		/// <summary>
		/// Tags route clicks. A Type tag means "create an instance of this type". A string tag
		/// names remove, up or down. The toolbar image indexes match the tree's images for function
		/// (1) and parameter (2).
		/// </summary>
		private void ADXTreeViewEditorForm_Load(object sender, System.EventArgs e) {
			listBox.ImageList = imageList1;
			listBox.ContextMenu = contextMenu;
			controlToolStrip.ImageList = imageList1;
			addFuncMenuItem.Tag = typeof(ADXExcelFunctionDescriptor);
			addParamMenuItem.Tag = typeof(ADXExcelParameterDescriptor); 
			deleteMenuItem.Tag = "remove";
			upMenuItem.Tag = "up";
			downMenuItem.Tag = "down";
			addFunctionButton.ImageIndex = 1;
			addParameterButton.ImageIndex = 2;
			deleteItemButton.ImageIndex = 3;
			moveUpButton.ImageIndex = 4;
			moveDownButton.ImageIndex = 5;
			addFunctionButton.Tag = typeof(ADXExcelFunctionDescriptor);
			addParameterButton.Tag = typeof(ADXExcelParameterDescriptor); 
			deleteItemButton.Tag = "remove";
			moveUpButton.Tag = "up";
			moveDownButton.Tag = "down";
		}

		/// <summary>
		/// Up and down pass the base class's own buttons as sender, so the base handlers see the
		/// same sender as a real button click.
		/// </summary>
		private void menuItem_Click(object sender, System.EventArgs e) {
			MenuItem menu = (MenuItem)sender;
			if(menu.Tag is string) {
				if(Globals.CompareADXStrings((string)menu.Tag, "remove")) {
					RemoveButtonClick(menu, EventArgs.Empty);
					return;
				} else if(Globals.CompareADXStrings((string)menu.Tag, "up")) {
					UpButtonClick(upButton, EventArgs.Empty);
					return;
				} else if(Globals.CompareADXStrings((string)menu.Tag, "down")) {
					DownButtonClick(downButton, EventArgs.Empty);
					return;
				}
			}else if (menu.Tag is Type)
				CreateAndAddInstance(menu.Tag as Type);
		}

		/// <summary>
		/// Separators are drawn and return early. Other items borrow the image of the toolbar item
		/// at the same position. For example, deleteMenuItem has Index 3, which gives
		/// deleteItemButton and its ImageIndex 3.
		/// </summary>
		private void menuItem_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e) {
			MenuItem menu = (MenuItem)sender;
			MenuHelper menuHelper = new MenuHelper(menu, e.Graphics, imageList1);
			bool bIsSelected = (e.State & DrawItemState.Selected) > 0;

			menuHelper.DrawBackground(e.Bounds, bIsSelected);
			if(menuHelper.IsSeperator()) {
				menuHelper.DrawSeperator(e.Bounds);
				return;
			}
            int imgInd = -1;
			if(menu.Index < controlToolStrip.Items.Count) {
                ToolStripItem tbBtn = controlToolStrip.Items[menu.Index];
                imgInd = tbBtn.ImageIndex;
			}
            menuHelper.DrawMenu(e.Bounds, bIsSelected, imgInd);
		}

		private void menuItem_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e) {
			MenuItem menu = (MenuItem)sender;
			MenuHelper menuHelper = new MenuHelper(menu, e.Graphics, imageList1);
			e.ItemHeight = menuHelper.CalcHeight();
			e.ItemWidth = menuHelper.CalcWidth();
		}

		/// <summary>
		/// After the user confirms, the parent, the previous sibling and the next visible node are
		/// captured before the node is removed. Selection then returns to the previous sibling,
		/// else the parent, else the next visible node.
		/// </summary>
		protected override void RemoveButtonClick(object sender, EventArgs e) {
			TreeNode parentNode = null;
			TreeNode prevNode = null;
			TreeNode nextNode = null;
			object parentObject = null;

			if(listBox.SelectedNode != null) {
				ListItem item = (ListItem)listBox.SelectedNode.Tag;
				if(MessageBox.Show("Would you like to delete the '" +
					GetDisplayShortText(item) + "' item?", 
					"ObroVik .NET",
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question) == DialogResult.No)
					return;	// User don't want to remove the item
				dirty = true;
				parentNode = listBox.SelectedNode.Parent;
				if(parentNode != null)
					parentObject = ((ListItem)parentNode.Tag).Value;
				prevNode = listBox.SelectedNode.PrevNode;
				nextNode = listBox.SelectedNode.NextVisibleNode;
				try {
					listBox.BeginUpdate();
					// An item created during this session is destroyed and dropped from
					// createdItems, and Items is left unchanged. Any other item must pass
					// CanRemoveInstance first.
					if(createdItems != null && createdItems.Contains(item.Value)) {
						DestroyInstance(item.Value);
						createdItems.Remove(item.Value);
						listBox.SelectedNode.Remove();
                        listBox.SelectedNode = null;
					} else {
						try {
							if(CanRemoveInstance(item.Value) == false) 
								throw new Exception("The collection editor can't remove the '" + 
									GetDisplayText(item) + "' item.");
							DestroyInstance(item.Value);
							ADXExcelParameterDescriptors parameters;
							// When a parameter is removed, the function's ParameterDescriptors
							// property is set to a copy of the list. The old list is then cleared
							// and disposed, so the change is made through the property descriptor
							// instead of inside the existing collection.
							if(parentObject is ADXExcelFunctionDescriptor) {
								parameters = (parentObject as ADXExcelFunctionDescriptor).ParameterDescriptors;
								TypeDescriptor.GetProperties(parentObject)["ParameterDescriptors"].SetValue(parentObject, parameters.Copy());
								((IList)parameters).Clear();
								parameters.Dispose();
							}
							listBox.SelectedNode.Remove();
							listBox.SelectedNode = null;
							// Items is rebuilt from the root's direct children, which are the
							// function nodes, so it keeps their current tree order.
							object[] newItems = new object[listBox.Nodes[0].Nodes.Count];
							for(int i = 0; i < newItems.Length; i++)
								newItems[i] = ((ListItem)listBox.Nodes[0].Nodes[i].Tag).Value;
							Items = newItems;
						} catch(Exception ex) {
							DisplayError(ex);
						}
					}
				} finally {
					listBox.EndUpdate();
				}
			}
			if(prevNode != null)
				listBox.SelectedNode = prevNode;
			else if(parentNode != null)
				listBox.SelectedNode = parentNode;
			else if(nextNode != null)
				listBox.SelectedNode = nextNode;
			base.RemoveButtonClick(sender, e);
		}

		/// <summary>
		/// Moves the selected node one place up by putting it before its previous sibling, both in
		/// the tree and in the parent's descriptor list. The root node never reaches this method,
		/// because it has no previous sibling and up stays disabled for it.
		/// </summary>
		protected override void UpButtonClick(object sender, EventArgs e) {
			TreeNode parentNode = listBox.SelectedNode.Parent;
			ListItem parentItem = (ListItem)parentNode.Tag;
			IList list = null;
			if(parentItem.Value is ADXExcelFunctionCategory)
				list = (parentItem.Value as ADXExcelFunctionCategory).FunctionDescriptors;
			else if (parentItem.Value is ADXExcelFunctionDescriptor) 
				list = (parentItem.Value as ADXExcelFunctionDescriptor).ParameterDescriptors;
			if(list != null && listBox.SelectedNode.PrevNode != null) {
				TreeNode prevNode = listBox.SelectedNode.PrevNode;
				ListItem prevItem = (ListItem)prevNode.Tag;
				// The target index is the previous item's position, read before the removal. For
				// list [A,B,C] with C selected, index is 1. Removing C gives [A,B], and inserting
				// C at 1 gives [A,C,B].
				int index = list.IndexOf(prevItem.Value);
				if(index > -1) {
					object val = null;
					dirty = true;
					bool expanded = listBox.SelectedNode.IsExpanded;
					// A clone is inserted in place of the original node so that its tag and child
					// nodes go with it. The expanded state is saved first and restored afterward
					// with ExpandAll.
					TreeNode currentNode = listBox.SelectedNode.Clone() as TreeNode;
					ListItem currentItem = (ListItem)currentNode.Tag;
					val = currentItem.Value;
					listBox.SelectedNode.Remove();
					listBox.SelectedNode = null;
					list.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, 
						list, new object[]{val});
					parentNode.Nodes.Insert(prevNode.Index, currentNode);
					list.Insert(index, val);
					// Lists owned by the edited instance are changed in place. A list owned by a
					// nested descriptor is instead set through its property descriptor as a copy,
					// and the old list is cleared and disposed.
					if(!Context.Instance.Equals(parentItem.Value)) {
						if(parentItem.Value is ADXExcelFunctionCategory) {
							TypeDescriptor.GetProperties(parentItem.Value)["FunctionDescriptors"].SetValue(
								parentItem.Value, 
								(list as ADXExcelFunctionDescriptors).Copy()
								);
							list.Clear();
							(list as ADXExcelFunctionDescriptors).Dispose();
						} else if(parentItem.Value is ADXExcelFunctionDescriptor) {
							TypeDescriptor.GetProperties(parentItem.Value)["ParameterDescriptors"].SetValue(
								parentItem.Value, 
								(list as ADXExcelParameterDescriptors).Copy()
							);
							list.Clear();
							(list as ADXExcelParameterDescriptors).Dispose();
						}
					}
					listBox.SelectedNode = currentNode;
					if(expanded)
						listBox.SelectedNode.ExpandAll();
				}
			}
			base.UpButtonClick (sender, e);
		}

		/// <summary>
		/// Moves the selected item down by moving its next sibling in front of it. For list [A,B,C]
		/// with A selected, index is 0. Removing B gives [A,C], and inserting B at 0 gives [B,A,C].
		/// </summary>
		protected override void DownButtonClick(object sender, EventArgs e) {
			TreeNode parentNode = listBox.SelectedNode.Parent;
			ListItem parentItem = (ListItem)parentNode.Tag;
			IList list = null;
			if(parentItem.Value is ADXExcelFunctionCategory)
				list = (parentItem.Value as ADXExcelFunctionCategory).FunctionDescriptors;
			else if (parentItem.Value is ADXExcelFunctionDescriptor) 
				list = (parentItem.Value as ADXExcelFunctionDescriptor).ParameterDescriptors;
			if(list != null && listBox.SelectedNode.NextNode != null) {
				TreeNode currentNode = listBox.SelectedNode;
				ListItem currentItem = (ListItem)currentNode.Tag;
				int index = list.IndexOf(currentItem.Value);
				if(index > -1) {
					object val = null;
					dirty = true;
					bool expanded = listBox.SelectedNode.NextNode.IsExpanded;
					TreeNode nextNode = listBox.SelectedNode.NextNode.Clone() as TreeNode;
					ListItem nextItem = (ListItem)nextNode.Tag;
					val = nextItem.Value;
					listBox.SelectedNode.NextNode.Remove();
					listBox.SelectedNode = null;
					list.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, 
						list, new object[]{val});
					// After the next node is removed, currentNode.Index is unchanged, so inserting
					// there puts the moved sibling directly before the selected node.
					parentNode.Nodes.Insert(currentNode.Index, nextNode);
					list.Insert(index, val);
					if(!Context.Instance.Equals(parentItem.Value)) {
						if(parentItem.Value is ADXExcelFunctionCategory) {
							TypeDescriptor.GetProperties(parentItem.Value)["FunctionDescriptors"].SetValue(
								parentItem.Value, 
								(list as ADXExcelFunctionDescriptors).Copy()
								);
							list.Clear();
							(list as ADXExcelFunctionDescriptors).Dispose();
						} else if(parentItem.Value is ADXExcelFunctionDescriptor) {
							TypeDescriptor.GetProperties(parentItem.Value)["ParameterDescriptors"].SetValue(
								parentItem.Value, 
								(list as ADXExcelParameterDescriptors).Copy()
								);
							list.Clear();
							(list as ADXExcelParameterDescriptors).Dispose();
						}
					}
					listBox.SelectedNode = currentNode;
					if(expanded)
						nextNode.ExpandAll();
				}
			}
			base.DownButtonClick (sender, e);
		}

		/// <summary>
		/// Sets dirty the first time any component listed in originalItems changes. A name change
		/// refreshes the selected node's text from the selected node's own value, falling back to
		/// the site name when the name is empty.
		/// </summary>
		protected override void ComponentChanged(ComponentChangedEventArgs e) {
			if(!dirty)
				foreach(object obj in originalItems)
					if(obj == e.Component) {
						dirty = true;
						break;
					}
			if(e.Component is ADXExcelFunctionDescriptor && 
				Globals.CompareADXStrings(e.Member.Name, "FunctionName") && listBox.SelectedNode != null) {
				ADXExcelFunctionDescriptor function = ((ListItem)listBox.SelectedNode.Tag).Value as ADXExcelFunctionDescriptor;
				if(function.FunctionName != string.Empty)
					listBox.SelectedNode.Text = function.FunctionName;
				else
					listBox.SelectedNode.Text = function.Site.Name;
			}
			if(e.Component is ADXExcelParameterDescriptor && 
				Globals.CompareADXStrings(e.Member.Name, "ParameterName") && listBox.SelectedNode != null) {
				ADXExcelParameterDescriptor parameter = ((ListItem)listBox.SelectedNode.Tag).Value as ADXExcelParameterDescriptor;
				if(parameter.ParameterName != string.Empty)
					listBox.SelectedNode.Text = parameter.ParameterName;
				else
					listBox.SelectedNode.Text = parameter.Site.Name;
			}
		}

		/// <summary>
		/// Only the remove tag and Type tags are handled here. The move buttons on the toolbar are
		/// hidden, and moving goes through the base buttons and the context menu.
		/// </summary>
		private void controlToolStrip_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e) {
            if (e.ClickedItem.Tag is string) {
                if (Globals.CompareADXStrings((string)e.ClickedItem.Tag, "remove")) {
                    RemoveButtonClick(e.ClickedItem, EventArgs.Empty);
                    return;
                }
            }
            else if (e.ClickedItem.Tag is Type)
                CreateAndAddInstance(e.ClickedItem.Tag as Type);
		}

		/// <summary>
		/// Builds and appends a node for a newly created function or parameter, using the same
		/// name-or-site-name text rule as the rebuild. Other component types get no text.
		/// </summary>
		private TreeNode AddInstance(TreeNodeCollection nodes, Component control) {
			ListItem item = new ListItem(control);
			TreeNode node = new TreeNode();

			node.Tag = item;
			node.ImageIndex = SetImage(control);
			node.SelectedImageIndex = node.ImageIndex;

            if (control is ADXExcelFunctionDescriptor)
			{
				string strFName = (control as ADXExcelFunctionDescriptor).FunctionName;
				if(strFName != string.Empty)
					node.Text = strFName;
				else
					node.Text = control.Site.Name;
			}
            else if (control is ADXExcelParameterDescriptor)
			{
				string strPName = (control as ADXExcelParameterDescriptor).ParameterName;
				if(strPName != string.Empty)
					node.Text = strPName;
				else
					node.Text = control.Site.Name;
			}
			nodes.Add(node);
			return node;
		}

		/// <summary>
		/// Adds a new instance under the selected node. A category takes it into
		/// FunctionDescriptors and a function into ParameterDescriptors. Any exception goes to
		/// DisplayError.
		/// </summary>
		private void CreateAndAddInstance(Type type) {
			Component newControl = null;
			IList list = null;
			object parentValue = null, currentValue = null;
			TreeNode parentNode = null, node = null;

			try {
				if(listBox.SelectedNode != null) {
					parentNode = listBox.SelectedNode.Parent;
					if(parentNode != null)
						parentValue = ((ListItem)parentNode.Tag).Value;
					currentValue = ((ListItem)listBox.SelectedNode.Tag).Value;
				}
				if(currentValue != null) {
					newControl = CreateInstance(type) as Component;
					if(newControl != null) {
						dirty = true;
						if(createdItems == null)
							createdItems = new ArrayList();
						string property = string.Empty;
						if(currentValue is ADXExcelFunctionCategory) {
							property = "FunctionDescriptors";
							list = (currentValue as ADXExcelFunctionCategory).FunctionDescriptors;
						} else if(currentValue is ADXExcelFunctionDescriptor) {
							property = "ParameterDescriptors";
							list = (currentValue as ADXExcelFunctionDescriptor).ParameterDescriptors;
						}
						if(list != null) {
							// Add and Copy are invoked by reflection on the runtime list type,
							// with Copy looked up as a non-public instance method.
							list.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, 
								list, new object[]{newControl});
							// A non-null parentValue means the selected node is a function, not
							// the root. Its parameter list is then replaced with a copy through
							// the property descriptor, and the old list is cleared and disposed.
							if(parentValue != null) {
								TypeDescriptor.GetProperties(currentValue)[property].SetValue(currentValue, 
									list.GetType().InvokeMember("Copy", BindingFlags.NonPublic | BindingFlags.Instance |
									BindingFlags.InvokeMethod, null, list, null)
									);
								list.Clear();
								list.GetType().InvokeMember("Dispose", BindingFlags.InvokeMethod, null, 
									list, null);
							}
							try {
								listBox.BeginUpdate();
								node = AddInstance(listBox.SelectedNode.Nodes, newControl);
								// Only instances added directly to the edited instance are tracked
								// in createdItems. RemoveButtonClick treats those as created in
								// this session and destroys them without the CanRemoveInstance
								// check.
								if(Context.Instance.Equals(currentValue))
									createdItems.Add(newControl);
							} finally {
								listBox.EndUpdate();
							}
						}
						node.Parent.Expand();
						listBox.SelectedNode = node.Parent;
						listBox.Invalidate();
						// Items is rebuilt from the root's function nodes, as it is after a
						// removal, so that it matches the tree.
						object[] newItems = new object[listBox.Nodes[0].Nodes.Count];
						for(int i = 0; i < newItems.Length; i++)
							newItems[i] = ((ListItem)listBox.Nodes[0].Nodes[i].Tag).Value;
						Items = newItems;
						UpdateEnabled();
					}
				}
			} catch(Exception ex) {
				DisplayError(ex);
			}
		}

		protected override ImageList GetImages() {
			return imageList1;
		}

		/// <summary>
		/// Allows a move only for these pairs: a function onto a category, a function onto a
		/// function, a parameter onto a function, and a parameter onto a parameter. A category is
		/// never draggable. In every other case the effect is left as it is.
		/// </summary>
		protected override void DragOverCondition(TreeNode dropNode, DragEventArgs e) {
            object draggedObj = ((ListItem)dragNode.Tag).Value;
            if (!(draggedObj is ADXExcelFunctionCategory)) {
                object droppedObj = ((ListItem)dropNode.Tag).Value;
                if (droppedObj is ADXExcelFunctionCategory) {
                    if (draggedObj is ADXExcelFunctionDescriptor)
                        e.Effect = DragDropEffects.Move;
                }
                else if (droppedObj is ADXExcelFunctionDescriptor) {
                    if (draggedObj is ADXExcelFunctionDescriptor || draggedObj is ADXExcelParameterDescriptor)
                        e.Effect = DragDropEffects.Move;
                }
                else if (droppedObj is ADXExcelParameterDescriptor)
                    if (draggedObj is ADXExcelParameterDescriptor)
                        e.Effect = DragDropEffects.Move;
            }
		}

		/// <summary>
		/// The dragged item is first taken out of its old parent's node and list, then placed by
		/// the kind of the drop target. On a category or function, a matching child is appended. On
		/// a sibling of the same kind, it is inserted before that sibling.
		/// </summary>
		protected override void DragDropCondition(TreeNode dropNode, DragEventArgs e) {
			dirty = true;
			object draggedObj = ((ListItem)dragNode.Tag).Value;
			TreeNode prevParentNode = dragNode.Parent;
            IList prevParentList = null;
			if (draggedObj is ADXExcelFunctionDescriptor)
                prevParentList = ((((ListItem)prevParentNode.Tag).Value as ADXExcelFunctionCategory).FunctionDescriptors) as IList;
            else if (draggedObj is ADXExcelParameterDescriptor)
                prevParentList = ((((ListItem)prevParentNode.Tag).Value as ADXExcelFunctionDescriptor).ParameterDescriptors) as IList;
			prevParentNode.Nodes.Remove(dragNode);
			prevParentList.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, 
				prevParentList, new object[]{draggedObj});
			object droppedObj = ((ListItem)dropNode.Tag).Value;
			if(droppedObj is ADXExcelFunctionCategory) {
				ADXExcelFunctionDescriptors newParentList = (droppedObj as ADXExcelFunctionCategory).FunctionDescriptors;
				dropNode.Nodes.Add(dragNode);
				newParentList.Add(draggedObj as ADXExcelFunctionDescriptor);
			}else if(droppedObj is ADXExcelFunctionDescriptor) {
                if (draggedObj is ADXExcelFunctionDescriptor) {
                    TreeNode prevNode = dropNode.Parent; ADXExcelFunctionCategory c = (((ListItem)prevNode.Tag).Value as ADXExcelFunctionCategory);
                    ADXExcelFunctionDescriptors newParentList = c.FunctionDescriptors;
                    ADXExcelFunctionDescriptor dropped = droppedObj as ADXExcelFunctionDescriptor;
					// The sibling's index is read after the dragged item has been removed. For
					// [A,B,C] with C dropped on A, removal gives [A,B], A is at 0, and the result
					// is [C,A,B].
					int newIndex = newParentList.IndexOf( dropped );
					if(newIndex > -1) {
						prevNode.Nodes.Insert(dropNode.Index, dragNode);
						((IList)newParentList).Insert(newIndex, draggedObj);
					}
				} else if (draggedObj is ADXExcelParameterDescriptor) {
					ADXExcelParameterDescriptors newParentList = (droppedObj as ADXExcelFunctionDescriptor).ParameterDescriptors;
					dropNode.Nodes.Add(dragNode);
					newParentList.Add(draggedObj as ADXExcelParameterDescriptor);
					// The parameter list that receives the item is replaced through its property
					// descriptor with a copy, then cleared and disposed, the same way as in the
					// other nested-list edits.
					TypeDescriptor.GetProperties(droppedObj)["ParameterDescriptors"].SetValue(droppedObj, 
						newParentList.Copy()
						);
					((IList)newParentList).Clear();
					newParentList.Dispose();
				}
			} else {
				TreeNode prevNode = dropNode.Parent;
				ADXExcelFunctionDescriptor c = ((ListItem)prevNode.Tag).Value as ADXExcelFunctionDescriptor;
				ADXExcelParameterDescriptors newParentList = c.ParameterDescriptors;
                ADXExcelParameterDescriptor dropped = droppedObj as ADXExcelParameterDescriptor; 
				int newIndex = newParentList.IndexOf( dropped );
				if(newIndex > -1) {
					prevNode.Nodes.Insert(dropNode.Index, dragNode);
					((IList)newParentList).Insert(newIndex, draggedObj);
                    System.ComponentModel.TypeDescriptor.GetProperties(c)["ParameterDescriptors"].SetValue(c, 
						newParentList.Copy()
						);
					((IList)newParentList).Clear();
					newParentList.Dispose();
				}
			}
		}
	}
}
