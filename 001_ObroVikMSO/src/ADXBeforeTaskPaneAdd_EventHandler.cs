using System.Runtime.InteropServices;

namespace ObroVik.MSO {
    /// <summary>
    /// Represents the method that will handle the ADXBeforeTaskPaneAdd_EventHandler event of the ObroVik.MSO.AddinModule class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXBeforeTaskPaneAdd_EventHandler(object sender, ADXTaskPaneAddEventArgs e);
}
