/*
 * Declares the dispatch interface through which Outlook's Application object raises its events,
 * and a sink class that receives each call and forwards it, with the same arguments in the same
 * order, to the matching Do method of one ADXOutlookAppEvents component. The host calls in by
 * DispId, the sink's explicit interface method runs, and the call goes straight on to the
 * component held in the events field; the sink keeps no other state of its own. The two events
 * with a ref bool cancel pass it by reference all the way down, so whatever the component leaves
 * in it is what goes back to the host.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of Outlook's Application object; the DispIds choose which method
    /// the host calls.
    /// </summary>
    [ComImport, ComVisible(false), Guid("0006302C-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookAppEvents
    {
        /// <summary>
        /// ItemSend's cancel is marked [In, Out] and passed by ref, so the value the handler leaves
        /// in it is marshalled back to the host after the call.
        /// </summary>
        [DispId(61442)]
        void ItemSend(object item, [In, Out] ref bool cancel);

        [DispId(61443)]
        void NewMail();

        [DispId(61444)]
        void Reminder(object item);

        [DispId(61445)]
        void OptionsPagesAdd(object pages);

        [DispId(61446)]
        void Startup();

        [DispId(61447)]
        void Quit();

        [DispId(64106)]
        void AdvancedSearchComplete(object searchObj);

        [DispId(64107)]
        void AdvancedSearchStopped(object searchObj);

        [DispId(64144)]
        void MAPILogonComplete();

        /// <summary>
        /// NewMailEx hands over entryIDCollection as one string; the sink passes it on as it is,
        /// without splitting it.
        /// </summary>
        [DispId(64181)]
        void NewMailEx(string entryIDCollection);

        [DispId(64318)]
        void AttachmentContextMenuDisplay(object commandBar, object attachmentSelection);

        [DispId(64322)]
        void FolderContextMenuDisplay(object commandBar, object folder);

        [DispId(64323)]
        void StoreContextMenuDisplay(object commandBar, object store);

        [DispId(64324)]
        void ShortcutContextMenuDisplay(object commandBar, object shortcut);

        /// <summary>
        /// Declared after 64322 to 64324 although its DispId is lower; in a dispatch-only interface
        /// the host calls by DispId, so the order of declarations here does not matter.
        /// </summary>
        [DispId(64320)]
        void ViewContextMenuDisplay(object commandBar, object view);

        [DispId(64321)]
        void ItemContextMenuDisplay(object commandBar, object selection);

        /// <summary>
        /// ContextMenuClose gets its argument typed as ADXOlContextMenu rather than object, and the
        /// sink passes it on unchanged.
        /// </summary>
        [DispId(64422)]
        void ContextMenuClose(ADXOlContextMenu contextMenu);

        [DispId(64423)]
        void ItemLoad(object item);

        [DispId(64513)]
        void BeforeFolderSharingDialog(object folderToShare, [In, Out] ref bool cancel);
    }

    /// <summary>Hands the events of Outlook's Application object on to an ADXOutlookAppEvents component.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ADXOutlookAppEvents_SinkHelper : ADXEventSink, IOutlookAppEvents
    {
        /// <summary>
        /// The one component every event is forwarded to; set once in the constructor and never
        /// replaced, so a null component would make each event throw NullReferenceException.
        /// </summary>
        private readonly ADXOutlookAppEvents events;

        internal ADXOutlookAppEvents_SinkHelper(ADXAddinModule module, ADXOutlookAppEvents events)
            : base(module)
        {
            this.events = events;
        }

        /// <summary>
        /// Returns the same IID text as the Guid attribute on IOutlookAppEvents; the two strings
        /// are identical and a change to one belongs in both.
        /// </summary>
        protected override string GetGUID()
        {
            return "0006302C-0000-0000-C000-000000000046";
        }

        void IOutlookAppEvents.ItemSend(object item, ref bool cancel)
        {
            // cancel is passed by reference into DoItemSend, so the component's choice reaches the
            // host without any copy being kept here.
            events.DoItemSend(item, ref cancel);
        }

        void IOutlookAppEvents.NewMail()
        {
            events.DoNewMail();
        }

        void IOutlookAppEvents.Reminder(object item)
        {
            events.DoReminder(item);
        }

        void IOutlookAppEvents.OptionsPagesAdd(object pages)
        {
            events.DoOptionPagesAdd(pages);
        }

        void IOutlookAppEvents.Startup()
        {
            events.DoStartup();
        }

        void IOutlookAppEvents.Quit()
        {
            events.DoQuit();
        }

        void IOutlookAppEvents.AdvancedSearchComplete(object searchObj)
        {
            events.DoAdvancedSearchComplete(searchObj);
        }

        void IOutlookAppEvents.AdvancedSearchStopped(object searchObj)
        {
            events.DoAdvancedSearchStopped(searchObj);
        }

        void IOutlookAppEvents.MAPILogonComplete()
        {
            events.DoMAPILogonComplete();
        }

        void IOutlookAppEvents.NewMailEx(string entryIDCollection)
        {
            events.DoNewMailEx(entryIDCollection);
        }

        void IOutlookAppEvents.AttachmentContextMenuDisplay(object commandBar, object attachmentSelection)
        {
            events.DoAttachmentContextMenuDisplay(commandBar, attachmentSelection);
        }

        void IOutlookAppEvents.FolderContextMenuDisplay(object commandBar, object folder)
        {
            events.DoFolderContextMenuDisplay(commandBar, folder);
        }

        void IOutlookAppEvents.StoreContextMenuDisplay(object commandBar, object store)
        {
            events.DoStoreContextMenuDisplay(commandBar, store);
        }

        void IOutlookAppEvents.ShortcutContextMenuDisplay(object commandBar, object shortcut)
        {
            events.DoShortcutContextMenuDisplay(commandBar, shortcut);
        }

        void IOutlookAppEvents.ViewContextMenuDisplay(object commandBar, object view)
        {
            events.DoViewContextMenuDisplay(commandBar, view);
        }

        void IOutlookAppEvents.ItemContextMenuDisplay(object commandBar, object selection)
        {
            events.DoItemContextMenuDisplay(commandBar, selection);
        }

        void IOutlookAppEvents.ContextMenuClose(ADXOlContextMenu contextMenu)
        {
            events.DoContextMenuClose(contextMenu);
        }

        void IOutlookAppEvents.ItemLoad(object item)
        {
            events.DoItemLoad(item);
        }

        void IOutlookAppEvents.BeforeFolderSharingDialog(object folderToShare, ref bool cancel)
        {
            // Like ItemSend, cancel is passed on by reference; these two are the only events on
            // this interface that take a ref parameter.
            events.DoBeforeFolderSharingDialog(folderToShare, ref cancel);
        }
    }
}
