// Stand-in for Extended MAPI as Outlook hands it to an add-in (NameSpace.MAPIOBJECT, Store.MAPIOBJECT),
// on the interfaces the add-in library declares for it: a session that opens its message stores by
// entry ID, and stores that call the sinks advised for an event when it happens (Notify), with the
// NOTIFICATION in native memory for the time of the call, as MAPI gives it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ObroVik.MSO;

namespace OfficeApp
{
    internal static class MapiErrors
    {
        internal const int MAPI_E_NO_SUPPORT = unchecked((int)0x80040102);
        internal const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
        internal const int MAPI_E_END_OF_SESSION = unchecked((int)0x80040200);
    }

    [ComVisible(true)]
    public class MapiSession : IMAPISession
    {
        private readonly MsgStore[] stores;

        public MapiSession(params MsgStore[] stores)
        {
            this.stores = stores;
        }

        public bool LoggedOff { get; private set; }

        public int GetMsgStoresTable(uint ulFlags, out IntPtr lppTable)
        {
            lppTable = Marshal.GetIUnknownForObject(new MapiTable(stores));
            return 0;
        }

        public int OpenMsgStore(int ulUIParam, int cbEntryID, IntPtr lpEntryID, ref Guid lpInterface, uint ulFlags, out IntPtr lppMDB)
        {
            lppMDB = IntPtr.Zero;
            if (LoggedOff)
                return MapiErrors.MAPI_E_END_OF_SESSION;
            byte[] entryID = new byte[cbEntryID];
            Marshal.Copy(lpEntryID, entryID, 0, cbEntryID);
            MsgStore store = Array.Find(stores, s => Convert.ToBase64String(s.EntryID) == Convert.ToBase64String(entryID));
            if (store == null)
                return MapiErrors.MAPI_E_NOT_FOUND;
            IntPtr unknown = Marshal.GetIUnknownForObject(store);
            int result = Marshal.QueryInterface(unknown, ref lpInterface, out lppMDB);
            Marshal.Release(unknown);
            return result;
        }

        public int Logoff(int ulUIParam, uint ulFlags, int ulReserved)
        {
            LoggedOff = true;
            return 0;
        }

        public int GetLastError() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int OpenAddressBook() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int OpenProfileSection() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int GetStatusTable() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int OpenEntry() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int CompareEntryIDs() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int Advise() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int Unadvise() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int MessageOptions() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int QueryDefaultMessageOpt() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int EnumAdrTypes() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int QueryIdentity() { return MapiErrors.MAPI_E_NO_SUPPORT; }
    }

    /// <summary>A MAPI table: the rows of the session's stores table are its stores.</summary>
    [ComVisible(true)]
    public class MapiTable
    {
        public MapiTable(object[] rows)
        {
            Rows = rows;
        }

        public object[] Rows { get; private set; }
    }

    [ComVisible(true)]
    public class MsgStore : IMsgStore, IMAPIProp
    {
        /// <summary>The size of a NOTIFICATION (its event type, then the largest of its kinds' data).</summary>
        private const int NotificationSize = 8 + 14 * 8;
        private readonly Dictionary<int, KeyValuePair<int, IMAPIAdviseSink>> connections = new Dictionary<int, KeyValuePair<int, IMAPIAdviseSink>>();
        private int lastConnection;

        public MsgStore()
        {
            EntryID = Guid.NewGuid().ToByteArray();
        }

        public byte[] EntryID { get; private set; }

        /// <summary>Advises a sink on the whole store (the stand-in has no objects to advise on).</summary>
        public int Advise(int cbEntryID, IntPtr lpEntryID, int ulEventMask, IMAPIAdviseSink lpAdviseSink, out int lpulConnection)
        {
            lpulConnection = 0;
            if (cbEntryID != 0 || lpAdviseSink == null)
                return MapiErrors.MAPI_E_NO_SUPPORT;
            lpulConnection = ++lastConnection;
            connections[lpulConnection] = new KeyValuePair<int, IMAPIAdviseSink>(ulEventMask, lpAdviseSink);
            return 0;
        }

        public int Unadvise(int ulConnection)
        {
            return connections.Remove(ulConnection) ? 0 : MapiErrors.MAPI_E_NOT_FOUND;
        }

        /// <summary>An event of the store (fnev*): each sink advised for it gets one notification; how many sinks.</summary>
        public int Notify(int eventType)
        {
            int notified = 0;
            IntPtr notification = Marshal.AllocHGlobal(NotificationSize);
            try
            {
                Marshal.Copy(new byte[NotificationSize], 0, notification, NotificationSize);
                Marshal.WriteInt32(notification, eventType);
                foreach (KeyValuePair<int, IMAPIAdviseSink> connection in new List<KeyValuePair<int, IMAPIAdviseSink>>(connections.Values))
                {
                    if ((connection.Key & eventType) == 0)
                        continue;
                    connection.Value.OnNotify(1, notification);
                    notified++;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(notification);
            }
            return notified;
        }

        public int GetLastError() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int SaveChanges() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int GetProps() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int GetPropList() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int OpenProperty() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int SetProps() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int DeleteProps() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int CopyTo() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int CopyProps() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int GetNamesFromIDs() { return MapiErrors.MAPI_E_NO_SUPPORT; }
        public int GetIDsFromNames() { return MapiErrors.MAPI_E_NO_SUPPORT; }
    }
}
