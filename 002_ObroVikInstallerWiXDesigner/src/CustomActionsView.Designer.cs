namespace ObroVik.Installer.WiXDesigner {
    partial class CustomActionsView {
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomActionsView));
            this.panelRoot = new System.Windows.Forms.Panel();
            this.treeCustomActionsEditor = new ObroVik.Installer.WiXDesigner.TreeViewEditor();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.propertiesWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addCustomActionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelRoot.SuspendLayout();
            this.contextMenuItem.SuspendLayout();
            this.contextMenuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelRoot
            // 
            this.panelRoot.Controls.Add(this.treeCustomActionsEditor);
            this.panelRoot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRoot.Location = new System.Drawing.Point(1, 1);
            this.panelRoot.Name = "panelRoot";
            this.panelRoot.Size = new System.Drawing.Size(297, 297);
            this.panelRoot.TabIndex = 5;
            // 
            // treeCustomActionsEditor
            // 
            this.treeCustomActionsEditor.AllowDrop = true;
            this.treeCustomActionsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeCustomActionsEditor.HideSelection = false;
            this.treeCustomActionsEditor.HotTracking = true;
            this.treeCustomActionsEditor.ImageIndex = 0;
            this.treeCustomActionsEditor.ImageList = this.imageList;
            this.treeCustomActionsEditor.LabelEdit = true;
            this.treeCustomActionsEditor.Location = new System.Drawing.Point(0, 0);
            this.treeCustomActionsEditor.Margin = new System.Windows.Forms.Padding(4);
            this.treeCustomActionsEditor.Name = "treeCustomActionsEditor";
            this.treeCustomActionsEditor.SelectedImageIndex = 0;
            this.treeCustomActionsEditor.ShowLines = false;
            this.treeCustomActionsEditor.ShowRootLines = false;
            this.treeCustomActionsEditor.Size = new System.Drawing.Size(297, 297);
            this.treeCustomActionsEditor.StatusString = null;
            this.treeCustomActionsEditor.TabIndex = 3;
            this.treeCustomActionsEditor.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeCustomActionsEditor_ItemDrag);
            this.treeCustomActionsEditor.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeCustomActionsEditor_DragDrop);
            this.treeCustomActionsEditor.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeCustomActionsEditor_DragEnter);
            this.treeCustomActionsEditor.DragOver += new System.Windows.Forms.DragEventHandler(this.treeCustomActionsEditor_DragOver);
            this.treeCustomActionsEditor.DragLeave += new System.EventHandler(this.treeCustomActionsEditor_DragLeave);
            this.treeCustomActionsEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeCustomActionsEditor_KeyDown);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.White;
            this.imageList.Images.SetKeyName(0, "custom-action-root.gif");
            this.imageList.Images.SetKeyName(1, "custom-action-section.gif");
            this.imageList.Images.SetKeyName(2, "custom-action-item.gif");
            this.imageList.Images.SetKeyName(3, "move-up.gif");
            this.imageList.Images.SetKeyName(4, "move-down.gif");
            this.imageList.Images.SetKeyName(5, "delete.gif");
            this.imageList.Images.SetKeyName(6, "properties.gif");
            this.imageList.Images.SetKeyName(7, "custom-action-root-13.png");
            this.imageList.Images.SetKeyName(8, "custom-action-section-12.png");
            this.imageList.Images.SetKeyName(9, "custom-action-item-13.png");
            this.imageList.Images.SetKeyName(10, "move-up-13.png");
            this.imageList.Images.SetKeyName(11, "move-down-13.png");
            this.imageList.Images.SetKeyName(12, "delete.gif");
            this.imageList.Images.SetKeyName(13, "properties-13.png");
            // 
            // contextMenuItem
            // 
            this.contextMenuItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveUpToolStripMenuItem,
            this.moveDownToolStripMenuItem,
            this.toolStripSeparator1,
            this.renameToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.propertiesWindowToolStripMenuItem});
            this.contextMenuItem.Name = "contextMenuItems";
            this.contextMenuItem.Size = new System.Drawing.Size(194, 120);
            this.contextMenuItem.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuItem_Opening);
            // 
            // moveUpToolStripMenuItem
            // 
            this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.moveUpToolStripMenuItem.Text = "Move &Up";
            this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.moveDownToolStripMenuItem.Text = "Move D&own";
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(190, 6);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.renameToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.renameToolStripMenuItem.Text = "Rena&me";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.deleteToolStripMenuItem.Text = "&Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // propertiesWindowToolStripMenuItem
            // 
            this.propertiesWindowToolStripMenuItem.Name = "propertiesWindowToolStripMenuItem";
            this.propertiesWindowToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.propertiesWindowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.propertiesWindowToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.propertiesWindowToolStripMenuItem.Text = "Properties &Window";
            this.propertiesWindowToolStripMenuItem.Click += new System.EventHandler(this.propertiesWindowToolStripMenuItem_Click);
            // 
            // contextMenuMain
            // 
            this.contextMenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addCustomActionToolStripMenuItem});
            this.contextMenuMain.Name = "contextMenuMain";
            this.contextMenuMain.Size = new System.Drawing.Size(189, 26);
            // 
            // addCustomActionToolStripMenuItem
            // 
            this.addCustomActionToolStripMenuItem.Name = "addCustomActionToolStripMenuItem";
            this.addCustomActionToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.addCustomActionToolStripMenuItem.Text = "&Add Custom Action...";
            this.addCustomActionToolStripMenuItem.Click += new System.EventHandler(this.addCustomActionToolStripMenuItem_Click);
            // 
            // CustomActionsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panelRoot);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "CustomActionsView";
            this.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.Size = new System.Drawing.Size(298, 298);
            this.panelRoot.ResumeLayout(false);
            this.contextMenuItem.ResumeLayout(false);
            this.contextMenuMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelRoot;
        private TreeViewEditor treeCustomActionsEditor;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ContextMenuStrip contextMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem propertiesWindowToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuMain;
        private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addCustomActionToolStripMenuItem;
        private System.Windows.Forms.TreeNode _treeNodeRoot;
        private System.Windows.Forms.TreeNode _treeNodeInstall;
        private System.Windows.Forms.TreeNode _treeNodeCommit;
        private System.Windows.Forms.TreeNode _treeNodeRollback;
        private System.Windows.Forms.TreeNode _treeNodeUninstall;
        private System.Drawing.Graphics _treeGraphics;
        private System.Windows.Forms.TreeNode _prevDestinationNode;
        private int _imageIndexOffset;
    }
}
