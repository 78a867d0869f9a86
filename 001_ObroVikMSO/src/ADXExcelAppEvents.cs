/*
 * Turns host spreadsheet-application notifications about sheets, workbooks, windows, XML maps,
 * pivot tables, Protected View windows and command bars into ordinary .NET events on a designer
 * component. Other code in the same assembly calls the internal Do* methods with the raw host
 * objects. Each Do* method returns at once when nobody has subscribed or when the inherited
 * Enabled flag is false. Otherwise it raises its event with this component as sender. The "before"
 * notifications carry a ref cancel flag, which is wrapped in an args object and copied back after
 * the handlers run. Any exception from a handler is wrapped and passed to AddinModule.DoError
 * rather than thrown back to the caller.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO{
    /// <summary>
    /// ToolboxItem(false) keeps the class out of the standard toolbox, while
    /// DesignTimeVisible(true) still lets an instance appear in a designer's component tray.
    /// ComVisible(false) hides the type from COM clients. The custom toolbox attribute ties this
    /// type to the two listed bitmap names.
    /// </summary>
    [ToolboxItem(false), ComVisible(false)]
    [DesignTimeVisible(true)]
    [ObroVik.Projects.Common.ADXToolBoxItem(typeof(ADXExcelAppEvents), new string[] { "Excel.bmp", "Excel-11.bmp" })]
	public class ADXExcelAppEvents : ADXBaseAppEvents{
		// Created afresh in InitializeComponent by both constructors; the shown code adds nothing
		// to this container.
		private System.ComponentModel.Container components = null;

        // The Category and Description attributes on each event only affect how the event is
        // grouped and described in a designer's property grid. They have no effect at run time.
        [Category("Application"), Description("Occurs when a new workbook is created.")]
		public event ADXHostActiveObject_EventHandler NewWorkbook;

        [Category("Application"), Description("Occurs when the selection changes on any worksheet (doesn't occur if the selection is on a chart sheet).")]
        public event ADXExcelSheet_EventHandler SheetSelectionChange;

        [Category("Application"), Description("Occurs when any worksheet is double-clicked, before the default double-click action.")]
        public event ADXExcelSheetBefore_EventHandler SheetBeforeDoubleClick;

        [Category("Application"), Description("Occurs when any worksheet is right-clicked, before the default right-click action.")]
        public event ADXExcelSheetBefore_EventHandler SheetBeforeRightClick;

        [Category("Application"), Description("Occurs when any sheet is activated.")]
        public event ADXHostActiveObject_EventHandler SheetActivate;

        [Category("Application"), Description("Occurs when any sheet is deactivated.")]
        public event ADXHostActiveObject_EventHandler SheetDeactivate;

        [Category("Application"), Description("Occurs after any worksheet is recalculated or after any changed data is plotted on a chart.")]
        public event ADXHostActiveObject_EventHandler SheetCalculate;

        [Category("Application"), Description("Occurs when cells in any worksheet are changed by the user or by an external link.")]
        public event ADXExcelSheet_EventHandler SheetChange;

        [Category("Application"), Description("Occurs when a workbook is opened.")]
        public event ADXHostActiveObject_EventHandler WorkbookOpen;

        [Category("Application"), Description("Occurs when any workbook is activated.")]
        public event ADXHostActiveObject_EventHandler WorkbookActivate;

        [Category("Application"), Description("Occurs when any open workbook is deactivated.")]
        public event ADXHostActiveObject_EventHandler WorkbookDeactivate;

        [Category("Application"), Description("Occurs immediately before any open workbook closes.")]
        public event ADXHostBeforeAction_EventHandler WorkbookBeforeClose;

        [Category("Application"), Description("Occurs before any open workbook is saved.")]
        public event ADXHostBeforeSave_EventHandler WorkbookBeforeSave;

        [Category("Application"), Description("Occurs before any open workbook is printed.")]
        public event ADXHostBeforeAction_EventHandler WorkbookBeforePrint;

        [Category("Application"), Description("Occurs when a new sheet is created in any open workbook.")]
        public event ADXExcelWorkbook_EventHandler WorkbookNewSheet;

        [Category("Application"), Description("Occurs when a workbook is installed as an add-in.")]
        public event ADXHostActiveObject_EventHandler WorkbookAddinInstall;

        [Category("Application"), Description("Occurs when any add-in workbook is uninstalled.")]
        public event ADXHostActiveObject_EventHandler WorkbookAddinUninstall;

        [Category("Application"), Description("Occurs when any workbook window is resized.")]
        public event ADXHostWindow_EventHandler WindowResize;

        [Category("Application"), Description("Occurs when any workbook window is activated.")]
        public event ADXHostWindow_EventHandler WindowActivate;

        [Category("Application"), Description("Occurs when any workbook window is deactivated.")]
        public event ADXHostWindow_EventHandler WindowDeactivate;

        [Category("Application"), Description("Occurs when you click any hyperlink in Microsoft Excel.")]
        public event ADXExcelHyperlink_EventHandler SheetFollowHyperlink;

        [Category("Application"), Description("Occurs after the sheet of the PivotTable report has been updated.")]
        public event ADXExcelSheetPivotTableUpdate_EventHandler SheetPivotTableUpdate;

        [Category("Application"), Description("Occurs after a PivotTable report connection has been closed.")]
        public event ADXExcelPivotTable_EventHandler WorkbookPivotTableCloseConnection;

        [Category("Application"), Description("Occurs after a PivotTable report connection has been opened.")]
        public event ADXExcelPivotTable_EventHandler WorkbookPivotTableOpenConnection;

        [Category("Application"), Description("Occurs when the local copy of a workbook that is part of a Document Workspace is synchronized with the copy on the server.")]
        public event ADXExcelWorkbookSync_EventHandler WorkbookSync;

        [Category("Application"), Description("Occurs before an existing XML data connection is refreshed, or new XML data is imported into any open Microsoft Excel workbook.")]
        public event ADXExcelWorkbookBeforeXmlImport_EventHandler WorkbookBeforeXmlImport;

        [Category("Application"), Description("Occurs after an existing XML data connection is refreshed, or new XML data is imported into any open Microsoft Excel workbook.")]
        public event ADXExcelWorkbookAfterXmlImport_EventHandler WorkbookAfterXmlImport;

        [Category("Application"), Description("Occurs before Microsoft Excel saves or exports data from any open workbook to an XML data file.")]
        public event ADXExcelWorkbookBeforeXmlExport_EventHandler WorkbookBeforeXmlExport;

        [Category("Application"), Description("Occurs after Microsoft Excel saves or exports data from any open workbook to an XML data file.")]
        public event ADXExcelWorkbookAfterXmlExport_EventHandler WorkbookAfterXmlExport;

        [Category("Application"), Description("The event is raised when the user either drills through the recordset or invokes the rowset action on an OLAP PivotTable.")]
        public event ADXExcelWorkbookRowsetComplete_EventHandler WorkbookRowsetComplete;

        // Unlike the other Application events, this one uses the plain System.EventHandler
        // signature, because its raiser has no host object to pass.
        [Category("Application"), Description("The AfterCalculate event occurs when all pending refresh activity (both synchronous and asynchronous) and all of the resultant calculation activities have been completed.")]
        public event System.EventHandler AfterCalculate;

        [Category("Application"), Description("Occurs after a cell or range of cells inside a PivotTable are edited or recalculated (for cells that contain formulas).")]
        public event ADXExcelSheetPivotTableAfterValueChange_EventHandler SheetPivotTableAfterValueChange;

        [Category("Application"), Description("Occurs before changes are applied to a PivotTable.")]
        public event ADXExcelSheetPivotTableBeforeAllocateChanges_EventHandler SheetPivotTableBeforeAllocateChanges;

        [Category("Application"), Description("Occurs before changes are committed against the OLAP data source for a PivotTable.")]
        public event ADXExcelSheetPivotTableBeforeCommitChanges_EventHandler SheetPivotTableBeforeCommitChanges;

        [Category("Application"), Description("Occurs before changes to a PivotTable are discarded.")]
        public event ADXExcelSheetPivotTableBeforeDiscardChanges_EventHandler SheetPivotTableBeforeDiscardChanges;

        [Category("Application"), Description("Occurs when a workbook is opened in a Protected View window.")]
        public event ADXExcelProtectedViewWindowOpen_EventHandler ProtectedViewWindowOpen;

        [Category("Application"), Description("Occurs immediately before editing is enabled on the workbook in the specified Protected View window.")]
        public event ADXExcelProtectedViewWindowBeforeEdit_EventHandler ProtectedViewWindowBeforeEdit;

        [Category("Application"), Description("Occurs immediately before a Protected View window or a workbook in a Protected View window closes.")]
        public event ADXExcelProtectedViewWindowBeforeClose_EventHandler ProtectedViewWindowBeforeClose;

        [Category("Application"), Description("Occurs when any Protected View window is resized.")]
        public event ADXExcelProtectedViewWindowResize_EventHandler ProtectedViewWindowResize;

        [Category("Application"), Description("Occurs when a Protected View window is activated.")]
        public event ADXExcelProtectedViewWindowActivate_EventHandler ProtectedViewWindowActivate;

        [Category("Application"), Description("Occurs when a Protected View window is deactivated.")]
        public event ADXExcelProtectedViewWindowDeactivate_EventHandler ProtectedViewWindowDeactivate;

        [Category("Application"), Description("Occurs after the workbook is saved.")]
        public event ADXExcelWorkbookAfterSave_EventHandler WorkbookAfterSave;

        [Category("Application"), Description("Occurs when a new chart is created in any open workbook.")]
        public event ADXExcelWorkbookNewChart_EventHandler WorkbookNewChart;

        [Category("Application"), Description("Occurs when a callout gallery’s icons (dynamic & static) have completed rendering.")]
        public event ADXExcelSheetLensGalleryRenderComplete_EventHandler SheetLensGalleryRenderComplete;

        [Category("Application"), Description("Occurs after a Query table connected to the Data Model is updated on a worksheet.")]
        public event ADXExcelSheetTableUpdate_EventHandler SheetTableUpdate;

        [Category("Application"), Description("Occurs after the Excel data model is changed. ")]
        public event ADXExcelWorkbookModelChange_EventHandler WorkbookModelChange;

        [Category("Application"), Description("Occurs before the worksheet is removed from the workbook.")]
        public event ADXExcelSheetBeforeDelete_EventHandler SheetBeforeDelete;

        // The only event grouped under "Command Bars" in the designer. Like AfterCalculate, it
        // carries no host arguments.
        [Category("Command Bars"), Description("Occurs when any change is made to a command bar.")]
        public event System.EventHandler CommandBarsUpdate;

		// Designer-style constructor. If container is null, the Add call throws
		// NullReferenceException before any initialisation happens.
		public ADXExcelAppEvents(System.ComponentModel.IContainer container){
            // Registering with the container first lets the container manage this component's
            // lifetime alongside the other components it holds.
            container.Add(this);
            // Both constructors end here, so the components container exists however the instance
            // was created.
            this.InitializeComponent();
		}

		// Used when the component is created without a container, for example in code rather than
		// by a designer.
		public ADXExcelAppEvents() : base(){
			this.InitializeComponent();		
		}

        // Its only work is to give the private components field a new, empty Container.
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        // Hidden from the property grid so the fixed display name cannot be seen or edited at
        // design time.
        [Browsable(false)]
        public override string ClassName{
            get { 
                // A constant string, so every instance reports the same name whatever its state.
                return "Microsoft Excel Events";
            }
        }

        // Template for every Do* method below: check for subscribers, check Enabled, then invoke
        // inside try/catch. The two guards make an unsubscribed or disabled component cost only
        // two checks per host notification.
        internal void DoNewWorkbook(object workbook) {
            // A null event field means no handler is attached. Invoking it would throw
            // NullReferenceException, so this test must stay before the invocation.
            if (this.NewWorkbook == null) return;
            // Checked after the subscriber test, so a disabled component with no handlers returns
            // at the first check. Either way, no handler runs.
            if (!this.Enabled) return;
            try {
                // The workbook arrives untyped as object and is passed on as is; handlers must
                // cast it to the host type they expect.
                this.NewWorkbook(this, workbook);
            }
            catch (Exception ex) {
                // Exceptions from handlers are wrapped and sent to the add-in module's error path
                // instead of escaping into the host's callback. Because a multicast delegate stops
                // at the first exception, subscribers after the one that threw are not called for
                // this notification.
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Passes both the sheet and the changed range. The host does not raise this for chart
        // sheets, as the event's description notes.
        internal void DoSheetSelectionChange(object sheet, object range) {
            if (this.SheetSelectionChange == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetSelectionChange(this, sheet, range);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Cancellable double-click. The ref cancel lets handlers suppress the default action by
        // changing the value the caller passes back to the host.
        internal void DoSheetBeforeDoubleClick(object sheet, object range, ref bool cancel) {
            if (this.SheetBeforeDoubleClick == null) return;
            if (!this.Enabled) return;
            try {
                // The args are seeded with the incoming cancel value, so handlers see whatever an
                // earlier listener already decided. All subscribers share this one args object.
                ADXExcelSheetBeforeEventArgs ev = new ADXExcelSheetBeforeEventArgs(sheet, range, cancel);
                this.SheetBeforeDoubleClick(this, ev);
                // Trace: cancel arrives false and a handler sets ev.Cancel to true, so true is
                // written back to the caller's variable. With no subscribers, or when disabled,
                // the method returns earlier and the caller's value is left untouched.
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                // If a handler throws, the copy-back above is skipped, so the caller keeps its
                // original cancel value even if a handler had already set ev.Cancel before
                // throwing.
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Same cancel flow as the double-click raiser, reusing the same args type. Only the event
        // that is invoked differs.
        internal void DoSheetBeforeRightClick(object sheet, object range, ref bool cancel) {
            if (this.SheetBeforeRightClick == null) return;
            if (!this.Enabled) return;
            try {
                ADXExcelSheetBeforeEventArgs ev = new ADXExcelSheetBeforeEventArgs(sheet, range, cancel);
                this.SheetBeforeRightClick(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Sheet activation passes only the sheet object. A workbook is not supplied separately.
        internal void DoSheetActivate(object sheet) {
            if (this.SheetActivate == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetActivate(this, sheet);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoSheetDeactivate(object sheet) {
            if (this.SheetDeactivate == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetDeactivate(this, sheet);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Uses the same one-object handler type as sheet activation, so a handler written for one
        // can be attached to the other.
        internal void DoSheetCalculate(object sheet) {
            if (this.SheetCalculate == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetCalculate(this, sheet);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Same signature and flow as the selection-change raiser, but it fires for cell edits
        // rather than selection moves.
        internal void DoSheetChange(object sheet, object range) {
            if (this.SheetChange == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetChange(this, sheet, range);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The open, activate and deactivate raisers that follow differ only in which event they
        // invoke.
        internal void DoWorkbookOpen(object workbook) {
            if (this.WorkbookOpen == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookOpen(this, workbook);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWorkbookActivate(object workbook) {
            if (this.WorkbookActivate == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookActivate(this, workbook);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWorkbookDeactivate(object workbook) {
            if (this.WorkbookDeactivate == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookDeactivate(this, workbook);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Cancellable workbook close. It shares its args type with WorkbookBeforePrint, so one
        // handler method can serve both.
        internal void DoWorkbookBeforeClose(object workbook, ref bool cancel) {
            if (this.WorkbookBeforeClose == null) return;
            if (!this.Enabled) return;
            try {
                // The generic before-action args hold only the workbook and the cancel flag.
                ADXHostBeforeActionEventArgs ev = new ADXHostBeforeActionEventArgs(workbook, cancel);
                this.WorkbookBeforeClose(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // saveAsUI is given to handlers for information only. Just Cancel is read back, so any
        // change a handler makes to the save-as value does not reach the caller.
        internal void DoWorkbookBeforeSave(object workbook, bool saveAsUI, ref bool cancel) {
            if (this.WorkbookBeforeSave == null) return;
            if (!this.Enabled) return;
            try {
                // The argument order here (workbook, saveAsUI, cancel) must match the constructor
                // of the before-save args type.
                ADXHostBeforeSaveEventArgs ev = new ADXHostBeforeSaveEventArgs(workbook, saveAsUI, cancel);
                this.WorkbookBeforeSave(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Identical to the before-close raiser except for the event invoked. A true Cancel left by
        // the handlers is returned to the caller.
        internal void DoWorkbookBeforePrint(object workbook, ref bool cancel) {
            if (this.WorkbookBeforePrint == null) return;
            if (!this.Enabled) return;
            try {
                ADXHostBeforeActionEventArgs ev = new ADXHostBeforeActionEventArgs(workbook, cancel);
                this.WorkbookBeforePrint(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Passes both the owning workbook and the new sheet as separate untyped objects.
        internal void DoWorkbookNewSheet(object workbook, object sheet) {
            if (this.WorkbookNewSheet == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookNewSheet(this, workbook, sheet);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWorkbookAddinInstall(object workbook) {
            if (this.WorkbookAddinInstall == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookAddinInstall(this, workbook);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWorkbookAddinUninstall(object workbook) {
            if (this.WorkbookAddinUninstall == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookAddinUninstall(this, workbook);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The three window raisers pass the workbook first and the window second. Handlers must
        // not swap them.
        internal void DoWindowResize(object workbook, object window) {
            if (this.WindowResize == null) return;
            if (!this.Enabled) return;
            try {
                this.WindowResize(this, workbook, window);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWindowActivate(object workbook, object window) {
            if (this.WindowActivate == null) return;
            if (!this.Enabled) return;
            try {
                this.WindowActivate(this, workbook, window);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWindowDeactivate(object workbook, object window) {
            if (this.WindowDeactivate == null) return;
            if (!this.Enabled) return;
            try {
                this.WindowDeactivate(this, workbook, window);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The hyperlink object is passed through as is. Nothing here follows or inspects the link.
        internal void DoSheetFollowHyperlink(object sheet, object hyperlink) {
            if (this.SheetFollowHyperlink == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetFollowHyperlink(this, sheet, hyperlink);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Reports the sheet and the pivot table that was updated. There is no cancel, since this
        // is raised after the update.
        internal void DoSheetPivotTableUpdate(object sheet, object pivot) {
            if (this.SheetPivotTableUpdate == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetPivotTableUpdate(this, sheet, pivot);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The close-connection and open-connection raisers share one handler type and pass
        // workbook then pivot table.
        internal void DoWorkbookPivotTableCloseConnection(object workbook, object pivot) {
            if (this.WorkbookPivotTableCloseConnection == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookPivotTableCloseConnection(this, workbook, pivot);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        internal void DoWorkbookPivotTableOpenConnection(object workbook, object pivot) {
            if (this.WorkbookPivotTableOpenConnection == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookPivotTableOpenConnection(this, workbook, pivot);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The sync kind is forwarded as an ADXSyncEventType value exactly as received. Nothing
        // here translates or checks it.
        internal void DoWorkbookSync(object workbook, ADXSyncEventType syncEventType) {
            if (this.WorkbookSync == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookSync(this, workbook, syncEventType);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Cancellable XML import. The map, url and isRefresh values are given to handlers, but
        // only Cancel is copied back to the caller.
        internal void DoWorkbookBeforeXmlImport(object workbook, object map, string url, bool isRefresh, ref bool cancel) {
            if (this.WorkbookBeforeXmlImport == null) return;
            if (!this.Enabled) return;
            try {
                // The args constructor takes its five values in the same order as this method's
                // parameters. Reordering either side would silently misassign values of matching
                // types.
                ADXExcelWorkbookBeforeXmlImportEventArgs ev = new ADXExcelWorkbookBeforeXmlImportEventArgs(workbook, map, url, isRefresh, cancel);
                this.WorkbookBeforeXmlImport(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Raised after the import, so there is no cancel. The result value is passed to handlers
        // unchanged.
        internal void DoWorkbookAfterXmlImport(object workbook, object map, bool isRefresh, ADXxlXmlImportResult result) {
            if (this.WorkbookAfterXmlImport == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookAfterXmlImport(this, workbook, map, isRefresh, result);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Same cancel flow as the import raiser, but with no isRefresh value, so it uses its own
        // args type.
        internal void DoWorkbookBeforeXmlExport(object workbook, object map, string url, ref bool cancel) {
            if (this.WorkbookBeforeXmlExport == null) return;
            if (!this.Enabled) return;
            try {
                ADXExcelWorkbookBeforeXmlExportEventArgs ev = new ADXExcelWorkbookBeforeXmlExportEventArgs(workbook, map, url, cancel);
                this.WorkbookBeforeXmlExport(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // After-export counterpart. It passes the url and result directly as handler parameters
        // instead of through an args object.
        internal void DoWorkbookAfterXmlExport(object workbook, object map, string url, ADXxlXmlExportResult result) {
            if (this.WorkbookAfterXmlExport == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookAfterXmlExport(this, workbook, map, url, result);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The sheet parameter is a string here, unlike the object-typed sheet in the other
        // raisers, and is forwarded unchanged with the description and success flag.
        internal void DoWorkbookRowsetComplete(object workbook, string description, string sheet, bool success) {
            if (this.WorkbookRowsetComplete == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookRowsetComplete(this, workbook, description, sheet, success);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Takes no parameters, so handlers get no host object; they only learn that the
        // notification happened.
        internal void DoAfterCalculate() {
            if (this.AfterCalculate == null) return;
            if (!this.Enabled) return;
            try {
                // EventArgs.Empty is the shared empty instance, so raising this allocates no new
                // args object.
                this.AfterCalculate(this, System.EventArgs.Empty);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Forwards the sheet, the target pivot table and the affected range in that order.
        internal void DoSheetPivotTableAfterValueChange(object sheet, object targetPivotTable, object targetRange) {
            if (this.SheetPivotTableAfterValueChange == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetPivotTableAfterValueChange(this, sheet, targetPivotTable, targetRange);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Cancellable. valueChangeStart and valueChangeEnd are passed through as is, with no range
        // or ordering check here.
        internal void DoSheetPivotTableBeforeAllocateChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel) {
            if (this.SheetPivotTableBeforeAllocateChanges == null) return;
            if (!this.Enabled) return;
            try {
                // The same args type is built for both allocate and commit, so one handler method
                // can serve both events.
                ADXExcelSheetPivotTableBeforeChangesEventArgs ev = new ADXExcelSheetPivotTableBeforeChangesEventArgs(
                    sheet, 
                    targetPivotTable, 
                    valueChangeStart, 
                    valueChangeEnd,
                    cancel);
                this.SheetPivotTableBeforeAllocateChanges(this, ev);
                // As in the other cancellable raisers, a handler that throws leaves the caller's
                // cancel value as it came in.
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Mirrors the allocate raiser line for line; only the event invoked differs.
        internal void DoSheetPivotTableBeforeCommitChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel) {
            if (this.SheetPivotTableBeforeCommitChanges == null) return;
            if (!this.Enabled) return;
            try {
                ADXExcelSheetPivotTableBeforeChangesEventArgs ev = new ADXExcelSheetPivotTableBeforeChangesEventArgs(
                    sheet,
                    targetPivotTable,
                    valueChangeStart,
                    valueChangeEnd,
                    cancel);
                this.SheetPivotTableBeforeCommitChanges(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Unlike allocate and commit, this raiser takes no cancel flag. Handlers are told about
        // the discard but cannot stop it.
        internal void DoSheetPivotTableBeforeDiscardChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd) {
            if (this.SheetPivotTableBeforeDiscardChanges == null) return;
            if (!this.Enabled) return;
            try {
                // Passes the four values as separate handler parameters rather than through an
                // args object.
                this.SheetPivotTableBeforeDiscardChanges(this, sheet, targetPivotTable, valueChangeStart, valueChangeEnd);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The Protected View raisers pass the window object alone, without a separate workbook
        // argument.
        internal void DoProtectedViewWindowOpen(object protectedViewWindow) {
            if (this.ProtectedViewWindowOpen == null) return;
            if (!this.Enabled) return;
            try {
                this.ProtectedViewWindowOpen(this, protectedViewWindow);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Cancellable. Returning with Cancel true tells the caller that editing should not be
        // enabled for this window.
        internal void DoProtectedViewWindowBeforeEdit(object protectedViewWindow, ref bool cancel) {
            if (this.ProtectedViewWindowBeforeEdit == null) return;
            if (!this.Enabled) return;
            try {
                ADXExcelProtectedViewWindowBeforeEditEventArgs ev = new ADXExcelProtectedViewWindowBeforeEditEventArgs(
                    protectedViewWindow, 
                    cancel);
                this.ProtectedViewWindowBeforeEdit(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The close reason is an int forwarded unchanged inside the args. Nothing here interprets
        // it.
        internal void DoProtectedViewWindowBeforeClose(object protectedViewWindow, int reason, ref bool cancel) {
            if (this.ProtectedViewWindowBeforeClose == null) return;
            if (!this.Enabled) return;
            try {
                // Carries the window, reason and cancel in one object. Only Cancel is written back
                // afterwards.
                ADXExcelProtectedViewWindowBeforeCloseEventArgs ev = new ADXExcelProtectedViewWindowBeforeCloseEventArgs(
                    protectedViewWindow, 
                    reason,
                    cancel);
                this.ProtectedViewWindowBeforeClose(this, ev);
                cancel = ev.Cancel;
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The resize, activate and deactivate raisers for Protected View windows differ only in
        // the event they invoke.
        internal void DoProtectedViewWindowResize(object protectedViewWindow) {
            if (this.ProtectedViewWindowResize == null) return;
            if (!this.Enabled) return;
            try {
                this.ProtectedViewWindowResize(this, protectedViewWindow);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Passes only the window object, like the open and resize raisers.
        internal void DoProtectedViewWindowActivate(object protectedViewWindow) {
            if (this.ProtectedViewWindowActivate == null) return;
            if (!this.Enabled) return;
            try {
                this.ProtectedViewWindowActivate(this, protectedViewWindow);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Same guard-and-catch pattern. This is the last of the Protected View raisers.
        internal void DoProtectedViewWindowDeactivate(object protectedViewWindow) {
            if (this.ProtectedViewWindowDeactivate == null) return;
            if (!this.Enabled) return;
            try {
                this.ProtectedViewWindowDeactivate(this, protectedViewWindow);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }

        }
        // Raised after saving, so there is no cancel. The success flag is passed to handlers as
        // received.
        internal void DoWorkbookAfterSave(object workbook, bool success) {
            if (this.WorkbookAfterSave == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookAfterSave(this, workbook, success);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Passes the workbook and the new chart as two untyped objects.
        internal void DoWorkbookNewChart(object workbook, object chart) {
            if (this.WorkbookNewChart == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookNewChart(this, workbook, chart);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Passes only the sheet whose gallery finished rendering.
        internal void DoSheetLensGalleryRenderComplete(object sheet) {
            if (this.SheetLensGalleryRenderComplete == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetLensGalleryRenderComplete(this, sheet);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Forwards the sheet and the updated target object without inspecting either.
        internal void DoSheetTableUpdate(object sheet, object target) {
            if (this.SheetTableUpdate == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetTableUpdate(this, sheet, target);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // The changes object is passed through untouched. Handlers must cast it to the host's
        // model-change type.
        internal void DoWorkbookModelChange(object workbook, object changes) {
            if (this.WorkbookModelChange == null) return;
            if (!this.Enabled) return;
            try {
                this.WorkbookModelChange(this, workbook, changes);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Takes no cancel flag, so handlers are notified before the sheet is removed but cannot
        // prevent it.
        internal void DoSheetBeforeDelete(object sheet) {
            if (this.SheetBeforeDelete == null) return;
            if (!this.Enabled) return;
            try {
                this.SheetBeforeDelete(this, sheet);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }

        // Uses the plain EventHandler signature with no host object, like the after-calculate
        // raiser.
        internal void DoCommandBarsUpdate() {
            if (this.CommandBarsUpdate == null) return;
            if (!this.Enabled) return;
            try {
                // Handlers get only the sender and empty args, so they must query the host
                // themselves to find what changed.
                this.CommandBarsUpdate(this, System.EventArgs.Empty);
            }
            catch (Exception ex) {
                this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
            }
        }
    }
}
#pragma warning restore 1591
