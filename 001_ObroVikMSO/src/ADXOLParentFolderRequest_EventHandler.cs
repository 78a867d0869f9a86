using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents the method that will handle the OnParentFolderRequest event of the
    /// ObroVik.MSO.ADXOLSolutionModule class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOLParentFolderRequest_EventHandler(object sender, ADXOLParentFolderRequestEventArgs e);
}
