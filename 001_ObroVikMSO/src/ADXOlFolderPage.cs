using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>A page the module adds to Outlook's options or to a folder's properties.</summary>
    [ToolboxItem(false), ComVisible(true)]
    public class ADXOlFolderPage : UserControl
    {
    }
}
