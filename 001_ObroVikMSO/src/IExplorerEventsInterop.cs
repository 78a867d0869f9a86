/*
 * Declares two COM dispatch interfaces of explorer callbacks, matched by DispId rather than by
 * name or order. The second repeats the first interface's eight DispIds, 61441 to 61448, so those
 * members map to the same COM numbers in both, and then adds ten more. Each method with a ref bool
 * cancel parameter marks it In and Out, so whatever the implementer writes is returned to the
 * caller.
 */
using System;

namespace ObroVik.MSO
{
    /// <summary>
    /// Every member of IExplorerEvents returns void, so an implementer hands nothing back except
    /// through the cancel flags of BeforeFolderSwitch and BeforeViewSwitch.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.Guid("0006304F-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExplorerEvents
    {

        [System.Runtime.InteropServices.DispId(61441)]
        void Activate();

        [System.Runtime.InteropServices.DispId(61442)]
        void FolderSwitch();

        [System.Runtime.InteropServices.DispId(61443)]
        void BeforeFolderSwitch(object newFolder, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(61444)]
        void ViewSwitch();

        [System.Runtime.InteropServices.DispId(61445)]
        void BeforeViewSwitch(object newView, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(61446)]
        void Deactivate();

        [System.Runtime.InteropServices.DispId(61447)]
        void SelectionChange();

        [System.Runtime.InteropServices.DispId(61448)]
        void Close();
    }

    /// <summary>
    /// IExplorerEvents_10 returns int from its first twelve members and void from the last six.
    /// Under IDispatch, a returned int is placed in the VARIANT result of Invoke rather than used
    /// as an HRESULT.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.Guid("0006300F-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExplorerEvents_10
    {
        [System.Runtime.InteropServices.DispId(61441)]
        int Activate();

        [System.Runtime.InteropServices.DispId(61442)]
        int FolderSwitch();

        [System.Runtime.InteropServices.DispId(61443)]
        int BeforeFolderSwitch(object newFolder, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(61444)]
        int ViewSwitch();

        [System.Runtime.InteropServices.DispId(61445)]
        int BeforeViewSwitch(object newView, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(61446)]
        int Deactivate();

        [System.Runtime.InteropServices.DispId(61447)]
        int SelectionChange();

        [System.Runtime.InteropServices.DispId(61448)]
        int Close();

        /// <summary>
        /// BeforeMaximize, BeforeMinimize, BeforeMove and BeforeSize take only the cancel flag,
        /// passed In and Out, and also return an int.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64017)]
        int BeforeMaximize([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(64018)]
        int BeforeMinimize([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(64019)]
        int BeforeMove([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(64020)]
        int BeforeSize([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        /// <summary>
        /// DispIds are not in ascending order here, since 64014 to 64016 follow 64020. This does
        /// not matter for a dispatch interface, because calls bind by id and not by slot position.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64014)]
        void BeforeItemCopy([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(64015)]
        void BeforeItemCut([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        /// <summary>
        /// BeforeItemPaste receives clipboardContent and folder as untyped objects through default
        /// VARIANT marshalling, followed by the cancel flag.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64016)]
        void BeforeItemPaste(object clipboardContent, object folder, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out()] ref bool cancel);

        [System.Runtime.InteropServices.DispId(64633)]
        void AttachmentSelectionChange();

        /// <summary>
        /// InlineResponse passes one object argument, while InlineResponseClose and
        /// AttachmentSelectionChange take none.
        /// </summary>
        [System.Runtime.InteropServices.DispId(64658)]
        void InlineResponse(object Item);

        [System.Runtime.InteropServices.DispId(64662)]
        void InlineResponseClose();
    }
}
