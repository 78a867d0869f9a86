/*
 * Edits, in a grid, the extra files that go with a bootstrapper package, one row per file with a
 * home site URL, public key, hash and an update-on-build flag. Entering or refreshing a file path
 * reads the key and hash from the file through PackageFile. LoadFromFile and SaveToFile move the
 * rows to and from LooseFile XML elements, keeping paths relative to the project directory where
 * possible. Build turns the rows into PackageFile entries on a Product or Package node. The
 * lockGridChanges flag holds off auto-detection while code fills cells, and m_Dirty tracks unsaved
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ObroVik.Installer.Prerequisites.Manifests;
using System.Xml;

namespace ObroVik.Installer.Prerequisites
{
    internal class UILooseFiles : UserControl
    {
        /// <summary>
        /// These are the element and attribute names of the saved XML. The column-name constants
        /// below also serve as attribute names for the other row values.
        /// </summary>
        private const string FileNameAttributeName = "FileName";
        private const string LooseFileElementName = "LooseFile";
        public const string SaveFileElementName = "LooseFiles";

        /// <summary>
        /// Cell lookups use these names, which must match the Name values given to the grid columns
        /// in InitializeComponent.
        /// </summary>
        private const string FileCellName = "File";
        private const string HomesiteColumnName = "HomeSiteUrl";
        private const string PublicKeyColumnName = "PublicKey";
        private const string HashColumnName = "Hash";
        private const string UpdateOnBuildColumnName = "UpdateOnBuild";
        /// <summary>
        /// Written into the public key cell when the key cannot be read. Build treats it like an
        /// empty key.
        /// </summary>
        private const string PublicKeyNotAvailable = "<<File is not Digitally Signed>>";

        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.CheckBox CheckBox1;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog1;
        private System.Windows.Forms.Button RemoveButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridView GridView1;
        private System.Windows.Forms.ContextMenuStrip ContextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem DeleteToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn File;
        private System.Windows.Forms.DataGridViewTextBoxColumn HomeSiteUrl;
        private System.Windows.Forms.DataGridViewTextBoxColumn PublicKey;
        private System.Windows.Forms.DataGridViewTextBoxColumn Hash;
        private System.Windows.Forms.DataGridViewCheckBoxColumn UpdateOnBuild;
        private System.Windows.Forms.Button RefreshButton;
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();
        /// <summary>
        /// Starts true so that cell changes made before the Load event do not trigger
        /// auto-detection. The Load handler clears it.
        /// </summary>
        private bool lockGridChanges = true;

        /// <summary>
        /// Set by adding or deleting rows, any cell change and the checkbox. Cleared only at the
        /// end of LoadFromFile and SaveToFile.
        /// </summary>
        private bool m_Dirty = false;
        public bool IsDirty
        {
            get { return m_Dirty; }
        }

        public UILooseFiles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposing the container also disposes the tooltip and context menu created with it in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid columns, the bottom button panel and the context menu, and wires their
        /// events. The checkbox is created but kept hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.AddButton = new System.Windows.Forms.Button();
            this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.CheckBox1 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.RefreshButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.GridView1 = new System.Windows.Forms.DataGridView();
            this.File = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HomeSiteUrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PublicKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Hash = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateOnBuild = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ContextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridView1)).BeginInit();
            this.ContextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RemoveButton
            // 
            this.RemoveButton.Location = new System.Drawing.Point(331, 6);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(87, 25);
            this.RemoveButton.TabIndex = 4;
            this.RemoveButton.Text = "Remove";
            this.toolTip1.SetToolTip(this.RemoveButton, "Remove the selected file.");
            this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // AddButton
            // 
            this.AddButton.Location = new System.Drawing.Point(145, 6);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(87, 25);
            this.AddButton.TabIndex = 2;
            this.AddButton.Text = "Add";
            this.toolTip1.SetToolTip(this.AddButton, "Add a new file.");
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // CheckBox1
            // 
            this.CheckBox1.Location = new System.Drawing.Point(3, 9);
            this.CheckBox1.Name = "CheckBox1";
            this.CheckBox1.Size = new System.Drawing.Size(56, 19);
            this.CheckBox1.TabIndex = 1;
            this.CheckBox1.Text = "Copy All Files If Not Homesite\r\n";
            this.CheckBox1.UseVisualStyleBackColor = true;
            this.CheckBox1.Visible = false;
            this.CheckBox1.CheckedChanged += new System.EventHandler(this.CheckBox1_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.RefreshButton);
            this.panel1.Controls.Add(this.AddButton);
            this.panel1.Controls.Add(this.CheckBox1);
            this.panel1.Controls.Add(this.RemoveButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 195);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(421, 36);
            this.panel1.TabIndex = 4;
            // 
            // RefreshButton
            // 
            this.RefreshButton.Location = new System.Drawing.Point(238, 6);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(87, 25);
            this.RefreshButton.TabIndex = 3;
            this.RefreshButton.Text = "Refresh";
            this.toolTip1.SetToolTip(this.RefreshButton, "Refresh public key and hash of the selected file.");
            this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // GridView1
            // 
            this.GridView1.AllowUserToDeleteRows = false;
            this.GridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.GridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.File,
            this.HomeSiteUrl,
            this.PublicKey,
            this.Hash,
            this.UpdateOnBuild});
            this.GridView1.ContextMenuStrip = this.ContextMenuStrip1;
            this.GridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridView1.Location = new System.Drawing.Point(0, 0);
            this.GridView1.MultiSelect = false;
            this.GridView1.Name = "GridView1";
            this.GridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.GridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.GridView1.Size = new System.Drawing.Size(421, 195);
            this.GridView1.TabIndex = 5;
            this.toolTip1.SetToolTip(this.GridView1, "The list of additional files.");
            this.GridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridView1_CellContentClick);
            this.GridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridView1_CellValueChanged);
            this.GridView1.SelectionChanged += new System.EventHandler(this.GridView1_SelectionChanged);
            this.GridView1.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.GridView1_UserAddedRow);
            this.GridView1.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.GridView1_UserDeletedRow);
            // 
            // File
            // 
            this.File.HeaderText = "File";
            this.File.MinimumWidth = 100;
            this.File.Name = "File";
            this.File.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // HomeSiteUrl
            // 
            this.HomeSiteUrl.HeaderText = "Home site url";
            this.HomeSiteUrl.MinimumWidth = 120;
            this.HomeSiteUrl.Name = "HomeSiteUrl";
            this.HomeSiteUrl.Width = 120;
            // 
            // PublicKey
            // 
            this.PublicKey.HeaderText = "Public key";
            this.PublicKey.MinimumWidth = 100;
            this.PublicKey.Name = "PublicKey";
            // 
            // Hash
            // 
            this.Hash.HeaderText = "Hash";
            this.Hash.MinimumWidth = 100;
            this.Hash.Name = "Hash";
            // 
            // UpdateOnBuild
            // 
            this.UpdateOnBuild.HeaderText = "Update on build";
            this.UpdateOnBuild.Name = "UpdateOnBuild";
            // 
            // ContextMenuStrip1
            // 
            this.ContextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteToolStripMenuItem});
            this.ContextMenuStrip1.Name = "ContextMenuStrip1";
            this.ContextMenuStrip1.Size = new System.Drawing.Size(159, 26);
            // 
            // DeleteToolStripMenuItem
            // 
            this.DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
            this.DeleteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Delete)));
            this.DeleteToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.DeleteToolStripMenuItem.Text = "Delete";
            this.DeleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
            // 
            // UILooseFiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.GridView1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "UILooseFiles";
            this.Size = new System.Drawing.Size(421, 231);
            this.Load += new System.EventHandler(this.UILooseFiles_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridView1)).EndInit();
            this.ContextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void AddButton_Click(object sender, System.EventArgs e)
        {
            // Several files can be picked at once, and each becomes its own row.
            this.OpenFileDialog1.Multiselect = true;
            this.OpenFileDialog1.Filter = "All Files (*.*)|*.*";
            if (this.OpenFileDialog1.ShowDialog(PrerequisitesForm.Instance) == DialogResult.OK)
            {
                int newRowIndex;
                DataGridViewRow newRow = null;

                foreach (string filename in this.OpenFileDialog1.FileNames)
                {
                    newRowIndex = GridView1.Rows.Add();
                    newRow = GridView1.Rows[newRowIndex];
                    // Setting the file cell raises CellValueChanged. Once the control has loaded,
                    // that handler fills in the key, hash and update flag for the new row.
                    newRow.Cells[FileCellName].Value = filename;
                    m_Dirty = true;
                }

                if (newRow != null)
                {
                    // Only the last added row ends up selected.
                    newRow.Selected = true;
                }                
            }

            this.UpdateUIState();
        }

        /// <summary>
        /// Adds one PackageFile per real grid row to the PackageFiles of nodeToAddTo. Any node that
        /// is not a Product is treated as a Package.
        /// </summary>
        public void Build(Element nodeToAddTo, BootstrapperProduct rootProduct)
        {
            bool useIfNotHomesite = false;

            // Commits a pending cell edit so the values read below include text the user is still
            // typing.
            if (GridView1.IsCurrentRowDirty)
            {
                GridView1.EndEdit();
            }

            foreach (DataGridViewRow row in GridView1.Rows)
            {
                // The placeholder new row is always last, so breaking here ends the loop after
                // every real row.
                if (row.IsNewRow)
                {
                    break;
                }

                string file = Convert.ToString(row.Cells[FileCellName].Value);
                PackageFile newFile = new PackageFile(file);

                // Convert.ToBoolean turns an unset checkbox cell, which holds null, into false.
                bool updateOnBuild = Convert.ToBoolean(row.Cells[UpdateOnBuildColumnName].Value);

                string publicKey = Convert.ToString(row.Cells[PublicKeyColumnName].Value);
                // An empty key or the not-signed marker leaves the PackageFile without a public
                // key.
                if (!string.IsNullOrEmpty(publicKey) && publicKey != PublicKeyNotAvailable)
                {
                    // With update on build, the key is read again from the file now. The value
                    // stored in the grid is used only if that read fails.
                    if (updateOnBuild)
                    {
                        try
                        {
                            newFile.PublicKey = PackageFile.ReadPublicKeyFromFile(new FileInfo(file));
                        }
                        catch (Exception)
                        {
                            newFile.PublicKey = publicKey;
                        }
                    }
                    else
                    {
                        newFile.PublicKey = publicKey;
                    }
                }

                string fileHash = Convert.ToString(row.Cells[HashColumnName].Value);
                // The hash follows the same rule: re-read when updating on build, with the grid
                // value as fallback.
                if (!string.IsNullOrEmpty(fileHash))
                {
                    if (updateOnBuild)
                    {
                        try
                        {
                            newFile.FileHash = PackageFile.ReadHashFromFile(new FileInfo(file));
                        }
                        catch (Exception)
                        {
                            newFile.FileHash = fileHash;
                        }
                    }
                    else
                    {
                        newFile.FileHash = fileHash;
                    }
                }

                newFile.Homesite = Convert.ToString(row.Cells[HomesiteColumnName].Value);
                // A single row without a home site is enough to switch the whole node to
                // IfNotHomesite copying.
                if (string.IsNullOrEmpty(newFile.Homesite))
                {
                    useIfNotHomesite = true;
                }

                if (nodeToAddTo is Product)
                {
                    ((Product)nodeToAddTo).PackageFiles.Files.Add(newFile);
                }
                else
                {
                    ((Package)nodeToAddTo).PackageFiles.Files.Add(newFile);
                }
            }

            if (GridView1.Rows.Count > 0)
            {
                if (useIfNotHomesite)
                {
                    if (nodeToAddTo is Product)
                    {
                        ((Product)nodeToAddTo).PackageFiles.CopyAllPackageFiles = PackageFilesNode.CopyAllFilesValues.IfNotHomesite;
                    }
                    else
                    {
                        ((Package)nodeToAddTo).PackageFiles.CopyAllPackageFiles = PackageFilesNode.CopyAllFilesValues.IfNotHomesite;
                    }
                }
            }
        }

        /// <summary>
        /// Appends a row for each LooseFile child that has a non-empty FileName attribute. Rows
        /// already in the grid are kept.
        /// </summary>
        public void LoadFromFile(XmlElement nodeToLoadFrom)
        {
            XmlNodeList nodes = nodeToLoadFrom.SelectNodes(LooseFileElementName);
            // Holding the lock stops CellValueChanged from recomputing the key and hash, so the
            // stored values are shown as saved.
            lockGridChanges = true;
            try
            {
                foreach (XmlElement node in nodes)
                {
                    if (node.Attributes[FileNameAttributeName] != null)
                    {
                        string fileName = node.Attributes[FileNameAttributeName].Value;
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            // A relative path saved by SaveToFile is resolved against the project
                            // directory. Only the folder part is converted, and the file name is
                            // joined back on.
                            if (!Path.IsPathRooted(fileName))
                            {
                                fileName = Path.Combine(Helpers.AbsolutePathFromRelative(Path.GetDirectoryName(fileName), PrerequisitesForm.Instance.ProjectProperties.ProjectDir), Path.GetFileName(fileName));
                            }

                            int newRowIndex = this.GridView1.Rows.Add();
                            DataGridViewRow newRow = GridView1.Rows[newRowIndex];
                            newRow.Cells[FileCellName].Value = fileName;

                            if (node.Attributes[HomesiteColumnName] != null)
                            {
                                newRow.Cells[HomesiteColumnName].Value = node.Attributes[HomesiteColumnName].Value;
                            }

                            if (node.Attributes[PublicKeyColumnName] != null)
                            {
                                newRow.Cells[PublicKeyColumnName].Value = node.Attributes[PublicKeyColumnName].Value;
                            }

                            if (node.Attributes[HashColumnName] != null)
                            {
                                newRow.Cells[HashColumnName].Value = node.Attributes[HashColumnName].Value;
                            }

                            if (node.Attributes[UpdateOnBuildColumnName] != null)
                            {
                                newRow.Cells[UpdateOnBuildColumnName].Value = Convert.ToBoolean(node.Attributes[UpdateOnBuildColumnName].Value);
                            }
                            else
                            {
                                // A missing attribute means no update on build.
                                newRow.Cells[UpdateOnBuildColumnName].Value = false;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The finally block restores the flag even if a malformed attribute, such as a
                // non-boolean UpdateOnBuild, throws.
                lockGridChanges = false;
            }
            // CellValueChanged still marks the control dirty while locked, so the flag is cleared
            // after every row is added.
            m_Dirty = false;
        }

        private void RemoveButton_Click(object sender, System.EventArgs e)
        {
            HandleDelete();
            this.UpdateUIState();
        }

        /// <summary>
        /// Writes one LooseFiles element, with a LooseFile child for each row that has a file. The
        /// element is appended to nodeToAddTo even when no row qualifies.
        /// </summary>
        public void SaveToFile(System.Xml.XmlElement nodeToAddTo)
        {
            XmlElement looseFilesNode = nodeToAddTo.OwnerDocument.CreateElement(SaveFileElementName);

            if (GridView1.IsCurrentRowDirty)
            {
                GridView1.EndEdit();
            }

            foreach (DataGridViewRow row in GridView1.Rows)
            {
                if (row.IsNewRow)
                {
                    break;
                }

                string file = Convert.ToString(row.Cells[FileCellName].Value);

                if (!string.IsNullOrEmpty(file))
                {
                    XmlElement filenode = nodeToAddTo.OwnerDocument.CreateElement(LooseFileElementName);

                    XmlAttribute attribute = nodeToAddTo.OwnerDocument.CreateAttribute(FileNameAttributeName);
                    // The folder part is made relative to the project directory when possible,
                    // which LoadFromFile later reverses.
                    attribute.Value = Path.Combine(Helpers.RelativizePathIfPossible(Path.GetDirectoryName(file), PrerequisitesForm.Instance.ProjectProperties.ProjectDir), Path.GetFileName(file));
                    filenode.Attributes.Append(attribute);

                    attribute = nodeToAddTo.OwnerDocument.CreateAttribute(HomesiteColumnName);
                    attribute.Value = Convert.ToString(row.Cells[HomesiteColumnName].Value);
                    filenode.Attributes.Append(attribute);

                    attribute = nodeToAddTo.OwnerDocument.CreateAttribute(PublicKeyColumnName);
                    attribute.Value = Convert.ToString(row.Cells[PublicKeyColumnName].Value);
                    filenode.Attributes.Append(attribute);

                    attribute = nodeToAddTo.OwnerDocument.CreateAttribute(HashColumnName);
                    attribute.Value = Convert.ToString(row.Cells[HashColumnName].Value);
                    filenode.Attributes.Append(attribute);

                    attribute = nodeToAddTo.OwnerDocument.CreateAttribute(UpdateOnBuildColumnName);
                    // The checkbox is saved in string form, for example True or False, which
                    // Convert.ToBoolean reads back on load.
                    attribute.Value = Convert.ToString(row.Cells[UpdateOnBuildColumnName].Value);
                    filenode.Attributes.Append(attribute);

                    looseFilesNode.AppendChild(filenode);
                }
            }

            nodeToAddTo.AppendChild(looseFilesNode);
            m_Dirty = false;
        }

        private void CheckBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            m_Dirty = true;
        }

        private void UILooseFiles_Load(object sender, EventArgs e)
        {
            this.UpdateUIState();
            // The lock is cleared only after the first UI update, so rows filled before display
            // never trigger auto-detection.
            this.lockGridChanges = false;
        }

        /// <summary>
        /// Remove and Refresh are enabled only when a real row is selected. Selecting just the
        /// placeholder new row disables both.
        /// </summary>
        private void UpdateUIState()
        {
            if (GridView1.Rows.Count >= 0 && GridView1.SelectedRows.Count > 0)
            {
                if (GridView1.SelectedRows.Count == 1 && GridView1.SelectedRows[0].IsNewRow)
                {
                    RemoveButton.Enabled = false;
                    RefreshButton.Enabled = false;
                }
                else
                {
                    RemoveButton.Enabled = true;
                    RefreshButton.Enabled = true;
                }
            }
            else
            {
                RemoveButton.Enabled = false;
                RefreshButton.Enabled = false;
            }
        }

        private void HandleDelete()
        {
            // Removes only a single selected real row, and does nothing while any of its cells is
            // being edited, so an open editor is not torn away.
            if (GridView1.SelectedRows.Count == 1 && !GridView1.SelectedRows[0].IsNewRow)
            {
                for (int i = 0; i < GridView1.SelectedRows[0].Cells.Count; i++)
                {
                    if (GridView1.SelectedRows[0].Cells[i].IsInEditMode)
                    {
                        return;
                    }
                }
                
                GridView1.Rows.Remove(GridView1.SelectedRows[0]);
                m_Dirty = true;
            }
        }

        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            HandleDelete();
        }

        private void GridView1_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateUIState();
        }

        private void GridView1_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            m_Dirty = true;
        }

        private void GridView1_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            m_Dirty = true;
        }

        private void GridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        /// <summary>
        /// Writes the file's hash into the cell and returns true. On an empty path or a failed
        /// read, it clears the cell and returns false.
        /// </summary>
        private bool GetFileHash(string filePath, DataGridViewCell sourceCell)
        {
            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    sourceCell.Value = PackageFile.ReadHashFromFile(new FileInfo(filePath));
                }
                else
                {
                    sourceCell.Value = string.Empty;
                    return false;
                }
            }
            catch (Exception)
            {
                sourceCell.Value = string.Empty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like GetFileHash, except that a failed read writes the not-signed marker instead
        /// of clearing the cell. An empty path still clears it.
        /// </summary>
        private bool GetPublicKey(string filePath, DataGridViewCell sourceCell)
        {
            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    sourceCell.Value = PackageFile.ReadPublicKeyFromFile(new FileInfo(filePath));
                }
                else
                {
                    sourceCell.Value = string.Empty;
                    return false;
                }
            }
            catch (Exception)
            {
                sourceCell.Value = PublicKeyNotAvailable;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both reads run on every call. UpdateOnBuild becomes true when at least one read
        /// succeeds. For example, an unsigned file whose hash can be read gives key false and hash
        /// true, so the flag is true.
        /// </summary>
        private void AutoDetectAndFillFileSecurity(string filePath, DataGridViewRow row)
        {
            bool keyError = GetPublicKey(filePath, row.Cells[PublicKeyColumnName]);
            bool hashError = GetFileHash(filePath, row.Cells[HashColumnName]);
            
            row.Cells[UpdateOnBuildColumnName].Value = (keyError || hashError);
        }

        /// <summary>
        /// Only edits to the file column trigger auto-detection, and only while the lock is not
        /// held.
        /// </summary>
        void GridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.lockGridChanges)
            {
                int fileCellIndex = GridView1.Columns[FileCellName].Index;                
                // The lock is taken before AutoDetectAndFillFileSecurity writes the key, hash and
                // flag cells. Each of those writes raises CellValueChanged again and would
                // otherwise re-enter this handler.
                lockGridChanges = true;
                try
                {
                    if (e.ColumnIndex == fileCellIndex)
                    {
                        DataGridViewCell rowFile = GridView1.Rows[e.RowIndex].Cells[fileCellIndex];
                        AutoDetectAndFillFileSecurity(Convert.ToString(rowFile.Value), GridView1.Rows[e.RowIndex]);                        
                    }
                }
                finally
                {
                    lockGridChanges = false;
                }                
            }

            // Every change marks the control dirty, including changes made while locked.
            m_Dirty = true;
        }

        /// <summary>
        /// Re-reads the key and hash of the selected row on demand. Any pending edit is committed
        /// first so the current file path is used.
        /// </summary>
        private void RefreshButton_Click(object sender, EventArgs e)
        {
            if (GridView1.SelectedRows.Count == 1)
            {
                DataGridViewRow selectedRow = GridView1.SelectedRows[0];
                if (!selectedRow.IsNewRow)
                {
                    if (GridView1.IsCurrentRowDirty)
                    {
                        GridView1.EndEdit();
                    }

                    AutoDetectAndFillFileSecurity(Convert.ToString(selectedRow.Cells[FileCellName].Value), selectedRow);
                }
            }
        }        
    }
}
