using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik.MSO;

namespace ObroVik.Tests.MSO
{
    /// <summary>
    /// An add-in module as an author writes it: a tab for Excel and Outlook's mail window with a
    /// group holding a button, a menu, a dynamic menu and an edit box, a button for the mail window
    /// only, and a repurposed built-in command.
    /// </summary>
    [ComVisible(true), Guid("0F4C8E55-71A2-4B1C-9C5E-2A0B6D3E9F21"), ProgId("ObroVik.Tests.TestModule")]
    public class TestModule : ADXAddinModule
    {
        public const ADXRibbons Ribbons = ADXRibbons.msrExcelWorkbook | ADXRibbons.msrOutlookMailRead;
        private readonly IContainer components = new Container();
        public readonly ADXRibbonTab Tab;
        public readonly ADXRibbonGroup Group = new ADXRibbonGroup();
        public readonly ADXRibbonButton Button = new ADXRibbonButton { Id = "button", Caption = "Button", Ribbons = Ribbons };
        public readonly ADXRibbonMenu Menu = new ADXRibbonMenu { Id = "menu", Caption = "Menu", Ribbons = Ribbons };
        public readonly ADXRibbonMenu DynamicMenu = new ADXRibbonMenu { Id = "dynamic", Caption = "More", Dynamic = true, Ribbons = Ribbons };
        public readonly ADXRibbonEditBox EditBox = new ADXRibbonEditBox { Id = "edit", Caption = "Edit", Ribbons = Ribbons };
        public readonly ADXRibbonButton MailButton = new ADXRibbonButton { Id = "mail", Caption = "Mail", Ribbons = ADXRibbons.msrOutlookMailRead };
        public readonly ADXRibbonCommand Command;

        public TestModule()
        {
            Tab = new ADXRibbonTab(components) { Id = "tab", Caption = "Tab", Ribbons = Ribbons };
            Command = new ADXRibbonCommand(components) { IdMso = "FileSave", ActionTarget = ADXRibbonActionTarget.ButtonRepurposed };
            Group.Id = "group";
            Group.Caption = "Group";
            Tab.Controls.Add(Group);
            Group.Controls.Add(Button);
            Group.Controls.Add(Menu);
            Group.Controls.Add(DynamicMenu);
            Group.Controls.Add(EditBox);
            Group.Controls.Add(MailButton);
            Menu.Controls.Add(new ADXRibbonButton { Id = "menuItem", Caption = "Item", Ribbons = Ribbons });
            AddinName = "Test add-in";
            SupportedApps = ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaOutlook;
        }
    }
}
