// Stand-in for Outlook's windows as far as their command bars go: an inspector has command bars of
// its own, an explorer shows a current folder, and selecting another folder raises FolderSwitch.

namespace OfficeApp
{
    public partial class Explorer
    {
        public object CurrentFolder { get; private set; }

        /// <summary>The user selects a folder: FolderSwitch is raised.</summary>
        public void SelectFolder(object folder)
        {
            CurrentFolder = folder;
            Raise("FolderSwitch");
        }
    }

    public partial class Inspector
    {
        private readonly CommandBars commandBars = new CommandBars();

        public CommandBars CommandBars
        {
            get { return commandBars; }
        }
    }
}
