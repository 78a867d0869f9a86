using System.Runtime.InteropServices;

namespace ObroVik.MSO {
    /// <summary>
    /// Represents the method that will handle the ADXAfterTaskPaneAdd_EventHandler event of the ObroVik.MSO.AddinModule class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXAfterTaskPaneAdd_EventHandler(object sender, object userControl);
}
