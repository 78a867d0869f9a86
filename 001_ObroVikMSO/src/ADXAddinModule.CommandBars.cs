/*
 * Ties the module's command-bar components to the host. ConnectCommandBars sorts the components
 * into cmdByIndex and builtInControls. Outside Outlook they connect once to the application's
 * CommandBars. In Outlook, sinks on Explorers and Inspectors connect them to each new window, and
 * the open explorers are connected at once. Window sinks live in commandBarSinks so a window's
 * close can save positions and drop its sink. DisconnectCommandBars disposes the remaining sinks
 * before saving and releasing everything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's command bars in the host: each bar (cmdByIndex) and built-in control is connected
    /// to the host's command bars when the module connects, and let go when it disconnects. In
    /// Outlook the bars go to each explorer window (inspector bars to each inspector window); the
    /// positions of the temporary bars are read back when a window opens and saved when it closes,
    /// and the bars and controls follow the item type of the folder or item shown.
    /// </summary>
    public partial class ADXAddinModule
    {
        /// <summary>
        /// Filled at connection and cleared, together with cmdByIndex, when the module disconnects.
        /// </summary>
        private readonly List<ADXBuiltInControl> builtInControls = new List<ADXBuiltInControl>();
        /// <summary>
        /// Only sinks whose Advise succeeded are added; each leaves the list when its window closes
        /// or on disconnect.
        /// </summary>
        private readonly List<ADXEventSink> commandBarSinks = new List<ADXEventSink>();

        /// <summary>
        /// With connect false it only tears down; otherwise only command bars and built-in controls
        /// are kept from the given components.
        /// </summary>
        private void ConnectCommandBars(bool connect, List<IComponent> components)
        {
            if (!connect)
            {
                DisconnectCommandBars();
                return;
            }
            foreach (IComponent component in components)
            {
                if (component is ADXCommandBar)
                    cmdByIndex.Add(component);
                else if (component is ADXBuiltInControl)
                    builtInControls.Add((ADXBuiltInControl)component);
            }
            // With neither kind of component there is nothing to connect, so no ProgID lookup or
            // window sink is set up.
            if (cmdByIndex.Count == 0 && builtInControls.Count == 0)
                return;
            GetProgID();
            try
            {
                // Both collection sinks are advised before the open explorers are walked, so
                // windows opened later still get bars. Explorers are indexed 1 to Count, and open
                // inspectors are not connected here, only those the Inspectors sink reports.
                if (applicationType == ADXOfficeHostApp.ohaOutlook)
                {
                    object explorers = Globals.Get(hostApplication, "Explorers");
                    AdviseWindows(new NewWindowSink(this, false), explorers);
                    AdviseWindows(new NewWindowSink(this, true), Globals.Get(hostApplication, "Inspectors"));
                    int count = Convert.ToInt32(Globals.Get(explorers, "Count"));
                    for (int index = 1; index <= count; index++)
                        ConnectExplorer(Globals.Invoke(explorers, "Item", BindingFlags.InvokeMethod, index));
                }
                else
                {
                    // When the host exposes no command bars, nothing is connected and no error is
                    // reported.
                    object commandBars = GetAppCommandBars();
                    if (commandBars != null)
                        ConnectBars(commandBars, false);
                }
            }
            catch (Exception e)
            {
                // A failure goes to DoError instead of propagating out of the connection.
                DoError(this, e);
            }
        }

        private void DisconnectCommandBars()
        {
            // Sinks are disposed first, so window events stop before the bars are torn down.
            foreach (ADXEventSink sink in commandBarSinks)
                sink.Dispose();
            commandBarSinks.Clear();
            // Positions are saved while the bars are still connected, and built-in controls are
            // released before the bars.
            if (applicationType == ADXOfficeHostApp.ohaOutlook && cmdByIndex.Count > 0)
                SaveExplCommandBars();
            foreach (ADXBuiltInControl control in builtInControls)
                control.Disconnect(false);
            foreach (ADXCommandBar bar in cmdByIndex)
                bar.Disconnect(true);
            builtInControls.Clear();
            cmdByIndex.Clear();
        }

        /// <summary>Connects the bars of a window (the inspector bars, or the others) and the built-in controls on them.</summary>
        private void ConnectBars(object commandBars, bool inspector)
        {
            // A bar connects only if its inspector kind matches the window, and explorer bars are
            // also skipped outside Outlook. For example, in Excel with inspector false a plain
            // ADXCommandBar connects but an ADXOlExplorerCommandBar does not.
            foreach (ADXCommandBar bar in cmdByIndex)
            {
                if ((bar is ADXOlInspectorCommandBar) != inspector || (bar is ADXOlExplorerCommandBar && applicationType != ADXOfficeHostApp.ohaOutlook))
                    continue;
                try
                {
                    bar.Connect(this, commandBars);
                }
                catch (Exception e)
                {
                    // Errors are reported per bar, so one failing bar does not stop the rest.
                    DoError(bar, e);
                }
            }
            foreach (ADXBuiltInControl control in builtInControls)
            {
                // A built-in control follows the kind of bar it belongs to, so it connects in the
                // same windows as that bar.
                if ((control.CommandBar is ADXOlInspectorCommandBar) != inspector)
                    continue;
                try
                {
                    control.Connect(this, commandBars);
                }
                catch (Exception e)
                {
                    DoError(control, e);
                }
            }
        }

        private void AdviseWindows(ADXEventSink sink, object source)
        {
            // A sink that fails to advise is dropped instead of being kept for disposal.
            if (sink.Advise(source, false))
                commandBarSinks.Add(sink);
        }

        private void ConnectExplorer(object explorer)
        {
            // Bars are connected to the window's CommandBars before their saved positions load;
            // the sink then watches folder switches and close, and the current folder sets
            // visibility.
            ConnectBars(Globals.Get(explorer, "CommandBars"), false);
            LoadExplCommandBars();
            AdviseWindows(new ExplorerSink(this), explorer);
            ExplorerFolderSwitch(explorer);
        }

        /// <summary>Shows the explorer bars and their controls for the item type of the folder shown.</summary>
        private void ExplorerFolderSwitch(object explorer)
        {
            object folder = Globals.Get(explorer, "CurrentFolder");
            // With no current folder every bar is left as it is.
            if (folder == null)
                return;
            int itemType = Convert.ToInt32(Globals.Get(folder, "DefaultItemType"));
            foreach (object bar in cmdByIndex)
            {
                ADXOlExplorerCommandBar explorerBar = bar as ADXOlExplorerCommandBar;
                if (explorerBar == null)
                    continue;
                // olUnknown means no item-type filter, so the bar shows in every folder; otherwise
                // CheckOlExplorerItemTypes decides. The controls are scanned even when the bar is
                // hidden.
                explorerBar.Show(explorerBar.ItemTypes == ADXOlItemTypes.olUnknown || CheckOlExplorerItemTypes(explorerBar.ItemTypes, itemType));
                ScanOlExplorerControls(itemType, explorerBar, explorerBar.Controls);
            }
        }

        /// <summary>The inspector bars go to a new inspector at their saved positions, shown for its item's type.</summary>
        private void ConnectInspector(object inspector)
        {
            // The item's Class is read once and reused to load positions, to map to an item type
            // and for the close sink.
            int itemClass = Convert.ToInt32(Globals.Get(Globals.Get(inspector, "CurrentItem"), "Class"));
            ConnectBars(Globals.Get(inspector, "CommandBars"), true);
            LoadInspCommandBars(itemClass);
            // For a class GetOlItemType does not map, itemType is -1 and goes to
            // CheckOlInspectorItemTypes as is.
            int itemType = GetOlItemType(itemClass);
            foreach (object bar in cmdByIndex)
            {
                ADXOlInspectorCommandBar inspectorBar = bar as ADXOlInspectorCommandBar;
                if (inspectorBar == null)
                    continue;
                inspectorBar.Show(inspectorBar.ItemTypes == ADXOlItemTypes.olUnknown || CheckOlInspectorItemTypes(inspectorBar.ItemTypes, itemType));
                ScanOlInspectorControls(itemType, inspectorBar, inspectorBar.Controls);
            }
            // The sink keeps itemClass so closing the window saves positions under the class they
            // were loaded for.
            AdviseWindows(new InspectorSink(this, itemClass), inspector);
        }

        /// <summary>The OlItemType of an item's Class (olMail is olMailItem, ...); -1 for another class.</summary>
        private static int GetOlItemType(int itemClass)
        {
            // Example: an item whose Class is olMail maps to olMailItem; any class outside the
            // eight cases returns -1.
            switch ((OutlookNativeObjectClasses)itemClass)
            {
                case OutlookNativeObjectClasses.olMail: return (int)OlItemType.olMailItem;
                case OutlookNativeObjectClasses.olAppointment: return (int)OlItemType.olAppointmentItem;
                case OutlookNativeObjectClasses.olContact: return (int)OlItemType.olContactItem;
                case OutlookNativeObjectClasses.olTask: return (int)OlItemType.olTaskItem;
                case OutlookNativeObjectClasses.olJournal: return (int)OlItemType.olJournalItem;
                case OutlookNativeObjectClasses.olNote: return (int)OlItemType.olNoteItem;
                case OutlookNativeObjectClasses.olPost: return (int)OlItemType.olPostItem;
                case OutlookNativeObjectClasses.olDistributionList: return (int)OlItemType.olDistributionListItem;
                default: return -1;
            }
        }

        private void RemoveWindowSink(ADXEventSink sink)
        {
            // Disposed before it leaves the list, so DisconnectCommandBars does not dispose a
            // closed window's sink again.
            sink.Dispose();
            commandBarSinks.Remove(sink);
        }

        /// <summary>Outlook's Explorers or Inspectors: a new window gets the module's bars.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class NewWindowSink : ADXEventSink, IOutlookExplorersEvents, IOutlookInspectorsEvents
        {
            /// <summary>
            /// Chooses both the event interface ID to advise and whether a new window connects as
            /// an inspector or an explorer.
            /// </summary>
            private readonly bool inspectors;

            internal NewWindowSink(ADXAddinModule module, bool inspectors)
                : base(module)
            {
                this.inspectors = inspectors;
            }

            protected override string GetGUID()
            {
                return inspectors ? "00063079-0000-0000-C000-000000000046" : "00063078-0000-0000-C000-000000000046";
            }

            void IOutlookExplorersEvents.NewExplorer(object explorer)
            {
                NewWindow(explorer);
            }

            void IOutlookInspectorsEvents.NewInspector(object inspector)
            {
                NewWindow(inspector);
            }

            /// <summary>
            /// A failure while connecting a new window goes to DoError, so the host's event call
            /// gets no exception.
            /// </summary>
            private void NewWindow(object window)
            {
                try
                {
                    if (inspectors)
                        module.ConnectInspector(window);
                    else
                        module.ConnectExplorer(window);
                }
                catch (Exception e)
                {
                    module.DoError(module, e);
                }
            }
        }

        /// <summary>An explorer window: its folder changes, and its bars' positions are saved as it closes.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class ExplorerSink : ADXEventSink, IExplorerEvents
        {
            internal ExplorerSink(ADXAddinModule module)
                : base(module)
            {
            }

            protected override string GetGUID()
            {
                return "0006304F-0000-0000-C000-000000000046";
            }

            void IExplorerEvents.FolderSwitch()
            {
                try
                {
                    // SourceObj is the explorer this sink was advised on, so only that window's
                    // bars follow its new folder.
                    module.ExplorerFolderSwitch(SourceObj);
                }
                catch (Exception e)
                {
                    module.DoError(module, e);
                }
            }

            void IExplorerEvents.Close()
            {
                // Positions are saved before the explorer's non-inspector bars disconnect, and
                // then the sink removes itself from the module's list.
                module.SaveExplCommandBars();
                foreach (ADXCommandBar bar in module.cmdByIndex)
                    if (!(bar is ADXOlInspectorCommandBar))
                        bar.Disconnect(false);
                module.RemoveWindowSink(this);
            }

            /// <summary>
            /// The other explorer events are received and ignored.
            /// </summary>
            void IExplorerEvents.Activate() { }
            void IExplorerEvents.BeforeFolderSwitch(object newFolder, ref bool cancel) { }
            void IExplorerEvents.ViewSwitch() { }
            void IExplorerEvents.BeforeViewSwitch(object newView, ref bool cancel) { }
            void IExplorerEvents.Deactivate() { }
            void IExplorerEvents.SelectionChange() { }
        }

        /// <summary>An inspector window: its bars' positions are saved for its item's class as it closes.</summary>
        [ClassInterface(ClassInterfaceType.None)]
        private sealed class InspectorSink : ADXEventSink, IOutlookInspectorEvents
        {
            private readonly int itemClass;

            internal InspectorSink(ADXAddinModule module, int itemClass)
                : base(module)
            {
                this.itemClass = itemClass;
            }

            protected override string GetGUID()
            {
                return "0006302A-0000-0000-C000-000000000046";
            }

            void IOutlookInspectorEvents.Close()
            {
                try
                {
                    // Saves this window's positions under the class captured when it opened. The
                    // sink is removed after the catch, so it goes even when saving fails.
                    module.SaveInspCommandBars((ICommandBars)Globals.Get(SourceObj, "CommandBars"), itemClass);
                }
                catch (Exception e)
                {
                    module.DoError(module, e);
                }
                module.RemoveWindowSink(this);
            }

            /// <summary>
            /// The remaining inspector events are received and ignored.
            /// </summary>
            void IOutlookInspectorEvents.Activate() { }
            void IOutlookInspectorEvents.Deactivate() { }
            void IOutlookInspectorEvents.BeforeMaximize(ref bool cancel) { }
            void IOutlookInspectorEvents.BeforeMinimize(ref bool cancel) { }
            void IOutlookInspectorEvents.BeforeMove(ref bool cancel) { }
            void IOutlookInspectorEvents.BeforeSize(ref bool cancel) { }
            void IOutlookInspectorEvents.PageChange(ref string activePageName) { }
            void IOutlookInspectorEvents.AttachmentSelectionChange() { }
        }
    }
}
