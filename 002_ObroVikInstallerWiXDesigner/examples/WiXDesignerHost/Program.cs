/*
 * Builds a form that plays the host's part around the WiX designer. VsShell opens the projects and
 * raises events, and handlers turn those into tool-window tabs and property-grid contents.
 * VsPackage then opens the designer on the first project's automation object. Menu items call back
 * into the shell and the designer. Closing the form closes the designer and disposes the package
 * before Main returns 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.Installer.WiXDesigner;
using VisualStudioStandIn;

namespace WiXDesignerHost
{
    /// <summary>
    /// Opens the .wixproj given on the command line in the WiX designer, as Visual Studio would:
    /// the designer's tool windows on the left, the properties window on the right, File > Save
    /// All (Ctrl+S) saves the edited sources, View opens the designer's other panes and the
    /// project's properties, Project > Make Localizable turns on the language transforms. Further
    /// project files join the solution; another argument selects that folder in the tree.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // Without a project path, the usage line goes to standard error and exit code 2 ends
            // the run before any window exists.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WiXDesignerHost.exe <project.wixproj> [other projects of the solution] [folder to select]");
                return 2;
            }
            Application.EnableVisualStyles();
            VsShell shell = new VsShell();
            Form form = new Form { Text = "WiX Designer - " + args[0], Size = new Size(1000, 640) };
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 700 };
            TabControl windows = new TabControl { Dock = DockStyle.Fill };
            PropertiesWindow properties = new PropertiesWindow { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(windows);
            split.Panel2.Controls.Add(properties);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("Save &All", null, delegate { shell.Documents.SaveAll(); }) { ShortcutKeys = Keys.Control | Keys.S });
            file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, delegate { form.Close(); }));
            menu.Items.Add(file);
            ToolStripMenuItem view = new ToolStripMenuItem("&View");
            menu.Items.Add(view);
            form.Controls.Add(split);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;

            // Each tool window gets its own tab; showing the frame selects that tab and a caption
            // change renames it. These handlers are attached before OpenDesigner runs, so windows
            // the designer creates also get tabs.
            shell.ToolWindowCreated += delegate(WindowFrame frame)
            {
                TabPage page = new TabPage(frame.Caption);
                frame.Control.Dock = DockStyle.Fill;
                page.Controls.Add(frame.Control);
                windows.TabPages.Add(page);
                frame.Shown += delegate { windows.SelectedTab = page; };
                frame.CaptionChanged += delegate { page.Text = frame.Caption; };
            };
            shell.SelectionChanged += delegate(object[] selected) { properties.Show(selected); };
            shell.PropertiesWindowShown += delegate { properties.Focus(); };

            WixProject project = shell.OpenProject(args[0]);
            string select = null;
            // Arguments after the first that end in "proj" (any case) open as further projects.
            // Any other argument becomes the folder to select, and a later one replaces an earlier
            // one. For example, "a.wixproj b.csproj Bin" opens both projects and selects "Bin".
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i].EndsWith("proj", StringComparison.OrdinalIgnoreCase))
                    shell.OpenProject(args[i]);
                else
                    select = args[i];
            }
            VsPackage package = new VsPackage(shell.ServiceProvider);
            VsWiXProject designer = package.OpenDesigner(project.Automation);
            foreach (string pane in new string[] { FileSystemPane.PaneName, CustomActionsPane.PaneName, "Registry" })
            {
                // The copy gives each menu item's delegate its own pane name.
                string name = pane;
                view.DropDownItems.Add(new ToolStripMenuItem(name, null, delegate { designer.ShowWindow(name, true, true); }));
            }
            view.DropDownItems.Add(new ToolStripMenuItem("Project &Properties", null, delegate { properties.Show(new object[] { designer.ProjectProperties }); }));
            ToolStripMenuItem projectMenu = new ToolStripMenuItem("&Project");
            projectMenu.DropDownItems.Add(new ToolStripMenuItem("Make &Localizable", null, delegate { designer.MakeProjectLocalizable(); }));
            menu.Items.Add(projectMenu);
            // The folder is matched by exact text among the direct children of the "NodeRoot" node
            // in the first TreeView found in the tabs. With no match nothing is selected; with
            // duplicates the last match wins.
            if (select != null)
            {
                TreeView tree = FindTree(windows);
                TreeNode[] nodes = tree != null ? tree.Nodes.Find("NodeRoot", false) : new TreeNode[0];
                if (nodes.Length > 0)
                    foreach (TreeNode node in nodes[0].Nodes)
                        if (node.Text == select)
                            tree.SelectedNode = node;
            }
            // The designer is closed on the project before the package that opened it is disposed.
            form.FormClosed += delegate { package.CloseDesigner(project.Automation); package.Dispose(); };
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// Searches depth first in control order and returns the first TreeView found, or null.
        /// </summary>
        private static TreeView FindTree(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                TreeView tree = child as TreeView ?? FindTree(child);
                if (tree != null)
                    return tree;
            }
            return null;
        }
    }
}
