/*
 * Declares the dispatch interface through which Project's Application object raises its events,
 * DispIds 1 to 55 in running order, and a sink class that passes each call on, with unchanged
 * arguments in unchanged order, to the matching Do method of one ADXProjectAppEvents component.
 * Several events carry typed parameters (ADXField, ADXAssignmentField, ADXBaselines,
 * ADXSaveBaselineFrom, ADXSaveBaselineTo) instead of object, and the sink forwards them without
 * converting. Events that can veto take an [In, Out] ref bool cancel, and a few take a ref string;
 * both go on by reference, so the component's value is what returns to Project.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of Project's Application object; the DispIds choose which method
    /// the host calls. Project's type library is not on this machine: the IID and the DispIds (in
    /// the order the component lists its events) are written as best known and are unverified here.
    /// </summary>
    [ComImport, ComVisible(false), Guid("E3E5D7A0-E3E4-11D2-BA3B-00C04F72F325")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IProjectAppEvents
    {
        [DispId(1)]
        void NewProject(object project);

        /// <summary>
        /// ProjectBeforeTaskDelete, ProjectBeforeResourceDelete and ProjectBeforeAssignmentDelete
        /// share one shape: the object concerned, then cancel by reference.
        /// </summary>
        [DispId(2)]
        void ProjectBeforeTaskDelete(object task, [In, Out] ref bool cancel);

        [DispId(3)]
        void ProjectBeforeResourceDelete(object resource, [In, Out] ref bool cancel);

        [DispId(4)]
        void ProjectBeforeAssignmentDelete(object assignment, [In, Out] ref bool cancel);

        /// <summary>
        /// The change events give the object, the field as ADXField (ADXAssignmentField for
        /// assignments), the proposed value as an untyped object, then cancel.
        /// </summary>
        [DispId(5)]
        void ProjectBeforeTaskChange(object task, ADXField field, object newVal, [In, Out] ref bool cancel);

        [DispId(6)]
        void ProjectBeforeResourceChange(object resource, ADXField field, object newVal, [In, Out] ref bool cancel);

        [DispId(7)]
        void ProjectBeforeAssignmentChange(object assignment, ADXAssignmentField field, object newVal, [In, Out] ref bool cancel);

        [DispId(8)]
        void ProjectBeforeTaskNew(object project, [In, Out] ref bool cancel);

        [DispId(9)]
        void ProjectBeforeResourceNew(object project, [In, Out] ref bool cancel);

        [DispId(10)]
        void ProjectBeforeAssignmentNew(object project, [In, Out] ref bool cancel);

        [DispId(11)]
        void ProjectBeforeClose(object project, [In, Out] ref bool cancel);

        [DispId(12)]
        void ProjectBeforePrint(object project, [In, Out] ref bool cancel);

        /// <summary>
        /// ProjectBeforeSave carries saveAsUi as a plain bool passed by value, so only cancel can
        /// flow back.
        /// </summary>
        [DispId(13)]
        void ProjectBeforeSave(object project, bool saveAsUi, [In, Out] ref bool cancel);

        [DispId(14)]
        void ProjectCalculate(object project);

        [DispId(15)]
        void WindowGoalAreaChange(object window, int goalArea);

        [DispId(16)]
        void WindowSelectionChange(object window, object selection, object selType);

        [DispId(17)]
        void WindowBeforeViewChange(object window, object prevView, object newView, bool projectHasViewWindow, object info);

        [DispId(18)]
        void WindowViewChange(object window, object prevView, object newView, bool success);

        [DispId(19)]
        void WindowActivate(object activatedWindow);

        [DispId(20)]
        void WindowDeactivate(object deactivatedWindow);

        [DispId(21)]
        void WindowSidepaneDisplayChange(object window, bool close);

        [DispId(22)]
        void WindowSidepaneTaskChange(object window, int id, bool isGoalArea);

        [DispId(23)]
        void WorkpaneDisplayChange(bool displayState);

        /// <summary>
        /// LoadWebPage, LoadWebPane and AfterCubeBuilt pass a string by reference, so the handler
        /// can change the text the host reads back.
        /// </summary>
        [DispId(24)]
        void LoadWebPage(object window, [In, Out] ref string targetPage);

        [DispId(25)]
        void ProjectAfterSave();

        /// <summary>
        /// ProjectTaskNew, ProjectResourceNew and ProjectAssignmentNew pass an int id rather than
        /// an object, together with the project.
        /// </summary>
        [DispId(26)]
        void ProjectTaskNew(object project, int id);

        [DispId(27)]
        void ProjectResourceNew(object project, int id);

        [DispId(28)]
        void ProjectAssignmentNew(object project, int id);

        /// <summary>
        /// Nine parameters, all passed by value; none is ref, so nothing in the baseline settings
        /// can be changed back through this call.
        /// </summary>
        [DispId(29)]
        void ProjectBeforeSaveBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object info);

        [DispId(30)]
        void ProjectBeforeClearBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineTo interimFrom, bool allTasks, object info);

        /// <summary>
        /// From DispId 31 to 43 the events take an info object where the events of the same names
        /// without the 2 took ref bool cancel; none of them has a ref parameter.
        /// </summary>
        [DispId(31)]
        void ProjectBeforeClose2(object project, object info);

        [DispId(32)]
        void ProjectBeforePrint2(object project, object info);

        [DispId(33)]
        void ProjectBeforeSave2(object project, bool saveAsUi, object info);

        [DispId(34)]
        void ProjectBeforeTaskDelete2(object task, object info);

        [DispId(35)]
        void ProjectBeforeResourceDelete2(object resource, object info);

        [DispId(36)]
        void ProjectBeforeAssignmentDelete2(object assignment, object info);

        [DispId(37)]
        void ProjectBeforeTaskChange2(object task, ADXField field, object newVal, object info);

        [DispId(38)]
        void ProjectBeforeResourceChange2(object resource, ADXField field, object newVal, object info);

        [DispId(39)]
        void ProjectBeforeAssignmentChange2(object assignment, ADXAssignmentField field, object newVal, object info);

        [DispId(40)]
        void ProjectBeforeTaskNew2(object project, object info);

        [DispId(41)]
        void ProjectBeforeResourceNew2(object project, object info);

        [DispId(42)]
        void ProjectBeforeAssignmentNew2(object project, object info);

        [DispId(43)]
        void ApplicationBeforeClose(object info);

        [DispId(44)]
        void OnUndoOrRedo(string label, string guid, bool undo);

        [DispId(45)]
        void AfterCubeBuilt([In, Out] ref string cubeFileName);

        [DispId(46)]
        void LoadWebPane(object window, [In, Out] ref string targetPage);

        /// <summary>
        /// JobStart and JobCompleted have the same five parameters: three strings, then jobType and
        /// lResult as ints.
        /// </summary>
        [DispId(47)]
        void JobStart(string name, string projGuid, string jobGuid, int jobType, int lResult);

        [DispId(48)]
        void JobCompleted(string name, string projGuid, string jobGuid, int jobType, int lResult);

        [DispId(49)]
        void SaveStartingToServer(string name, string projGuid);

        [DispId(50)]
        void SaveCompletedToServer(string name, string projGuid);

        /// <summary>
        /// ProjectBeforePublish is the last event here with a cancel flag; DispIds 52 to 55 only
        /// notify.
        /// </summary>
        [DispId(51)]
        void ProjectBeforePublish(object project, [In, Out] ref bool cancel);

        [DispId(52)]
        void PaneActivate();

        [DispId(53)]
        void SecondaryViewChange(object window, object prevView, object newView, bool success);

        [DispId(54)]
        void IsFunctionalitySupported(string functionality, object info);

        [DispId(55)]
        void ConnectionStatusChanged(bool online);
    }

    /// <summary>Hands the events of Project's Application object on to an ADXProjectAppEvents component.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ADXProjectAppEvents_SinkHelper : ADXEventSink, IProjectAppEvents
    {
        /// <summary>
        /// The component every event goes to; assigned once in the constructor, so a null component
        /// would make each event throw NullReferenceException.
        /// </summary>
        private readonly ADXProjectAppEvents events;

        internal ADXProjectAppEvents_SinkHelper(ADXAddinModule module, ADXProjectAppEvents events)
            : base(module)
        {
            this.events = events;
        }

        /// <summary>
        /// Same IID text as the Guid attribute on IProjectAppEvents; the two are kept identical, so
        /// a change to one belongs in both.
        /// </summary>
        protected override string GetGUID()
        {
            return "E3E5D7A0-E3E4-11D2-BA3B-00C04F72F325";
        }

        void IProjectAppEvents.NewProject(object project)
        {
            events.DoNewProject(project);
        }

        void IProjectAppEvents.ProjectBeforeTaskDelete(object task, ref bool cancel)
        {
            // cancel is forwarded by reference; the value the component leaves is marshalled back
            // to Project because the interface marks it [In, Out].
            events.DoProjectBeforeTaskDelete(task, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeResourceDelete(object resource, ref bool cancel)
        {
            events.DoProjectBeforeResourceDelete(resource, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeAssignmentDelete(object assignment, ref bool cancel)
        {
            events.DoProjectBeforeAssignmentDelete(assignment, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeTaskChange(object task, ADXField field, object newVal, ref bool cancel)
        {
            // field and newVal reach the component exactly as received; the sink neither checks
            // the field nor converts newVal.
            events.DoProjectBeforeTaskChange(task, field, newVal, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeResourceChange(object resource, ADXField field, object newVal, ref bool cancel)
        {
            events.DoProjectBeforeResourceChange(resource, field, newVal, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeAssignmentChange(object assignment, ADXAssignmentField field, object newVal, ref bool cancel)
        {
            events.DoProjectBeforeAssignmentChange(assignment, field, newVal, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeTaskNew(object project, ref bool cancel)
        {
            events.DoProjectBeforeTaskNew(project, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeResourceNew(object project, ref bool cancel)
        {
            events.DoProjectBeforeResourceNew(project, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeAssignmentNew(object project, ref bool cancel)
        {
            events.DoProjectBeforeAssignmentNew(project, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeClose(object project, ref bool cancel)
        {
            events.DoProjectBeforeClose(project, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforePrint(object project, ref bool cancel)
        {
            events.DoProjectBeforePrint(project, ref cancel);
        }

        void IProjectAppEvents.ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel)
        {
            // saveAsUi goes by value and cancel by reference, in the order the interface declares.
            events.DoProjectBeforeSave(project, saveAsUi, ref cancel);
        }

        void IProjectAppEvents.ProjectCalculate(object project)
        {
            events.DoProjectCalculate(project);
        }

        void IProjectAppEvents.WindowGoalAreaChange(object window, int goalArea)
        {
            events.DoWindowGoalAreaChange(window, goalArea);
        }

        void IProjectAppEvents.WindowSelectionChange(object window, object selection, object selType)
        {
            events.DoWindowSelectionChange(window, selection, selType);
        }

        void IProjectAppEvents.WindowBeforeViewChange(object window, object prevView, object newView, bool projectHasViewWindow, object info)
        {
            // Five arguments, including the projectHasViewWindow bool and the info object, are
            // passed by value; none can be changed back through the call.
            events.DoWindowBeforeViewChange(window, prevView, newView, projectHasViewWindow, info);
        }

        void IProjectAppEvents.WindowViewChange(object window, object prevView, object newView, bool success)
        {
            events.DoWindowViewChange(window, prevView, newView, success);
        }

        void IProjectAppEvents.WindowActivate(object activatedWindow)
        {
            events.DoWindowActivate(activatedWindow);
        }

        void IProjectAppEvents.WindowDeactivate(object deactivatedWindow)
        {
            events.DoWindowDeactivate(deactivatedWindow);
        }

        void IProjectAppEvents.WindowSidepaneDisplayChange(object window, bool close)
        {
            events.DoWindowSidepaneDisplayChange(window, close);
        }

        void IProjectAppEvents.WindowSidepaneTaskChange(object window, int id, bool isGoalArea)
        {
            events.DoWindowSidepaneTaskChange(window, id, isGoalArea);
        }

        void IProjectAppEvents.WorkpaneDisplayChange(bool displayState)
        {
            events.DoWorkpaneDisplayChange(displayState);
        }

        void IProjectAppEvents.LoadWebPage(object window, ref string targetPage)
        {
            // targetPage is forwarded by reference, so the component can replace the page text
            // Project gets back.
            events.DoLoadWebPage(window, ref targetPage);
        }

        void IProjectAppEvents.ProjectAfterSave()
        {
            events.DoProjectAfterSave();
        }

        void IProjectAppEvents.ProjectTaskNew(object project, int id)
        {
            events.DoProjectTaskNew(project, id);
        }

        void IProjectAppEvents.ProjectResourceNew(object project, int id)
        {
            events.DoProjectResourceNew(project, id);
        }

        void IProjectAppEvents.ProjectAssignmentNew(object project, int id)
        {
            events.DoProjectAssignmentNew(project, id);
        }

        void IProjectAppEvents.ProjectBeforeSaveBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object info)
        {
            // All nine baseline arguments are passed in declaration order; interimCopy and
            // interimInto have different types (ADXSaveBaselineFrom, ADXSaveBaselineTo), so
            // swapping them would not compile.
            events.DoProjectBeforeSaveBaseline(project, interim, bl, interimCopy, interimInto, allTasks, rollupToSummaryTasks, rollupFromSubtasks, info);
        }

        void IProjectAppEvents.ProjectBeforeClearBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineTo interimFrom, bool allTasks, object info)
        {
            // Six arguments in declaration order, none by reference.
            events.DoProjectBeforeClearBaseline(project, interim, bl, interimFrom, allTasks, info);
        }

        void IProjectAppEvents.ProjectBeforeClose2(object project, object info)
        {
            // The methods ending in 2 forward info as it arrived, with no ref parameter and no
            // cancel.
            events.DoProjectBeforeClose2(project, info);
        }

        void IProjectAppEvents.ProjectBeforePrint2(object project, object info)
        {
            events.DoProjectBeforePrint2(project, info);
        }

        void IProjectAppEvents.ProjectBeforeSave2(object project, bool saveAsUi, object info)
        {
            events.DoProjectBeforeSave2(project, saveAsUi, info);
        }

        void IProjectAppEvents.ProjectBeforeTaskDelete2(object task, object info)
        {
            events.DoProjectBeforeTaskDelete2(task, info);
        }

        void IProjectAppEvents.ProjectBeforeResourceDelete2(object resource, object info)
        {
            events.DoProjectBeforeResourceDelete2(resource, info);
        }

        void IProjectAppEvents.ProjectBeforeAssignmentDelete2(object assignment, object info)
        {
            events.DoProjectBeforeAssignmentDelete2(assignment, info);
        }

        void IProjectAppEvents.ProjectBeforeTaskChange2(object task, ADXField field, object newVal, object info)
        {
            events.DoProjectBeforeTaskChange2(task, field, newVal, info);
        }

        void IProjectAppEvents.ProjectBeforeResourceChange2(object resource, ADXField field, object newVal, object info)
        {
            events.DoProjectBeforeResourceChange2(resource, field, newVal, info);
        }

        void IProjectAppEvents.ProjectBeforeAssignmentChange2(object assignment, ADXAssignmentField field, object newVal, object info)
        {
            events.DoProjectBeforeAssignmentChange2(assignment, field, newVal, info);
        }

        void IProjectAppEvents.ProjectBeforeTaskNew2(object project, object info)
        {
            events.DoProjectBeforeTaskNew2(project, info);
        }

        void IProjectAppEvents.ProjectBeforeResourceNew2(object project, object info)
        {
            events.DoProjectBeforeResourceNew2(project, info);
        }

        void IProjectAppEvents.ProjectBeforeAssignmentNew2(object project, object info)
        {
            events.DoProjectBeforeAssignmentNew2(project, info);
        }

        void IProjectAppEvents.ApplicationBeforeClose(object info)
        {
            events.DoApplicationBeforeClose(info);
        }

        void IProjectAppEvents.OnUndoOrRedo(string label, string guid, bool undo)
        {
            // label, guid and undo pass straight through; guid is a string here, not a Guid, and
            // is not parsed.
            events.DoOnUndoOrRedo(label, guid, undo);
        }

        void IProjectAppEvents.AfterCubeBuilt(ref string cubeFileName)
        {
            // cubeFileName is passed by reference, so the component can change the name returned
            // to Project.
            events.DoAfterCubeBuilt(ref cubeFileName);
        }

        void IProjectAppEvents.LoadWebPane(object window, ref string targetPage)
        {
            events.DoLoadWebPane(window, ref targetPage);
        }

        void IProjectAppEvents.JobStart(string name, string projGuid, string jobGuid, int jobType, int lResult)
        {
            // jobType and lResult are ints forwarded without interpretation, and the three strings
            // are not checked.
            events.DoJobStart(name, projGuid, jobGuid, jobType, lResult);
        }

        void IProjectAppEvents.JobCompleted(string name, string projGuid, string jobGuid, int jobType, int lResult)
        {
            events.DoJobCompleted(name, projGuid, jobGuid, jobType, lResult);
        }

        void IProjectAppEvents.SaveStartingToServer(string name, string projGuid)
        {
            events.DoSaveStartingToServer(name, projGuid);
        }

        void IProjectAppEvents.SaveCompletedToServer(string name, string projGuid)
        {
            events.DoSaveCompletedToServer(name, projGuid);
        }

        void IProjectAppEvents.ProjectBeforePublish(object project, ref bool cancel)
        {
            // The last event with a ref cancel; the methods below only notify.
            events.DoProjectBeforePublish(project, ref cancel);
        }

        void IProjectAppEvents.PaneActivate()
        {
            events.DoPaneActivate();
        }

        void IProjectAppEvents.SecondaryViewChange(object window, object prevView, object newView, bool success)
        {
            events.DoSecondaryViewChange(window, prevView, newView, success);
        }

        void IProjectAppEvents.IsFunctionalitySupported(string functionality, object info)
        {
            // functionality is a string and info an object; both pass on unchanged, with no ref
            // parameter to carry a reply.
            events.DoIsFunctionalitySupported(functionality, info);
        }

        void IProjectAppEvents.ConnectionStatusChanged(bool online)
        {
            // online is a plain bool; this is the last DispId, 55, the sink handles.
            events.DoConnectionStatusChanged(online);
        }
    }
}
