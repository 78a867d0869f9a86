/*
 * Drives the installer designer's custom actions editor through its menu and drag-and-drop
 * handlers, then saves the project and checks the WiX source it writes. Each action is added by
 * selecting a stage node, invoking the add handler and answering the item picker with a folder and
 * file. Chain reduces every Custom element of InstallExecuteSequence to one string. The tests
 * compare these strings to show which action each custom action follows, whether it is deferred or
 * rollback, and its condition.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class CustomActionsViewTests
    {
        /// <summary>
        /// Answers the Select Item in Project dialog with a file of the Application Folder or its
        /// Docs subfolder.
        /// </summary>
        private static System.Action<Form> Choose(string folder, string file)
        {
            return form =>
            {
                TreeView folders = form.Controls.OfType<TreeView>().First();
                folders.SelectedNode = Designer.Find(folders.Nodes, folder);
                ListBox files = form.Controls.OfType<ListBox>().First();
                files.SelectedItem = files.Items.Cast<VSBaseFile>().First(f => f.Name == file);
                form.DialogResult = DialogResult.OK;
            };
        }

        private static void Add(Designer designer, CustomActionsView view, string stage, string folder, string file)
        {
            // The new action lands under whichever stage node is selected, so the selection is set
            // before the add handler opens the dialog.
            TreeViewEditor tree = Designer.Field<TreeViewEditor>(view, "treeCustomActionsEditor");
            tree.SelectedNode = Designer.Find(tree.Nodes, stage);
            designer.WithDialog(Choose(folder, file), () => Designer.Call(view, "addCustomActionToolStripMenuItem_Click", null, System.EventArgs.Empty));
        }

        private static string[] Chain(XmlDocument wxs)
        {
            XmlNamespaceManager ns = Designer.Ns(wxs);
            // Each Custom element becomes "After>Execute:condition", with Execute read from the
            // CustomAction element named by its Action attribute, for example
            // "StartServices>deferred:$LicenseComponent>2".
            return wxs.SelectNodes("//w:InstallExecuteSequence/w:Custom", ns).Cast<XmlElement>()
                .Select(c => c.GetAttribute("After") + ">" + ((XmlElement)wxs.SelectSingleNode("//w:CustomAction[@Id='" + c.GetAttribute("Action") + "']", ns)).GetAttribute("Execute") + ":" + c.InnerText).ToArray();
        }

        [Fact]
        public void CustomActionsAreAddedMovedAndDeletedInTheSequence()
        {
            using (Designer designer = new Designer())
            {
                CustomActionsView view = designer.ShowPane<CustomActionsView>(CustomActionsPane.PaneName);
                TreeViewEditor tree = Designer.Field<TreeViewEditor>(view, "treeCustomActionsEditor");
                Add(designer, view, "Install", "Application Folder", "ReadMe.txt");
                Add(designer, view, "Install", "Docs", "License.txt");
                Add(designer, view, "Commit", "Application Folder", "ReadMe.txt");
                // The two install actions appear under Install in the order they were added; the
                // commit action sits under its own stage.
                Assert.Equal(new[] { "ReadMe.txt", "License.txt" }, Designer.Find(tree.Nodes, "Install").Nodes.Cast<TreeNode>().Select(n => n.Text));

                tree.SelectedNode = Designer.Find(tree.Nodes, "License.txt");
                // Moving License.txt up makes it the first install action. Deleting the commit
                // action leaves two Custom elements and two CustomAction elements in the saved
                // source.
                Designer.Call(view, "moveUpToolStripMenuItem_Click", null, System.EventArgs.Empty);
                tree.SelectedNode = Designer.Find(tree.Nodes, "Commit").Nodes[0];
                Designer.Call(view, "deleteToolStripMenuItem_Click", null, System.EventArgs.Empty);

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                string[] chain = Chain(wxs);
                Assert.Equal(2, chain.Length);
                // The first install action is chained after StartServices and the other after a
                // different action, each with a condition on its own component.
                Assert.Equal("StartServices>deferred:$LicenseComponent>2", chain.Single(c => c.StartsWith("StartServices")));
                Assert.EndsWith(">deferred:$ReadMeComponent>2", chain.Single(c => !c.StartsWith("StartServices")));
                Assert.Equal(2, wxs.GetElementsByTagName("CustomAction").Count);
                Assert.Empty(designer.Messages);
            }
        }

        [Fact]
        public void AnUninstallActionIsChainedAfterMsiUnpublishAssembliesBeforeAndAfterAMoveAndNamedAsTheFileShows()
        {
            using (Designer designer = new Designer())
            {
                // The file is renamed in the model before any action is added, so the actions show
                // Notes.txt while the condition still names $ReadMeComponent.
                designer.Model.FileSystem[0].Files.Single(f => f.Name == "ReadMe.txt").Name = "Notes.txt";
                CustomActionsView view = designer.ShowPane<CustomActionsView>(CustomActionsPane.PaneName);
                TreeViewEditor tree = Designer.Field<TreeViewEditor>(view, "treeCustomActionsEditor");
                Add(designer, view, "Install", "Docs", "License.txt");
                Add(designer, view, "Install", "Application Folder", "Notes.txt");
                Add(designer, view, "Uninstall", "Application Folder", "Notes.txt");
                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                // The uninstall action is chained after MsiUnpublishAssemblies, with an equality
                // condition on the component instead of the comparison the install actions use.
                Assert.Contains("MsiUnpublishAssemblies>deferred:$ReadMeComponent=2", Chain(wxs));
                XmlNamespaceManager ns = Designer.Ns(wxs);
                // Every action carries its shown file name in adx:VSName, so the renamed file
                // appears twice.
                Assert.Equal(new[] { "License.txt", "Notes.txt", "Notes.txt" }, wxs.SelectNodes("//@adx:VSName", ns).Cast<XmlAttribute>().Select(a => a.Value).OrderBy(n => n));

                tree.SelectedNode = Designer.Find(Designer.Find(tree.Nodes, "Install").Nodes, "Notes.txt");
                Designer.Call(view, "moveUpToolStripMenuItem_Click", null, System.EventArgs.Empty);
                // After Notes.txt is moved above License.txt and the project is saved again, the
                // uninstall chain is unchanged and Notes.txt is now the action after
                // StartServices.
                wxs.LoadXml(designer.SaveAndRead());
                Assert.Contains("MsiUnpublishAssemblies>deferred:$ReadMeComponent=2", Chain(wxs));
                Assert.Contains("StartServices>deferred:$ReadMeComponent>2", Chain(wxs));
            }
        }

        [Fact]
        public void DraggingToUninstallRewritesTheConditionAndTheChain()
        {
            using (Designer designer = new Designer())
            {
                CustomActionsView view = designer.ShowPane<CustomActionsView>(CustomActionsPane.PaneName);
                TreeViewEditor tree = Designer.Field<TreeViewEditor>(view, "treeCustomActionsEditor");
                Add(designer, view, "Install", "Application Folder", "ReadMe.txt");
                Add(designer, view, "Rollback", "Docs", "License.txt");
                ((VSCustomActionBase)Designer.Find(tree.Nodes, "ReadMe.txt").Tag).Condition = "VersionNT";

                TreeNode uninstall = Designer.Find(tree.Nodes, "Uninstall");
                // DragEventArgs takes screen coordinates, so a point 2 pixels inside the Uninstall
                // node's bounds is converted from the tree's client coordinates.
                Point point = tree.PointToScreen(new Point(uninstall.Bounds.X + 2, uninstall.Bounds.Y + 2));
                Designer.Call(view, "treeCustomActionsEditor_DragDrop", tree,
                    new DragEventArgs(new DataObject(Designer.Find(tree.Nodes, "ReadMe.txt")), 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.Move));

                Assert.Equal("ReadMe.txt", Assert.Single(uninstall.Nodes.Cast<TreeNode>()).Text);
                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                string[] chain = Chain(wxs);
                // The rollback action keeps Execute rollback and, with ReadMe.txt moved out, is
                // the only action after StartServices. The moved action's own condition,
                // VersionNT, is joined to the uninstall condition with AND.
                Assert.Equal("StartServices>rollback:$LicenseComponent>2", chain.Single(c => c.StartsWith("StartServices")));
                Assert.EndsWith(">deferred:$ReadMeComponent=2 AND VersionNT", chain.Single(c => !c.StartsWith("StartServices")));
            }
        }
    }
}
