/*
 * Sets project properties the way the property grid does and checks what lands in the .wxs and the
 * .wixproj. This covers Add/Remove Programs entries, upgrade handling, per-machine installs,
 * icons, languages and bootstrapper prerequisites. Some tests save, reopen the text in a new
 * Designer and edit again, so values must also read back from what was written.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class ProjectPropertiesTests
    {
        /// <summary>
        /// Goes through TypeDescriptor, as the property grid does, instead of calling the setter
        /// directly. An unknown property name gives a null descriptor and so a
        /// NullReferenceException.
        /// </summary>
        private static void Set(object component, string property, object value)
        {
            TypeDescriptor.GetProperties(component)[property].SetValue(component, value);
        }

        [Fact]
        public void PropertyGridWritesProductPackageAndAddRemoveProgramsProperties()
        {
            using (Designer designer = new Designer())
            {
                VsWiXProject.ProjectPropertiesObject properties = designer.WiXProject.ProjectProperties;
                // Title becomes the Package Description and Author its Manufacturer. The URL and
                // phone become the ARPHELPLINK and ARPHELPTELEPHONE properties.
                Set(properties, "Title", "Sample Setup");
                Set(properties, "Author", "Sample Author");
                Set(properties, "ManufacturerUrl", "http://example.invalid/sample");
                Set(properties, "SupportPhone", "555-0100");
                // The three flags produce an UpgradeVersion that only detects, together with a
                // PreventDowngrading action. They also produce RemoveExistingProducts and a
                // CustomAction setting ALLUSERS to 2.
                Set(properties, "DetectNewerInstalledVersion", true);
                Set(properties, "InstallAllUsers", true);
                Set(properties, "RemovePreviousVersions", true);
                Set(properties, "AddRemoveProgramsIcon", Path.Combine(designer.Folder, "Files", "ReadMe.txt"));

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                XmlElement package = (XmlElement)wxs.SelectSingleNode("//w:Package", ns);
                Assert.Equal("Sample Setup|Sample Author", package.GetAttribute("Description") + "|" + package.GetAttribute("Manufacturer"));
                Assert.NotNull(wxs.SelectSingleNode("//w:Property[@Id='ARPHELPLINK' and @Value='http://example.invalid/sample']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:Property[@Id='ARPHELPTELEPHONE' and @Value='555-0100']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:Upgrade/w:UpgradeVersion[@Property='NEWPRODUCTFOUND' and @OnlyDetect='yes']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:InstallExecuteSequence/w:Custom[@Action='PreventDowngrading']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:InstallExecuteSequence/w:RemoveExistingProducts", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:CustomAction[@Property='ALLUSERS' and @Value='2']", ns));
                // The ARPPRODUCTICON property holds the Icon Id as element text rather than in a
                // Value attribute, and an Icon with that Id must exist.
                string icon = wxs.SelectSingleNode("//w:Property[@Id='ARPPRODUCTICON']", ns).InnerText;
                Assert.NotNull(wxs.SelectSingleNode("//w:Icon[@Id='" + icon + "']", ns));
                Assert.Empty(designer.Messages);
            }
        }

        /// <summary>
        /// In a Module the same InstallAllUsers setting writes no VSDCA_AllUsers action, unlike a
        /// product where the ALLUSERS custom action appears.
        /// </summary>
        [Fact]
        public void InstallAllUsersInAMergeModuleWritesNoProductAction()
        {
            string wxs = "<?xml version='1.0' encoding='utf-8'?><Wix xmlns='http://schemas.microsoft.com/wix/2006/wi'>" +
                "<Module Id='SampleModule' Language='1033' Version='1.0.0.0'>" +
                "<Package Id='{5D8E2C1A-7B3F-4E6A-9C2D-1F0B8A7E6D54}' Manufacturer='M' InstallerVersion='200' />" +
                "<Directory Id='TARGETDIR' Name='SourceDir' /></Module></Wix>";
            using (Designer designer = new Designer(wxs))
            {
                Set(designer.WiXProject.ProjectProperties, "InstallAllUsers", true);
                Assert.DoesNotContain("VSDCA_AllUsers", designer.SaveAndRead());
            }
        }

        [Fact]
        public void AReopenedProjectReadsItsIconAndNewerVersionCheckFromTheElementsText()
        {
            string wxs;
            using (Designer designer = new Designer())
            {
                designer.WiXProject.ProjectProperties.DetectNewerInstalledVersion = true;
                designer.WiXProject.ProjectProperties.AddRemoveProgramsIcon = Path.Combine(designer.Folder, "Files", "ReadMe.txt");
                wxs = designer.SaveAndRead();
            }
            using (Designer designer = new Designer(wxs))
            {
                VsWiXProject.ProjectPropertiesObject properties = designer.WiXProject.ProjectProperties;
                // The icon path and the newer-version check are read back from the reopened
                // project's element text.
                Assert.EndsWith("ReadMe.txt", properties.AddRemoveProgramsIcon);
                properties.AddRemoveProgramsIcon = Path.Combine(designer.Folder, "Files", "License.txt");
                // Turning the check off and on again must rebuild it rather than fail, and the
                // icon swap must leave a single Icon whose SourceFile is License.txt.
                properties.DetectNewerInstalledVersion = false;
                properties.DetectNewerInstalledVersion = true;

                XmlDocument saved = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(saved);
                Assert.EndsWith("License.txt", ((XmlElement)Assert.Single(saved.SelectNodes("//w:Icon", ns).Cast<XmlNode>())).GetAttribute("SourceFile"));
                // After the off-then-on toggle, exactly two Custom elements refer to
                // PreventDowngrading.
                Assert.Equal(2, saved.SelectNodes("//w:Custom[@Action='PreventDowngrading']", ns).Count);
            }
        }

        [Fact]
        public void TwoLanguagesGiveTransformsAndLocalizationFiles()
        {
            using (Designer designer = new Designer())
            {
                // The project has to be made localizable, which must succeed, before the Languages
                // property is set.
                Assert.True(designer.WiXProject.MakeProjectLocalizable());
                Set(designer.WiXProject.ProjectProperties, "Languages", new System.Collections.Generic.List<string> { "1031", "1036" });

                string wixproj = File.ReadAllText(Path.Combine(designer.Folder, "Sample.wixproj"));
                Assert.Contains("<MakeProjectLocalizable>True</MakeProjectLocalizable>", wixproj);
                Assert.Contains("<SupportedUILanguages>1031,1036</SupportedUILanguages>", wixproj);
                // The LCIDs 1031 and 1036 map to de-DE and fr-FR. Each culture gets a transform
                // under Harvested MST and a compiled StandardUI_<culture>.wxl whose Culture
                // attribute matches, and a neutral .wxl is written as well.
                foreach (string culture in new[] { "de-DE", "fr-FR" })
                {
                    Assert.Contains(@"Harvested MST\" + culture + ".mst", wixproj);
                    Assert.Contains(@"Resources\vdwtool.exe", wixproj);
                    Assert.Contains("<Compile Include=\"StandardUI_" + culture + ".wxl\" />", wixproj);
                    XmlDocument wxl = new XmlDocument();
                    wxl.Load(Path.Combine(designer.Folder, "StandardUI_" + culture + ".wxl"));
                    Assert.Equal(culture, wxl.DocumentElement.GetAttribute("Culture"));
                }
                Assert.True(File.Exists(Path.Combine(designer.Folder, "StandardUI_neutral.wxl")));
                // The product's Languages lists 0 first, then the selected languages: 1031,1036
                // gives "0,1031,1036".
                Assert.Contains("Languages=\"0,1031,1036\"", designer.SaveAndRead());
                Set(designer.WiXProject.ProjectProperties, "Languages", new System.Collections.Generic.List<string> { "1031", "1033" });
                // With 1031,1033 selected the result is "0,1033,1031", so 1033 is placed before
                // 1031 rather than kept in input order.
                Assert.Contains("Languages=\"0,1033,1031\"", designer.SaveAndRead());
                Assert.Empty(designer.Messages);
            }
        }
    
        [Fact]
        public void PrerequisitesGoIntoTheBootstrapperTaskOfTheBuild()
        {
            using (Designer designer = new Designer())
            {
                // Each key becomes a BootstrapperFile item and its inner pairs become metadata.
                // The GenerateBootstrapper key instead holds attributes for the
                // GenerateBootstrapper task.
                var prerequisites = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>
                {
                    { ".NETFramework,Version=v4.8", new System.Collections.Generic.Dictionary<string, string> { { "ProductName", ".NET Framework 4.8" } } },
                    { "GenerateBootstrapper", new System.Collections.Generic.Dictionary<string, string> { { "ApplicationFile", "$(OutputName).msi" }, { "BootstrapperItems", "@(BootstrapperFile)" } } }
                };
                designer.WiXProject.ProjectProperties.Prerequisites = prerequisites;

                XmlDocument wixproj = new XmlDocument();
                wixproj.Load(Path.Combine(designer.Folder, "Sample.wixproj"));
                XmlNamespaceManager ns = Designer.Ns(wixproj);
                XmlElement group = (XmlElement)wixproj.SelectSingleNode("//m:Target[@Name='AfterBuild']/m:ItemGroup", ns);
                // The item group sits in AfterBuild under a Debug|x86 condition, including the
                // surrounding spaces.
                Assert.Equal(" '$(Configuration)|$(Platform)' == 'Debug|x86' ", group.GetAttribute("Condition"));
                Assert.Equal(".NET Framework 4.8", group.SelectSingleNode("m:BootstrapperFile[@Include='.NETFramework,Version=v4.8']/m:ProductName", ns).InnerText);
                Assert.NotNull(wixproj.SelectSingleNode("//m:Target[@Name='AfterBuild']/m:GenerateBootstrapper[@ApplicationFile='$(OutputName).msi']", ns));
                Assert.Empty(designer.Messages);
            }
        }

        [Fact]
        public void ThePrerequisitesDialogTurnsTheSetupProgramOnWithAUrlAndOffAgain()
        {
            using (Designer designer = new Designer())
            {
                VsWiXProject.ProjectPropertiesObject properties = designer.WiXProject.ProjectProperties;
                properties.Prerequisites = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>
                {
                    { ".NETFramework,Version=v4.8", new System.Collections.Generic.Dictionary<string, string> { { "ProductName", ".NET Framework 4.8" } } },
                    { "Microsoft.Windows.Installer.4.5", new System.Collections.Generic.Dictionary<string, string>() }
                };
                // The context serves as both the descriptor context and the service provider
                // passed to EditValue.
                DependenciesTests.Context context = new DependenciesTests.Context(properties, "PrerequisitesDummy");
                string reopened = null;
                designer.WithDialog(form =>
                {
                    // The dialog's private fields turn on the setup program, choose an absolute
                    // location and give its URL before closing with OK.
                    Designer.Field<CheckBox>(form, "createSetup").Checked = true;
                    Designer.Field<RadioButton>(form, "absolute").Checked = true;
                    Designer.Field<TextBox>(form, "url").Text = "http://example.invalid/prerequisites/";
                    form.DialogResult = DialogResult.OK;
                }, () => new InstallerPrerequisitesEditor().EditValue(context, context, null));

                XmlDocument wixproj = new XmlDocument();
                wixproj.Load(Path.Combine(designer.Folder, "Sample.wixproj"));
                XmlNamespaceManager ns = Designer.Ns(wixproj);
                XmlElement task = (XmlElement)wixproj.SelectSingleNode("//m:Target[@Name='AfterBuild']/m:GenerateBootstrapper", ns);
                // The task receives the same condition as the items, ComponentsLocation Absolute,
                // the URL and @(BootstrapperFile) as its items.
                Assert.Equal(" '$(Configuration)|$(Platform)' == 'Debug|x86' |Absolute|http://example.invalid/prerequisites/|@(BootstrapperFile)",
                    task.GetAttribute("Condition") + "|" + task.GetAttribute("ComponentsLocation") + "|" + task.GetAttribute("ComponentsUrl") + "|" + task.GetAttribute("BootstrapperItems"));
                Assert.Equal(2, wixproj.SelectNodes("//m:Target[@Name='AfterBuild']/m:ItemGroup/m:BootstrapperFile", ns).Count);

                designer.WithDialog(form =>
                {
                    // The reopened dialog's state is captured as "checked count url" and must read
                    // "True 2 <url>", showing the settings were loaded back from the project.
                    reopened = Designer.Field<CheckBox>(form, "createSetup").Checked + " " + Designer.Field<CheckedListBox>(form, "packages").CheckedItems.Count + " " + Designer.Field<TextBox>(form, "url").Text;
                    // Unchecking the setup program removes the GenerateBootstrapper task, but both
                    // BootstrapperFile items and their metadata stay in the .wixproj.
                    Designer.Field<CheckBox>(form, "createSetup").Checked = false;
                    form.DialogResult = DialogResult.OK;
                }, () => new InstallerPrerequisitesEditor().EditValue(context, context, null));

                Assert.Equal("True 2 http://example.invalid/prerequisites/", reopened);
                string saved = File.ReadAllText(Path.Combine(designer.Folder, "Sample.wixproj"));
                Assert.DoesNotContain("GenerateBootstrapper", saved);
                Assert.Contains("<BootstrapperFile Include=\"Microsoft.Windows.Installer.4.5\" />", saved);
                Assert.Contains("<ProductName>.NET Framework 4.8</ProductName>", saved);
                Assert.Empty(designer.Messages);
            }
        }
    }
}
