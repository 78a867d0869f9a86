/*
 * Runs the WiX candle compiler on the sample source twice, first without and then with the
 * designer extension, in a temporary folder that Dispose removes. The tool folder comes from the
 * WixTools assembly metadata of the test assembly. Without the extension, candle must fail and
 * name a designer attribute. With it, the object file must be written and carry none of them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ObroVik.Tests.VDWExtension
{
    public class CandleTests : IDisposable
    {
        readonly string dir = Run.TempDir("vdwext-");

        public void Dispose() => Directory.Delete(dir, true);

        int Candle(string ext, out string output)
        {
            // First throws if the assembly has no WixTools metadata entry.
            string tools = typeof(CandleTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "WixTools").Value;
            return Run.Program(Path.Combine(tools, "candle.exe"), "-nologo " + ext + " s.wxs -out s.wixobj", dir, out output);
        }

        [Fact]
        public void CandleAcceptsAndDropsDesignerAttributesOnlyWithTheExtension()
        {
            File.Copy(Path.Combine(Run.Root, "003_ObroVikInstallerWiXDesignerWiXEx", "examples", "sample.wxs"), Path.Combine(dir, "s.wxs"));
            // candle reads an argument that starts with '/' as a switch: give the extension by a relative path.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VDWExtension.dll"), Path.Combine(dir, "VDWExtension.dll"));

            // An empty ext leaves a double space in the command line, which candle ignores.
            Assert.Equal(201, Candle("", out string without));
            Assert.Contains("adx:VSName", without);

            Assert.Equal(0, Candle("-ext ./VDWExtension.dll", out string with));
            string wixobj = File.ReadAllText(Path.Combine(dir, "s.wixobj"));
            // The extension must keep ordinary content such as IISMAJORVERSION while dropping
            // every designer attribute and namespace.
            Assert.Contains("IISMAJORVERSION", wixobj);
            Assert.DoesNotContain("obrovik", wixobj);
            Assert.DoesNotContain("VSName", wixobj);
        }
    }
}
