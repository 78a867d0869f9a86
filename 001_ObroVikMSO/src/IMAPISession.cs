using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Extended MAPI's IMAPISession (mapix.h), up to the last method the library calls (Logoff). The
    /// methods without parameters are not called; they keep the vtable's order.
    /// </summary>
    /// <exclude/>
    [ComImport, Guid("00020300-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPISession
    {
        [PreserveSig] int GetLastError();

        /// <summary>The table of the profile's message stores.</summary>
        [PreserveSig] int GetMsgStoresTable(uint ulFlags, out IntPtr lppTable);

        /// <summary>Opens the message store lpEntryID names, as the interface lpInterface.</summary>
        [PreserveSig] int OpenMsgStore(int ulUIParam, int cbEntryID, IntPtr lpEntryID, ref Guid lpInterface, uint ulFlags, out IntPtr lppMDB);

        [PreserveSig] int OpenAddressBook();
        [PreserveSig] int OpenProfileSection();
        [PreserveSig] int GetStatusTable();
        [PreserveSig] int OpenEntry();
        [PreserveSig] int CompareEntryIDs();
        [PreserveSig] int Advise();
        [PreserveSig] int Unadvise();
        [PreserveSig] int MessageOptions();
        [PreserveSig] int QueryDefaultMessageOpt();
        [PreserveSig] int EnumAdrTypes();
        [PreserveSig] int QueryIdentity();

        [PreserveSig] int Logoff(int ulUIParam, uint ulFlags, int ulReserved);
    }
}
