/*
 * Checks the exchange between an add-in module and a running updater window in both directions. On
 * connect the module finds the window, and the module's calls change the window's state. Messages
 * the window sends back reach the module's events. A second test connects with no window and
 * checks that launching reports false, while an empty URL is still rejected.
 */
using System;
using System.Collections.Generic;
using Extensibility;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    /// <summary>Alone: every module that connects meanwhile would register with the updater's window.</summary>
    [CollectionDefinition("MSO updater", DisableParallelization = true)]
    public class UpdaterCollection
    {
    }

    [Collection("MSO updater")]
    public class UpdaterTests
    {
        private class UpdatedModule : ADXAddinModule
        {
        }

        /// <summary>
        /// Shared by both tests; LaunchAutomaticUpdate forwards its Version to the window, where it
        /// is read back below as "2.0".
        /// </summary>
        private static readonly ADXClickTwiceVersionInfo Version = new ADXClickTwiceVersionInfo { Version = "2.0", ProductCode = "{8B5C2A1E-3D4F-4E6A-9B7C-1D2E3F4A5B6C}" };

        [Fact]
        public void TheModuleTalksWithTheRunningUpdaterBothWays()
        {
            using (UpdaterWindow updater = new UpdaterWindow())
            {
                UpdatedModule module = new UpdatedModule();
                List<string> seen = new List<string>();
                module.OnUpdaterStarted += (s, e) => seen.Add("started");
                module.OnUpdaterInstallationCancelled += (s, e) => seen.Add("cancelled " + e.Reason);
                module.OnError += (s, e) => seen.Add(e.ADXError.GetType().Name + " " + e.ADXError.Message);
                OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
                excel.Connect(module, "ObroVik.Tests.UpdatedModule", ext_ConnectMode.ext_cm_Startup);

                Assert.True(module.IsUpdaterConnected);
                Assert.True(module.DisableAutomaticUpdates());
                Assert.False(updater.AutomaticUpdates);
                Assert.True(module.LaunchAutomaticUpdate("https://updates.example.com/sample/", Version));
                Assert.Equal("https://updates.example.com/sample/", updater.LaunchedUpdate["URL"]);
                Assert.Equal("2.0", updater.LaunchedUpdate["Version"]);

                // The cancel message and, after Error is set, the read-data message are delivered
                // to the registered modules. The error raised for the second reaches OnError as an
                // ADXUpdaterAppException carrying the window's message, and the window logs it as
                // well.
                updater.SendToModules("ISO_MSG_WM_UPDATER_CANCEL", 1, 0);
                updater.Error = new InvalidOperationException("The download failed.");
                updater.SendToModules("ISO_MSG_WM_UPDATER_READ_DATA", 6, 2);
                Assert.Equal(new[] { "started", "cancelled CancelledByUser", "ADXUpdaterAppException The download failed." }, seen);
                Assert.Equal(new[] { "error: The download failed." }, updater.Log);

                excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
                // Host shutdown unregisters the module from the window, so the window's module
                // list ends empty.
                Assert.Empty(updater.Modules);
            }
        }

        [Fact]
        public void WithoutAnUpdaterNothingIsLaunchedButTheUrlIsStillRequired()
        {
            UpdatedModule module = new UpdatedModule();
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            excel.Connect(module, "ObroVik.Tests.UpdatedModule", ext_ConnectMode.ext_cm_Startup);

            Assert.False(module.IsUpdaterConnected);
            Assert.False(module.LaunchAutomaticUpdate("https://updates.example.com/sample/", Version));
            // The URL is checked even when no updater is connected, so an empty string throws
            // rather than returning false.
            Assert.Throws<ArgumentException>(() => module.LaunchAutomaticUpdate(string.Empty, Version));
        }
    }
}
