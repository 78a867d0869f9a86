/*
 * Receives the events of Excel's Application object and hands each one to an ADXExcelAppEvents
 * component. IExcelAppEvents is the dispatch interface Excel calls, each method tied to a DispId.
 * ADXExcelAppEvents_SinkHelper implements every method explicitly and calls the component's
 * Do-method of the same name, passing the same arguments in the same order and adding no logic of
 * its own. Cancel flags travel as ref parameters, so whatever the component leaves in them goes
 * back to Excel when the call returns. The sink holds one component, set at construction and never
 * replaced.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of Excel's Application object; the DispIds choose which method
    /// the host calls.
    /// </summary>
    [ComImport, ComVisible(false), Guid("00024413-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExcelAppEvents
    {
        /// <summary>
        /// The interface is dispatch-only, so Excel reaches each method by its DispId through
        /// IDispatch, not by its position in the list. The declarations can therefore stand out of
        /// numeric order (1565 here before 1558), but a number must not be changed or reused.
        /// </summary>
        [DispId(1565)]
        void NewWorkbook(object workbook);

        [DispId(1558)]
        void SheetSelectionChange(object sheet, object range);

        /// <summary>
        /// [In, Out] marshals cancel both ways: Excel passes its current value in and reads back
        /// what the sink leaves. Setting it to true asks Excel to skip the action, and every other
        /// ref bool cancel below works the same way.
        /// </summary>
        [DispId(1559)]
        void SheetBeforeDoubleClick(object sheet, object range, [In, Out] ref bool cancel);

        [DispId(1560)]
        void SheetBeforeRightClick(object sheet, object range, [In, Out] ref bool cancel);

        [DispId(1561)]
        void SheetActivate(object sheet);

        [DispId(1562)]
        void SheetDeactivate(object sheet);

        [DispId(1563)]
        void SheetCalculate(object sheet);

        [DispId(1564)]
        void SheetChange(object sheet, object range);

        [DispId(1567)]
        void WorkbookOpen(object workbook);

        [DispId(1568)]
        void WorkbookActivate(object workbook);

        [DispId(1569)]
        void WorkbookDeactivate(object workbook);

        [DispId(1570)]
        void WorkbookBeforeClose(object workbook, [In, Out] ref bool cancel);

        /// <summary>
        /// saveAsUI is an in-parameter only; of the three arguments, only cancel is returned to
        /// Excel.
        /// </summary>
        [DispId(1571)]
        void WorkbookBeforeSave(object workbook, bool saveAsUI, [In, Out] ref bool cancel);

        [DispId(1572)]
        void WorkbookBeforePrint(object workbook, [In, Out] ref bool cancel);

        [DispId(1573)]
        void WorkbookNewSheet(object workbook, object sheet);

        [DispId(1574)]
        void WorkbookAddinInstall(object workbook);

        [DispId(1575)]
        void WorkbookAddinUninstall(object workbook);

        /// <summary>
        /// This event is declared after the workbook events although its number is lower; dispatch
        /// follows the number alone.
        /// </summary>
        [DispId(1554)]
        void WindowResize(object workbook, object window);

        [DispId(1556)]
        void WindowActivate(object workbook, object window);

        [DispId(1557)]
        void WindowDeactivate(object workbook, object window);

        [DispId(1854)]
        void SheetFollowHyperlink(object sheet, object hyperlink);

        [DispId(2157)]
        void SheetPivotTableUpdate(object sheet, object pivot);

        [DispId(2160)]
        void WorkbookPivotTableCloseConnection(object workbook, object pivot);

        [DispId(2161)]
        void WorkbookPivotTableOpenConnection(object workbook, object pivot);

        /// <summary>
        /// The kind of sync arrives typed as ADXSyncEventType and is handed on unchanged.
        /// </summary>
        [DispId(2266)]
        void WorkbookSync(object workbook, ADXSyncEventType syncEventType);

        /// <summary>
        /// url and isRefresh are in-parameters only; of the five arguments, only cancel flows back
        /// to Excel.
        /// </summary>
        [DispId(2283)]
        void WorkbookBeforeXmlImport(object workbook, object map, string url, bool isRefresh, [In, Out] ref bool cancel);

        [DispId(2285)]
        void WorkbookAfterXmlImport(object workbook, object map, bool isRefresh, ADXxlXmlImportResult result);

        [DispId(2287)]
        void WorkbookBeforeXmlExport(object workbook, object map, string url, [In, Out] ref bool cancel);

        [DispId(2288)]
        void WorkbookAfterXmlExport(object workbook, object map, string url, ADXxlXmlExportResult result);

        [DispId(2611)]
        void WorkbookRowsetComplete(object workbook, string description, string sheet, bool success);

        /// <summary>
        /// This is the only event without arguments, so its sink method forwards nothing but the
        /// call itself.
        /// </summary>
        [DispId(2612)]
        void AfterCalculate();

        [DispId(2886)]
        void SheetPivotTableAfterValueChange(object sheet, object targetPivotTable, object targetRange);

        /// <summary>
        /// valueChangeStart and valueChangeEnd arrive as ints and are forwarded as they are. This
        /// event and the commit event below take a cancel flag; the discard event does not.
        /// </summary>
        [DispId(2889)]
        void SheetPivotTableBeforeAllocateChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, [In, Out] ref bool cancel);

        [DispId(2892)]
        void SheetPivotTableBeforeCommitChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, [In, Out] ref bool cancel);

        [DispId(2893)]
        void SheetPivotTableBeforeDiscardChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd);

        [DispId(2895)]
        void ProtectedViewWindowOpen(object protectedViewWindow);

        [DispId(2897)]
        void ProtectedViewWindowBeforeEdit(object protectedViewWindow, [In, Out] ref bool cancel);

        /// <summary>
        /// reason arrives as a plain int, not an enum, and is forwarded unchanged.
        /// </summary>
        [DispId(2898)]
        void ProtectedViewWindowBeforeClose(object protectedViewWindow, int reason, [In, Out] ref bool cancel);

        [DispId(2900)]
        void ProtectedViewWindowResize(object protectedViewWindow);

        [DispId(2901)]
        void ProtectedViewWindowActivate(object protectedViewWindow);

        [DispId(2902)]
        void ProtectedViewWindowDeactivate(object protectedViewWindow);

        [DispId(2903)]
        void WorkbookAfterSave(object workbook, bool success);

        [DispId(2904)]
        void WorkbookNewChart(object workbook, object chart);

        [DispId(3072)]
        void SheetLensGalleryRenderComplete(object sheet);

        [DispId(3073)]
        void SheetTableUpdate(object sheet, object target);

        [DispId(3075)]
        void WorkbookModelChange(object workbook, object changes);

        /// <summary>
        /// This event is declared after 3075 although it is numbered 3074; as above, only the
        /// DispId decides which event calls it.
        /// </summary>
        [DispId(3074)]
        void SheetBeforeDelete(object sheet);
    }

    /// <summary>Hands the events of Excel's Application object on to an ADXExcelAppEvents component.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ADXExcelAppEvents_SinkHelper : ADXEventSink, IExcelAppEvents
    {
        /// <summary>
        /// The component that raises the events to user code. It is set once in the constructor and
        /// read by every forwarding method without a null check, so it must not be null.
        /// </summary>
        private readonly ADXExcelAppEvents events;

        /// <summary>
        /// The module goes to the ADXEventSink base; the component is kept for forwarding.
        /// </summary>
        internal ADXExcelAppEvents_SinkHelper(ADXAddinModule module, ADXExcelAppEvents events)
            : base(module)
        {
            this.events = events;
        }

        /// <summary>
        /// Reports, as a string, the interface this sink serves.
        /// </summary>
        protected override string GetGUID()
        {
            // This repeats the Guid attribute on IExcelAppEvents, so a change to one must be made
            // to the other.
            return "00024413-0000-0000-C000-000000000046";
        }

        /// <summary>
        /// Each explicit implementation below only forwards. The arguments go to the component in
        /// the order Excel supplied them, and any exception thrown by the component's method
        /// propagates out of this call.
        /// </summary>
        void IExcelAppEvents.NewWorkbook(object workbook)
        {
            events.DoNewWorkbook(workbook);
        }

        void IExcelAppEvents.SheetSelectionChange(object sheet, object range)
        {
            events.DoSheetSelectionChange(sheet, range);
        }

        void IExcelAppEvents.SheetBeforeDoubleClick(object sheet, object range, ref bool cancel)
        {
            // cancel is passed on by reference, so the component writes straight into the flag
            // Excel reads back; no copy is made here.
            events.DoSheetBeforeDoubleClick(sheet, range, ref cancel);
        }

        void IExcelAppEvents.SheetBeforeRightClick(object sheet, object range, ref bool cancel)
        {
            events.DoSheetBeforeRightClick(sheet, range, ref cancel);
        }

        void IExcelAppEvents.SheetActivate(object sheet)
        {
            events.DoSheetActivate(sheet);
        }

        void IExcelAppEvents.SheetDeactivate(object sheet)
        {
            events.DoSheetDeactivate(sheet);
        }

        void IExcelAppEvents.SheetCalculate(object sheet)
        {
            events.DoSheetCalculate(sheet);
        }

        void IExcelAppEvents.SheetChange(object sheet, object range)
        {
            events.DoSheetChange(sheet, range);
        }

        void IExcelAppEvents.WorkbookOpen(object workbook)
        {
            events.DoWorkbookOpen(workbook);
        }

        void IExcelAppEvents.WorkbookActivate(object workbook)
        {
            events.DoWorkbookActivate(workbook);
        }

        void IExcelAppEvents.WorkbookDeactivate(object workbook)
        {
            events.DoWorkbookDeactivate(workbook);
        }

        void IExcelAppEvents.WorkbookBeforeClose(object workbook, ref bool cancel)
        {
            // Passing cancel by ref lets the component's handlers set it to true, and that value
            // is what Excel sees. If they leave it false, Excel goes on.
            events.DoWorkbookBeforeClose(workbook, ref cancel);
        }

        void IExcelAppEvents.WorkbookBeforeSave(object workbook, bool saveAsUI, ref bool cancel)
        {
            // Both saveAsUI and cancel are handed on, but only a change to cancel reaches Excel.
            events.DoWorkbookBeforeSave(workbook, saveAsUI, ref cancel);
        }

        void IExcelAppEvents.WorkbookBeforePrint(object workbook, ref bool cancel)
        {
            events.DoWorkbookBeforePrint(workbook, ref cancel);
        }

        void IExcelAppEvents.WorkbookNewSheet(object workbook, object sheet)
        {
            events.DoWorkbookNewSheet(workbook, sheet);
        }

        void IExcelAppEvents.WorkbookAddinInstall(object workbook)
        {
            events.DoWorkbookAddinInstall(workbook);
        }

        void IExcelAppEvents.WorkbookAddinUninstall(object workbook)
        {
            events.DoWorkbookAddinUninstall(workbook);
        }

        void IExcelAppEvents.WindowResize(object workbook, object window)
        {
            events.DoWindowResize(workbook, window);
        }

        void IExcelAppEvents.WindowActivate(object workbook, object window)
        {
            events.DoWindowActivate(workbook, window);
        }

        void IExcelAppEvents.WindowDeactivate(object workbook, object window)
        {
            events.DoWindowDeactivate(workbook, window);
        }

        void IExcelAppEvents.SheetFollowHyperlink(object sheet, object hyperlink)
        {
            events.DoSheetFollowHyperlink(sheet, hyperlink);
        }

        void IExcelAppEvents.SheetPivotTableUpdate(object sheet, object pivot)
        {
            events.DoSheetPivotTableUpdate(sheet, pivot);
        }

        void IExcelAppEvents.WorkbookPivotTableCloseConnection(object workbook, object pivot)
        {
            events.DoWorkbookPivotTableCloseConnection(workbook, pivot);
        }

        void IExcelAppEvents.WorkbookPivotTableOpenConnection(object workbook, object pivot)
        {
            events.DoWorkbookPivotTableOpenConnection(workbook, pivot);
        }

        /// <summary>
        /// syncEventType is forwarded without any check of its range.
        /// </summary>
        void IExcelAppEvents.WorkbookSync(object workbook, ADXSyncEventType syncEventType)
        {
            events.DoWorkbookSync(workbook, syncEventType);
        }

        void IExcelAppEvents.WorkbookBeforeXmlImport(object workbook, object map, string url, bool isRefresh, ref bool cancel)
        {
            // All five values go on in Excel's order; cancel is the only one passed by reference.
            events.DoWorkbookBeforeXmlImport(workbook, map, url, isRefresh, ref cancel);
        }

        void IExcelAppEvents.WorkbookAfterXmlImport(object workbook, object map, bool isRefresh, ADXxlXmlImportResult result)
        {
            events.DoWorkbookAfterXmlImport(workbook, map, isRefresh, result);
        }

        void IExcelAppEvents.WorkbookBeforeXmlExport(object workbook, object map, string url, ref bool cancel)
        {
            events.DoWorkbookBeforeXmlExport(workbook, map, url, ref cancel);
        }

        void IExcelAppEvents.WorkbookAfterXmlExport(object workbook, object map, string url, ADXxlXmlExportResult result)
        {
            events.DoWorkbookAfterXmlExport(workbook, map, url, result);
        }

        void IExcelAppEvents.WorkbookRowsetComplete(object workbook, string description, string sheet, bool success)
        {
            events.DoWorkbookRowsetComplete(workbook, description, sheet, success);
        }

        /// <summary>
        /// This forwards a call that carries no data, so the component learns only that the event
        /// fired.
        /// </summary>
        void IExcelAppEvents.AfterCalculate()
        {
            events.DoAfterCalculate();
        }

        void IExcelAppEvents.SheetPivotTableAfterValueChange(object sheet, object targetPivotTable, object targetRange)
        {
            events.DoSheetPivotTableAfterValueChange(sheet, targetPivotTable, targetRange);
        }

        void IExcelAppEvents.SheetPivotTableBeforeAllocateChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
        {
            // The start and end values go on as plain ints, and the cancel flag goes by reference.
            events.DoSheetPivotTableBeforeAllocateChanges(sheet, targetPivotTable, valueChangeStart, valueChangeEnd, ref cancel);
        }

        void IExcelAppEvents.SheetPivotTableBeforeCommitChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
        {
            events.DoSheetPivotTableBeforeCommitChanges(sheet, targetPivotTable, valueChangeStart, valueChangeEnd, ref cancel);
        }

        void IExcelAppEvents.SheetPivotTableBeforeDiscardChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd)
        {
            events.DoSheetPivotTableBeforeDiscardChanges(sheet, targetPivotTable, valueChangeStart, valueChangeEnd);
        }

        void IExcelAppEvents.ProtectedViewWindowOpen(object protectedViewWindow)
        {
            events.DoProtectedViewWindowOpen(protectedViewWindow);
        }

        void IExcelAppEvents.ProtectedViewWindowBeforeEdit(object protectedViewWindow, ref bool cancel)
        {
            events.DoProtectedViewWindowBeforeEdit(protectedViewWindow, ref cancel);
        }

        void IExcelAppEvents.ProtectedViewWindowBeforeClose(object protectedViewWindow, int reason, ref bool cancel)
        {
            // reason goes on as the int Excel sent, together with the cancel flag by reference.
            events.DoProtectedViewWindowBeforeClose(protectedViewWindow, reason, ref cancel);
        }

        void IExcelAppEvents.ProtectedViewWindowResize(object protectedViewWindow)
        {
            events.DoProtectedViewWindowResize(protectedViewWindow);
        }

        void IExcelAppEvents.ProtectedViewWindowActivate(object protectedViewWindow)
        {
            events.DoProtectedViewWindowActivate(protectedViewWindow);
        }

        void IExcelAppEvents.ProtectedViewWindowDeactivate(object protectedViewWindow)
        {
            events.DoProtectedViewWindowDeactivate(protectedViewWindow);
        }

        void IExcelAppEvents.WorkbookAfterSave(object workbook, bool success)
        {
            events.DoWorkbookAfterSave(workbook, success);
        }

        void IExcelAppEvents.WorkbookNewChart(object workbook, object chart)
        {
            events.DoWorkbookNewChart(workbook, chart);
        }

        void IExcelAppEvents.SheetLensGalleryRenderComplete(object sheet)
        {
            events.DoSheetLensGalleryRenderComplete(sheet);
        }

        void IExcelAppEvents.SheetTableUpdate(object sheet, object target)
        {
            events.DoSheetTableUpdate(sheet, target);
        }

        void IExcelAppEvents.WorkbookModelChange(object workbook, object changes)
        {
            events.DoWorkbookModelChange(workbook, changes);
        }

        void IExcelAppEvents.SheetBeforeDelete(object sheet)
        {
            // This is the last forwarding method. Because the class implements the interface
            // explicitly, adding an event needs both a declaration with a DispId in the interface
            // above and a forwarding method like these here.
            events.DoSheetBeforeDelete(sheet);
        }
    }
}
