/*
 * Edits, stores and builds one custom bootstrapper prerequisite for a project. The constructor
 * lays out the product code and name boxes, a files tab and a schedules tab, then loads
 * MyPrerequisites.xml from the project's MyPrerequisites folder into them. Closing the form writes
 * the same XML back. Build checks the product code, has the files control and then each schedule
 * add their parts to a BootstrapperProduct, builds it into that folder and saves, reporting to the
 * results control. GetPrerequisites reads the product codes of packages already built there, and
 * Helpers converts file paths against a base path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Installer.Prerequisites.Manifests;
using ObroVik.Installer.WiXDesigner;

namespace ObroVik.Installer.Prerequisites
{
    /// <summary>
    /// The My Prerequisites dialog: the custom bootstrapper packages that a project develops.
    /// Each has a product code, a name, files (UILooseFiles) and schedules (UICustomSchedule);
    /// they are kept in the project's "MyPrerequisites" folder (MyPrerequisites.xml) and built
    /// there, each into a folder named by its product code.
    /// </summary>
    internal class PrerequisitesForm : Form
    {
        internal const string FolderName = "MyPrerequisites";
        internal const string SaveFileName = "MyPrerequisites.xml";
        private readonly TextBox productCode = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox productName = new TextBox { Dock = DockStyle.Top };
        private readonly UILooseFiles looseFiles = new UILooseFiles { Dock = DockStyle.Fill };
        private readonly ListBox schedules = new ListBox { Dock = DockStyle.Left, Width = 160, DisplayMember = "DisplayText" };
        private readonly Panel schedulePanel = new Panel { Dock = DockStyle.Fill };
        private readonly BuildResultsControl results = new BuildResultsControl { Dock = DockStyle.Bottom, Height = 150 };
        private readonly StatusBar statusBar = new StatusBar();

        /// <summary>
        /// Set on every constructor call, so it refers to the most recently created form.
        /// </summary>
        internal static PrerequisitesForm Instance { get; private set; }

        internal PrerequisitesForm(string projectDir)
        {
            Instance = this;
            ProjectProperties = new ProjectPropertiesInfo { ProjectDir = projectDir };
            Text = "My Prerequisites";
            Size = new System.Drawing.Size(640, 520);
            // The results control reports build progress through this form's own status bar.
            results.StatusBar = statusBar;

            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            TabPage files = new TabPage("Files");
            files.Controls.Add(looseFiles);
            TabPage schedulesPage = new TabPage("Schedules");
            Button addSchedule = new Button { Text = "Add Schedule", Dock = DockStyle.Bottom };
            addSchedule.Click += delegate { AddSchedule(); };
            // Docked controls are laid out from the last added to the first, so the Bottom button
            // takes the whole bottom edge, the Left list the remaining left side and the Fill
            // panel what is left; reordering these Adds changes the layout.
            schedulesPage.Controls.Add(schedulePanel);
            schedulesPage.Controls.Add(schedules);
            schedulesPage.Controls.Add(addSchedule);
            // The list items are the schedule controls themselves. Selecting one moves it into the
            // panel, and clearing first keeps only one schedule shown; with nothing selected the
            // panel stays empty.
            schedules.SelectedIndexChanged += delegate
            {
                schedulePanel.Controls.Clear();
                if (schedules.SelectedItem != null)
                    schedulePanel.Controls.Add((Control)schedules.SelectedItem);
            };
            tabs.TabPages.Add(files);
            tabs.TabPages.Add(schedulesPage);

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Button build = new Button { Text = "Build" };
            build.Click += delegate { Build(); };
            Button close = new Button { Text = "Close", DialogResult = DialogResult.OK };
            buttons.Controls.Add(build);
            buttons.Controls.Add(close);

            // The same docking order applies here. The status bar, added last, sits at the very
            // bottom, with the buttons and then the results above it. Each label, added after its
            // text box, sits above it, and the tabs, added first, fill the rest.
            Controls.Add(tabs);
            Controls.Add(productName);
            Controls.Add(new Label { Text = "Product name:", Dock = DockStyle.Top });
            Controls.Add(productCode);
            Controls.Add(new Label { Text = "Product code:", Dock = DockStyle.Top });
            Controls.Add(results);
            Controls.Add(buttons);
            Controls.Add(statusBar);
            // Loading runs only after every control exists, because it fills the text boxes and
            // adds schedules to the list.
            LoadPrerequisite();
            // Any close, the Close button included, writes the current contents back to
            // MyPrerequisites.xml.
            FormClosing += delegate { Save(); };
        }

        internal ProjectPropertiesInfo ProjectProperties { get; private set; }

        private string SavePath
        {
            // For a project directory C:\Proj this gives
            // C:\Proj\MyPrerequisites\MyPrerequisites.xml.
            get { return Path.Combine(Path.Combine(ProjectProperties.ProjectDir, FolderName), SaveFileName); }
        }

        internal UICustomSchedule AddSchedule()
        {
            // The schedule is given the list it lives in. Selecting it raises
            // SelectedIndexChanged, which shows it in the panel, and it is returned so the caller
            // can fill it.
            UICustomSchedule schedule = new UICustomSchedule(schedules) { Dock = DockStyle.Fill };
            schedules.Items.Add(schedule);
            schedules.SelectedItem = schedule;
            return schedule;
        }

        /// <summary>
        /// Reads the prerequisite kept in the project (its files and schedules through their
        /// controls).
        /// </summary>
        private void LoadPrerequisite()
        {
            // Without a saved file the dialog starts empty.
            if (!File.Exists(SavePath))
                return;
            XmlDocument document = new XmlDocument();
            document.Load(SavePath);
            XmlElement prerequisite = document.DocumentElement;
            productCode.Text = prerequisite.GetAttribute("ProductCode");
            productName.Text = prerequisite.GetAttribute("Name");
            // The files element is optional; each schedule element, in document order, becomes a
            // new schedule through AddSchedule.
            XmlElement files = prerequisite[UILooseFiles.SaveFileElementName];
            if (files != null)
                looseFiles.LoadFromFile(files);
            foreach (XmlElement schedule in prerequisite.SelectNodes(UICustomSchedule.SaveFileElementName))
                AddSchedule().LoadFromFile(schedule);
        }

        /// <summary>
        /// Keeps the prerequisite in the project.
        /// </summary>
        internal void Save()
        {
            XmlDocument document = new XmlDocument();
            XmlElement prerequisite = document.CreateElement("Prerequisite");
            prerequisite.SetAttribute("ProductCode", productCode.Text);
            prerequisite.SetAttribute("Name", productName.Text);
            document.AppendChild(prerequisite);
            looseFiles.SaveToFile(prerequisite);
            foreach (UICustomSchedule schedule in schedules.Items)
                schedule.SaveToFile(prerequisite);
            // The folder may not exist yet for a new project, and CreateDirectory does nothing
            // when it already does.
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            document.Save(SavePath);
        }

        /// <summary>
        /// Builds the bootstrapper package into the project's MyPrerequisites folder.
        /// </summary>
        internal bool Build()
        {
            results.StartBuild();
            try
            {
                // A blank or whitespace-only code fails here and is reported through the catch
                // like any other build error.
                if (productCode.Text.Trim().Length == 0)
                    throw new InvalidOperationException("The product code is required.");
                BootstrapperProduct root = new BootstrapperProduct(productCode.Text.Trim(), productName.Text.Trim());
                // Files first, then the schedules in list order, add their parts to the product
                // before it is built.
                looseFiles.Build(root.Product, root);
                foreach (UICustomSchedule schedule in schedules.Items)
                    schedule.Build(root.Product, root);
                // Builds into the MyPrerequisites folder, passing AddResults so that messages
                // appear in the results list; the returned folder is shown as the build location.
                DirectoryInfo built = root.Build(new DirectoryInfo(Path.Combine(ProjectProperties.ProjectDir, FolderName)), results.AddResults);
                // Saving happens only after a successful build, and an exception from Save also
                // lands in the catch, so Build then returns false.
                Save();
                results.SetBuildLocation(built);
                results.EndBuild();
                return true;
            }
            catch (Exception ex)
            {
                // The message goes to the results list and the full exception text to EndBuild.
                results.AddResults(ex.Message);
                results.EndBuild(false, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The product codes of the project's built custom prerequisites.
        /// </summary>
        internal static List<string> GetPrerequisites(string projectName, string projectDir, string vsVersion)
        {
            List<string> products = new List<string>();
            string folder = Path.Combine(projectDir, FolderName);
            if (!Directory.Exists(folder))
                return products;
            // Every product.xml at any depth counts, so each built package's folder is read.
            // Folders that give no code are skipped, and a missing MyPrerequisites folder gives an
            // empty list.
            foreach (string productFile in Directory.GetFiles(folder, "product.xml", SearchOption.AllDirectories))
            {
                string code = FormPrerequisites.ReadProductCode(Path.GetDirectoryName(productFile));
                if (!string.IsNullOrEmpty(code))
                    products.Add(code);
            }
            return products;
        }

        /// <summary>
        /// What the prerequisites' controls need to know of the project.
        /// </summary>
        internal class ProjectPropertiesInfo
        {
            internal string ProjectDir { get; set; }
        }
    }

    /// <summary>
    /// Paths of the prerequisites' files relative to the project.
    /// </summary>
    internal static class Helpers
    {
        internal static string RelativizePathIfPossible(string path, string basePath)
        {
            return CommonUtilities.RelativizePathIfPossible(path, basePath);
        }

        internal static string AbsolutePathFromRelative(string relativePath, string basePath)
        {
            // A null or empty relative path maps to the base path itself.
            return string.IsNullOrEmpty(relativePath) ? basePath : CommonUtilities.AbsolutePathIfPossible(relativePath, basePath);
        }
    }
}
