using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.MSO
{
    /// <summary>
    /// A registry key opened in one view (32 or 64 bits) of a hive, that remembers its path so that
    /// SwapPlatform can reopen it in the other view. Missing keys and values are no error: OpenSubKey
    /// returns null, and the Delete methods do nothing.
    /// </summary>
    [ComVisible(false)]
    public class ADXRegistryKey : IDisposable
    {
        private readonly RegistryHive hive;
        private readonly string path;
        private readonly bool writable;
        private ADXTargetRegistryHive targetHive;
        private RegistryKey key;

        private ADXRegistryKey(RegistryHive hive, ADXTargetRegistryHive targetHive, string path, RegistryKey key, bool writable)
        {
            this.hive = hive;
            this.targetHive = targetHive;
            this.path = path;
            this.key = key;
            this.writable = writable;
        }

        internal static ADXRegistryKey OpenBase(RegistryHive hive, ADXTargetRegistryHive targetHive)
        {
            return new ADXRegistryKey(hive, targetHive, string.Empty, RegistryKey.OpenBaseKey(hive, ToView(targetHive)), true);
        }

        private static RegistryView ToView(ADXTargetRegistryHive targetHive)
        {
            return targetHive == ADXTargetRegistryHive.trh64Bits ? RegistryView.Registry64 : RegistryView.Registry32;
        }

        public ADXTargetRegistryHive TargetRegistryHive
        {
            get { return targetHive; }
        }

        /// <summary>The hive's name, e.g. HKEY_CURRENT_USER.</summary>
        public string BaseKeyName
        {
            get { return RegistryKey.OpenBaseKey(hive, RegistryView.Default).Name; }
        }

        public string Name
        {
            get { return key.Name; }
        }

        private string Combine(string name)
        {
            return path.Length == 0 ? name : path + "\\" + name;
        }

        public ADXRegistryKey OpenSubKey(string name, bool writable)
        {
            RegistryKey subKey = key.OpenSubKey(name, writable);
            return subKey == null ? null : new ADXRegistryKey(hive, targetHive, Combine(name), subKey, writable);
        }

        public ADXRegistryKey CreateSubKey(string name)
        {
            RegistryKey subKey = key.CreateSubKey(name);
            return subKey == null ? null : new ADXRegistryKey(hive, targetHive, Combine(name), subKey, true);
        }

        public void SetValue(string name, object value)
        {
            key.SetValue(name, value);
        }

        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        /// <summary>Deletes the subkey (with everything below it when tree is true) if it exists.</summary>
        public void DeleteSubKey(string name, bool tree)
        {
            if (tree)
            {
                if (key.OpenSubKey(name) != null)
                    key.DeleteSubKeyTree(name);
            }
            else
                key.DeleteSubKey(name, false);
        }

        public void DeleteValue(string name)
        {
            key.DeleteValue(name, false);
        }

        /// <summary>Reopens the same path in the other registry view.</summary>
        public void SwapPlatform()
        {
            targetHive = targetHive == ADXTargetRegistryHive.trh64Bits ? ADXTargetRegistryHive.trh32Bits : ADXTargetRegistryHive.trh64Bits;
            RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, ToView(targetHive));
            RegistryKey reopened = path.Length == 0 ? baseKey : (writable ? baseKey.CreateSubKey(path) : baseKey.OpenSubKey(path));
            key.Close();
            key = reopened;
        }

        public void Dispose()
        {
            if (key != null)
            {
                key.Close();
                key = null;
            }
        }
    }
}
