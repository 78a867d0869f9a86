/*
 * Tests check that events raised by the fake host objects reach the handlers a module subscribes,
 * both on its application-level event components and on event classes attached to one worksheet,
 * chart or mail item. Each test connects a fresh module through Connect, subscribes handlers, then
 * calls Raise. Raise returns the argument array as it stands after the handlers ran, so a test
 * reads the cancel flag back from its index. The last test shows a throwing handler: the host
 * keeps its original cancel value, and the exception reaches the module's OnError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Extensibility;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    public class EventTests
    {
        /// <summary>A module with one event component of each host.</summary>
        private class EventsModule : ADXAddinModule
        {
            /// <summary>
            /// Container passed to every event component's constructor, so all six components share
            /// one owner.
            /// </summary>
            private readonly IContainer components = new Container();
            public readonly ADXExcelAppEvents Excel;
            public readonly ADXOutlookAppEvents Outlook;
            public readonly ADXPowerPointAppEvents PowerPoint;
            public readonly ADXProjectAppEvents Project;
            public readonly ADXOneNoteAppEvents OneNote;
            public readonly ADXVisioAppEvents Visio;

            public EventsModule()
            {
                Excel = new ADXExcelAppEvents(components);
                Outlook = new ADXOutlookAppEvents(components);
                // Only the Outlook component gets an explicit HandledOutlookEvents value; the
                // other five keep whatever their constructors set.
                Outlook.HandleEvents = new ADXOutlookAppEvents.HandledOutlookEvents(false, true, true);
                PowerPoint = new ADXPowerPointAppEvents(components);
                Project = new ADXProjectAppEvents(components);
                OneNote = new ADXOneNoteAppEvents(components);
                Visio = new ADXVisioAppEvents(components);
            }
        }

        /// <summary>
        /// Builds a new EventsModule and connects it as a startup add-in with the same progid for
        /// every host. It returns the module so the caller can subscribe handlers after the
        /// connection exists.
        /// </summary>
        private static EventsModule Connect(OfficeApplication host)
        {
            EventsModule module = new EventsModule();
            host.Connect(module, "ObroVik.Tests.EventsModule", ext_ConnectMode.ext_cm_Startup);
            return module;
        }

        /// <summary>
        /// Overrides the full set of Process methods, but only three do anything. Change records
        /// the range address, BeforeRightClick cancels, and Activate counts calls. The test
        /// attaches the same instance to a Worksheet and then to a Chart.
        /// </summary>
        private class SheetEvents : ADXExcelWorksheetEvents
        {
            public readonly List<string> Changes = new List<string>();

            public SheetEvents(ADXAddinModule module) : base(module) { }
            /// <summary>
            /// Assumes the target is a Range; any other object would fail the cast.
            /// </summary>
            public override void ProcessChange(object target) { Changes.Add(((Range)target).Address); }
            public override void ProcessBeforeRightClick(object target, ADXCancelEventArgs e) { e.Cancel = true; }
            public override void ProcessSelectionChange(object target) { }
            public override void ProcessBeforeDoubleClick(object target, int elementID, int arg1, int arg2, ADXCancelEventArgs e) { }
            public int Activations;
            public override void ProcessActivate() { Activations++; }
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

        [Fact]
        public void ExcelApplicationAndWorksheetEventsReachTheirHandlersAndCancelGoesBack()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            EventsModule module = Connect(excel);
            Worksheet sheet = new Worksheet(new Workbook("Book1"), "Sheet1");
            List<string> seen = new List<string>();
            // The handler casts both arguments, so it expects a Worksheet and a Range. Raising
            // with Sheet1 and A1 records "Sheet1!A1".
            module.Excel.SheetChange += (s, changed, range) => seen.Add(((Worksheet)changed).Name + "!" + ((Range)range).Address);
            // Cancels only for the workbook named Book1, which is the parent of the sheet built
            // above.
            module.Excel.WorkbookBeforeClose += (s, e) => e.Cancel = ((Workbook)e.HostObj).Name == "Book1";

            excel.Raise("SheetChange", sheet, sheet.Range("A1"));
            // The returned array is {workbook, cancel}. The cancel flag goes in as false and comes
            // back true because the handler matched Book1.
            Assert.Equal(new object[] { sheet.Parent, true }, excel.Raise("WorkbookBeforeClose", sheet.Parent, false));
            Assert.Equal(new[] { "Sheet1!A1" }, seen);

            SheetEvents sheetEvents = new SheetEvents(module);
            // ConnectTo returns true once the sheet's events are wired to this instance.
            Assert.True(sheetEvents.ConnectTo(sheet, false));
            sheet.Raise("Change", sheet.Range("B2"));
            // Index 1 of the BeforeRightClick arguments is the cancel flag set by
            // ProcessBeforeRightClick.
            Assert.True((bool)sheet.Raise("BeforeRightClick", sheet.Range("B2"), false)[1]);
            Assert.Equal(new[] { "B2" }, sheetEvents.Changes);
            Chart chart = new Chart("Chart1");
            // The same SheetEvents instance is connected a second time, now to a Chart.
            // ProcessActivate then runs for the chart's Activate, which brings Activations to 1.
            Assert.True(sheetEvents.ConnectTo(chart, false));
            chart.Raise("Activate");
            Assert.Equal(1, sheetEvents.Activations);

            excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
            // After a host-shutdown disconnect, the host reports that no event sinks remain.
            Assert.Equal(0, excel.SinkCount);
        }

        /// <summary>
        /// Overrides every item Process method, but only Send does anything: it cancels.
        /// </summary>
        private class MailEvents : ADXOutlookItemEvents
        {
            public MailEvents(ADXAddinModule module) : base(module) { }
            public override void ProcessSend(ADXCancelEventArgs e) { e.Cancel = true; }
            public override void ProcessOpen(ADXCancelEventArgs e) { }
            public override void ProcessCustomAction(object action, object response, ADXCancelEventArgs e) { }
            public override void ProcessCustomPropertyChange(string name) { }
            public override void ProcessForward(object forward, ADXCancelEventArgs e) { }
            public override void ProcessClose(ADXCancelEventArgs e) { }
            public override void ProcessPropertyChange(string name) { }
            public override void ProcessRead() { }
            public override void ProcessReply(object response, ADXCancelEventArgs e) { }
            public override void ProcessReplyAll(object response, ADXCancelEventArgs e) { }
            public override void ProcessWrite(ADXCancelEventArgs e) { }
            public override void ProcessBeforeCheckNames(ADXCancelEventArgs e) { }
            public override void ProcessAttachmentAdd(object attachment) { }
            public override void ProcessAttachmentRead(object attachment) { }
            public override void ProcessBeforeAttachmentSave(object attachment, ADXCancelEventArgs e) { }
            public override void ProcessBeforeDelete(object item, ADXCancelEventArgs e) { }
            public override void ProcessAttachmentRemove(object attachment) { }
            public override void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e) { }
            public override void ProcessBeforeAttachmentPreview(object attachment, ADXCancelEventArgs e) { }
            public override void ProcessBeforeAttachmentRead(object attachment, ADXCancelEventArgs e) { }
            public override void ProcessBeforeAttachmentWriteToTempFile(object attachment, ADXCancelEventArgs e) { }
            public override void ProcessUnload() { }
            public override void ProcessBeforeAutoSave(ADXCancelEventArgs e) { }
            public override void ProcessBeforeRead() { }
            public override void ProcessAfterWrite() { }
            public override void ProcessReadComplete(ADXCancelEventArgs e) { }
        }

        [Fact]
        public void OutlookEventsReachTheirHandlersWithTheWindowAndFolder()
        {
            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            EventsModule module = Connect(outlook);
            Folder inbox = new Folder(new Folder(new object(), "Mailbox", "1"), "Inbox", "2");
            MailItem mail = new MailItem(inbox, "Hello");
            List<string> seen = new List<string>();
            module.Outlook.ItemSend += (s, e) => e.Cancel = true;
            module.Outlook.NewInspector += (s, inspector, folder) => seen.Add("new " + folder);
            module.Outlook.InspectorClose += (s, inspector, folder) => seen.Add("close " + folder);
            module.Outlook.NamespaceOptionPagesAdd += (s, pages, folder) => seen.Add("pages " + pages + " " + ((Folder)folder).Name);
            module.Outlook.ReminderFire += (s, reminder) => seen.Add("fire " + reminder);
            // Cancels only when the store being removed is the session's default store.
            module.Outlook.BeforeStoreRemove += (s, store, e) => e.Cancel = store == outlook.Session.DefaultStore;

            Assert.True((bool)outlook.Raise("ItemSend", mail, false)[1]);
            // Adding the inspector raises NewInspector, and closing it raises InspectorClose. The
            // folder argument turns into the string "Mailbox\Inbox", its path from the top folder.
            outlook.Inspectors.Add(new Inspector(outlook, mail)).Close();
            // Raised on the Session object, it reaches the module's NamespaceOptionPagesAdd
            // handler with the pages value and the folder.
            outlook.Session.Raise("OptionsPagesAdd", "Pages", inbox);
            outlook.Reminders.Raise("ReminderFire", "Meeting");
            // The Stores collection raises BeforeStoreRemove, and the cancel flag at index 1 comes
            // back true for the default store.
            Assert.True((bool)outlook.Session.Stores.Raise("BeforeStoreRemove", outlook.Session.DefaultStore, false)[1]);
            Assert.Equal(new[] { @"new Mailbox\Inbox", @"close Mailbox\Inbox", "pages Pages Inbox", "fire Meeting" }, seen);

            MailEvents mailEvents = new MailEvents(module);
            Assert.True(mailEvents.ConnectTo(mail, false));
            // Send carries only the cancel flag, so here it sits at index 0. It comes back true
            // from MailEvents.ProcessSend.
            Assert.True((bool)mail.Raise("Send", false)[0]);
        }

        /// <summary>
        /// Each host gets its own freshly connected module, and the test uses only the matching
        /// component of each.
        /// </summary>
        [Fact]
        public void PowerPointProjectOneNoteAndVisioEventsReachTheirHandlers()
        {
            List<string> seen = new List<string>();
            OfficeApplication powerPoint = new OfficeApplication("Microsoft PowerPoint", "16.0");
            Connect(powerPoint).PowerPoint.PresentationBeforeClose += (s, e) => e.Cancel = true;
            Assert.True((bool)powerPoint.Raise("PresentationBeforeClose", "Deck", false)[1]);

            OfficeApplication project = new OfficeApplication("Microsoft Project", "16.0");
            // HostObj carries the raised argument itself, here the string "Task 1", so the handler
            // can compare it directly.
            Connect(project).Project.ProjectBeforeTaskDelete += (s, e) => e.Cancel = (string)e.HostObj == "Task 1";
            Assert.True((bool)project.Raise("ProjectBeforeTaskDelete", "Task 1", false)[1]);

            OfficeApplication oneNote = new OfficeApplication("Microsoft OneNote", "16.0");
            Connect(oneNote).OneNote.OnHierarchyChange += (s, page) => seen.Add(page);
            oneNote.Raise("OnHierarchyChange", "page-1");

            OfficeApplication visio = new OfficeApplication("Microsoft Visio", "16.0");
            Connect(visio).Visio.QueryCancelDocumentClose += (s, e) => e.Cancel = true;
            // Visio's query event goes through Query rather than Raise, and Query returns the
            // cancel value the handler set.
            Assert.Equal(true, visio.Query("QueryCancelDocumentClose", "Drawing1"));
            Assert.Equal(new[] { "page-1" }, seen);
        }

        [Fact]
        public void HandlerExceptionGoesToOnErrorAndTheHostKeepsItsCancel()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            EventsModule module = Connect(excel);
            List<Exception> errors = new List<Exception>();
            module.OnError += (s, e) => errors.Add(e.ADXError);
            // The handler sets Cancel before throwing. The assertion below shows that this change
            // does not reach the host.
            module.Excel.WorkbookBeforeClose += (s, e) => { e.Cancel = true; throw new InvalidOperationException("handler"); };

            Assert.False((bool)excel.Raise("WorkbookBeforeClose", new Workbook("Book1"), false)[1]);
            // OnError receives an ADXExternalException, and its InnerException is the handler's
            // own exception.
            Assert.Equal("handler", Assert.IsType<ADXExternalException>(Assert.Single(errors)).InnerException.Message);
        }
    }
}
