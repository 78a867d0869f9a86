/*
 * Checks that an add-in module's command bars are built in a simulated Office host when the module
 * connects, and removed when it disconnects. In the Excel test, the host already holds its own
 * control with id 19, which the module's built-in control takes over. The test then checks the bar
 * and its controls, the events that come back to the module, and the cancelled built-in action. In
 * the Outlook test, the explorer bar and its button follow the selected folder, and the bar
 * positions changed in one session must come back in the next one through the current user's
 * registry.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Win32;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so the add-in's registry key is never
    /// used by two tests at once.
    /// </summary>
    [Collection("MSO registry")]
    public class CommandBarTests
    {
        private const string ProgID = "ObroVik.Tests.BarsModule";

        /// <summary>A module with a bar of each kind, as the designer's code places them.</summary>
        [ProgId(ProgID)]
        private class BarsModule : ADXAddinModule
        {
            private readonly IContainer components = new Container();
            public readonly ADXCommandBar Bar;
            public readonly ADXCommandBarButton Button;
            public readonly ADXCommandBarPopup Popup;
            public readonly ADXCommandBarComboBox Combo;
            public readonly ADXBuiltInControl Copy;
            public readonly ADXOlExplorerCommandBar ExplorerBar;
            public readonly ADXCommandBarButton ContactsButton;
            public readonly ADXOlInspectorCommandBar InspectorBar;

            public BarsModule()
            {
                Bar = new ADXCommandBar(components) { CommandBarName = "Tools", Temporary = true };
                Button = new ADXCommandBarButton(components) { Caption = "Run" };
                Popup = new ADXCommandBarPopup(components) { Caption = "More" };
                Combo = new ADXCommandBarComboBox(components) { Caption = "Size" };
                Combo.Items.AddRange(new[] { "S", "M" });
                Bar.Controls.Add(Button);
                Bar.Controls.Add(Popup);
                Popup.Controls.Add(Combo);
                Copy = new ADXBuiltInControl(components) { Id = 19 };
                ExplorerBar = new ADXOlExplorerCommandBar(components) { CommandBarName = "Mail tools", Temporary = true, ItemTypes = ADXOlItemTypes.olMailItem | ADXOlItemTypes.olContactItem };
                ContactsButton = new ADXCommandBarButton(components) { Caption = "Call", OlExplorerItemTypes = ADXOlItemTypes.olContactItem, OlItemTypeAction = ADXOLItemTypeAction.adxOlActionShow };
                ExplorerBar.Controls.Add(ContactsButton);
                InspectorBar = new ADXOlInspectorCommandBar(components) { CommandBarName = "Item tools", Temporary = true };
            }
        }

        [Fact]
        public void BarAndControlsAreMadeInTheHostAndTheirEventsComeBack()
        {
            OfficeApplication excel = new OfficeApplication("Microsoft Excel", "16.0");
            // The host's own control with id 19 is put on a built-in Standard bar before the
            // module connects. The module's Copy control has the same Id, and ExecuteCount counts
            // how often the host itself runs that control.
            CommandBarButton hostCopy = (CommandBarButton)excel.CommandBars.AddBuiltIn("Standard").Controls.Add(1, 19);
            BarsModule module = new BarsModule();
            List<string> seen = new List<string>();
            module.Button.Click += sender => seen.Add("click");
            module.Combo.Change += sender => seen.Add("change " + ((ADXCommandBarComboBox)sender).Text);
            // Setting Cancel stops the host's own action: while the module is connected,
            // ExecuteCount stays 0.
            module.Copy.Action += (sender, e) => e.Cancel = true;

            excel.Connect(module, ProgID, ext_ConnectMode.ext_cm_Startup);
            CommandBar bar = (CommandBar)excel.CommandBars["Tools"];
            // The built-in Standard bar plus Tools. The module's Outlook explorer and inspector
            // bars do not appear in Excel.
            Assert.Equal(2, excel.CommandBars.Count);
            Assert.Same(bar, module.Bar.CommandBarObj);
            Assert.Equal("Run", bar.Controls[1].Caption);
            Assert.Equal(module.Button.ControlTag, bar.Controls[1].Tag);
            // Control indexes are 1-based: the popup is the second control of Tools, and the combo
            // box is the popup's first control.
            CommandBarComboBox combo = (CommandBarComboBox)((CommandBarPopup)bar.Controls[2]).Controls[1];
            Assert.Equal(2, combo.ListCount);
            ((CommandBarButton)bar.Controls[1]).Execute();
            combo.ChangeText("M");
            hostCopy.Execute();
            // Only the module's handlers add to seen, in the order their controls ran; the
            // cancelled Copy adds nothing.
            Assert.Equal(new[] { "click", "change M" }, seen);
            Assert.Equal(0, hostCopy.ExecuteCount);
            module.Button.Visible = false;
            Assert.False(bar.Controls[1].Visible);

            excel.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
            // After disconnecting, the temporary bar is deleted and only Standard is left. With no
            // handler cancelling it, the host's Copy now runs, so ExecuteCount becomes 1.
            Assert.True(bar.Deleted);
            Assert.Equal(1, excel.CommandBars.Count);
            hostCopy.Execute();
            Assert.Equal(1, hostCopy.ExecuteCount);
        }

        [Fact]
        public void OutlookBarsFollowTheFolderAndKeepTheirPositionsAcrossSessions()
        {
            string positions = @"Software\Microsoft\Office\Outlook\AddIns\" + ProgID + @"\CommandBars";
            // The default item types use Outlook's OlItemType numbering (mail 0, appointment 1,
            // contact 2). The bar is set for mail and contact items, so it shows for the inbox and
            // contacts and hides for the calendar.
            Folder inbox = new Folder(new object(), "Inbox", "1") { DefaultItemType = 0 };
            Folder contacts = new Folder(new object(), "Contacts", "2") { DefaultItemType = 2 };
            Folder calendar = new Folder(new object(), "Calendar", "3") { DefaultItemType = 1 };
            try
            {
                OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
                Explorer explorer = outlook.Explorers.Add(new Explorer(outlook));
                explorer.SelectFolder(inbox);
                outlook.Connect(new BarsModule(), ProgID, ext_ConnectMode.ext_cm_Startup);
                CommandBar bar = (CommandBar)outlook.CommandBars["Mail tools"];
                Assert.True(bar.Visible);
                // Call is set to show only for contact items, so it stays hidden while the inbox
                // is selected.
                Assert.False(bar.Controls[1].Visible);
                explorer.SelectFolder(contacts);
                Assert.True(bar.Controls[1].Visible);
                explorer.SelectFolder(calendar);
                Assert.False(bar.Visible);
                // The bar is moved while it is hidden; these three values must come back in the
                // next session.
                bar.Position = 4;
                bar.Left = 120;
                bar.Top = 40;
                Inspector inspector = outlook.Inspectors.Add(new Inspector(outlook, new MailItem(inbox, "Hi")));
                CommandBar itemBar = (CommandBar)inspector.CommandBars["Item tools"];
                itemBar.RowIndex = 3;
                inspector.Close();
                explorer.Close();
                outlook.Disconnect(ext_DisconnectMode.ext_dm_HostShutdown);
                // OpenSubKey gives null for a missing key, so if disconnecting wrote no position,
                // the test fails here.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(positions + @"\Positions\Mail tools"))
                    Assert.Equal(120, key.GetValue("Left"));

                // A new host object is used, so only the registry can carry the positions over.
                outlook = new OfficeApplication("Outlook", "16.0");
                outlook.Explorers.Add(new Explorer(outlook)).SelectFolder(inbox);
                outlook.Connect(new BarsModule(), ProgID, ext_ConnectMode.ext_cm_Startup);
                bar = (CommandBar)outlook.CommandBars["Mail tools"];
                Assert.Equal(new[] { 4, 120, 40 }, new[] { bar.Position, bar.Left, bar.Top });
                inspector = outlook.Inspectors.Add(new Inspector(outlook, new MailItem(inbox, "Again")));
                Assert.Equal(3, inspector.CommandBars["Item tools"].RowIndex);
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw for a missing key, so the cleanup
                // also works after a test that failed before writing anything.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\Outlook\AddIns\" + ProgID, false);
            }
        }
    }
}
