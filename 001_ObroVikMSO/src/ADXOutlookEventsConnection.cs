/*
 * Subscribes one ADXOutlookAppEvents component to Outlook's application, window and session event
 * sources, and keeps each sink whose Advise succeeded in a single list. Connect builds the first
 * sinks in a fixed order; after that, the Explorers and Inspectors sinks add a sink for every
 * window opened later, and each window's sink removes itself when its window closes. Every sink
 * forwards its events to a Do method of the component, passing along the window it watches, which
 * it holds as SourceObj. Dispose disposes all sinks still in the list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Connects an ADXOutlookAppEvents component to Outlook: the application's events, the
    /// Explorers and Inspectors collections, and each explorer and inspector window, those open at
    /// connection and those opened later, until the window closes; the session's events, and the
    /// Reminders and the session's Stores collections when the component handles their events.
    /// </summary>
    internal sealed class ADXOutlookEventsConnection : IDisposable
    {
        private readonly ADXAddinModule module;
        private readonly ADXOutlookAppEvents events;
        /// <summary>
        /// Holds every advised sink, whether made in Connect or added when a window opens; a
        /// window's sink leaves on Close, and the rest stay until Dispose.
        /// </summary>
        private readonly List<ADXEventSink> sinks = new List<ADXEventSink>();

        /// <summary>
        /// Only stores both references; no sink exists until Connect runs.
        /// </summary>
        internal ADXOutlookEventsConnection(ADXAddinModule module, ADXOutlookAppEvents events)
        {
            this.module = module;
            this.events = events;
        }

        /// <summary>
        /// Expects Outlook's Application object. The application sink is advised with own false;
        /// the collections, the session and the explorers already open use own true; windows opened
        /// later are advised with own false by their collection's sink.
        /// </summary>
        internal void Connect(object application)
        {
            Add(new ADXOutlookAppEvents_SinkHelper(module, events), application, false);
            // The Explorers collection is fetched once and used both for its own sink and to reach
            // the windows that are already open.
            object explorers = Globals.Get(application, "Explorers");
            Add(new ExplorersSink(this), explorers, true);
            Add(new InspectorsSink(this), Globals.Get(application, "Inspectors"), true);
            // Explorers are indexed from 1 to Count, so with two open windows the loop asks for
            // Item(1) and Item(2); with none, Count is 0 and no explorer sink is made.
            int count = Convert.ToInt32(Globals.Get(explorers, "Count"));
            for (int index = 1; index <= count; index++)
                Add(new ExplorerSink(this), Globals.Invoke(explorers, "Item", BindingFlags.InvokeMethod, index), true);
            // The session is fetched once because both the namespace sink and the Stores
            // collection come from it.
            object session = Globals.Get(application, "Session");
            Add(new NameSpaceSink(this), session, true);
            // Reminders and Stores are subscribed only when the component's HandleEvents flags ask
            // for them; otherwise their events never reach it.
            if (events.HandleEvents.Reminders)
                Add(new RemindersSink(this), Globals.Get(application, "Reminders"), true);
            if (events.HandleEvents.Stores)
                Add(new StoresSink(this), Globals.Get(session, "Stores"), true);
        }

        /// <summary>
        /// A sink whose Advise returns false is dropped here and never listed, so Remove and
        /// Dispose only ever see sinks that connected.
        /// </summary>
        private void Add(ADXEventSink sink, object source, bool own)
        {
            if (sink.Advise(source, own))
                sinks.Add(sink);
        }

        /// <summary>
        /// Disposes the sink before dropping it; List.Remove on a sink that is not in the list does
        /// nothing and returns false.
        /// </summary>
        private void Remove(ADXEventSink sink)
        {
            sink.Dispose();
            sinks.Remove(sink);
        }

        /// <summary>The full name of the folder of the inspector's item; empty when it has none.</summary>
        private string GetFolderName(object inspector)
        {
            // Any exception on the way, from reading CurrentItem, its Parent or the folder's full
            // name, is swallowed and gives an empty name, so opening an inspector still raises its
            // event.
            try
            {
                return module.GetFullFolderName(Globals.Get(Globals.Get(inspector, "CurrentItem"), "Parent"), false);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public void Dispose()
        {
            // Walks a copy because Remove changes the list, and changing a List while foreach
            // walks it throws InvalidOperationException.
            foreach (ADXEventSink sink in sinks.ToArray())
                Remove(sink);
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class ExplorersSink : ADXEventSink, IOutlookExplorersEvents
        {
            private readonly ADXOutlookEventsConnection connection;

            internal ExplorersSink(ADXOutlookEventsConnection connection)
                : base(connection.module)
            {
                this.connection = connection;
            }

            /// <summary>
            /// Each sink class returns its own fixed GUID string to its ADXEventSink base; the
            /// value is used as is.
            /// </summary>
            protected override string GetGUID()
            {
                return "00063078-0000-0000-C000-000000000046";
            }

            /// <summary>
            /// The component hears of the window first and only then is the window's own sink
            /// advised, so NewExplorer reaches it before any event of that window.
            /// </summary>
            void IOutlookExplorersEvents.NewExplorer(object explorer)
            {
                connection.events.DoNewExplorer(explorer);
                connection.Add(new ExplorerSink(connection), explorer, false);
            }
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class InspectorsSink : ADXEventSink, IOutlookInspectorsEvents
        {
            private readonly ADXOutlookEventsConnection connection;

            internal InspectorsSink(ADXOutlookEventsConnection connection)
                : base(connection.module)
            {
                this.connection = connection;
            }

            protected override string GetGUID()
            {
                return "00063079-0000-0000-C000-000000000046";
            }

            void IOutlookInspectorsEvents.NewInspector(object inspector)
            {
                // The folder name is worked out once here and stored in the window's sink, so
                // Activate, Deactivate and Close report the folder the item was in when the
                // inspector opened.
                string folderName = connection.GetFolderName(inspector);
                connection.events.DoNewInspector(inspector, folderName);
                connection.Add(new InspectorSink(connection, folderName), inspector, false);
            }
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class NameSpaceSink : ADXEventSink, IOutlookNameSpaceEvents
        {
            private readonly ADXOutlookAppEvents events;

            internal NameSpaceSink(ADXOutlookEventsConnection connection)
                : base(connection.module)
            {
                events = connection.events;
            }

            protected override string GetGUID()
            {
                return "0006308C-0000-0000-C000-000000000046";
            }

            /// <summary>
            /// Namespace events have no window, so they are handed on with only their own
            /// arguments.
            /// </summary>
            void IOutlookNameSpaceEvents.OptionsPagesAdd(object pages, object folder)
            {
                events.DoNamespaceOptionPagesAdd(pages, folder);
            }

            void IOutlookNameSpaceEvents.AutoDiscoverComplete()
            {
                events.DoAutoDiscoverComplete();
            }
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class RemindersSink : ADXEventSink, IOutlookRemindersEvents
        {
            private readonly ADXOutlookAppEvents events;

            internal RemindersSink(ADXOutlookEventsConnection connection)
                : base(connection.module)
            {
                events = connection.events;
            }

            protected override string GetGUID()
            {
                return "000630B2-0000-0000-C000-000000000046";
            }

            /// <summary>
            /// Cancel is passed by reference, so a value the component sets reaches Outlook when
            /// this method returns; BeforeStoreRemove below works the same way.
            /// </summary>
            void IOutlookRemindersEvents.BeforeReminderShow(ref bool cancel)
            {
                events.DoBeforeReminderShow(ref cancel);
            }

            void IOutlookRemindersEvents.ReminderAdd(object reminderObject)
            {
                events.DoReminderAdd(reminderObject);
            }

            void IOutlookRemindersEvents.ReminderChange(object reminderObject)
            {
                events.DoReminderChange(reminderObject);
            }

            void IOutlookRemindersEvents.ReminderFire(object reminderObject)
            {
                events.DoReminderFire(reminderObject);
            }

            void IOutlookRemindersEvents.ReminderRemove()
            {
                events.DoReminderRemove();
            }

            void IOutlookRemindersEvents.Snooze(object reminderObject)
            {
                events.DoSnooze(reminderObject);
            }
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class StoresSink : ADXEventSink, IOutlookStoresEvents
        {
            private readonly ADXOutlookAppEvents events;

            internal StoresSink(ADXOutlookEventsConnection connection)
                : base(connection.module)
            {
                events = connection.events;
            }

            protected override string GetGUID()
            {
                return "000630F6-0000-0000-C000-000000000046";
            }

            void IOutlookStoresEvents.BeforeStoreRemove(object store, ref bool cancel)
            {
                events.DoBeforeStoreRemove(store, ref cancel);
            }

            void IOutlookStoresEvents.StoreAdd(object store)
            {
                events.DoStoreAdd(store);
            }
        }

        /// <summary>The events of one explorer window, handed on with the window.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class ExplorerSink : ADXEventSink, IExplorerEvents_10
        {
            private readonly ADXOutlookEventsConnection connection;
            private readonly ADXOutlookAppEvents events;

            internal ExplorerSink(ADXOutlookEventsConnection connection)
                : base(connection.module)
            {
                this.connection = connection;
                events = connection.events;
            }

            protected override string GetGUID()
            {
                return "0006300F-0000-0000-C000-000000000046";
            }

            /// <summary>
            /// The members of this interface that return int give back 0 after the component's
            /// handler has run; the void members return nothing.
            /// </summary>
            int IExplorerEvents_10.Activate()
            {
                events.DoExplorerActivate(SourceObj);
                return 0;
            }

            int IExplorerEvents_10.FolderSwitch()
            {
                events.DoExplorerFolderSwitch(SourceObj);
                return 0;
            }

            int IExplorerEvents_10.BeforeFolderSwitch(object newFolder, ref bool cancel)
            {
                events.DoExplorerBeforeFolderSwitch(SourceObj, newFolder, ref cancel);
                return 0;
            }

            int IExplorerEvents_10.ViewSwitch()
            {
                events.DoExplorerViewSwitch(SourceObj);
                return 0;
            }

            int IExplorerEvents_10.BeforeViewSwitch(object newView, ref bool cancel)
            {
                events.DoExplorerBeforeViewSwitch(SourceObj, newView, ref cancel);
                return 0;
            }

            int IExplorerEvents_10.Deactivate()
            {
                events.DoExplorerDeactivate(SourceObj);
                return 0;
            }

            int IExplorerEvents_10.SelectionChange()
            {
                events.DoExplorerSelectionChange(SourceObj);
                return 0;
            }

            /// <summary>
            /// The handlers run first and the sink is disposed and taken out of the list
            /// afterwards, so the close is reported while the sink is still connected.
            /// </summary>
            int IExplorerEvents_10.Close()
            {
                events.DoExplorerClose(SourceObj);
                connection.Remove(this);
                return 0;
            }

            int IExplorerEvents_10.BeforeMaximize(ref bool cancel)
            {
                events.DoExplorerBeforeMaximize(SourceObj, ref cancel);
                return 0;
            }

            int IExplorerEvents_10.BeforeMinimize(ref bool cancel)
            {
                events.DoExplorerBeforeMinimize(SourceObj, ref cancel);
                return 0;
            }

            int IExplorerEvents_10.BeforeMove(ref bool cancel)
            {
                events.DoExplorerBeforeMove(SourceObj, ref cancel);
                return 0;
            }

            int IExplorerEvents_10.BeforeSize(ref bool cancel)
            {
                events.DoExplorerBeforeSize(SourceObj, ref cancel);
                return 0;
            }

            void IExplorerEvents_10.BeforeItemCopy(ref bool cancel)
            {
                events.DoExplorerBeforeItemCopy(SourceObj, ref cancel);
            }

            void IExplorerEvents_10.BeforeItemCut(ref bool cancel)
            {
                events.DoExplorerBeforeItemCut(SourceObj, ref cancel);
            }

            /// <summary>
            /// Unlike the members around it, this hands on the clipboard content and the folder
            /// rather than the explorer window.
            /// </summary>
            void IExplorerEvents_10.BeforeItemPaste(object clipboardContent, object folder, ref bool cancel)
            {
                events.DoExplorerBeforeItemPaste(clipboardContent, folder, ref cancel);
            }

            void IExplorerEvents_10.AttachmentSelectionChange()
            {
                events.DoExplorerAttachmentSelectionChange(SourceObj);
            }

            /// <summary>
            /// Raises both the plain and the Ex event for every inline response, plain first; only
            /// the Ex event also gets the explorer.
            /// </summary>
            void IExplorerEvents_10.InlineResponse(object Item)
            {
                events.DoInlineResponse(Item);
                events.DoInlineResponseEx(Item, SourceObj);
            }

            void IExplorerEvents_10.InlineResponseClose()
            {
                // The close brings no item, so the plain event gets no arguments and the Ex event
                // gets only the explorer.
                events.DoInlineResponseClose();
                events.DoInlineResponseCloseEx(SourceObj);
            }
        }

        /// <summary>The events of one inspector window, handed on with the window and its item's folder.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class InspectorSink : ADXEventSink, IOutlookInspectorEvents
        {
            private readonly ADXOutlookEventsConnection connection;
            private readonly ADXOutlookAppEvents events;
            private readonly string folderName;

            internal InspectorSink(ADXOutlookEventsConnection connection, string folderName)
                : base(connection.module)
            {
                this.connection = connection;
                events = connection.events;
                this.folderName = folderName;
            }

            protected override string GetGUID()
            {
                return "0006302A-0000-0000-C000-000000000046";
            }

            /// <summary>
            /// Activate and Deactivate pass the folder name saved when the inspector opened, not
            /// one read now.
            /// </summary>
            void IOutlookInspectorEvents.Activate()
            {
                events.DoInspectorActivate(SourceObj, folderName);
            }

            void IOutlookInspectorEvents.Deactivate()
            {
                events.DoInspectorDeactivate(SourceObj, folderName);
            }

            void IOutlookInspectorEvents.Close()
            {
                // Stays 0 when the current item or its Class cannot be read, so the close is still
                // reported, with 0 as the class.
                int itemClass = 0;
                try
                {
                    itemClass = Convert.ToInt32(Globals.Get(Globals.Get(SourceObj, "CurrentItem"), "Class"));
                }
                catch (Exception)
                {
                }
                events.DoInspectorClose(SourceObj, folderName, itemClass);
                // Removed after the handler, as for explorers, so an inspector window's sink lives
                // from NewInspector until Close.
                connection.Remove(this);
            }

            void IOutlookInspectorEvents.BeforeMaximize(ref bool cancel)
            {
                events.DoInspectorBeforeMaximize(SourceObj, ref cancel);
            }

            void IOutlookInspectorEvents.BeforeMinimize(ref bool cancel)
            {
                events.DoInspectorBeforeMinimize(SourceObj, ref cancel);
            }

            void IOutlookInspectorEvents.BeforeMove(ref bool cancel)
            {
                events.DoInspectorBeforeMove(SourceObj, ref cancel);
            }

            void IOutlookInspectorEvents.BeforeSize(ref bool cancel)
            {
                events.DoInspectorBeforeSize(SourceObj, ref cancel);
            }

            /// <summary>
            /// The page name is passed by reference, so a name the component writes back is the one
            /// Outlook receives.
            /// </summary>
            void IOutlookInspectorEvents.PageChange(ref string activePageName)
            {
                events.DoPageChange(SourceObj, ref activePageName);
            }

            void IOutlookInspectorEvents.AttachmentSelectionChange()
            {
                events.DoInspectorAttachmentSelectionChange(SourceObj);
            }
        }
    }
}
