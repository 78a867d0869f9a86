/*
 * Lets the user pick one project of a solution and one output group, then reports the choice as a
 * project, a group and a "Project.Group" name. The constructor lists every group value above None.
 * Initialize must follow; it fills the combo in the order of the given projects, so the combo's
 * selected index also indexes the projects list. The properties compute everything from the
 * current selections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The Add Project Output Group dialog: a project of the solution and one of its output
    /// groups.
    /// </summary>
    internal class FormAddProjectOutput : Form
    {
        private readonly ComboBox comboProjects = new ComboBox();
        private readonly ListBox listGroups = new ListBox();
        private List<ProjectDescriptor> projects = new List<ProjectDescriptor>();

        public FormAddProjectOutput()
        {
            Text = "Add Project Output Group";
            Width = 360;
            Height = 300;
            comboProjects.DropDownStyle = ComboBoxStyle.DropDownList;
            comboProjects.Dock = DockStyle.Top;
            listGroups.Dock = DockStyle.Fill;
            foreach (OutputGroup group in Enum.GetValues(typeof(OutputGroup)))
                if (group > OutputGroup.None)
                    listGroups.Items.Add(group);
            listGroups.SelectedIndex = 0;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The list is added first because docking is laid out from the last-added control
            // back, so the combo and button take the edges and the list fills the rest.
            Controls.Add(listGroups);
            Controls.Add(comboProjects);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        internal void Initialize(List<ProjectDescriptor> solutionProjects)
        {
            // A null argument becomes an empty list, which keeps SelectedProject's indexing valid.
            projects = solutionProjects ?? new List<ProjectDescriptor>();
            comboProjects.Items.Clear();
            foreach (ProjectDescriptor project in projects)
                comboProjects.Items.Add(project.VsProject != null ? Path.GetFileNameWithoutExtension(project.VsProject.FullName) : project.Guid.ToString());
            if (comboProjects.Items.Count > 0)
                comboProjects.SelectedIndex = 0;
        }

        internal ProjectDescriptor SelectedProject
        {
            get { return comboProjects.SelectedIndex >= 0 ? projects[comboProjects.SelectedIndex] : null; }
        }

        internal OutputGroup SelectedGroup
        {
            get { return listGroups.SelectedItem is OutputGroup ? (OutputGroup)listGroups.SelectedItem : OutputGroup.None; }
        }

        /// <summary>
        /// The output's name, "Project.Group".
        /// </summary>
        internal string SelectedId
        {
            // Uses the combo's display text, so a project shown as Setup with group G gives
            // "Setup.G". The result is empty when either part is missing.
            get { return SelectedProject == null || SelectedGroup == OutputGroup.None ? string.Empty : comboProjects.SelectedItem + "." + SelectedGroup; }
        }
    }
}
