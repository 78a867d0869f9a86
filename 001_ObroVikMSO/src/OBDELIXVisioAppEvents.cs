namespace ObroVik.MSO {
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using ObroVik.MSO;
using ObroVik.Projects.Common;

/// <summary>
/// Represents the ADX Visio Events component for handling Microsoft Office Visio application (Visio) events. 
/// That is, you can programmatically manipulate the Visio application in response to its events.
/// You should add an ADX Visio Events component to your project to respond to Microsoft Office Visio events.
/// Instead of dealing with the IDTExtensibility2 OnConnection, OnStartupComplete, OnDisconnection, OnAddInsUpdate and OnBeginShutdown events,
/// you can respond to the higher-level application component AppObjActivated and AppObjDeactivated events
/// and the BeforeQuit event thus providing an easy way to work with a valid Microsoft Office Visio application object.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
[System.Runtime.InteropServices.ComVisible(false)]
[System.ComponentModel.DesignTimeVisible(true)]
[ObroVik.Projects.Common.ADXToolBoxItem(typeof(ObroVik.MSO.ADXVisioAppEvents), new string[] {"Visio.bmp", "Visio-11.bmp"})]
public class ADXVisioAppEvents : ObroVik.MSO.ADXBaseAppEvents
{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// Occurs after a Microsoft Office Visio instance becomes active.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes active.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler AppActivated;
		/// <summary>
		/// Occurs after a Microsoft Office Visio instance becomes inactive.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes inactive.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler AppDeactivated;
		/// <summary>
		/// Occurs after a Microsoft Office Visio instance becomes active.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes active.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler AppObjActivated;
		/// <summary>
		/// Occurs after a Microsoft Office Visio instance becomes inactive.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes inactive.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler AppObjDeactivated;
		/// <summary>
		/// Occurs before a Microsoft Office Visio instance terminates.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a Microsoft Office Visio instance terminates.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeQuit;
		/// <summary>
		/// Occurs before a Microsoft Office Visio instance enters a modal state.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a Microsoft Office Visio instance enters a modal state.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeModal;
		/// <summary>
		/// Occurs after the Microsoft Office Visio instance leaves a modal state.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the Microsoft Office Visio instance leaves a modal state.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler AfterModal;
		/// <summary>
		/// Occurs after a window is opened.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a window is opened.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowOpened;
		/// <summary>
		/// Occurs after a set of shapes selected in a window changes.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a set of shapes selected in a window changes.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler SelectionChanged;
		/// <summary>
		/// Occurs before a window is closed.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a window is closed.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeWindowClosed;
		/// <summary>
		/// Occurs after the active window changes in a Microsoft Office Visio instance.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the active window changes in a Microsoft Office Visio instance.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowActivated;
		/// <summary>
		/// Occurs before the shapes in the selection of a window are deleted.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the shapes in the selection of a window are deleted.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeWindowSelDelete;
		/// <summary>
		/// Occurs before a window is about to show a different page.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a window is about to show a different page.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeWindowPageTurn;
		/// <summary>
		/// Occurs after a window shows a different page.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a window shows a different page.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowTurnedToPage;
		/// <summary>
		/// Occurs after a document is opened.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a document is opened.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentOpened;
		/// <summary>
		/// Occurs after a document is created.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a document is created.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentCreated;
		/// <summary>
		/// Occurs after a document is saved.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a document is saved.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentSaved;
		/// <summary>
		/// Occurs after a document is saved by using the Save As command.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a document is saved by using the Save As command.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentSavedAs;
		/// <summary>
		/// Occurs after certain properties of a document are changed.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after certain properties of a document are changed.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentChanged;
		/// <summary>
		/// Occurs before a document is closed.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a document is closed.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeDocumentClose;
		/// <summary>
		/// Occurs after a new style is added to a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a new style is added to a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler StyleAdded;
		/// <summary>
		/// Occurs after the name of a style is changed or a change to the style propagates to objects to which the style is applied.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the name of a style is changed or a change to the style propagates to objects to which the style is applied.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler StyleChanged;
		/// <summary>
		/// Occurs before a style is deleted.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a style is deleted.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeStyleDelete;
		/// <summary>
		/// Occurs after a new master is added to a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a new master is added to a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler MasterAdded;
		/// <summary>
		/// Occurs after properties of a master are changed and propagated to its instances.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after properties of a master are changed and propagated to its instances.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler MasterChanged;
		/// <summary>
		/// Occurs before a master is deleted from a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a master is deleted from a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeMasterDelete;
		/// <summary>
		/// Occurs after a new page is added to a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a new page is added to a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler PageAdded;
		/// <summary>
		/// Occurs after the name of a page, the background page associated with a page, or the page type (foreground or background) changes.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the name of a page, the background page associated with a page, or the page type (foreground or background) changes.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler PageChanged;
		/// <summary>
		/// Occurs before a page is deleted.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a page is deleted.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforePageDelete;
		/// <summary>
		/// Occurs after one or more shapes are added to a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after one or more shapes are added to a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ShapeAdded;
		/// <summary>
		/// Occurs before selected objects are deleted.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before selected objects are deleted.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeSelectionDelete;
		/// <summary>
		/// Occurs after a property of a shape that is not stored in a cell is changed in a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a property of a shape that is not stored in a cell is changed in a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ShapeChanged;
		/// <summary>
		/// Occurs after one or more shapes are added to a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after one or more shapes are added to a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler SelectionAdded;
		/// <summary>
		/// Occurs before a shape is deleted.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a shape is deleted.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeShapeDelete;
		/// <summary>
		/// Occurs after the text of a shape is changed in a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the text of a shape is changed in a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler TextChanged;
		/// <summary>
		/// Occurs after the value changes in a cell in a document.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the value changes in a cell in a document.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler CellChanged;
		/// <summary>
		/// Caused by calling the QueueMarkerEvent method.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Caused by calling the QueueMarkerEvent method.")]
		public event ObroVik.MSO.ADXVisioMarker_EventHandler MarkerEvent;
		/// <summary>
		/// Occurs after the Microsoft Office Visio instance flushes its event queue.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the Microsoft Office Visio instance flushes its event queue.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler NoEventsPending;
		/// <summary>
		/// Occurs after the application empties its message queue.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the application empties its message queue.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler VisioIsIdle;
		/// <summary>
		/// Occurs before the Microsoft Office Visio instance is forced to flush its event queue.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the Microsoft Office Visio instance is forced to flush its event queue.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler MustFlushScopeBeginning;
		/// <summary>
		/// Occurs after the Microsoft Office Visio instance forces a flush of its event queue.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the Microsoft Office Visio instance forces a flush of its event queue.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler MustFlushScopeEnded;
		/// <summary>
		/// Occurs after a document enters run mode.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a document enters run mode.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler RunModeEntered;
		/// <summary>
		/// Occurs before a document enters design mode.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a document enters design mode.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DesignModeEntered;
		/// <summary>
		/// Occurs before a document is saved.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a document is saved.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeDocumentSave;
		/// <summary>
		/// Occurs just before a document is saved using the Save As command.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs just before a document is saved using the Save As command.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeDocumentSaveAs;
		/// <summary>
		/// Occurs after a formula changes in a cell in the object that receives the event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a formula changes in a cell in the object that receives the event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler FormulaChanged;
		/// <summary>
		/// Occurs after connections have been established between shapes.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after connections have been established between shapes.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ConnectionsAdded;
		/// <summary>
		/// Occurs after connections between shapes have been removed.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after connections between shapes have been removed.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ConnectionsDeleted;
		/// <summary>
		/// Queued when an internal command begins, or when an Automation client opens a scope by using the BeginUndoScope method.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Queued when an internal command begins, or when an Automation client opens a scope by using the BeginUndoScope method.")]
		public event ObroVik.MSO.ADXVisioEnterScope_EventHandler EnterScope;
		/// <summary>
		/// Queued when an internal command ends, or when an Automation client exits a scope using the EndUndoScope method.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Queued when an internal command ends, or when an Automation client exits a scope using the EndUndoScope method.")]
		public event ObroVik.MSO.ADXVisioExitScope_EventHandler ExitScope;
		/// <summary>
		/// Occurs before the application terminates in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application terminates in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelQuit;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelQuit event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelQuit event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler QuitCanceled;
		/// <summary>
		/// Occurs when the size or position of a window changes.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when the size or position of a window changes.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowChanged;
		/// <summary>
		/// Occurs when the zoom level or scroll position of a drawing window changes.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when the zoom level or scroll position of a drawing window changes.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ViewChanged;
		/// <summary>
		/// Occurs before the application closes a window in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application closes a window in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelWindowClose;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelWindowClose event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelWindowClose event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowCloseCanceled;
		/// <summary>
		/// Occurs before the application closes a document in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application closes a document in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelDocumentClose;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelDocumentClose event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelDocumentClose event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentCloseCanceled;
		/// <summary>
		/// Occurs before the application deletes a style in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application deletes a style in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelStyleDelete;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelStyleDelete event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelStyleDelete event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler StyleDeleteCanceled;
		/// <summary>
		/// Occurs before the application deletes a master in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application deletes a master in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelMasterDelete;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelMasterDelete event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelMasterDelete event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler MasterDeleteCanceled;
		/// <summary>
		/// Occurs before the application deletes a page in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application deletes a page in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelPageDelete;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelPageDelete event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelPageDelete event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler PageDeleteCanceled;
		/// <summary>
		/// Occurs after shapes are grouped or a group is ungrouped.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after shapes are grouped or a group is ungrouped.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ShapeParentChanged;
		/// <summary>
		/// Occurs before a shape is opened for text editing in the user interface.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a shape is opened for text editing in the user interface.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeShapeTextEdit;
		/// <summary>
		/// Occurs after a shape is no longer open for interactive text editing.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a shape is no longer open for interactive text editing.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ShapeExitedTextEdit;
		/// <summary>
		/// Occurs before the application deletes a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application deletes a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelSelectionDelete;
		/// <summary>
		/// Occurs before the application deletes a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application deletes a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler SelectionDeleteCanceled;
		/// <summary>
		/// Occurs before the application ungroups a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application ungroups a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelUngroup;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelUngroup event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelUngroup event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler UngroupCanceled;
		/// <summary>
		/// Occurs before the application converts a selection of shapes to a group in response to a user action in the interface. If any event handler returns True, the operation is canceled.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application converts a selection of shapes to a group in response to a user action in the interface. If any event handler returns True, the operation is canceled.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelConvertToGroup;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelConvertToGroup event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelConvertToGroup event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler ConvertToGroupCanceled;
		/// <summary>
		/// Occurs before the operating system enters a suspended state. If any event handler returns True, the Microsoft Office Visio instance will deny the operating system's request.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the operating system enters a suspended state. If any event handler returns True, the Microsoft Office Visio instance will deny the operating system's request.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler QueryCancelSuspend;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelSuspend event.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelSuspend event.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler SuspendCanceled;
		/// <summary>
		/// Occurs before the operating system enters a suspended state.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the operating system enters a suspended state.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler BeforeSuspend;
		/// <summary>
		/// Occurs when the operating system resumes normal operation after having been suspended.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when the operating system resumes normal operation after having been suspended.")]
		public event ObroVik.MSO.ADXHostActiveObject_EventHandler AfterResume;
		/// <summary>
		/// Occurs when Microsoft Office Visio receives a keystroke message from Microsoft Windows that is targeted at an add-on window or child of an add-on window.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when Microsoft Office Visio receives a keystroke message from Microsoft Windows that is targeted at an add-on window or child of an add-on window.")]
		public event ObroVik.MSO.ADXHostBeforeAction_EventHandler OnKeystrokeMessageForAddon;
		/// <summary>
		/// Occurs when hidden information is removed from the document. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when hidden information is removed from the document. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioAfterRemoveHiddenInformation_EventHandler AfterRemoveHiddenInformation;
		/// <summary>
		/// Occurs after firing of events is resumed. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after firing of events is resumed. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioAfterResumeEvents_EventHandler AfterResumeEvents;
		/// <summary>
		/// Occurs before a DataRecordset object is deleted from the DataRecordsets collection. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before a DataRecordset object is deleted from the DataRecordsets collection. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioBeforeDataRecordsetDelete_EventHandler BeforeDataRecordsetDelete;
		/// <summary>
		/// Occurs before firing of events is suspended. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before firing of events is suspended. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioBeforeSuspendEvents_EventHandler BeforeSuspendEvents;
		/// <summary>
		/// Occurs when a new callout relationship is added to the application. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a new callout relationship is added to the application. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioCalloutRelationshipAdded_EventHandler CalloutRelationshipAdded;
		/// <summary>
		/// Occurs when a callout relationship is deleted from the application. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a callout relationship is deleted from the application. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioCalloutRelationshipDeleted_EventHandler CalloutRelationshipDeleted;
		/// <summary>
		/// Occurs when a new container relationship is added to the document. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a new container relationship is added to the document. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioContainerRelationshipAdded_EventHandler ContainerRelationshipAdded;
		/// <summary>
		/// Occurs when a container relationship is deleted from the document. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a container relationship is deleted from the document. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioContainerRelationshipDeleted_EventHandler ContainerRelationshipDeleted;
		/// <summary>
		/// Occurs when a DataRecordset object is added to a DataRecordsets collection. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a DataRecordset object is added to a DataRecordsets collection. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioDataRecordsetAdded_EventHandler DataRecordsetAdded;
		/// <summary>
		/// Occurs when a data recordset changes as a result of being refreshed. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a data recordset changes as a result of being refreshed. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioDataRecordsetChanged_EventHandler DataRecordsetChanged;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelGroup event. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelGroup event. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioGroupCanceled_EventHandler GroupCanceled;
		/// <summary>
		/// Occurs when a keyboard key is pressed. Added in Visio 2003.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a keyboard key is pressed. Added in Visio 2003.")]
		public event ObroVik.MSO.ADXVisioKeyDown_EventHandler KeyDown;
		/// <summary>
		/// Occurs when a keyboard key is pressed. Added in Visio 2003.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a keyboard key is pressed. Added in Visio 2003.")]
		public event ObroVik.MSO.ADXVisioKeyPress_EventHandler KeyPress;
		/// <summary>
		/// Occurs when a keyboard key is released. Added in Visio 2003.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a keyboard key is released. Added in Visio 2003.")]
		public event ObroVik.MSO.ADXVisioKeyUp_EventHandler KeyUp;
		/// <summary>
		/// Occurs when a mouse button is clicked. Added in Visio 2003.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a mouse button is clicked. Added in Visio 2003.")]
		public event ObroVik.MSO.ADXVisioMouseDown_EventHandler MouseDown;
		/// <summary>
		/// Occurs when the mouse is moved. Added in Visio 2003.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when the mouse is moved. Added in Visio 2003.")]
		public event ObroVik.MSO.ADXVisioMouseMove_EventHandler MouseMove;
		/// <summary>
		/// Occurs when a mouse button is clicked. Added in Visio 2003.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a mouse button is clicked. Added in Visio 2003.")]
		public event ObroVik.MSO.ADXVisioMouseUp_EventHandler MouseUp;
		/// <summary>
		/// Occurs before the application groups a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application groups a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioQueryCancelGroup_EventHandler QueryCancelGroup;
		/// <summary>
		/// Occurs before the application suspends events in response to client code. If any event handler returns True, the operation is canceled. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs before the application suspends events in response to client code. If any event handler returns True, the operation is canceled. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioQueryCancelSuspendEvents_EventHandler QueryCancelSuspendEvents;
		/// <summary>
		/// Occurs when a rule set is validated. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs when a rule set is validated. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioRuleSetValidated_EventHandler RuleSetValidated;
		/// <summary>
		/// Occurs after a data graphic is applied to or deleted from a shape. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a data graphic is applied to or deleted from a shape. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioShapeDataGraphicChanged_EventHandler ShapeDataGraphicChanged;
		/// <summary>
		/// Occurs after a shape is linked to a data row. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a shape is linked to a data row. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioShapeLinkAdded_EventHandler ShapeLinkAdded;
		/// <summary>
		/// Occurs after the link between a shape and a data row is deleted. Added in Visio 2010.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after the link between a shape and a data row is deleted. Added in Visio 2010.")]
		public event ObroVik.MSO.ADXVisioShapeLinkDeleted_EventHandler ShapeLinkDeleted;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelSuspendEvents event. Added in Visio 2007.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelSuspendEvents event. Added in Visio 2007.")]
		public event ObroVik.MSO.ADXVisioSuspendEventsCanceled_EventHandler SuspendEventsCanceled;
		/// <summary>
		/// Occurs immediately after a shape-replacement operation is requested. If any event handler returns True, the operation is canceled. Added in Visio 2013.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs immediately after a shape-replacement operation is requested. If any event handler returns True, the operation is canceled. Added in Visio 2013.")]
		public event ObroVik.MSO.ADXVisioQueryCancelReplaceShapes_EventHandler QueryCancelReplaceShapes;
		/// <summary>
		/// Occurs after an event handler has returned True (cancel) to a QueryCancelReplaceShapes event. Added in Visio 2013.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelReplaceShapes event. Added in Visio 2013.")]
		public event ObroVik.MSO.ADXVisioReplaceShapesCanceled_EventHandler ReplaceShapesCanceled;
		/// <summary>
		/// Occurs just before a shape-replacement operation. Added in Visio 2013.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs just before a shape-replacement operation. Added in Visio 2013.")]
		public event ObroVik.MSO.ADXVisioBeforeReplaceShapes_EventHandler BeforeReplaceShapes;
		/// <summary>
		/// Occurs after a shape-replacement operation. Added in Visio 2013.
		/// </summary>
		[System.ComponentModel.Category("Application")]
		[System.ComponentModel.Description("Occurs after a shape-replacement operation. Added in Visio 2013.")]
		public event ObroVik.MSO.ADXVisioAfterReplaceShapes_EventHandler AfterReplaceShapes;
		/// <summary>
		/// Initializes an object
		/// </summary>
		public ADXVisioAppEvents(System.ComponentModel.IContainer container)
		{
			// Registering with the container ties this component's disposal to the container's. A
			// null container throws here, before InitializeComponent runs.
			container.Add(this);
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Initializes an object
		/// </summary>
		public ADXVisioAppEvents()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Returns the name of the class
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string ClassName
		{
			// Hidden from the property browser because the value is constant and read-only.
			get
			{
				// A fixed display name that does not depend on the running application or its
				// state.
				return "Microsoft Visio Events";
			}
		}

		// The application object is forwarded as received. A null value reaches the handler
		// unchanged.
		internal void DoAppActivated(object app)
		{
			// With no subscribers the method does nothing, not even the Enabled lookup.
			if (this.AppActivated != null)
			{
				// The Enabled check sits inside the subscriber check, so a disabled component
				// raises nothing. In the methods below that take a ref flag, this also means the
				// caller's flag passes through untouched.
				if (!this.Enabled)
					return;
				try
				{
					this.AppActivated(this, app);
				}
				catch(Exception ex)
				{
					// Handler exceptions are wrapped and handed to the add-in's error handler
					// instead of being rethrown. The caller of this method therefore always
					// returns normally, but the remaining handlers in the invocation list are
					// skipped.
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Same guard, dispatch and error routing as DoAppActivated.
		internal void DoAppDeactivated(object app)
		{
			if (this.AppDeactivated != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AppDeactivated(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Object-level activation is raised separately from AppActivated. Both forward the same
		// kind of application argument.
		internal void DoAppObjActivated(object app)
		{
			if (this.AppObjActivated != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AppObjActivated(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Mirrors DoAppObjActivated. Handler errors are reported, not rethrown.
		internal void DoAppObjDeactivated(object app)
		{
			if (this.AppObjDeactivated != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AppObjDeactivated(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// There is no cancel flag, so BeforeQuit handlers cannot stop the quit. Use
		// QueryCancelQuit for that.
		internal void DoBeforeQuit(object app)
		{
			if (this.BeforeQuit != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeQuit(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only. A handler error does not block entering the modal state.
		internal void DoBeforeModal(object app)
		{
			if (this.BeforeModal != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeModal(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Raised with the application object only.
		internal void DoAfterModal(object app)
		{
			if (this.AfterModal != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AfterModal(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The window object is passed through unchanged.
		internal void DoWindowOpened(object window)
		{
			if (this.WindowOpened != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.WindowOpened(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument is the window whose selection changed, not the selection itself.
		internal void DoSelectionChanged(object window)
		{
			if (this.SelectionChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.SelectionChanged(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No ref flag, so handlers cannot keep the window open from here.
		internal void DoBeforeWindowClosed(object window)
		{
			if (this.BeforeWindowClosed != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeWindowClosed(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the newly active window as the only argument.
		internal void DoWindowActivated(object window)
		{
			if (this.WindowActivated != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.WindowActivated(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument is the window, not the selection being deleted.
		internal void DoBeforeWindowSelDelete(object window)
		{
			if (this.BeforeWindowSelDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeWindowSelDelete(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Handlers get the window only and cannot prevent the page turn.
		internal void DoBeforeWindowPageTurn(object window)
		{
			if (this.BeforeWindowPageTurn != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeWindowPageTurn(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Raised with the window after the page change.
		internal void DoWindowTurnedToPage(object window)
		{
			if (this.WindowTurnedToPage != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.WindowTurnedToPage(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The document object is forwarded unchanged. Null is not filtered.
		internal void DoDocumentOpened(object doc)
		{
			if (this.DocumentOpened != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DocumentOpened(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Same dispatch pattern as DoDocumentOpened.
		internal void DoDocumentCreated(object doc)
		{
			if (this.DocumentCreated != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DocumentCreated(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification after save. Errors are reported and then swallowed.
		internal void DoDocumentSaved(object doc)
		{
			if (this.DocumentSaved != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DocumentSaved(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Separate from DoDocumentSaved, so a handler that wants both must attach to both events.
		internal void DoDocumentSavedAs(object doc)
		{
			if (this.DocumentSavedAs != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DocumentSavedAs(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives only the document, not which property changed.
		internal void DoDocumentChanged(object doc)
		{
			if (this.DocumentChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DocumentChanged(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Cannot cancel. QueryCancelDocumentClose is the cancelable form.
		internal void DoBeforeDocumentClose(object doc)
		{
			if (this.BeforeDocumentClose != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeDocumentClose(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The style object is forwarded as received.
		internal void DoStyleAdded(object style)
		{
			if (this.StyleAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.StyleAdded(this, style);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the style only.
		internal void DoStyleChanged(object style)
		{
			if (this.StyleChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.StyleChanged(this, style);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No cancel flag, so the deletion goes ahead whatever handlers do.
		internal void DoBeforeStyleDelete(object style)
		{
			if (this.BeforeStyleDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeStyleDelete(this, style);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The master object is passed through unchanged.
		internal void DoMasterAdded(object master)
		{
			if (this.MasterAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.MasterAdded(this, master);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the master after the change.
		internal void DoMasterChanged(object master)
		{
			if (this.MasterChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.MasterChanged(this, master);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only. QueryCancelMasterDelete is the cancelable form.
		internal void DoBeforeMasterDelete(object master)
		{
			if (this.BeforeMasterDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeMasterDelete(this, master);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The page object is forwarded as received.
		internal void DoPageAdded(object page)
		{
			if (this.PageAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.PageAdded(this, page);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Handlers receive the page, not the kind of change.
		internal void DoPageChanged(object page)
		{
			if (this.PageChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.PageChanged(this, page);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Cannot cancel the delete. Use QueryCancelPageDelete for that.
		internal void DoBeforePageDelete(object page)
		{
			if (this.BeforePageDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforePageDelete(this, page);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// One call per shape argument. The object is forwarded unchanged.
		internal void DoShapeAdded(object shape)
		{
			if (this.ShapeAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeAdded(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument is the selection about to be deleted.
		internal void DoBeforeSelectionDelete(object selection)
		{
			if (this.BeforeSelectionDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeSelectionDelete(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the shape whose non-cell property changed.
		internal void DoShapeChanged(object shape)
		{
			if (this.ShapeChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeChanged(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument is the selection, forwarded as a plain object.
		internal void DoSelectionAdded(object selection)
		{
			if (this.SelectionAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.SelectionAdded(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No cancel flag, so handlers only observe the deletion.
		internal void DoBeforeShapeDelete(object shape)
		{
			if (this.BeforeShapeDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeShapeDelete(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument is the shape, not the new text.
		internal void DoTextChanged(object shape)
		{
			if (this.TextChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.TextChanged(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the cell object, and handlers read the new value from it themselves.
		internal void DoCellChanged(object cell)
		{
			if (this.CellChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.CellChanged(this, cell);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// sequenceNum and contextString are forwarded exactly as received, with no range check on
		// the number and no handling of a null or empty string.
		internal void DoMarkerEvent(object app, long sequenceNum, string contextString)
		{
			if (this.MarkerEvent != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.MarkerEvent(this, app, sequenceNum, contextString);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Raised with the application object only.
		internal void DoNoEventsPending(object app)
		{
			if (this.NoEventsPending != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.NoEventsPending(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Raised with the application object. Handlers run on every call, so heavy work here
		// repeats often.
		internal void DoVisioIsIdle(object app)
		{
			if (this.VisioIsIdle != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.VisioIsIdle(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only, forwarded with the application object.
		internal void DoMustFlushScopeBeginning(object app)
		{
			if (this.MustFlushScopeBeginning != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.MustFlushScopeBeginning(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Pairs with DoMustFlushScopeBeginning by event name only. No state is shared between them
		// here.
		internal void DoMustFlushScopeEnded(object app)
		{
			if (this.MustFlushScopeEnded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.MustFlushScopeEnded(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The document object is forwarded unchanged.
		internal void DoRunModeEntered(object doc)
		{
			if (this.RunModeEntered != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.RunModeEntered(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Same pass-through as DoRunModeEntered.
		internal void DoDesignModeEntered(object doc)
		{
			if (this.DesignModeEntered != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DesignModeEntered(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No cancel flag. Handlers cannot stop the save from here.
		internal void DoBeforeDocumentSave(object doc)
		{
			if (this.BeforeDocumentSave != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeDocumentSave(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Forwarded separately from DoBeforeDocumentSave.
		internal void DoBeforeDocumentSaveAs(object doc)
		{
			if (this.BeforeDocumentSaveAs != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeDocumentSaveAs(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the cell whose formula changed.
		internal void DoFormulaChanged(object cell)
		{
			if (this.FormulaChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.FormulaChanged(this, cell);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument is the connects object, forwarded as received.
		internal void DoConnectionsAdded(object connects)
		{
			if (this.ConnectionsAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ConnectionsAdded(this, connects);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Same pass-through as DoConnectionsAdded.
		internal void DoConnectionsDeleted(object connects)
		{
			if (this.ConnectionsDeleted != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ConnectionsDeleted(this, connects);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Both the scope ID and the description reach the handler unchanged. Nothing here pairs
		// this call with a later DoExitScope.
		internal void DoEnterScope(object app, long nScopeID, string bstrDescription)
		{
			if (this.EnterScope != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.EnterScope(this, app, nScopeID, bstrDescription);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// bErrOrCancelled is only forwarded. This method takes no action based on it.
		internal void DoExitScope(object app, long nScopeID, string bstrDescription, bool bErrOrCancelled)
		{
			if (this.ExitScope != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ExitScope(this, app, nScopeID, bstrDescription, bErrOrCancelled);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// With no QueryCancelQuit subscribers or a disabled component, the method returns at once
		// and lpboolRet keeps the caller's value.
		internal void DoQueryCancelQuit(object app, ref bool lpboolRet)
		{
			if (this.QueryCancelQuit != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The caller's current lpboolRet goes into the args, and all handlers in the
					// invocation list share this one instance. The value read back is whatever the
					// last handler left in Cancel, so a later handler can undo an earlier one's
					// cancel.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(app, lpboolRet);
					// A multicast invocation stops at the first handler that throws, so any
					// handlers after it in the list do not see this quit request at all.
					QueryCancelQuit(this, args);
					// Cancel is copied back only after every handler has returned. If one throws,
					// control jumps to the catch and lpboolRet keeps the value the caller passed
					// in, so a failing handler never sets the quit-cancel flag by itself.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					// Reached for handler errors and for any error thrown while building the args.
					// In both cases lpboolRet is not assigned.
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Only a notification. There is no flag to read back, so handlers here cannot reverse the
		// earlier cancel.
		internal void DoQuitCanceled(object app)
		{
			if (this.QuitCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.QuitCanceled(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The window is forwarded. Size or position details must be read from it.
		internal void DoWindowChanged(object window)
		{
			if (this.WindowChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.WindowChanged(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the window after a zoom or scroll change.
		internal void DoViewChanged(object window)
		{
			if (this.ViewChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ViewChanged(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelWindowClose(object window, ref bool lpboolRet)
		{
			if (this.QueryCancelWindowClose != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The window object and the caller's flag go into the shared args, so handlers
					// can see whether an earlier decision already requested a cancel.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(window, lpboolRet);
					QueryCancelWindowClose(this, args);
					// Copied back only after all handlers return. A throwing handler leaves the
					// window-close flag as the caller passed it.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only. Nothing a handler does here changes the outcome of the close.
		internal void DoWindowCloseCanceled(object window)
		{
			if (this.WindowCloseCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.WindowCloseCanceled(this, window);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelDocumentClose(object doc, ref bool lpboolRet)
		{
			if (this.QueryCancelDocumentClose != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// Same round trip as QueryCancelQuit, with the document as the subject object.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(doc, lpboolRet);
					QueryCancelDocumentClose(this, args);
					// An exception in any handler skips this, so a broken handler cannot veto the
					// document close.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Has no ref parameter, so the handler result is ignored.
		internal void DoDocumentCloseCanceled(object doc)
		{
			if (this.DocumentCloseCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DocumentCloseCanceled(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelStyleDelete(object style, ref bool lpboolRet)
		{
			if (this.QueryCancelStyleDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The style object and the caller's flag are shared by all
					// QueryCancelStyleDelete handlers in order.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(style, lpboolRet);
					QueryCancelStyleDelete(this, args);
					// The last handler's Cancel wins. On error the incoming flag is kept.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only. The args carry just the style object.
		internal void DoStyleDeleteCanceled(object style)
		{
			if (this.StyleDeleteCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.StyleDeleteCanceled(this, style);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelMasterDelete(object master, ref bool lpboolRet)
		{
			if (this.QueryCancelMasterDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The master object is the subject here. The caller's flag is passed in and
					// read back through Cancel.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(master, lpboolRet);
					QueryCancelMasterDelete(this, args);
					// Not reached when a handler throws, so the incoming flag survives.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No cancel round trip. The master object is passed straight through.
		internal void DoMasterDeleteCanceled(object master)
		{
			if (this.MasterDeleteCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.MasterDeleteCanceled(this, master);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelPageDelete(object page, ref bool lpboolRet)
		{
			if (this.QueryCancelPageDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The page object and the current flag go into one shared args instance.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(page, lpboolRet);
					QueryCancelPageDelete(this, args);
					// A later handler can clear a cancel set by an earlier one, since only the
					// final Cancel is copied back.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Handlers cannot influence anything here. They only receive the page object.
		internal void DoPageDeleteCanceled(object page)
		{
			if (this.PageDeleteCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.PageDeleteCanceled(this, page);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The shape is forwarded. The new parent must be read from it.
		internal void DoShapeParentChanged(object shape)
		{
			if (this.ShapeParentChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeParentChanged(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No cancel flag. Handlers only observe the start of text editing.
		internal void DoBeforeShapeTextEdit(object shape)
		{
			if (this.BeforeShapeTextEdit != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeShapeTextEdit(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the shape after text editing ends.
		internal void DoShapeExitedTextEdit(object shape)
		{
			if (this.ShapeExitedTextEdit != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeExitedTextEdit(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelSelectionDelete(object selection, ref bool lpboolRet)
		{
			if (this.QueryCancelSelectionDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The selection object is the subject, and the caller's flag is handed to the
					// args.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(selection, lpboolRet);
					QueryCancelSelectionDelete(this, args);
					// Copied back only on a normal return from every handler.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The selection object is forwarded as received, with no cancel flag involved.
		internal void DoSelectionDeleteCanceled(object selection)
		{
			if (this.SelectionDeleteCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.SelectionDeleteCanceled(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelUngroup(object selection, ref bool lpboolRet)
		{
			if (this.QueryCancelUngroup != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// Shares the args type with the other before-action events, so a handler must
					// rely on which event it is attached to, not on the args, to know this is an
					// ungroup.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(selection, lpboolRet);
					QueryCancelUngroup(this, args);
					// Skipped on error, leaving the caller's flag as it was.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only, with no value returned to the caller.
		internal void DoUngroupCanceled(object selection)
		{
			if (this.UngroupCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.UngroupCanceled(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelConvertToGroup(object selection, ref bool lpboolRet)
		{
			if (this.QueryCancelConvertToGroup != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The selection about to become a group is the subject. The caller's flag goes
					// in with it.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(selection, lpboolRet);
					QueryCancelConvertToGroup(this, args);
					// The final Cancel replaces the caller's value only when no handler throws.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Handlers receive the selection but cannot return a result.
		internal void DoConvertToGroupCanceled(object selection)
		{
			if (this.ConvertToGroupCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ConvertToGroupCanceled(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelSuspend(object app, ref bool lpboolRet)
		{
			if (this.QueryCancelSuspend != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The application object and the caller's flag are shared by all suspend
					// handlers.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(app, lpboolRet);
					QueryCancelSuspend(this, args);
					// On error the incoming flag is kept, so a failing handler does not deny the
					// suspend request.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No flag is read back, unlike DoQueryCancelSuspend.
		internal void DoSuspendCanceled(object app)
		{
			if (this.SuspendCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.SuspendCanceled(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only, separate from the cancelable DoQueryCancelSuspend.
		internal void DoBeforeSuspend(object app)
		{
			if (this.BeforeSuspend != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeSuspend(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Raised with the application object after resume.
		internal void DoAfterResume(object app)
		{
			if (this.AfterResume != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AfterResume(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Uses the same before-action args as the query-cancel methods, with msg as the subject
		// object.
		internal void DoOnKeystrokeMessageForAddon(object msg, ref bool lpboolRet)
		{
			if (this.OnKeystrokeMessageForAddon != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// msg is passed through as received. This method does not inspect or convert
					// it.
					ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(msg, lpboolRet);
					OnKeystrokeMessageForAddon(this, args);
					// lpboolRet becomes the final Cancel after all handlers, or stays as passed in
					// on error, when disabled, or with no subscribers.
					lpboolRet = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The document object is forwarded as received.
		internal void DoAfterRemoveHiddenInformation(object doc)
		{
			if (this.AfterRemoveHiddenInformation != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AfterRemoveHiddenInformation(this, doc);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The parameter is named application here, unlike app elsewhere. It is forwarded
		// unchanged.
		internal void DoAfterResumeEvents(object application)
		{
			if (this.AfterResumeEvents != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AfterResumeEvents(this, application);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// No cancel flag. The recordset object is only passed through.
		internal void DoBeforeDataRecordsetDelete(object dataRecordset)
		{
			if (this.BeforeDataRecordsetDelete != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeDataRecordsetDelete(this, dataRecordset);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only, separate from the cancelable DoQueryCancelSuspendEvents.
		internal void DoBeforeSuspendEvents(object application)
		{
			if (this.BeforeSuspendEvents != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeSuspendEvents(this, application);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The shape pair is forwarded as a single object.
		internal void DoCalloutRelationshipAdded(object shapePair)
		{
			if (this.CalloutRelationshipAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.CalloutRelationshipAdded(this, shapePair);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Same pass-through as DoCalloutRelationshipAdded.
		internal void DoCalloutRelationshipDeleted(object shapePair)
		{
			if (this.CalloutRelationshipDeleted != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.CalloutRelationshipDeleted(this, shapePair);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The shape pair is forwarded unchanged.
		internal void DoContainerRelationshipAdded(object shapePair)
		{
			if (this.ContainerRelationshipAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ContainerRelationshipAdded(this, shapePair);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Mirrors DoContainerRelationshipAdded.
		internal void DoContainerRelationshipDeleted(object shapePair)
		{
			if (this.ContainerRelationshipDeleted != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ContainerRelationshipDeleted(this, shapePair);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The recordset object is forwarded as received.
		internal void DoDataRecordsetAdded(object dataRecordset)
		{
			if (this.DataRecordsetAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DataRecordsetAdded(this, dataRecordset);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The argument describes the change and is forwarded unchanged.
		internal void DoDataRecordsetChanged(object dataRecordsetChanged)
		{
			if (this.DataRecordsetChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.DataRecordsetChanged(this, dataRecordsetChanged);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Plain notification, even though the matching QueryCancelGroup uses its own args type.
		internal void DoGroupCanceled(object selection)
		{
			if (this.GroupCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.GroupCanceled(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoKeyDown(int keyCode, int keyButtonState, ref bool cancelDefault)
		{
			if (this.KeyDown != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The key code, modifier state and the caller's cancelDefault go into one args
					// object shared by every KeyDown handler. The CancelDefault left by the last
					// handler is what gets returned.
					ADXVisioKeyUpDownEventArgs args = new ADXVisioKeyUpDownEventArgs(keyCode, keyButtonState, cancelDefault);
					KeyDown(this, args);
					// Written back only when no handler throws. A failing handler leaves
					// cancelDefault as the caller supplied it, and later handlers in the list do
					// not run.
					cancelDefault = args.CancelDefault;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoKeyPress(int keyAscii, ref bool cancelDefault)
		{
			if (this.KeyPress != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// keyAscii and the incoming cancelDefault are handed to one shared args
					// object. Handlers see each other's changes to CancelDefault in invocation
					// order.
					ADXVisioKeyPressEventArgs args = new ADXVisioKeyPressEventArgs(keyAscii, cancelDefault);
					KeyPress(this, args);
					// Skipped when a handler throws, so the caller's cancelDefault survives a
					// handler error unchanged.
					cancelDefault = args.CancelDefault;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoKeyUp(int keyCode, int keyButtonState, ref bool cancelDefault)
		{
			if (this.KeyUp != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// Uses the same args type as KeyDown, so a handler shared between KeyDown and
					// KeyUp cannot tell them apart from the args alone.
					ADXVisioKeyUpDownEventArgs args = new ADXVisioKeyUpDownEventArgs(keyCode, keyButtonState, cancelDefault);
					KeyUp(this, args);
					// Only reached when every KeyUp handler returns normally. On error the
					// caller's flag is left as it was.
					cancelDefault = args.CancelDefault;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoMouseDown(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
		{
			if (this.MouseDown != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// Button, modifier state and the x, y coordinates are passed through as
					// received, with no range check. The caller's cancelDefault goes in with them.
					ADXVisioMouseEventArgs args = new ADXVisioMouseEventArgs(button, keyButtonState, x, y, cancelDefault);
					MouseDown(this, args);
					// The last handler's CancelDefault becomes the caller's value. An exception
					// skips this line and keeps the incoming value.
					cancelDefault = args.CancelDefault;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoMouseMove(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
		{
			if (this.MouseMove != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// Builds a new args object for every call, since each mouse move is reported
					// separately. The coordinates are not validated or converted.
					ADXVisioMouseEventArgs args = new ADXVisioMouseEventArgs(button, keyButtonState, x, y, cancelDefault);
					MouseMove(this, args);
					// Written back only on a normal return from all MouseMove handlers.
					cancelDefault = args.CancelDefault;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoMouseUp(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
		{
			if (this.MouseUp != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// MouseUp shares the args type with MouseDown and MouseMove, so handlers
					// distinguish them only by which event they are attached to.
					ADXVisioMouseEventArgs args = new ADXVisioMouseEventArgs(button, keyButtonState, x, y, cancelDefault);
					MouseUp(this, args);
					// An exception in a MouseUp handler leaves cancelDefault as the caller passed
					// it.
					cancelDefault = args.CancelDefault;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelGroup(object selection, ref bool retValue)
		{
			if (this.QueryCancelGroup != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// Unlike the query-cancel methods that take lpboolRet, this one does not pass
					// the incoming retValue to the args, so handlers cannot see what the caller
					// already decided.
					ADXVisioQueryCancelGroupEventArgs args = new ADXVisioQueryCancelGroupEventArgs(selection);
					QueryCancelGroup(this, args);
					// When the handlers finish normally, retValue is replaced by Cancel regardless
					// of what the caller passed in. When a handler throws, or the component is
					// disabled or has no subscribers, this write never happens and the caller's
					// value stands.
					retValue = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelSuspendEvents(object app, ref bool retValue)
		{
			if (this.QueryCancelSuspendEvents != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// As with QueryCancelGroup, the incoming retValue is not passed to the args,
					// so handlers start without knowledge of the caller's value.
					ADXVisioQueryCancelSuspendEventsEventArgs args = new ADXVisioQueryCancelSuspendEventsEventArgs(app);
					QueryCancelSuspendEvents(this, args);
					// Overwrites retValue only on a normal return from the handlers. An exception
					// or an early return leaves the caller's value in place.
					retValue = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The rule set object is forwarded as received.
		internal void DoRuleSetValidated(object ruleSet)
		{
			if (this.RuleSetValidated != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.RuleSetValidated(this, ruleSet);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Receives the shape whose data graphic was applied or removed.
		internal void DoShapeDataGraphicChanged(object shape)
		{
			if (this.ShapeDataGraphicChanged != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeDataGraphicChanged(this, shape);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// dataRecordsetID and dataRowID are forwarded without validation, so zero or negative IDs
		// reach the handler unchanged.
		internal void DoShapeLinkAdded(object shape, int dataRecordsetID, int dataRowID)
		{
			if (this.ShapeLinkAdded != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeLinkAdded(this, shape, dataRecordsetID, dataRowID);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Same pass-through as DoShapeLinkAdded. The IDs are not checked against any recordset.
		internal void DoShapeLinkDeleted(object shape, int dataRecordsetID, int dataRowID)
		{
			if (this.ShapeLinkDeleted != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ShapeLinkDeleted(this, shape, dataRecordsetID, dataRowID);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Only the application object reaches the handler, and nothing is returned.
		internal void DoSuspendEventsCanceled(object app)
		{
			if (this.SuspendEventsCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.SuspendEventsCanceled(this, app);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		internal void DoQueryCancelReplaceShapes(object replaceShapes, ref bool retValue)
		{
			if (this.QueryCancelReplaceShapes != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					// The incoming retValue is not given to the args here either. Only the
					// replaceShapes object reaches the handlers.
					ADXVisioQueryCancelReplaceShapesEventArgs args = new ADXVisioQueryCancelReplaceShapesEventArgs(replaceShapes);
					QueryCancelReplaceShapes(this, args);
					// The caller's retValue is replaced by Cancel only after all handlers return
					// without throwing. Otherwise it is left as passed in.
					retValue = args.Cancel;
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Notification only. replaceShapes is forwarded unchanged.
		internal void DoReplaceShapesCanceled(object replaceShapes)
		{
			if (this.ReplaceShapesCanceled != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.ReplaceShapesCanceled(this, replaceShapes);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// Despite the "Before" name, there is no cancel flag here, so handlers cannot stop the
		// replacement.
		internal void DoBeforeReplaceShapes(object replaceShapes)
		{
			if (this.BeforeReplaceShapes != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.BeforeReplaceShapes(this, replaceShapes);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		// The parameter is named selection, but it is forwarded to handlers as a plain object with
		// no type check.
		internal void DoAfterReplaceShapes(object selection)
		{
			if (this.AfterReplaceShapes != null)
			{
				if (!this.Enabled)
					return;
				try
				{
					this.AfterReplaceShapes(this, selection);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
	}
}
