/*
 * Tests the ribbon support of the add-in module. GetCustomUI builds XML per ribbon ID, and host
 * callbacks are routed to controls by their ids. Property changes made after loading show up on
 * the ribbon, while helper calls read and run the host's built-in controls. A 12.0 host behaves
 * differently, and Tab.Ribbons decides which ribbons get the tab. Most tests connect a TestModule
 * to a fake host and drive it through LoadRibbon, Invoke and Click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    public class RibbonTests
    {
        private static TestModule Connect(OfficeApplication host)
        {
            TestModule module = new TestModule();
            host.Connect(module, "ObroVik.Tests.TestModule", ext_ConnectMode.ext_cm_Startup);
            return module;
        }

        private static List<string> Ids(string customUI)
        {
            // GetCustomUI can return an empty string, which XDocument.Parse would reject, so this
            // case yields an empty list.
            if (customUI == string.Empty)
                return new List<string>();
            // Takes id if present, else idMso, and drops elements with neither, keeping document
            // order. For example, a command with idMso="FileSave" yields "FileSave".
            return XDocument.Parse(customUI).Descendants().Select(e => (string)e.Attribute("id") ?? (string)e.Attribute("idMso")).Where(id => id != null).ToList();
        }

        [Fact]
        public void CustomUIHoldsTheControlsMeantForTheRibbon()
        {
            IRibbonExtensibility module = Connect(new OfficeApplication("Microsoft Excel", "16.0"));

            string excel = module.GetCustomUI("Microsoft.Excel.Workbook");
            // A 16.0 host gets the 2009 namespace; the 12.0 test below expects the 2006 one.
            Assert.Equal("http://schemas.microsoft.com/office/2009/07/customui", XDocument.Parse(excel).Root.Name.NamespaceName);
            Assert.Equal(new[] { "FileSave", "tab", "group", "button", "menu", "menuItem", "dynamic", "edit" }, Ids(excel));
            XElement command = XDocument.Parse(excel).Descendants().First(e => e.Name.LocalName == "command");
            // The repurposed built-in command is wired to the shared repurposed callback that the
            // next test calls directly.
            Assert.Equal("onActionCommonRepurposed_Callback", (string)command.Attribute("onAction"));

            Assert.Contains("mail", Ids(module.GetCustomUI("Microsoft.Outlook.Mail.Read")));
            // The compose ribbon gets only the repurposed command, and no tab or controls.
            Assert.Equal(new[] { "FileSave" }, Ids(module.GetCustomUI("Microsoft.Outlook.Mail.Compose")));
        }

        [Fact]
        public void CallbacksReachTheControlsByTheirIds()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            TestModule module = Connect(excel);
            List<string> events = new List<string>();
            module.OnRibbonLoaded += (s, ui) => events.Add("loaded");
            module.Button.OnClick += (s, e) => events.Add("click " + e.Control.Id);
            module.EditBox.OnChange += (s, e) => events.Add("change " + module.EditBox.Text);
            // Sets CancelDefault, which comes back through the ref argument of
            // onActionCommonRepurposed_Callback below.
            module.Command.OnAction += (s, e) => e.CancelDefault = true;
            // Replaces the dynamic menu's content with one new button. Its id "made" becomes
            // reachable through the common callback only after getContent built it.
            module.DynamicMenu.OnCreate += (s, e) =>
            {
                ADXRibbonButton made = new ADXRibbonButton { Id = "made", Caption = "Made" };
                made.OnClick += (s2, e2) => events.Add("click made");
                e.Controls.Clear();
                e.Controls.Add(made);
            };
            // Swaps in the value whenever the menu's Caption is read, so the menu's getLabel below
            // returns "Changed".
            module.Menu.PropertyChanging += (s, e) => { if (e.PropertyType == ADXRibbonControlPropertyType.Caption) e.Value = "Changed"; };

            Ribbon ribbon = excel.LoadRibbon("Microsoft.Excel.Workbook", new object());
            Assert.Equal("Button", ribbon.Invoke("button", "getLabel"));
            Assert.Equal("Changed", ribbon.Invoke("menu", "getLabel"));
            ribbon.Click("button");
            // onChange stores the typed text on the edit box, and getText then returns it.
            ribbon.Invoke("edit", "onChange", "typed");
            Assert.Equal("typed", ribbon.Invoke("edit", "getText"));

            XElement content = XElement.Parse((string)ribbon.Invoke("dynamic", "getContent"));
            Assert.Equal("made", (string)content.Elements().Single().Attribute("id"));
            module.onActionCommon_Callback(new RibbonControl("made", null));

            bool cancelDefault = false;
            module.onActionCommonRepurposed_Callback(new RibbonControl("FileSave", null), ref cancelDefault);
            Assert.True(cancelDefault);
            // "loaded" comes first because loading the ribbon raises OnRibbonLoaded before any
            // callback.
            Assert.Equal(new[] { "loaded", "click button", "change typed", "click made" }, events);
        }

        [Fact]
        public void ControlsChangedAfterTheRibbonLoadedAreShownAnewByTheHost()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            TestModule module = Connect(excel);
            Ribbon ribbon = excel.LoadRibbon("Microsoft.Excel.Workbook", null);
            // Shown reads the value the ribbon currently displays for a control and callback.
            Func<object[]> shown = () => new[] { ribbon.Shown("button", "getLabel"), ribbon.Shown("button", "getEnabled"), ribbon.Shown("edit", "getLabel"), ribbon.Shown("edit", "getEnabled") };
            Assert.Equal(new object[] { "Button", true, "Edit", true }, shown());

            module.Button.Caption = "Renamed";
            module.EditBox.Enabled = false;
            // Changing a property after loading updates what the ribbon shows, and leaves the
            // other controls as they were.
            Assert.Equal(new object[] { "Renamed", true, "Edit", false }, shown());
        }

        [Fact]
        public void AuthorsCallsGoToTheHost()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            // The built-in control exists in the host's command bars before the module connects;
            // the helpers below look it up by its id.
            BuiltInControl bold = excel.CommandBars.AddBuiltInControl("Bold", "Bold");
            bold.Pressed = true;
            bold.Enabled = false;
            TestModule module = Connect(excel);
            Ribbon ribbon = excel.LoadRibbon("Microsoft.Excel.Workbook", null);

            Assert.Equal("Bold", module.GetRibbonControlCaption("Bold"));
            Assert.True(module.GetRibbonControlPressed("Bold"));
            Assert.False(module.GetRibbonControlEnabled("Bold"));
            // Execute fails while the control is disabled, and also for an unknown id. Only the
            // later successful call counts, so ExecuteCount ends at 1.
            Assert.False(module.RibbonControlExecute("Bold"));
            Assert.False(module.RibbonControlExecute("Unknown"));
            bold.Enabled = true;
            Assert.True(module.RibbonControlExecute("Bold"));
            Assert.Equal(1, bold.ExecuteCount);

            // ActivateRibbonTab takes the module's own tab id, and ActivateRibbonTabMso takes a
            // built-in tab id; an unknown id returns false.
            Assert.True(module.ActivateRibbonTab("tab"));
            Assert.Equal("tab", ribbon.ActiveTab);
            Assert.True(module.ActivateRibbonTabMso("TabHome"));
            Assert.Equal("TabHome", ribbon.ActiveTab);
            Assert.False(module.ActivateRibbonTab("unknown"));
        }

        [Fact]
        public void HostOf2007HasNoTabActivationNorLabelsButCommandsAnd2006Namespace()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "12.0");
            excel.CommandBars.AddBuiltInControl("Bold", "Bold");
            TestModule module = Connect(excel);
            Ribbon ribbon = excel.LoadRibbon("Microsoft.Excel.Workbook", null);

            Assert.Equal("http://schemas.microsoft.com/office/2006/01/customui", ribbon.Document.Root.Name.NamespaceName);
            // On 12.0 the helpers return fallback results instead: false for tab activation, an
            // empty caption, and true for enabled.
            Assert.False(module.ActivateRibbonTab("tab"));
            Assert.Equal(string.Empty, module.GetRibbonControlCaption("Bold"));
            Assert.True(module.GetRibbonControlEnabled("Bold"));
        }

        /// <summary>
        /// An empty ID and the IMLayerUI ID both count as the OneNote ribbon. A bare "Task" matches
        /// nothing, and an unknown ID matches none of the combined flags.
        /// </summary>
        [Theory]
        [InlineData("", ADXRibbons.msrOneNote, true)]
        [InlineData("Microsoft.Mso.IMLayerUI", ADXRibbons.msrOneNote, true)]
        [InlineData("Microsoft.Outlook.Mail.Read", ADXRibbons.msrOutlookMailRead, true)]
        [InlineData("Microsoft.Outlook.Mail.Read", ADXRibbons.msrOutlookMailCompose, false)]
        [InlineData("Microsoft.Outlook.Task", ADXRibbons.msrOutlookTask, true)]
        [InlineData("Microsoft.InfoPath.Editor", ADXRibbons.msrInfoPathFiller, true)]
        [InlineData("Microsoft.Outlook.Response.Send", ADXRibbons.msrOutlookResponseSend, true)]
        [InlineData("Task", ADXRibbons.msrOutlookTask, false)]
        [InlineData("Unknown.Ribbon", ADXRibbons.msrExcelWorkbook | ADXRibbons.msrOutlookTask, false)]
        public void TabIsWrittenOnlyForTheRibbonsItIsMeantFor(string ribbonID, ADXRibbons ribbons, bool written)
        {
            // Every row uses an Outlook 16.0 host. Only the tab's Ribbons flags and the requested
            // ribbon ID change.
            TestModule module = Connect(new OfficeApplication("Outlook", "16.0"));
            module.Tab.Ribbons = ribbons;
            Assert.Equal(written, Ids(((IRibbonExtensibility)module).GetCustomUI(ribbonID)).Contains("tab"));
        }
    }
}
