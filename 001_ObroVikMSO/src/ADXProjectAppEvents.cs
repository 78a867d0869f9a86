using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace ObroVik.MSO {
	/// <summary>
	/// Project App Events Sink.
	/// Add an instance of this class to your Add-in Module
	/// by dragging its icon from toolbox to the Add-in Module design surface.
	/// Then you can use Properties Window to write event handling code for your
	/// Add-in Module.
	/// </summary>
	[ToolboxItem(false), ComVisible(false), DesignTimeVisible(true),
	ADXToolBoxItem(typeof(ADXProjectAppEvents), new string[] {"Project.bmp", "Project-11.bmp"})]
	public class ADXProjectAppEvents : ADXBaseAppEvents {
		// This is created in InitializeComponent and is not otherwise used in this class.
		private System.ComponentModel.Container components;
		#region ProjectApplicationEventsClass events
		/// <summary>
		/// Occurs when a new project is created, including the default project created each time Microsoft Office Project 2003 starts, and is analogous to the Open event for existing projects. The NewProject event occurs before the new project's Activate event.
		/// </summary>
		[Category("Application"), Description("Occurs when a new project is created, including the default project created each time Microsoft Office Project 2003 starts, and is analogous to the Open event for existing projects. The NewProject event occurs before the new project's Activate event.")]
		public event ADXHostActiveObject_EventHandler NewProject;
		/// <summary>
		/// Occurs before a task is deleted.
		/// </summary>
		[Category("Application"), Description("Occurs before a task is deleted.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeTaskDelete;
		/// <summary>
		/// Occurs before a resource is deleted.
		/// </summary>
		[Category("Application"), Description("Occurs before a resource is deleted.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeResourceDelete;
		/// <summary>
		/// Occurs before an assignment is removed or replaced.
		/// </summary>
		[Category("Application"), Description("Occurs before an assignment is removed or replaced.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeAssignmentDelete;
		/// <summary>
		/// Occurs before the user changes the value of a task field.
		/// </summary>
		[Category("Application"), Description("Occurs before the user changes the value of a task field.")]
		public event ADXProjectBeforeChange_EventHandler ProjectBeforeTaskChange;
		/// <summary>
		/// Occurs before the user changes the value of a resource field.
		/// </summary>
		[Category("Application"), Description("Occurs before the user changes the value of a resource field.")]
		public event ADXProjectBeforeChange_EventHandler ProjectBeforeResourceChange;
		/// <summary>
		/// Occurs before the user changes the value of an assignment field.
		/// </summary>
		[Category("Application"), Description("Occurs before the user changes the value of an assignment field.")]
		public event ADXProjectBeforeAssignmentChange_EventHandler ProjectBeforeAssignmentChange;
		/// <summary>
		/// Occurs before one or more tasks are created.
		/// </summary>
		[Category("Application"), Description("Occurs before one or more tasks are created.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeTaskNew;
		/// <summary>
		/// Occurs before one or more resources are created.
		/// </summary>
		[Category("Application"), Description("Occurs before one or more resources are created.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeResourceNew;
		/// <summary>
		/// Occurs before one or more assignments are created.
		/// </summary>
		[Category("Application"), Description("Occurs before one or more assignments are created.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeAssignmentNew;
		/// <summary>
		/// Occurs before a project is closed.
		/// </summary>
		[Category("Application"), Description("Occurs before a project is closed.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforeClose;
		/// <summary>
		/// Occurs before a project is printed.
		/// </summary>
		[Category("Application"), Description("Occurs before a project is printed.")]
		public event ADXHostBeforeAction_EventHandler ProjectBeforePrint;
		/// <summary>
		/// Occurs before a project is saved.
		/// </summary>
		[Category("Application"), Description("Occurs before a project is saved.")]
		public event ADXHostBeforeSave_EventHandler ProjectBeforeSave;
		/// <summary>
		/// Occurs after a project is calculated.
		/// </summary>
		[Category("Application"), Description("Occurs after a project is calculated.")]
		public event ADXHostActiveObject_EventHandler ProjectCalculate;
		/// <summary>
		/// Occurs after a user clicks a different goal area in the Project Guide.
		/// </summary>
		[Category("Application"), Description("Occurs after a user clicks a different goal area in the Project Guide.")]
		public event ADXProjectWindowGoalAreaChange_EventHandler WindowGoalAreaChange;
		/// <summary>
		/// Occurs when the selection handle is changed within a window in Project.
		/// </summary>
		[Category("Application"), Description("Occurs when the selection handle is changed within a window in Project.")]
		public event ADXProjectWindowSelectionChange_EventHandler WindowSelectionChange;
		/// <summary>
		/// Occurs when the top pane view is changed within a window in Project.
		/// </summary>
		[Category("Application"), Description("Occurs when the top pane view is changed within a window in Project.")]
		public event ADXProjectWindowBeforeViewChange_EventHandler WindowBeforeViewChange;
		/// <summary>
		/// Occurs after the top pane view is changed within a project window. The WindowViewChange event returns a success argument that tells whether the view change action was successful.
		/// </summary>
		[Category("Application"), Description("Occurs after the top pane view is changed within a project window. The WindowViewChange event returns a success argument that tells whether the view change action was successful.")]
		public event ADXProjectWindowViewChange_EventHandler WindowViewChange;
		/// <summary>
		/// Occurs when any window within Project is activated. The WindowActivate event does not occur when the application window is activated.
		/// </summary>
		[Category("Application"), Description("Occurs when any window within Project is activated. The WindowActivate event does not occur when the application window is activated.")]
		public event ADXHostActiveObject_EventHandler WindowActivate;
		/// <summary>
		/// Occurs when any window within Project is deactivated. The WindowDeactivate event does not occur when the application window is deactivated.
		/// </summary>
		[Category("Application"), Description("Occurs when any window within Project is deactivated. The WindowDeactivate event does not occur when the application window is deactivated.")]
		public event ADXHostActiveObject_EventHandler WindowDeactivate;
		/// <summary>
		/// Occurs when the user clicks the Show/Hide Project Guide button on the Project Guide toolbar to show or hide the Project Guide.
		/// </summary>
		[Category("Application"), Description("Occurs when the user clicks the Show/Hide Project Guide button on the Project Guide toolbar to show or hide the Project Guide.")]
		public event ADXProjectWindowSidepaneDisplayChange_EventHandler WindowSidepaneDisplayChange;
		/// <summary>
		/// Occurs when a user selects different items in the Next Steps and Related Activities menu in the Project Guide.
		/// </summary>
		[Category("Application"), Description("Occurs when a user selects different items in the Next Steps and Related Activities menu in the Project Guide.")]
		public event ADXProjectWindowSidepaneTaskChange_EventHandler WindowSidepaneTaskChange;
		/// <summary>
		/// Occurs when the Project Guide is hidden or shown.
		/// </summary>
		[Category("Application"), Description("Occurs when the Project Guide is hidden or shown.")]
		public event ADXProjectWorkpaneDisplayChange_EventHandler WorkpaneDisplayChange;
		/// <summary>
		/// Occurs after the LoadWebBrowserControl method is called. The method loads the Web browser control inside Project, and then the event is fired.
		/// </summary>
		[Category("Application"), Description("Occurs after the LoadWebBrowserControl method is called. The method loads the Web browser control inside Project, and then the event is fired.")]
		public event ADXProjectLoadWebPage_EventHandler LoadWebPage;
		/// <summary>
		/// Occurs after a project has been saved.
		/// </summary>
		[Category("Application"), Description("Occurs after a project has been saved.")]
		public event EventHandler ProjectAfterSave;
		/// <summary>
		/// Occurs when a new task is created.
		/// </summary>
		[Category("Application"), Description("Occurs when a new task is created.")]
		public event ADXProjectNew_EventHandler ProjectTaskNew;
		/// <summary>
		/// Occurs when a new resource is created.
		/// </summary>
		[Category("Application"), Description("Occurs when a new resource is created.")]
		public event ADXProjectNew_EventHandler ProjectResourceNew;
		/// <summary>
		/// Occurs when a new assignment is created.
		/// </summary>
		[Category("Application"), Description("Occurs when a new assignment is created.")]
		public event ADXProjectNew_EventHandler ProjectAssignmentNew;
		/// <summary>
		/// Occurs before a baseline is saved. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a baseline is saved. Uses the EventInfo object parameter.")]
		public event ADXProjectBeforeSaveBaseline_EventHandler ProjectBeforeSaveBaseline;
		/// <summary>
		/// Occurs before a baseline is cleared. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a baseline is cleared. Uses the EventInfo object parameter.")]
		public event ADXProjectBeforeClearBaseline_EventHandler ProjectBeforeClearBaseline;
		/// <summary>
		/// Occurs before a project is closed. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a project is closed. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeClose2;
		/// <summary>
		/// Occurs before a project is printed. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a project is printed. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforePrint2;
		/// <summary>
		/// Occurs before a project is saved. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a project is saved. Uses the EventInfo object parameter.")]
		public event ADXProjectBeforeSave2_EventHandler ProjectBeforeSave2;
		/// <summary>
		/// Occurs before a task is deleted. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a task is deleted. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeTaskDelete2;
		/// <summary>
		/// Occurs before a resource is deleted. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before a resource is deleted. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeResourceDelete2;
		/// <summary>
		/// Occurs before an assignment is removed or replaced. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before an assignment is removed or replaced. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeAssignmentDelete2;
		/// <summary>
		/// Occurs before the user changes the value of a task field. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before the user changes the value of a task field. Uses the EventInfo object parameter.")]
		public event ADXProjectBeforeTaskChange2_EventHandler ProjectBeforeTaskChange2;
		/// <summary>
		/// Occurs before the user changes the value of a resource field. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before the user changes the value of a resource field. Uses the EventInfo object parameter.")]
		public event ADXProjectBeforeResourceChange2_EventHandler ProjectBeforeResourceChange2;
		/// <summary>
		/// Occurs before the user changes the value of an assignment field. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before the user changes the value of an assignment field. Uses the EventInfo object parameter.")]
		public event ADXProjectBeforeAssignmentChange2_EventHandler ProjectBeforeAssignmentChange2;
		/// <summary>
		/// Occurs before one or more tasks are created. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before one or more tasks are created. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeTaskNew2;
		/// <summary>
		/// Occurs before one or more resources are created. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before one or more resources are created. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeResourceNew2;
		/// <summary>
		/// Occurs before one or more assignments are created. Uses the EventInfo object parameter.
		/// </summary>
		[Category("Application"), Description("Occurs before one or more assignments are created. Uses the EventInfo object parameter.")]
		public event ADXProjectInfo_EventHandler ProjectBeforeAssignmentNew2;
		/// <summary>
		/// Occurs before Project exits.
		/// </summary>
		[Category("Application"), Description("Occurs before Project exits.")]
		public event ADXProjectBeforeClose_EventHandler ApplicationBeforeClose;
		/// <summary>
		/// Introduced in Project 2010. Occurs when the OLAP cube-building process completes.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when the OLAP cube-building process completes.")]
		public event ADXProjectAfterCubeBuilt_EventHandler AfterCubeBuilt;
		/// <summary>
		/// Introduced in Project 2010. Occurs when the status of the connection with Microsoft Project Server 2010 changes. Available only in Project Professional.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when the status of the connection with Microsoft Project Server 2010 changes. Available only in Project Professional.")]
		public event ADXProjectConnectionStatusChanged_EventHandler ConnectionStatusChanged;
		/// <summary>
		/// Introduced in Project 2010. Occurs after the LoadWebBrowserControl method is called with the third parameter, FunctionalityName, set.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs after the LoadWebBrowserControl method is called with the third parameter, FunctionalityName, set.")]
		public event ADXProjectIsFunctionalitySupported_EventHandler IsFunctionalitySupported;
		/// <summary>
		/// Introduced in Project 2010. Occurs when any queued job originating from Microsoft Project Professional 2010 is completed. Project Professional only.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when any queued job originating from Microsoft Project Professional 2010 is completed. Project Professional only.")]
		public event ADXProjectJobCompleted_EventHandler JobCompleted;
		/// <summary>
		/// Introduced in Project 2010. Occurs before the queue job is put on the server queue. Project Professional only.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs before the queue job is put on the server queue. Project Professional only.")]
		public event ADXProjectJobStart_EventHandler JobStart;
		/// <summary>
		/// Introduced in Project 2010. Occurs when Project loads a Web pane for Task Drivers, Deliverables, or the Project/Resource Import Wizard.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when Project loads a Web pane for Task Drivers, Deliverables, or the Project/Resource Import Wizard.")]
		public event ADXProjectLoadWebPane_EventHandler LoadWebPane;
		/// <summary>
		/// Introduced in Project 2010. Occurs when a transaction is undone or redone.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when a transaction is undone or redone.")]
		public event ADXProjectOnUndoOrRedo_EventHandler OnUndoOrRedo;
		/// <summary>
		/// Introduced in Project 2010. Occurs when the pane is activated.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when the pane is activated.")]
		public event ADXProjectPaneActivate_EventHandler PaneActivate;
		/// <summary>
		/// Introduced in Project 2010. Occurs before a Publish operation is placed on the server queue. The ProjectBeforePublish event can be cancelled. Project Professional only.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs before a Publish operation is placed on the server queue. The ProjectBeforePublish event can be cancelled. Project Professional only.")]
		public event ADXProjectBeforePublish_EventHandler ProjectBeforePublish;
		/// <summary>
		/// Introduced in Project 2010. Occurs when Project Professional successfully puts the Project Save job in the Project Server Queue. Project Professional only.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when Project Professional successfully puts the Project Save job in the Project Server Queue. Project Professional only.")]
		public event ADXProjectSaveCompletedToServer_EventHandler SaveCompletedToServer;
		/// <summary>
		/// Introduced in Project 2010. Occurs when Project Professional starts to save project changes to the Project Server Queue. Project Professional only.
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Occurs when Project Professional starts to save project changes to the Project Server Queue. Project Professional only.")]
		public event ADXProjectSaveStartingToServer_EventHandler SaveStartingToServer;
		/// <summary>
		/// Introduced in Project 2010. Event occurs when a secondary view pane changes within a project window. 
		/// </summary>
		[Category("Application"), Description("Introduced in Project 2010. Event occurs when a secondary view pane changes within a project window.")]
		public event ADXProjectSecondaryViewChange_EventHandler SecondaryViewChange;
		#endregion
		/// <summary>
		/// Initializes a new instance of the ADXProjectAppEvents class.
		/// </summary>
		/// <remarks>Required for Windows.Forms Class Composition Designer support</remarks>
		public ADXProjectAppEvents(System.ComponentModel.IContainer container)
		{
			// The component registers itself with the designer's container before initialising. A
			// null container throws here, before InitializeComponent runs.
			container.Add(this);
			// This runs after registration, so the private components container exists for both
			// constructors. The parameterless constructor below skips registration.
			InitializeComponent();		
		}
		/// <summary>
		/// Initializes a new instance of the ADXProjectAppEvents class.
		/// </summary>
		public ADXProjectAppEvents()
		{
			//Required by Windows.Forms Class Composition Designer support
			InitializeComponent();
		}
		// component designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Returns the Project Events Sink class name used by the Add-in Module.
		/// </summary>
		/// <value>Returns 'Microsoft Project Events'.</value>
		[Browsable(false)]
		public override string ClassName
		{
			// This fixed name is what the add-in module sees for this sink, so changing it changes
			// what the module sees.
			get { return "Microsoft Project Events"; }
		}

		#region Firing events
		// Each Do method raises one event. It returns at once when nobody has subscribed or the
		// component is disabled, so no event args are built and any ref argument reaches the
		// caller unchanged. An exception from a subscriber is caught and reported through the
		// add-in module instead of reaching the caller. Because a multicast delegate stops at the
		// first handler that throws, any handlers after it in the invocation list are not called
		// for that event.
		internal void DoNewProject(object project) { 
			if (NewProject != null)	{
                // The Enabled check sits inside the null check. Disabling the component therefore
                // acts the same as having no subscribers: the event is silently dropped.
                if (!Enabled) return;
				try {
					NewProject(this, project);
				} catch(System.Exception e) {
					// Handler exceptions are wrapped before being reported. The host's call into
					// this method then completes normally, and no exception crosses back into the
					// caller.
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeTaskDelete(object task, ref bool cancel) {
			if (ProjectBeforeTaskDelete != null) {
                if (!Enabled) return;
                try {
					// The incoming cancel value seeds the args, so handlers can see whether the
					// action was already cancelled. A handler that leaves Cancel alone keeps that
					// value. For example, if the host passes true and no handler writes to Cancel,
					// true is returned.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(task, cancel);
					ProjectBeforeTaskDelete(this, args);
					// Cancel is copied back only after every handler has returned normally. If any
					// handler throws, this line is skipped and the caller gets its original value,
					// even when an earlier handler set Cancel before the exception. All handlers
					// share the one args object, so the last handler to write Cancel decides the
					// result.
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeResourceDelete(object resource, ref bool cancel) {
			if (ProjectBeforeResourceDelete != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(resource, cancel);
					ProjectBeforeResourceDelete(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeAssignmentDelete(object assignment, ref bool cancel) {
			if (ProjectBeforeAssignmentDelete != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(assignment, cancel);
					ProjectBeforeAssignmentDelete(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeTaskChange(object task, ADXField pjField, object newVal, ref bool cancel) {
			if (ProjectBeforeTaskChange != null) {
                if (!Enabled) return;
                try {
					// Field and new value go to handlers through the same shared args. Only Cancel
					// is read back; this method returns no changed new value to the caller.
					ADXProjectBeforeChangeEventArgs args = new ADXProjectBeforeChangeEventArgs(task, pjField, newVal, cancel);
					ProjectBeforeTaskChange(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeResourceChange(object resource, ADXField pjField, object newVal, ref bool cancel) {
			if (ProjectBeforeResourceChange != null) {
                if (!Enabled) return;
                try {
					ADXProjectBeforeChangeEventArgs args = new ADXProjectBeforeChangeEventArgs(resource, pjField, newVal, cancel);
					ProjectBeforeResourceChange(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeAssignmentChange(object assignment, ADXAssignmentField pjAssignmentField, object newVal, ref bool cancel) {
			if (ProjectBeforeAssignmentChange != null) {
                if (!Enabled) return;
                try {
					// This takes the assignment-specific field type rather than ADXField, matching
					// the separate assignment event args. Only Cancel flows back to the caller.
					ADXProjectBeforeAssignmentChangeEventArgs args = new ADXProjectBeforeAssignmentChangeEventArgs(assignment, pjAssignmentField, newVal, cancel);
					ProjectBeforeAssignmentChange(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// The project, not a task, is the target object in the args, because no task exists yet
		// when this is raised. Only Cancel flows back.
		internal void DoProjectBeforeTaskNew(object project, ref bool cancel) {
			if (ProjectBeforeTaskNew != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(project, cancel);
					ProjectBeforeTaskNew(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeResourceNew(object project, ref bool cancel) {
			if (ProjectBeforeResourceNew != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(project, cancel);
					ProjectBeforeResourceNew(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeAssignmentNew(object project, ref bool cancel) {
			if (ProjectBeforeAssignmentNew != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(project, cancel);
					ProjectBeforeAssignmentNew(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This is the cancellable close. The info-object variant, ProjectBeforeClose2, is raised
		// separately and cannot return a cancel value through this class.
		internal void DoProjectBeforeClose(object project, ref bool cancel) {
			if (ProjectBeforeClose != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(project, cancel);
					ProjectBeforeClose(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforePrint(object project, ref bool cancel) {
			if (ProjectBeforePrint != null) {
                if (!Enabled) return;
                try {
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(project, cancel);
					ProjectBeforePrint(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforeSave(object project, bool saveAsUi, ref bool cancel) {
			if (ProjectBeforeSave != null) {
                if (!Enabled) return;
                try {
					// saveAsUi goes to handlers as a read-only fact about the save. Only Cancel is
					// returned through the ref parameter.
					ADXHostBeforeSaveEventArgs args = new ADXHostBeforeSaveEventArgs(project, saveAsUi, cancel);
					ProjectBeforeSave(this, args);
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This is raised after calculation, and it has nothing to return or cancel.
		internal void DoProjectCalculate(object project) { 
			if (ProjectCalculate != null)	{
                if (!Enabled) return;
				try {
					ProjectCalculate(this, project);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// goalArea is forwarded as a plain integer, and this method does not validate it.
		internal void DoWindowGoalAreaChange(object window, int goalArea) { 
			if (WindowGoalAreaChange != null)	{
                if (!Enabled) return;
				try {
					WindowGoalAreaChange(this, window, goalArea);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// The selection and its type are forwarded as untyped objects. Handlers must check them
		// before casting.
		internal void DoWindowSelectionChange(object window, object selection, object selType) { 
			if (WindowSelectionChange != null)	{
                if (!Enabled) return;
				try {
					WindowSelectionChange(this, window, selection, selType);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// Info is passed through untouched. Anything handlers do to influence the view change has
		// to happen on that object, because nothing is returned here.
		internal void DoWindowBeforeViewChange(object window, object prevView, object newView, bool projectHasViewWindow, object Info) { 
			if (WindowBeforeViewChange != null)	{
                if (!Enabled) return;
				try {
					WindowBeforeViewChange(this, window, prevView, newView, projectHasViewWindow, Info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// success is passed on as received, so handlers can tell a failed view change from a
		// completed one.
		internal void DoWindowViewChange(object window, object prevView, object newView, bool success) { 
			if (WindowViewChange != null)	{
                if (!Enabled) return;
                try {
					WindowViewChange(this, window, prevView, newView, success);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// Only the activated window is passed, with no reference to the window that lost focus.
		internal void DoWindowActivate(object activatedWindow) { 
			if (WindowActivate != null)	{
                if (!Enabled) return;
                try {
					WindowActivate(this, activatedWindow);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoWindowDeactivate(object deactivatedWindow) { 
			if (WindowDeactivate != null)	{
                if (!Enabled) return;
                try {
					WindowDeactivate(this, deactivatedWindow);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// close is forwarded as given and is not checked against the pane's actual state.
		internal void DoWindowSidepaneDisplayChange(object window, bool close) { 
			if (WindowSidepaneDisplayChange != null)	{
                if (!Enabled) return;
                try {
					WindowSidepaneDisplayChange(this, window, close);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// isGoalArea tells handlers how to read id. Both are forwarded without interpretation.
		internal void DoWindowSidepaneTaskChange(object window, int id, bool isGoalArea) { 
			if (WindowSidepaneTaskChange != null)	{
                if (!Enabled) return;
                try {
					WindowSidepaneTaskChange(this, window, id, isGoalArea);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This takes no window argument and passes only the display state.
		internal void DoWorkpaneDisplayChange(bool displayState) { 
			if (WorkpaneDisplayChange != null)	{
                if (!Enabled) return;
                try {
					WorkpaneDisplayChange(this, displayState);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoLoadWebPage(object window, ref string targetPage) {
			if (LoadWebPage != null) {
                if (!Enabled) return;
                try {
					// The current target page seeds the args. Whatever TargetPage holds after the
					// last handler returns is written back, so a handler may redirect the page.
					// When no handler changes it, the original string comes back as it was.
					ADXProjectLoadWebPageEventArgs args = new ADXProjectLoadWebPageEventArgs(window, targetPage);
					LoadWebPage(this, args);
					// This is skipped if a handler throws, which leaves targetPage exactly as the
					// caller passed it.
					targetPage = args.TargetPage;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This event carries no data. Handlers get the shared empty EventArgs instance, so none is
		// allocated for each save.
		internal void DoProjectAfterSave() { 
			if (ProjectAfterSave != null)	{
                if (!Enabled) return;
                try {
					ProjectAfterSave(this, System.EventArgs.Empty);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// The id is passed as given, with no range check. Handlers receive whatever integer the
		// caller supplies.
		internal void DoProjectTaskNew(object project, int id) { 
			if (ProjectTaskNew != null)	{
                if (!Enabled) return;
                try {
					ProjectTaskNew(this, project, id);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectResourceNew(object project, int id) { 
			if (ProjectResourceNew != null)	{
                if (!Enabled) return;
                try {
					ProjectResourceNew(this, project, id);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectAssignmentNew(object project, int id) { 
			if (ProjectAssignmentNew != null)	{
                if (!Enabled) return;
                try {
					ProjectAssignmentNew(this, project, id);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		// The baseline events with an info object have no ref parameter. Handlers get the values
		// directly and nothing is copied back here. Any response has to go through the info object
		// itself.
		internal void DoProjectBeforeSaveBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object info) { 
			if (ProjectBeforeSaveBaseline != null)	{
                if (!Enabled) return;
                try {
					// The arguments are passed in the same order as the parameters. Reordering
					// either side would silently swap values of the same type, for example
					// allTasks and the two rollup flags.
					ProjectBeforeSaveBaseline(this, project, interim, bl, interimCopy, interimInto, allTasks, rollupToSummaryTasks, rollupFromSubtasks, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This is like DoProjectBeforeSaveBaseline but has a single interim target and no rollup
		// flags. Info is passed through unchanged for handlers to act on.
		internal void DoProjectBeforeClearBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineTo interimFrom, bool allTasks, object info) { 
			if (ProjectBeforeClearBaseline != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeClearBaseline(this, project, interim, bl, interimFrom, allTasks, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This is the info-object variant of before-close. Unlike DoProjectBeforeClose, it has no
		// ref cancel, so this method returns no result.
		internal void DoProjectBeforeClose2(object project, object info) { 
			if (ProjectBeforeClose2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeClose2(this, project, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoProjectBeforePrint2(object project, object info) { 
			if (ProjectBeforePrint2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforePrint2(this, project, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		// The info-object variant of before-save. saveAsUi and info go straight to handlers, and
		// no cancel value is copied back here.
		internal void DoProjectBeforeSave2(object project, bool saveAsUi, object info) { 
			if (ProjectBeforeSave2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeSave2(this, project, saveAsUi, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectBeforeTaskDelete2(object task, object info) { 
			if (ProjectBeforeTaskDelete2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeTaskDelete2(this, task, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectBeforeResourceDelete2(object resource, object info) { 
			if (ProjectBeforeResourceDelete2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeResourceDelete2(this, resource, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		// The parameter is the assignment object, passed unchanged with info to handlers.
		internal void DoProjectBeforeAssignmentDelete2(object assigment, object info) { 
			if (ProjectBeforeAssignmentDelete2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeAssignmentDelete2(this, assigment, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		// The field and new value are passed as they are. Any veto goes through info, not a return
		// value from this method.
		internal void DoProjectBeforeTaskChange2(object task, ADXField field, object newVal, object info) { 
			if (ProjectBeforeTaskChange2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeTaskChange2(this, task, field, newVal, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				} 
			} 
		}
		// The first argument is passed as it is, whether it holds one resource or several.
		internal void DoProjectBeforeResourceChange2(object resources, ADXField field, object newVal, object info) { 
			if (ProjectBeforeResourceChange2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeResourceChange2(this, resources, field, newVal, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This uses the assignment field type, like DoProjectBeforeAssignmentChange, but it has no
		// ref cancel. The outcome is left to the info object.
		internal void DoProjectBeforeAssignmentChange2(object assigment, ADXAssignmentField field, object newVal, object info) { 
			if (ProjectBeforeAssignmentChange2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeAssignmentChange2(this, assigment, field, newVal, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectBeforeTaskNew2(object project, object info) { 
			if (ProjectBeforeTaskNew2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeTaskNew2(this, project, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectBeforeResourceNew2(object project, object info) { 
			if (ProjectBeforeResourceNew2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeResourceNew2(this, project, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoProjectBeforeAssignmentNew2(object project, object info) { 
			if (ProjectBeforeAssignmentNew2 != null)	{
                if (!Enabled) return;
                try {
					ProjectBeforeAssignmentNew2(this, project, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		// Only the info object reaches handlers. This method neither reports nor returns whether
		// the exit should be stopped.
		internal void DoApplicationBeforeClose(object info) { 
			if (ApplicationBeforeClose != null)	{
                if (!Enabled) return;
                try {
					ApplicationBeforeClose(this, info);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			}
		}
		internal void DoAfterCubeBuilt(ref string cubeFileName) {
			if (AfterCubeBuilt != null) {
                if (!Enabled) return;
                try {
					// The cube file name goes to handlers through args, and whatever name they
					// leave there is returned to the caller.
					ADXProjectAfterCubeBuiltEventArgs args = new ADXProjectAfterCubeBuiltEventArgs(cubeFileName);
					AfterCubeBuilt(this, args);
					// This is skipped on a handler exception, so cubeFileName keeps its incoming
					// value in that case.
					cubeFileName = args.CubeFileName;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// online is forwarded as the connection state. No previous state is tracked here, so
		// repeated identical values are raised again each time.
		internal void DoConnectionStatusChanged(bool online) { 
			if (ConnectionStatusChanged != null)	{
                if (!Enabled) return;
                try {
					ConnectionStatusChanged(this, online);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoIsFunctionalitySupported(string functionality, object info) { 
			if (IsFunctionalitySupported != null)	{
                if (!Enabled) return;
                try {
					// The handler receives info before functionality, which is the reverse of this
					// method's parameter order. Swapping these arguments to match the parameter
					// list would change what subscribers see.
					IsFunctionalitySupported(this, info, functionality);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// The job values are forwarded as strings and integers, with no parsing or validation.
		// Empty or malformed identifiers reach handlers unchanged.
		internal void DoJobCompleted(string name, string projGuid, string jobGuid, int jobType, int lResult) { 
			if (JobCompleted != null)	{
                if (!Enabled) return;
                try {
					JobCompleted(this, name, projGuid, jobGuid, jobType, lResult);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This has the same argument order as DoJobCompleted. Nothing is returned, so a handler
		// cannot stop the job through this method.
		internal void DoJobStart(string name, string projGuid, string jobGuid, int jobType, int lResult) { 
			if (JobStart != null)	{
                if (!Enabled) return;
                try {
					JobStart(this, name, projGuid, jobGuid, jobType, lResult);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		internal void DoLoadWebPane(object window, ref string targetPage) {
			if (LoadWebPane != null) {
                if (!Enabled) return;
                try {
					// This mirrors DoLoadWebPage. The target page can be replaced by a handler,
					// and it is written back only when every handler returns without an exception.
					ADXProjectLoadWebPaneEventArgs args = new ADXProjectLoadWebPaneEventArgs(window, targetPage);
					LoadWebPane(this, args);
					// When the component is disabled, has no subscribers, or a handler fails, the
					// caller's targetPage is left unchanged.
					targetPage = args.TargetPage;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// undo separates undo from redo. The label and identifier are passed on unparsed.
		internal void DoOnUndoOrRedo(string label, string GUID, bool undo) { 
			if (OnUndoOrRedo != null)	{
                if (!Enabled) return;
                try {
					OnUndoOrRedo(this, label, GUID, undo);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This event carries only the sender, and handlers get no pane or window argument.
		internal void DoPaneActivate() { 
			if (PaneActivate != null)	{
                if (!Enabled) return;
                try {
					PaneActivate(this);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// The publish request can be vetoed. The cancel value is seeded from the caller and copied
		// back only when every handler returns normally.
		internal void DoProjectBeforePublish(object pj, ref bool cancel) {
			if (ProjectBeforePublish != null) {
                if (!Enabled) return;
                try {
					ADXProjectBeforePublishEventArgs args = new ADXProjectBeforePublishEventArgs(pj, cancel);
					ProjectBeforePublish(this, args);
					// The last handler to write Cancel wins, and the value is kept only when no
					// handler threw.
					cancel = args.Cancel;
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// The project name and identifier string are forwarded as received.
		internal void DoSaveCompletedToServer(string name, string projGuid) { 
			if (SaveCompletedToServer != null)	{
                if (!Enabled) return;
                try {
					SaveCompletedToServer(this, name, projGuid);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This is raised before the save is queued. It has no cancel parameter, so handlers cannot
		// stop the save through this method.
		internal void DoSaveStartingToServer(string name, string projGuid) { 
			if (SaveStartingToServer != null)	{
                if (!Enabled) return;
                try {
					SaveStartingToServer(this, name, projGuid);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		// This has the same shape as DoWindowViewChange but raises the event for the secondary
		// view pane. success is passed through unchanged.
		internal void DoSecondaryViewChange(object window, object prevView, object newView, bool success) { 
			if (SecondaryViewChange != null)	{
                if (!Enabled) return;
                try {
					SecondaryViewChange(this, window, prevView, newView, success);
				} catch(System.Exception e) {
					AddinModule.DoError(this, ADXExternalException.Wrap(e));
				}
			} 
		}
		#endregion
	}
}
