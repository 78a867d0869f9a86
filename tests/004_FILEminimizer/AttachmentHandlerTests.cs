/*
 * Each test starts from a fresh setup. The constructor moves any existing configuration folder
 * aside and points fmpath.cfg at a private optimizer folder. It copies the optimizer programs
 * there and starts an Xvfb server on the first free display; Dispose stops that server and
 * restores the folder. A test writes attachments into the tmp folder, and Minimize writes
 * pmoutlook.cfg from the config dictionary and starts the program on a list file. When keys are
 * given, Answer types them into the window that opens. Afterwards, received.txt, arguments.txt and
 * the files left in tmp show what was handed on and what was deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ObroVik.Tests.FILEminimizer
{
    /// <summary>
    /// Runs the built FILEminimizer.exe on a list file, as the Outlook add-in does, with the optimizer stand-in
    /// (stubs/Optimizer) in the folder fmpath.cfg names. The program reads its configuration under
    /// CommonApplicationData, which Mono fixes at /usr/share: the tests write it there and put back what was there.
    /// The program's windows open on an X display of the test's own, so that no other window takes the keys.
    /// </summary>
    public class AttachmentHandlerTests : IDisposable
    {
        /// <summary>
        /// This folder is shared by every test of the class; xUnit runs the tests of one class one
        /// after another, so they don't clash over it.
        /// </summary>
        static readonly string ConfigDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "FILEminimizer");
        readonly string dir = Run.TempDir("fileminimizer-");
        /// <summary>
        /// This is set only when a folder was there to move aside, and Dispose moves it back only
        /// then.
        /// </summary>
        readonly string backup;
        readonly System.Diagnostics.Process xvfb;
        readonly string display;
        string Temp => Path.Combine(dir, "tmp");
        string Optimizer => Path.Combine(dir, "opt");

        /// <summary>
        /// xUnit makes a new instance for each test, so a test may change an entry without touching
        /// the others; Minimize writes the whole dictionary anew each time.
        /// </summary>
        readonly Dictionary<string, string> config = new Dictionary<string, string>
        {
            ["PDFAttachment"] = "1", ["WordAttachment"] = "1", ["ExcelAttachment"] = "0", ["PowerPointAttachment"] = "0",
            ["ImageAttachment"] = "0", ["ZipAttachment"] = "1",
            ["SoftQuota"] = "1", ["SoftQuotaSize"] = "0,01", ["SoftQuotaMessage"] = "Optimize?", ["SoftQuotaOptimization"] = "2",
            ["HardQuota"] = "1", ["HardQuotaSize"] = "1", ["HardQuotaMessage"] = "Too large", ["HardQuotaSkipMessage"] = "0",
            ["HardQuotaOptimization"] = "3",
        };

        public AttachmentHandlerTests()
        {
            if (Directory.Exists(ConfigDir))
                Directory.Move(ConfigDir, backup = ConfigDir + "." + Path.GetFileName(dir));
            Directory.CreateDirectory(ConfigDir);
            File.WriteAllText(Path.Combine(ConfigDir, "fmpath.cfg"), Optimizer + "/");
            Directory.CreateDirectory(Temp);
            Directory.CreateDirectory(Optimizer);
            foreach (string f in new[] { "FILEminimizer.exe", "libwinstub.so" })
                File.Copy(Run.Exe("stubs/Optimizer", f), Path.Combine(Optimizer, f));
            // Display numbers start at 200 and skip any that have an X lock file; for example,
            // with :200 and :201 locked, the server gets :202.
            int n = 200;
            while (File.Exists("/tmp/.X" + n + "-lock"))
                n++;
            display = ":" + n;
            xvfb = Run.Start("Xvfb", display + " -nolisten tcp", dir);
            // This waits up to 50 × 100 ms = 5 s for the server's socket; if the socket never
            // appears, setup goes on without error.
            for (int i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + n); i++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            // The server is stopped through the kill command by process id and waited for before
            // the folders are touched.
            Run.Program("kill", xvfb.Id.ToString(), dir, out string output);
            xvfb.WaitForExit();
            xvfb.Dispose();
            // The test's own folder goes first, since Directory.Move throws when the target
            // exists.
            Directory.Delete(ConfigDir, true);
            if (backup != null)
                Directory.Move(backup, ConfigDir);
            Directory.Delete(dir, true);
        }

        static byte[] Bytes(int size)
        {
            var bytes = new byte[size];
            // Seeding with the size makes files of equal size hold equal bytes on every run.
            new Random(size).NextBytes(bytes);
            return bytes;
        }

        void Attach(string name, int size) => File.WriteAllBytes(InTemp(name), Bytes(size));

        void Zip(string name, string entry, int size)
        {
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry(entry, Bytes(size));
                zip.Save(InTemp(name));
            }
        }

        /// <summary>Starts the program on a list of names, then answers the window it opens, if given.</summary>
        void Minimize(string[] listed, string keys = null, string ready = null)
        {
            // Each entry becomes a [key] line followed by its value line, with CRLF endings.
            File.WriteAllText(Path.Combine(ConfigDir, "pmoutlook.cfg"), string.Concat(config.Select(c => "[" + c.Key + "]\r\n" + c.Value + "\r\n")));
            string list = Path.Combine(dir, "list.txt");
            File.WriteAllLines(list, listed);
            // TMPDIR sends the program's temporary files into the test's tmp folder, and DISPLAY
            // sends its windows to the test's own server.
            var env = new Dictionary<string, string> { ["TMPDIR"] = Temp, ["XDG_RUNTIME_DIR"] = Path.Combine(dir, "run"), ["DISPLAY"] = display };
            using (var p = Run.Start(Run.Exe("004_FILEminimizer", "FILEminimizer.exe"), "\"" + list + "\"", dir, env))
            {
                try
                {
                    if (keys != null)
                        Answer(keys, ready);
                    // The program gets 60 s to end; if it is still running when the assert fails,
                    // the finally block kills it so it doesn't outlive the test.
                    Assert.True(p.WaitForExit(60000));
                }
                finally
                {
                    if (!p.HasExited)
                        p.Kill();
                }
            }
            // The program must delete its list file when it ends.
            Assert.False(File.Exists(list));
        }

        /// <summary>
        /// Waits for the window titled FILEminimizer and its child window named ready (then it runs), and presses the keys
        /// in it, again every 5 s while it stays open: a key pressed while it opens is lost.
        /// </summary>
        void Answer(string keys, string ready)
        {
            string id = null;
            // The loop polls every 200 ms for up to 60 s. Once keys have been sent (id set), a
            // missing or different FILEminimizer window means the answer took.
            for (DateTime until = DateTime.Now.AddSeconds(60); DateTime.Now < until; Thread.Sleep(200))
            {
                string form = Window("^FILEminimizer$");
                if (id != null && form != id)
                    return;
                if (form != null && Window(ready) != null)
                {
                    id = form;
                    // windowfocus --sync waits until the window has focus, so the keys reach it.
                    Run.Program("xdotool", "windowfocus --sync " + id + " key " + keys, dir, out string o, X);
                    // This gives the window up to 25 × 200 ms = 5 s to close before the outer loop
                    // sends the keys again.
                    for (int i = 0; i < 25 && Window("^FILEminimizer$") == id; i++)
                        Thread.Sleep(200);
                }
            }
            // This is reached when the window never showed its ready child, or when it stayed open
            // for the whole 60 s.
            throw new TimeoutException("no answer to the FILEminimizer window");
        }

        Dictionary<string, string> X => new Dictionary<string, string> { ["DISPLAY"] = display };

        string Window(string name)
        {
            Run.Program("xdotool", "search --name \"" + name + "\"", dir, out string ids, X);
            string id = ids.Split('\n')[0].Trim();
            // Only the first id xdotool prints is used; output that is empty or not all digits
            // counts as no window.
            return id.Length > 0 && id.All(char.IsDigit) ? id : null;
        }

        // the question window's Yes button counts down once it runs
        const string Soft = "^Yes \\(";

        /// <summary>
        /// The lines are sorted, so the check doesn't depend on the order in which the optimizer
        /// wrote the paths.
        /// </summary>
        string[] Received() => File.ReadAllText(Path.Combine(Optimizer, "received.txt")).Split(new[] { "\r\n" }, StringSplitOptions.None).OrderBy(s => s).ToArray();
        string Arguments() => File.ReadAllText(Path.Combine(Optimizer, "arguments.txt"));
        string[] Left() => Directory.GetFiles(Temp).Select(Path.GetFileName).OrderBy(s => s).ToArray();
        string InTemp(string name) => Path.Combine(Temp, name);

        [Fact]
        public void HandsTheLargeWhitelistedAttachmentsToTheOptimizerAfterYes()
        {
            Attach("small.pdf", 100);
            Attach("large.pdf", 20000);
            Attach("letter.docx", 20000);
            Zip("scan.zip", "page.pdf", 20000);
            Zip("nested.zip", "inner.zip", 20000);
            Attach("notes.txt", 20000);
            Attach("book.xlsx", 20000);
            Attach("unlisted.pdf", 20000);

            // large is listed without its extension, yet large_TMP.pdf must be received.
            // small.pdf, notes.txt, book.xlsx and nested.zip must not be handed on, yet every
            // listed file is gone afterwards. unlisted.pdf must be left in place.
            Minimize(new[] { "small.pdf", "large", "letter.docx", "scan.zip", "nested.zip", "notes.txt", "book.xlsx" }, "Return", Soft);

            Assert.Equal("/OUTLOOK /NFOLEVEL=2", Arguments());
            Assert.Equal(new[] { InTemp("large_TMP.pdf"), InTemp("letter_TMP.docx"), InTemp("scan_TMP.zip") }, Received());
            Assert.Equal(new[] { "unlisted.pdf" }, Left());
        }

        [Fact]
        public void DeletesTheAttachmentsOverTheSoftQuotaAfterNo()
        {
            Attach("large.pdf", 20000);
            Attach("small.pdf", 100);

            // Tab then Return answers No; the missing arguments.txt shows the optimizer never ran.
            Minimize(new[] { "large.pdf", "small.pdf" }, "Tab Return", Soft);

            Assert.False(File.Exists(Path.Combine(Optimizer, "arguments.txt")));
            Assert.Empty(Left());
        }

        [Fact]
        public void WithoutSoftQuotaHandsOnlyTheFilesOverTheHardQuotaAfterTheMessage()
        {
            config["SoftQuota"] = "0";
            Attach("large.pdf", 20000);
            Attach("huge.pdf", 1100000);

            // With the soft question off, only the hard-quota message's OK is answered; only
            // huge.pdf goes on, at NFOLEVEL 3 from HardQuotaOptimization.
            Minimize(new[] { "large.pdf", "huge.pdf" }, "Return", "^OK$");

            Assert.Equal("/OUTLOOK /NFOLEVEL=3", Arguments());
            Assert.Equal(new[] { InTemp("huge_TMP.pdf") }, Received());
            Assert.Empty(Left());
        }

        [Fact]
        public void EndsWhenTheOptimizerStopsWithoutOpeningItsWindow()
        {
            config["SoftQuota"] = "0";
            // Text in place of the optimizer program means it can't start; the program must still
            // end and clear tmp.
            File.WriteAllText(Path.Combine(Optimizer, "FILEminimizer.exe"), "not a program");
            Attach("huge.pdf", 1100000);

            Minimize(new[] { "huge.pdf" }, "Return", "^OK$");

            Assert.Empty(Left());
        }
    }
}
