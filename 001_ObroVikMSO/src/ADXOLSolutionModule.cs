using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The Outlook folders of a solution: when the module connects to Outlook, its folders (and
    /// theirs) are found or created under the parent folder, the root folder of the default store
    /// unless an OnParentFolderRequest handler names another.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXOLSolutionModule : Component
    {
        private ADXOLSolutionFolders folders;
        private object parentFolder;

        public ADXOLSolutionModule()
        {
            folders = new ADXOLSolutionFolders(this);
        }

        public ADXOLSolutionModule(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>Occurs before the folders are installed; a handler may set the parent folder.</summary>
        public event ADXOLParentFolderRequest_EventHandler OnParentFolderRequest;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("The solution folders.")]
        public ADXOLSolutionFolders Folders
        {
            get { return folders; }
        }

        /// <summary>The Outlook folder that holds the solution's folders, once they are installed.</summary>
        [Browsable(false)]
        public object ParentFolder
        {
            get { return parentFolder; }
        }

        internal void Install(ADXAddinModule module)
        {
            object folder = null;
            try
            {
                object store = Globals.Get(Globals.Get(module.HostApplication, "Session"), "DefaultStore");
                folder = Globals.Invoke(store, "GetRootFolder", BindingFlags.InvokeMethod);
            }
            catch (Exception e)
            {
                module.DoError(this, e);
            }
            ADXOLParentFolderRequestEventArgs args = new ADXOLParentFolderRequestEventArgs(folder);
            if (OnParentFolderRequest != null)
                module.RaiseEvent(this, () => OnParentFolderRequest(this, args));
            parentFolder = args.ParentFolder;
            if (parentFolder == null)
                return;
            for (int i = 0; i < folders.Count; i++)
                folders[i].Install(module);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                folders.Dispose();
                Globals.ReleaseComObject(parentFolder);
                parentFolder = null;
            }
            base.Dispose(disposing);
        }
    }
}
