// Stand-in for Outlook's object model as far as the add-in library reaches it: the explorer and
// inspector windows and their collections, items and folders (their tree: Folders.cs). Opening or
// closing a window raises the events Outlook raises (NewExplorer, NewInspector, Close).
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OfficeApp
{
    /// <summary>What a folder answers to when it is asked for by Outlook's folder interface ID.</summary>
    [ComVisible(true), Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder
    {
    }

    /// <summary>A folder: Parent is the folder above it, or the session for a store's root.</summary>
    [ComVisible(true)]
    public partial class Folder : MAPIFolder
    {
        public Folder(object parent, string name, string entryID)
        {
            Parent = parent;
            Name = name;
            EntryID = entryID;
            Folders = new Folders(this);
        }

        public object Parent { get; private set; }
        public string Name { get; set; }
        public string EntryID { get; private set; }

        /// <summary>The kind of item the folder holds (Outlook's OlItemType: 0 mail, 1 appointment, 2 contact, ...).</summary>
        public int DefaultItemType { get; set; }

        public Folders Folders { get; private set; }

        /// <summary>The picture the navigation pane shows for the folder, once set.</summary>
        public object CustomIcon { get; private set; }

        public void SetCustomIcon(object picture)
        {
            CustomIcon = picture;
        }
    }

    /// <summary>A mail item (Class 43, olMail) in a folder.</summary>
    [ComVisible(true)]
    public class MailItem : EventSource
    {
        public MailItem(Folder parent, string subject)
        {
            Parent = parent;
            Subject = subject;
            Class = 43;
        }

        public Folder Parent { get; private set; }
        public string Subject { get; set; }
        public int Class { get; private set; }
    }

    /// <summary>An explorer window, which shows the application's command bars.</summary>
    [ComVisible(true)]
    public partial class Explorer : EventSource
    {
        private readonly OfficeApplication application;

        public Explorer(OfficeApplication application)
        {
            this.application = application;
        }

        public CommandBars CommandBars
        {
            get { return application.CommandBars; }
        }

        public void Close()
        {
            Raise("Close");
            application.Explorers.Remove(this);
        }
    }

    /// <summary>An inspector window showing one item.</summary>
    [ComVisible(true)]
    public partial class Inspector : EventSource
    {
        private readonly OfficeApplication application;

        public Inspector(OfficeApplication application, object item)
        {
            this.application = application;
            CurrentItem = item;
        }

        public object CurrentItem { get; private set; }

        public void Close()
        {
            Raise("Close");
            application.Inspectors.Remove(this);
        }
    }

    /// <summary>The open windows of one kind; adding one raises the collection's New event.</summary>
    [ComVisible(true)]
    public class Windows<T> : EventSource
    {
        private readonly List<T> windows = new List<T>();
        private readonly string newEvent;

        public Windows(string newEvent)
        {
            this.newEvent = newEvent;
        }

        public int Count
        {
            get { return windows.Count; }
        }

        /// <summary>The window by its 1-based number.</summary>
        public T Item(object index)
        {
            return windows[(int)index - 1];
        }

        public T Add(T window)
        {
            windows.Add(window);
            Raise(newEvent, window);
            return window;
        }

        internal void Remove(T window)
        {
            windows.Remove(window);
        }
    }
}
