using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Extended MAPI's IMAPIAdviseSink (mapidefs.h): MAPI calls OnNotify with the notifications of an
    /// advised event (an array of cNotif NOTIFICATION structures, valid during the call only).
    /// </summary>
    /// <exclude/>
    [ComImport, Guid("00020302-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPIAdviseSink
    {
        [PreserveSig] uint OnNotify(int cNotif, IntPtr lpNotifications);
    }
}
