/*
 * Writes a custom prerequisite definition into the prerequisites folder, builds it with
 * PrerequisitesForm, and checks the bootstrapper product.xml, the copied file and the project's
 * list of prerequisites.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using ObroVik.Installer.Prerequisites;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class PrerequisitesTests
    {
        [Fact]
        public void ACustomPrerequisiteBuildsItsBootstrapperPackage()
        {
            using (Designer designer = new Designer())
            {
                string folder = Path.Combine(designer.Folder, PrerequisitesForm.FolderName);
                Directory.CreateDirectory(folder);
                // The loose file starts with a stale hash and UpdateOnBuild set to True. The
                // assertion below expects the build to replace it with the file's real SHA-1.
                File.WriteAllText(Path.Combine(folder, PrerequisitesForm.SaveFileName),
                    "<Prerequisite ProductCode='Sample.Runtime' Name='Sample Runtime'>" +
                    "<LooseFiles><LooseFile FileName='Files/ReadMe.txt' HomeSiteUrl='' PublicKey='' Hash='stale' UpdateOnBuild='True' /></LooseFiles>" +
                    "<CustomSchedule Name='CheckFirst' BuildList='True' /></Prerequisite>");

                using (PrerequisitesForm form = new PrerequisitesForm(designer.Folder))
                {
                    form.Show();
                    Assert.True(form.Build());
                }

                XmlDocument product = new XmlDocument();
                product.Load(Path.Combine(folder, "Sample.Runtime", "product.xml"));
                XmlNamespaceManager ns = new XmlNamespaceManager(product.NameTable);
                ns.AddNamespace("b", "http://schemas.microsoft.com/developer/2004/01/bootstrapper");
                string hash;
                using (SHA1 sha1 = SHA1.Create())
                    hash = string.Concat(sha1.ComputeHash(File.ReadAllBytes(Path.Combine(designer.Folder, "Files", "ReadMe.txt"))).Select(b => b.ToString("X2")));
                // With an empty HomeSiteUrl the file is still listed under PackageFiles with
                // CopyAllPackageFiles='IfNotHomeSite', by its bare name ReadMe.txt.
                Assert.NotNull(product.SelectSingleNode("//b:PackageFiles[@CopyAllPackageFiles='IfNotHomeSite']/b:PackageFile[@Name='ReadMe.txt' and @Hash='" + hash + "']", ns));
                Assert.NotNull(product.SelectSingleNode("//b:Schedules/b:Schedule[@Name='CheckFirst']/b:BuildList", ns));
                Assert.True(File.Exists(Path.Combine(folder, "Sample.Runtime", "ReadMe.txt")));
                // The built package's product code is recorded as the project's only entry in
                // MyPrerequisites.
                Assert.Equal(new[] { "Sample.Runtime" }, designer.WiXProject.ProjectProperties.MyPrerequisites);
            }
        }
    }
}
