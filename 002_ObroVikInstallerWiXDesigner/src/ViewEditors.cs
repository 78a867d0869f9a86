/*
 * Subclasses of TreeView and ListView that the designer's views fill from the WiX model, plus two
 * comparers that order their contents. A rebuild runs between StartLoadingXml and EndLoadingXml,
 * and the loading flag mutes selection notifications meanwhile. The tree then reports its
 * selection once at the end. Both controls send label edits through the shared static Rename,
 * which writes the trimmed label into the model object's Name and shows back the name the object
 * holds. One comparer ranks tree nodes by the kind of object they carry; the other keeps folder
 * items first and sorts the rest by a column's text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The designer's tree: it rebuilds without flicker, keeps the selection across a rebuild,
    /// renames the selected model object by label editing and reports the selection as the
    /// properties window's set.
    /// </summary>
    internal class TreeViewEditor : TreeView
    {
        /// <summary>
        /// Name key of the node selected before a rebuild; EndLoadingXml searches every depth for
        /// it and takes the first match.
        /// </summary>
        private string selectedName;
        /// <summary>
        /// True between StartLoadingXml and EndLoadingXml, so OnAfterSelect does nothing while
        /// nodes are cleared and added.
        /// </summary>
        private bool loading;

        public event EventHandler PropertiesSetChanged;
        public event EventHandler PropertiesWindowActivated;

        [DefaultValue(null)]
        public string StatusString { get; set; }

        /// <summary>
        /// The objects behind the selected node, for the properties window.
        /// </summary>
        [Browsable(false)]
        public ICollection PropertiesForSelectedNode
        {
            get
            {
                // An empty array rather than null when nothing is selected or the node carries no
                // model object.
                if (SelectedNode == null || SelectedNode.Tag == null)
                    return new object[0];
                return new object[] { SelectedNode.Tag };
            }
        }

        /// <summary>
        /// Clears the tree for a rebuild, remembering the selected node's name.
        /// </summary>
        public void StartLoadingXml()
        {
            loading = true;
            // Read before Nodes.Clear, which drops the selection.
            selectedName = SelectedNode != null ? SelectedNode.Name : null;
            // Paired with EndUpdate in EndLoadingXml's finally; a Start without an End leaves
            // painting suspended and loading set.
            BeginUpdate();
            Nodes.Clear();
        }

        /// <summary>
        /// Selects the node that was selected before the rebuild, or the first node.
        /// </summary>
        public void EndLoadingXml()
        {
            try
            {
                // With no remembered name, or when it is gone, the first root node is chosen; an
                // empty tree ends with no selection.
                TreeNode node = string.IsNullOrEmpty(selectedName) ? null : FindNode(Nodes, selectedName);
                if (node == null && Nodes.Count > 0)
                    node = Nodes[0];
                // Assigned while loading is still true, so OnAfterSelect returns early; listeners
                // hear of it once, below.
                SelectedNode = node;
            }
            finally
            {
                loading = false;
                EndUpdate();
            }
            // Raised even with no node selected, so listeners then get an empty set.
            OnPropertiesSetChanged();
        }

        /// <summary>
        /// The first node of that name at any depth.
        /// </summary>
        public TreeNode FindNode(TreeNodeCollection nodes, string name)
        {
            TreeNode[] found = nodes.Find(name, true);
            return found.Length > 0 ? found[0] : null;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (loading)
                return;
            // Skipped while loading, so AfterSelect handlers also stay silent during a rebuild.
            base.OnAfterSelect(e);
            OnPropertiesSetChanged();
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            VSComponentBase component = e.Node.Tag as VSComponentBase;
            // Nodes without a model object, or whose object refuses renaming, never enter edit
            // mode.
            if (component == null || !component.CanRename)
                e.CancelEdit = true;
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            string text;
            // Cancelling after a successful rename stops the control applying the raw label: "
            // Setup  " shows as whatever Name holds after being set to "Setup". A blank label is
            // cancelled so the old text stays; a null label, from an edit ended unchanged, is left
            // alone.
            if (!e.CancelEdit && Rename(e.Node.Tag, e.Label, out text))
            {
                e.CancelEdit = true;
                e.Node.Text = text;
            }
            else if (e.Label != null && e.Label.Trim().Length == 0)
                e.CancelEdit = true;
        }

        /// <summary>
        /// An accepted label renames the object behind the edited item; the text shown is then
        /// the object's own name.
        /// </summary>
        internal static bool Rename(object tag, string label, out string text)
        {
            VSComponentBase component = tag as VSComponentBase;
            text = null;
            // False with text null for a null label, a tag that is no model object, or a label of
            // only spaces.
            if (label == null || component == null || label.Trim().Length == 0)
                return false;
            component.Name = label.Trim();
            // Read back after the set, so the item shows the name the object actually kept.
            text = component.Name;
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter && e.Alt && PropertiesWindowActivated != null)
                PropertiesWindowActivated(this, EventArgs.Empty);
        }

        private void OnPropertiesSetChanged()
        {
            if (PropertiesSetChanged != null)
                PropertiesSetChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The designer's list: the same loading, renaming and selection reporting as the tree.
    /// </summary>
    internal class ListViewEditor : ListView
    {
        private bool loading;

        public event EventHandler PropertiesSetChanged;
        public event EventHandler PropertiesWindowActivated;

        [DefaultValue("")]
        public string StatusString { get; set; }

        [Browsable(false)]
        public ICollection PropertiesForSelectedItems
        {
            get
            {
                // Several items can be selected; those without a Tag are skipped, and the list may
                // be empty.
                ArrayList objects = new ArrayList();
                foreach (ListViewItem item in SelectedItems)
                    if (item.Tag != null)
                        objects.Add(item.Tag);
                return objects;
            }
        }

        public void StartLoadingXml()
        {
            loading = true;
            BeginUpdate();
            Items.Clear();
            Groups.Clear();
        }

        /// <summary>
        /// Unlike the tree, nothing is reselected and no PropertiesSetChanged follows the load.
        /// </summary>
        public void EndLoadingXml()
        {
            loading = false;
            EndUpdate();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // The base event still fires during a load; only PropertiesSetChanged is muted.
            if (!loading && PropertiesSetChanged != null)
                PropertiesSetChanged(this, EventArgs.Empty);
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            VSComponentBase component = Items[e.Item].Tag as VSComponentBase;
            if (component == null || !component.CanRename)
                e.CancelEdit = true;
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            string text;
            if (!e.CancelEdit && TreeViewEditor.Rename(Items[e.Item].Tag, e.Label, out text))
            {
                e.CancelEdit = true;
                Items[e.Item].Text = text;
            }
            else if (e.Label != null && e.Label.Trim().Length == 0)
                e.CancelEdit = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter && e.Alt && PropertiesWindowActivated != null)
                PropertiesWindowActivated(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Orders tree nodes: special folders before custom ones at the root, then by text.
    /// </summary>
    internal class TreeViewNodeSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            TreeNode a = (TreeNode)x, b = (TreeNode)y;
            // Application folders rank 0, other special folders 1, other folders 2, other model
            // objects 3, untagged nodes 4; the checks run in that order, so a tag matching several
            // gets the first.
            int rank = Rank(a.Tag).CompareTo(Rank(b.Tag));
            // Equal ranks fall back to text, ignoring case: custom folders "bin" and "Assets" give
            // "Assets" first.
            return rank != 0 ? rank : string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase);
        }

        private static int Rank(object tag)
        {
            if (tag is VSApplicationFolder || tag is VSWebApplicationFolder)
                return 0;
            if (tag is VSSpecialFolder)
                return 1;
            if (tag is VSBaseFolder)
                return 2;
            return tag == null ? 4 : 3;
        }
    }

    /// <summary>
    /// Orders list items by the clicked column; folders always come first.
    /// </summary>
    internal class ListViewColumnSorter : IComparer
    {
        public int SortColumn { get; set; }
        public SortOrder Order { get; set; }

        public ListViewColumnSorter()
        {
            // SortColumn starts at 0, the item's own text.
            Order = SortOrder.Ascending;
        }

        public int Compare(object x, object y)
        {
            ListViewItem a = (ListViewItem)x, b = (ListViewItem)y;
            // b is compared to a so that true, a folder, sorts first: folder a against file b
            // gives false.CompareTo(true), -1. This holds in either Order.
            int folders = (b.Tag is VSBaseFolder).CompareTo(a.Tag is VSBaseFolder);
            // With Order None, only folders against other items are told apart; all else compares
            // equal.
            if (folders != 0 || Order == SortOrder.None)
                return folders;
            // A missing column counts as empty text, so such items come first when ascending.
            string textA = SortColumn < a.SubItems.Count ? a.SubItems[SortColumn].Text : string.Empty;
            string textB = SortColumn < b.SubItems.Count ? b.SubItems[SortColumn].Text : string.Empty;
            int result = string.Compare(textA, textB, StringComparison.CurrentCultureIgnoreCase);
            // Descending negates only the text comparison; folders stay first.
            return Order == SortOrder.Descending ? -result : result;
        }
    }
}
