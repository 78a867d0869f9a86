/*
 * Declares four event-sink interfaces whose methods a COM event source calls through IDispatch,
 * one per source interface named by its Guid. Each is InterfaceIsIDispatch, so a call arrives as a
 * DISPID, and the DispId attribute on a method decides which method runs. Neither the method's
 * position nor the "event index" comment plays any part, so a changed DispId sends that call to
 * another method or to none. IWordApplicationEvents2 and IWordApplicationEvents3 repeat the
 * leading members of IWordApplicationEvents4 with identical DispIds. Handlers pass results back
 * only through ref parameters and, in IVisioApplicationEvents, bool return values. ComImport with
 * ComVisible(false) marks these as definitions of existing COM interfaces, not ones this assembly
 * publishes.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// The Guid is the IID used when this interface is queried for, so it must equal the ID of the
    /// interface the source calls. Holds 35 members: indexes 0–23 match IWordApplicationEvents3
    /// exactly, and 24–34 add more. No member has DispId 5, and for indexes 29–34 the DispIds run
    /// 35, 33, 32, 36, 31, 34, out of declaration order; dispatch uses only the DispId, so this
    /// order is harmless. A ref bool such as cancel, saveAsUI or handled is byref: if
    /// DocumentBeforeClose sets cancel to true, true goes back to the caller.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("00020A01-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.ComVisible(false),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWordApplicationEvents4
    {
        //event index = 0
        [System.Runtime.InteropServices.DispId(1)]
        void Startup();

        //event index = 1
        [System.Runtime.InteropServices.DispId(2)]
        void Quit();

        //event index = 2
        [System.Runtime.InteropServices.DispId(3)]
        void DocumentChange();

        //event index = 3
        [System.Runtime.InteropServices.DispId(4)]
        void DocumentOpen(/*VARIANT*/object doc);

        //event index = 4
        [System.Runtime.InteropServices.DispId(6)]
        void DocumentBeforeClose(/*VARIANT*/object doc, ref bool cancel);

        //event index = 5
        [System.Runtime.InteropServices.DispId(7)]
        void DocumentBeforePrint(/*VARIANT*/object doc, ref bool cancel);

        //event index = 6
        [System.Runtime.InteropServices.DispId(8)]
        void DocumentBeforeSave(/*VARIANT*/object doc, ref bool saveAsUI, ref bool cancel);

        //event index = 7
        [System.Runtime.InteropServices.DispId(9)]
        void NewDocument(/*VARIANT*/object doc);

        //event index = 8
        [System.Runtime.InteropServices.DispId(10)]
        void WindowActivate(/*VARIANT*/object doc, /*VARIANT*/object wn);

        //event index = 9
        [System.Runtime.InteropServices.DispId(11)]
        void WindowDeactivate(/*VARIANT*/object doc, /*VARIANT*/object wn);

        //event index = 10
        [System.Runtime.InteropServices.DispId(12)]
        void WindowSelectionChange(/*VARIANT*/object sel);

        //event index = 11
        [System.Runtime.InteropServices.DispId(13)]
        void WindowBeforeRightClick(/*VARIANT*/object sel, ref bool cancel);

        //event index = 12
        [System.Runtime.InteropServices.DispId(14)]
        void WindowBeforeDoubleClick(/*VARIANT*/object sel, ref bool cancel);

        //event index = 13
        [System.Runtime.InteropServices.DispId(15)]
        void EPostagePropertyDialog(/**VARIANT*/object document);

        //event index = 14
        [System.Runtime.InteropServices.DispId(16)]
        void EPostageInsert(/*VARIANT*/object document);

        //event index = 15
        [System.Runtime.InteropServices.DispId(17)]
        void MailMergeAfterMerge(/*VARIANT*/object document, /*VARIANT*/object documentResult);

        //event index = 16
        [System.Runtime.InteropServices.DispId(18)]
        void MailMergeAfterRecordMerge(/*VARIANT*/object document);

        //event index = 17
        [System.Runtime.InteropServices.DispId(19)]
        void MailMergeBeforeMerge(/*VARIANT*/object document, long startRecord, long endRecord, ref bool cancel);

        //event index = 18
        [System.Runtime.InteropServices.DispId(20)]
        void MailMergeBeforeRecordMerge(/*VARIANT*/object document, ref bool cancel);

        //event index = 19
        [System.Runtime.InteropServices.DispId(21)]
        void MailMergeDataSourceLoad(/*VARIANT*/object document);

        //event index = 20
        [System.Runtime.InteropServices.DispId(22)]
        void MailMergeDataSourceValidate(/*VARIANT*/object document, ref bool handled);

        //event index = 21
        [System.Runtime.InteropServices.DispId(23)]
        void MailMergeWizardSendToCustom(/*VARIANT*/object document);

        //event index = 22
        [System.Runtime.InteropServices.DispId(24)]
        void MailMergeWizardStateChange(/*VARIANT*/object document, ref int fromState, ref int toState, ref bool handled);

        //event index = 23
        [System.Runtime.InteropServices.DispId(25)]
        void WindowSize(/*VARIANT*/object document, /*VARIANT*/object window);

        //event index = 24
        [System.Runtime.InteropServices.DispId(26)]
        void XMLSelectionChange(/*VARIANT*/object selection, /*VARIANT*/object oldXMLNode, /*VARIANT*/object newXMLNode, ref long reason);

        //event index = 25
        [System.Runtime.InteropServices.DispId(27)]
        void XMLValidationError(/*VARIANT*/object xmlNode);

        //event index = 26
        [System.Runtime.InteropServices.DispId(28)]
        void DocumentSync(/*VARIANT*/object document, ADXSyncEventType syncEventType);

        //event index = 27
        [System.Runtime.InteropServices.DispId(29)]
        void EPostageInsertEx(/*VARIANT*/object document, int cpDeliveryAddrStart, int cpDeliveryAddrEnd, int cpReturnAddrStart, int cpReturnAddrEnd, int xaWidth, int yaHeight, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string bstrPrinterName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string bstrPaperFeed, bool fPrint, ref bool fCancel);

        //event index = 28
        [System.Runtime.InteropServices.DispId(30)]
        void MailMergeDataSourceValidate2(/*VARIANT*/object doc, ref bool handled);

        //event index = 29
        [System.Runtime.InteropServices.DispId(35)]
        void ProtectedViewWindowActivate([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object pvWindow);

        //event index = 30
        [System.Runtime.InteropServices.DispId(33)]
        void ProtectedViewWindowBeforeClose([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object pvWindow, [System.Runtime.InteropServices.In] int closeReason, [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Out] ref bool cancel);

        //event index = 31
        [System.Runtime.InteropServices.DispId(32)]
        void ProtectedViewWindowBeforeEdit([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object pvWindow, [System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.Out] ref bool cancel);

        //event index = 32
        [System.Runtime.InteropServices.DispId(36)]
        void ProtectedViewWindowDeactivate([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object pvWindow);

        //event index = 33
        [System.Runtime.InteropServices.DispId(31)]
        void ProtectedViewWindowOpen([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object pvWindow);

        //event index = 34
        [System.Runtime.InteropServices.DispId(34)]
        void ProtectedViewWindowSize([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object pvWindow);
    }

    /// <summary>
    /// Holds 24 members, indexes 0–23, ending with WindowSize at DispId 25. Each matches the member
    /// at the same index in IWordApplicationEvents4 in name, signature and DispId, and only the
    /// Guid differs. Its first 13 members in turn equal all of IWordApplicationEvents2. An edit to
    /// a shared member should stay mirrored across all three interfaces, so that one DispId keeps
    /// one signature. ref bool parameters return the handler's assigned value to the caller, as in
    /// the larger interface.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("00020A00-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.ComVisible(false),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWordApplicationEvents3
    {
        //event index = 0
        [System.Runtime.InteropServices.DispId(1)]
        void Startup();

        //event index = 1
        [System.Runtime.InteropServices.DispId(2)]
        void Quit();

        //event index = 2
        [System.Runtime.InteropServices.DispId(3)]
        void DocumentChange();

        //event index = 3
        [System.Runtime.InteropServices.DispId(4)]
        void DocumentOpen(/*VARIANT*/object doc);

        //event index = 4
        [System.Runtime.InteropServices.DispId(6)]
        void DocumentBeforeClose(/*VARIANT*/object doc, ref bool cancel);

        //event index = 5
        [System.Runtime.InteropServices.DispId(7)]
        void DocumentBeforePrint(/*VARIANT*/object doc, ref bool cancel);

        //event index = 6
        [System.Runtime.InteropServices.DispId(8)]
        void DocumentBeforeSave(/*VARIANT*/object doc, ref bool saveAsUI, ref bool cancel);

        //event index = 7
        [System.Runtime.InteropServices.DispId(9)]
        void NewDocument(/*VARIANT*/object doc);

        //event index = 8
        [System.Runtime.InteropServices.DispId(10)]
        void WindowActivate(/*VARIANT*/object doc, /*VARIANT*/object wn);

        //event index = 9
        [System.Runtime.InteropServices.DispId(11)]
        void WindowDeactivate(/*VARIANT*/object doc, /*VARIANT*/object wn);

        //event index = 10
        [System.Runtime.InteropServices.DispId(12)]
        void WindowSelectionChange(/*VARIANT*/object sel);

        //event index = 11
        [System.Runtime.InteropServices.DispId(13)]
        void WindowBeforeRightClick(/*VARIANT*/object sel, ref bool cancel);

        //event index = 12
        [System.Runtime.InteropServices.DispId(14)]
        void WindowBeforeDoubleClick(/*VARIANT*/object sel, ref bool cancel);

        //event index = 13
        [System.Runtime.InteropServices.DispId(15)]
        void EPostagePropertyDialog(/**VARIANT*/object document);

        //event index = 14
        [System.Runtime.InteropServices.DispId(16)]
        void EPostageInsert(/*VARIANT*/object document);

        //event index = 15
        [System.Runtime.InteropServices.DispId(17)]
        void MailMergeAfterMerge(/*VARIANT*/object document, /*VARIANT*/object documentResult);

        //event index = 16
        [System.Runtime.InteropServices.DispId(18)]
        void MailMergeAfterRecordMerge(/*VARIANT*/object document);

        //event index = 17
        [System.Runtime.InteropServices.DispId(19)]
        void MailMergeBeforeMerge(/*VARIANT*/object document, long startRecord, long endRecord, ref bool cancel);

        //event index = 18
        [System.Runtime.InteropServices.DispId(20)]
        void MailMergeBeforeRecordMerge(/*VARIANT*/object document, ref bool cancel);

        //event index = 19
        [System.Runtime.InteropServices.DispId(21)]
        void MailMergeDataSourceLoad(/*VARIANT*/object document);

        //event index = 20
        [System.Runtime.InteropServices.DispId(22)]
        void MailMergeDataSourceValidate(/*VARIANT*/object document, ref bool handled);

        //event index = 21
        [System.Runtime.InteropServices.DispId(23)]
        void MailMergeWizardSendToCustom(/*VARIANT*/object document);

        //event index = 22
        [System.Runtime.InteropServices.DispId(24)]
        void MailMergeWizardStateChange(/*VARIANT*/object document, ref int fromState, ref int toState, ref bool handled);

        //event index = 23
        [System.Runtime.InteropServices.DispId(25)]
        void WindowSize(/*VARIANT*/object document, /*VARIANT*/object window);
    }

    /// <summary>
    /// The smallest of the three, with 13 members at indexes 0–12 and DispIds 1–4 and 6–14. These
    /// are the leading members of IWordApplicationEvents3 and IWordApplicationEvents4, with the
    /// same signatures, and only the Guid tells this interface apart. The cancel and saveAsUI
    /// parameters are byref, so a handler that sets cancel to true in DocumentBeforeSave or
    /// WindowBeforeRightClick hands true back to the source.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("000209fe-0000-0000-c000-000000000046")]
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.ComVisible(false),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWordApplicationEvents2
    {
        //event index = 0
        [System.Runtime.InteropServices.DispId(1)]
        void Startup();

        //event index = 1
        [System.Runtime.InteropServices.DispId(2)]
        void Quit();

        //event index = 2
        [System.Runtime.InteropServices.DispId(3)]
        void DocumentChange();

        //event index = 3
        [System.Runtime.InteropServices.DispId(4)]
        void DocumentOpen(/*VARIANT*/object doc);

        //event index = 4
        [System.Runtime.InteropServices.DispId(6)]
        void DocumentBeforeClose(/*VARIANT*/object doc, ref bool cancel);

        //event index = 5
        [System.Runtime.InteropServices.DispId(7)]
        void DocumentBeforePrint(/*VARIANT*/object doc, ref bool cancel);

        //event index = 6
        [System.Runtime.InteropServices.DispId(8)]
        void DocumentBeforeSave(/*VARIANT*/object doc, ref bool saveAsUI, ref bool cancel);

        //event index = 7
        [System.Runtime.InteropServices.DispId(9)]
        void NewDocument(/*VARIANT*/object doc);

        //event index = 8
        [System.Runtime.InteropServices.DispId(10)]
        void WindowActivate(/*VARIANT*/object doc, /*VARIANT*/object wn);

        //event index = 9
        [System.Runtime.InteropServices.DispId(11)]
        void WindowDeactivate(/*VARIANT*/object doc, /*VARIANT*/object wn);

        //event index = 10
        [System.Runtime.InteropServices.DispId(12)]
        void WindowSelectionChange(/*VARIANT*/object sel);

        //event index = 11
        [System.Runtime.InteropServices.DispId(13)]
        void WindowBeforeRightClick(/*VARIANT*/object sel, ref bool cancel);

        //event index = 12
        [System.Runtime.InteropServices.DispId(14)]
        void WindowBeforeDoubleClick(/*VARIANT*/object sel, ref bool cancel);
    }

    /// <summary>
    /// Holds 106 members, indexes 0–105, whose DispIds are neither contiguous nor in declaration
    /// order. For example, index 7 has DispId 32769 while index 8 has 701, so each DispId must stay
    /// exactly as declared. Every QueryCancel member returns bool, and that value travels back to
    /// the caller as the Invoke result. KeyDown, KeyPress, KeyUp, MouseDown, MouseMove and MouseUp
    /// instead report back through an [In, Out] ref bool cancelDefault, and
    /// OnKeystrokeMessageForAddon does so through ref lpboolRet. The string parameters of
    /// MarkerEvent, EnterScope and ExitScope are declared LPWStr.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("000D0B00-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.ComVisible(false),
    System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IVisioApplicationEvents
    {
        //event index = 0
        [System.Runtime.InteropServices.DispId(4097)]
        void AppActivated(/*VARIANT*/object app);

        //event index = 1
        [System.Runtime.InteropServices.DispId(4098)]
        void AppDeactivated(/*VARIANT*/object app);

        //event index = 2
        [System.Runtime.InteropServices.DispId(4100)]
        void AppObjActivated(/*VARIANT*/object app);

        //event index = 3
        [System.Runtime.InteropServices.DispId(4104)]
        void AppObjDeactivated(/*VARIANT*/object app);

        //event index = 4
        [System.Runtime.InteropServices.DispId(4112)]
        void BeforeQuit(/*VARIANT*/object app);

        //event index = 5
        [System.Runtime.InteropServices.DispId(4128)]
        void BeforeModal(/*VARIANT*/object app);

        //event index = 6
        [System.Runtime.InteropServices.DispId(4160)]
        void AfterModal(/*VARIANT*/object app);

        //event index = 7
        [System.Runtime.InteropServices.DispId(32769)]
        void WindowOpened(/*VARIANT*/object window);

        //event index = 8
        [System.Runtime.InteropServices.DispId(701)]
        void SelectionChanged(/*VARIANT*/object window);

        //event index = 9
        [System.Runtime.InteropServices.DispId(16385)]
        void BeforeWindowClosed(/*VARIANT*/object window);

        //event index = 10
        [System.Runtime.InteropServices.DispId(4224)]
        void WindowActivated(/*VARIANT*/object window);

        //event index = 11
        [System.Runtime.InteropServices.DispId(702)]
        void BeforeWindowSelDelete(/*VARIANT*/object window);

        //event index = 12
        [System.Runtime.InteropServices.DispId(703)]
        void BeforeWindowPageTurn(/*VARIANT*/object window);

        //event index = 13
        [System.Runtime.InteropServices.DispId(704)]
        void WindowTurnedToPage(/*VARIANT*/object window);

        //event index = 14
        [System.Runtime.InteropServices.DispId(2)]
        void DocumentOpened(/*VARIANT*/object doc);

        //event index = 15
        [System.Runtime.InteropServices.DispId(1)]
        void DocumentCreated(/*VARIANT*/object doc);

        //event index = 16
        [System.Runtime.InteropServices.DispId(3)]
        void DocumentSaved(/*VARIANT*/object doc);

        //event index = 17
        [System.Runtime.InteropServices.DispId(4)]
        void DocumentSavedAs(/*VARIANT*/object doc);

        //event index = 18
        [System.Runtime.InteropServices.DispId(8194)]
        void DocumentChanged(/*VARIANT*/object doc);

        //event index = 19
        [System.Runtime.InteropServices.DispId(16386)]
        void BeforeDocumentClose(/*VARIANT*/object doc);

        //event index = 20
        [System.Runtime.InteropServices.DispId(32772)]
        void StyleAdded(/*VARIANT*/object style);

        //event index = 21
        [System.Runtime.InteropServices.DispId(8196)]
        void StyleChanged(/*VARIANT*/object style);

        //event index = 22
        [System.Runtime.InteropServices.DispId(16388)]
        void BeforeStyleDelete(/*VARIANT*/object style);

        //event index = 23
        [System.Runtime.InteropServices.DispId(32776)]
        void MasterAdded(/*VARIANT*/object master);

        //event index = 24
        [System.Runtime.InteropServices.DispId(8200)]
        void MasterChanged(/*VARIANT*/object master);

        //event index = 25
        [System.Runtime.InteropServices.DispId(16392)]
        void BeforeMasterDelete(/*VARIANT*/object master);

        //event index = 26
        [System.Runtime.InteropServices.DispId(32784)]
        void PageAdded(/*VARIANT*/object page);

        //event index = 27
        [System.Runtime.InteropServices.DispId(8208)]
        void PageChanged(/*VARIANT*/object page);

        //event index = 28
        [System.Runtime.InteropServices.DispId(16400)]
        void BeforePageDelete(/*VARIANT*/object page);

        //event index = 29
        [System.Runtime.InteropServices.DispId(32832)]
        void ShapeAdded(/*VARIANT*/object shape);

        //event index = 30
        [System.Runtime.InteropServices.DispId(901)]
        void BeforeSelectionDelete(/*VARIANT*/object selection);

        //event index = 31
        [System.Runtime.InteropServices.DispId(8256)]
        void ShapeChanged(/*VARIANT*/object shape);

        //event index = 32
        [System.Runtime.InteropServices.DispId(902)]
        void SelectionAdded(/*VARIANT*/object selection);

        //event index = 33
        [System.Runtime.InteropServices.DispId(16448)]
        void BeforeShapeDelete(/*VARIANT*/object shape);

        //event index = 34
        [System.Runtime.InteropServices.DispId(8320)]
        void TextChanged(/*VARIANT*/object shape);

        //event index = 35
        [System.Runtime.InteropServices.DispId(10240)]
        void CellChanged(/*VARIANT*/object cell);

        //event index = 36
        [System.Runtime.InteropServices.DispId(4352)]
        void MarkerEvent(/*VARIANT*/object app, long sequenceNum, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string contextString);

        //event index = 37
        [System.Runtime.InteropServices.DispId(4608)]
        void NoEventsPending(/*VARIANT*/object app);

        //event index = 38
        [System.Runtime.InteropServices.DispId(5120)]
        void VisioIsIdle(/*VARIANT*/object app);

        //event index = 39
        [System.Runtime.InteropServices.DispId(200)]
        void MustFlushScopeBeginning(/*VARIANT*/object app);

        //event index = 40
        [System.Runtime.InteropServices.DispId(201)]
        void MustFlushScopeEnded(/*VARIANT*/object app);

        //event index = 41
        [System.Runtime.InteropServices.DispId(5)]
        void RunModeEntered(/*VARIANT*/object doc);

        //event index = 42
        [System.Runtime.InteropServices.DispId(6)]
        void DesignModeEntered(/*VARIANT*/object doc);

        //event index = 43
        [System.Runtime.InteropServices.DispId(7)]
        void BeforeDocumentSave(/*VARIANT*/object doc);

        //event index = 44
        [System.Runtime.InteropServices.DispId(8)]
        void BeforeDocumentSaveAs(/*VARIANT*/object doc);

        //event index = 45
        [System.Runtime.InteropServices.DispId(12288)]
        void FormulaChanged(/*VARIANT*/object cell);

        //event index = 46
        [System.Runtime.InteropServices.DispId(33024)]
        void ConnectionsAdded(/*VARIANT*/object connects);

        //event index = 47
        [System.Runtime.InteropServices.DispId(16640)]
        void ConnectionsDeleted(/*VARIANT*/object connects);

        //event index = 48
        [System.Runtime.InteropServices.DispId(202)]
        void EnterScope(/*VARIANT*/object app, long nScopeID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string bstrDescription);

        //event index = 49
        [System.Runtime.InteropServices.DispId(203)]
        void ExitScope(/*VARIANT*/object app, long nScopeID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string bstrDescription, bool bErrOrCancelled);

        //event index = 50
        [System.Runtime.InteropServices.DispId(204)]
        bool QueryCancelQuit(/*VARIANT*/object app);

        //event index = 51
        [System.Runtime.InteropServices.DispId(205)]
        void QuitCanceled(/*VARIANT*/object app);

        //event index = 52
        [System.Runtime.InteropServices.DispId(8193)]
        void WindowChanged(/*VARIANT*/object window);

        //event index = 53
        [System.Runtime.InteropServices.DispId(705)]
        void ViewChanged(/*VARIANT*/object window);

        //event index = 54
        [System.Runtime.InteropServices.DispId(706)]
        bool QueryCancelWindowClose(/*VARIANT*/object window);

        //event index = 55
        [System.Runtime.InteropServices.DispId(707)]
        void WindowCloseCanceled(/*VARIANT*/object window);

        //event index = 56
        [System.Runtime.InteropServices.DispId(9)]
        bool QueryCancelDocumentClose(/*VARIANT*/object doc);

        //event index = 57
        [System.Runtime.InteropServices.DispId(10)]
        void DocumentCloseCanceled(/*VARIANT*/object doc);

        //event index = 58
        [System.Runtime.InteropServices.DispId(300)]
        bool QueryCancelStyleDelete(/*VARIANT*/object style);

        //event index = 59
        [System.Runtime.InteropServices.DispId(301)]
        void StyleDeleteCanceled(/*VARIANT*/object style);

        //event index = 60
        [System.Runtime.InteropServices.DispId(400)]
        bool QueryCancelMasterDelete(/*VARIANT*/object master);

        //event index = 61
        [System.Runtime.InteropServices.DispId(401)]
        void MasterDeleteCanceled(/*VARIANT*/object master);

        //event index = 62
        [System.Runtime.InteropServices.DispId(500)]
        bool QueryCancelPageDelete(/*VARIANT*/object page);

        //event index = 63
        [System.Runtime.InteropServices.DispId(501)]
        void PageDeleteCanceled(/*VARIANT*/object page);

        //event index = 64
        [System.Runtime.InteropServices.DispId(802)]
        void ShapeParentChanged(/*VARIANT*/object shape);

        //event index = 65
        [System.Runtime.InteropServices.DispId(803)]
        void BeforeShapeTextEdit(/*VARIANT*/object shape);

        //event index = 66
        [System.Runtime.InteropServices.DispId(804)]
        void ShapeExitedTextEdit(/*VARIANT*/object shape);

        //event index = 67
        [System.Runtime.InteropServices.DispId(903)]
        bool QueryCancelSelectionDelete(/*VARIANT*/object selection);

        //event index = 68
        [System.Runtime.InteropServices.DispId(904)]
        void SelectionDeleteCanceled(/*VARIANT*/object selection);

        //event index = 69
        [System.Runtime.InteropServices.DispId(905)]
        bool QueryCancelUngroup(/*VARIANT*/object selection);

        //event index = 70
        [System.Runtime.InteropServices.DispId(906)]
        void UngroupCanceled(/*VARIANT*/object selection);

        //event index = 71
        [System.Runtime.InteropServices.DispId(907)]
        bool QueryCancelConvertToGroup(/*VARIANT*/object selection);

        //event index = 72
        [System.Runtime.InteropServices.DispId(908)]
        void ConvertToGroupCanceled(/*VARIANT*/object selection);

        //event index = 73
        [System.Runtime.InteropServices.DispId(206)]
        bool QueryCancelSuspend(/*VARIANT*/object app);

        //event index = 74
        [System.Runtime.InteropServices.DispId(207)]
        void SuspendCanceled(/*VARIANT*/object app);

        //event index = 75
        [System.Runtime.InteropServices.DispId(208)]
        void BeforeSuspend(/*VARIANT*/object app);

        //event index = 76
        [System.Runtime.InteropServices.DispId(209)]
        void AfterResume(/*VARIANT*/object app);

        //event index = 77
        [System.Runtime.InteropServices.DispId(708)]
        void OnKeystrokeMessageForAddon(/*VARIANT*/object msg, ref bool lpboolRet);

        //event index = 78
        [System.Runtime.InteropServices.DispId(11)]
        void AfterRemoveHiddenInformation([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object Doc);

        //event index = 79
        [System.Runtime.InteropServices.DispId(213)]
        void AfterResumeEvents([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object app);

        //event index = 80
        [System.Runtime.InteropServices.DispId(16416)]
        void BeforeDataRecordsetDelete([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object dataRecordset);

        //event index = 81
        [System.Runtime.InteropServices.DispId(212)]
        void BeforeSuspendEvents([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object app);

        //event index = 82
        [System.Runtime.InteropServices.DispId(504)]
        void CalloutRelationshipAdded([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object shapePair);

        //event index = 83
        [System.Runtime.InteropServices.DispId(505)]
        void CalloutRelationshipDeleted([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object shapePair);

        //event index = 84
        [System.Runtime.InteropServices.DispId(502)]
        void ContainerRelationshipAdded([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object shapePair);

        //event index = 85
        [System.Runtime.InteropServices.DispId(503)]
        void ContainerRelationshipDeleted([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object shapePair);

        //event index = 86
        [System.Runtime.InteropServices.DispId(32800)]
        void DataRecordsetAdded([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object dataRecordset);

        //event index = 87
        [System.Runtime.InteropServices.DispId(8224)]
        void DataRecordsetChanged([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object dataRecordsetChanged);

        //event index = 88
        [System.Runtime.InteropServices.DispId(910)]
        void GroupCanceled([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object selection);

        //event index = 89
        [System.Runtime.InteropServices.DispId(712)]
        void KeyDown([System.Runtime.InteropServices.In] int keyCode, [System.Runtime.InteropServices.In] int keyButtonState, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancelDefault);

        //event index = 90
        [System.Runtime.InteropServices.DispId(713)]
        void KeyPress([System.Runtime.InteropServices.In] int keyAscii, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancelDefault);

        //event index = 91
        [System.Runtime.InteropServices.DispId(714)]
        void KeyUp([System.Runtime.InteropServices.In] int keyCode, [System.Runtime.InteropServices.In] int keyButtonState, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancelDefault);

        //event index = 92
        [System.Runtime.InteropServices.DispId(709)]
        void MouseDown([System.Runtime.InteropServices.In] int button, [System.Runtime.InteropServices.In] int keyButtonState, [System.Runtime.InteropServices.In] double x, [System.Runtime.InteropServices.In] double y, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancelDefault);

        //event index = 93
        [System.Runtime.InteropServices.DispId(710)]
        void MouseMove([System.Runtime.InteropServices.In] int button, [System.Runtime.InteropServices.In] int keyButtonState, [System.Runtime.InteropServices.In] double x, [System.Runtime.InteropServices.In] double y, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancelDefault);

        //event index = 94
        [System.Runtime.InteropServices.DispId(711)]
        void MouseUp([System.Runtime.InteropServices.In] int button, [System.Runtime.InteropServices.In] int keyButtonState, [System.Runtime.InteropServices.In] double x, [System.Runtime.InteropServices.In] double y, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancelDefault);

        //event index = 95
        [System.Runtime.InteropServices.DispId(909)]
        bool QueryCancelGroup([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object selection);

        //event index = 96
        [System.Runtime.InteropServices.DispId(210)]
        bool QueryCancelSuspendEvents([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object app);

        //event index = 97
        [System.Runtime.InteropServices.DispId(13)]
        void RuleSetValidated([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object ruleSet);

        //event index = 98
        [System.Runtime.InteropServices.DispId(807)]
        void ShapeDataGraphicChanged([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object shape);

        //event index = 99
        [System.Runtime.InteropServices.DispId(805)]
        void ShapeLinkAdded([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object shape, [System.Runtime.InteropServices.In] int dataRecordsetID, [System.Runtime.InteropServices.In] int dataRowID);

        //event index = 100
        [System.Runtime.InteropServices.DispId(806)]
        void ShapeLinkDeleted([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] object shape, [System.Runtime.InteropServices.In] int dataRecordsetID, [System.Runtime.InteropServices.In] int dataRowID);

        //event index = 101
        [System.Runtime.InteropServices.DispId(211)]
        void SuspendEventsCanceled([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object app);

        //event index = 102
        [System.Runtime.InteropServices.DispId(911)]
        bool QueryCancelReplaceShapes([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object replaceShapes);

        //event index = 103
        [System.Runtime.InteropServices.DispId(912)]
        void ReplaceShapesCanceled([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object replaceShapes);

        //event index = 104
        [System.Runtime.InteropServices.DispId(913)]
        void BeforeReplaceShapes([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object replaceShapes);

        //event index = 105
        [System.Runtime.InteropServices.DispId(914)]
        void AfterReplaceShapes([System.Runtime.InteropServices.In,
            System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            object selection);
    }
}
