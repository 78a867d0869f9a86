/*
 * Tests the add-in module's lifecycle against a fake host. Connect fills HostType,
 * HostMajorVersion and HostApplication and attaches the ribbon controls to the module, and
 * Disconnect clears them again. The four lifecycle events fire in order in every connect and
 * disconnect mode shown. A throwing handler goes to OnError without stopping the connection.
 * ADXRegister and ADXUnregister create and remove the add-in keys under HKEY_CURRENT_USER.
 */
using System;
using System.Collections.Generic;
using Extensibility;
using Microsoft.Win32;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    /// <summary>
    /// xUnit runs the test classes of one named collection one after another, so none of them touch
    /// the shared registry keys in parallel.
    /// </summary>
    [Collection("MSO registry")]
    public class ModuleTests
    {
        /// <summary>
        /// Subscribes before any connection, so the list keeps the order in which the four
        /// lifecycle events fire.
        /// </summary>
        private static List<string> Record(TestModule module)
        {
            List<string> steps = new List<string>();
            module.AddinInitialize += (s, e) => steps.Add("Initialize");
            module.AddinStartupComplete += (s, e) => steps.Add("StartupComplete");
            module.AddinBeginShutdown += (s, e) => steps.Add("BeginShutdown");
            module.AddinFinalize += (s, e) => steps.Add("Finalize");
            return steps;
        }

        [Fact]
        public void HostConnectsAndDisconnectsTheModule()
        {
            TestModule module = new TestModule();
            List<string> steps = Record(module);
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");

            excel.Connect(module, "ObroVik.Tests.TestModule", ext_ConnectMode.ext_cm_Startup);
            Assert.Equal(ADXOfficeHostApp.ohaExcel, module.HostType);
            // The version string "16.0" becomes the integer 16.
            Assert.Equal(16, module.HostMajorVersion);
            Assert.Same(excel, module.HostApplication);
            Assert.Same(module, module.Button.AsRibbon.ADXModule);
            Assert.Same(module, module.Tab.AsRibbon.ADXModule);

            excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
            Assert.Equal(new[] { "Initialize", "StartupComplete", "BeginShutdown", "Finalize" }, steps);
            // Disconnecting detaches the ribbon controls from the module as well as the host.
            Assert.Null(module.Button.AsRibbon.ADXModule);
            Assert.Null(module.HostApplication);
        }

        [Fact]
        public void ModuleLoadedLaterOrUnloadedByTheUserRunsTheStepsTheHostSkips()
        {
            TestModule module = new TestModule();
            List<string> steps = Record(module);
            OfficeApplication outlook = new OfficeApplication("Outlook", "15.0");

            // Loaded after startup and closed by the user. Even so, the expected steps below are
            // the same four as for a startup connection.
            outlook.Connect(module, "ObroVik.Tests.TestModule", ext_ConnectMode.ext_cm_AfterStartup);
            outlook.Disconnect(ext_DisconnectMode.ext_dm_UserClosed);

            Assert.Equal(ADXOfficeHostApp.ohaOutlook, module.HostType);
            Assert.Equal(new[] { "Initialize", "StartupComplete", "BeginShutdown", "Finalize" }, steps);
        }

        [Fact]
        public void HandlerExceptionGoesToOnErrorAndTheConnectionGoesOn()
        {
            TestModule module = new TestModule();
            List<string> steps = Record(module);
            List<Exception> errors = new List<Exception>();
            // Added after Record's handler, so "Initialize" is recorded before this handler
            // throws.
            module.AddinInitialize += (s, e) => { throw new InvalidOperationException("handler"); };
            module.OnError += (s, e) => errors.Add(e.ADXError);

            new OfficeApplication("Microsoft Word", "14.0").Connect(module, "ObroVik.Tests.TestModule", ext_ConnectMode.ext_cm_Startup);

            Assert.IsType<ADXExternalException>(Assert.Single(errors));
            Assert.Equal("handler", errors[0].InnerException.Message);
            // StartupComplete still runs after the failed handler. No shutdown steps appear
            // because this host is never disconnected.
            Assert.Equal(new[] { "Initialize", "StartupComplete" }, steps);
        }

        /// <summary>
        /// Opens the add-in key read-only, and returns null when no such key exists.
        /// </summary>
        private static RegistryKey AddinKey(string host)
        {
            return Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\" + host + @"\AddIns\ObroVik.Tests.TestModule");
        }

        [Fact]
        public void ModuleRegistersAndUnregistersItsAddinKeys()
        {
            // Clears any keys left from an earlier run, so the assertions below see only this
            // registration.
            ADXAddinModule.ADXUnregister(typeof(TestModule));

            ADXAddinModule.ADXRegister(typeof(TestModule));
            using (RegistryKey excel = AddinKey("Excel"))
            using (RegistryKey outlook = AddinKey("Outlook"))
            {
                Assert.Equal("Test add-in", excel.GetValue("FriendlyName"));
                Assert.Equal(3, excel.GetValue("LoadBehavior"));
                Assert.Equal("STARTUP", excel.GetValue("ADXStartMode"));
                Assert.NotNull(outlook);
                // Registration wrote keys for Excel and Outlook but none for Word.
                Assert.Null(AddinKey("Word"));
            }

            ADXAddinModule.ADXUnregister(typeof(TestModule));
            Assert.Null(AddinKey("Excel"));
            Assert.Null(AddinKey("Outlook"));
        }
    }
}
