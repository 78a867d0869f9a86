/*
 * Registers a COM add-in module with two task panes, connects it to an Excel host object, and
 * checks that the host creates only the pane the BeforeTaskPaneAdd handler lets through, and that
 * AfterTaskPaneAdd reports it. The test then disposes that pane and unregisters the module. It
 * expects the host pane to be deleted, the module's collection to shrink and the pane control
 * class's CLSID key to be gone. Registry writes happen between ADXRegister and ADXUnregister, so
 * the finally block undoes them even when an assertion fails.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Win32;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    [ComVisible(true)]
    public class PaneControl : UserControl
    {
    }

    [ComVisible(true), Guid("6D2B1E0A-5C44-4E0B-9C1D-7F3A2B4C5D61"), ProgId("ObroVik.Tests.PaneModule")]
    public class PaneModule : ADXAddinModule
    {
        public readonly ADXTaskPane Notes = new ADXTaskPane { ControlProgID = typeof(PaneControl).FullName, Title = "Notes", Width = 300 };
        public readonly ADXTaskPane Other = new ADXTaskPane { ControlProgID = typeof(PaneControl).FullName, Title = "Other" };

        public PaneModule()
        {
            TaskPanes.Add(Notes);
            TaskPanes.Add(Other);
            SupportedApps = ADXOfficeHostApp.ohaExcel;
        }
    }

    [Collection("MSO registry")]
    public class TaskPaneTests
    {
        [Fact]
        public void RegisteredModuleGetsItsTaskPanesFromTheHostsFactory()
        {
            ADXAddinModule.ADXRegister(typeof(PaneModule));
            try
            {
                PaneModule module = new PaneModule();
                List<string> seen = new List<string>();
                // Cancelling Other leaves Notes as the only pane the host creates, which is why
                // seen holds one entry and the host holds one pane.
                module.BeforeTaskPaneAdd += (s, e) => e.Cancel = e.Pane == module.Other;
                module.AfterTaskPaneAdd += (s, control) => seen.Add(((ADXTaskPane)s).Title + " " + control.GetType().Name);
                OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");

                excel.Connect(module, "ObroVik.Tests.PaneModule", ext_ConnectMode.ext_cm_Startup);

                Assert.Equal(new[] { "Notes PaneControl" }, seen);
                TaskPane pane = Assert.Single(excel.TaskPanes);
                Assert.Equal(300, pane.Width);
                Assert.True(pane.Visible);
                Assert.Same(excel.ActiveWindow, pane.Window);
                module.Notes.Dispose();
                Assert.True(pane.Deleted);
                // Disposing Notes also removes it from the module's collection, so the count falls
                // from 2 to 1.
                Assert.Equal(1, module.TaskPanes.Count);
            }
            finally
            {
                ADXAddinModule.ADXUnregister(typeof(PaneModule));
            }
            Assert.Null(Registry.ClassesRoot.OpenSubKey(@"CLSID\" + typeof(PaneControl).GUID.ToString("B").ToUpperInvariant()));
        }
    }
}
