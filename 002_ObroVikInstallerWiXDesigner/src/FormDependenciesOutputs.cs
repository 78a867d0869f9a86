/*
 * A read-only dialog that lists names with their versions in two columns, filled by Initialize.
 */
using System.Windows.Forms;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Shows, read-only, what an output, assembly or merge module depends on, with versions.
    /// </summary>
    internal class FormDependenciesOutputs : Form
    {
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public FormDependenciesOutputs()
        {
            Size = new System.Drawing.Size(420, 300);
            list.Columns.Add("Name", 260);
            list.Columns.Add("Version", 120);
            Button close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(close);
            AcceptButton = close;
        }

        /// <summary>
        /// Clears the list first, so a second call replaces the rows rather than appending. A null
        /// dependency array only sets the title.
        /// </summary>
        internal void Initialize(string name, string[] dependencies, string[] versions)
        {
            Text = "Dependencies of " + name;
            list.Items.Clear();
            if (dependencies == null)
                return;
            // The two arrays are matched by index. A null or shorter versions array leaves the
            // version cell blank.
            for (int i = 0; i < dependencies.Length; i++)
                list.Items.Add(dependencies[i]).SubItems.Add(versions != null && i < versions.Length ? versions[i] : string.Empty);
        }
    }
}
