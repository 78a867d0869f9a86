using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Extended MAPI's IMsgStore (mapidefs.h): IMAPIProp's methods, then the store's own, up to the
    /// last one the library calls (Unadvise). The methods without parameters are not called; they
    /// keep the vtable's order.
    /// </summary>
    /// <exclude/>
    [ComImport, Guid("00020306-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMsgStore
    {
        [PreserveSig] int GetLastError();
        [PreserveSig] int SaveChanges();
        [PreserveSig] int GetProps();
        [PreserveSig] int GetPropList();
        [PreserveSig] int OpenProperty();
        [PreserveSig] int SetProps();
        [PreserveSig] int DeleteProps();
        [PreserveSig] int CopyTo();
        [PreserveSig] int CopyProps();
        [PreserveSig] int GetNamesFromIDs();
        [PreserveSig] int GetIDsFromNames();

        /// <summary>Registers a sink for the events of ulEventMask (fnev*) on the object lpEntryID names (none: the store).</summary>
        [PreserveSig] int Advise(int cbEntryID, IntPtr lpEntryID, int ulEventMask, IMAPIAdviseSink lpAdviseSink, out int lpulConnection);

        [PreserveSig] int Unadvise(int ulConnection);
    }
}
