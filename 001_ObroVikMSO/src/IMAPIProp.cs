using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Extended MAPI's IMAPIProp (mapidefs.h), the properties of a MAPI object. The library calls none
    /// of its methods: they are declared without parameters only to keep the vtable's order.
    /// </summary>
    /// <exclude/>
    [ComImport, Guid("00020303-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMAPIProp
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
    }
}
