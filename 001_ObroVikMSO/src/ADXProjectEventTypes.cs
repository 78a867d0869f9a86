/*
 * Declares the handler signatures and argument classes for Project host events; all of them are
 * marked ComVisible(false), so none is exported to COM. Some handlers take a single args object,
 * while others take the host's values as separate parameters, often ending with an untyped info
 * object. The args classes that can be cancelled pass their cancel flag to ADXCancelEventArgs or
 * ADXHostActionEventArgs. Most other values have private setters and are fixed once built.
 * CubeFileName and TargetPage have public setters, so a handler can write a new value into the
 * args object it receives.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the Project events: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXProjectAfterCubeBuilt_EventHandler(object sender, ADXProjectAfterCubeBuiltEventArgs e);

    /// <summary>
    /// Hands the assignment, field and new value over as separate arguments, unlike
    /// ADXProjectBeforeAssignmentChange_EventHandler, which wraps them in
    /// ADXProjectBeforeAssignmentChangeEventArgs together with a cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXProjectBeforeAssignmentChange2_EventHandler(object sender, object assignment, ADXAssignmentField field, object newVal, object info);

    [ComVisible(false)]
    public delegate void ADXProjectBeforeAssignmentChange_EventHandler(object sender, ADXProjectBeforeAssignmentChangeEventArgs e);

    [ComVisible(false)]
    public delegate void ADXProjectBeforeChange_EventHandler(object sender, ADXProjectBeforeChangeEventArgs e);

    /// <summary>
    /// The baseline is given as an ADXBaselines value, and the interim source as an
    /// ADXSaveBaselineTo value; allTasks tells whether the operation covers every task.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXProjectBeforeClearBaseline_EventHandler(object sender, object project, bool interim, ADXBaselines bl, ADXSaveBaselineTo interimFrom, bool allTasks, object info);

    [ComVisible(false)]
    public delegate void ADXProjectBeforeClose_EventHandler(object sender, object info);

    [ComVisible(false)]
    public delegate void ADXProjectBeforePublish_EventHandler(object sender, ADXProjectBeforePublishEventArgs e);

    [ComVisible(false)]
    public delegate void ADXProjectBeforeResourceChange2_EventHandler(object sender, object resources, ADXField field, object newVal, object info);

    [ComVisible(false)]
    public delegate void ADXProjectBeforeSave2_EventHandler(object sender, object project, bool saveAsUi, object info);

    /// <summary>
    /// Has the longest signature here: the baseline target, the interim copy source and
    /// destination, and three flags for scope and rollup, followed by info.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXProjectBeforeSaveBaseline_EventHandler(object sender, object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object info);

    [ComVisible(false)]
    public delegate void ADXProjectBeforeTaskChange2_EventHandler(object sender, object task, ADXField field, object newVal, object info);

    [ComVisible(false)]
    public delegate void ADXProjectConnectionStatusChanged_EventHandler(object sender, bool online);

    [ComVisible(false)]
    public delegate void ADXProjectInfo_EventHandler(object sender, object project, object info);

    [ComVisible(false)]
    public delegate void ADXProjectIsFunctionalitySupported_EventHandler(object sender, object info, string functionality);

    /// <summary>
    /// Has the same parameters as ADXProjectJobStart_EventHandler; only the delegate type tells the
    /// two apart.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXProjectJobCompleted_EventHandler(object sender, string name, string projGuid, string jobGuid, int jobType, int lResult);

    [ComVisible(false)]
    public delegate void ADXProjectJobStart_EventHandler(object sender, string name, string projGuid, string jobGuid, int jobType, int lResult);

    [ComVisible(false)]
    public delegate void ADXProjectLoadWebPage_EventHandler(object sender, ADXProjectLoadWebPageEventArgs e);

    [ComVisible(false)]
    public delegate void ADXProjectLoadWebPane_EventHandler(object sender, ADXProjectLoadWebPaneEventArgs e);

    /// <summary>
    /// The new project comes with an int id beside the object itself.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXProjectNew_EventHandler(object sender, object project, int id);

    /// <summary>
    /// The undo flag separates an undo from a redo; the label and GUID arrive as plain strings.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXProjectOnUndoOrRedo_EventHandler(object sender, string label, string GUID, bool undo);

    [ComVisible(false)]
    public delegate void ADXProjectPaneActivate_EventHandler(object sender);

    [ComVisible(false)]
    public delegate void ADXProjectSaveCompletedToServer_EventHandler(object sender, string name, string projGuid);

    [ComVisible(false)]
    public delegate void ADXProjectSaveStartingToServer_EventHandler(object sender, string name, string projGuid);

    [ComVisible(false)]
    public delegate void ADXProjectSecondaryViewChange_EventHandler(object sender, object window, object prevView, object newView, bool success);

    [ComVisible(false)]
    public delegate void ADXProjectWindowBeforeViewChange_EventHandler(object sender, object window, object prevView, object newView, bool projectHasViewWindow, object Info);

    [ComVisible(false)]
    public delegate void ADXProjectWindowGoalAreaChange_EventHandler(object sender, object window, int goalArea);

    [ComVisible(false)]
    public delegate void ADXProjectWindowSelectionChange_EventHandler(object sender, object window, object selection, object selType);

    [ComVisible(false)]
    public delegate void ADXProjectWindowSidepaneDisplayChange_EventHandler(object sender, object window, bool close);

    [ComVisible(false)]
    public delegate void ADXProjectWindowSidepaneTaskChange_EventHandler(object sender, object window, int id, bool isGoalArea);

    [ComVisible(false)]
    public delegate void ADXProjectWindowViewChange_EventHandler(object sender, object window, object prevView, object newView, bool success);

    [ComVisible(false)]
    public delegate void ADXProjectWorkpaneDisplayChange_EventHandler(object sender, bool displayState);

    // What the Project events hand their handlers; Cancel goes back to the host.
    [ComVisible(false)]
    public class ADXProjectAfterCubeBuiltEventArgs : EventArgs
    {
        /// <summary>
        /// The cube file name is the only value the args carry.
        /// </summary>
        public ADXProjectAfterCubeBuiltEventArgs(string cubeFileName)
        {
            CubeFileName = cubeFileName;
        }

        /// <summary>
        /// Unlike most properties in these args classes, this one has a public setter, so a handler
        /// may replace the name.
        /// </summary>
        public string CubeFileName { get; set; }
    }

    [ComVisible(false)]
    public class ADXProjectBeforeAssignmentChangeEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// The cancel argument goes to the base class as its starting value; the assignment, field
        /// and new value cannot change after construction because their setters are private.
        /// </summary>
        public ADXProjectBeforeAssignmentChangeEventArgs(object assignment, ADXAssignmentField field, object newValue, bool cancel)
            : base(cancel)
        {
            Assignment = assignment;
            Field = field;
            NewValue = newValue;
        }

        public object Assignment { get; private set; }
        public ADXAssignmentField Field { get; private set; }
        public object NewValue { get; private set; }
    }

    [ComVisible(false)]
    public class ADXProjectBeforeChangeEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Carries the changed host object, the field and the new value; it has the same shape as
        /// the assignment args but uses ADXField.
        /// </summary>
        public ADXProjectBeforeChangeEventArgs(object hostObj, ADXField field, object newValue, bool cancel)
            : base(cancel)
        {
            HostObj = hostObj;
            Field = field;
            NewValue = newValue;
        }

        public object HostObj { get; private set; }
        public ADXField Field { get; private set; }
        public object NewValue { get; private set; }
    }

    [ComVisible(false)]
    public class ADXProjectBeforePublishEventArgs : ADXHostActionEventArgs
    {
        /// <summary>
        /// The pj argument is stored by the base class as HostObj; this class keeps no field of its
        /// own.
        /// </summary>
        public ADXProjectBeforePublishEventArgs(object pj, bool cancel)
            : base(pj, cancel)
        {
        }

        /// <summary>
        /// Returns the same object as the inherited HostObj.
        /// </summary>
        public object Pj
        {
            get { return HostObj; }
        }
    }

    [ComVisible(false)]
    public class ADXProjectLoadWebPageEventArgs : EventArgs
    {
        /// <summary>
        /// The window is fixed once built, but TargetPage can be reassigned by a handler.
        /// </summary>
        public ADXProjectLoadWebPageEventArgs(object window, string targetPage)
        {
            Window = window;
            TargetPage = targetPage;
        }

        public object Window { get; private set; }
        public string TargetPage { get; set; }
    }

    /// <summary>
    /// Has the same members as ADXProjectLoadWebPageEventArgs but is a separate type, so each event
    /// keeps its own args class.
    /// </summary>
    [ComVisible(false)]
    public class ADXProjectLoadWebPaneEventArgs : EventArgs
    {
        public ADXProjectLoadWebPaneEventArgs(object window, string targetPage)
        {
            Window = window;
            TargetPage = targetPage;
        }

        public object Window { get; private set; }
        public string TargetPage { get; set; }
    }
}
