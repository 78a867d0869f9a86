using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's registration from its own settings (ADXRegister takes the loader manifest's when
    /// there is one), and its unregistration.
    /// </summary>
    public partial class ADXAddinModule
    {
        /// <summary>
        /// Removes the module's add-in keys for every host (and, for an all-users module registered
        /// by an administrator, the machine's), after warning while a host that loaded it still runs.
        /// </summary>
        public static void ADXUnregister(Type t)
        {
            bool x86 = true;
            Utilities.CheckSystemWow64Support(ref x86);
            string progID = string.Empty;
            foreach (object attribute in t.GetCustomAttributes(typeof(ProgIdAttribute), false))
                progID = ((ProgIdAttribute)attribute).Value;
            if (progID == string.Empty)
                return;
            if (!string.IsNullOrEmpty(ObroVik.Deployment.ADXRegistrator.Timestamp))
                progID = progID + "." + ObroVik.Deployment.ADXRegistrator.Timestamp;

            ADXAddinModule module = RegistrationChecker.GetInstance(t.FullName) as ADXAddinModule;
            bool created = module == null;
            if (created)
                module = Activator.CreateInstance(t) as ADXAddinModule;
            try
            {
                module.LoadManifestSettings();
                using (ADXRegistryKey hkcu = x86 ? ADXRegistry.CurrentUser32 : ADXRegistry.CurrentUser64)
                using (ADXRegistryKey hklm = x86 ? ADXRegistry.LocalMachine32 : ADXRegistry.LocalMachine64)
                {
                    // As in ADXRegister: a class registered for the user only is an user registration.
                    ADXRegistryKey userClasses = hkcu.OpenSubKey("Software\\Classes\\CLSID\\" + t.GUID.ToString("B"), false);
                    bool adminRegistration = userClasses == null;
                    if (userClasses != null)
                        userClasses.Dispose();
                    using (ADXRegistryKey hkcr = Utilities.OpenClassesRoot(adminRegistration, x86 ? ADXTargetRegistryHive.trh32Bits : ADXTargetRegistryHive.trh64Bits))
                    {
                        module.CheckRunningHosts(hkcr);
                        module.AddinUnregister(hkcr, hklm, hkcu, progID, t, adminRegistration, false);
                        module.UnregisterTaskPanes(hkcr, adminRegistration);
                    }
                }
            }
            finally
            {
                RegistrationChecker.RegistrationCheckList.Remove(t.FullName);
                if (created)
                    module.Dispose();
            }
        }

        /// <summary>
        /// Writes the add-in key of every host in SupportedApps (the user's, and the machine's for an
        /// all-users module registered by an administrator), OneNote's AppID entries, and registers
        /// the task panes' controls.
        /// </summary>
        internal void AddinRegister(ADXRegistryKey hkcr, ADXRegistryKey hklm, ADXRegistryKey hkcu, string pID, Type t, bool isFromVS, bool adminRegistration, bool x64)
        {
            bool allUsers = RegisterForAllUsers && adminRegistration;
            for (int loopIndex = 1; loopIndex <= 2048; loopIndex *= 2)
            {
                if (((int)SupportedApps & loopIndex) == 0)
                    continue;
                ADXOfficeHostApp host = (ADXOfficeHostApp)loopIndex;
                WriteAddinKey(hkcu, host, pID, true);
                if (allUsers)
                    WriteAddinKey(hklm, host, pID, false);
                string kingsoftApp = (host == ADXOfficeHostApp.ohaExcel && Utilities.IsWPExcelInstalled()) ? "ET"
                    : (host == ADXOfficeHostApp.ohaWord && Utilities.IsWPWordInstalled()) ? "WPS"
                    : (host == ADXOfficeHostApp.ohaPowerPoint && Utilities.IsWPPowerPointInstalled()) ? "WPP" : null;
                if (kingsoftApp != null)
                {
                    using (ADXRegistryKey whiteList = (allUsers ? hklm : hkcu).CreateSubKey("Software\\Kingsoft\\Office\\" + kingsoftApp + "\\AddinsWL"))
                    {
                        whiteList.SetValue(pID, string.Empty);
                    }
                }
            }
            CheckOneNoteAppIDValue(hkcr, t);
            RegisterTaskPanes(hkcr, adminRegistration);
        }

        private void WriteAddinKey(ADXRegistryKey root, ADXOfficeHostApp host, string pID, bool withStartMode)
        {
            using (ADXRegistryKey addInsKey = root.CreateSubKey(ComposeRegKey(host, pID)))
            {
                addInsKey.SetValue("FriendlyName", AddinName);
                addInsKey.SetValue("Description", Description);
                addInsKey.SetValue("CommandLineSafe", 0);
                if (withStartMode)
                    addInsKey.SetValue("ADXStartMode", ADXConstants.adxStartModeNames[(int)ADXStartMode.smStartup]);
                addInsKey.SetValue("LoadBehavior", (int)LoadBehavior);
            }
        }

        /// <summary>
        /// OneNote loads its add-ins out of process: for a module that supports it, the class gets
        /// an AppID whose empty DllSurrogate lets COM host the module in the default surrogate.
        /// </summary>
        internal void CheckOneNoteAppIDValue(ADXRegistryKey hkcr, Type t)
        {
            if ((SupportedApps & ADXOfficeHostApp.ohaOneNote) == 0)
                return;
            using (ADXRegistryKey appIDKey = hkcr.CreateSubKey("AppID\\" + t.GUID.ToString("B")))
            {
                appIDKey.SetValue("DllSurrogate", string.Empty);
            }
            using (ADXRegistryKey classKey = hkcr.CreateSubKey("CLSID\\" + t.GUID.ToString("B")))
            {
                classKey.SetValue("AppID", t.GUID.ToString("B"));
            }
        }

        /// <summary>
        /// Reads the loader manifest's settings: privileges (loaderSettings), supportedApps and
        /// loadBehavior (the first assemblyIdentity); a missing value is "" or -1. False when the
        /// manifest is missing or unreadable.
        /// </summary>
        private static bool GetManifestSettings(string manifestFile, out string privileges, out int supportedApps, out int loadBehavior)
        {
            privileges = string.Empty;
            supportedApps = -1;
            loadBehavior = -1;
            if (!File.Exists(manifestFile))
                return false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(manifestFile);
                XmlElement identity = null;
                foreach (XmlNode child in doc.DocumentElement.ChildNodes)
                {
                    if (identity == null && Utilities.CompareADXStrings(child.Name, "assemblyIdentity"))
                        identity = child as XmlElement;
                    else if (Utilities.CompareADXStrings(child.Name, "loaderSettings") && child.Attributes["privileges"] != null)
                        privileges = child.Attributes["privileges"].Value;
                }
                if (identity != null)
                {
                    supportedApps = ReadNumber(identity["supportedApps"]);
                    loadBehavior = ReadNumber(identity["loadBehavior"]);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static int ReadNumber(XmlElement element)
        {
            int value;
            return element != null && int.TryParse(element.InnerText, out value) ? value : -1;
        }
    }
}
