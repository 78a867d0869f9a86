using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // Outlook's type library is not on this machine: the IIDs and DispIds below are written as best
    // known and are unverified here.

    /// <summary>Dispatch sink for the events of Outlook's session (Application.Session, the NameSpace).</summary>
    [ComImport, ComVisible(false), Guid("0006308C-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookNameSpaceEvents
    {
        [DispId(0xf005)]
        void OptionsPagesAdd(object pages, object folder);

        [DispId(0xfc2f)]
        void AutoDiscoverComplete();
    }

    /// <summary>Dispatch sink for the events of Outlook's Reminders collection (Application.Reminders).</summary>
    [ComImport, ComVisible(false), Guid("000630B2-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookRemindersEvents
    {
        [DispId(0xfa8b)]
        void BeforeReminderShow([In, Out] ref bool cancel);

        [DispId(0xfa8f)]
        void ReminderAdd(object reminderObject);

        [DispId(0xfa90)]
        void ReminderChange(object reminderObject);

        [DispId(0xfa91)]
        void ReminderFire(object reminderObject);

        [DispId(0xfa92)]
        void ReminderRemove();

        [DispId(0xfa93)]
        void Snooze(object reminderObject);
    }

    /// <summary>Dispatch sink for the events of the session's Stores collection (NameSpace.Stores, Outlook 2007).</summary>
    [ComImport, ComVisible(false), Guid("000630F6-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookStoresEvents
    {
        [DispId(0xfc10)]
        void BeforeStoreRemove(object store, [In, Out] ref bool cancel);

        [DispId(0xfc11)]
        void StoreAdd(object store);
    }
}
