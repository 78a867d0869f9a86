using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ObroVik.MSO;

namespace ObroVik.Projects.Common
{
    /// <summary>
    /// Helpers shared by the modules: ADX string rules (ordinal, case-insensitive), host lookup,
    /// and the COM class registration of a type. Instance carries the registration methods.
    /// </summary>
    public partial class Utilities
    {
        private static readonly Utilities instance = new Utilities();

        public static Utilities Instance
        {
            get { return instance; }
        }

        #region strings

        public static bool CompareADXStrings(string value1, string value2)
        {
            return string.Equals(value1, value2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Position of value in source, ignoring case; -1 when absent or either is null.</summary>
        public static int IndexOfADXString(string source, string value)
        {
            if (source == null || value == null)
                return -1;
            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        #endregion

        #region host

        /// <summary>The bit position of a host flag (ADXOfficeHostApp), the index into ADXConstants' tables.</summary>
        public static int IndexOfApp(int host)
        {
            int index = 0;
            while (host > 1)
            {
                host >>= 1;
                index++;
            }
            return index;
        }

        /// <summary>The major number of a version string such as "16.0.4266"; 0 when there is none.</summary>
        public static int GetMajorHostVersion(string hostVersion)
        {
            int major;
            if (string.IsNullOrEmpty(hostVersion))
                return 0;
            int dot = hostVersion.IndexOf('.');
            return int.TryParse(dot < 0 ? hostVersion : hostVersion.Substring(0, dot), out major) ? major : 0;
        }

        /// <summary>True inside Visual Studio, where a module is designed rather than run.</summary>
        public static bool IsDTEProcess()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                return CompareADXStrings(process.ProcessName, "devenv");
            }
        }

        public static bool IsWPExcelInstalled()
        {
            return IsKingsoftAppInstalled("ET");
        }

        public static bool IsWPWordInstalled()
        {
            return IsKingsoftAppInstalled("WPS");
        }

        public static bool IsWPPowerPointInstalled()
        {
            return IsKingsoftAppInstalled("WPP");
        }

        private static bool IsKingsoftAppInstalled(string app)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Kingsoft\\Office\\" + app))
            {
                return key != null;
            }
        }

        /// <summary>Screen resolution in dots per inch (96 when there is no screen).</summary>
        public static float DPI
        {
            get
            {
                try
                {
                    using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        return graphics.DpiX;
                    }
                }
                catch (Exception)
                {
                    return 96f;
                }
            }
        }

        /// <summary>Drops the cached attributes of a component type so that designers read them anew.</summary>
        public static void UpdateTypeAttributes(Type type)
        {
            TypeDescriptor.Refresh(type);
        }

        #endregion

        #region registration

        public static string GetLocalPathFromCodeBase(string codeBase)
        {
            return new Uri(codeBase).LocalPath;
        }

        /// <summary>
        /// Whether the registry has a Wow6432Node hive (a 64-bit Windows); isModuleInAssemblyManifest
        /// tells whether this process (and so the loader) is 32-bit.
        /// </summary>
        public static bool CheckSystemWow64Support(ref bool isModuleInAssemblyManifest)
        {
            isModuleInAssemblyManifest = !Environment.Is64BitProcess;
            if (!Environment.Is64BitOperatingSystem)
                return false;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node"))
            {
                return key != null;
            }
        }

        /// <summary>The module's loader DLL in the folder of its assembly, for the given bitness.</summary>
        private static string GetLoaderPath(Type type, bool x86)
        {
            return Path.Combine(Path.GetDirectoryName(GetLocalPathFromCodeBase(type.Assembly.CodeBase)),
                x86 ? "adxloader.dll" : "adxloader64.dll");
        }

        /// <summary>
        /// Points a CLSID key's InprocServer32 at the module's loader: loaderPath when given, else
        /// adxloader.dll or adxloader64.dll beside the assembly.
        /// </summary>
        public static void SetInprocServer(ADXRegistryKey clsidKey, Type type, string loaderCLSID, string loaderPath, bool x86, string timestamp)
        {
            using (ADXRegistryKey inproc = clsidKey.CreateSubKey("InprocServer32"))
            {
                inproc.SetValue(string.Empty, string.IsNullOrEmpty(loaderPath) ? GetLoaderPath(type, x86) : loaderPath);
                inproc.SetValue("ThreadingModel", "Both");
            }
        }

        /// <summary>
        /// Opens subKey below root and reads valueName. Returns the key's name when the key exists
        /// (nativeResult holds the value or null), and an empty string when it doesn't.
        /// </summary>
        public static string IsRegistryKeyWritten(ADXRegistryKey root, string subKey, string valueName, out object nativeResult)
        {
            nativeResult = null;
            using (ADXRegistryKey key = root.OpenSubKey(subKey, false))
            {
                if (key == null)
                    return string.Empty;
                nativeResult = key.GetValue(valueName);
                return key.Name;
            }
        }

        /// <summary>True when a loader DLL beside the module is open in another process (a running host).</summary>
        public static bool IsLoaderLocked(ADXAddinModule module)
        {
            foreach (bool x86 in new bool[] { true, false })
            {
                string path = GetLoaderPath(module.GetType(), x86);
                if (!File.Exists(path))
                    continue;
                try
                {
                    using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                    }
                }
                catch (IOException)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Where a type's COM class is registered: the machine's classes for an administrator registration, else the user's.</summary>
        internal static ADXRegistryKey OpenClassesRoot(bool adminRegistration, ADXTargetRegistryHive hive)
        {
            if (adminRegistration)
                return hive == ADXTargetRegistryHive.trh64Bits ? ADXRegistry.ClassesRoot64 : ADXRegistry.ClassesRoot32;
            using (ADXRegistryKey user = hive == ADXTargetRegistryHive.trh64Bits ? ADXRegistry.CurrentUser64 : ADXRegistry.CurrentUser32)
            {
                return user.CreateSubKey("Software\\Classes");
            }
        }

        /// <summary>
        /// Writes the COM class of a .NET type (its CLSID, or clsid when given) into the classes root
        /// of the given view: machine-wide for an administrator registration, else the user's.
        /// </summary>
        public void RegisterType(Type type, bool codeBase, bool adminRegistration, ADXTargetRegistryHive hive, bool isFromVS, string clsid)
        {
            string classID = string.IsNullOrEmpty(clsid) ? type.GUID.ToString("B").ToUpperInvariant() : clsid;
            string progID = Marshal.GenerateProgIdForType(type);
            using (ADXRegistryKey classes = OpenClassesRoot(adminRegistration, hive))
            {
                using (ADXRegistryKey classKey = classes.CreateSubKey("CLSID\\" + classID))
                {
                    classKey.SetValue(string.Empty, type.FullName);
                    using (ADXRegistryKey inproc = classKey.CreateSubKey("InprocServer32"))
                    {
                        inproc.SetValue(string.Empty, "mscoree.dll");
                        inproc.SetValue("ThreadingModel", "Both");
                        inproc.SetValue("Class", type.FullName);
                        inproc.SetValue("Assembly", type.Assembly.FullName);
                        inproc.SetValue("RuntimeVersion", type.Assembly.ImageRuntimeVersion);
                        if (codeBase)
                            inproc.SetValue("CodeBase", type.Assembly.CodeBase);
                    }
                    using (ADXRegistryKey progIDKey = classKey.CreateSubKey("ProgId"))
                    {
                        progIDKey.SetValue(string.Empty, progID);
                    }
                }
                using (ADXRegistryKey progIDClass = classes.CreateSubKey(progID + "\\CLSID"))
                {
                    progIDClass.SetValue(string.Empty, classID);
                }
            }
        }

        /// <summary>Removes what RegisterType wrote (the ProgID key too when deleteProgID is true).</summary>
        public void UnregisterType(Type type, bool adminRegistration, ADXTargetRegistryHive hive, bool isFromVS, bool deleteProgID, string clsid)
        {
            string classID = string.IsNullOrEmpty(clsid) ? type.GUID.ToString("B").ToUpperInvariant() : clsid;
            using (ADXRegistryKey classes = OpenClassesRoot(adminRegistration, hive))
            {
                using (ADXRegistryKey classIDs = classes.OpenSubKey("CLSID", true))
                {
                    if (classIDs != null)
                        classIDs.DeleteSubKey(classID, true);
                }
                if (deleteProgID)
                    classes.DeleteSubKey(Marshal.GenerateProgIdForType(type), true);
            }
        }

        #endregion
    }
}
