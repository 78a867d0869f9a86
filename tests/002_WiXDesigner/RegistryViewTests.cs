/*
 * Drives the registry pane of a designer session end to end. It opens the pane and reaches its
 * tree and list editors by field name through Designer.Field. It edits an existing value, adds a
 * key holding a new value, then saves and checks the written WiX XML through XPath under the
 * prefix Designer.Ns sets up. The list follows the selected tree node, so each step selects a node
 * before it touches the list.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class RegistryViewTests
    {
        [Fact]
        public void RegistryViewShowsAndEditsTheKeysAndValues()
        {
            using (Designer designer = new Designer())
            {
                RegistryView view = designer.ShowPane<RegistryView>("Registry");
                TreeViewEditor tree = Designer.Field<TreeViewEditor>(view, "treeRegistryEditor");
                ListViewEditor list = Designer.Field<ListViewEditor>(view, "listRegistryEditor");

                tree.SelectedNode = Designer.Find(tree.Nodes, "Sample");
                // Single() fails the test unless the Sample key holds exactly one value.
                ListViewItem shortcutValue = list.Items.Cast<ListViewItem>().Single();
                Assert.Equal(new[] { "ReadMeShortcut", "integer", "1" }, shortcutValue.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                ((VSRegistryValueBase)shortcutValue.Tag).Value = 5;

                tree.SelectedNode = tree.Nodes["HKLM"];
                // The handler is called with a null sender, as if from a click; the key it makes
                // must be named New Key #1, as the XPath below expects.
                Designer.Call(view, "NewKeyClick", null, System.EventArgs.Empty);
                Designer.Call(view, "NewValue", false);
                // The new key holds nothing else, so its new value is taken as the first list
                // item.
                VSRegistryValueBase added = (VSRegistryValueBase)list.Items[0].Tag;
                added.Name = "InstallDir";
                added.Value = "[TARGETDIR]";
                // The list text must follow the model's Name change with no refresh call.
                Assert.Equal("InstallDir", list.Items[0].Text);

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                Assert.NotNull(wxs.SelectSingleNode("//w:RegistryValue[@Name='ReadMeShortcut' and @Value='5']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:Component/w:RegistryKey[@Root='HKLM' and @Key='New Key #1' and @ForceCreateOnInstall='yes']", ns));
                XmlElement value = (XmlElement)wxs.SelectSingleNode("//w:Component/w:RegistryValue[@Root='HKLM' and @Key='New Key #1']", ns);
                Assert.Equal("InstallDir|string|[TARGETDIR]", value.GetAttribute("Name") + "|" + value.GetAttribute("Type") + "|" + value.GetAttribute("Value"));
                // The Component holding the new value must also be referenced by its Id from a
                // ComponentRef.
                Assert.NotNull(wxs.SelectSingleNode("//w:ComponentRef[@Id='" + ((XmlElement)value.ParentNode).GetAttribute("Id") + "']", ns));
            }
        }
    }
}
