/*
 * Declares the delegate types of the Outlook event component and the args classes that some of
 * them pass. Most delegates hand on Outlook's objects typed as object. Those that can veto an
 * action take an ADXCancelEventArgs or an ADXHostActionEventArgs, whose cancel state starts from
 * the value Outlook passed. Args built on ADXHostActionEventArgs keep their host object in HostObj
 * and expose it again under a specific name. The others store their extra objects in read-only
 * properties set once in the constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the Outlook events: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXOlAttachmentSelectionChange_EventHandler(object sender, object source);

    [ComVisible(false)]
    public delegate void ADXOlBeforeFolderSharingDialog_EventHandler(object sender, ADXOlBeforeFolderSharingDialogEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlBeforeFormRegionShow_EventHandler(object sender, object formRegion);

    [ComVisible(false)]
    public delegate void ADXOlBeforeOptionPageAdd_EventHandler(object sender, ADXOptionPageAddEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlBeforeReminderShow_EventHandler(object sender, ADXCancelEventArgs e);

    /// <summary>
    /// Takes the store as its own parameter beside the args, so the args here carry nothing but the
    /// cancel state.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlBeforeStoreRemove_EventHandler(object sender, object storeObj, ADXCancelEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlContextMenuClose_EventHandler(object sender, ADXOlContextMenu contextMenu);

    [ComVisible(false)]
    public delegate void ADXOlContextMenu_EventHandler(object sender, object commandBar, object target);

    [ComVisible(false)]
    public delegate void ADXOlExplorerBeforeFolderSwitch_EventHandler(object sender, ADXOlExplorerBeforeFolderSwitchEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlExplorerBeforeItemPaste_EventHandler(object sender, ADXOlExplorerBeforeItemPasteEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlExplorerBeforeViewSwitch_EventHandler(object sender, ADXOlExplorerBeforeViewSwitchEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlExplorerInlineResponseCloseEx_EventHandler(object sender, object sourceObj);

    /// <summary>
    /// The Ex variant adds the explorer window that raised the event; ADXOutlookEventsConnection
    /// raises the plain variant first and then this one for the same response.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlExplorerInlineResponseEx_EventHandler(object sender, object itemObj, object sourceObj);

    [ComVisible(false)]
    public delegate void ADXOlExplorerInlineResponse_EventHandler(object sender, object itemObj);

    [ComVisible(false)]
    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    /// <summary>
    /// The folder name is the full name of the inspector item's folder, or empty when it could not
    /// be read; the connection works it out once, when the inspector opens, and reuses it for later
    /// events of that window.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);

    [ComVisible(false)]
    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlItem_EventHandler(object sender, object item);

    [ComVisible(false)]
    public delegate void ADXOlNamespaceBeforeOptionPageAdd_EventHandler(object sender, object folder, ADXOptionPageAddEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlNamespaceOptionPages_EventHandler(object sender, object pages, object folder);

    /// <summary>
    /// Receives all the new items' entry IDs in a single string rather than as separate items or
    /// objects.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlNewMailEx_EventHandler(object sender, string entryIDCollection);

    [ComVisible(false)]
    public delegate void ADXOlOptionPages_EventHandler(object sender, object pages);

    [ComVisible(false)]
    public delegate void ADXOlPageChange_EventHandler(object sender, ADXOlPageChangeEventArgs e);

    [ComVisible(false)]
    public delegate void ADXOlReminder_EventHandler(object sender, object reminder);

    [ComVisible(false)]
    public delegate void ADXOlStoreAdd_EventHandler(object sender, object storeObj);

    [ComVisible(false)]
    public delegate void ADXOlSyncObjectEnd_EventHandler(object sender, object syncObject);

    /// <summary>
    /// The code and description are passed as plain values beside the sync object, so a handler can
    /// report them without calling back into Outlook.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlSyncObjectError_EventHandler(object sender, object syncObject, int code, string description);

    /// <summary>
    /// Value is given against max, for example value 3 with max 12 for a quarter of the way; state
    /// is the typed sync state.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXOlSyncObjectProgress_EventHandler(object sender, object syncObject, ADXOlSyncState state, string description, int value, int max);

    [ComVisible(false)]
    public delegate void ADXOlSyncObjectStart_EventHandler(object sender, object syncObject);

    // What the Outlook events hand their handlers; Cancel goes back to the host.
    [ComVisible(false)]
    public class ADXOlBeforeFolderSharingDialogEventArgs : ADXHostActionEventArgs
    {
        /// <summary>
        /// The folder is stored as the base's host object, so FolderToShare and HostObj return the
        /// same reference.
        /// </summary>
        public ADXOlBeforeFolderSharingDialogEventArgs(object folderToShare, bool cancel)
            : base(folderToShare, cancel)
        {
        }

        public object FolderToShare
        {
            get { return HostObj; }
        }
    }

    [ComVisible(false)]
    public class ADXOlExplorerBeforeFolderSwitchEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Only the cancel state goes to the base; the explorer and the new folder stay read-only
        /// for the handler.
        /// </summary>
        public ADXOlExplorerBeforeFolderSwitchEventArgs(object explorer, object newFolder, bool cancel)
            : base(cancel)
        {
            Explorer = explorer;
            NewFolder = newFolder;
        }

        public object Explorer { get; private set; }
        public object NewFolder { get; private set; }
    }

    [ComVisible(false)]
    public class ADXOlExplorerBeforeItemPasteEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Both objects are kept exactly as passed in; unlike the other explorer args, this class
        /// holds no explorer window.
        /// </summary>
        public ADXOlExplorerBeforeItemPasteEventArgs(object clipboardContent, object folder, bool cancel)
            : base(cancel)
        {
            ClipboardContent = clipboardContent;
            Folder = folder;
        }

        public object ClipboardContent { get; private set; }
        public object Folder { get; private set; }
    }

    [ComVisible(false)]
    public class ADXOlExplorerBeforeViewSwitchEventArgs : ADXCancelEventArgs
    {
        public ADXOlExplorerBeforeViewSwitchEventArgs(object explorer, object newView, bool cancel)
            : base(cancel)
        {
            Explorer = explorer;
            NewView = newView;
        }

        public object Explorer { get; private set; }
        public object NewView { get; private set; }
    }

    [ComVisible(false)]
    public class ADXOlItemSendEventArgs : ADXHostActionEventArgs
    {
        /// <summary>
        /// The item becomes the host object, so Item is a second name for HostObj.
        /// </summary>
        public ADXOlItemSendEventArgs(object item, bool cancel)
            : base(item, cancel)
        {
        }

        public object Item
        {
            get { return HostObj; }
        }
    }

    [ComVisible(false)]
    public class ADXOlPageChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The only args class here with no cancel state; ActivePageName alone has a public setter,
        /// so a handler can change the page name the args hold.
        /// </summary>
        public ADXOlPageChangeEventArgs(object inspector, string activePageName)
        {
            Inspector = inspector;
            ActivePageName = activePageName;
        }

        public object Inspector { get; private set; }
        public string ActivePageName { get; set; }
    }
}
