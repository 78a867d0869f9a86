// Stand-in for Outlook's session and folder tree (Application.Session): the default store with its
// root folder (and their MAPI objects), the events of the session and its Stores (EventSource), and
// the subfolders of a folder, which Folders.Add creates as Outlook does: a new folder of the kind of
// a default folder (OlDefaultFolders), with its entry ID.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OfficeApp
{
    /// <summary>Outlook's session (its MAPI namespace).</summary>
    [ComVisible(true)]
    public class NameSpace : EventSource
    {
        public NameSpace()
        {
            DefaultStore = new Store(this, "Mailbox");
            MAPIOBJECT = new MapiSession(DefaultStore.MAPIOBJECT);
            Stores = new EventSource();
        }

        /// <summary>The session's stores, which raise their events.</summary>
        public EventSource Stores { get; private set; }

        public Store DefaultStore { get; private set; }

        /// <summary>The session's Extended MAPI session (see MAPI.cs).</summary>
        public MapiSession MAPIOBJECT { get; private set; }
    }

    /// <summary>A message store; its root folder's parent is the session.</summary>
    [ComVisible(true)]
    public class Store
    {
        private readonly Folder root;

        public Store(NameSpace session, string name)
        {
            root = new Folder(session, name, Folders.NewEntryID());
            MAPIOBJECT = new MsgStore();
        }

        /// <summary>The store's Extended MAPI message store (see MAPI.cs).</summary>
        public MsgStore MAPIOBJECT { get; private set; }

        public Folder GetRootFolder()
        {
            return root;
        }
    }

    /// <summary>The subfolders of a folder.</summary>
    [ComVisible(true)]
    public class Folders
    {
        /// <summary>OlDefaultFolders value -> OlItemType of the items such a folder holds.</summary>
        private static readonly Dictionary<int, int> ItemTypes = new Dictionary<int, int> { { 6, 0 }, { 9, 1 }, { 10, 2 }, { 13, 3 }, { 11, 4 }, { 12, 5 } };
        private readonly Folder parent;
        private readonly List<Folder> folders = new List<Folder>();

        public Folders(Folder parent)
        {
            this.parent = parent;
        }

        internal static string NewEntryID()
        {
            return Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        public int Count
        {
            get { return folders.Count; }
        }

        /// <summary>The folder by its 1-based number or by its name (ignoring case); fails as Outlook does for none.</summary>
        public Folder Item(object index)
        {
            Folder folder = index is string
                ? folders.Find(f => string.Equals(f.Name, (string)index, StringComparison.OrdinalIgnoreCase))
                : Convert.ToInt32(index) >= 1 && Convert.ToInt32(index) <= folders.Count ? folders[Convert.ToInt32(index) - 1] : null;
            if (folder == null)
                throw new COMException("The attempted operation failed. An object could not be found.");
            return folder;
        }

        /// <summary>Creates a subfolder; type is the default folder whose kind it takes (the Inbox's when missing).</summary>
        public Folder Add(string name, object type)
        {
            int itemType;
            if (!ItemTypes.TryGetValue(type is int ? (int)type : 6, out itemType))
                throw new ArgumentException("A folder can't be created as this default folder.", "type");
            if (folders.Exists(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new COMException("Cannot create the folder. A folder with that name already exists.");
            Folder folder = new Folder(parent, name, NewEntryID()) { DefaultItemType = itemType };
            folders.Add(folder);
            return folder;
        }
    }
}
