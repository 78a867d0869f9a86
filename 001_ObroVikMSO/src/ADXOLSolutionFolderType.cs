using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The kind of items a solution folder holds: the value of Outlook's default folder of that kind,
    /// which Folders.Add takes to create the folder.
    /// </summary>
    [ComVisible(false)]
    public enum ADXOLSolutionFolderType
    {
        Inbox = 6,
        Calendar = 9,
        Contacts = 10,
        Journal = 11,
        Notes = 12,
        Tasks = 13
    }
}
