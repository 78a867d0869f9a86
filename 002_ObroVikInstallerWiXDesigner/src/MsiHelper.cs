/*
 * Reads tables of merge modules through msi.dll, finds installed standard modules, and scans
 * managed assembly references. Query opens a database read-only, runs one SQL view and copies each
 * fetched record into a string array, closing the record, view and database handles in nested
 * finally blocks. The Get methods turn those rows into ModuleDependency objects. FindStandardMSM
 * reads the signature of each .msm in the shared Merge Modules folder and returns the first match.
 * DependencyScanner follows an assembly's references within its own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A module that a merge module requires (a row of its ModuleDependency table), or a
    /// module's own signature.
    /// </summary>
    internal class ModuleDependency
    {
        internal string RequiredID { get; set; }
        internal string RequiredLanguage { get; set; }
        internal string RequiredVersion { get; set; }

        /// <summary>
        /// The module file, where known.
        /// </summary>
        internal string Path { get; set; }
    }

    /// <summary>
    /// Reads merge modules (.msm) through Windows Installer (msi.dll).
    /// </summary>
    internal class MsiHelper : IDisposable
    {
        private const uint ERROR_SUCCESS = 0;
        /// <summary>
        /// Passed as the persist argument of MsiOpenDatabase, where zero opens the database
        /// read-only.
        /// </summary>
        private static readonly IntPtr MSIDBOPEN_READONLY = IntPtr.Zero;

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiOpenDatabase(string szDatabasePath, IntPtr szPersist, out IntPtr phDatabase);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiDatabaseOpenView(IntPtr hDatabase, string szQuery, out IntPtr phView);

        [DllImport("msi.dll")]
        private static extern uint MsiViewExecute(IntPtr hView, IntPtr hRecord);

        [DllImport("msi.dll")]
        private static extern uint MsiViewFetch(IntPtr hView, out IntPtr phRecord);

        /// <summary>
        /// pcchValueBuf carries the buffer size in characters on the way in, and the value's length
        /// without its terminator on the way out.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiRecordGetString(IntPtr hRecord, uint iField, StringBuilder szValueBuf, ref uint pcchValueBuf);

        [DllImport("msi.dll")]
        private static extern uint MsiCloseHandle(IntPtr hAny);

        /// <summary>
        /// The modules that the merge module requires.
        /// </summary>
        internal List<ModuleDependency> GetModuleDependencies(string modulePath)
        {
            List<ModuleDependency> result = new List<ModuleDependency>();
            // Row fields follow the SELECT column order. A module without this table yields an
            // empty list, because Query returns no rows when the view cannot open.
            foreach (string[] row in Query(modulePath, "SELECT `RequiredID`, `RequiredLanguage`, `RequiredVersion` FROM `ModuleDependency`", 3))
                result.Add(new ModuleDependency { RequiredID = row[0], RequiredLanguage = row[1], RequiredVersion = row[2] });
            return result;
        }

        /// <summary>
        /// The module's own identity (ModuleSignature), with its file as Path.
        /// </summary>
        internal ModuleDependency GetModuleSignature(string modulePath)
        {
            // Only the first row is used. The result is null when the table gives no rows.
            foreach (string[] row in Query(modulePath, "SELECT `ModuleID`, `Language`, `Version` FROM `ModuleSignature`", 3))
                return new ModuleDependency { RequiredID = row[0], RequiredLanguage = row[1], RequiredVersion = row[2], Path = modulePath };
            return null;
        }

        /// <summary>
        /// The merge module in the shared Merge Modules folder whose signature matches (any
        /// version when none is required, else that version or a later one).
        /// </summary>
        internal string FindStandardMSM(string requiredId, string requiredLanguage, string requiredVersion)
        {
            string folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Merge Modules");
            if (!Directory.Exists(folder))
                return null;
            foreach (string file in Directory.GetFiles(folder, "*.msm"))
            {
                ModuleDependency signature;
                // A file that cannot be opened or read throws from Check, and is skipped so that
                // one bad module does not end the search.
                try
                {
                    signature = GetModuleSignature(file);
                }
                catch (Exception)
                {
                    continue;
                }
                // IDs are compared case-insensitively.
                if (signature == null || !string.Equals(signature.RequiredID, requiredId, StringComparison.OrdinalIgnoreCase))
                    continue;
                // Language filters only when one is required and it is not "0". In that case it
                // must equal the signature's text exactly.
                if (!string.IsNullOrEmpty(requiredLanguage) && requiredLanguage != "0" && signature.RequiredLanguage != requiredLanguage)
                    continue;
                Version wanted, found;
                // Rejects a file only when both versions parse and the found one is lower. For
                // example, wanted 8.0.50727.42 accepts 8.0.50727.762 but rejects 8.0.0.0. An
                // unparseable version on either side accepts the file.
                if (!string.IsNullOrEmpty(requiredVersion) && Version.TryParse(requiredVersion, out wanted) && Version.TryParse(signature.RequiredVersion, out found) && found < wanted)
                    continue;
                // The first match in file-listing order wins, not the highest version.
                return file;
            }
            return null;
        }

        private List<string[]> Query(string databasePath, string sql, uint fields)
        {
            List<string[]> rows = new List<string[]>();
            IntPtr database, view, record;
            Check(MsiOpenDatabase(databasePath, MSIDBOPEN_READONLY, out database));
            try
            {
                // A view that cannot be prepared, such as one over an absent table, gives an empty
                // list instead of an exception. The finally block still closes the database.
                if (MsiDatabaseOpenView(database, sql, out view) != ERROR_SUCCESS)
                    return rows;
                try
                {
                    Check(MsiViewExecute(view, IntPtr.Zero));
                    // Any non-success fetch, including running out of rows, ends the loop.
                    while (MsiViewFetch(view, out record) == ERROR_SUCCESS)
                    {
                        try
                        {
                            string[] row = new string[fields];
                            for (uint i = 0; i < fields; i++)
                                row[i] = GetString(record, i + 1);
                            rows.Add(row);
                        }
                        finally
                        {
                            MsiCloseHandle(record);
                        }
                    }
                }
                finally
                {
                    MsiCloseHandle(view);
                }
            }
            finally
            {
                MsiCloseHandle(database);
            }
            return rows;
        }

        private static string GetString(IntPtr record, uint field)
        {
            uint size = 256;
            StringBuilder buffer = new StringBuilder((int)size);
            uint result = MsiRecordGetString(record, field, buffer, ref size);
            // 234 is ERROR_MORE_DATA: the first call stored the needed length, without the
            // terminator, in size, and ++size adds room for the terminator. A 300-character value
            // fails with size 300, then succeeds with a 301-character buffer.
            if (result == 234)
            {
                buffer = new StringBuilder((int)++size);
                result = MsiRecordGetString(record, field, buffer, ref size);
            }
            Check(result);
            return buffer.ToString();
        }

        private static void Check(uint result)
        {
            if (result != ERROR_SUCCESS)
                throw new System.ComponentModel.Win32Exception((int)result);
        }

        /// <summary>
        /// Each query closes the handles it opens, so none is left to close here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Finds the assemblies that an assembly references and that lie beside it.
    /// </summary>
    internal static class DependencyScanner
    {
        /// <summary>
        /// Appends the paths (';'-separated) of the referenced assemblies found in the
        /// assembly's folder, at any depth of references.
        /// </summary>
        internal static void GetAssemblyDependencies(string assemblyPath, ref string dependencies)
        {
            // Seeds the list with the paths already in the string, so they are neither added again
            // nor rescanned. A null or empty string starts the list empty.
            List<string> found = new List<string>(string.IsNullOrEmpty(dependencies) ? new string[0] : dependencies.Split(';'));
            // Only references lying in the starting assembly's folder are followed.
            Collect(assemblyPath, Path.GetDirectoryName(assemblyPath), found);
            // Drops the starting assembly if a reference cycle added it back under the same path
            // text.
            found.Remove(assemblyPath);
            dependencies = string.Join(";", found.ToArray());
        }

        private static void Collect(string assemblyPath, string folder, List<string> found)
        {
            // ReflectionOnlyLoadFrom reads metadata without running the assembly's code. A file
            // that is not a managed assembly makes it throw, and the exception reaches the caller.
            foreach (AssemblyName reference in Assembly.ReflectionOnlyLoadFrom(assemblyPath).GetReferencedAssemblies())
            {
                foreach (string extension in new string[] { ".dll", ".exe" })
                {
                    string candidate = Path.Combine(folder, reference.Name + extension);
                    // Checking found before recursing stops reference cycles and keeps entries
                    // unique. A reference present as both .dll and .exe adds both files.
                    if (File.Exists(candidate) && !found.Contains(candidate))
                    {
                        found.Add(candidate);
                        Collect(candidate, folder, found);
                    }
                }
            }
        }
    }
}
