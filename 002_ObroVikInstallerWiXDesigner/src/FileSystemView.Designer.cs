namespace ObroVik.Installer.WiXDesigner
{
	partial class FileSystemView
	{
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileSystemView));
			this.treeFileSystemEditor = new ObroVik.Installer.WiXDesigner.TreeViewEditor();
			this.contextMenuRoot = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addSpecialFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.commonFilesFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.commonFiles64bitFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.commonApplicationDataFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fontsFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.programFilesFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.programFiles64bitFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.systemFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.system64bitFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersApplicationDataFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersDesktopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersFavoritesFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersPersonalDataFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersProgramsMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersSendToMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersStartMenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersStartupFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.usersTemplateFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tempFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.windowsFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.globalAssemblyCacheFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.customFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.webCustomFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moduleRetargetableFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.addMergeModuleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panelRoot = new System.Windows.Forms.SplitContainer();
			this.listFileSystemEditor = new ObroVik.Installer.WiXDesigner.ListViewEditor();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.contextMenuItemsRoot = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemProjectOutput = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemFile = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemAssembly = new System.Windows.Forms.ToolStripMenuItem();
			this.createNewShortcutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.showComponentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelTrial = new System.Windows.Forms.Panel();
			this.labelTrial9 = new System.Windows.Forms.Label();
			this.labelTrial8 = new System.Windows.Forms.Label();
			this.labelTrial7 = new System.Windows.Forms.Label();
			this.labelTrial6 = new System.Windows.Forms.Label();
			this.labelTrial5 = new System.Windows.Forms.Label();
			this.labelTrial4 = new System.Windows.Forms.Label();
			this.labelTrial3 = new System.Windows.Forms.Label();
			this.labelTrial2 = new System.Windows.Forms.Label();
			this.labelTrial1 = new System.Windows.Forms.Label();
			this.labelTrialLeft = new System.Windows.Forms.Label();
			this.contextMenuFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.folderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.projectOutputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.assemblyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.createShortcutToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.convertToWebStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.propertiesWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.contextMenuItems = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuItemsCreateShortcut = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.contextMenuItemsRename = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuItemsDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuItemsProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuRoot.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelRoot)).BeginInit();
			this.panelRoot.Panel1.SuspendLayout();
			this.panelRoot.Panel2.SuspendLayout();
			this.panelRoot.SuspendLayout();
			this.contextMenuItemsRoot.SuspendLayout();
			this.panelTrial.SuspendLayout();
			this.contextMenuFolder.SuspendLayout();
			this.contextMenuItems.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeFileSystemEditor
			// 
			this.treeFileSystemEditor.AllowDrop = true;
			this.treeFileSystemEditor.ContextMenuStrip = this.contextMenuRoot;
			this.treeFileSystemEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeFileSystemEditor.HideSelection = false;
			this.treeFileSystemEditor.HotTracking = true;
			this.treeFileSystemEditor.ImageIndex = 0;
			this.treeFileSystemEditor.ImageList = this.imageList;
			this.treeFileSystemEditor.LabelEdit = true;
			this.treeFileSystemEditor.Location = new System.Drawing.Point(0, 0);
			this.treeFileSystemEditor.Margin = new System.Windows.Forms.Padding(4);
			this.treeFileSystemEditor.Name = "treeFileSystemEditor";
			this.treeFileSystemEditor.SelectedImageIndex = 0;
			this.treeFileSystemEditor.ShowLines = false;
			this.treeFileSystemEditor.ShowRootLines = false;
			this.treeFileSystemEditor.Size = new System.Drawing.Size(250, 299);
			this.treeFileSystemEditor.StatusString = null;
			this.treeFileSystemEditor.TabIndex = 2;
			this.treeFileSystemEditor.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeFileSystemEditor_ItemDrag);
			this.treeFileSystemEditor.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeFileSystemEditor_AfterSelect);
			this.treeFileSystemEditor.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeFileSystemEditor_DragDrop);
			this.treeFileSystemEditor.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeFileSystemEditor_DragEnter);
			this.treeFileSystemEditor.DragOver += new System.Windows.Forms.DragEventHandler(this.treeFileSystemEditor_DragOver);
			this.treeFileSystemEditor.DragLeave += new System.EventHandler(this.treeFileSystemEditor_DragLeave);
			this.treeFileSystemEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeFileSystemEditor_KeyDown);
			this.treeFileSystemEditor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeFileSystemEditor_MouseDown);
			// 
			// contextMenuRoot
			// 
			this.contextMenuRoot.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSpecialFolderToolStripMenuItem,
            this.toolStripSeparator6,
            this.addMergeModuleToolStripMenuItem});
			this.contextMenuRoot.Name = "contextMenuRoot";
			this.contextMenuRoot.Size = new System.Drawing.Size(187, 54);
			this.contextMenuRoot.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuRoot_Opening);
			// 
			// addSpecialFolderToolStripMenuItem
			// 
			this.addSpecialFolderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.commonFilesFolderToolStripMenuItem,
            this.commonFiles64bitFolderToolStripMenuItem,
            this.commonApplicationDataFolderToolStripMenuItem,
            this.fontsFolderToolStripMenuItem,
            this.programFilesFolderToolStripMenuItem,
            this.programFiles64bitFolderToolStripMenuItem,
            this.systemFolderToolStripMenuItem,
            this.system64bitFolderToolStripMenuItem,
            this.usersApplicationDataFolderToolStripMenuItem,
            this.usersDesktopToolStripMenuItem,
            this.usersFavoritesFolderToolStripMenuItem,
            this.usersPersonalDataFolderToolStripMenuItem,
            this.usersProgramsMenuToolStripMenuItem,
            this.usersSendToMenuToolStripMenuItem,
            this.usersStartMenuToolStripMenuItem,
            this.usersStartupFolderToolStripMenuItem,
            this.usersTemplateFolderToolStripMenuItem,
            this.tempFolderToolStripMenuItem,
            this.windowsFolderToolStripMenuItem,
            this.globalAssemblyCacheFolderToolStripMenuItem,
            this.toolStripSeparator1,
            this.customFolderToolStripMenuItem,
            this.webCustomFolderToolStripMenuItem,
            this.moduleRetargetableFolderToolStripMenuItem});
			this.addSpecialFolderToolStripMenuItem.Name = "addSpecialFolderToolStripMenuItem";
			this.addSpecialFolderToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.addSpecialFolderToolStripMenuItem.Text = "&Add Special Folder";
			// 
			// commonFilesFolderToolStripMenuItem
			// 
			this.commonFilesFolderToolStripMenuItem.Name = "commonFilesFolderToolStripMenuItem";
			this.commonFilesFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.commonFilesFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.CommonFilesFolder;
			this.commonFilesFolderToolStripMenuItem.Text = "&Common Files Folder";
			this.commonFilesFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// commonFiles64bitFolderToolStripMenuItem
			// 
			this.commonFiles64bitFolderToolStripMenuItem.Name = "commonFiles64bitFolderToolStripMenuItem";
			this.commonFiles64bitFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.commonFiles64bitFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.CommonFiles64Folder;
			this.commonFiles64bitFolderToolStripMenuItem.Text = "Commo&n Files (64-bit) Folder";
			this.commonFiles64bitFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// commonApplicationDataFolderToolStripMenuItem
			// 
			this.commonApplicationDataFolderToolStripMenuItem.Name = "commonApplicationDataFolderToolStripMenuItem";
			this.commonApplicationDataFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.commonApplicationDataFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.CommonAppDataFolder;
			this.commonApplicationDataFolderToolStripMenuItem.Text = "Common Application Data Folder";
			this.commonApplicationDataFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// fontsFolderToolStripMenuItem
			// 
			this.fontsFolderToolStripMenuItem.Name = "fontsFolderToolStripMenuItem";
			this.fontsFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.fontsFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.FontsFolder;
			this.fontsFolderToolStripMenuItem.Text = "&Fonts Folder";
			this.fontsFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// programFilesFolderToolStripMenuItem
			// 
			this.programFilesFolderToolStripMenuItem.Name = "programFilesFolderToolStripMenuItem";
			this.programFilesFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.programFilesFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.ProgramFilesFolder;
			this.programFilesFolderToolStripMenuItem.Text = "&Program Files Folder";
			this.programFilesFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// programFiles64bitFolderToolStripMenuItem
			// 
			this.programFiles64bitFolderToolStripMenuItem.Name = "programFiles64bitFolderToolStripMenuItem";
			this.programFiles64bitFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.programFiles64bitFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.ProgramFiles64Folder;
			this.programFiles64bitFolderToolStripMenuItem.Text = "Program F&iles (64-bit) Folder";
			this.programFiles64bitFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// systemFolderToolStripMenuItem
			// 
			this.systemFolderToolStripMenuItem.Name = "systemFolderToolStripMenuItem";
			this.systemFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.systemFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.SystemFolder;
			this.systemFolderToolStripMenuItem.Text = "S&ystem Folder";
			this.systemFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// system64bitFolderToolStripMenuItem
			// 
			this.system64bitFolderToolStripMenuItem.Name = "system64bitFolderToolStripMenuItem";
			this.system64bitFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.system64bitFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.System64Folder;
			this.system64bitFolderToolStripMenuItem.Text = "Syste&m (64-bit) Folder";
			this.system64bitFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersApplicationDataFolderToolStripMenuItem
			// 
			this.usersApplicationDataFolderToolStripMenuItem.Name = "usersApplicationDataFolderToolStripMenuItem";
			this.usersApplicationDataFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersApplicationDataFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.AppDataFolder;
			this.usersApplicationDataFolderToolStripMenuItem.Text = "User\'s App&lication Data Folder";
			this.usersApplicationDataFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersDesktopToolStripMenuItem
			// 
			this.usersDesktopToolStripMenuItem.Name = "usersDesktopToolStripMenuItem";
			this.usersDesktopToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersDesktopToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.DesktopFolder;
			this.usersDesktopToolStripMenuItem.Text = "User\'s &Desktop";
			this.usersDesktopToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersFavoritesFolderToolStripMenuItem
			// 
			this.usersFavoritesFolderToolStripMenuItem.Name = "usersFavoritesFolderToolStripMenuItem";
			this.usersFavoritesFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersFavoritesFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.FavoritesFolder;
			this.usersFavoritesFolderToolStripMenuItem.Text = "User\'s Fa&vorites Folder";
			this.usersFavoritesFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersPersonalDataFolderToolStripMenuItem
			// 
			this.usersPersonalDataFolderToolStripMenuItem.Name = "usersPersonalDataFolderToolStripMenuItem";
			this.usersPersonalDataFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersPersonalDataFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.PersonalFolder;
			this.usersPersonalDataFolderToolStripMenuItem.Text = "User\'s Pe&rsonal Data Folder";
			this.usersPersonalDataFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersProgramsMenuToolStripMenuItem
			// 
			this.usersProgramsMenuToolStripMenuItem.Name = "usersProgramsMenuToolStripMenuItem";
			this.usersProgramsMenuToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersProgramsMenuToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.ProgramMenuFolder;
			this.usersProgramsMenuToolStripMenuItem.Text = "User\'s Pr&ograms Menu";
			this.usersProgramsMenuToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersSendToMenuToolStripMenuItem
			// 
			this.usersSendToMenuToolStripMenuItem.Name = "usersSendToMenuToolStripMenuItem";
			this.usersSendToMenuToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersSendToMenuToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.SendToFolder;
			this.usersSendToMenuToolStripMenuItem.Text = "User\'s S&end To Menu";
			this.usersSendToMenuToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersStartMenuToolStripMenuItem
			// 
			this.usersStartMenuToolStripMenuItem.Name = "usersStartMenuToolStripMenuItem";
			this.usersStartMenuToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersStartMenuToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.StartMenuFolder;
			this.usersStartMenuToolStripMenuItem.Text = "User\'s &Start Menu";
			this.usersStartMenuToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersStartupFolderToolStripMenuItem
			// 
			this.usersStartupFolderToolStripMenuItem.Name = "usersStartupFolderToolStripMenuItem";
			this.usersStartupFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersStartupFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.StartupFolder;
			this.usersStartupFolderToolStripMenuItem.Text = "User\'s St&artup Folder";
			this.usersStartupFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// usersTemplateFolderToolStripMenuItem
			// 
			this.usersTemplateFolderToolStripMenuItem.Name = "usersTemplateFolderToolStripMenuItem";
			this.usersTemplateFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.usersTemplateFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.TemplateFolder;
			this.usersTemplateFolderToolStripMenuItem.Text = "User\'s &Template Folder";
			this.usersTemplateFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// tempFolderToolStripMenuItem
			// 
			this.tempFolderToolStripMenuItem.Name = "tempFolderToolStripMenuItem";
			this.tempFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.tempFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.TempFolder;
			this.tempFolderToolStripMenuItem.Text = "Temp Folder";
			this.tempFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// windowsFolderToolStripMenuItem
			// 
			this.windowsFolderToolStripMenuItem.Name = "windowsFolderToolStripMenuItem";
			this.windowsFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.windowsFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.WindowsFolder;
			this.windowsFolderToolStripMenuItem.Text = "&Windows Folder";
			this.windowsFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// globalAssemblyCacheFolderToolStripMenuItem
			// 
			this.globalAssemblyCacheFolderToolStripMenuItem.Name = "globalAssemblyCacheFolderToolStripMenuItem";
			this.globalAssemblyCacheFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.globalAssemblyCacheFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.GAC;
			this.globalAssemblyCacheFolderToolStripMenuItem.Text = "&Global Assembly Cache Folder";
			this.globalAssemblyCacheFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(249, 6);
			// 
			// customFolderToolStripMenuItem
			// 
			this.customFolderToolStripMenuItem.Name = "customFolderToolStripMenuItem";
			this.customFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.customFolderToolStripMenuItem.Text = "C&ustom Folder";
			this.customFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// webCustomFolderToolStripMenuItem
			// 
			this.webCustomFolderToolStripMenuItem.Name = "webCustomFolderToolStripMenuItem";
			this.webCustomFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.webCustomFolderToolStripMenuItem.Text = "We&b Custom Folder";
			this.webCustomFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// moduleRetargetableFolderToolStripMenuItem
			// 
			this.moduleRetargetableFolderToolStripMenuItem.Name = "moduleRetargetableFolderToolStripMenuItem";
			this.moduleRetargetableFolderToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.moduleRetargetableFolderToolStripMenuItem.Tag = ObroVik.Installer.WiXDesigner.SpecialFolderType.MergeRedirectFolder;
			this.moduleRetargetableFolderToolStripMenuItem.Text = "Mod&ule Retargetable Folder";
			this.moduleRetargetableFolderToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(183, 6);
			// 
			// addMergeModuleToolStripMenuItem
			// 
			this.addMergeModuleToolStripMenuItem.Name = "addMergeModuleToolStripMenuItem";
			this.addMergeModuleToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.addMergeModuleToolStripMenuItem.Text = "Add &Merge Module...";
			this.addMergeModuleToolStripMenuItem.Click += new System.EventHandler(this.CommonRootMenuItemClick);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.White;
			this.imageList.Images.SetKeyName(0, "file-root.gif");
			this.imageList.Images.SetKeyName(1, "file-spec-folder.gif");
			this.imageList.Images.SetKeyName(2, "file-spec-folder1.gif");
			this.imageList.Images.SetKeyName(3, "file-folder.gif");
			this.imageList.Images.SetKeyName(4, "file-folder1.gif");
			this.imageList.Images.SetKeyName(5, "delete.gif");
			this.imageList.Images.SetKeyName(6, "properties.gif");
			this.imageList.Images.SetKeyName(7, "file-project-output.gif");
			this.imageList.Images.SetKeyName(8, "file-file.gif");
			this.imageList.Images.SetKeyName(9, "file-assembly.gif");
			this.imageList.Images.SetKeyName(10, "file-shortcut.gif");
			this.imageList.Images.SetKeyName(11, "trial-blocked.png");
			this.imageList.Images.SetKeyName(12, "merge-module-color.png");
			this.imageList.Images.SetKeyName(13, "merge-module-ref-color.png");
			this.imageList.Images.SetKeyName(14, "file-root-13.png");
			this.imageList.Images.SetKeyName(15, "file-spec-folder-12.png");
			this.imageList.Images.SetKeyName(16, "file-spec-folder1-12.png");
			this.imageList.Images.SetKeyName(17, "file-folder-12.png");
			this.imageList.Images.SetKeyName(18, "file-folder1-12.png");
			this.imageList.Images.SetKeyName(19, "delete.gif");
			this.imageList.Images.SetKeyName(20, "properties-13.png");
			this.imageList.Images.SetKeyName(21, "file-project-output-13.png");
			this.imageList.Images.SetKeyName(22, "file-file-13.png");
			this.imageList.Images.SetKeyName(23, "file-assembly-13.png");
			this.imageList.Images.SetKeyName(24, "file-shortcut-13.png");
			this.imageList.Images.SetKeyName(25, "trial-blocked-12.png");
			this.imageList.Images.SetKeyName(26, "merge-module.png");
			this.imageList.Images.SetKeyName(27, "merge-module-ref.png");
			// 
			// panelRoot
			// 
			this.panelRoot.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRoot.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.panelRoot.Location = new System.Drawing.Point(1, 1);
			this.panelRoot.Name = "panelRoot";
			// 
			// panelRoot.Panel1
			// 
			this.panelRoot.Panel1.Controls.Add(this.treeFileSystemEditor);
			this.panelRoot.Panel1MinSize = 50;
			// 
			// panelRoot.Panel2
			// 
			this.panelRoot.Panel2.Controls.Add(this.listFileSystemEditor);
			this.panelRoot.Panel2.Controls.Add(this.panelTrial);
			this.panelRoot.Panel2MinSize = 50;
			this.panelRoot.Size = new System.Drawing.Size(399, 299);
			this.panelRoot.SplitterDistance = 250;
			this.panelRoot.TabIndex = 3;
			this.panelRoot.TabStop = false;
			// 
			// listFileSystemEditor
			// 
			this.listFileSystemEditor.AllowDrop = true;
			this.listFileSystemEditor.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderType});
			this.listFileSystemEditor.ContextMenuStrip = this.contextMenuItemsRoot;
			this.listFileSystemEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listFileSystemEditor.LabelEdit = true;
			this.listFileSystemEditor.Location = new System.Drawing.Point(0, 0);
			this.listFileSystemEditor.Name = "listFileSystemEditor";
			this.listFileSystemEditor.Size = new System.Drawing.Size(145, 299);
			this.listFileSystemEditor.SmallImageList = this.imageList;
			this.listFileSystemEditor.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listFileSystemEditor.StatusString = "";
			this.listFileSystemEditor.TabIndex = 0;
			this.listFileSystemEditor.UseCompatibleStateImageBehavior = false;
			this.listFileSystemEditor.View = System.Windows.Forms.View.Details;
			this.listFileSystemEditor.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listFileSystemEditor_ColumnClick);
			this.listFileSystemEditor.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listFileSystemEditor_ItemDrag);
			this.listFileSystemEditor.DragDrop += new System.Windows.Forms.DragEventHandler(this.listFileSystemEditor_DragDrop);
			this.listFileSystemEditor.DragEnter += new System.Windows.Forms.DragEventHandler(this.listFileSystemEditor_DragEnter);
			this.listFileSystemEditor.DragOver += new System.Windows.Forms.DragEventHandler(this.listFileSystemEditor_DragOver);
			this.listFileSystemEditor.DragLeave += new System.EventHandler(this.listFileSystemEditor_DragLeave);
			this.listFileSystemEditor.DoubleClick += new System.EventHandler(this.listFileSystemEditor_DoubleClick);
			this.listFileSystemEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listFileSystemEditor_KeyDown);
			this.listFileSystemEditor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listFileSystemEditor_MouseDown);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Name";
			this.columnHeaderName.Width = 180;
			// 
			// columnHeaderType
			// 
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 80;
			// 
			// contextMenuItemsRoot
			// 
			this.contextMenuItemsRoot.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addFolderToolStripMenuItem,
            this.createNewShortcutToolStripMenuItem,
            this.toolStripSeparator3,
            this.showComponentsToolStripMenuItem});
			this.contextMenuItemsRoot.Name = "contextMenuItemsRoot";
			this.contextMenuItemsRoot.Size = new System.Drawing.Size(184, 76);
			this.contextMenuItemsRoot.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuItemsRoot_Opening);
			// 
			// addFolderToolStripMenuItem
			// 
			this.addFolderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemFolder,
            this.toolStripMenuItemProjectOutput,
            this.toolStripMenuItemFile,
            this.toolStripMenuItemAssembly});
			this.addFolderToolStripMenuItem.Name = "addFolderToolStripMenuItem";
			this.addFolderToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
			this.addFolderToolStripMenuItem.Text = "&Add";
			// 
			// toolStripMenuItemFolder
			// 
			this.toolStripMenuItemFolder.Name = "toolStripMenuItemFolder";
			this.toolStripMenuItemFolder.Size = new System.Drawing.Size(161, 22);
			this.toolStripMenuItemFolder.Tag = 10;
			this.toolStripMenuItemFolder.Text = "&Folder";
			this.toolStripMenuItemFolder.Click += new System.EventHandler(this.CommonItemsRootMenuItemClick);
			// 
			// toolStripMenuItemProjectOutput
			// 
			this.toolStripMenuItemProjectOutput.Name = "toolStripMenuItemProjectOutput";
			this.toolStripMenuItemProjectOutput.Size = new System.Drawing.Size(161, 22);
			this.toolStripMenuItemProjectOutput.Tag = 20;
			this.toolStripMenuItemProjectOutput.Text = "&Project Output...";
			this.toolStripMenuItemProjectOutput.Click += new System.EventHandler(this.CommonItemsRootMenuItemClick);
			// 
			// toolStripMenuItemFile
			// 
			this.toolStripMenuItemFile.Name = "toolStripMenuItemFile";
			this.toolStripMenuItemFile.Size = new System.Drawing.Size(161, 22);
			this.toolStripMenuItemFile.Tag = 30;
			this.toolStripMenuItemFile.Text = "&File...";
			this.toolStripMenuItemFile.Click += new System.EventHandler(this.CommonItemsRootMenuItemClick);
			// 
			// toolStripMenuItemAssembly
			// 
			this.toolStripMenuItemAssembly.Name = "toolStripMenuItemAssembly";
			this.toolStripMenuItemAssembly.Size = new System.Drawing.Size(161, 22);
			this.toolStripMenuItemAssembly.Tag = 40;
			this.toolStripMenuItemAssembly.Text = "&Assembly...";
			this.toolStripMenuItemAssembly.Click += new System.EventHandler(this.CommonItemsRootMenuItemClick);
			// 
			// createNewShortcutToolStripMenuItem
			// 
			this.createNewShortcutToolStripMenuItem.Name = "createNewShortcutToolStripMenuItem";
			this.createNewShortcutToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
			this.createNewShortcutToolStripMenuItem.Tag = 50;
			this.createNewShortcutToolStripMenuItem.Text = "&Create New Shortcut";
			this.createNewShortcutToolStripMenuItem.Click += new System.EventHandler(this.CommonItemsRootMenuItemClick);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(180, 6);
			// 
			// showComponentsToolStripMenuItem
			// 
			this.showComponentsToolStripMenuItem.Name = "showComponentsToolStripMenuItem";
			this.showComponentsToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
			this.showComponentsToolStripMenuItem.Tag = 60;
			this.showComponentsToolStripMenuItem.Text = "&Show Components";
			this.showComponentsToolStripMenuItem.Click += new System.EventHandler(this.CommonItemsRootMenuItemClick);
			// 
			// panelTrial
			// 
			this.panelTrial.BackColor = System.Drawing.SystemColors.Window;
			this.panelTrial.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelTrial.Controls.Add(this.labelTrial9);
			this.panelTrial.Controls.Add(this.labelTrial8);
			this.panelTrial.Controls.Add(this.labelTrial7);
			this.panelTrial.Controls.Add(this.labelTrial6);
			this.panelTrial.Controls.Add(this.labelTrial5);
			this.panelTrial.Controls.Add(this.labelTrial4);
			this.panelTrial.Controls.Add(this.labelTrial3);
			this.panelTrial.Controls.Add(this.labelTrial2);
			this.panelTrial.Controls.Add(this.labelTrial1);
			this.panelTrial.Controls.Add(this.labelTrialLeft);
			this.panelTrial.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTrial.Location = new System.Drawing.Point(0, 0);
			this.panelTrial.Name = "panelTrial";
			this.panelTrial.Size = new System.Drawing.Size(145, 299);
			this.panelTrial.TabIndex = 1;
			this.panelTrial.Visible = false;
			// 
			// labelTrial9
			// 
			this.labelTrial9.AutoSize = true;
			this.labelTrial9.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial9.Location = new System.Drawing.Point(5, 111);
			this.labelTrial9.Name = "labelTrial9";
			this.labelTrial9.Size = new System.Drawing.Size(0, 13);
			this.labelTrial9.TabIndex = 9;
			// 
			// labelTrial8
			// 
			this.labelTrial8.AutoSize = true;
			this.labelTrial8.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial8.Location = new System.Drawing.Point(5, 98);
			this.labelTrial8.Name = "labelTrial8";
			this.labelTrial8.Size = new System.Drawing.Size(0, 13);
			this.labelTrial8.TabIndex = 7;
			// 
			// labelTrial7
			// 
			this.labelTrial7.AutoSize = true;
			this.labelTrial7.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial7.Location = new System.Drawing.Point(5, 85);
			this.labelTrial7.Name = "labelTrial7";
			this.labelTrial7.Size = new System.Drawing.Size(0, 13);
			this.labelTrial7.TabIndex = 6;
			// 
			// labelTrial6
			// 
			this.labelTrial6.AutoSize = true;
			this.labelTrial6.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial6.Location = new System.Drawing.Point(5, 72);
			this.labelTrial6.Name = "labelTrial6";
			this.labelTrial6.Size = new System.Drawing.Size(0, 13);
			this.labelTrial6.TabIndex = 5;
			// 
			// labelTrial5
			// 
			this.labelTrial5.AutoSize = true;
			this.labelTrial5.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial5.Location = new System.Drawing.Point(5, 59);
			this.labelTrial5.Name = "labelTrial5";
			this.labelTrial5.Size = new System.Drawing.Size(0, 13);
			this.labelTrial5.TabIndex = 4;
			// 
			// labelTrial4
			// 
			this.labelTrial4.AutoSize = true;
			this.labelTrial4.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial4.Location = new System.Drawing.Point(5, 46);
			this.labelTrial4.Name = "labelTrial4";
			this.labelTrial4.Size = new System.Drawing.Size(0, 13);
			this.labelTrial4.TabIndex = 3;
			// 
			// labelTrial3
			// 
			this.labelTrial3.AutoSize = true;
			this.labelTrial3.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial3.Location = new System.Drawing.Point(5, 33);
			this.labelTrial3.Name = "labelTrial3";
			this.labelTrial3.Size = new System.Drawing.Size(0, 13);
			this.labelTrial3.TabIndex = 2;
			// 
			// labelTrial2
			// 
			this.labelTrial2.AutoSize = true;
			this.labelTrial2.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial2.Location = new System.Drawing.Point(5, 20);
			this.labelTrial2.Name = "labelTrial2";
			this.labelTrial2.Size = new System.Drawing.Size(0, 13);
			this.labelTrial2.TabIndex = 1;
			// 
			// labelTrial1
			// 
			this.labelTrial1.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTrial1.Location = new System.Drawing.Point(5, 0);
			this.labelTrial1.Name = "labelTrial1";
			this.labelTrial1.Size = new System.Drawing.Size(138, 20);
			this.labelTrial1.TabIndex = 0;
			// 
			// labelTrialLeft
			// 
			this.labelTrialLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelTrialLeft.Location = new System.Drawing.Point(0, 0);
			this.labelTrialLeft.Name = "labelTrialLeft";
			this.labelTrialLeft.Size = new System.Drawing.Size(5, 297);
			this.labelTrialLeft.TabIndex = 8;
			// 
			// contextMenuFolder
			// 
			this.contextMenuFolder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.createShortcutToToolStripMenuItem,
            this.toolStripSeparator5,
            this.convertToWebStripMenuItem,
            this.toolStripSeparator2,
            this.renameToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.propertiesWindowToolStripMenuItem});
			this.contextMenuFolder.Name = "contextMenuFolder";
			this.contextMenuFolder.Size = new System.Drawing.Size(258, 148);
			this.contextMenuFolder.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuFolder_Opening);
			// 
			// addToolStripMenuItem
			// 
			this.addToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.folderToolStripMenuItem,
            this.projectOutputToolStripMenuItem,
            this.fileToolStripMenuItem,
            this.assemblyToolStripMenuItem});
			this.addToolStripMenuItem.Name = "addToolStripMenuItem";
			this.addToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
			this.addToolStripMenuItem.Text = "&Add";
			// 
			// folderToolStripMenuItem
			// 
			this.folderToolStripMenuItem.Name = "folderToolStripMenuItem";
			this.folderToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
			this.folderToolStripMenuItem.Tag = 10;
			this.folderToolStripMenuItem.Text = "&Folder";
			this.folderToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// projectOutputToolStripMenuItem
			// 
			this.projectOutputToolStripMenuItem.Name = "projectOutputToolStripMenuItem";
			this.projectOutputToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
			this.projectOutputToolStripMenuItem.Tag = 20;
			this.projectOutputToolStripMenuItem.Text = "&Project Output...";
			this.projectOutputToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
			this.fileToolStripMenuItem.Tag = 30;
			this.fileToolStripMenuItem.Text = "F&ile...";
			this.fileToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// assemblyToolStripMenuItem
			// 
			this.assemblyToolStripMenuItem.Name = "assemblyToolStripMenuItem";
			this.assemblyToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
			this.assemblyToolStripMenuItem.Tag = 40;
			this.assemblyToolStripMenuItem.Text = "&Assembly...";
			this.assemblyToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// createShortcutToToolStripMenuItem
			// 
			this.createShortcutToToolStripMenuItem.Name = "createShortcutToToolStripMenuItem";
			this.createShortcutToToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
			this.createShortcutToToolStripMenuItem.Tag = 50;
			this.createShortcutToToolStripMenuItem.Text = "&Create Shortcut to ";
			this.createShortcutToToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(254, 6);
			// 
			// convertToWebStripMenuItem
			// 
			this.convertToWebStripMenuItem.Enabled = false;
			this.convertToWebStripMenuItem.Name = "convertToWebStripMenuItem";
			this.convertToWebStripMenuItem.Size = new System.Drawing.Size(257, 22);
			this.convertToWebStripMenuItem.Tag = "55";
			this.convertToWebStripMenuItem.Text = "Convert &to Web Application Folder";
			this.convertToWebStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(254, 6);
			// 
			// renameToolStripMenuItem
			// 
			this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
			this.renameToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F2;
			this.renameToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
			this.renameToolStripMenuItem.Tag = 60;
			this.renameToolStripMenuItem.Text = "Rena&me";
			this.renameToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
			this.deleteToolStripMenuItem.Tag = 70;
			this.deleteToolStripMenuItem.Text = "&Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// propertiesWindowToolStripMenuItem
			// 
			this.propertiesWindowToolStripMenuItem.Name = "propertiesWindowToolStripMenuItem";
			this.propertiesWindowToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
			this.propertiesWindowToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
			this.propertiesWindowToolStripMenuItem.Tag = 80;
			this.propertiesWindowToolStripMenuItem.Text = "Properties &Window";
			this.propertiesWindowToolStripMenuItem.Click += new System.EventHandler(this.CommonFolderMenuItemClick);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "All Files (*.*)|*.*";
			this.openFileDialog.Multiselect = true;
			this.openFileDialog.SupportMultiDottedExtensions = true;
			this.openFileDialog.Title = "Add Files";
			// 
			// contextMenuItems
			// 
			this.contextMenuItems.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuItemsCreateShortcut,
            this.toolStripSeparator4,
            this.contextMenuItemsRename,
            this.contextMenuItemsDelete,
            this.contextMenuItemsProperties});
			this.contextMenuItems.Name = "contextMenuItem";
			this.contextMenuItems.Size = new System.Drawing.Size(194, 98);
			this.contextMenuItems.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuItems_Opening);
			// 
			// contextMenuItemsCreateShortcut
			// 
			this.contextMenuItemsCreateShortcut.Name = "contextMenuItemsCreateShortcut";
			this.contextMenuItemsCreateShortcut.Size = new System.Drawing.Size(193, 22);
			this.contextMenuItemsCreateShortcut.Tag = 10;
			this.contextMenuItemsCreateShortcut.Text = "&Create Shortcut to";
			this.contextMenuItemsCreateShortcut.Click += new System.EventHandler(this.CommonItemsMenuItemClick);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(190, 6);
			// 
			// contextMenuItemsRename
			// 
			this.contextMenuItemsRename.Name = "contextMenuItemsRename";
			this.contextMenuItemsRename.ShortcutKeyDisplayString = "F2";
			this.contextMenuItemsRename.Size = new System.Drawing.Size(193, 22);
			this.contextMenuItemsRename.Tag = 20;
			this.contextMenuItemsRename.Text = "Rena&me";
			this.contextMenuItemsRename.Click += new System.EventHandler(this.CommonItemsMenuItemClick);
			// 
			// contextMenuItemsDelete
			// 
			this.contextMenuItemsDelete.Name = "contextMenuItemsDelete";
			this.contextMenuItemsDelete.ShortcutKeyDisplayString = "Del";
			this.contextMenuItemsDelete.Size = new System.Drawing.Size(193, 22);
			this.contextMenuItemsDelete.Tag = 30;
			this.contextMenuItemsDelete.Text = "&Delete";
			this.contextMenuItemsDelete.Click += new System.EventHandler(this.CommonItemsMenuItemClick);
			// 
			// contextMenuItemsProperties
			// 
			this.contextMenuItemsProperties.Name = "contextMenuItemsProperties";
			this.contextMenuItemsProperties.ShortcutKeyDisplayString = "F4";
			this.contextMenuItemsProperties.Size = new System.Drawing.Size(193, 22);
			this.contextMenuItemsProperties.Tag = 40;
			this.contextMenuItemsProperties.Text = "Properties &Window";
			this.contextMenuItemsProperties.Click += new System.EventHandler(this.CommonItemsMenuItemClick);
			// 
			// FileSystemView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.panelRoot);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "FileSystemView";
			this.Padding = new System.Windows.Forms.Padding(1, 1, 0, 0);
			this.Size = new System.Drawing.Size(400, 300);
			this.contextMenuRoot.ResumeLayout(false);
			this.panelRoot.Panel1.ResumeLayout(false);
			this.panelRoot.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.panelRoot)).EndInit();
			this.panelRoot.ResumeLayout(false);
			this.contextMenuItemsRoot.ResumeLayout(false);
			this.panelTrial.ResumeLayout(false);
			this.panelTrial.PerformLayout();
			this.contextMenuFolder.ResumeLayout(false);
			this.contextMenuItems.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
