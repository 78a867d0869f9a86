/*
 * Runs the sample module's command bars through three host sessions. In Excel the module connects,
 * the "Sample" bar's button is executed so the HelloBarButton handler prints its caption, and the
 * bar's Deleted flag is printed after shutdown. Two Outlook sessions follow. The first selects the
 * Inbox, switches to the Calendar to show the "Sample mail" bar's visibility change, moves the bar
 * and closes the explorer before disconnecting. The second selects the same Inbox and prints the
 * Position, Left and Top it reads back.
 */
using System;
using Extensibility;
using OfficeApp;

namespace ObroVik.MSO.Examples
{
    /// <summary>
    /// The sample module's command bars in stand-in hosts: Excel shows its bar and the user clicks
    /// the bar's button; in Outlook the user moves the mail bar and closes the window, and the next
    /// session shows the bar where the user left it.
    /// </summary>
    internal static class CommandBarsDemo
    {
        internal static void Run()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            SampleModule module = new SampleModule();
            // The handler is attached to the module's component before Connect, so it is in place
            // when Execute clicks the button below.
            module.HelloBarButton.Click += sender => Console.WriteLine("  {0} clicked", ((ADXCommandBarButton)sender).Caption);
            excel.Connect(module, Program.ProgID, ext_ConnectMode.ext_cm_Startup);
            CommandBar bar = (CommandBar)excel.CommandBars["Sample"];
            Console.WriteLine("Excel: bar {0} with button {1}", bar.Name, bar.Controls[1].Caption);
            ((CommandBarButton)bar.Controls[1]).Execute();
            excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
            Console.WriteLine("  after disconnection the temporary bar is gone: " + bar.Deleted);

            // The same inbox object is selected again in the second session, so both sessions show
            // one folder.
            Folder inbox = new Folder(new object(), "Inbox", "1") { DefaultItemType = 0 };
            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            Explorer explorer = outlook.Explorers.Add(new Explorer(outlook));
            explorer.SelectFolder(inbox);
            outlook.Connect(new SampleModule(), Program.ProgID, ext_ConnectMode.ext_cm_Startup);
            bar = (CommandBar)outlook.CommandBars["Sample mail"];
            Console.WriteLine("Outlook: bar {0} in the Inbox, visible {1}", bar.Name, bar.Visible);
            explorer.SelectFolder(new Folder(new object(), "Calendar", "3") { DefaultItemType = 1 });
            Console.WriteLine("  in the Calendar, visible {0}", bar.Visible);
            // These three values are set before explorer.Close, the step that saves the bar's
            // position, and the next session prints them back.
            bar.Position = 4;
            bar.Left = 200;
            bar.Top = 150;
            Console.WriteLine("  the user floats it at ({0}, {1}) and closes the window", bar.Left, bar.Top);
            explorer.Close();
            outlook.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);

            outlook = new OfficeApplication("Outlook", "16.0");
            outlook.Explorers.Add(new Explorer(outlook)).SelectFolder(inbox);
            outlook.Connect(new SampleModule(), Program.ProgID, ext_ConnectMode.ext_cm_Startup);
            bar = (CommandBar)outlook.CommandBars["Sample mail"];
            Console.WriteLine("  next session: position {0} at ({1}, {2})", bar.Position, bar.Left, bar.Top);
            outlook.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
        }
    }
}
