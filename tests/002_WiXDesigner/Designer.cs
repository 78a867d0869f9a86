using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Installer.WiXDesigner;
using VisualStudioStandIn;

namespace ObroVik.Tests.WiXDesigner
{
    /// <summary>
    /// The sample project of examples/Sample copied to a temporary folder and opened in the
    /// designer on the Visual Studio stand-in, its File System pane in a shown form.
    /// </summary>
    internal sealed class Designer : IDisposable
    {
        internal readonly string Folder;
        private readonly string root;
        internal readonly VsShell Shell = new VsShell();
        internal readonly WixProject Project;
        internal readonly VsPackage Package;
        internal readonly VsWiXProject WiXProject;
        internal readonly FileSystemView View;
        private readonly Form form = new Form();
        /// <summary>
        /// This is the Windows Forms timer, so it ticks on the UI thread whenever messages are
        /// pumped, including inside the modal loop of a dialog that a click opened.
        /// </summary>
        private readonly Timer dialogCatcher = new Timer { Interval = 100 };

        /// <summary>
        /// The texts of the message boxes shown (each is closed at once).
        /// </summary>
        internal readonly List<string> Messages = new List<string>();

        /// <summary>
        /// Answers the other modal dialogs that the designer opens.
        /// </summary>
        internal Action<Form> OnDialog;

        internal Designer(string wxs = null)
        {
            // Both projects go under the same root, keeping their relative placement from the
            // examples folder.
            root = Run.TempDir("wixdesigner-");
            Folder = Path.Combine(root, "Sample");
            CopyDirectory(Path.Combine(ExamplesFolder(), "Sample"), Folder);
            CopyDirectory(Path.Combine(ExamplesFolder(), "SampleLibrary"), Path.Combine(root, "SampleLibrary"));
            if (wxs != null)
                File.WriteAllText(Path.Combine(Folder, "Product.wxs"), wxs);
            // Subscribed before any project or the designer is opened, so tool windows created
            // while opening are docked in the form too.
            Shell.ToolWindowCreated += frame => { frame.Control.Dock = DockStyle.Fill; form.Controls.Add(frame.Control); };
            Project = Shell.OpenProject(Path.Combine(Folder, "Sample.wixproj"));
            Shell.OpenProject(Path.Combine(root, "SampleLibrary", "SampleLibrary.csproj"));
            Package = new VsPackage(Shell.ServiceProvider);
            WiXProject = Package.OpenDesigner(Project.Automation);
            // The cast throws if the File System pane's inner control is not a FileSystemView.
            View = (FileSystemView)WiXProject.Panes[FileSystemPane.PaneName].GetInnerControl();
            form.Show();
            // Processes pending messages so the form and its docked controls exist before a test
            // touches them.
            Application.DoEvents();
            dialogCatcher.Tick += delegate
            {
                // Iterates over a copy, because answering or closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
                {
                    // A modal dialog goes to OnDialog only while one is set; with no handler it
                    // stays open, while a message box is recorded and closed either way.
                    if (open.Modal && open.GetType().Name != "MessageBoxForm" && OnDialog != null)
                    {
                        OnDialog(open);
                        continue;
                    }
                    if (open.GetType().Name != "MessageBoxForm")
                        continue;
                    // The text is read from the message box form's non-public msgbox_text field.
                    Messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(open));
                    open.Close();
                }
            };
            dialogCatcher.Start();
        }

        internal WiXProjectParser Model { get { return WiXProject.WiXModel; } }
        internal string WxsPath { get { return Path.Combine(Folder, "Product.wxs"); } }
        internal TreeViewEditor Tree { get { return Field<TreeViewEditor>("treeFileSystemEditor"); } }
        internal ListViewEditor List { get { return Field<ListViewEditor>("listFileSystemEditor"); } }

        internal T Field<T>(string name)
        {
            return Field<T>(View, name);
        }

        internal object Call(string method, params object[] args)
        {
            return Call(View, method, args);
        }

        internal static object Call(object target, string method, params object[] args)
        {
            // Only non-public instance methods are found; for a public or missing name GetMethod
            // yields null and the Invoke throws. Overloaded names also throw.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        internal static T Field<T>(object target, string name)
        {
            // As with Call, only a non-public instance field of that name can be read.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Shows another pane of the designer (in the form) and returns its view.
        /// </summary>
        internal T ShowPane<T>(string name) where T : Control
        {
            T view = (T)(Control)WiXProject.ShowWindow(name, true, true).GetInnerControl();
            // Every pane is docked with Fill in the same form, so bringing this one to the front
            // makes it the visible one.
            view.BringToFront();
            Application.DoEvents();
            return view;
        }

        /// <summary>
        /// Runs the action while a dialog it opens is answered by choosing.
        /// </summary>
        internal void WithDialog(Action<Form> answer, Action action)
        {
            OnDialog = answer;
            try
            {
                action();
            }
            finally
            {
                // Cleared even when the action throws, so a later dialog is not answered by a
                // stale handler; a nested call leaves it null rather than restoring the outer
                // answer.
                OnDialog = null;
            }
        }

        /// <summary>
        /// Clicks a menu item of the view (by its field name).
        /// </summary>
        internal void Click(string menuItem)
        {
            Field<ToolStripMenuItem>(menuItem).PerformClick();
            // Lets the messages the click queued run before the caller checks the result.
            Application.DoEvents();
        }

        /// <summary>
        /// Selects the node of the tree with that text (at any depth).
        /// </summary>
        internal TreeNode Select(string text)
        {
            TreeNode node = Find(Tree.Nodes, text);
            Tree.SelectedNode = node;
            Application.DoEvents();
            return node;
        }

        /// <summary>
        /// Depth-first, parent before children, so with duplicate texts the first in that order
        /// wins. Returns null when none matches, and Select then clears the selection.
        /// </summary>
        internal static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text == text)
                    return node;
                TreeNode found = Find(node.Nodes, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// File > Save All, then the .wxs as saved.
        /// </summary>
        internal string SaveAndRead()
        {
            // Saves every open document, the designer's changes included, before the file on disk
            // is read.
            Shell.Documents.SaveAll();
            return File.ReadAllText(WxsPath);
        }

        public void Dispose()
        {
            // The timer stops first so no tick runs against forms being torn down. The folder is
            // deleted last, after the designer has closed.
            dialogCatcher.Dispose();
            Package.CloseDesigner(Project.Automation);
            Package.Dispose();
            form.Dispose();
            Directory.Delete(root, true);
        }

        internal static string ExamplesFolder()
        {
            return Path.Combine(Run.Root, "002_ObroVikInstallerWiXDesigner", "examples");
        }

        internal static XmlDocument Read(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        /// <summary>
        /// The prefixes the tests query by: w (WiX), adx (the designer's), iis and m (MSBuild).
        /// </summary>
        internal static XmlNamespaceManager Ns(XmlDocument document)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("w", VsWiXProject.WixNamespaceUri_V3);
            ns.AddNamespace("adx", "http://schemas.obrovik.com/wixdesigner");
            ns.AddNamespace("iis", IISSchema.TargetNamespace);
            ns.AddNamespace("m", "http://schemas.microsoft.com/developer/msbuild/2003");
            return ns;
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            // File.Copy does not overwrite, so the target folder must not already hold these
            // files. The fresh temporary root ensures this.
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyDirectory(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
