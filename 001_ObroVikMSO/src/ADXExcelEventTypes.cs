/*
 * Declares the handler types that the Excel event components raise and the argument objects some
 * of them pass. Most handlers take the host's objects as plain object values, so handlers cast
 * them to the Excel types they expect. The argument classes each take a cancel flag and hand it to
 * their base class, and keep their other values read-only after construction. Every type here is
 * marked ComVisible(false), which keeps it out of what COM clients see.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the Excel events: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXExcelHyperlink_EventHandler(object sender, object sheet, object hyperlink);

    /// <summary>
    /// Shared shape for pivot-table events that pass the workbook first, then the pivot table.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelPivotTable_EventHandler(object sender, object workbook, object pivotTable);

    [ComVisible(false)]
    public delegate void ADXExcelProtectedViewWindowActivate_EventHandler(object sender, object protectedViewWindow);

    /// <summary>
    /// The activate, deactivate, open and resize handlers get the window alone, while the
    /// before-close and before-edit handlers get an args object that carries a cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelProtectedViewWindowBeforeClose_EventHandler(object sender, ADXExcelProtectedViewWindowBeforeCloseEventArgs e);

    [ComVisible(false)]
    public delegate void ADXExcelProtectedViewWindowBeforeEdit_EventHandler(object sender, ADXExcelProtectedViewWindowBeforeEditEventArgs e);

    [ComVisible(false)]
    public delegate void ADXExcelProtectedViewWindowDeactivate_EventHandler(object sender, object protectedViewWindow);

    [ComVisible(false)]
    public delegate void ADXExcelProtectedViewWindowOpen_EventHandler(object sender, object protectedViewWindow);

    [ComVisible(false)]
    public delegate void ADXExcelProtectedViewWindowResize_EventHandler(object sender, object protectedViewWindow);

    [ComVisible(false)]
    public delegate void ADXExcelSheetBeforeDelete_EventHandler(object sender, object sheet);

    /// <summary>
    /// Serves sheet events that pass a sheet and a range along with a cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelSheetBefore_EventHandler(object sender, ADXExcelSheetBeforeEventArgs e);

    [ComVisible(false)]
    public delegate void ADXExcelSheetLensGalleryRenderComplete_EventHandler(object sender, object sheet);

    [ComVisible(false)]
    public delegate void ADXExcelSheetPivotTableAfterValueChange_EventHandler(object sender, object sheet, object targetPivotTable, object targetRange);

    /// <summary>
    /// Allocate and commit share ADXExcelSheetPivotTableBeforeChangesEventArgs, so one handler
    /// method can be attached to both.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelSheetPivotTableBeforeAllocateChanges_EventHandler(object sender, ADXExcelSheetPivotTableBeforeChangesEventArgs e);

    [ComVisible(false)]
    public delegate void ADXExcelSheetPivotTableBeforeCommitChanges_EventHandler(object sender, ADXExcelSheetPivotTableBeforeChangesEventArgs e);

    /// <summary>
    /// Takes the same values as ADXExcelSheetPivotTableBeforeChangesEventArgs, but as plain
    /// parameters and without a cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelSheetPivotTableBeforeDiscardChanges_EventHandler(object sender, object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd);

    [ComVisible(false)]
    public delegate void ADXExcelSheetPivotTableUpdate_EventHandler(object sender, object sheet, object pivot);

    [ComVisible(false)]
    public delegate void ADXExcelSheetTableUpdate_EventHandler(object sender, object sheet, object target);

    [ComVisible(false)]
    public delegate void ADXExcelSheet_EventHandler(object sender, object sheet, object range);

    /// <summary>
    /// success is passed on from the host after the save.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelWorkbookAfterSave_EventHandler(object sender, object workbook, bool success);

    /// <summary>
    /// After-export and after-import report their outcome as ADXxlXmlExportResult and
    /// ADXxlXmlImportResult values, while the before-events use args classes instead.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelWorkbookAfterXmlExport_EventHandler(object sender, object workbook, object map, string url, ADXxlXmlExportResult result);

    [ComVisible(false)]
    public delegate void ADXExcelWorkbookAfterXmlImport_EventHandler(object sender, object workbook, object map, bool isRefresh, ADXxlXmlImportResult result);

    [ComVisible(false)]
    public delegate void ADXExcelWorkbookBeforeXmlExport_EventHandler(object sender, ADXExcelWorkbookBeforeXmlExportEventArgs e);

    [ComVisible(false)]
    public delegate void ADXExcelWorkbookBeforeXmlImport_EventHandler(object sender, ADXExcelWorkbookBeforeXmlImportEventArgs e);

    [ComVisible(false)]
    public delegate void ADXExcelWorkbookModelChange_EventHandler(object sender, object workbook, object changes);

    [ComVisible(false)]
    public delegate void ADXExcelWorkbookNewChart_EventHandler(object sender, object workbook, object chart);

    /// <summary>
    /// Reports a finished rowset with the sheet as a name string, not as a sheet object like the
    /// other handlers.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelWorkbookRowsetComplete_EventHandler(object sender, object workbook, string description, string sheet, bool success);

    /// <summary>
    /// The kind of sync event arrives as an ADXSyncEventType value.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXExcelWorkbookSync_EventHandler(object sender, object workbook, ADXSyncEventType syncEventType);

    [ComVisible(false)]
    public delegate void ADXExcelWorkbook_EventHandler(object sender, object workbook, object sheet);

    // What the Excel events hand their handlers; Cancel goes back to the host.
    [ComVisible(false)]
    public class ADXExcelProtectedViewWindowBeforeCloseEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// reason is stored as the int the host passes, without conversion to an enum.
        /// </summary>
        public ADXExcelProtectedViewWindowBeforeCloseEventArgs(object protectedViewWindow, int reason, bool cancel)
            : base(cancel)
        {
            ProtectedViewWindow = protectedViewWindow;
            Reason = reason;
        }

        public object ProtectedViewWindow { get; private set; }
        public int Reason { get; private set; }
    }

    [ComVisible(false)]
    public class ADXExcelProtectedViewWindowBeforeEditEventArgs : ADXHostActionEventArgs
    {
        /// <summary>
        /// Passes the window to ADXHostActionEventArgs as its host object instead of storing it,
        /// unlike the other args classes here.
        /// </summary>
        public ADXExcelProtectedViewWindowBeforeEditEventArgs(object protectedViewWindow, bool cancel)
            : base(protectedViewWindow, cancel)
        {
        }

        /// <summary>
        /// Reads the window back from the base class's HostObj.
        /// </summary>
        public object ProtectedViewWindow
        {
            get { return HostObj; }
        }
    }

    [ComVisible(false)]
    public class ADXExcelSheetBeforeEventArgs : ADXCancelEventArgs
    {
        public ADXExcelSheetBeforeEventArgs(object sheet, object range, bool cancel)
            : base(cancel)
        {
            Sheet = sheet;
            Range = range;
        }

        public object Sheet { get; private set; }
        public object Range { get; private set; }
    }

    [ComVisible(false)]
    public class ADXExcelSheetPivotTableBeforeChangesEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Stores the sheet, the pivot table and the start and end of the value changes, then lets
        /// the base class keep the cancel flag.
        /// </summary>
        public ADXExcelSheetPivotTableBeforeChangesEventArgs(object sheet, object pivotTable, int valueChangeStart, int valueChangeEnd, bool cancel)
            : base(cancel)
        {
            Sheet = sheet;
            PivotTable = pivotTable;
            ValueChangeStart = valueChangeStart;
            ValueChangeEnd = valueChangeEnd;
        }

        public object Sheet { get; private set; }
        public object PivotTable { get; private set; }
        public int ValueChangeStart { get; private set; }
        public int ValueChangeEnd { get; private set; }
    }

    [ComVisible(false)]
    public class ADXExcelWorkbookBeforeXmlExportEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// url is kept as the host's string, and Url has a private setter, so a handler cannot
        /// change the export's target through these args.
        /// </summary>
        public ADXExcelWorkbookBeforeXmlExportEventArgs(object workbook, object map, string url, bool cancel)
            : base(cancel)
        {
            Workbook = workbook;
            Map = map;
            Url = url;
        }

        public object Workbook { get; private set; }
        public object Map { get; private set; }
        public string Url { get; private set; }
    }

    [ComVisible(false)]
    public class ADXExcelWorkbookBeforeXmlImportEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Same as the export args, plus IsRefresh as the host passes it.
        /// </summary>
        public ADXExcelWorkbookBeforeXmlImportEventArgs(object workbook, object map, string url, bool isRefresh, bool cancel)
            : base(cancel)
        {
            Workbook = workbook;
            Map = map;
            Url = url;
            IsRefresh = isRefresh;
        }

        public object Workbook { get; private set; }
        public object Map { get; private set; }
        public string Url { get; private set; }
        public bool IsRefresh { get; private set; }
    }
}
