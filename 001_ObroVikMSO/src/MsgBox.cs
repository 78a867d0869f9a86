/*
 * Shows the module's warnings as modal message boxes with an OK button and a warning icon, owned
 * by the given window.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>The module's message boxes.</summary>
    [ComVisible(false)]
    internal static class MsgBox
    {
        public static DialogResult ShowWarning(IWin32Window owner, string text, string caption)
        {
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
