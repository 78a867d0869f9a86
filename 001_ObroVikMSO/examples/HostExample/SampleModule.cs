/*
 * Declares a COM-visible add-in module whose constructor builds every component in
 * InitializeComponent, and whose COM registration callbacks hand the type to ADXRegister and
 * ADXUnregister. Most components are created with the shared components container. The task pane
 * and the two solution folders are not; they reach the module through TaskPanes and
 * SolutionFolders.Folders instead. NotesControl is the UserControl the pane hosts, named by its
 * type's full name.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO.Examples
{
    /// <summary>
    /// An add-in module as an author writes it: components placed on it by InitializeComponent (a
    /// ribbon tab with a group, a button, a menu and an edit box, a button for Outlook's mail
    /// windows only, an application-events component per host, a task pane, two Outlook folders, a command bar
    /// with a button, and a bar for Outlook's mail folders), and its COM
    /// registration functions.
    /// </summary>
    [ComVisible(true), Guid("5C0C3F0E-2D8B-4C39-9A0E-3E7C1B9B6A11"), ProgId("ObroVik.Sample.AddinModule")]
    public class SampleModule : ADXAddinModule
    {
        /// <summary>
        /// Holds the components created with it; it is created first so every later constructor can
        /// receive it.
        /// </summary>
        private IContainer components;
        internal ADXRibbonTab SampleTab;
        internal ADXRibbonGroup SampleGroup;
        internal ADXRibbonButton HelloButton;
        internal ADXRibbonMenu ToolsMenu;
        internal ADXRibbonButton AboutButton;
        internal ADXRibbonEditBox NameBox;
        internal ADXRibbonButton ReplyButton;
        internal ADXExcelAppEvents ExcelEvents;
        internal ADXOutlookAppEvents OutlookEvents;
        internal ADXPowerPointAppEvents PowerPointEvents;
        internal ADXProjectAppEvents ProjectEvents;
        internal ADXOneNoteAppEvents OneNoteEvents;
        internal ADXVisioAppEvents VisioEvents;
        internal ADXTaskPane NotesPane;
        internal ADXOLSolutionModule SolutionFolders;
        internal ADXOLSolutionFolder ProjectsFolder;
        internal ADXOLSolutionFolder ClientsFolder;
        internal ADXCommandBar SampleBar;
        internal ADXCommandBarButton HelloBarButton;
        internal ADXOlExplorerCommandBar MailBar;
        internal ADXCommandBarButton ReplyBarButton;

        public SampleModule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates all components before wiring them. The shared ribbons mask puts the tab, the
        /// group's controls and the menu on both the Excel workbook and Outlook mail-read ribbons,
        /// while ReplyButton is limited to mail-read. Both command bars are Temporary, and MailBar
        /// is limited to mail item types.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            SampleTab = new ADXRibbonTab(components);
            SampleGroup = new ADXRibbonGroup(components);
            HelloButton = new ADXRibbonButton(components);
            ToolsMenu = new ADXRibbonMenu(components);
            AboutButton = new ADXRibbonButton(components);
            NameBox = new ADXRibbonEditBox(components);
            ReplyButton = new ADXRibbonButton(components);
            ExcelEvents = new ADXExcelAppEvents(components);
            OutlookEvents = new ADXOutlookAppEvents(components);
            PowerPointEvents = new ADXPowerPointAppEvents(components);
            ProjectEvents = new ADXProjectAppEvents(components);
            OneNoteEvents = new ADXOneNoteAppEvents(components);
            VisioEvents = new ADXVisioAppEvents(components);
            SampleBar = new ADXCommandBar(components);
            HelloBarButton = new ADXCommandBarButton(components);
            MailBar = new ADXOlExplorerCommandBar(components);
            ReplyBarButton = new ADXCommandBarButton(components);
            NotesPane = new ADXTaskPane();
            NotesPane.ControlProgID = typeof(NotesControl).FullName;
            NotesPane.Title = "Notes";
            NotesPane.Width = 250;
            TaskPanes.Add(NotesPane);
            SolutionFolders = new ADXOLSolutionModule(components);
            ProjectsFolder = new ADXOLSolutionFolder();
            ProjectsFolder.FolderName = "Projects";
            ProjectsFolder.FolderType = ADXOLSolutionFolderType.Tasks;
            ClientsFolder = new ADXOLSolutionFolder();
            ClientsFolder.FolderName = "Clients";
            ClientsFolder.FolderType = ADXOLSolutionFolderType.Contacts;
            SolutionFolders.Folders.Add(ProjectsFolder);
            SolutionFolders.Folders.Add(ClientsFolder);

            const ADXRibbons ribbons = ADXRibbons.msrExcelWorkbook | ADXRibbons.msrOutlookMailRead;
            SampleTab.Id = "sampleTab";
            SampleTab.Caption = "Sample";
            SampleTab.Ribbons = ribbons;
            SampleTab.Controls.Add(SampleGroup);
            SampleGroup.Id = "sampleGroup";
            SampleGroup.Caption = "Greetings";
            SampleGroup.Controls.Add(HelloButton);
            SampleGroup.Controls.Add(ToolsMenu);
            SampleGroup.Controls.Add(NameBox);
            SampleGroup.Controls.Add(ReplyButton);
            HelloButton.Id = "helloButton";
            HelloButton.Caption = "Say hello";
            HelloButton.Ribbons = ribbons;
            ToolsMenu.Id = "toolsMenu";
            ToolsMenu.Caption = "Tools";
            ToolsMenu.Ribbons = ribbons;
            ToolsMenu.Controls.Add(AboutButton);
            AboutButton.Id = "aboutButton";
            AboutButton.Caption = "About";
            AboutButton.Ribbons = ribbons;
            NameBox.Id = "nameBox";
            NameBox.Caption = "Name";
            NameBox.Ribbons = ribbons;
            ReplyButton.Id = "replyButton";
            ReplyButton.Caption = "Quick reply";
            ReplyButton.Ribbons = ADXRibbons.msrOutlookMailRead;

            SampleBar.CommandBarName = "Sample";
            SampleBar.Temporary = true;
            SampleBar.Controls.Add(HelloBarButton);
            HelloBarButton.Caption = "Say hello";
            MailBar.CommandBarName = "Sample mail";
            MailBar.Temporary = true;
            MailBar.ItemTypes = ADXOlItemTypes.olMailItem;
            MailBar.Controls.Add(ReplyBarButton);
            ReplyBarButton.Caption = "Quick reply";

            AddinName = "ObroVik sample add-in";
            Description = "Shows the add-in library at work.";
            SupportedApps = ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaOutlook;
        }

        /// <summary>
        /// Called by .NET COM registration with the type being registered; it and AddinUnregister
        /// just pass the type on.
        /// </summary>
        [ComRegisterFunction]
        public static void AddinRegister(System.Type t)
        {
            ADXRegister(t);
        }

        [ComUnregisterFunction]
        public static void AddinUnregister(System.Type t)
        {
            ADXUnregister(t);
        }
    }

    /// <summary>The control the sample's task pane shows: a COM-visible UserControl, registered with the module.</summary>
    [ComVisible(true), Guid("A3CE5951-88AE-44DE-8D69-58C9365EC7AA")]
    public class NotesControl : UserControl
    {
        public NotesControl()
        {
            Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill });
        }
    }
}
