using System;
using System.Reflection;
using Microsoft.Win32;

namespace ObroVik.MSO
{
    /// <summary>The helpers of the designers, under the names they call them by.</summary>
    internal static partial class Globals
    {
        internal static bool CompareADXStrings(string value1, string value2)
        {
            return ObroVik.Projects.Common.Utilities.CompareADXStrings(value1, value2);
        }

        /// <summary>Compares two strings, ignoring case when ignoreCase is true.</summary>
        internal static bool CompareADXStrings(string value1, string value2, bool ignoreCase)
        {
            return string.Equals(value1, value2, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        internal static int IndexOfADXString(string source, string value)
        {
            return ObroVik.Projects.Common.Utilities.IndexOfADXString(source, value);
        }

        /// <summary>The index of the host in the host tables of ADXConstants.</summary>
        internal static int IndexOfApp(ADXOfficeHostApp host)
        {
            return ObroVik.Projects.Common.Utilities.IndexOfApp((int)host);
        }

        /// <summary>True when the host's application class is registered (its ProgID has a CLSID).</summary>
        internal static bool IsHostAppInstalled(ADXOfficeHostApp host)
        {
            using (RegistryKey key = OpenClasses(ADXConstants.adxOfficeProgIDs[IndexOfApp(host)] + "\\CLSID"))
            {
                return key != null;
            }
        }

        /// <summary>
        /// The class registered under a ProgID, as Type.GetTypeFromProgID finds it; where the runtime
        /// has no COM activation (Mono), a .NET class registered for COM is found by its registration
        /// (ProgID\CLSID, then the class's InprocServer32 Class, Assembly and CodeBase). Null when
        /// none is registered and throwOnError is false.
        /// </summary>
        internal static Type GetTypeFromProgID(string progID, bool throwOnError)
        {
            try
            {
                return Type.GetTypeFromProgID(progID, throwOnError);
            }
            catch (NotImplementedException)
            {
            }
            using (RegistryKey progIDKey = OpenClasses(progID + "\\CLSID"))
            {
                string clsid = progIDKey == null ? null : progIDKey.GetValue(string.Empty) as string;
                using (RegistryKey server = clsid == null ? null : OpenClasses("CLSID\\" + clsid + "\\InprocServer32"))
                {
                    if (server == null)
                    {
                        if (throwOnError)
                            throw new TypeLoadException("The class " + progID + " is not registered.");
                        return null;
                    }
                    string codeBase = server.GetValue("CodeBase") as string;
                    Assembly assembly = codeBase != null ? Assembly.LoadFrom(ObroVik.Projects.Common.Utilities.GetLocalPathFromCodeBase(codeBase)) : Assembly.Load((string)server.GetValue("Assembly"));
                    return assembly.GetType((string)server.GetValue("Class"), throwOnError);
                }
            }
        }

        /// <summary>A key of the classes root as Windows merges it: the user's classes first, then the machine's.</summary>
        private static RegistryKey OpenClasses(string path)
        {
            return Registry.CurrentUser.OpenSubKey("Software\\Classes\\" + path) ?? Registry.ClassesRoot.OpenSubKey(path);
        }
    }
}
