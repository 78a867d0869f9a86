/*
 * Relays each Visio Application event to the matching Do method of the ADXVisioAppEvents component
 * passed at construction. Arguments pass through unchanged, with no casts or checks. The module
 * goes to the base ADXEventSink, and GetGUID gives the base a fixed GUID string. QueryCancel
 * methods start a local cancel flag at false, let the component change it through a ref parameter,
 * and return it to Visio. The keystroke, key and mouse events instead pass Visio's own ref flag
 * straight through.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Hands the events of Visio's Application object (IVisioApplicationEvents) on to an
    /// ADXVisioAppEvents component; a QueryCancel event returns the Cancel its handlers leave.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ADXVisioAppEvents_SinkHelper : ADXEventSink, IVisioApplicationEvents
    {
        /// <summary>
        /// The only state the sink keeps, and every interface method below forwards to it. A null
        /// component would make the first event that arrives throw a NullReferenceException.
        /// </summary>
        private readonly ADXVisioAppEvents events;

        /// <summary>
        /// The module goes to the base sink. The component is stored for the forwarding methods and
        /// is never replaced afterwards.
        /// </summary>
        internal ADXVisioAppEvents_SinkHelper(ADXAddinModule module, ADXVisioAppEvents events)
            : base(module)
        {
            this.events = events;
        }

        /// <summary>
        /// Overrides the base sink's GetGUID with a constant string. Nothing in this class reads
        /// it; its use lies with the base.
        /// </summary>
        protected override string GetGUID()
        {
            return "000D0B00-0000-0000-C000-000000000046";
        }

        /// <summary>
        /// The four App activation events hand the application object to the component exactly as
        /// Visio supplies it, typed only as object.
        /// </summary>
        void IVisioApplicationEvents.AppActivated(object app)
        {
            events.DoAppActivated(app);
        }

        void IVisioApplicationEvents.AppDeactivated(object app)
        {
            events.DoAppDeactivated(app);
        }

        void IVisioApplicationEvents.AppObjActivated(object app)
        {
            events.DoAppObjActivated(app);
        }

        void IVisioApplicationEvents.AppObjDeactivated(object app)
        {
            events.DoAppObjDeactivated(app);
        }

        /// <summary>
        /// BeforeQuit returns nothing, so a handler has no way to stop quitting through it. The
        /// cancellable step is QueryCancelQuit, whose returned flag is the only veto.
        /// </summary>
        void IVisioApplicationEvents.BeforeQuit(object app)
        {
            events.DoBeforeQuit(app);
        }

        /// <summary>
        /// BeforeModal and AfterModal are forwarded separately. The sink does not track whether a
        /// modal state is open, so any pairing is up to the component.
        /// </summary>
        void IVisioApplicationEvents.BeforeModal(object app)
        {
            events.DoBeforeModal(app);
        }

        void IVisioApplicationEvents.AfterModal(object app)
        {
            events.DoAfterModal(app);
        }

        /// <summary>
        /// The window events pass the window object untouched. BeforeWindowClosed,
        /// BeforeWindowSelDelete and BeforeWindowPageTurn are notifications only, with no return
        /// value to cancel anything.
        /// </summary>
        void IVisioApplicationEvents.WindowOpened(object window)
        {
            events.DoWindowOpened(window);
        }

        void IVisioApplicationEvents.SelectionChanged(object window)
        {
            events.DoSelectionChanged(window);
        }

        void IVisioApplicationEvents.BeforeWindowClosed(object window)
        {
            events.DoBeforeWindowClosed(window);
        }

        void IVisioApplicationEvents.WindowActivated(object window)
        {
            events.DoWindowActivated(window);
        }

        void IVisioApplicationEvents.BeforeWindowSelDelete(object window)
        {
            events.DoBeforeWindowSelDelete(window);
        }

        void IVisioApplicationEvents.BeforeWindowPageTurn(object window)
        {
            events.DoBeforeWindowPageTurn(window);
        }

        void IVisioApplicationEvents.WindowTurnedToPage(object window)
        {
            events.DoWindowTurnedToPage(window);
        }

        /// <summary>
        /// The document events forward the document object. BeforeDocumentClose cannot cancel the
        /// close; QueryCancelDocumentClose does that.
        /// </summary>
        void IVisioApplicationEvents.DocumentOpened(object doc)
        {
            events.DoDocumentOpened(doc);
        }

        void IVisioApplicationEvents.DocumentCreated(object doc)
        {
            events.DoDocumentCreated(doc);
        }

        void IVisioApplicationEvents.DocumentSaved(object doc)
        {
            events.DoDocumentSaved(doc);
        }

        void IVisioApplicationEvents.DocumentSavedAs(object doc)
        {
            events.DoDocumentSavedAs(doc);
        }

        void IVisioApplicationEvents.DocumentChanged(object doc)
        {
            events.DoDocumentChanged(doc);
        }

        void IVisioApplicationEvents.BeforeDocumentClose(object doc)
        {
            events.DoBeforeDocumentClose(doc);
        }

        /// <summary>
        /// Styles, masters and pages each have an added, changed and before-delete event here, and
        /// each is forwarded on its own with no shared state between them.
        /// </summary>
        void IVisioApplicationEvents.StyleAdded(object style)
        {
            events.DoStyleAdded(style);
        }

        void IVisioApplicationEvents.StyleChanged(object style)
        {
            events.DoStyleChanged(style);
        }

        void IVisioApplicationEvents.BeforeStyleDelete(object style)
        {
            events.DoBeforeStyleDelete(style);
        }

        void IVisioApplicationEvents.MasterAdded(object master)
        {
            events.DoMasterAdded(master);
        }

        void IVisioApplicationEvents.MasterChanged(object master)
        {
            events.DoMasterChanged(master);
        }

        void IVisioApplicationEvents.BeforeMasterDelete(object master)
        {
            events.DoBeforeMasterDelete(master);
        }

        void IVisioApplicationEvents.PageAdded(object page)
        {
            events.DoPageAdded(page);
        }

        void IVisioApplicationEvents.PageChanged(object page)
        {
            events.DoPageChanged(page);
        }

        void IVisioApplicationEvents.BeforePageDelete(object page)
        {
            events.DoBeforePageDelete(page);
        }

        /// <summary>
        /// The shape and selection events forward the shape or selection object. Added and changed
        /// events carry no flag back to Visio.
        /// </summary>
        void IVisioApplicationEvents.ShapeAdded(object shape)
        {
            events.DoShapeAdded(shape);
        }

        void IVisioApplicationEvents.BeforeSelectionDelete(object selection)
        {
            events.DoBeforeSelectionDelete(selection);
        }

        void IVisioApplicationEvents.ShapeChanged(object shape)
        {
            events.DoShapeChanged(shape);
        }

        void IVisioApplicationEvents.SelectionAdded(object selection)
        {
            events.DoSelectionAdded(selection);
        }

        void IVisioApplicationEvents.BeforeShapeDelete(object shape)
        {
            events.DoBeforeShapeDelete(shape);
        }

        void IVisioApplicationEvents.TextChanged(object shape)
        {
            events.DoTextChanged(shape);
        }

        /// <summary>
        /// CellChanged and, further down, FormulaChanged both receive a cell object and go to
        /// separate Do methods, so a handler of one does not see the other.
        /// </summary>
        void IVisioApplicationEvents.CellChanged(object cell)
        {
            events.DoCellChanged(cell);
        }

        /// <summary>
        /// MarkerEvent also passes the long sequence number and the context string exactly as
        /// received. The sink neither parses nor stores them.
        /// </summary>
        void IVisioApplicationEvents.MarkerEvent(object app, long sequenceNum, string contextString)
        {
            events.DoMarkerEvent(app, sequenceNum, contextString);
        }

        /// <summary>
        /// NoEventsPending, VisioIsIdle and the two MustFlushScope events carry only the
        /// application object.
        /// </summary>
        void IVisioApplicationEvents.NoEventsPending(object app)
        {
            events.DoNoEventsPending(app);
        }

        void IVisioApplicationEvents.VisioIsIdle(object app)
        {
            events.DoVisioIsIdle(app);
        }

        void IVisioApplicationEvents.MustFlushScopeBeginning(object app)
        {
            events.DoMustFlushScopeBeginning(app);
        }

        void IVisioApplicationEvents.MustFlushScopeEnded(object app)
        {
            events.DoMustFlushScopeEnded(app);
        }

        /// <summary>
        /// RunModeEntered and DesignModeEntered each pass the document whose mode changed.
        /// </summary>
        void IVisioApplicationEvents.RunModeEntered(object doc)
        {
            events.DoRunModeEntered(doc);
        }

        void IVisioApplicationEvents.DesignModeEntered(object doc)
        {
            events.DoDesignModeEntered(doc);
        }

        /// <summary>
        /// BeforeDocumentSave and BeforeDocumentSaveAs are notifications with no cancel flag.
        /// </summary>
        void IVisioApplicationEvents.BeforeDocumentSave(object doc)
        {
            events.DoBeforeDocumentSave(doc);
        }

        void IVisioApplicationEvents.BeforeDocumentSaveAs(object doc)
        {
            events.DoBeforeDocumentSaveAs(doc);
        }

        void IVisioApplicationEvents.FormulaChanged(object cell)
        {
            events.DoFormulaChanged(cell);
        }

        void IVisioApplicationEvents.ConnectionsAdded(object connects)
        {
            events.DoConnectionsAdded(connects);
        }

        void IVisioApplicationEvents.ConnectionsDeleted(object connects)
        {
            events.DoConnectionsDeleted(connects);
        }

        /// <summary>
        /// EnterScope and ExitScope forward the scope ID and description unchanged. ExitScope adds
        /// the flag bErrOrCancelled, also passed through.
        /// </summary>
        void IVisioApplicationEvents.EnterScope(object app, long nScopeID, string bstrDescription)
        {
            events.DoEnterScope(app, nScopeID, bstrDescription);
        }

        void IVisioApplicationEvents.ExitScope(object app, long nScopeID, string bstrDescription, bool bErrOrCancelled)
        {
            events.DoExitScope(app, nScopeID, bstrDescription, bErrOrCancelled);
        }

        /// <summary>
        /// cancel starts at false, so a quit goes ahead unless a handler sets it to true through
        /// the ref argument. If no handler is attached, DoQueryCancelQuit leaves it alone and false
        /// is returned; if one handler sets true, true goes back to Visio.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelQuit(object app)
        {
            bool cancel = false;
            events.DoQueryCancelQuit(app, ref cancel);
            return cancel;
        }

        /// <summary>
        /// QuitCanceled is a separate event from the query, forwarded only when Visio raises it.
        /// The sink does not raise it itself when cancel was true.
        /// </summary>
        void IVisioApplicationEvents.QuitCanceled(object app)
        {
            events.DoQuitCanceled(app);
        }

        void IVisioApplicationEvents.WindowChanged(object window)
        {
            events.DoWindowChanged(window);
        }

        void IVisioApplicationEvents.ViewChanged(object window)
        {
            events.DoViewChanged(window);
        }

        /// <summary>
        /// Same pattern as QueryCancelQuit: a fresh false flag for each call, so a veto from an
        /// earlier window close never carries over to the next.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelWindowClose(object window)
        {
            bool cancel = false;
            events.DoQueryCancelWindowClose(window, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.WindowCloseCanceled(object window)
        {
            events.DoWindowCloseCanceled(window);
        }

        /// <summary>
        /// Document close uses the same fresh-false flag. The returned value is whatever the
        /// component's handlers leave in it.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelDocumentClose(object doc)
        {
            bool cancel = false;
            events.DoQueryCancelDocumentClose(doc, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.DocumentCloseCanceled(object doc)
        {
            events.DoDocumentCloseCanceled(doc);
        }

        /// <summary>
        /// Style and master deletes follow the same query pattern, each paired with its own
        /// Canceled event forwarded separately.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelStyleDelete(object style)
        {
            bool cancel = false;
            events.DoQueryCancelStyleDelete(style, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.StyleDeleteCanceled(object style)
        {
            events.DoStyleDeleteCanceled(style);
        }

        bool IVisioApplicationEvents.QueryCancelMasterDelete(object master)
        {
            bool cancel = false;
            events.DoQueryCancelMasterDelete(master, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.MasterDeleteCanceled(object master)
        {
            events.DoMasterDeleteCanceled(master);
        }

        /// <summary>
        /// Page deletes use the same query pattern, with a fresh false flag on each call.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelPageDelete(object page)
        {
            bool cancel = false;
            events.DoQueryCancelPageDelete(page, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.PageDeleteCanceled(object page)
        {
            events.DoPageDeleteCanceled(page);
        }

        void IVisioApplicationEvents.ShapeParentChanged(object shape)
        {
            events.DoShapeParentChanged(shape);
        }

        void IVisioApplicationEvents.BeforeShapeTextEdit(object shape)
        {
            events.DoBeforeShapeTextEdit(shape);
        }

        void IVisioApplicationEvents.ShapeExitedTextEdit(object shape)
        {
            events.DoShapeExitedTextEdit(shape);
        }

        /// <summary>
        /// The selection delete, ungroup and convert-to-group queries all start cancel at false and
        /// return the component's final value.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelSelectionDelete(object selection)
        {
            bool cancel = false;
            events.DoQueryCancelSelectionDelete(selection, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.SelectionDeleteCanceled(object selection)
        {
            events.DoSelectionDeleteCanceled(selection);
        }

        bool IVisioApplicationEvents.QueryCancelUngroup(object selection)
        {
            bool cancel = false;
            events.DoQueryCancelUngroup(selection, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.UngroupCanceled(object selection)
        {
            events.DoUngroupCanceled(selection);
        }

        bool IVisioApplicationEvents.QueryCancelConvertToGroup(object selection)
        {
            bool cancel = false;
            events.DoQueryCancelConvertToGroup(selection, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.ConvertToGroupCanceled(object selection)
        {
            events.DoConvertToGroupCanceled(selection);
        }

        /// <summary>
        /// The suspend query follows the same rule. BeforeSuspend, AfterResume and SuspendCanceled
        /// are plain notifications.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelSuspend(object app)
        {
            bool cancel = false;
            events.DoQueryCancelSuspend(app, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.SuspendCanceled(object app)
        {
            events.DoSuspendCanceled(app);
        }

        void IVisioApplicationEvents.BeforeSuspend(object app)
        {
            events.DoBeforeSuspend(app);
        }

        void IVisioApplicationEvents.AfterResume(object app)
        {
            events.DoAfterResume(app);
        }

        /// <summary>
        /// Unlike the QueryCancel methods, lpboolRet is Visio's own variable passed by reference.
        /// The starting value is whatever Visio sent, not false, and a handler's write reaches
        /// Visio directly.
        /// </summary>
        void IVisioApplicationEvents.OnKeystrokeMessageForAddon(object msg, ref bool lpboolRet)
        {
            events.DoOnKeystrokeMessageForAddon(msg, ref lpboolRet);
        }

        /// <summary>
        /// The parameter is named Doc here, while the other document events use doc. It is
        /// forwarded the same way.
        /// </summary>
        void IVisioApplicationEvents.AfterRemoveHiddenInformation(object Doc)
        {
            events.DoAfterRemoveHiddenInformation(Doc);
        }

        void IVisioApplicationEvents.AfterResumeEvents(object app)
        {
            events.DoAfterResumeEvents(app);
        }

        /// <summary>
        /// The data recordset events forward the recordset object. BeforeDataRecordsetDelete has no
        /// cancel flag.
        /// </summary>
        void IVisioApplicationEvents.BeforeDataRecordsetDelete(object dataRecordset)
        {
            events.DoBeforeDataRecordsetDelete(dataRecordset);
        }

        void IVisioApplicationEvents.BeforeSuspendEvents(object app)
        {
            events.DoBeforeSuspendEvents(app);
        }

        /// <summary>
        /// The callout and container relationship events each pass a shape-pair object unchanged.
        /// </summary>
        void IVisioApplicationEvents.CalloutRelationshipAdded(object shapePair)
        {
            events.DoCalloutRelationshipAdded(shapePair);
        }

        void IVisioApplicationEvents.CalloutRelationshipDeleted(object shapePair)
        {
            events.DoCalloutRelationshipDeleted(shapePair);
        }

        void IVisioApplicationEvents.ContainerRelationshipAdded(object shapePair)
        {
            events.DoContainerRelationshipAdded(shapePair);
        }

        void IVisioApplicationEvents.ContainerRelationshipDeleted(object shapePair)
        {
            events.DoContainerRelationshipDeleted(shapePair);
        }

        void IVisioApplicationEvents.DataRecordsetAdded(object dataRecordset)
        {
            events.DoDataRecordsetAdded(dataRecordset);
        }

        void IVisioApplicationEvents.DataRecordsetChanged(object dataRecordsetChanged)
        {
            events.DoDataRecordsetChanged(dataRecordsetChanged);
        }

        /// <summary>
        /// GroupCanceled is forwarded independently of QueryCancelGroup below; the sink links the
        /// two in no way.
        /// </summary>
        void IVisioApplicationEvents.GroupCanceled(object selection)
        {
            events.DoGroupCanceled(selection);
        }

        /// <summary>
        /// The key events pass cancelDefault by reference from Visio, so a handler setting it
        /// changes Visio's variable itself. The key code and button state integers go through
        /// unchanged.
        /// </summary>
        void IVisioApplicationEvents.KeyDown(int keyCode, int keyButtonState, ref bool cancelDefault)
        {
            events.DoKeyDown(keyCode, keyButtonState, ref cancelDefault);
        }

        void IVisioApplicationEvents.KeyPress(int keyAscii, ref bool cancelDefault)
        {
            events.DoKeyPress(keyAscii, ref cancelDefault);
        }

        void IVisioApplicationEvents.KeyUp(int keyCode, int keyButtonState, ref bool cancelDefault)
        {
            events.DoKeyUp(keyCode, keyButtonState, ref cancelDefault);
        }

        /// <summary>
        /// The mouse events forward the button, key state and x and y doubles as Visio gives them,
        /// with no unit conversion. cancelDefault is again Visio's own ref variable.
        /// </summary>
        void IVisioApplicationEvents.MouseDown(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
            events.DoMouseDown(button, keyButtonState, x, y, ref cancelDefault);
        }

        void IVisioApplicationEvents.MouseMove(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
            events.DoMouseMove(button, keyButtonState, x, y, ref cancelDefault);
        }

        void IVisioApplicationEvents.MouseUp(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
            events.DoMouseUp(button, keyButtonState, x, y, ref cancelDefault);
        }

        /// <summary>
        /// The group and suspend-events queries use a local false flag, like the other QueryCancel
        /// methods. They differ from the ref-flag key and mouse events just above.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelGroup(object selection)
        {
            bool cancel = false;
            events.DoQueryCancelGroup(selection, ref cancel);
            return cancel;
        }

        bool IVisioApplicationEvents.QueryCancelSuspendEvents(object app)
        {
            bool cancel = false;
            events.DoQueryCancelSuspendEvents(app, ref cancel);
            return cancel;
        }

        /// <summary>
        /// RuleSetValidated and ShapeDataGraphicChanged are plain forwards of one object.
        /// </summary>
        void IVisioApplicationEvents.RuleSetValidated(object ruleSet)
        {
            events.DoRuleSetValidated(ruleSet);
        }

        void IVisioApplicationEvents.ShapeDataGraphicChanged(object shape)
        {
            events.DoShapeDataGraphicChanged(shape);
        }

        /// <summary>
        /// Shape link events add two integer IDs, the data recordset ID and the data row ID, passed
        /// in that order.
        /// </summary>
        void IVisioApplicationEvents.ShapeLinkAdded(object shape, int dataRecordsetID, int dataRowID)
        {
            events.DoShapeLinkAdded(shape, dataRecordsetID, dataRowID);
        }

        void IVisioApplicationEvents.ShapeLinkDeleted(object shape, int dataRecordsetID, int dataRowID)
        {
            events.DoShapeLinkDeleted(shape, dataRecordsetID, dataRowID);
        }

        void IVisioApplicationEvents.SuspendEventsCanceled(object app)
        {
            events.DoSuspendEventsCanceled(app);
        }

        /// <summary>
        /// The replace-shapes query starts cancel at false and returns the component's final value.
        /// ReplaceShapesCanceled and BeforeReplaceShapes receive the same replaceShapes object
        /// type.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelReplaceShapes(object replaceShapes)
        {
            bool cancel = false;
            events.DoQueryCancelReplaceShapes(replaceShapes, ref cancel);
            return cancel;
        }

        void IVisioApplicationEvents.ReplaceShapesCanceled(object replaceShapes)
        {
            events.DoReplaceShapesCanceled(replaceShapes);
        }

        void IVisioApplicationEvents.BeforeReplaceShapes(object replaceShapes)
        {
            events.DoBeforeReplaceShapes(replaceShapes);
        }

        /// <summary>
        /// AfterReplaceShapes receives a selection rather than a replaceShapes object, and forwards
        /// it as such.
        /// </summary>
        void IVisioApplicationEvents.AfterReplaceShapes(object selection)
        {
            events.DoAfterReplaceShapes(selection);
        }
    }
}
