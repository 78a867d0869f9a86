/*
 * Connects a new SampleModule to each of six hosts (Excel, Outlook, PowerPoint, Project, OneNote
 * and Visio) through the Connect helper. It then attaches handlers to the matching
 * application-events component, has the host raise events and disconnects. Handlers for
 * before-events set e.Cancel, and the demo prints the cancel value the host reads back: element 1
 * of Raise's result, or Query's return value for Visio. Excel also gets SheetEvents, a
 * worksheet-level events object tied directly to one sheet, which prints changes and cancels
 * right-clicks.
 */
using System;
using Extensibility;
using OfficeApp;

namespace ObroVik.MSO.Examples
{
    /// <summary>
    /// The sample module's event components connected to stand-in hosts: each host raises an event
    /// through its connection point, the handler prints what it got and, where it can, cancels.
    /// </summary>
    internal static class EventsDemo
    {
        /// <summary>A worksheet-events object that prints the sheet's changes and cancels right-clicks.</summary>
        private class SheetEvents : ADXExcelWorksheetEvents
        {
            public SheetEvents(ADXAddinModule module) : base(module) { }
            /// <summary>
            /// Casts target to Range, so the host must pass a Range for Change.
            /// </summary>
            public override void ProcessChange(object target) { Console.WriteLine("  sheet events: Change " + ((Range)target).Address); }
            /// <summary>
            /// Setting Cancel here is what makes the right-click line in Run print true for the
            /// host's cancel.
            /// </summary>
            public override void ProcessBeforeRightClick(object target, ADXCancelEventArgs e) { e.Cancel = true; }
            /// <summary>
            /// The remaining overrides are empty, so those sheet events are received and ignored.
            /// </summary>
            public override void ProcessSelectionChange(object target) { }
            public override void ProcessBeforeDoubleClick(object target, int elementID, int arg1, int arg2, ADXCancelEventArgs e) { }
            public override void ProcessActivate() { }
            public override void ProcessDeactivate() { }
            public override void ProcessCalculate() { }
            public override void ProcessFollowHyperlink(object target) { }
            public override void ProcessPivotTableUpdate(object target) { }
            public override void ProcessResize() { }
            public override void ProcessMouseDown(int button, int shift, int x, int y) { }
            public override void ProcessMouseUp(int button, int shift, int x, int y) { }
            public override void ProcessMouseMove(int button, int shift, int x, int y) { }
            public override void ProcessDragPlot() { }
            public override void ProcessDragOver() { }
            public override void ProcessSelect(int elementID, int arg1, int arg2) { }
            public override void ProcessSeriesChange(int seriesIndex, int pointIndex) { }
        }

        /// <summary>
        /// Each call builds a fresh module, so handlers attached for one host never stay on the
        /// module used for the next.
        /// </summary>
        private static SampleModule Connect(OfficeApplication host)
        {
            SampleModule module = new SampleModule();
            host.Connect(module, Program.ProgID, ext_ConnectMode.ext_cm_Startup);
            Console.WriteLine("{0}:", host.Name);
            return module;
        }

        internal static void Run()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            SampleModule module = Connect(excel);
            Worksheet sheet = new Worksheet(new Workbook("Book1"), "Sheet1");
            // These handlers are attached after Connect; they only need to be in place before
            // Raise.
            module.ExcelEvents.SheetChange += (s, changed, range) => Console.WriteLine("  SheetChange {0}!{1}", ((Worksheet)changed).Name, ((Range)range).Address);
            module.ExcelEvents.WorkbookBeforeClose += (s, e) => { Console.WriteLine("  WorkbookBeforeClose {0}: cancel", ((Workbook)e.HostObj).Name); e.Cancel = true; };
            excel.Raise("SheetChange", sheet, sheet.Range("A1"));
            // Raise gets the workbook (sheet.Parent) and false for cancel; element 1 of its result
            // is that cancel slot after the handler sets it, so true is expected.
            Console.WriteLine("  the host got cancel = " + excel.Raise("WorkbookBeforeClose", sheet.Parent, false)[1]);
            SheetEvents sheetEvents = new SheetEvents(module);
            // ConnectTo ties SheetEvents to this one sheet, and its return value is printed as the
            // connection result.
            Console.WriteLine("  sheet events connected: " + sheetEvents.ConnectTo(sheet, false));
            // Raised on the sheet rather than the application, so it reaches
            // SheetEvents.ProcessChange with B2.
            sheet.Raise("Change", sheet.Range("B2"));
            Console.WriteLine("  the host got cancel = " + sheet.Raise("BeforeRightClick", sheet.Range("B2"), false)[1] + " for a right-click");
            excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);

            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            module = Connect(outlook);
            // The mail's parent folders are built by hand, Inbox inside Mailbox.
            MailItem mail = new MailItem(new Folder(new Folder(new object(), "Mailbox", "1"), "Inbox", "2"), "Hello");
            module.OutlookEvents.ItemSend += (s, e) => { Console.WriteLine("  ItemSend {0}: cancel", ((MailItem)e.Item).Subject); e.Cancel = true; };
            module.OutlookEvents.NewInspector += (s, inspector, folder) => Console.WriteLine("  NewInspector in " + folder);
            module.OutlookEvents.ReminderFire += (s, reminder) => Console.WriteLine("  ReminderFire " + reminder);
            Console.WriteLine("  the host got cancel = " + outlook.Raise("ItemSend", mail, false)[1]);
            // No Raise call is made for NewInspector; adding the inspector to outlook.Inspectors
            // is the step expected to raise it.
            outlook.Inspectors.Add(new Inspector(outlook, mail));
            // ReminderFire is raised on the Reminders collection, not on the application.
            outlook.Reminders.Raise("ReminderFire", "Meeting at 10:00");
            outlook.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);

            OfficeApplication powerPoint = new OfficeApplication("Microsoft PowerPoint", "16.0");
            module = Connect(powerPoint);
            module.PowerPointEvents.PresentationBeforeClose += (s, e) => { Console.WriteLine("  PresentationBeforeClose {0}: cancel", e.Presentation); e.Cancel = true; };
            Console.WriteLine("  the host got cancel = " + powerPoint.Raise("PresentationBeforeClose", "Deck.pptx", false)[1]);
            powerPoint.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);

            OfficeApplication project = new OfficeApplication("Microsoft Project", "16.0");
            module = Connect(project);
            module.ProjectEvents.ProjectBeforeTaskDelete += (s, e) => { Console.WriteLine("  ProjectBeforeTaskDelete {0}: cancel", e.HostObj); e.Cancel = true; };
            Console.WriteLine("  the host got cancel = " + project.Raise("ProjectBeforeTaskDelete", "Task 1", false)[1]);
            project.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);

            OfficeApplication oneNote = new OfficeApplication("Microsoft OneNote", "16.0");
            module = Connect(oneNote);
            module.OneNoteEvents.OnHierarchyChange += (s, page) => Console.WriteLine("  OnHierarchyChange " + page);
            oneNote.Raise("OnHierarchyChange", "{page-1}");
            oneNote.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);

            OfficeApplication visio = new OfficeApplication("Microsoft Visio", "16.0");
            module = Connect(visio);
            module.VisioEvents.QueryCancelDocumentClose += (s, e) => { Console.WriteLine("  QueryCancelDocumentClose {0}: cancel", e.HostObj); e.Cancel = true; };
            // For Visio the cancel decision comes back directly from Query instead of from an
            // argument slot.
            Console.WriteLine("  the host got cancel = " + visio.Query("QueryCancelDocumentClose", "Drawing1.vsdx"));
            visio.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
        }
    }
}
