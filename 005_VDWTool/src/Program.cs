/*
 * Adds a language transform to an existing Windows Installer package by changing the package
 * itself, using the msi.dll API. Main parses the arguments, finds or creates a console, and checks
 * that an .msi path and an .mst path were both given. It then rewrites the summary information
 * Template property so that the transform's language joins the package's language list. Last, it
 * stores the .mst file as a substorage named by that language's numeric LCID and commits the
 * database. Errors are raised as exceptions and reach one of two handlers at the end of Main,
 * which print them and set the exit code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace VDWTool
{
    internal static class Program
    {
        /// <summary>
        /// Frees any msi handle. It is used only in the finally block, for the view and database
        /// handles.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiCloseHandle(IntPtr hAny);

        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr MsiCreateRecord(uint cParams);
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiDatabaseCommit(IntPtr hDatabase);
        /// <summary>
        /// Opens a SQL-style view on the database; the view must be executed before records can be
        /// written through it with MsiViewModify.
        /// </summary>
        [DllImport("msi.dll", EntryPoint = "MsiDatabaseOpenViewW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiDatabaseOpenView(IntPtr hDatabase, string szQuery, ref IntPtr phView);
        /// <summary>
        /// The persist argument is declared as IntPtr, not string, so a predefined open mode can be
        /// passed as an integer in place of a path.
        /// </summary>
        [DllImport("msi.dll", EntryPoint = "MsiOpenDatabaseW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiOpenDatabase(string szDatabasePath, IntPtr szPersist, ref IntPtr phdatabase);
        [DllImport("msi.dll", EntryPoint = "MsiRecordSetStreamW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiRecordSetStream(IntPtr hRecord, uint iField, string szFilePath);
        [DllImport("msi.dll", EntryPoint = "MsiRecordSetStringW", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiRecordSetString(IntPtr hRecord, uint iField, string szValue);
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiViewExecute(IntPtr hView, IntPtr hRecord);
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint MsiViewModify(IntPtr hView, int eModifyMode, IntPtr hRecord);

        /// <summary>
        /// With a database handle given, path is passed as null and updateCount limits how many
        /// properties may be changed before MsiSummaryInfoPersist.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern uint MsiGetSummaryInformation(
            IntPtr install, /* Optional, can be null */
            string path, /* Mandatory if install is null, ignored otherwise */
            uint updateCount,
            out IntPtr summaryInfo
        );

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern uint MsiSummaryInfoGetProperty(
            IntPtr summaryInfo,
            uint id,
            out VariantType type,
            out int intValue,
            out System.Runtime.InteropServices.ComTypes.FILETIME fileTime,
            string value,
            ref int valueSize
        );
        /// <summary>
        /// The StringBuilder overload is the one chosen when reading, because the caller passes a
        /// preallocated buffer whose capacity goes in valueSize.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern uint MsiSummaryInfoGetProperty(
            IntPtr summaryInfo,
            uint id,
            out VariantType type,
            out int intValue,
            out System.Runtime.InteropServices.ComTypes.FILETIME fileTime,
            StringBuilder value,
            ref int valueSize
        );

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern uint MsiSummaryInfoSetProperty(
            IntPtr summaryInfo,
            uint id,
            VariantType type,
            int intValue,
            ref System.Runtime.InteropServices.ComTypes.FILETIME fileTime,
            string value
        );

        /// <summary>
        /// The StringBuilder overload is used when writing back the rebuilt Template string.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern uint MsiSummaryInfoSetProperty(
            IntPtr summaryInfo,
            uint id,
            VariantType type,
            int intValue,
            ref System.Runtime.InteropServices.ComTypes.FILETIME fileTime,
            StringBuilder value
        );

        /// <summary>
        /// Writes the changed summary properties into the database; a later MsiDatabaseCommit is
        /// still needed to save them.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern uint MsiSummaryInfoPersist(IntPtr summaryInfo);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AllocConsole();
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeConsole();
        /// <summary>
        /// Links this process to another process's console so that Console output appears in that
        /// window.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool AttachConsole(int dwProcessId);
        /// <summary>
        /// Used with GetWindowThreadProcessId to find which process owns the foreground window, as
        /// a sign that the tool was started from a command prompt.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// These values are compared with the uint results of the msi calls, where zero means
        /// success, and are also the process exit codes.
        /// </summary>
        internal const short FAILURE = 1;
        /// <summary>
        /// Modify mode for MsiViewModify that inserts the record or overwrites an existing row with
        /// the same key.
        /// </summary>
        internal const short MSIMODIFY_ASSIGN = 3;
        internal const short SUCCESS = 0;

        /// <summary>
        /// Transforms is the only working mode; Unknown remains only when the arguments do not name
        /// both files, and that case throws before any database work.
        /// </summary>
        private enum Mode
        {
            Unknown = 0,
            Transforms
        }

        /// <summary>
        /// Property IDs of the summary information stream; of these, only Template is read and
        /// written.
        /// </summary>
        internal enum SummaryInformationStreamProperty
        {
            Codepage = 1,
            Title = 2,
            Subject = 3,
            Author = 4,
            Keywords = 5,
            Comments = 6,
            Template = 7,
            LastSavedBy = 8,
            RevisionNumber = 9,
            LastPrinted = 11,
            CreateTime = 12,
            LastSaveTime = 13,
            PageCount = 14,
            WordCount = 15,
            CharacterCount = 16,
            CreatingApplication = 18,
            Security = 19
        }

        /// <summary>
        /// Property type tags. The type returned when Template is read is passed back unchanged
        /// when it is set.
        /// </summary>
        internal enum VariantType : uint
        {
            Empty = 0,
            Null = 1,
            I2 = 2,
            I4 = 3,
            R4 = 4,
            R8 = 5,
            Currency = 6,
            Date = 7,
            BStr = 8,
            Error = 10,
            Bool = 11,
            Variant = 12,
            Decimal = 14,
            I1 = 16,
            UI1 = 17,
            UI2 = 18,
            UI4 = 19,
            I8 = 20,
            UI8 = 21,
            Int = 22,
            UInt = 23,
            LPStr = 30,
            LPWStr = 31,
            Filetime = 64,
            Blob = 65,
            Stream = 66,
            Storage = 67,
            StreamObject = 68,
            StoredObject = 69,
            BlobObject = 70,
            ClipFormat = 71,
            CLSID = 72,
            Vector = 0x1000,
            Array = 0x2000,
            ByRef = 0x4000,
            TypeMask = 0x0fff
        }

        /// <summary>
        /// A cheap test that an argument looks like a path: for example "-nologo" has no separator
        /// and no dot, so it gives false, while "setup.msi" gives true.
        /// </summary>
        private static bool IsPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            return (path.IndexOfAny(new char[] { Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar, '.' }) >= 0);
        }

        /// <summary>
        /// Accepts an argument only if it resolves to a file URI, trying first an absolute reading
        /// and then a reading relative to the current directory.
        /// </summary>
        private static bool IsFilePath(string path)
        {
            Uri uriResult = null;
            if (Program.IsPath(path))
            {
                // absolute URI
                try
                {
                    // An absolute URI such as "C:\pkg\setup.msi" is a file URI and returns true; a
                    // web URI is absolute but not a file, so it returns false without trying the
                    // relative form.
                    bool validAbs = Uri.TryCreate(path, UriKind.Absolute, out uriResult);
                    if (validAbs && uriResult != null)
                    {
                        return uriResult.IsFile;
                    }
                }
                catch { }
                // relative URI
                try
                {
                    // The base is built from the current directory so that a bare name such as
                    // "de-DE.mst" still resolves to a file URI.
                    Uri uriBase = new Uri(Directory.GetCurrentDirectory());
                    bool validRel = Uri.TryCreate(uriBase, path, out uriResult);
                    if (validRel && uriResult != null)
                    {
                        return uriResult.IsFile;
                    }
                }
                catch { }
            }
            return false;
        }

        private static void ShowLogo()
        {
            Console.WriteLine("Designer for Visual Studio WiX Setup Projects Utility version {0}",
                Assembly.GetExecutingAssembly().GetName().Version.ToString(4));
            Console.WriteLine("Copyright (c) Contoso Utilities Ltd. All rights reserved.");
        }

        /// <summary>
        /// Returns SUCCESS (0) on success or help, and FAILURE (1) when either catch handler runs.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            bool bNoLogo = false;
            bool bNoConsole = false;
            bool bHelp = false;
            string sLCID = string.Empty;
            string sMsiFile = string.Empty;
            string sMstFile = string.Empty;
            Program.Mode mode = Program.Mode.Unknown;
            bool hasConsole = false;

            try
            {
                // When the foreground window belongs to cmd, output goes to that console;
                // bNoConsole then stops a second console from being allocated below.
                IntPtr handle = GetForegroundWindow();
                int procId;
                GetWindowThreadProcessId(handle, out procId);
                var parent = System.Diagnostics.Process.GetProcessById(procId);
                if (parent.ProcessName == "cmd")
                {
                    // Run from command line, 
                    if (AttachConsole(parent.Id))
                        // The command prompt will listen for our output
                        bNoConsole = true;
                }

                // If no arguments is passed, show the usage
                if (args.Length < 1)
                    throw new ApplicationException("Wrong number of arguments.");

                // Flags can come in any order. Later files with the same extension replace earlier
                // ones, and files with other extensions are ignored without an error.
                foreach (string a in args)
                {
                    string arg = a.Trim();
                    if (!string.IsNullOrEmpty(arg))
                    {
                        // Help stops parsing at once and clears bNoConsole, so the usage text gets
                        // a console even when -noconsole came first.
                        if (arg.Equals("-help", StringComparison.OrdinalIgnoreCase) ||
                     arg == "-?" || arg == "/?" || arg == "?" ||
                            arg.Equals("-h", StringComparison.OrdinalIgnoreCase))
                        {
                            bNoLogo = false;
                            bHelp = true;
                            bNoConsole = false;
                            break;
                        }
                        else if (arg.Equals("-nologo", StringComparison.OrdinalIgnoreCase))
                        {
                            // True means the logo must not be printed, either
                            // because -nologo was given or because it has already been shown. The
                            // error handlers rely on this to avoid printing it twice.
                            bNoLogo = true;
                        }
                        else if (arg.Equals("-noconsole", StringComparison.OrdinalIgnoreCase))
                        {
                            bNoConsole = true;
                        }
                        else if (Program.IsFilePath(arg))     // an msi or an mst file
                        {
                            // The extension check ignores case, so "Setup.MSI" is accepted as the
                            // package.
                            if (Path.GetExtension(arg).ToLower() == ".msi")
                            {
                                sMsiFile = arg;
                            }
                            else if (Path.GetExtension(arg).ToLower() == ".mst")
                            {
                                sMstFile = arg;
                            }
                        }
                    }
                }

                // Show the logo
                if (!bNoConsole)
                {
                    // Ensure we have a console to display logo/results/help
                    if (AllocConsole())
                        hasConsole = true;
                }
                // Setting the flag before printing the logo keeps the catch handlers from printing
                // it a second time.
                if (!bNoLogo)
                {
                    bNoLogo = true;
                    Program.ShowLogo();
                }

                if (bHelp)
                {
                    // Show the usage
                    Console.WriteLine(
@"
Usage: vdwtool.exe ""<msi file path>"" ""<mst file path>""");
                    // The pause is needed only when this process created its own console, which
                    // closes as soon as the process exits.
                    if (hasConsole)
                    {
                        Console.WriteLine("\r\nPress any key to continue...");
                        Console.ReadKey();
                    }
                    return Program.SUCCESS;
                }

                // Relative paths are resolved against the current directory so that the msi calls
                // and the stream import receive full paths.
                if (!string.IsNullOrEmpty(sMsiFile) && !string.IsNullOrEmpty(sMstFile))
                {
                    // this is a mst/msi call
                    mode = Program.Mode.Transforms;

                    string sCurrentDir = Directory.GetCurrentDirectory();

                    if (!Path.IsPathRooted(sMsiFile))
                    {
                        sMsiFile = Path.GetFullPath(Path.Combine(sCurrentDir, sMsiFile));
                    }

                    if (!Path.IsPathRooted(sMstFile))
                    {
                        sMstFile = Path.GetFullPath(Path.Combine(sCurrentDir, sMstFile));
                    }

                    // The .mst file name must be a culture name: "de-DE.mst" gives LCID 1031, so
                    // sLCID becomes "1031". An unknown name throws here, and the general handler
                    // reports it with a stack trace.
                    CultureInfo cultInfo = CultureInfo.GetCultureInfo(Path.GetFileNameWithoutExtension(sMstFile));
                    sLCID = cultInfo.LCID.ToString();
                }
                else
                {
                    throw new ApplicationException("Unknown arguments.");
                }
                if (mode == Program.Mode.Transforms)
                {
                    // Both files are checked before the database is opened, so a missing transform
                    // leaves the package untouched.
                    if (!File.Exists(sMsiFile))
                        throw new ApplicationException(
                            string.Format("MSI file \"{0}\" cannot be found", sMsiFile));
                    if (!File.Exists(sMstFile))
                        throw new ApplicationException(
                            string.Format("MST file \"{0}\" cannot be found", sMstFile));

                    IntPtr hDatabase = IntPtr.Zero;
                    // The open mode is passed in the persist argument. Changes made through the
                    // views reach the file only when MsiDatabaseCommit runs at the end.
                    IntPtr dwOpenMode = new IntPtr(1);
                    IntPtr hView = IntPtr.Zero;
                    IntPtr summaryInfo = IntPtr.Zero;
                    int intValue = 0;
                    int valueSize = 0;
                    VariantType type = VariantType.Empty;
                    // The 256-character buffer size goes in valueSize. A Template longer than that
                    // makes the read return non-success, which is reported as a read error.
                    StringBuilder value = new StringBuilder(256);
                    System.Runtime.InteropServices.ComTypes.FILETIME fileTime =
                        new System.Runtime.InteropServices.ComTypes.FILETIME();
                    value.Length = 0;
                    valueSize = value.Capacity;
                    try
                    {
                        if (Program.MsiOpenDatabase(sMsiFile, dwOpenMode, ref hDatabase) != Program.SUCCESS)
                            throw new ApplicationException("Error opening database file");

                        // The update count of 1 allows exactly one property change, the Template
                        // rewrite below.
                        if (Program.MsiGetSummaryInformation(hDatabase, null, 1, out summaryInfo) != Program.SUCCESS)
                            throw new ApplicationException("Error opening the summary table");

                        if (Program.MsiSummaryInfoGetProperty(summaryInfo,
                            (uint)Program.SummaryInformationStreamProperty.Template,
                            out type, out intValue, out fileTime, value, ref valueSize) != Program.SUCCESS)
                            throw new ApplicationException(
                                "Error reading the 'Template' property of the summary table");

                        string templateHeader = string.Empty;
                        List<int> LCIDs = new List<int>();

                        // Template has the form "header;list": the text before the first ';' is
                        // kept as it is and the rest is treated as the list. With no ';' the whole
                        // value is the list and the header stays empty.
                        string template = (value.Length > 0) ? value.ToString() : string.Empty;
                        if (template.Contains(";"))
                        {
                            templateHeader = template.Substring(0, template.IndexOf(";"));
                            template = template.Substring(template.IndexOf(";") + 1);
                        }

                        if (!string.IsNullOrEmpty(template))
                        {
                            string[] array = template.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string a in array)
                            {
                                int val;
                                // Entries that are not numbers are dropped, and so are 0 and 1033,
                                // because both are put back at fixed places below; other
                                // duplicates already in the list are kept.
                                if (int.TryParse(a, out val) && val != 0 && val != 1033)
                                    LCIDs.Add(val);
                            }
                        }

                        string cultureName = Path.GetFileNameWithoutExtension(sMstFile);
                        CultureInfo cult = CultureInfo.GetCultureInfo(cultureName);

                        // The transform's LCID is added only when it is not already in the list,
                        // so running the tool twice with the same .mst does not grow the list.
                        if (cult.LCID != 0 && cult.LCID != 1033 && !LCIDs.Contains(cult.LCID))
                            LCIDs.Add(cult.LCID);


                        // Rebuilt as 1033, then the kept LCIDs in their original order, then 0.
                        // For example "Intel;1033,1031" with "fr-FR.mst" keeps 1031, adds 1036,
                        // and gives "Intel;1033,1031,1036,0".
                        template = "1033";
                        if (LCIDs.Count > 0)
                        {
                            foreach (int i in LCIDs)
                            {
                                template += "," + i.ToString();
                            }
                        }
                        template += ",0";

                        if (!string.IsNullOrEmpty(templateHeader))
                            template = templateHeader + ";" + template;

                        value.Length = 0;
                        value.Append(template);

                        // The type and intValue read earlier are sent back with the new string, so
                        // only the text of the property changes.
                        if (Program.MsiSummaryInfoSetProperty(summaryInfo,
                            (uint)Program.SummaryInformationStreamProperty.Template,
                            type, intValue, ref fileTime, value) != Program.SUCCESS)
                            throw new ApplicationException(
                                "Error modifying the 'Template' property of the summary table");

                        if (Program.MsiSummaryInfoPersist(summaryInfo) != Program.SUCCESS)
                            throw new ApplicationException("Error writing changes to the summary table");


                        // The storage table has two columns, Name and Data, matching the two-field
                        // record built below.
                        if (Program.MsiDatabaseOpenView(hDatabase,
                            "SELECT `Name`,`Data` FROM _Storages",
                            ref hView) != Program.SUCCESS)
                            throw new ApplicationException("Error opening view for database file");

                        IntPtr hRec = IntPtr.Zero;
                        // Field 1 holds the substorage name, which is the transform's LCID as
                        // decimal text; field 2 holds the stream.
                        if ((hRec = Program.MsiCreateRecord(2)) == IntPtr.Zero)
                            throw new ApplicationException("Error while creating new record");

                        if (Program.MsiRecordSetString(hRec, 1, sLCID) != Program.SUCCESS)
                            throw new ApplicationException("Error while setting substorage name");

                        // The .mst file is read from disk into the record's stream field; the path
                        // must point to an existing file, which was checked above.
                        if (Program.MsiRecordSetStream(hRec, 2, sMstFile) != Program.SUCCESS)
                            throw new ApplicationException("Error while storing the substorage");

                        // The view is executed before it is modified, because MsiViewModify works
                        // only on an executed view.
                        if (Program.MsiViewExecute(hView, hRec) != Program.SUCCESS)
                            throw new ApplicationException("Error while executing the view");

                        // Assign mode replaces a substorage of the same name, so running the tool
                        // again with the same language overwrites the embedded transform.
                        if (Program.MsiViewModify(hView, MSIMODIFY_ASSIGN, hRec) != Program.SUCCESS)
                            throw new ApplicationException("Error while modifying the view");

                        // Saves the summary change and the new substorage together; if any earlier
                        // step threw, this call is skipped and nothing is committed.
                        if (Program.MsiDatabaseCommit(hDatabase) != Program.SUCCESS)
                            throw new ApplicationException("Error while committing the database");

                    }
                    finally
                    {
                        // Handles are closed even on failure; the database is closed after the
                        // view that was opened on it.
                        if (hView != IntPtr.Zero)
                            Program.MsiCloseHandle(hView);
                        if (hDatabase != IntPtr.Zero)
                            Program.MsiCloseHandle(hDatabase);
                    }
                }
            }
            catch (ApplicationException apex)
            {
                // Ensure we have a console to display logo/results/help
                if (!hasConsole && !bNoConsole)
                    if (AllocConsole())
                        hasConsole = true;
                if (!bNoLogo)
                    Program.ShowLogo();
                // Expected failures show only their message, because these are the errors the tool
                // raises itself for bad input or failed msi calls.
                Console.Error.WriteLine("\r\nVDWTool error: {0}", apex.Message);
                if (hasConsole)
                {
                    Console.WriteLine("\r\nPress any key to continue...");
                    Console.ReadKey();
                }
                return Program.FAILURE;
            }
            catch (Exception ex)
            {
                // Ensure we have a console to display logo/results/help
                if (!hasConsole && !bNoConsole)
                    if (AllocConsole())
                        hasConsole = true;
                if (!bNoLogo)
                    Program.ShowLogo();
                // Any other exception also shows its stack trace, since it came from outside the
                // tool's own checks.
                Console.Error.WriteLine("\r\nVDWTool error: {0}\r\n\r\nStack Trace:\r\n{1}", ex.Message, ex.StackTrace);
                if (hasConsole)
                {
                    Console.WriteLine("\r\nPress any key to continue...");
                    Console.ReadKey();
                }
                return Program.FAILURE;
            }
            finally
            {
                // Only a console that this process created is released; a cmd console it attached
                // to is left running.
                if (hasConsole)
                {
                    FreeConsole();
                }
            }
            // Reached only when neither handler ran, that is after the database was committed.
            return Program.SUCCESS;
        }
    }
}
