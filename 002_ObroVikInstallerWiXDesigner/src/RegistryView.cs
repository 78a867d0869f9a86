/*
 * Shows a WiX project's registry entries as a tree of keys under fixed roots, beside a list of the
 * selected key's values. Menu and label-editing actions become changes on the VSRegistryValues
 * objects. When the pane's XML changes, ViewXmlModelChanged reparses the model if it is dirty and
 * rebuilds the tree from VSRegistryValues.Parse; selecting a node rebuilds the value list. The
 * keys field holds the key objects the view knows of, and NewKeyClick, NewValue and DeleteClick
 * keep it and the tree in step. Key paths are built from the node texts between a node and its
 * root, and the root node's Name holds the root's identifier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The registry view: the registry keys that the project writes under their roots, and the
    /// values of the selected key. Keys and values are added, renamed (label editing) and
    /// deleted through the context menus; the properties window edits a value's data.
    /// </summary>
    internal class RegistryView : ViewControlBase
    {
        /// <summary>
        /// Display names matched by index to VSRegistryValues.Roots. The loop in
        /// ViewXmlModelChanged needs both arrays in the same order, with Roots at least this long.
        /// </summary>
        private static readonly string[] RootNames = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS", "User/Machine Hive" };
        private readonly SplitContainer panelRoot = new SplitContainer { Dock = DockStyle.Fill };
        private readonly TreeViewEditor treeRegistryEditor = new TreeViewEditor { Dock = DockStyle.Fill, HideSelection = false, LabelEdit = true };
        private readonly ListViewEditor listRegistryEditor = new ListViewEditor { Dock = DockStyle.Fill, View = View.Details, LabelEdit = true, FullRowSelect = true };
        private readonly ContextMenuStrip contextMenuKey = new ContextMenuStrip();
        private readonly ToolStripMenuItem newKeyToolStripMenuItem;
        private readonly ToolStripMenuItem newStringToolStripMenuItem;
        private readonly ToolStripMenuItem newIntegerToolStripMenuItem;
        private readonly ToolStripMenuItem deleteToolStripMenuItem;
        /// <summary>
        /// The key objects shown in the tree, used to find free names and replaced on each model
        /// change.
        /// </summary>
        private List<VSRegistryValues> keys = new List<VSRegistryValues>();

        public RegistryView()
        {
            listRegistryEditor.Columns.Add("Name", 160);
            listRegistryEditor.Columns.Add("Type", 80);
            listRegistryEditor.Columns.Add("Value", 200);
            newKeyToolStripMenuItem = new ToolStripMenuItem("New &Key", null, NewKeyClick);
            newStringToolStripMenuItem = new ToolStripMenuItem("New &String Value", null, delegate { NewValue(false); });
            newIntegerToolStripMenuItem = new ToolStripMenuItem("New &DWORD Value", null, delegate { NewValue(true); });
            deleteToolStripMenuItem = new ToolStripMenuItem("&Delete", null, DeleteClick);
            contextMenuKey.Items.AddRange(new ToolStripItem[] { newKeyToolStripMenuItem, newStringToolStripMenuItem, newIntegerToolStripMenuItem, deleteToolStripMenuItem });
            treeRegistryEditor.ContextMenuStrip = contextMenuKey;
            listRegistryEditor.ContextMenuStrip = contextMenuKey;
            panelRoot.Panel1.Controls.Add(treeRegistryEditor);
            panelRoot.Panel2.Controls.Add(listRegistryEditor);
            Controls.Add(panelRoot);
            // Gives the tree a third of the width but at least 100 pixels: a width of 600 gives
            // 200, and a width of 240 gives 100.
            Load += delegate { panelRoot.SplitterDistance = Math.Max(100, Width / 3); };
            treeRegistryEditor.AfterSelect += delegate { BuildValues(); };
            // Only nodes tagged with a key can be renamed; roots and the path nodes created for
            // intermediate parts cannot.
            treeRegistryEditor.BeforeLabelEdit += delegate(object sender, NodeLabelEditEventArgs e) { e.CancelEdit = !(e.Node.Tag is VSRegistryValues); };
            treeRegistryEditor.AfterLabelEdit += KeyRenamed;
        }

        internal override void InitializeView(WiXProjectParser wixModel, VsPaneBase parentPane)
        {
            base.InitializeView(wixModel, parentPane);
            WiXModel.ViewXmlModelChanged += ViewXmlModelChanged;
            // A tree selection clears the properties window, while a list selection shows the
            // properties of the selected values.
            treeRegistryEditor.PropertiesSetChanged += delegate { if (WiXModel.ViewManager != null) WiXModel.ViewManager.OnSelectionChanged(new object[0]); };
            listRegistryEditor.PropertiesSetChanged += delegate { if (WiXModel.ViewManager != null) WiXModel.ViewManager.OnSelectionChanged(listRegistryEditor.PropertiesForSelectedItems); };
        }

        private void ViewXmlModelChanged(int paneID, Dictionary<string, XmlDocument> documents)
        {
            // The event is raised for every pane, and only this view's pane is handled.
            if (paneID != Pane.ID)
                return;
            // A dirty model is rebuilt from the pane's documents before the keys are read from it.
            if (WiXModel.IsDirty)
            {
                WiXModel.Clear();
                foreach (KeyValuePair<string, XmlDocument> pair in documents)
                    WiXModel.AddWiXSourceFile(pair.Key, pair.Value);
                WiXModel.Parse();
            }
            keys = VSRegistryValues.Parse(WiXModel);
            treeRegistryEditor.StartLoadingXml();
            try
            {
                // Roots are added in RootNames order, and each key goes under the root whose
                // identifier equals its Root; a key with any other root gets no node.
                for (int i = 0; i < RootNames.Length; i++)
                {
                    TreeNode root = treeRegistryEditor.Nodes.Add(VSRegistryValues.Roots[i], RootNames[i]);
                    foreach (VSRegistryValues key in keys)
                        if (key.Root == VSRegistryValues.Roots[i])
                            AddKeyNode(root, key);
                }
            }
            finally
            {
                treeRegistryEditor.EndLoadingXml();
            }
            BuildValues();
        }

        /// <summary>
        /// The key's node under its root; the path's parts above it become plain key nodes.
        /// </summary>
        private TreeNode AddKeyNode(TreeNode root, VSRegistryValues key)
        {
            // Walks the key's parts down from the root, reusing a child whose text matches
            // ignoring case and adding one otherwise, so keys that share a prefix share nodes. For
            // root R and key Software\Foo it finds or adds Software (named R\Software), then Foo
            // (named R\Software\Foo), and tags Foo with the key.
            TreeNode node = root;
            string path = string.Empty;
            foreach (string part in key.Key.Split('\\'))
            {
                path = path.Length == 0 ? part : path + "\\" + part;
                TreeNode child = null;
                foreach (TreeNode candidate in node.Nodes)
                    if (string.Equals(candidate.Text, part, StringComparison.OrdinalIgnoreCase))
                        child = candidate;
                node = child ?? node.Nodes.Add(root.Name + "\\" + path, part);
            }
            node.Tag = key;
            return node;
        }

        private void BuildValues()
        {
            listRegistryEditor.StartLoadingXml();
            try
            {
                // Nothing is listed when no node is selected, or when the node is a root or a path
                // node without a key.
                VSRegistryValues key = treeRegistryEditor.SelectedNode != null ? treeRegistryEditor.SelectedNode.Tag as VSRegistryValues : null;
                if (key == null)
                    return;
                foreach (VSRegistryValueBase value in key)
                {
                    // An empty value name is the key's default value, shown as (Default).
                    ListViewItem item = listRegistryEditor.Items.Add(value.Name.Length == 0 ? "(Default)" : value.Name);
                    item.SubItems.Add(value.WiXValueType);
                    item.SubItems.Add(Convert.ToString(value.Value));
                    item.Tag = value;
                    // Keeps the item's name and value columns in step when the value is edited in
                    // the properties window.
                    value.PropertyChanged += delegate
                    {
                        item.Text = value.Name.Length == 0 ? "(Default)" : value.Name;
                        item.SubItems[2].Text = Convert.ToString(value.Value);
                    };
                }
            }
            finally
            {
                listRegistryEditor.EndLoadingXml();
            }
        }

        /// <summary>
        /// The key of the selected node (a root gives none).
        /// </summary>
        private string SelectedPath(out string root)
        {
            TreeNode node = treeRegistryEditor.SelectedNode;
            root = null;
            if (node == null)
                return null;
            List<string> parts = new List<string>();
            // Collects node texts from the selected node up to, but not including, its root. For a
            // root itself this gives an empty path with root still set, and the root's Name is the
            // identifier given in ViewXmlModelChanged.
            for (; node.Parent != null; node = node.Parent)
                parts.Insert(0, node.Text);
            root = node.Name;
            return string.Join("\\", parts.ToArray());
        }

        private void NewKeyClick(object sender, EventArgs e)
        {
            try
            {
                string root;
                string path = SelectedPath(out root);
                // Only an empty selection stops here; with a root selected the new key goes
                // directly under it.
                if (root == null)
                    return;
                string name = "New Key #1";
                // Tries New Key #1, then #2 and so on, until no known key under this root has that
                // path; with #1 and #2 taken it picks #3.
                for (int n = 2; keys.Exists(k => k.Root == root && k.Key == Join(path, name)); n++)
                    name = "New Key #" + n;
                VSRegistryValues key = new VSRegistryValues(WiXModel, root, Join(path, name));
                key.CreateKey();
                keys.Add(key);
                // The root node is looked up by its Name, which is the root identifier. The label
                // edit started below lets the user name the key, and KeyRenamed applies the new
                // name.
                TreeNode node = AddKeyNode(treeRegistryEditor.Nodes[root], key);
                treeRegistryEditor.SelectedNode = node;
                node.BeginEdit();
            }
            catch (Exception ex)
            {
                WiXModel.DoError(ex);
            }
        }

        private static string Join(string path, string name)
        {
            return string.IsNullOrEmpty(path) ? name : path + "\\" + name;
        }

        private void NewValue(bool integer)
        {
            try
            {
                string root;
                string path = SelectedPath(out root);
                // Values need a real key path, so a root or an empty selection is ignored.
                if (string.IsNullOrEmpty(path))
                    return;
                // A path node created only for an intermediate part has no key yet. A key is
                // created for its path and tagged on the node, so the value has somewhere to go.
                VSRegistryValues key = treeRegistryEditor.SelectedNode.Tag as VSRegistryValues;
                if (key == null)
                {
                    key = new VSRegistryValues(WiXModel, root, path);
                    keys.Add(key);
                    treeRegistryEditor.SelectedNode.Tag = key;
                }
                string name = "New Value #1";
                // Picks the first New Value #n not already used among the key's values.
                for (int n = 2; key.Exists(v => v.Name == name); n++)
                    name = "New Value #" + n;
                key.AddValue(name, integer);
                BuildValues();
            }
            catch (Exception ex)
            {
                WiXModel.DoError(ex);
            }
        }

        /// <summary>
        /// Deletes the selected values, or else the selected key with its values.
        /// </summary>
        private void DeleteClick(object sender, EventArgs e)
        {
            try
            {
                // Values are deleted only when the list has focus and a selection; otherwise the
                // selected tree key is deleted.
                if (listRegistryEditor.Focused && listRegistryEditor.SelectedItems.Count > 0)
                {
                    foreach (ListViewItem item in listRegistryEditor.SelectedItems)
                        ((VSRegistryValueBase)item.Tag).Delete();
                    BuildValues();
                    return;
                }
                TreeNode node = treeRegistryEditor.SelectedNode;
                VSRegistryValues key = node != null ? node.Tag as VSRegistryValues : null;
                if (key == null)
                    return;
                // The key is removed from the model, from the known keys and from the tree, in
                // that order.
                key.Delete();
                keys.Remove(key);
                node.Remove();
            }
            catch (Exception ex)
            {
                WiXModel.DoError(ex);
            }
        }

        private void KeyRenamed(object sender, NodeLabelEditEventArgs e)
        {
            VSRegistryValues key = e.Node.Tag as VSRegistryValues;
            // Nodes without a key are refused, and so are labels with a backslash, which would add
            // a path level. An empty label is refused too, as is a null one, which the tree view
            // passes when the edit is cancelled.
            if (key == null || string.IsNullOrEmpty(e.Label) || e.Label.Contains("\\"))
            {
                e.CancelEdit = true;
                return;
            }
            // Cuts the old last part off the full key and keeps the parent path with its trailing
            // backslash: key Software\Old with node text Old gives Software\, so a rename to New
            // gives Software\New.
            string path = key.Key.Substring(0, key.Key.Length - e.Node.Text.Length);
            key.Rename(path + e.Label);
        }
    }
}
