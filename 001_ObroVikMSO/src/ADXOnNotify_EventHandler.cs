using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
    /// <summary>
    /// Represents the method that will handle the OnNotify event of the ObroVik.MSO.AddinModule class.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOnNotify_EventHandler(object sender, EventArgs e);
}
