/*
 * Drives the File System editor's commands through the Designer harness and checks where each one
 * lands in the saved project. Each test clicks menu items, calls handlers by name with
 * Designer.Call, or fills in a dialog through WithDialog. It then saves, parses the text with
 * Designer.Read and queries it by XPath with prefixes from Designer.Ns. Assertions cover the saved
 * .wxs and .wixproj as well as the tree and list the editor shows, and several tests also require
 * designer.Messages to stay empty. The Drop and AddSampleModule helpers are shared, and
 * AddSampleModule needs msibuild to exit with 0 before the file dialog opens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    /// <summary>
    /// The File System view's commands: each reaches the .wxs, which is read back after File >
    /// Save All.
    /// </summary>
    [Collection("WiXDesigner")]
    public class FileSystemCommandTests
    {
        /// <summary>
        /// Adds one special folder and one custom folder from the root menu. Both must be saved
        /// directly under TARGETDIR and shown in the tree. The custom folder is matched by its
        /// adx:VSName rather than an Id.
        /// </summary>
        [Fact]
        public void RootMenuAddsSpecialAndCustomFolders()
        {
            using (Designer designer = new Designer())
            {
                designer.Click("fontsFolderToolStripMenuItem");
                designer.Click("customFolderToolStripMenuItem");

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                Assert.NotNull(wxs.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Directory[@Id='FontsFolder']", Designer.Ns(wxs)));
                Assert.NotNull(wxs.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Directory[@adx:VSName='Custom Folder #1']", Designer.Ns(wxs)));
                Assert.NotNull(Designer.Find(designer.Tree.Nodes, "Fonts Folder"));
                Assert.NotNull(Designer.Find(designer.Tree.Nodes, "Custom Folder #1"));
                Assert.Empty(designer.Messages);
            }
        }

        [Fact]
        public void FolderMenuAddsFolderAndShortcutRenamesAndDeletes()
        {
            using (Designer designer = new Designer())
            {
                // Selecting Application Folder makes it the parent of the new folder. The XPath
                // below finds New Folder #1 directly under TARGETDIR, so that folder maps to
                // TARGETDIR in this project.
                designer.Select("Application Folder");
                designer.Click("folderToolStripMenuItem");
                TreeNode added = designer.Tree.SelectedNode;
                Assert.Equal("New Folder #1", added.Text);
                // The handler is called with the folder item while New Folder #1 is selected,
                // which nests a second folder under it and leaves that one selected. Its model
                // object, reached through the node's Tag, is then renamed to Images.
                designer.Call("CommonFolderMenuItemClick", designer.Field<ToolStripMenuItem>("folderToolStripMenuItem"), System.EventArgs.Empty);
                ((VSBaseFolder)designer.Tree.SelectedNode.Tag).Name = "Images";
                // Called with the shortcut item on the selected Images folder, the handler adds
                // "Shortcut to Images". It is saved as a Shortcut inside a Component of the Images
                // directory itself.
                designer.Call("CommonFolderMenuItemClick", designer.Field<ToolStripMenuItem>("createShortcutToToolStripMenuItem"), System.EventArgs.Empty);
                designer.Select("Docs");
                // Deleting Docs removes the DocsFolder directory, and the last assertion also
                // expects the LicenseComponent reference to be gone from the feature.
                designer.Click("deleteToolStripMenuItem");

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                XmlNode newFolder = wxs.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Directory[@Name='New Folder #1']", ns);
                Assert.NotNull(newFolder.SelectSingleNode("w:Directory[@Name='Images']", ns));
                XmlNode shortcut = wxs.SelectSingleNode("//w:Directory[@Name='Images']/w:Component/w:Shortcut", ns);
                Assert.Equal("Shortcut to Images", shortcut.Attributes["Name"].Value);
                // The shortcut's own component Id is taken from its parent element so the next
                // query can require a ComponentRef for it in a Feature.
                string componentId = shortcut.ParentNode.Attributes["Id"].Value;
                Assert.NotNull(wxs.SelectSingleNode("//w:Feature/w:ComponentRef[@Id='" + componentId + "']", ns));
                Assert.Null(wxs.SelectSingleNode("//w:Directory[@Id='DocsFolder']", ns));
                Assert.Null(wxs.SelectSingleNode("//w:ComponentRef[@Id='LicenseComponent']", ns));
            }
        }

        /// <summary>
        /// Covers two ways into a folder: files dropped from disk through DoHandleDroppedFiles, and
        /// items dragged inside the editor through the tree's DragDrop handler.
        /// </summary>
        [Fact]
        public void DroppedFilesAndDraggedItemsGoIntoTheTargetFolder()
        {
            using (Designer designer = new Designer())
            {
                // The source files live under the project folder (Dropped\Sub\a.txt and
                // Dropped\b.txt), so b.txt is expected with the relative Source 'Dropped\b.txt'.
                string dropped = Path.Combine(designer.Folder, "Dropped");
                Directory.CreateDirectory(Path.Combine(dropped, "Sub"));
                File.WriteAllText(Path.Combine(dropped, "Sub", "a.txt"), "a");
                File.WriteAllText(Path.Combine(dropped, "b.txt"), "b");
                TreeNode desktop = Designer.Find(designer.Tree.Nodes, "User's Desktop");
                // Folders and files go in as separate lists, along with the target node and its
                // model object. The Sub folder becomes a Directory named Sub holding a.txt under
                // DesktopFolder.
                designer.Call("DoHandleDroppedFiles", desktop, desktop.Tag, new List<string> { Path.Combine(dropped, "Sub") }, new List<string> { Path.Combine(dropped, "b.txt") });

                designer.Select("Application Folder");
                ListViewItem readMe = designer.List.Items.Cast<ListViewItem>().First(i => i.Text == "ReadMe.txt");
                // Only ReadMe.txt is selected, so the DataObject built from SelectedItems carries
                // just that item when it is dropped onto Docs.
                readMe.Selected = true;
                Drop(designer, new DataObject(designer.List.SelectedItems), Designer.Find(designer.Tree.Nodes, "Docs"));
                // The Docs node is then dragged onto User's Desktop with ReadMe inside it. The
                // last assertion finds no Component left under TARGETDIR, so the item moved rather
                // than being copied.
                Drop(designer, new DataObject(Designer.Find(designer.Tree.Nodes, "Docs")), desktop);

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                XmlNode desktopDir = wxs.SelectSingleNode("//w:Directory[@Id='DesktopFolder']", ns);
                Assert.NotNull(desktopDir.SelectSingleNode("w:Component/w:File[@Name='b.txt' and @Source='Dropped\\b.txt']", ns));
                Assert.NotNull(desktopDir.SelectSingleNode("w:Directory[@Name='Sub']/w:Component/w:File[@Name='a.txt']", ns));
                Assert.NotNull(desktopDir.SelectSingleNode("w:Directory[@Id='DocsFolder']/w:Component/w:File[@Id='ReadMe']", ns));
                Assert.Null(wxs.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Component", ns));
            }
        }

        /// <summary>
        /// Calls treeFileSystemEditor_DragDrop with a DragEventArgs aimed at the target. The event
        /// carries only screen coordinates, so the handler must find the target from the point.
        /// EnsureVisible runs first so that Bounds is an on-screen position. The point two pixels
        /// inside the node's corner is then converted from tree coordinates with PointToScreen.
        /// </summary>
        private static void Drop(Designer designer, IDataObject data, TreeNode target)
        {
            target.EnsureVisible();
            Point point = designer.Tree.PointToScreen(new Point(target.Bounds.X + 2, target.Bounds.Y + 2));
            designer.Call("treeFileSystemEditor_DragDrop", designer.Tree, new DragEventArgs(data, 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        [Fact]
        public void ConvertingTheApplicationFolderMakesAWebSetup()
        {
            // A minimal product: an empty TARGETDIR and an empty Complete feature, so everything
            // asserted below comes from the conversion.
            string wxs = "<?xml version='1.0' encoding='utf-8'?><Wix xmlns='http://schemas.microsoft.com/wix/2006/wi'>" +
                "<Product Id='*' Name='Web' Language='1033' Version='1.0.0.0' Manufacturer='M' UpgradeCode='{0E3C1B7A-3C1E-4D55-9E70-2B9B1C6A4F22}'>" +
                "<Package InstallerVersion='200' Compressed='yes' /><MediaTemplate EmbedCab='yes' />" +
                "<Directory Id='TARGETDIR' Name='SourceDir' /><Feature Id='Complete' Level='1' /></Product></Wix>";
            using (Designer designer = new Designer(wxs))
            {
                // The WIX environment variable is set from the WixTools entry in the Designer
                // assembly's metadata; First throws if that entry is absent.
                string wix = typeof(Designer).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
                    .Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "WixTools").Value;
                System.Environment.SetEnvironmentVariable("WIX", wix);

                designer.Select("Application Folder");
                designer.Call("CommonFolderMenuItemClick", designer.Field<ToolStripMenuItem>("convertToWebStripMenuItem"), System.EventArgs.Empty);

                XmlDocument saved = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(saved);
                // After the conversion, the root's first child is renamed Web Application Folder.
                Assert.Equal("Web Application Folder", designer.Tree.Nodes[0].Nodes[0].Text);
                // The saved product gains a WebSite with Id TARGETSITE, a WebVirtualDir component
                // under TARGETDIR, an IISROOT property carrying a VSName, and a DIRCA_TARGETDIR
                // custom action. The .wixproj gains the WixIIsExtension reference.
                Assert.NotNull(saved.SelectSingleNode("//w:Product/iis:WebSite[@Id='TARGETSITE']", ns));
                Assert.NotNull(saved.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Component/iis:WebVirtualDir", ns));
                Assert.NotNull(saved.SelectSingleNode("//w:Property[@Id='IISROOT' and @adx:VSName]", ns));
                Assert.NotNull(saved.SelectSingleNode("//w:InstallExecuteSequence/w:Custom[@Action='DIRCA_TARGETDIR']", ns));
                string wixproj = File.ReadAllText(Path.Combine(designer.Folder, "Sample.wixproj"));
                Assert.Contains("<WixExtension Include=\"WixIIsExtension\">", wixproj);
                Assert.Empty(designer.Messages);
            }
        }

        [Fact]
        public void AddingAProjectOutputWritesTheReferenceTheHarvestAndTheFolder()
        {
            using (Designer designer = new Designer())
            {
                designer.Select("Application Folder");
                // The callback fills in the project output dialog: the first ComboBox chooses the
                // project and the first ListBox the output group. Setting DialogResult to OK
                // closes the modal form, and only then does the menu click return.
                designer.WithDialog(form =>
                {
                    ComboBox projects = form.Controls.OfType<ComboBox>().First();
                    projects.SelectedItem = "SampleLibrary";
                    form.Controls.OfType<ListBox>().First().SelectedItem = OutputGroup.Binaries;
                    form.DialogResult = DialogResult.OK;
                }, () => designer.Click("projectOutputToolStripMenuItem"));

                // The list shows the output as "<group> from <project>", here "Binaries from
                // SampleLibrary", with a VSProjectOutputVDProj as its Tag.
                Assert.Contains(designer.List.Items.Cast<ListViewItem>(), i => i.Text == "Binaries from SampleLibrary" && i.Tag is VSProjectOutputVDProj);
                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                // The Directory and the ComponentGroupRef share the Id "<project>.<group>", here
                // SampleLibrary.Binaries.
                Assert.NotNull(wxs.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Directory[@Id='SampleLibrary.Binaries']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:Feature/w:ComponentGroupRef[@Id='SampleLibrary.Binaries']", ns));
                XmlDocument wixproj = new XmlDocument();
                wixproj.Load(Path.Combine(designer.Folder, "Sample.wixproj"));
                XmlNamespaceManager msbuild = Designer.Ns(wixproj);
                XmlElement reference = (XmlElement)wixproj.SelectSingleNode("//m:ProjectReference", msbuild);
                // Slashes are turned into backslashes so the comparison holds whichever separator
                // the writer used.
                Assert.Equal(@"..\SampleLibrary\SampleLibrary.csproj", reference.GetAttribute("Include").Replace('/', '\\'));
                // Name, RefProjectOutputGroups and Project are joined with '|' so one assertion
                // checks all three child elements of the reference.
                Assert.Equal("SampleLibrary|Binaries|{3D5E8C21-7B4A-4F0E-9A61-5C2B8E7F1D30}",
                    reference["Name"].InnerText + "|" + reference["RefProjectOutputGroups"].InnerText + "|" + reference["Project"].InnerText);
                // The harvest runs as a HeatProject task inside BeforeBuild, with a per-project
                // XSLT\_SampleLibrary.xml written beside it.
                Assert.NotNull(wixproj.SelectSingleNode("//m:Target[@Name='BeforeBuild']/m:HeatProject", msbuild));
                Assert.True(File.Exists(Path.Combine(designer.Folder, "XSLT", "_SampleLibrary.xml")));
                // The harvest's transforms: the project output passes heat's fragment on unchanged.
                System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
                transform.Load(Path.Combine(designer.Folder, "XSLT", "XslProjectOutput.xslt"));
                XmlDocument heat = Designer.Read("<Wix xmlns='http://schemas.microsoft.com/wix/2006/wi'><Fragment><ComponentGroup Id='SampleLibrary.Binaries' /></Fragment></Wix>");
                StringWriter harvested = new StringWriter();
                transform.Transform(heat, null, harvested);
                // Both sides are reparsed and compared by DocumentElement.OuterXml, so any XML
                // declaration the transform writes does not count.
                Assert.Equal(heat.DocumentElement.OuterXml, Designer.Read(harvested.ToString()).DocumentElement.OuterXml);
                // XslRegisterForCOM.xslt is also listed as Content in the .wixproj.
                Assert.Contains(@"<Content Include=""XSLT\XslRegisterForCOM.xslt"" />", File.ReadAllText(Path.Combine(designer.Folder, "Sample.wixproj")));
                Assert.Empty(designer.Messages);
            }
        }

        /// <summary>
        /// Builds the README's SampleModule.msm in the project folder and adds it through Add Merge Module...
        /// </summary>
        private static void AddSampleModule(Designer designer)
        {
            // The .idt tables come from the examples folder, and msibuild writes SampleModule.msm
            // into the project folder; the assertion requires exit code 0.
            string idt = Path.Combine(Designer.ExamplesFolder(), "SampleModule");
            // Mono's file dialog opens on the Desktop folder and stops with a message box where there is none.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", designer.Folder);
            Assert.Equal(0, Run.Program("msibuild", "SampleModule.msm -i \"" + Path.Combine(idt, "ModuleSignature.idt") + "\" \"" + Path.Combine(idt, "ModuleDependency.idt") + "\"", designer.Folder, out string output));
            designer.WithDialog(form =>
            {
                // The path is typed into the first editable (DropDown style) ComboBox, and the
                // button labelled Open is pressed to accept it.
                form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.Combine(designer.Folder, "SampleModule.msm");
                form.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            }, () => designer.Click("addMergeModuleToolStripMenuItem"));
        }

        [Fact]
        public void AddingAMergeModuleWritesTheMergeAndShowsItsDependencies()
        {
            using (Designer designer = new Designer())
            {
                AddSampleModule(designer);

                // After the add, the module's node is selected. Its VSMergeModule's WiXElement.Id
                // links the Merge element and the feature's MergeRef.
                VSMergeModule module = (VSMergeModule)designer.Tree.SelectedNode.Tag;
                Assert.Equal("SampleModule", designer.Tree.SelectedNode.Text);
                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                // SourceFile has no folder part because the .msm sits in the project folder
                // itself.
                Assert.NotNull(wxs.SelectSingleNode("//w:Directory[@Id='TARGETDIR']/w:Merge[@Id='" + module.WiXElement.Id + "' and @SourceFile='SampleModule.msm']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:Feature/w:MergeRef[@Id='" + module.WiXElement.Id + "']", ns));

                string[] shown = null;
                // The Dependencies editor is opened through a DependenciesTests.Context on the
                // module. Its first ListView is read as "name version" strings before the form is
                // closed with OK.
                designer.WithDialog(form =>
                {
                    shown = form.Controls.OfType<ListView>().First().Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
                    form.DialogResult = DialogResult.OK;
                }, () => { DependenciesTests.Context context = new DependenciesTests.Context(module, "Dependencies"); new DependenciesPropertyEditor().EditValue(context, context, null); });
                // Two dependencies are expected. The second has an empty version, which leaves a
                // trailing space in its string.
                Assert.Equal(new[] { "SampleRuntime.8E6D3B3A_1C2D_4E5F_8A9B_0C1D2E3F4A5B 2.0.0.0", "SharedHelper.11111111_2222_3333_4444_555555555555 " }, shown);
                Assert.Empty(designer.Messages);
            }
        }

        /// <summary>
        /// Here the project is itself a merge module, so the added .msm must become a reference
        /// rather than a Merge.
        /// </summary>
        [Fact]
        public void AModuleThatReferencesAMergeModuleCompilesInCandleAndShowsTheReferenceReopened()
        {
            const string module = @"<?xml version='1.0' encoding='utf-8'?>
<Wix xmlns='http://schemas.microsoft.com/wix/2006/wi'>
  <Module Id='SampleLib' Language='0' Version='1.0.0.0'>
    <Package Id='{6A2C8E14-3B5D-4F7A-9C1E-2D4B6F8A0C13}' Manufacturer='Sample Company' InstallerVersion='200' />
    <Directory Id='TARGETDIR' Name='SourceDir'>
      <Component Id='ReadMeComponent' Guid='{5B0B7C7E-8A0E-4C4B-A2D4-60B1E6B4A001}'><File Id='ReadMe' Name='ReadMe.txt' Source='Files\ReadMe.txt' KeyPath='yes' /></Component>
    </Directory>
  </Module>
</Wix>";
            // The saved text is kept outside the first using so a second Designer can reopen it
            // after the first is disposed.
            string saved;
            using (Designer designer = new Designer(module))
            {
                AddSampleModule(designer);
                // Inside a Module the node's Tag is a VSMergeModuleReference, and it is saved as a
                // Dependency with a RequiredId instead of a Merge element.
                Assert.IsType<VSMergeModuleReference>(designer.Tree.SelectedNode.Tag);
                Assert.Equal("SampleModule", designer.Tree.SelectedNode.Text);
                saved = designer.SaveAndRead();
                XmlDocument wxs = Designer.Read(saved);
                Assert.NotNull(wxs.SelectSingleNode("//w:Module/w:Dependency[@RequiredId='SampleModule.4F1A2B3C_5D6E_4F70_8192_A3B4C5D6E7F8']", Designer.Ns(wxs)));

                // VDWExtension.dll is copied into the project folder because candle runs there
                // with -ext ./VDWExtension.dll. candle's output becomes the assertion message if
                // the exit code is not 0.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VDWExtension.dll"), Path.Combine(designer.Folder, "VDWExtension.dll"));
                string tools = typeof(Designer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "WixTools").Value;
                Assert.True(0 == Run.Program(Path.Combine(tools, "candle.exe"), "-nologo -ext ./VDWExtension.dll Product.wxs -out Product.wixobj", designer.Folder, out string candle), candle);
                Assert.Empty(designer.Messages);
            }
            // Reopening the saved text must rebuild the same VSMergeModuleReference for the
            // SampleModule node.
            using (Designer reopened = new Designer(saved))
                Assert.IsType<VSMergeModuleReference>(Designer.Find(reopened.Tree.Nodes, "SampleModule").Tag);
        }

        /// <summary>
        /// The sample project starts with three folders. Fonts and Temp bring it to five without
        /// any message, so the Windows folder is the sixth. It is refused: the count stays at 5, a
        /// single trial message appears, and WindowsFolder never reaches the saved text.
        /// </summary>
        [Fact]
        public void TheTrialRefusesASixthFolder()
        {
            using (Designer designer = new Designer())
            {
                designer.Click("fontsFolderToolStripMenuItem");
                designer.Click("tempFolderToolStripMenuItem");
                Assert.Empty(designer.Messages);
                designer.Click("windowsFolderToolStripMenuItem");

                Assert.Equal(5, designer.Model.FileSystem.Count);
                Assert.StartsWith("You are using a 7-days Trial version", Assert.Single(designer.Messages));
                Assert.DoesNotContain("WindowsFolder", designer.SaveAndRead());
            }
        }
    }
}
