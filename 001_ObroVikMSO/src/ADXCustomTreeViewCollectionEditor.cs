/*
 * Edits a designer collection in a modal dialog that shows the items as a tree beside a property
 * grid. EditValue records the context, creates the subclass's form, hands it the collection and
 * shows it through the Windows Forms editor service. The form reads and writes the collection
 * through Items, and it creates, destroys and checks items through the editor's methods, which use
 * the designer host when there is one. On OK a changed form notifies the context. On any other
 * result it destroys the items it created and puts back the items it saw at the start.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.MSO
{
    /// <summary>
    /// A collection editor whose form shows the collection's items, and theirs, as a tree: the items
    /// are components of the designer, created and destroyed through its host, and edited in a
    /// property grid beside the tree. A subclass gives the form (CreateCollectionForm).
    /// </summary>
    internal abstract class ADXCustomTreeViewCollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Set by each EditValue call, so the form's Context and Host belong to the edit now in
        /// progress.
        /// </summary>
        private ITypeDescriptorContext context;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context or an editor service, no dialog is shown and the value comes back
            // unchanged.
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (context == null || service == null)
                return value;
            this.context = context;
            // The form is disposed when the dialog returns, after its EditValue has been read.
            using (ADXCustomCollectionForm form = CreateCollectionForm())
            {
                // Setting EditValue before the dialog opens takes the snapshot used by Cancel and
                // lets the form fill its tree.
                form.EditValue = value;
                service.ShowDialog(form);
                // This is the collection the form was given, with its items changed in place by
                // the Items setter.
                return form.EditValue;
            }
        }

        protected abstract ADXCustomCollectionForm CreateCollectionForm();

        protected ITypeDescriptorContext Context
        {
            get { return context; }
        }

        protected IDesignerHost Host
        {
            // Read through the stored context each time. It may be null, and CreateInstance and
            // DestroyInstance then fall back to plain creation and Dispose.
            get { return (IDesignerHost)context.GetService(typeof(IDesignerHost)); }
        }

        /// <summary>A new item: a component of the designer when there is a host.</summary>
        protected virtual object CreateInstance(Type itemType)
        {
            IDesignerHost host = Host;
            // A component made through the host is added to the designer's container and gets a
            // site, and so a name. Other types are made by their parameterless constructor.
            return host != null && typeof(IComponent).IsAssignableFrom(itemType) ? host.CreateComponent(itemType) : Activator.CreateInstance(itemType);
        }

        protected virtual void DestroyInstance(object instance)
        {
            IDesignerHost host = Host;
            // The host destroys a component and takes it out of the designer. Anything else
            // disposable is only disposed.
            if (host != null && instance is IComponent)
                host.DestroyComponent((IComponent)instance);
            else if (instance is IDisposable)
                ((IDisposable)instance).Dispose();
        }

        /// <summary>False for an item that a base class of the module placed (inherited, read-only).</summary>
        protected virtual bool CanRemoveInstance(object value)
        {
            InheritanceAttribute inheritance = (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
            // An item without an InheritanceAttribute counts as removable.
            return inheritance == null || inheritance.InheritanceLevel != InheritanceLevel.InheritedReadOnly;
        }

        /// <summary>
        /// The form of the editor: a tree of the items (listBox) with buttons to move them up and
        /// down and to remove them, a property grid (propertyBrowser) and, above, a panel (topPanel)
        /// for the subclass's tool bar. Items is the edited collection's items; setting it puts them
        /// in the collection at once. OK keeps the changes, Cancel puts the items back as they were
        /// and destroys those created.
        /// </summary>
        internal class ADXCustomCollectionForm : Form
        {
            /// <summary>
            /// Set only by the constructor that takes the editor; Context and the instance helpers
            /// go through it.
            /// </summary>
            private readonly ADXCustomTreeViewCollectionEditor editor;
            private object editValue;
            /// <summary>
            /// The items as they were when EditValue was set, restored when the dialog is cancelled
            /// after a change.
            /// </summary>
            private object[] itemsAtStart;
            private IComponentChangeService changeService;
            protected TreeView listBox;
            protected PropertyGrid propertyBrowser;
            protected Button upButton;
            protected Button downButton;
            protected Button removeButton;
            protected Panel topPanel;
            protected TableLayoutPanel overArchingTableLayoutPanel;
            protected ArrayList originalItems;
            /// <summary>
            /// Items made while the form was open; a cancelled form destroys them.
            /// </summary>
            protected ArrayList createdItems;
            /// <summary>
            /// Set by the Items setter whenever the collection's contents are replaced.
            /// </summary>
            protected bool collectionUpdated;
            /// <summary>
            /// Decides what closing does: notify the context on OK, or undo on any other result.
            /// </summary>
            protected bool dirty;
            /// <summary>
            /// Non-null only while a drag started in the tree is in progress.
            /// </summary>
            protected TreeNode dragNode;

            public ADXCustomCollectionForm()
            {
                Text = "Collection Editor";
                // The 100-pixel top panel and the table placed at y 100 with a height of 380
                // together fill the 480-pixel client height.
                ClientSize = new Size(677, 480);
                StartPosition = FormStartPosition.CenterParent;
                MinimizeBox = false;
                MaximizeBox = false;
                ShowInTaskbar = false;
                topPanel = new Panel { Location = new Point(0, 0), Size = new Size(677, 100), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
                listBox = new TreeView { Dock = DockStyle.Fill, HideSelection = false, AllowDrop = true };
                propertyBrowser = new PropertyGrid { Dock = DockStyle.Fill };
                upButton = new Button { Text = "Up", Width = 70 };
                downButton = new Button { Text = "Down", Width = 70 };
                removeButton = new Button { Text = "Remove", Width = 70 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 75 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 75 };
                FlowLayoutPanel moveButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true };
                moveButtons.Controls.AddRange(new Control[] { upButton, downButton, removeButton });
                FlowLayoutPanel dialogButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
                // With right-to-left flow, Cancel, added first, sits at the right edge and OK sits
                // to its left.
                dialogButtons.Controls.AddRange(new Control[] { cancel, ok });
                overArchingTableLayoutPanel = new TableLayoutPanel { Location = new Point(0, 100), Size = new Size(677, 380), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, ColumnCount = 3, RowCount = 2 };
                // The tree and the grid share the width half and half around the auto-sized button
                // column; the second row is a fixed 36 pixels for OK and Cancel.
                overArchingTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                overArchingTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                overArchingTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                overArchingTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                overArchingTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
                overArchingTableLayoutPanel.Controls.Add(listBox, 0, 0);
                overArchingTableLayoutPanel.Controls.Add(moveButtons, 1, 0);
                overArchingTableLayoutPanel.Controls.Add(propertyBrowser, 2, 0);
                overArchingTableLayoutPanel.Controls.Add(dialogButtons, 0, 1);
                overArchingTableLayoutPanel.SetColumnSpan(dialogButtons, 3);
                Controls.Add(topPanel);
                Controls.Add(overArchingTableLayoutPanel);
                AcceptButton = ok;
                CancelButton = cancel;
                upButton.Click += (sender, e) => UpButtonClick(sender, e);
                downButton.Click += (sender, e) => DownButtonClick(sender, e);
                removeButton.Click += (sender, e) => RemoveButtonClick(sender, e);
                listBox.AfterSelect += (sender, e) => ItemSelected();
                listBox.ItemDrag += OnItemDrag;
                listBox.DragOver += OnDragOver;
                listBox.DragDrop += OnDragDrop;
            }

            public ADXCustomCollectionForm(ADXCustomTreeViewCollectionEditor editor)
                : this()
            {
                this.editor = editor;
            }

            protected ITypeDescriptorContext Context
            {
                get { return editor.Context; }
            }

            /// <summary>The edited collection.</summary>
            public object EditValue
            {
                get { return editValue; }
                set
                {
                    editValue = value;
                    // The snapshot is taken here, before any edit, so Cancel can restore exactly
                    // these items.
                    itemsAtStart = Items;
                    OnEditValueChanged();
                }
            }

            /// <summary>The collection's items; set, they replace the collection's at once.</summary>
            protected object[] Items
            {
                get
                {
                    IList list = editValue as IList;
                    // A value that is not an IList gives an empty array, not an error.
                    object[] items = new object[list == null ? 0 : list.Count];
                    if (list != null)
                        list.CopyTo(items, 0);
                    return items;
                }
                set
                {
                    // The value must be an IList. The old items are cleared and the new ones added
                    // in the order given.
                    IList list = (IList)editValue;
                    list.Clear();
                    foreach (object item in value)
                        list.Add(item);
                    collectionUpdated = true;
                }
            }

            /// <summary>False when the edited property is read-only.</summary>
            protected bool CollectionEditable
            {
                // With no context or no property descriptor, the collection counts as editable.
                get { return Context == null || Context.PropertyDescriptor == null || !Context.PropertyDescriptor.IsReadOnly; }
            }

            /// <summary>Called as the form opens, before it shows the items; a form whose items need a designer of their own makes it here.</summary>
            internal virtual void CreateDesigner()
            {
            }

            /// <summary>Called as the form closes, to let go what CreateDesigner made.</summary>
            internal virtual void DestroyDesigner()
            {
            }

            /// <summary>Fills the tree from EditValue.</summary>
            protected virtual void OnEditValueChanged()
            {
            }

            protected virtual bool IsRemoveItemAllowed()
            {
                // Only the selection and the property's read-only state are checked here;
                // CanRemoveInstance is a separate check.
                return listBox.SelectedNode != null && CollectionEditable;
            }

            /// <summary>Enables the buttons for the node selected.</summary>
            protected virtual void UpdateEnabled()
            {
                removeButton.Enabled = IsRemoveItemAllowed();
            }

            /// <summary>
            /// The base version only refreshes the enabled state of the buttons.
            /// </summary>
            protected virtual void UpButtonClick(object sender, EventArgs e)
            {
                UpdateEnabled();
            }

            protected virtual void DownButtonClick(object sender, EventArgs e)
            {
                UpdateEnabled();
            }

            protected virtual void RemoveButtonClick(object sender, EventArgs e)
            {
                UpdateEnabled();
            }

            /// <summary>A component of the designer changed while the form is open.</summary>
            protected virtual void ComponentChanged(ComponentChangedEventArgs e)
            {
            }

            /// <summary>The images of the tree's nodes.</summary>
            protected virtual ImageList GetImages()
            {
                return null;
            }

            /// <summary>Sets e.Effect for the node dragged (dragNode) over dropNode; none by default.</summary>
            protected virtual void DragOverCondition(TreeNode dropNode, DragEventArgs e)
            {
            }

            /// <summary>Moves the node dragged (dragNode) and its item to dropNode.</summary>
            protected virtual void DragDropCondition(TreeNode dropNode, DragEventArgs e)
            {
            }

            protected object CreateInstance(Type itemType)
            {
                return editor.CreateInstance(itemType);
            }

            protected void DestroyInstance(object instance)
            {
                editor.DestroyInstance(instance);
            }

            protected bool CanRemoveInstance(object value)
            {
                return editor.CanRemoveInstance(value);
            }

            protected void DisplayError(Exception e)
            {
                MessageBox.Show(this, e.Message, "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            /// <summary>The item's name and type, e.g. "adxExcelFunctionDescriptor1 (ObroVik.MSO.ADXExcelFunctionDescriptor)".</summary>
            protected string GetDisplayText(ListItem item)
            {
                return GetDisplayShortText(item) + " (" + item.Value.GetType().FullName + ")";
            }

            /// <summary>The item's name: its site's, else its text.</summary>
            protected string GetDisplayShortText(ListItem item)
            {
                IComponent component = item.Value as IComponent;
                // An unsited component, or any other item, is shown by its string form.
                return component != null && component.Site != null ? component.Site.Name : Convert.ToString(item.Value);
            }

            /// <summary>Makes the tree's rows as high as its images.</summary>
            protected void AdjustListBoxItemHeight()
            {
                ImageList images = GetImages();
                if (images != null)
                    listBox.ItemHeight = Math.Max(listBox.Font.Height, images.ImageSize.Height) + 2;
            }

            protected override void OnLoad(EventArgs e)
            {
                // CreateDesigner runs before the change subscription and before base.OnLoad raises
                // Load, so it is ready when the form fills its view.
                CreateDesigner();
                changeService = Context == null ? null : (IComponentChangeService)Context.GetService(typeof(IComponentChangeService));
                // Changes made in the property grid, or elsewhere in the designer, reach
                // ComponentChanged while the form is open.
                if (changeService != null)
                    changeService.ComponentChanged += OnComponentChanged;
                base.OnLoad(e);
            }

            protected override void OnFormClosed(FormClosedEventArgs e)
            {
                // The change service outlives the form, so the handler is removed before anything
                // else happens.
                if (changeService != null)
                    changeService.ComponentChanged -= OnComponentChanged;
                // Closing by the window's close box also counts as a result other than OK, which
                // undoes the changes.
                if (DialogResult == DialogResult.OK)
                {
                    if (dirty && Context != null)
                        Context.OnComponentChanged();
                }
                else if (dirty)
                {
                    // Created items are destroyed before the snapshot is put back; the snapshot
                    // predates them, so they do not return.
                    if (createdItems != null)
                        foreach (object item in createdItems)
                            DestroyInstance(item);
                    Items = itemsAtStart;
                }
                // Runs last on both paths, after any restore, to let go of what CreateDesigner
                // made.
                DestroyDesigner();
                base.OnFormClosed(e);
            }

            private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
            {
                ComponentChanged(e);
            }

            private void ItemSelected()
            {
                // Each node's Tag holds a ListItem, and the grid edits that ListItem's Value; no
                // selection clears the grid.
                propertyBrowser.SelectedObject = listBox.SelectedNode == null ? null : ((ListItem)listBox.SelectedNode.Tag).Value;
                UpdateEnabled();
            }

            private void OnItemDrag(object sender, ItemDragEventArgs e)
            {
                dragNode = (TreeNode)e.Item;
                // DoDragDrop blocks until the drop ends, so dragNode is valid for the DragOver and
                // DragDrop handlers only during this call. A read-only property starts no drag at
                // all.
                if (CollectionEditable)
                    listBox.DoDragDrop(dragNode, DragDropEffects.Move);
                dragNode = null;
            }

            private TreeNode GetDropNode(DragEventArgs e)
            {
                // The drag coordinates are in screen terms and must be turned into the tree's own
                // before the hit test.
                TreeNode node = listBox.GetNodeAt(listBox.PointToClient(new Point(e.X, e.Y)));
                // Dropping a node on itself gives no target.
                return node == dragNode ? null : node;
            }

            private void OnDragOver(object sender, DragEventArgs e)
            {
                // Refused by default, so a drag from outside the tree, or one with no target,
                // cannot drop; DragOverCondition may allow it.
                e.Effect = DragDropEffects.None;
                TreeNode dropNode = dragNode == null ? null : GetDropNode(e);
                if (dropNode != null)
                    DragOverCondition(dropNode, e);
            }

            private void OnDragDrop(object sender, DragEventArgs e)
            {
                // A null dragNode means the drag did not start in this tree, so the drop is
                // ignored.
                TreeNode dropNode = dragNode == null ? null : GetDropNode(e);
                if (dropNode == null)
                    return;
                DragDropCondition(dropNode, e);
                // The moved node is selected again, which also updates the grid and the buttons.
                listBox.SelectedNode = dragNode;
                UpdateEnabled();
            }
        }
    }
}
