/*
 * These tests build small MSI packages and transforms with msibuild in a temporary folder, run
 * VDWTool.exe on them, and read the results back with msiinfo. Msi sets the summary Template, a
 * platform and language list, from its template argument. ClassId reads the directory of a
 * compound file directly, to compare an embedded storage with its transform. The tests cover
 * embedding, rerunning, rebuilding the language list, a failed commit that leaves the package
 * unchanged, and the error and help output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ObroVik.Tests.VDWTool
{
    public class VDWToolTests : IDisposable
    {
        readonly string dir = Run.TempDir("vdwtool-");

        public void Dispose() => Directory.Delete(dir, true);

        void Msi(string name, string template)
        {
            Assert.Equal(0, Run.Program("msibuild", name + " -s Demo Me \"" + template + "\" {11111111-2222-3333-4444-555555555555}", dir, out string o));
        }

        int Tool(string args, out string output) => Run.Program(Run.Exe("005_VDWTool", "VDWTool.exe"), args, dir, out output);

        string Read(string args)
        {
            Run.Program("msiinfo", args, dir, out string output);
            return output;
        }

        /// <summary>The class id of the storage called name: its 128-byte directory entry in the compound file.</summary>
        string ClassId(string file, string name)
        {
            // n is the UTF-16 name with its terminating zero, whose byte length the entry's
            // name-length field must match.
            byte[] b = File.ReadAllBytes(Path.Combine(dir, file)), n = Encoding.Unicode.GetBytes(name + "\0");
            // Every 128-byte block after the 512-byte header is tried as a directory entry, with
            // no sector chain followed. Type 1 marks a storage and 5 the root, the name length is
            // compared by its low byte, and the 16-byte class id at 0x50 is returned as hyphenated
            // hex.
            for (int i = 512; i + 128 <= b.Length; i += 128)
                if ((b[i + 0x42] == 1 || b[i + 0x42] == 5) && b[i + 0x40] == n.Length && b.Skip(i).Take(n.Length).SequenceEqual(n))
                    return BitConverter.ToString(b, i + 0x50, 16);
            // The result is null when no entry matches.
            return null;
        }

        [Fact]
        public void EmbedsTheTransformAsSubStorageAndAddsItsLanguage()
        {
            Msi("t.msi", "x64;1033,1031");
            Msi("fr-FR.mst", "x64;1036");

            // The transform is stored under its language id, 1036 for fr-FR, which is added to the
            // Template list ahead of a trailing 0.
            Assert.Equal(0, Tool("-nologo -noconsole t.msi fr-FR.mst", out string output));
            Assert.Contains("Template: x64;1033,1031,1036,0", Read("suminfo t.msi"));
            Assert.Contains("\n1036\t", Read("export t.msi _Storages"));

            // a second run replaces the storage of that name and leaves the list as it is
            Assert.Equal(0, Tool("-nologo t.msi fr-FR.mst", out output));
            Assert.Contains("Template: x64;1033,1031,1036,0", Read("suminfo t.msi"));
            string storages = Read("export t.msi _Storages");
            // An equal first and last index means the 1036 row appears once.
            Assert.Equal(storages.IndexOf("\n1036\t"), storages.LastIndexOf("\n1036\t"));
        }

        [Fact]
        public void EmbeddedTransformsKeepTheirClassIdsAndAFailedCommitWritesNothing()
        {
            Msi("t.msi", "x64;1033");
            Msi("de-DE.mst", "x64;1031");
            Msi("fr-FR.mst", "x64;1036");
            // This file is plain text, not a structured-storage file.
            File.WriteAllText(Path.Combine(dir, "it-IT.mst"), "no transform");

            Assert.Equal(0, Tool("-nologo t.msi de-DE.mst", out string output));
            Assert.Equal(0, Tool("-nologo t.msi fr-FR.mst", out output));
            // Each storage, named by its language id, must carry the root class id of the
            // transform it came from.
            Assert.Equal(ClassId("de-DE.mst", "Root Entry"), ClassId("t.msi", "1031"));
            Assert.Equal(ClassId("fr-FR.mst", "Root Entry"), ClassId("t.msi", "1036"));

            // a storage that is no structured-storage file fails the commit before anything is written
            string Rows() => string.Concat(Read("export t.msi _Storages").Split('\n').Where(line => line.Contains("\t")));
            string summary = Read("suminfo t.msi"), storages = Rows();
            Assert.Equal(1, Tool("-nologo t.msi it-IT.mst", out output));
            Assert.Contains("VDWTool error: Error while committing the database", output);
            Assert.Equal(summary, Read("suminfo t.msi"));
            Assert.Equal(storages, Rows());
        }

        /// <summary>
        /// In each case 1033 leads, then come the other ids, then the transform's language, then 0.
        /// The first case becomes Intel;1033,1031,1036,0: 0 and abc are dropped from the middle and
        /// 1036 is not doubled. With en-US, 1033 itself is the transform's language.
        /// </summary>
        [Theory]
        [InlineData("Intel;0,1031,abc,1036,1033", "fr-FR.mst", "Intel;1033,1031,1036,0")]
        [InlineData("1031", "fr-FR.mst", "1033,1031,1036,0")]
        [InlineData("x64;3082", "en-US.mst", "x64;1033,3082,0")]
        public void RebuildsTheLanguageList(string template, string mst, string expected)
        {
            Msi("t.msi", template);
            // Every transform is built with 1036 inside, so the language added comes from the file
            // name: en-US.mst adds 1033, not 1036.
            Msi(mst, "x64;1036");
            Assert.Equal(0, Tool("-nologo t.msi " + mst, out string output));
            Assert.Contains("Template: " + expected + "\n", Read("suminfo t.msi"));
        }

        [Theory]
        [InlineData("", "VDWTool error: Wrong number of arguments.")]
        [InlineData("t.msi", "VDWTool error: Unknown arguments.")]
        [InlineData("t.msi xx-QQ.mst", "VDWTool error: Culture name xx-QQ is not supported")]
        [InlineData("none.msi de-DE.mst", "VDWTool error: MSI file \"")]
        [InlineData("t.msi it-IT.mst", "VDWTool error: MST file \"")]
        [InlineData("text.msi de-DE.mst", "VDWTool error: Error opening database file")]
        public void ReportsErrors(string args, string message)
        {
            Msi("t.msi", "x64;1033");
            Msi("xx-QQ.mst", "x64;1036");
            Msi("de-DE.mst", "x64;1031");
            File.WriteAllText(Path.Combine(dir, "text.msi"), "no package");
            // Every case must end with exit code 1, show the logo, and leave the Template of t.msi
            // unchanged. xx-QQ.mst is a real transform, so only its culture name is rejected.
            Assert.Equal(1, Tool(args, out string output));
            Assert.Contains(message, output);
            Assert.Contains("Designer for Visual Studio WiX Setup Projects Utility", output);
            Assert.Contains("Template: x64;1033\n", Read("suminfo t.msi"));
        }

        [Fact]
        public void HelpShowsLogoAndUsage()
        {
            // With -?, the logo shows despite -nologo, and the run ends with 0 despite the extra
            // argument.
            Assert.Equal(0, Tool("-nologo -? t.msi", out string output));
            Assert.Contains("Designer for Visual Studio WiX Setup Projects Utility", output);
            Assert.Contains("Usage: vdwtool.exe", output);
        }
    }
}
