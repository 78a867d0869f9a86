using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the OneNote events: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXOneNoteHierarchyChange_EventHandler(object sender, string activePageID);
}
