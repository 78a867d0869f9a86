/*
 * Declares three dispatch interfaces for Outlook's windows: one reports each new explorer, one
 * each new inspector, and one the activation, resizing, moving, closing and page changes of a
 * single inspector. Only interfaces are declared here; no sink class implements them.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Dispatch sink for Outlook's Explorers collection: a new explorer window.</summary>
    [ComImport, ComVisible(false), Guid("00063078-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookExplorersEvents
    {
        /// <summary>
        /// The same DispId 0xf001 (61441) appears on NewExplorer, NewInspector and Activate without
        /// clashing, since a DispId is looked up only within its own interface.
        /// </summary>
        [DispId(0xf001)]
        void NewExplorer(object explorer);
    }

    /// <summary>Dispatch sink for Outlook's Inspectors collection: a new inspector window.</summary>
    [ComImport, ComVisible(false), Guid("00063079-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookInspectorsEvents
    {
        [DispId(0xf001)]
        void NewInspector(object inspector);
    }

    /// <summary>Dispatch sink for the events of one Outlook inspector window.</summary>
    [ComImport, ComVisible(false), Guid("0006302A-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookInspectorEvents
    {
        [DispId(0xf001)]
        void Activate();

        [DispId(0xf006)]
        void Deactivate();

        [DispId(0xf008)]
        void Close();

        [DispId(0xfa11)]
        void BeforeMaximize([In, Out] ref bool cancel);

        [DispId(0xfa12)]
        void BeforeMinimize([In, Out] ref bool cancel);

        [DispId(0xfa13)]
        void BeforeMove([In, Out] ref bool cancel);

        [DispId(0xfa14)]
        void BeforeSize([In, Out] ref bool cancel);

        /// <summary>
        /// PageChange passes the page name by reference, so a handler can change the name handed
        /// back to the host.
        /// </summary>
        [DispId(0xfbf4)]
        void PageChange([In, Out] ref string activePageName);

        [DispId(0xfc79)]
        void AttachmentSelectionChange();
    }
}
