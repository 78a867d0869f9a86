/*
 * These helpers find built programs under the repository root, start processes with redirected
 * output, run a program to its end for its exit code and text, and make fresh temporary folders. A
 * .exe is started through mono with MONO_IOMAP=all, and any other file is started directly. Caller
 * environment entries are set after MONO_IOMAP, so they can override it. Program returns standard
 * output with standard error appended after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ObroVik.Tests
{
    /// <summary>Starts a built program of this repository from its own bin folder, as a user would.</summary>
    static class Run
    {
        /// <summary>The repository's root folder.</summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));

        public static string Exe(string part, string name) => Path.Combine(Root, part, "bin", "Debug", name);

        public static Process Start(string file, string args, string dir, IDictionary<string, string> env = null)
        {
            // The .exe path is quoted so that a path with spaces reaches mono as one argument.
            var psi = new ProcessStartInfo(file.EndsWith(".exe") ? "mono" : file, file.EndsWith(".exe") ? "\"" + file + "\" " + args : args)
            { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (var e in env ?? new Dictionary<string, string>())
                psi.EnvironmentVariables[e.Key] = e.Value;
            return System.Diagnostics.Process.Start(psi);
        }

        public static int Program(string file, string args, string dir, out string output, IDictionary<string, string> env = null)
        {
            using (var p = Start(file, args, dir, env))
            {
                string error = null;
                // Standard error is drained on its own thread while standard output is read, so
                // neither pipe fills up and stalls the child.
                var reader = new System.Threading.Thread(() => error = p.StandardError.ReadToEnd());
                reader.Start();
                output = p.StandardOutput.ReadToEnd();
                reader.Join();
                output += error;
                // The streams have ended by now; waiting makes ExitCode available.
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public static string TempDir(string prefix)
        {
            // Path.GetRandomFileName gives each folder a distinct name, so tests don't share
            // folders.
            string dir = Path.Combine(Path.GetTempPath(), prefix + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
