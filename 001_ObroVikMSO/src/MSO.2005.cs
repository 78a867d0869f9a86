/*
 * Declares a .NET view of a dual COM interface, so managed code can implement or call it either
 * directly or through IDispatch. The runtime links it to the COM interface through the GUID on the
 * declaration. Each of its five methods takes a SAFEARRAY of VARIANTs by reference.
 */
using System;


namespace ObroVik.MSO
{

    /// <summary>
    /// ComImport and the GUID make the runtime treat this as an existing COM interface rather than
    /// a new one. The declaration order of the methods fixes their vtable slots, so reordering them
    /// breaks early-bound callers.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("B65AD801-ABAF-11D0-BB8B-00A0C90F2744")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    internal interface IDTExtensibility2
    {
        /// <summary>
        /// Late-bound IDispatch calls find this method by dispatch ID 1. Both object parameters are
        /// marshaled as IDispatch pointers, and the connect mode is passed as a plain value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void OnConnection([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object Application, [System.Runtime.InteropServices.InAttribute()] ext_ConnectMode ConnectMode, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object AddInInst, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)] ref System.Array custom);

        /// <summary>
        /// Takes a disconnect mode value ahead of the same by-reference VARIANT array.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void OnDisconnection([System.Runtime.InteropServices.InAttribute()] ext_DisconnectMode RemoveMode, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)] ref System.Array custom);

        /// <summary>
        /// This method and the next two take only the custom array and differ only in their
        /// dispatch IDs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void OnAddInsUpdate([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)] ref System.Array custom);

        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void OnStartupComplete([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)] ref System.Array custom);

        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void OnBeginShutdown([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SafeArray, SafeArraySubType = System.Runtime.InteropServices.VarEnum.VT_VARIANT)] ref System.Array custom);
    }
}
