/*
 * Walks the sample module through a full lifetime in OfficeApplication hosts. Main registers the
 * module and prints its per-host registry keys, then connects a new module to Excel and drives its
 * ribbon. Next it connects another module to Outlook and prints its folder tree and mail-read
 * ribbon. After running the events, updater and command-bar demos, it unregisters and prints the
 * keys again. Report attaches the printing handlers and runs before Connect so the initialization
 * events are caught, and each module is disconnected before it is disposed.
 */
using System;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Win32;
using OfficeApp;

namespace ObroVik.MSO.Examples
{
    /// <summary>
    /// Does Office's part for the sample module: registers it, loads it into a stand-in Excel and
    /// a stand-in Outlook, works its ribbon, closes the hosts and unregisters it, printing what the
    /// module reports at each step.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Equals the ProgId attribute on SampleModule; the hosts connect under it, and
        /// PrintAddinKey builds the registry path from it.
        /// </summary>
        internal const string ProgID = "ObroVik.Sample.AddinModule";

        private static void Main()
        {
            Console.WriteLine("== Registration");
            // Registration comes before the key printout so the printed keys reflect it; the type
            // is unregistered at the end of Main and the keys are printed again.
            ADXAddinModule.ADXRegister(typeof(SampleModule));
            PrintAddinKey("Excel");
            PrintAddinKey("Outlook");

            Console.WriteLine("== Excel");
            SampleModule module = new SampleModule();
            Report(module);
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            excel.Connect(module, ProgID, ext_ConnectMode.ext_cm_Startup);
            // This ribbon ID asks for the Excel workbook ribbon, one of the two ribbons the sample
            // tab is marked for.
            Ribbon ribbon = excel.LoadRibbon("Microsoft.Excel.Workbook", new object());
            PrintRibbon(ribbon);
            module.HelloButton.Caption = "Hello again";
            // The caption is changed after the ribbon loaded, which shows the host's getLabel
            // callback reading the current value.
            Console.WriteLine("HelloButton.Caption = \"Hello again\": the host shows getLabel(helloButton) = " + ribbon.Shown("helloButton", "getLabel"));
            ribbon.Click("helloButton");
            // Fires onChange with a new text, which the NameBox handler from Report prints.
            ribbon.Invoke("nameBox", "onChange", "Ada");
            Console.WriteLine("ActivateRibbonTab(sampleTab) = " + module.ActivateRibbonTab("sampleTab") + ", active tab " + ribbon.ActiveTab);
            // A built-in FileSave control is added to the host's bars so GetRibbonControlCaption
            // has one to look up.
            excel.CommandBars.AddBuiltInControl("FileSave", "Save");
            Console.WriteLine("GetRibbonControlCaption(FileSave) = " + module.GetRibbonControlCaption("FileSave"));
            excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
            module.Dispose();

            Console.WriteLine("== Outlook");
            module = new SampleModule();
            Report(module);
            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            outlook.Connect(module, ProgID, ext_ConnectMode.ext_cm_Startup);
            // Starts from the default store's root folder, labelled Mailbox in the printed paths.
            PrintFolders(outlook.Session.DefaultStore.GetRootFolder(), "Mailbox");
            PrintRibbon(outlook.LoadRibbon("Microsoft.Outlook.Mail.Read", new object()));
            outlook.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
            module.Dispose();

            Console.WriteLine("== Events");
            EventsDemo.Run();

            Console.WriteLine("== Updater");
            UpdaterDemo.Run();
            Console.WriteLine("== Command bars");
            CommandBarsDemo.Run();

            Console.WriteLine("== Unregistration");
            ADXAddinModule.ADXUnregister(typeof(SampleModule));
            PrintAddinKey("Excel");
            PrintAddinKey("Outlook");
        }

        private static void Report(SampleModule module)
        {
            // The last value shows whether the tab's ribbon refers back to this module at
            // initialization time.
            module.AddinInitialize += (sender, e) => Console.WriteLine("AddinInitialize: host {0}, version {1}, tab connected: {2}", module.HostType, module.HostMajorVersion, module.SampleTab.AsRibbon.ADXModule == module);
            module.AddinStartupComplete += (sender, e) => Console.WriteLine("AddinStartupComplete");
            module.AddinBeginShutdown += (sender, e) => Console.WriteLine("AddinBeginShutdown");
            module.AddinFinalize += (sender, e) => Console.WriteLine("AddinFinalize");
            module.OnRibbonLoaded += (sender, ribbon) => Console.WriteLine("OnRibbonLoaded");
            module.OnError += (sender, e) => Console.WriteLine("OnError: " + e.ADXError.Message);
            module.HelloButton.OnClick += (sender, e) => Console.WriteLine("helloButton clicked");
            module.NameBox.OnChange += (sender, e) => Console.WriteLine("nameBox changed to " + module.NameBox.Text);
            module.BeforeTaskPaneAdd += (sender, e) => Console.WriteLine("BeforeTaskPaneAdd: " + e.Pane.Title);
            // sender is cast to ADXTaskPane, so this handler expects the pane itself as sender.
            module.AfterTaskPaneAdd += (sender, control) => Console.WriteLine("AfterTaskPaneAdd: {0} shows a {1}", ((ADXTaskPane)sender).Title, control.GetType().Name);
        }

        /// <summary>The ribbon's XML (parsed by the stand-in, so well-formed), then each control's caption as the host shows it (its getLabel).</summary>
        private static void PrintRibbon(Ribbon ribbon)
        {
            Console.WriteLine("GetCustomUI(" + ribbon.RibbonID + "):");
            Console.WriteLine(ribbon.Xml);
            // Descendants covers every nested element, so controls inside groups and menus are
            // listed too.
            foreach (XElement control in ribbon.Document.Descendants())
            {
                string id = (string)control.Attribute("id");
                // Elements lacking either an id or a getLabel attribute are skipped.
                if (id != null && control.Attribute("getLabel") != null)
                    Console.WriteLine("getLabel({0}) = {1}", id, ribbon.Shown(id, "getLabel"));
            }
        }

        /// <summary>The stand-in's folder tree below folder, with each folder's kind of item (OlItemType).</summary>
        private static void PrintFolders(Folder folder, string path)
        {
            // Folder collections are indexed from 1 to Count, and the recursion descends into
            // every child; a child Inbox of the root prints as Mailbox\Inbox.
            for (int index = 1; index <= folder.Folders.Count; index++)
            {
                Folder child = folder.Folders.Item(index);
                Console.WriteLine("Outlook folder {0}\\{1} (item type {2})", path, child.Name, child.DefaultItemType);
                PrintFolders(child, path + "\\" + child.Name);
            }
        }

        private static void PrintAddinKey(string host)
        {
            string path = @"Software\Microsoft\Office\" + host + @"\AddIns\" + ProgID;
            // OpenSubKey returns null when the key is absent, which prints none, as expected after
            // unregistration.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                Console.WriteLine(key == null
                    ? string.Format("HKCU\\{0}: none", path)
                    : string.Format("HKCU\\{0}: FriendlyName={1}, LoadBehavior={2}", path, key.GetValue("FriendlyName"), key.GetValue("LoadBehavior")));
            }
        }
    }
}
