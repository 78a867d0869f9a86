/*
 * Wraps a hive root together with the key currently reached under it, and each lookup returns a
 * new wrapper instead of changing this one. OpenKey and CreateKey resolve paths from the root,
 * while the static OpenSubKey and CreateSubKey resolve a name under a parent's current key. When
 * the parent has no key, they pass null along instead of throwing. The 32- and 64-bit static
 * properties return ADXRegistryKey objects instead, which are opened on an explicit registry view.
 * Dispose closes only the current key, never the root.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ObroVik.MSO
{
    /// <summary>
    /// A key of a hive looked up by path. CurrentKey is null when OpenKey finds nothing, so callers
    /// test it rather than the wrapper. The static members give the hive roots in either view.
    /// </summary>
    [ComVisible(false)]
    public class ADXRegistry : IDisposable
    {
        /// <summary>
        /// The root is shared by every wrapper derived from this one, and Dispose never closes it.
        /// </summary>
        private readonly RegistryKey root;
        private RegistryKey currentKey;

        private ADXRegistry(RegistryKey root, RegistryKey currentKey)
        {
            this.root = root;
            this.currentKey = currentKey;
        }

        public static ADXRegistry CurrentUser
        {
            // Each read builds a new wrapper with no current key, so OpenKey or CreateKey must be
            // called before CurrentKey returns anything.
            get { return new ADXRegistry(Registry.CurrentUser, null); }
        }

        public static ADXRegistryKey CurrentUser32
        {
            get { return ADXRegistryKey.OpenBase(RegistryHive.CurrentUser, ADXTargetRegistryHive.trh32Bits); }
        }

        public static ADXRegistryKey CurrentUser64
        {
            get { return ADXRegistryKey.OpenBase(RegistryHive.CurrentUser, ADXTargetRegistryHive.trh64Bits); }
        }

        public static ADXRegistryKey ClassesRoot32
        {
            get { return ADXRegistryKey.OpenBase(RegistryHive.ClassesRoot, ADXTargetRegistryHive.trh32Bits); }
        }

        public static ADXRegistryKey ClassesRoot64
        {
            get { return ADXRegistryKey.OpenBase(RegistryHive.ClassesRoot, ADXTargetRegistryHive.trh64Bits); }
        }

        public static ADXRegistryKey LocalMachine32
        {
            get { return ADXRegistryKey.OpenBase(RegistryHive.LocalMachine, ADXTargetRegistryHive.trh32Bits); }
        }

        public static ADXRegistryKey LocalMachine64
        {
            get { return ADXRegistryKey.OpenBase(RegistryHive.LocalMachine, ADXTargetRegistryHive.trh64Bits); }
        }

        public RegistryKey CurrentKey
        {
            get { return currentKey; }
        }

        public ADXRegistry OpenKey(string path, bool writable)
        {
            // The path is resolved from the root, not from the current key. When the key is
            // missing, the new wrapper's CurrentKey is null.
            return new ADXRegistry(root, root.OpenSubKey(path, writable));
        }

        public ADXRegistry CreateKey(string path)
        {
            return new ADXRegistry(root, root.CreateSubKey(path));
        }

        public static ADXRegistry OpenSubKey(ADXRegistry parent, string name, bool writable)
        {
            // A parent with no current key produces a child with no current key, so a chain of
            // lookups under a missing key ends in null rather than an exception.
            return new ADXRegistry(parent.root, parent.currentKey == null ? null : parent.currentKey.OpenSubKey(name, writable));
        }

        public static ADXRegistry CreateSubKey(ADXRegistry parent, string name)
        {
            return new ADXRegistry(parent.root, parent.currentKey == null ? null : parent.currentKey.CreateSubKey(name));
        }

        public void Dispose()
        {
            // The key is cleared after closing, so a second Dispose call does nothing.
            if (currentKey != null)
            {
                currentKey.Close();
                currentKey = null;
            }
        }
    }
}
