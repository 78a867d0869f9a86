/*
 * Builds in code the modal dialog in which the user picks one MSForms control kind. The list view
 * is filled from kinds in array order, so an item's index equals its position there. A
 * double-click or OK closes the form with DialogResult.OK, while Cancel or Escape closes it with
 * Cancel. The caller then reads the choice from ControlsView.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>The dialog of the document designers' "Add MSForms Control" verb: the user picks a control kind in ControlsView.</summary>
    internal class ADXMSFormsControlsForm : Form
    {
        /// <summary>The kinds, in the order of the verb's rows.</summary>
        private static readonly string[] kinds = { "Command Button", "Check Box", "Combo Box", "Image", "Label", "List Box", "Option Button", "Scroll Bar", "Spin Button", "Text Box", "Toggle Button" };

        public ADXMSFormsControlsForm()
        {
            Text = "Add MSForms Control";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 300);
            ControlsView = new ListView { View = View.List, MultiSelect = false, HideSelection = false, Location = new Point(12, 12), Size = new Size(236, 240) };
            foreach (string kind in kinds)
                ControlsView.Items.Add(kind);
            // On a modal form, setting DialogResult closes it, so a double-click accepts the
            // selected item as if OK were pressed.
            ControlsView.DoubleClick += (sender, e) => DialogResult = DialogResult.OK;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(92, 264) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(173, 264) };
            Controls.AddRange(new Control[] { ControlsView, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public ListView ControlsView { get; private set; }
    }
}
