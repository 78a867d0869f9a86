using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ObroVik.Tests.VDWExtension
{
    public class CandleTests
    {
        const string Wxs = @"<?xml version='1.0' encoding='utf-8'?>
<Wix xmlns='http://schemas.microsoft.com/wix/2006/wi' xmlns:adx='http://schemas.obrovik.com/wixdesigner'>
  <Product Id='*' Name='Demo' Language='1033' Version='1.0.0.0' Manufacturer='Me' UpgradeCode='11111111-2222-3333-4444-555555555555'>
    <Package InstallerVersion='200' Compressed='yes' />
    <Property Id='IISMAJORVERSION' adx:VSName='Search for IIS Major Version'>
      <RegistrySearch Id='IISMajor' Root='HKLM' Key='SYSTEM\Parameters' Name='MajorVersion' Type='raw' />
    </Property>
    <Directory Id='TARGETDIR' Name='SourceDir' />
  </Product>
</Wix>";

        static int Candle(string dir, string ext, out string output)
        {
            string tools = typeof(CandleTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "WixTools").Value;
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(tools, "candle.exe") + "\" -nologo " + ext + " s.wxs -out s.wixobj")
            { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void CandleAcceptsAndDropsDesignerAttributesOnlyWithTheExtension()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vdwext-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "s.wxs"), Wxs);
            // candle reads an argument that starts with '/' as a switch: give the extension by a relative path.
            File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "VDWExtension.dll"), Path.Combine(dir, "VDWExtension.dll"));

            Assert.Equal(201, Candle(dir, "", out string without));
            Assert.Contains("adx:VSName", without);

            Assert.Equal(0, Candle(dir, "-ext ./VDWExtension.dll", out string with));
            string wixobj = File.ReadAllText(Path.Combine(dir, "s.wixobj"));
            Assert.Contains("IISMAJORVERSION", wixobj);
            Assert.DoesNotContain("obrovik", wixobj);
            Assert.DoesNotContain("VSName", wixobj);
        }
    }
}
