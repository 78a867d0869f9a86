using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the Visio events: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXVisioAfterRemoveHiddenInformation_EventHandler(object sender, object doc);

    [ComVisible(false)]
    public delegate void ADXVisioAfterReplaceShapes_EventHandler(object sender, object selection);

    [ComVisible(false)]
    public delegate void ADXVisioAfterResumeEvents_EventHandler(object sender, object application);

    [ComVisible(false)]
    public delegate void ADXVisioBeforeDataRecordsetDelete_EventHandler(object sender, object dataRecordset);

    [ComVisible(false)]
    public delegate void ADXVisioBeforeReplaceShapes_EventHandler(object sender, object replaceShapes);

    [ComVisible(false)]
    public delegate void ADXVisioBeforeSuspendEvents_EventHandler(object sender, object application);

    [ComVisible(false)]
    public delegate void ADXVisioCalloutRelationshipAdded_EventHandler(object sender, object shapePair);

    [ComVisible(false)]
    public delegate void ADXVisioCalloutRelationshipDeleted_EventHandler(object sender, object shapePair);

    [ComVisible(false)]
    public delegate void ADXVisioContainerRelationshipAdded_EventHandler(object sender, object shapePair);

    [ComVisible(false)]
    public delegate void ADXVisioContainerRelationshipDeleted_EventHandler(object sender, object shapePair);

    [ComVisible(false)]
    public delegate void ADXVisioDataRecordsetAdded_EventHandler(object sender, object dataRecordset);

    [ComVisible(false)]
    public delegate void ADXVisioDataRecordsetChanged_EventHandler(object sender, object dataRecordsetChanged);

    /// <summary>
    /// The scope id is a 64-bit long, matching the sink's EnterScope and ExitScope signatures.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXVisioEnterScope_EventHandler(object sender, object app, long nScopeID, string bstrDescription);

    [ComVisible(false)]
    public delegate void ADXVisioExitScope_EventHandler(object sender, object app, long nScopeID, string bstrDescription, bool bErrOrCancelled);

    [ComVisible(false)]
    public delegate void ADXVisioGroupCanceled_EventHandler(object sender, object selection);

    /// <summary>
    /// KeyDown and KeyUp share ADXVisioKeyUpDownEventArgs. KeyPress has its own args, with only the
    /// character code.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXVisioKeyDown_EventHandler(object sender, ADXVisioKeyUpDownEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioKeyPress_EventHandler(object sender, ADXVisioKeyPressEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioKeyUp_EventHandler(object sender, ADXVisioKeyUpDownEventArgs e);

    /// <summary>
    /// The sequence number is a 64-bit long, as in the sink's MarkerEvent.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXVisioMarker_EventHandler(object sender, object app, long sequenceNum, string contextString);

    [ComVisible(false)]
    public delegate void ADXVisioMouseDown_EventHandler(object sender, ADXVisioMouseEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioMouseMove_EventHandler(object sender, ADXVisioMouseEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioMouseUp_EventHandler(object sender, ADXVisioMouseEventArgs e);

    /// <summary>
    /// These three QueryCancel handlers take args objects built on ADXCancelEventArgs, not separate
    /// parameters.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXVisioQueryCancelGroup_EventHandler(object sender, ADXVisioQueryCancelGroupEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioQueryCancelReplaceShapes_EventHandler(object sender, ADXVisioQueryCancelReplaceShapesEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioQueryCancelSuspendEvents_EventHandler(object sender, ADXVisioQueryCancelSuspendEventsEventArgs e);

    [ComVisible(false)]
    public delegate void ADXVisioReplaceShapesCanceled_EventHandler(object sender, object replaceShapes);

    [ComVisible(false)]
    public delegate void ADXVisioRuleSetValidated_EventHandler(object sender, object ruleSet);

    [ComVisible(false)]
    public delegate void ADXVisioShapeDataGraphicChanged_EventHandler(object sender, object shape);

    /// <summary>
    /// ShapeLinkAdded and ShapeLinkDeleted carry the recordset and row ids as plain ints.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXVisioShapeLinkAdded_EventHandler(object sender, object shape, int dataRecordsetID, int dataRowID);

    [ComVisible(false)]
    public delegate void ADXVisioShapeLinkDeleted_EventHandler(object sender, object shape, int dataRecordsetID, int dataRowID);

    [ComVisible(false)]
    public delegate void ADXVisioSuspendEventsCanceled_EventHandler(object sender, object app);

    // What the Visio events hand their handlers; Cancel goes back to the host.
    [ComVisible(false)]
    public class ADXVisioKeyPressEventArgs : EventArgs
    {
        /// <summary>
        /// cancelDefault is the value the caller passes in, so it may already be true before any
        /// handler runs.
        /// </summary>
        public ADXVisioKeyPressEventArgs(int keyAscii, bool cancelDefault)
        {
            KeyAscii = keyAscii;
            CancelDefault = cancelDefault;
        }

        public int KeyAscii { get; private set; }
        /// <summary>
        /// The only writable member. KeyAscii is fixed by the constructor.
        /// </summary>
        public bool CancelDefault { get; set; }
    }

    [ComVisible(false)]
    public class ADXVisioKeyUpDownEventArgs : EventArgs
    {
        public ADXVisioKeyUpDownEventArgs(int keyCode, int keyButtonState, bool cancelDefault)
        {
            KeyCode = keyCode;
            KeyButtonState = keyButtonState;
            CancelDefault = cancelDefault;
        }

        public int KeyCode { get; private set; }
        public int KeyButtonState { get; private set; }
        /// <summary>
        /// The only writable member. Key code and button state are fixed by the constructor.
        /// </summary>
        public bool CancelDefault { get; set; }
    }

    [ComVisible(false)]
    public class ADXVisioMouseEventArgs : EventArgs
    {
        /// <summary>
        /// Every value is stored unchanged. Only CancelDefault can be changed after construction.
        /// </summary>
        public ADXVisioMouseEventArgs(int button, int keyButtonState, double x, double y, bool cancelDefault)
        {
            Button = button;
            KeyButtonState = keyButtonState;
            X = x;
            Y = y;
            CancelDefault = cancelDefault;
        }

        public int Button { get; private set; }
        public int KeyButtonState { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public bool CancelDefault { get; set; }
    }

    [ComVisible(false)]
    public class ADXVisioQueryCancelGroupEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Only the selection is set here. The starting cancel state is whatever ADXCancelEventArgs
        /// gives.
        /// </summary>
        public ADXVisioQueryCancelGroupEventArgs(object selection)
        {
            Selection = selection;
        }

        public object Selection { get; private set; }
    }

    [ComVisible(false)]
    public class ADXVisioQueryCancelReplaceShapesEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Only the replaceShapes object is set here. Cancel comes from ADXCancelEventArgs.
        /// </summary>
        public ADXVisioQueryCancelReplaceShapesEventArgs(object replaceShapes)
        {
            ReplaceShapes = replaceShapes;
        }

        public object ReplaceShapes { get; private set; }
    }

    [ComVisible(false)]
    public class ADXVisioQueryCancelSuspendEventsEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Only the application object is set here. Cancel comes from ADXCancelEventArgs.
        /// </summary>
        public ADXVisioQueryCancelSuspendEventsEventArgs(object application)
        {
            Application = application;
        }

        public object Application { get; private set; }
    }
}
