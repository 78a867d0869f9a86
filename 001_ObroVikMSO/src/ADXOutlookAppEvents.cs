using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.MSO;
using System;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	#region ADXOutlookAppEvents class

	// **********************************************************************
	///  <summary>
	///  The <b>ADXOutlookAppEvents</b> component is an extended version of the Microsoft Outlook
	///  <c>Application</c> 
	///  and <c>_Application</c> classes.
	///  It exposes Microsoft Outlook events in an easy-to-use manner, allowing you to initiate a procedure as a result of any specific event.
	///  </summary>
	[ToolboxItem(false), ComVisible(false), DesignTimeVisible(true)]
    [ADXToolBoxItem(typeof(ObroVik.MSO.ADXOutlookAppEvents), "Outlook.bmp", "Outlook-11.bmp")]
    // **********************************************************************
    public class ADXOutlookAppEvents : ADXBaseAppEvents
	{
		/// <summary>
		/// Both instance constructors create this container through InitializeComponent, so it is
		/// never null once construction finishes.
		/// </summary>
		private System.ComponentModel.Container components;

		#region Events

		///  <summary>
		///  Occurs whenever an item is sent, either by the user through an Inspector (before the inspector is closed, but after the user clicks the Send button) or when the Send method is used in a program.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs whenever an item is sent, either by the user through an Inspector (before the inspector is closed, but after the user clicks the Send button) or when the Send method is used in a program.")]
        public event ObroVik.MSO.ADXOlItemSend_EventHandler ItemSend;
		///  <summary>
		///  Occurs when one or more new e-mail messages are received in the Inbox
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when one or more new e-mail messages are received in the Inbox.")]
        public event System.EventHandler NewMail;
		///  <summary>
		///  Occurs immediately before a reminder is displayed
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs immediately before a reminder is displayed.")]
        public event ObroVik.MSO.ADXOlItem_EventHandler Reminder;
		///  <summary>
		///  Occurs when Outlook updates its option page collection
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when Outlook updates its option page collection.")]
        public event ObroVik.MSO.ADXOlOptionPages_EventHandler OptionPagesAdd;
		///  <summary>
		///  Occurs before a new option page is added to the collection of Outlook option pages. Supported by Microsoft Outlook 2007 and later.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs before a new option page is added to the collection of Outlook option pages.")]
        public event ObroVik.MSO.ADXOlBeforeOptionPageAdd_EventHandler BeforeOptionPageAdd;
		///  <summary>
		///  Occurs when Microsoft Outlook is starting, but after all add-in programs have been loaded
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when Microsoft Outlook is starting, but after all add-in programs have been loaded.")]
        public event System.EventHandler Startup;
		///  <summary>
		///  Occurs when Microsoft Outlook begins to close
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when Microsoft Outlook begins to close.")]
        public event System.EventHandler Quit;
		///  <summary>
		///  Occurs whenever a new inspector window is opened, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspectors"), Description("Occurs whenever a new inspector window is opened, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlInspector_EventHandler NewInspector;
		///  <summary>
		///  Occurs when an inspector becomes the active window, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when an inspector becomes the active window, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorActivate;
		///  <summary>
		///  Occurs before ObroVik adds command bars to the active inspector
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs before ObroVik adds command bars to the active inspector.")]
        public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorAddCommandBars;
		///  <summary>
		///  Occurs when an inspector stops being the active window, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when an inspector stops being the active window, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorDeactivate;
		///  <summary>
		///  Occurs when the inspector associated with a Microsoft Outlook item is being closed
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when the inspector associated with a Microsoft Outlook item is being closed.")]
        public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorClose;
		///  <summary>
		///  Occurs whenever a new explorer window is opened, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorers"), Description("Occurs whenever a new explorer window is opened, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler NewExplorer;
		///  <summary>
		///  Occurs when an explorer becomes the active window, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when an explorer becomes the active window, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerActivate;
		///  <summary>
		///  Occurs before ObroVik adds command bars to the active explorer
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs before ObroVik adds command bars to the active explorer.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerAddCommandBars;
		///  <summary>
		///  Occurs when the explorer goes to a new folder, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when the explorer goes to a new folder, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerFolderSwitch;
		///  <summary>
		///  Occurs when when an explorer is being closed
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when when an explorer is being closed.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerClose;
		///  <summary>
		///  Occurs before the explorer goes to a new folder, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs before the explorer goes to a new folder, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorerBeforeFolderSwitch_EventHandler ExplorerBeforeFolderSwitch;
		///  <summary>
		///  Occurs when the view in the explorer changes, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when the view in the explorer changes, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerViewSwitch;
		///  <summary>
		///  Occurs before the explorer changes to a new view, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs before the explorer changes to a new view, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorerBeforeViewSwitch_EventHandler ExplorerBeforeViewSwitch;
		///  <summary>
		///  Occurs when an explorer stops being the active window, either as a result of user action or through program code
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when an explorer stops being the active window, either as a result of user action or through program code.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerDeactivate;
		///  <summary>
		///  Occurs when the user switches to a different item in a folder using the user interface (UI) or programmatically
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when the user switches to a different item in a folder using the user interface (UI) or programmatically.")]
        public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerSelectionChange;
		///  <summary>
		///  Occurs when Outlook updates the option pages collections of folders
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Namespace"), Description("Occurs when Outlook updates the option pages collections of folders.")]
        public event ObroVik.MSO.ADXOlNamespaceOptionPages_EventHandler NamespaceOptionPagesAdd;
		///  <summary>
		///  Occurs before a new option page is added to the collection of Outlook option pages. Supported by Microsoft Outlook 2007 and later.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Namespace"), Description("Occurs before a new option page is added to the collection of Outlook option pages.")]
        public event ObroVik.MSO.ADXOlNamespaceBeforeOptionPageAdd_EventHandler NamespaceBeforeOptionPageAdd;
		///  <summary>
		///  Occurs when any change is made to a command bar
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Command Bars"), Description("Occurs when any change is made to a command bar.")]
        public event System.EventHandler CommandBarsUpdate;
		///  <summary>
		///  Occurs when the AdvancedSearch method has completed.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when the AdvancedSearch method has completed.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler AdvancedSearchComplete;
		///  <summary>
		///  Occurs when a specified Search object's Stop method has been executed.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when a specified Search object's Stop method has been executed.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler AdvancedSearchStopped;
		///  <summary>
		///  Occurs after the user has logged onto the system.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs after the user has logged onto the system.")]
        public event System.EventHandler MAPILogonComplete;
		///  <summary>
		///  Occurs when an Explorer is maximized by the user. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when an Explorer is maximized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeMaximize;
		///  <summary>
		///  Occurs when the active Explorer is minimized by the user. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when the active Explorer is minimized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeMinimize;
		///  <summary>
		///  Occurs when the Explorer is moved by the user. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when the Explorer is moved by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeMove;
		///  <summary>
		///  Occurs when the user sizes the current Explorer. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when the user sizes the current Explorer. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeSize;
		///  <summary>
		///  Occurs when an item is copied. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when an item is copied. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeItemCopy;
		///  <summary>
		///  Occurs when an item is cut from a folder. This method can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when an item is cut from a folder. This method can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeItemCut;
		///  <summary>
		///  Occurs when a Microsoft Outlook item is pasted. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Explorer"), Description("Occurs when a Microsoft Outlook item is pasted. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXOlExplorerBeforeItemPaste_EventHandler ExplorerBeforeItemPaste;
		///  <summary>
		///  Occurs when an Inspector is maximized by the user. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when an Inspector is maximized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeMaximize;
		///  <summary>
		///  Occurs when the active Inspector is minimized by the user. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when the active Inspector is minimized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeMinimize;
		///  <summary>
		///  Occurs when the Inspector is moved by the user. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when the Inspector is moved by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeMove;
		///  <summary>
		///  Occurs when the user sizes the current Inspector. This event can be cancelled after it has started.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Inspector"), Description("Occurs when the user sizes the current Inspector. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeSize;
		///  <summary>
		///  Occurs when one or more new items are received in the Inbox.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Application"), Description("Occurs when one or more new items are received in the Inbox.")]
        public event ObroVik.MSO.ADXOlNewMailEx_EventHandler NewMailEx;
		///  <summary>
		///  Occurs before the Reminder dialog box is displayed
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Reminders"), Description("Occurs before the Reminder dialog box is displayed.")]
        public event ObroVik.MSO.ADXOlBeforeReminderShow_EventHandler BeforeReminderShow;
		///  <summary>
		///  Occurs after a reminder is added
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Reminders"), Description("Occurs after a reminder is added.")]
        public event ObroVik.MSO.ADXOlReminder_EventHandler ReminderAdd;
		///  <summary>
		///  Occurs after a reminder has been modified
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Reminders"), Description("Occurs after a reminder has been modified.")]
        public event ObroVik.MSO.ADXOlReminder_EventHandler ReminderChange;
		///  <summary>
		///  Occurs before the reminder is executed
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Reminders"), Description("Occurs before the reminder is executed.")]
        public event ObroVik.MSO.ADXOlReminder_EventHandler ReminderFire;
		///  <summary>
		///  Occurs when a Reminder object has been removed from the collection.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Reminders"), Description("Occurs when a Reminder object has been removed from the collection.")]
        public event System.EventHandler ReminderRemove;
		///  <summary>
		///  Occurs when a reminder is dismissed using the Snooze button
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Reminders"), Description("Occurs when a reminder is dismissed using the Snooze button.")]
        public event ObroVik.MSO.ADXOlReminder_EventHandler Snooze;
		///  <summary>
		///  Occurs when a Store is about to be removed from the current session.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Stores"), Description("Occurs when a Store is about to be removed from the current session.")]
        public event ObroVik.MSO.ADXOlBeforeStoreRemove_EventHandler BeforeStoreRemove;
		///  <summary>
		///  Occurs when a Store has been added to the current session.
		///  </summary>
		///  <remarks>
		///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
		///  </remarks>
        [Category("Stores"), Description("Occurs when a Store has been added to the current session.")]
        public event ObroVik.MSO.ADXOlStoreAdd_EventHandler StoreAdd;
        ///  <summary>
        ///  Occurs before a context menu is displayed for a collection of attachments (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before a context menu is displayed for a collection of attachments (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenu_EventHandler AttachmentContextMenuDisplay;
        ///  <summary>
        ///  Occurs before a context menu is displayed for a folder (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before a context menu is displayed for a folder (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenu_EventHandler FolderContextMenuDisplay;
        ///  <summary>
        ///  Occurs before a context menu is displayed for a store (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before a context menu is displayed for a store (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenu_EventHandler StoreContextMenuDisplay;
        ///  <summary>
        ///  Occurs before a context menu is displayed for a shortcut (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before a context menu is displayed for a shortcut (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenu_EventHandler ShortcutContextMenuDisplay;
        ///  <summary>
        ///  Occurs before a context menu is displayed for a view (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before a context menu is displayed for a view (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenu_EventHandler ViewContextMenuDisplay;
        ///  <summary>
        ///  Occurs before a context menu is displayed for a collection of Outlook items (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before a context menu is displayed for a collection of Outlook items (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenu_EventHandler ItemContextMenuDisplay;
        ///  <summary>
        ///  Occurs after a context menu is closed (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs after a context menu is closed (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenuClose_EventHandler ContextMenuClose;
        ///  <summary>
        ///  Occurs when an Outlook item is loaded into memory (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs when an Outlook item is loaded into memory (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlItem_EventHandler ItemLoad;
        ///  <summary>
        ///  Occurs before the Sharing dialog box is displayed for a selected Folder object (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Application"), Description("Occurs before the Sharing dialog box is displayed for a selected Folder object (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlBeforeFolderSharingDialog_EventHandler BeforeFolderSharingDialog;
        ///  <summary>
        ///  Occurs when the active form page changes, either programmatically or by user action, on an Inspector object (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Inspector"), Description("Occurs when the active form page changes, either programmatically or by user action, on an Inspector object (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlPageChange_EventHandler PageChange;
        ///  <summary>
        ///  Occurs after Outlook has finished accessing the auto-discovery service of an Exchange server and has the related information available in NameSpace.AutoDiscoverXml (Outlook 2007).
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Namespace"), Description("Occurs after Outlook has finished accessing the auto-discovery service of an Exchange server and has the related information available in NameSpace.AutoDiscoverXml (Outlook 2007).")]
        public event System.EventHandler AutoDiscoverComplete;
        ///  <summary>
        ///  Obtains appropriate storage for a form region based on the specified information.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Form Regions"), Description("Obtains appropriate storage for a form region based on the specified information.")]
        public event ObroVik.MSO.ADXOlGetFormRegionStorage_EventHandler OnGetFormRegionStorage;
        ///  <summary>
        ///  Allows an add-in to update the user interface of a form region before it is displayed.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Form Regions"), Description("Allows an add-in to update the user interface of a form region before it is displayed.")]
        public event ObroVik.MSO.ADXOlBeforeFormRegionShow_EventHandler OnBeforeFormRegionShow;
        ///  <summary>
        ///  Obtains the XML manifest for a form region.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Form Regions"), Description("Obtains the XML manifest for a form region.")]
        public event ObroVik.MSO.ADXOlGetFormRegionManifest_EventHandler OnGetFormRegionManifest;
        ///  <summary>
        ///  Obtains an icon image that will be displayed for a particular type of icon for the form region.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Form Regions"), Description("Obtains an icon image that will be displayed for a particular type of icon for the form region.")]
        public event ObroVik.MSO.ADXOlGetFormRegionIcon_EventHandler OnGetFormRegionIcon;
        ///  <summary>
        ///  Occurs when Microsoft Outlook encounters an error while synchronizing a user’s folders using the specified Send\\Receive group.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Sync Objects"), Description("Occurs when Microsoft Outlook encounters an error while synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectError_EventHandler SyncError;
        ///  <summary>
        ///  Occurs periodically while Microsoft Outlook is synchronizing a user’s folders using the specified Send\\Receive group.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Sync Objects"), Description("Occurs periodically while Microsoft Outlook is synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectProgress_EventHandler SyncProgress;
        ///  <summary>
        ///  Occurs immediately after Microsoft Outlook finishes synchronizing a user’s folders using the specified Send\\Receive group.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Sync Objects"), Description("Occurs immediately after Microsoft Outlook finishes synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectEnd_EventHandler SyncEnd;
        ///  <summary>
        ///  Occurs when Microsoft Outlook begins synchronizing a user’s folders using the specified Send\\Receive group.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Sync Objects"), Description("Occurs when Microsoft Outlook begins synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectStart_EventHandler SyncStart;
        ///  <summary>
        ///  Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment in the active explorer programmatically or by interacting with the user interface.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Explorer"), Description("Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment in the active explorer programmatically or by interacting with the user interface.")]
        public event ObroVik.MSO.ADXOlAttachmentSelectionChange_EventHandler ExplorerAttachmentSelectionChange;
        ///  <summary>
        ///  Introduced in Outlook 2013. Occurs when the user performs an action that causes an inline response to appear in the Reading Pane.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Explorer"), Description("Introduced in Outlook 2013. Occurs when the user performs an action that causes an inline response to appear in the Reading Pane.")]
        public event ObroVik.MSO.ADXOlExplorerInlineResponse_EventHandler ExplorerInlineResponse;
        ///  <summary>
        ///  Introduced in Outlook 2013. Occurs when the user performs an action that causes an inline response to appear in the Reading Pane.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Explorer"), Description("Introduced in Outlook 2013. Occurs when the user performs an action that causes an inline response to appear in the Reading Pane.")]
        public event ObroVik.MSO.ADXOlExplorerInlineResponseEx_EventHandler ExplorerInlineResponseEx;
        ///  <summary>
        ///  Introduced in Outlook 2013. Occurs when the user performs an action that causes the active inline response to close in the Reading Pane.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Explorer"), Browsable(false), Description("Introduced in Outlook 2013. Occurs when the user performs an action that causes the active inline response to close in the Reading Pane.")]
        public event System.EventHandler ExplorerInlineResponseClose;
        ///  <summary>
        ///  Introduced in Outlook 2013. Occurs when the user performs an action that causes the active inline response to close in the Reading Pane.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Explorer"), Description("Introduced in Outlook 2013. Occurs when the user performs an action that causes the active inline response to close in the Reading Pane.")]
        public event ObroVik.MSO.ADXOlExplorerInlineResponseCloseEx_EventHandler ExplorerInlineResponseCloseEx;
        ///  <summary>
        ///  Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment of an item in the active inspector programmatically or by interacting with the user interface.
        ///  </summary>
        ///  <remarks>
        ///  Set event on for <b>ADXOutlookAppEvents</b> component to get this event fired.
        ///  </remarks>
        [Category("Inspector"), Description("Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment of an item in the active inspector programmatically or by interacting with the user interface.")]
        public event ObroVik.MSO.ADXOlAttachmentSelectionChange_EventHandler InspectorAttachmentSelectionChange;
        #endregion

        #region Structs
		///  <summary>
		///  Represents the events that the <b>ADXOutlookAppEvents</b> component handles
		///  </summary>
		[Serializable, ComVisible(false)]
		[TypeConverter("ObroVik.Design.ADXOlHandledEventsConverter, ObroVik.Design.2005")]
		public struct HandledOutlookEvents
		{
			/// <summary>
			/// default(HandledOutlookEvents) and new HandledOutlookEvents() set all three flags to
			/// false. That differs from Empty and from the component's initial value, where
			/// Reminders is true.
			/// </summary>
			private bool syncObjects;
			private bool reminders;
			private bool stores;
			///  <summary>
			///  Returns the <b>HandledOutlookEvents</b> value that's invalid
			///  </summary>
			public static readonly ObroVik.MSO.ADXOutlookAppEvents.HandledOutlookEvents Empty;
            static HandledOutlookEvents() {
                // Empty holds reminders on and sync objects and stores off. That is the same
                // triple handledOutlookEvents starts with and the one the "Reminders" DefaultValue
                // on HandleEvents names. Keep all three in step if the default ever changes.
                Empty = new ObroVik.MSO.ADXOutlookAppEvents.HandledOutlookEvents(false, true, false);
                // The runtime runs this static constructor at most once per AppDomain, after Empty
                // has been assigned above. So the attribute update for the struct happens once,
                // however many components exist.
                ObroVik.Projects.Common.Utilities.UpdateTypeAttributes(typeof(ObroVik.MSO.ADXOutlookAppEvents.HandledOutlookEvents));
            }
			///  <summary>
			///  Constructor. Creates a new instance of the <b>HandledOutlookEvents</b> struct
			///  </summary>
			///  <param name="syncObjects">Handles the Sync Objects events</param>
			///  <param name="reminders">Handles the Reminder events</param>
			public HandledOutlookEvents(bool syncObjects, bool reminders)
			{
				this.syncObjects = syncObjects;
				this.reminders = reminders;
				// A struct constructor must assign every field before it returns. So stores is set
				// explicitly here even though false is already its zero value. With this two-flag
				// form, Store events are always off.
				this.stores = false;
			}
			///  <summary>
			///  Constructor. Creates a new instance of the <b>HandledOutlookEvents</b> struct
			///  </summary>
			///  <param name="syncObjects">Handles the Sync Objects events</param>
			///  <param name="reminders">Handles the Reminder events</param>
			///  <param name="stores">Handles the Store events (Outlook 2007)</param>
			public HandledOutlookEvents(bool syncObjects, bool reminders, bool stores)
			{
				this.syncObjects = syncObjects;
				this.reminders = reminders;
				this.stores = stores;
			}
			///  <summary>
			///  Returns or sets whether the Sync Objects events are handled
			///  </summary>
			[Browsable(true), DefaultValue(false)]
			public bool SyncObjects
			{
				get { return this.syncObjects; }
				// Setting this on a copy taken from HandleEvents changes only that copy. The copy
				// must be assigned back to HandleEvents to take effect.
				set { this.syncObjects = value; }
			}
			///  <summary>
			///  Returns or sets whether the Reminder events are handled
			///  </summary>
			[Browsable(true), DefaultValue(true)]
			public bool Reminders
			{
				get { return this.reminders; }
				set { this.reminders = value; }
			}
			///  <summary>
			///  Returns or sets whether the Store events are handled (Outlook 2007)
			///  </summary>
			[Browsable(true), DefaultValue(false)]
			public bool Stores
			{
				get { return this.stores; }
				set { this.stores = value; }
			}
		}
		#endregion

		// ------------------ events handling		
		///  <summary>
		///  Returns or sets whether to handle the specific Outlook events
		///  </summary>
		///  <example>
		///  This example shows how to handle only the two events using the <i>HandleEvents</i> property:
		///  <code>
		///  using ObroVik.MSO;
		///  using Outlook = Microsoft.Office.Interop.Outlook;
		///  //truncated
		///  private void aXOutlookAppEvents_NewExplorer(object sender, Outlook.Explorer explorer)
		///  {
		///      //your EventHandler code here
		///  }
		///
		///  private void aXOutlookAppEvents_InspectorActivate(object sender, Outlook.Inspector inspector, string folderName)
		///  {
		///      //your EventHandler code here
		///  }
		///  //...
		///  ObroVik.MSO.<b>ADXOutlookAppEvents.HandledOutlookEvents</b> thisAddinHandledEvents = 
		///		new ObroVik.MSO.ADXOutlookAppEvents.<b>HandledOutlookEvents</b>(false, false);
		///  axOutlookAppEvents1.<b>HandleEvents</b> = thisAddinHandledEvents;
		///  </code>
		///  </example>
		[Description("Allows specifying whether to handle certain Outlook events."), DefaultValue(typeof(ObroVik.MSO.ADXOutlookAppEvents.HandledOutlookEvents), "Reminders")]
        public HandledOutlookEvents HandleEvents
        {
            // The getter returns a copy because the type is a struct. Writing
            // axOutlookAppEvents1.HandleEvents.Reminders = false does not compile. Read the value
            // into a local, change the flag, then assign the whole value back.
            get { return this.handledOutlookEvents; }
            // The setter only stores the value, replacing all three flags at once. No event
            // subscription is changed here.
            set { this.handledOutlookEvents = value; }
        }
        /// <summary>
        /// The Windows Forms designer compares HandleEvents with its DefaultValue to decide whether
        /// to write it into generated code. This initial value must therefore match the "Reminders"
        /// DefaultValue and Empty. If they drift apart, an untouched component is serialized as if
        /// it had been changed.
        /// </summary>
        private HandledOutlookEvents handledOutlookEvents = new HandledOutlookEvents(false, true, false);

		/// <summary>
		/// Constructor. Adds the component to the specified container
		/// </summary>
		///<param name="container">Adds the specified component to the end of the system.ComponentModel.ContainerObject.Components collection</param>
		public ADXOutlookAppEvents(IContainer container)
		{
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);
			// This runs after container.Add, so the component is already registered with its owner
			// when its own container is created.
			InitializeComponent();
		}
		/// <summary>
		///Constructor. Required by the designer when managing certain appearance and behavior properties at design time.
		/// </summary>
		public ADXOutlookAppEvents()
		{
			// The designer uses this constructor when no container is given. The component is then
			// not added to any container.
			InitializeComponent();
		}
		static ADXOutlookAppEvents()
		{
			// This runs at most once per AppDomain, before the first instance is created or a
			// static member is used. The type-level attribute update is therefore shared by every
			// component of this class.
			ObroVik.Projects.Common.Utilities.UpdateTypeAttributes(typeof(ObroVik.MSO.ADXOutlookAppEvents));
		}
		private void InitializeComponent()
		{
			// Required for Windows.Forms Class Composition Designer support
			components = new System.ComponentModel.Container();
		}
		/// <summary>
		/// The name is hidden from the Properties window and is fixed, not derived from any
		/// component state.
		/// </summary>
		[Browsable(false)]
		public override string ClassName
		{
			get { return "Microsoft Outlook Events"; }
		}

		// firing the events

		internal void DoItemSend(object item, ref bool cancel)
		{
			// Every Do method follows the same order: return if no handler is attached, then
			// return if disabled, then raise inside try. Because the handler check comes first,
			// Enabled is never read for events nobody subscribed to.
			if (this.ItemSend != null)
			{
				// Enabled is read on every event, so switching it off takes effect from the next
				// event. Returning here leaves cancel exactly as Outlook passed it, so a disabled
				// component never cancels a send.
				if (!this.Enabled)
				{
					return;
				}
				try
				{
                    // The args are seeded with the incoming cancel, so handlers see the value
                    // Outlook passed. A handler that leaves Cancel alone hands that same value
                    // back.
                    ObroVik.MSO.ADXOlItemSendEventArgs eventArg = 
                        new ADXOlItemSendEventArgs(item, cancel);
					// All handlers share one args object and run in subscription order. A later
					// handler can clear a Cancel set by an earlier one; the last write wins.
					this.ItemSend(this, eventArg);
                    // Cancel is copied back only after every handler has returned. If a handler
                    // throws, this line is skipped and later handlers in the invocation list do
                    // not run. In that case cancel keeps the value Outlook passed in.
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					// The exception goes through ADXExternalException.Wrap and is reported, not
					// rethrown. It never escapes to the code that raised the Outlook event, and
					// every Do method in this class does the same.
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		/// <summary>
		/// This method takes no arguments, so NewMail handlers get EventArgs.Empty and no item.
		/// NewMailEx below carries entry IDs.
		/// </summary>
		internal void DoNewMail()
		{
			if (this.NewMail != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.NewMail(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		/// <summary>
		/// item is forwarded untouched as a raw object. Handlers cast it to the type they expect.
		/// </summary>
		internal void DoReminder(object item)
		{
            if (this.Reminder != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.Reminder(this, item);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoOptionPagesAdd(object pages)
		{
            if (this.OptionPagesAdd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.OptionPagesAdd(this, pages);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoStartup()
		{
            if (this.Startup != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.Startup(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		/// <summary>
		/// Quit handlers follow the same rule as every other handler: an exception is reported, not
		/// thrown back to Outlook.
		/// </summary>
		internal void DoQuit()
		{
			if (this.Quit != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.Quit(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		/// <summary>
		/// folderName is forwarded alongside the inspector as received; it is not computed here.
		/// </summary>
		internal void DoNewInspector(object inspector, string folderName)
		{
            if (this.NewInspector != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.NewInspector(this, inspector, folderName);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoInspectorActivate(object inspector, string folderName)
		{
            if (this.InspectorActivate != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.InspectorActivate(this, inspector, folderName);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoInspectorAddCommandBars(object inspector, string folderName)
		{
            if (this.InspectorAddCommandBars != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.InspectorAddCommandBars(this, inspector, folderName);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoInspectorDeactivate(object inspector, string folderName)
		{
            if (this.InspectorDeactivate != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.InspectorDeactivate(this, inspector, folderName);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
        internal void DoInspectorClose(object inspector, string folderName, int itemClass)
        {
            if (this.InspectorClose != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.InspectorClose(this, inspector, folderName);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
		internal void DoNewExplorer(object explorer)
		{
            if (this.NewExplorer != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.NewExplorer(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoExplorerActivate(object explorer)
		{
            if (this.ExplorerActivate != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerActivate(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoExplorerAddCommandBars(object explorer)
		{
            if (this.ExplorerAddCommandBars != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerAddCommandBars(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoExplorerFolderSwitch(object explorer)
		{
            if (this.ExplorerFolderSwitch != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerFolderSwitch(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoExplorerClose(object explorer)
		{
            if (this.ExplorerClose != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerClose(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		/// <summary>
		/// newFolder is the folder the explorer is about to show. A Cancel left true on the args is
		/// handed back through cancel after all handlers run.
		/// </summary>
		internal void DoExplorerBeforeFolderSwitch(object explorer, 
            object newFolder, ref bool cancel)
		{
			if (this.ExplorerBeforeFolderSwitch != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOlExplorerBeforeFolderSwitchEventArgs eventArg = 
                        new ADXOlExplorerBeforeFolderSwitchEventArgs(explorer, newFolder, cancel);
                    this.ExplorerBeforeFolderSwitch(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoExplorerViewSwitch(object explorer)
		{
            if (this.ExplorerViewSwitch != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerViewSwitch(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		/// <summary>
		/// newView is the view about to be applied. The cancel handling matches
		/// DoExplorerBeforeFolderSwitch.
		/// </summary>
		internal void DoExplorerBeforeViewSwitch(object explorer, 
            object newView, ref bool cancel)
		{
			if (this.ExplorerBeforeViewSwitch != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOlExplorerBeforeViewSwitchEventArgs eventArg = 
                        new ADXOlExplorerBeforeViewSwitchEventArgs(explorer, newView, cancel);
                    this.ExplorerBeforeViewSwitch(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoExplorerDeactivate(object explorer)
		{
            if (this.ExplorerDeactivate != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerDeactivate(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
        internal void DoExplorerSelectionChange(object explorer)
        {
            if (this.ExplorerSelectionChange != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerSelectionChange(this, explorer);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoNamespaceOptionPagesAdd(object pages, object folder)
		{
            if (this.NamespaceOptionPagesAdd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.NamespaceOptionPagesAdd(this, pages, folder);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
		internal void DoCommandBarsUpdate()
		{
            if (this.CommandBarsUpdate != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.CommandBarsUpdate(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
		}
        internal void DoAdvancedSearchComplete(object searchObj)
        {
            if (this.AdvancedSearchComplete != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.AdvancedSearchComplete(this, searchObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoAdvancedSearchStopped(object searchObj)
        {
            if (this.AdvancedSearchStopped != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.AdvancedSearchStopped(this, searchObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoMAPILogonComplete()
        {
            if (this.MAPILogonComplete != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.MAPILogonComplete(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// The explorer and the incoming cancel go into one ADXHostActionEventArgs. The minimize,
        /// move, size, copy and cut methods below share this shape and differ only in which event
        /// they raise.
        /// </summary>
        internal void DoExplorerBeforeMaximize(object explorer, ref bool cancel)
        {
            if (this.ExplorerBeforeMaximize != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(explorer, cancel);
					this.ExplorerBeforeMaximize(this, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoExplorerBeforeMinimize(object explorer, ref bool cancel)
        {
            if (this.ExplorerBeforeMinimize != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
                    ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(explorer, cancel);
                    this.ExplorerBeforeMinimize(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoExplorerBeforeMove(object explorer, ref bool cancel)
        {
            if (this.ExplorerBeforeMove != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(explorer, cancel);
					this.ExplorerBeforeMove(this, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoExplorerBeforeSize(object explorer, ref bool cancel)
        {
            if (this.ExplorerBeforeSize != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
                    ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(explorer, cancel);
                    this.ExplorerBeforeSize(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoExplorerBeforeItemCopy(object explorer, ref bool cancel)
        {
            if (this.ExplorerBeforeItemCopy != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(explorer, cancel);
					this.ExplorerBeforeItemCopy(this, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoExplorerBeforeItemCut(object explorer, ref bool cancel)
        {
            if (this.ExplorerBeforeItemCut != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(explorer, cancel);
					this.ExplorerBeforeItemCut(this, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// Unlike the other explorer Before* methods, no explorer is passed here. The args carry
        /// the clipboard content and the target folder instead, seeded with cancel like the others.
        /// </summary>
        internal void DoExplorerBeforeItemPaste(object clipboardContent, 
            object folder, ref bool cancel)
        {
            if (this.ExplorerBeforeItemPaste != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOlExplorerBeforeItemPasteEventArgs eventArg = 
                        new ADXOlExplorerBeforeItemPasteEventArgs(clipboardContent, folder, cancel);
					this.ExplorerBeforeItemPaste(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This is the inspector counterpart of the explorer Before* methods. It uses the same args
        /// type, seeded with the inspector and cancel, and the same copy-back rule.
        /// </summary>
        internal void DoInspectorBeforeMaximize(object inspector, ref bool cancel)
        {
            if (this.InspectorBeforeMaximize != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(inspector, cancel);
					this.InspectorBeforeMaximize(this, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoInspectorBeforeMinimize(object inspector, ref bool cancel)
        {
           if (this.InspectorBeforeMinimize != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(inspector, cancel);
					this.InspectorBeforeMinimize(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoInspectorBeforeMove(object inspector, ref bool cancel)
        {
            if (this.InspectorBeforeMove != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(inspector, cancel);
					this.InspectorBeforeMove(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoInspectorBeforeSize(object inspector, ref bool cancel)
        {
            if (this.InspectorBeforeSize != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXHostActionEventArgs eventArg = 
                        new ADXHostActionEventArgs(inspector, cancel);
					this.InspectorBeforeSize(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// entryIDCollection is forwarded as one string, not split. Handlers that need the separate
        /// entry IDs must parse it themselves.
        /// </summary>
        internal void DoNewMailEx(string entryIDCollection)
        {
            if (this.NewMailEx != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.NewMailEx(this, entryIDCollection);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// Returning early, because no handler is attached or the component is disabled, leaves
        /// cancel as passed in. A handler that throws also leaves it unchanged. Only a completed
        /// handler run replaces it.
        /// </summary>
        internal void DoBeforeReminderShow(ref bool cancel)
        {
            if (this.BeforeReminderShow != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					// The args are built without the incoming cancel, so handlers start from the
					// args' own initial Cancel rather than from Outlook's value. After they run,
					// cancel is overwritten with whatever the args hold, even when no handler
					// touched it. This differs from the other cancellable methods, which seed the
					// args with cancel.
					ADXCancelEventArgs eventArg = new ADXCancelEventArgs();
				    this.BeforeReminderShow(this, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoReminderAdd(object reminderObj)
        {
            if (this.ReminderAdd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ReminderAdd(this, reminderObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoReminderChange(object reminderObj)
        {
            if (this.ReminderChange != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ReminderChange(this, reminderObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoReminderFire(object reminderObj)
        {
            if (this.ReminderFire != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ReminderFire(this, reminderObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This method takes no reminder argument, so handlers get EventArgs.Empty and cannot tell
        /// from it which reminder was removed.
        /// </summary>
        internal void DoReminderRemove()
        {
            if (this.ReminderRemove != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ReminderRemove(this, System.EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoSnooze(object reminderObj)
        {
            if (this.Snooze != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.Snooze(this, reminderObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// fp and cancel go into the args, while folder goes to handlers as a separate argument.
        /// BeforeOptionPageAdd below uses the same args type without a folder.
        /// </summary>
        internal void DoNamespaceBeforeOptionPageAdd(ObroVik.MSO.ADXOlFolderPage fp, 
            object folder, ref bool cancel)
        {
            if (this.NamespaceBeforeOptionPageAdd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOptionPageAddEventArgs eventArg = 
                        new ADXOptionPageAddEventArgs(fp, cancel);
					this.NamespaceBeforeOptionPageAdd(this, folder, eventArg);
                    cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This is the application-level counterpart of DoNamespaceBeforeOptionPageAdd: same args
        /// and cancel handling, but no folder.
        /// </summary>
        internal void DoBeforeOptionPageAdd(ADXOlFolderPage page, ref bool cancel)
        {
            if (this.BeforeOptionPageAdd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOptionPageAddEventArgs eventArg = 
                        new ADXOptionPageAddEventArgs(page, cancel);
					this.BeforeOptionPageAdd(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// commandBar and the selection object are both passed as raw objects, with no cast or
        /// check here. The folder, store, shortcut, view and item context-menu methods below share
        /// this shape.
        /// </summary>
        internal void DoAttachmentContextMenuDisplay(object commandBar, object attachmentSelection)
        {
            if (this.AttachmentContextMenuDisplay != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.AttachmentContextMenuDisplay(this, commandBar, attachmentSelection);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoFolderContextMenuDisplay(object commandBar, object folder)
        {
            if (this.FolderContextMenuDisplay != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.FolderContextMenuDisplay(this, commandBar, folder);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoStoreContextMenuDisplay(object commandBar, object store)
        {
            if (this.StoreContextMenuDisplay != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.StoreContextMenuDisplay(this, commandBar, store);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoShortcutContextMenuDisplay(object commandBar, object shortcut)
        {
            if (this.ShortcutContextMenuDisplay != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ShortcutContextMenuDisplay(this, commandBar, shortcut);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoViewContextMenuDisplay(object commandBar, object view)
        {
            if (this.ViewContextMenuDisplay != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ViewContextMenuDisplay(this, commandBar, view);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoItemContextMenuDisplay(object commandBar, object selection)
        {
            if (this.ItemContextMenuDisplay != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ItemContextMenuDisplay(this, commandBar, selection);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This is the only context-menu method that passes a typed value. contextMenu is an
        /// ADXOlContextMenu, not a raw object.
        /// </summary>
        internal void DoContextMenuClose(ObroVik.MSO.ADXOlContextMenu contextMenu)
        {
            if (this.ContextMenuClose != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ContextMenuClose(this, contextMenu);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoItemLoad(object item)
        {
            if (this.ItemLoad != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ItemLoad(this, item);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// folderToShare and cancel are seeded into the args. A Cancel left true is handed back
        /// through cancel.
        /// </summary>
        internal void DoBeforeFolderSharingDialog(object folderToShare, ref bool cancel)
        {
            if (this.BeforeFolderSharingDialog != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOlBeforeFolderSharingDialogEventArgs eventArg = 
                        new ADXOlBeforeFolderSharingDialogEventArgs(folderToShare, cancel);
					this.BeforeFolderSharingDialog(this, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// activePageName is passed by reference so handlers can replace the page name and the
        /// caller sees the change.
        /// </summary>
        internal void DoPageChange(object inspector, ref string activePageName)
        {
            if (this.PageChange != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					ObroVik.MSO.ADXOlPageChangeEventArgs eventArg = 
                        new ADXOlPageChangeEventArgs(inspector, activePageName);
					this.PageChange(this, eventArg);
                    // The possibly changed ActivePageName is written back only after all handlers
                    // return. If the component is disabled or a handler throws, the caller keeps
                    // its original name.
                    activePageName = eventArg.ActivePageName;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoAutoDiscoverComplete()
        {
            if (this.AutoDiscoverComplete != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.AutoDiscoverComplete(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This returns null in three cases: no handler, component disabled, or a handler threw.
        /// Otherwise it returns whatever Region holds after the last handler has run.
        /// </summary>
        internal object DoGetFormRegionStorage(string formRegionName, 
            object item, int lcid, ADXOlFormRegionMode formRegionMode, ADXOlFormRegionSize formRegionSize)
        {
            if (this.OnGetFormRegionStorage != null)
			{
				if (!this.Enabled)
				{
					return null;
				}
				try
				{
					ObroVik.MSO.ADXOlGetFormRegionStorageEventArgs eventArg = 
                        new ADXOlGetFormRegionStorageEventArgs(formRegionName, item, 
                            lcid, formRegionMode, formRegionSize);
					this.OnGetFormRegionStorage(this, eventArg);
                    // The return sits inside try, so a handler that throws skips it and falls
                    // through to the null below.
                    return eventArg.Region;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
            // This is reached when no handler is attached or a handler threw, so the caller must
            // accept null as a result.
            return null;
        }
        internal void DoBeforeFormRegionShow(object formRegion)
        {
            if (this.OnBeforeFormRegionShow != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.OnBeforeFormRegionShow(this, formRegion);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This follows the same contract as DoGetFormRegionStorage, but returns the Manifest left
        /// on the args. The result is null when there is no handler, the component is disabled, or
        /// a handler throws.
        /// </summary>
        internal object DoGetFormRegionManifest(string formRegionName, int lcid)
        {
            if (this.OnGetFormRegionManifest != null)
			{
				if (!this.Enabled)
				{
					return null;
				}
				try
				{
					ObroVik.MSO.ADXOlGetFormRegionManifestEventArgs eventArg = 
                        new ADXOlGetFormRegionManifestEventArgs(formRegionName, lcid);
					this.OnGetFormRegionManifest(this, eventArg);
                    return eventArg.Manifest;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
            return null;
        }
        /// <summary>
        /// This follows the same contract as DoGetFormRegionStorage, but returns IconObj from the
        /// args. The result is null when there is no handler, the component is disabled, or a
        /// handler throws.
        /// </summary>
        internal object DoGetFormRegionIcon(string formRegionName, int lcid, ADXOlFormRegionIcon icon)
        {
            if (this.OnGetFormRegionIcon != null)
			{
				if (!this.Enabled)
				{
					return null;
				}
				try
				{
					ObroVik.MSO.ADXOlGetFormRegionIconEventArgs eventArg = 
                        new ADXOlGetFormRegionIconEventArgs(formRegionName, lcid, icon);
					this.OnGetFormRegionIcon(this, eventArg);
                    return eventArg.IconObj;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
            return null;
        }
        /// <summary>
        /// code and description are forwarded exactly as received, with no mapping or translation
        /// here.
        /// </summary>
        internal void DoSyncError(object syncObject, int code, string description)
        {
            if (this.SyncError != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.SyncError(this, syncObject, code, description);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// value and max are forwarded unscaled, as integers. A handler that wants a percentage
        /// computes value * 100 / max; for example, 3 of 12 gives 25 with integer division. It must
        /// guard against a max of zero, because the resulting DivideByZeroException would be caught
        /// below and reported.
        /// </summary>
        internal void DoSyncProgress(object syncObject, ADXOlSyncState state, 
            string description, int value, int max)
        {
            if (this.SyncProgress != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.SyncProgress(this, syncObject, state, description, value, max);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoSyncEnd(object syncObject)
        {
            if (this.SyncEnd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.SyncEnd(this, syncObject);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoSyncStart(object syncObject)
        {
            if (this.SyncStart != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.SyncStart(this, syncObject);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This uses the same handler type as DoInspectorAttachmentSelectionChange, but raises the
        /// explorer event.
        /// </summary>
        internal void DoExplorerAttachmentSelectionChange(object sourceObj)
        {
            if (this.ExplorerAttachmentSelectionChange != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerAttachmentSelectionChange(this, sourceObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This raises ExplorerInlineResponse; the method name drops the Explorer prefix. The Ex
        /// form below adds a source object.
        /// </summary>
        internal void DoInlineResponse(object itemObj)
        {
            if (this.ExplorerInlineResponse != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerInlineResponse(this, itemObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoInlineResponseEx(object itemObj, object sourceObj)
        {
            if (this.ExplorerInlineResponseEx != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerInlineResponseEx(this, itemObj, sourceObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// ExplorerInlineResponseClose is hidden from the designer by Browsable(false). It is still
        /// raised here when a handler is attached in code.
        /// </summary>
        internal void DoInlineResponseClose()
        {
            if (this.ExplorerInlineResponseClose != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerInlineResponseClose(this, EventArgs.Empty);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This is the Ex form of the close event; it passes sourceObj where the plain form passes
        /// EventArgs.Empty.
        /// </summary>
        internal void DoInlineResponseCloseEx(object sourceObj)
        {
            if (this.ExplorerInlineResponseCloseEx != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.ExplorerInlineResponseCloseEx(this, sourceObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        /// <summary>
        /// This uses the same handler type as DoExplorerAttachmentSelectionChange, but raises the
        /// inspector event.
        /// </summary>
        internal void DoInspectorAttachmentSelectionChange(object sourceObj)
        {
            if (this.InspectorAttachmentSelectionChange != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.InspectorAttachmentSelectionChange(this, sourceObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoBeforeStoreRemove(object storeObj, ref bool cancel)
        {
            if (this.BeforeStoreRemove != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					// As in DoBeforeReminderShow, the incoming cancel is not copied into the args,
					// and after the handlers run it is overwritten with the args' value. storeObj
					// goes to handlers as a separate argument, not inside the args.
					ADXCancelEventArgs eventArg = new ADXCancelEventArgs();
					this.BeforeStoreRemove(this, storeObj, eventArg);
					cancel = eventArg.Cancel;
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
        internal void DoStoreAdd(object storeObj)
        {
            if (this.StoreAdd != null)
			{
				if (!this.Enabled)
				{
					return;
				}
				try
				{
					this.StoreAdd(this, storeObj);
				}
				catch (Exception E)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(E));
				}
			}
        }
    }
	#endregion
}
