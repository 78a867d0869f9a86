/*
 * Checks what the File System pane shows for the sample project, and that Save All drops the
 * unsaved mark from every pane caption.
 */
using System.Linq;
using System.Windows.Forms;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class FileSystemViewTests
    {
        [Fact]
        public void OpeningTheProjectShowsItsFoldersAndTheFilesOfTheSelectedFolder()
        {
            using (Designer designer = new Designer())
            {
                Assert.Equal(WiXProjectType.Product, designer.Model.ProjectType);
                // The model keeps its folders in the order Application Folder, User's Programs
                // Menu, User's Desktop, while the tree below lists the last two the other way
                // round.
                Assert.Equal(new[] { "Application Folder", "User's Programs Menu", "User's Desktop" }, designer.Model.FileSystem.Select(f => f.Name));

                TreeNode root = designer.Tree.Nodes[0];
                Assert.Equal("File System on Target Machine", root.Text);
                Assert.Equal(new[] { "Application Folder", "User's Desktop", "User's Programs Menu" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("Docs", root.Nodes[0].Nodes[0].Text);

                designer.Select("Application Folder");
                // Each row is checked as "name|type", the type being the first subitem, e.g.
                // "Docs|Folder".
                Assert.Equal(new[] { "Docs|Folder", "ReadMe.txt|File" },
                    designer.List.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text));
                designer.Select("User's Programs Menu");
                Assert.Equal(new[] { "Read Me|Shortcut" }, designer.List.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text));
            }
        }

        [Fact]
        public void SaveAllClearsThePanesUnsavedMark()
        {
            using (Designer designer = new Designer())
            {
                // Opening the Custom Actions pane makes a second frame, so the captions can be
                // checked across more than one pane.
                designer.ShowPane<Control>(CustomActionsPane.PaneName);
                designer.Select("Application Folder");
                designer.Click("folderToolStripMenuItem");
                // Adding a folder leaves at least one frame caption ending in " *".
                Assert.Contains(designer.Shell.Frames, f => f.Caption.EndsWith(" *"));

                Assert.Contains("New Folder #1", designer.SaveAndRead());
                // After saving, both captions are plain again and appear in the order File System,
                // then Custom Actions.
                Assert.Equal(new[] { FileSystemPane.PaneName, CustomActionsPane.PaneName }, designer.Shell.Frames.Select(f => f.Caption));
            }
        }
    }
}
