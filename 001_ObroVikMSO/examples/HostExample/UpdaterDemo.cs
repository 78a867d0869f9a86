/*
 * Creates the UpdaterWindow first, inside a using block that disposes it at the end, so it exists
 * when the module connects to Excel. Handlers for the updater events and OnError are attached
 * before Connect. After connecting, the demo prints the connection state and calls
 * DisableAutomaticUpdates and LaunchAutomaticUpdate. It then lists each request the window
 * recorded, has the window send the cancel message to its registered modules, and after
 * disconnecting prints how many modules remain registered.
 */
using System;
using System.Collections;
using Extensibility;
using OfficeApp;

namespace ObroVik.MSO.Examples
{
    /// <summary>
    /// The sample module with the updater application running (its stand-in window): connected, the
    /// module registers with it, asks it to turn automatic updates off and to launch an update, and
    /// gets the updater's cancel message; disconnected, it unregisters.
    /// </summary>
    internal static class UpdaterDemo
    {
        internal static void Run()
        {
            using (UpdaterWindow updater = new UpdaterWindow())
            {
                SampleModule module = new SampleModule();
                module.OnUpdaterStarted += (sender, e) => Console.WriteLine("OnUpdaterStarted");
                module.OnUpdaterInstallationCancelled += (sender, e) => Console.WriteLine("OnUpdaterInstallationCancelled: " + e.Reason);
                module.OnError += (sender, e) => Console.WriteLine("OnError: " + e.ADXError.Message);
                OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
                excel.Connect(module, Program.ProgID, ext_ConnectMode.ext_cm_Startup);
                Console.WriteLine("IsUpdaterConnected = " + module.IsUpdaterConnected);
                Console.WriteLine("DisableAutomaticUpdates() = {0}; the updater's automatic updates: {1}", module.DisableAutomaticUpdates(), updater.AutomaticUpdates);
                ADXClickTwiceVersionInfo version = new ADXClickTwiceVersionInfo { Version = "2.0", Language = "en-US", UpdateType = "Full" };
                Console.WriteLine("LaunchAutomaticUpdate() = " + module.LaunchAutomaticUpdate("https://updates.example.com/sample/", version));
                // Each request is read as a Hashtable with a Message entry; URL and Version are
                // printed only when the request has a URL key.
                foreach (object request in updater.Requests)
                {
                    Hashtable values = request as Hashtable;
                    Console.WriteLine("  the updater's window got message {0}{1}", values["Message"], values.ContainsKey("URL") ? string.Format(": {0}, version {1}", values["URL"], values["Version"]) : string.Empty);
                }
                Console.WriteLine("the updater sends ISO_MSG_WM_UPDATER_CANCEL");
                // Sent to every module registered with the window, so it is expected to reach the
                // OnUpdaterInstallationCancelled handler.
                updater.SendToModules("ISO_MSG_WM_UPDATER_CANCEL", 1, 0);
                excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
                Console.WriteLine("modules registered with the updater after the disconnection: " + updater.Modules.Count);
            }
        }
    }
}
