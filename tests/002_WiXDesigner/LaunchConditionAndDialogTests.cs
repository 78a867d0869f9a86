/*
 * Loads a product holding one registry search, one directory search reference and one web folder
 * dialog, edits each through the designer's model, and checks the saved .wxs.
 */
using System.Linq;
using System.Xml;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class LaunchConditionAndDialogTests
    {
        /// <summary>
        /// The Banner Binary points at ReadMe.txt, which is why the dialog's BannerBitmap resolves
        /// to that file. IISMAJORVERSION carries the adx:VSName that the search shows as its name.
        /// </summary>
        const string Wxs = @"<?xml version='1.0' encoding='utf-8'?>
<Wix xmlns='http://schemas.microsoft.com/wix/2006/wi' xmlns:adx='http://schemas.obrovik.com/wixdesigner'>
  <Product Id='*' Name='Sample' Language='1033' Version='1.0.0.0' Manufacturer='M' UpgradeCode='{0E3C1B7A-3C1E-4D55-9E70-2B9B1C6A4F23}'>
    <Package InstallerVersion='200' Compressed='yes' />
    <Property Id='IISMAJORVERSION' adx:VSName='Search for IIS Major Version'>
      <RegistrySearch Id='IISMajor' Root='HKLM' Key='SYSTEM\Parameters' Name='MajorVersion' Type='raw' />
    </Property>
    <Property Id='DOCSDIR'><DirectorySearchRef Id='DocsSearch' Parent='ParentSearch' Path='Docs' /></Property>
    <Directory Id='TARGETDIR' Name='SourceDir'>
      <Component Id='ReadMeComponent' Guid='{5B0B7C7E-8A0E-4C4B-A2D4-60B1E6B4A001}'><File Id='ReadMe' Name='ReadMe.txt' Source='Files\ReadMe.txt' KeyPath='yes' /></Component>
      <Component Id='LicenseComponent' Guid='{5B0B7C7E-8A0E-4C4B-A2D4-60B1E6B4A002}'><File Id='License' Name='License.txt' Source='Files\License.txt' KeyPath='yes' /></Component>
    </Directory>
    <Feature Id='Complete' Level='1'><ComponentRef Id='ReadMeComponent' /><ComponentRef Id='LicenseComponent' /></Feature>
    <UI>
      <Binary Id='Banner' SourceFile='Files\ReadMe.txt' />
      <Dialog Id='WebFolderForm' Width='370' Height='270' Title='Installation Address'>
        <Control Id='BannerBmp' Type='Bitmap' X='0' Y='0' Width='370' Height='44' Text='Banner' />
      </Dialog>
      <InstallUISequence><Show Dialog='WebFolderForm' Before='ExecuteAction' /></InstallUISequence>
    </UI>
  </Product>
</Wix>";

        [Fact]
        public void SearchesAndDialogsAreReadAndWrittenThroughTheModel()
        {
            using (Designer designer = new Designer(Wxs))
            {
                // Single requires exactly one entry in Searches, so the DirectorySearchRef is not
                // counted there; it is fetched from SupportedEntities instead.
                VSSearchRegistry search = (VSSearchRegistry)designer.Model.Searches.Single();
                // Name comes from the VSName attribute, Property from the property Id, and Value
                // from the RegistrySearch Name.
                Assert.Equal("Search for IIS Major Version|IISMAJORVERSION|MajorVersion", search.Name + "|" + search.Property + "|" + search.Value);
                Assert.Equal(RootRegistryEntries.vsdrrHKLM, search.Root);
                // Setting vsdrrHKCU is saved as Root='HKCU', and the new RegKey as Key, while the
                // search Id stays IISMajor.
                search.Root = RootRegistryEntries.vsdrrHKCU;
                search.RegKey = @"Software\IIS";
                ((WiXDirectorySearchRef)designer.Model.SupportedEntities.OfType<WiXDirectorySearchRef>().Single()).Path = "Documents";

                VSWebFolderDialog dialog = (VSWebFolderDialog)designer.Model.UserInterface.Single();
                // The WebFolderForm dialog shown in the InstallUISequence is reported as an
                // InstallationAddress dialog in the UserInstall scope.
                Assert.Equal(DialogType.InstallationAddress, dialog.DialogType);
                Assert.Equal(DialogScope.UserInstall, dialog.DialogScope);
                Assert.Equal("Installation Address|ReadMe.txt", dialog.Name + "|" + dialog.BannerBitmap.Name);
                // Assigning License.txt as the banner rewrites the existing Banner Binary's
                // SourceFile to that file's source path; its Id stays Banner.
                dialog.BannerBitmap = (VSBaseFile)designer.Model.FileSystem[0].Files.Single(f => f.Name == "License.txt");

                XmlDocument wxs = Designer.Read(designer.SaveAndRead());
                XmlNamespaceManager ns = Designer.Ns(wxs);
                Assert.NotNull(wxs.SelectSingleNode(@"//w:RegistrySearch[@Id='IISMajor' and @Root='HKCU' and @Key='Software\IIS']", ns));
                Assert.NotNull(wxs.SelectSingleNode("//w:DirectorySearchRef[@Path='Documents']", ns));
                Assert.Equal(@"Files\License.txt", ((XmlElement)wxs.SelectSingleNode("//w:Binary[@Id='Banner']", ns)).GetAttribute("SourceFile"));
            }
        }
    }
}
