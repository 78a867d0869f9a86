/*
 * Registers and unregisters an Office add-in COM type in the Windows registry. ADXRegister first
 * picks three registry views: per-user or machine-wide classes, current user, and local machine,
 * each in 32-bit or 64-bit form. It then makes one pass per view. Each pass writes the
 * InprocServer32 entry, an optional timestamped ProgID and CLSID, and the host AddIns keys. Those
 * keys come either from the adxloader.dll.manifest next to the assembly (AddinRegister_XML) or
 * from a module instance's AddinRegister. On systems with a WOW6432Node hive a second pass runs
 * after the views are swapped to the other bitness. The other members read the same manifest,
 * remove the per-host keys, wait for running host processes, and unregister a task pane type.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Drawing.Design;
using ObroVik.MSO;
using ObroVik.OL;
using ObroVik.XL;
using ObroVik.PPT;
using ObroVik.Publisher;
using ObroVik.MP;
using ObroVik.Dr;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    public partial class ADXAddinModule : 
        System.ComponentModel.Component, 
        IDTExtensibility2, 
        ObroVik.Projects.Common.ICustomTaskPaneConsumer, 
        Office.IRibbonExtensibility, 
        IFormRegionStartup, 		
        System.Runtime.InteropServices.ComTypes.IConnectionPointContainer,
        System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints,
        ObroVik.Projects.Common.IApplicationContext, 
        ObroVik.Projects.Common.IUnmanagedHooks
    {
        #region registrator

        /// <summary>
        /// Registers type t under every applicable registry view and raises OnRegister at most
        /// once, after both passes. The three view keys are owned here and disposed in the finally
        /// block, along with any module instance unless needSwapping was cleared.
        /// </summary>
        public static void ADXRegister(Type t)
        {
            // When true, a second loop pass runs against the opposite bitness after the keys are
            // swapped.
            bool isThereWow6432NodeHive = false;
            // Decides in the finally block whether objAddin is disposed. It is cleared only when
            // this method creates the instance itself on a system that has a WOW6432Node hive.
            bool needSwapping = true;
            // Filled from the type's ProgIdAttribute on each pass. An empty value means the
            // ProgID, manifest and AddinRegister steps are skipped.
            string progID = string.Empty;
            // Set when the per-user CLSID key cannot be opened. It then selects the merged
            // ClassesRoot views instead of HKCU\Software\Classes, and it is passed on as the
            // adminRegistration argument.
            bool hkcu64Branch = false;

            // May be null, either because no instance is registered under the full name or because
            // the one found is not an ADXAddinModule. An instance is then created lazily, only on
            // the paths that need one.
            ADXAddinModule objAddin = ADXAddinModule.RegistrationChecker.GetInstance(t.FullName) as ADXAddinModule;
            ADXRegistryKey localMachineOrWow6432Node = null;
            ADXRegistryKey classesRootOrWow6432Node = null;
            ADXRegistryKey currentUserOrWow6432Node = null;
            try
            {
                // Check Wow6432Node branch if it is a 32-bit process on 64-bit Windows
                bool isModuleInAssemblyManifest = true;
                // Besides reporting WOW64 support, this call updates isModuleInAssemblyManifest.
                // True selects the 32-bit views below and false the 64-bit views, and the same
                // flag is passed to SetInprocServer.
                isThereWow6432NodeHive = Utilities.CheckSystemWow64Support(ref isModuleInAssemblyManifest);

                // Probes whether the class was registered per user. A missing
                // HKCU\Software\Classes\CLSID\{guid} key is treated as a machine-wide
                // registration.
                using (ADXRegistry adxKey = ADXRegistry.CurrentUser.OpenKey("Software\\Classes\\CLSID\\" + t.GUID.ToString("B"), true))
                {
                    if (adxKey.CurrentKey == null)
                    {
                        hkcu64Branch = true;
                    }
                }

                if (hkcu64Branch)
                {
                    if (isModuleInAssemblyManifest)
                    {
                        currentUserOrWow6432Node = ADXRegistry.CurrentUser32;
                        classesRootOrWow6432Node = ADXRegistry.ClassesRoot32;
                        localMachineOrWow6432Node = ADXRegistry.LocalMachine32;
                    }
                    else
                    {
                        currentUserOrWow6432Node = ADXRegistry.CurrentUser64;
                        classesRootOrWow6432Node = ADXRegistry.ClassesRoot64;
                        localMachineOrWow6432Node = ADXRegistry.LocalMachine64;
                    }
                }
                else
                {
                    if (isModuleInAssemblyManifest)
                    {
                        currentUserOrWow6432Node = ADXRegistry.CurrentUser32;
                        localMachineOrWow6432Node = ADXRegistry.LocalMachine32;
                        // In the per-user case the classes view is a writable
                        // HKCU\Software\Classes subkey rather than a ClassesRoot root. Like the
                        // other views, it is disposed in the finally block.
                        classesRootOrWow6432Node = ADXRegistry.CurrentUser32.OpenSubKey("Software\\Classes", true);
                    }
                    else
                    {
                        currentUserOrWow6432Node = ADXRegistry.CurrentUser64;
                        localMachineOrWow6432Node = ADXRegistry.LocalMachine64;
                        classesRootOrWow6432Node = ADXRegistry.CurrentUser64.OpenSubKey("Software\\Classes", true);
                    }
                }

                bool isManifestExist = false;
                string manifestFile = string.Empty;
                bool exitLoop = false;

                // The manifest is looked up in the folder that holds the assembly's local file
                // path, resolved from its CodeBase.
                manifestFile = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(
                    ObroVik.Projects.Common.Utilities.GetLocalPathFromCodeBase(t.Assembly.CodeBase)),
                    "adxloader.dll.manifest");
                isManifestExist = IsInstallInfoExists(manifestFile);
                // Runs once on systems without a WOW6432Node hive and twice otherwise. exitLoop
                // turns true at the end of the first pass and back to false at the end of the
                // second.
                do
                {
                    // The CLSID key is only opened, never created here. If the class key is
                    // missing in the current view, no InprocServer data is written for the type's
                    // own GUID.
                    using (ADXRegistryKey adxKey = classesRootOrWow6432Node.OpenSubKey("CLSID\\" + t.GUID.ToString("B"), true))
                    {
                        if (adxKey != null)
                        {
                            Utilities.SetInprocServer(
                                adxKey,
                                t,
                                "{4BA250A6-8BCA-46A6-982A-F340081187C3}",
                                System.String.Empty,
                                isModuleInAssemblyManifest,
                                ObroVik.Deployment.ADXRegistrator.Timestamp);
                        }
                    }

                    // In a DTE process the ProgID and host registration is skipped entirely. Only
                    // the OneNote AppID check runs, and only when no manifest is present.
                    if (!Utilities.IsDTEProcess())
                    {
                        // If several attributes match by full type name, the last one wins. progID
                        // is recomputed from the attribute on every pass, so a timestamp suffix
                        // from the first pass is not carried into the second.
                        foreach (System.Attribute attr in t.GetCustomAttributes(false))
                        {
                            if (Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute"))
                            {
                                progID = ((ProgIdAttribute)attr).Value;
                            }
                        }

                        if (progID != string.Empty)
                        {
                            // The versioned ProgID branch runs only when a timestamp is set and
                            // the attribute's ProgID does not already end with it, compared
                            // case-insensitively.
                            if ((!String.IsNullOrEmpty(ObroVik.Deployment.ADXRegistrator.Timestamp)) &&
                                !progID.EndsWith(ObroVik.Deployment.ADXRegistrator.Timestamp, StringComparison.OrdinalIgnoreCase))
                            {
                                // With unique CLSIDs, the existing unversioned ProgID is repointed
                                // at TimestampGUID, but only if that ProgID key already exists in
                                // this view.
                                if (ObroVik.Deployment.ADXRegistrator.CreateUniqueCLSID)
                                {
                                    using (ADXRegistryKey regKey1 = classesRootOrWow6432Node.OpenSubKey(progID, false))
                                    {
                                        if (regKey1 != null)
                                        {
                                            using (ADXRegistryKey regKey2 = regKey1.OpenSubKey("CLSID", true))
                                            {
                                                regKey2.SetValue(String.Empty, ObroVik.Deployment.ADXRegistrator.TimestampGUID.ToString("B").ToUpperInvariant());
                                            }
                                        }
                                    }
                                }
                                // For example, ProgID "My.Addin" with timestamp "123" becomes
                                // "My.Addin.123". The later manifest or AddinRegister step then
                                // uses this versioned name.
                                progID = progID + "." + ObroVik.Deployment.ADXRegistrator.Timestamp;
                                using (ADXRegistryKey adxKey = classesRootOrWow6432Node.CreateSubKey(progID))
                                {
                                    if (adxKey != null)
                                    {
                                        adxKey.SetValue(String.Empty, progID);
                                        // The versioned ProgID's CLSID default value is
                                        // TimestampGUID when unique CLSIDs are enabled, otherwise
                                        // the type's own GUID, in both cases as uppercase braced
                                        // text.
                                        using (ADXRegistryKey regKey = adxKey.CreateSubKey("CLSID"))
                                        {
                                            if (ObroVik.Deployment.ADXRegistrator.CreateUniqueCLSID)
                                            {
                                                regKey.SetValue(String.Empty, ObroVik.Deployment.ADXRegistrator.TimestampGUID.ToString("B").ToUpperInvariant());
                                            }
                                            else
                                            {
                                                regKey.SetValue(String.Empty, t.GUID.ToString("B").ToUpperInvariant());
                                            }
                                        }
                                    }
                                }

                                // The extra registration uses the bitness of the current classes
                                // view, so each pass registers TimestampGUID in the view it is
                                // working on.
                                if (ObroVik.Deployment.ADXRegistrator.CreateUniqueCLSID)
                                {
                                    if (classesRootOrWow6432Node.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits)
                                    {
                                        Utilities.Instance.RegisterType(t, true, hkcu64Branch, ADXTargetRegistryHive.trh64Bits, false, ObroVik.Deployment.ADXRegistrator.TimestampGUID.ToString("B").ToUpperInvariant());
                                    }
                                    else
                                    {
                                        Utilities.Instance.RegisterType(t, true, hkcu64Branch, ADXTargetRegistryHive.trh32Bits, false, ObroVik.Deployment.ADXRegistrator.TimestampGUID.ToString("B").ToUpperInvariant());
                                    }

                                    // The key is only opened, so SetInprocServer for TimestampGUID
                                    // runs only if a CLSID key for that GUID exists in this view
                                    // after the RegisterType call above.
                                    using (ADXRegistryKey adxKey = classesRootOrWow6432Node.OpenSubKey("CLSID\\" + ObroVik.Deployment.ADXRegistrator.TimestampGUID.ToString("B").ToUpperInvariant(), true))
                                    {
                                        if (adxKey != null)
                                        {
                                            Utilities.SetInprocServer(
                                                adxKey,
                                                t,
                                                "{4BA250A6-8BCA-46A6-982A-F340081187C3}",
                                                System.String.Empty,
                                                isModuleInAssemblyManifest,
                                                ObroVik.Deployment.ADXRegistrator.Timestamp);
                                        }
                                    }
                                }
                            }

                            // A manifest with assemblyIdentity data drives registration through
                            // the static reader and needs no module instance. Without one, an
                            // instance must be obtained or created to call AddinRegister.
                            if (isManifestExist)
                            {
                                AddinRegister_XML(classesRootOrWow6432Node, localMachineOrWow6432Node, currentUserOrWow6432Node, progID, t, manifestFile, false, hkcu64Branch, classesRootOrWow6432Node.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits);
                            }
                            else
                            {
                                // Creating the instance here on a WOW64 system clears
                                // needSwapping, so the finally block does not dispose it.
                                if (objAddin == null)
                                {
                                    objAddin = Activator.CreateInstance(t) as ADXAddinModule;
                                    needSwapping = !isThereWow6432NodeHive;
                                }
                                objAddin.AddinRegister(classesRootOrWow6432Node, localMachineOrWow6432Node, currentUserOrWow6432Node, progID, t, false, hkcu64Branch, classesRootOrWow6432Node.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits);
                            }
                        }
                    }
                    else
                    {
                        if (!isManifestExist)
                        {
                            if (objAddin == null)
                            {
                                objAddin = Activator.CreateInstance(t) as ADXAddinModule;
                            }
                            objAddin.CheckOneNoteAppIDValue(classesRootOrWow6432Node, t);
                        }
                    }

                    // Verification logging runs only for types not already in
                    // RegistrationCheckList. It checks the default value of InprocServer32 in the
                    // current view.
                    if (!ADXAddinModule.RegistrationChecker.RegistrationCheckList.ContainsKey(t.FullName))
                    {
                        object nativeResult;
                        string regKeyValue = @"CLSID\" + t.GUID.ToString("B") + @"\InprocServer32";
                        string isFunctionOk = Utilities.IsRegistryKeyWritten(classesRootOrWow6432Node, regKeyValue, string.Empty, out nativeResult);
                        string bits = ((classesRootOrWow6432Node.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits) ? "64" : "32");
                        string fullRegPath = classesRootOrWow6432Node.BaseKeyName + "\\" + regKeyValue;
                        // There are three outcomes: the key and a non-empty string value were
                        // found, the key exists without that value, or the key was not found. Each
                        // is logged with the bitness and full path.
                        if (!String.IsNullOrEmpty(isFunctionOk))
                        {
                            if (nativeResult is string && !String.IsNullOrEmpty((string)nativeResult))
                            {
                                WriteToLog(String.Format("{0} bits. The '{1}' registry key was created successfully for the '{2}' class: {3}", bits, fullRegPath, t.FullName, nativeResult));
                            }
                            else
                            {
                                WriteToLog(String.Format("{0} bits. The default value of the '{1}' registry key was not set for the '{2}' class.", bits, fullRegPath, t.FullName));
                            }
                        }
                        else
                        {
                            WriteToLog(String.Format("{0} bits. The '{1}' registry key was not created for the '{2}' class.", bits, fullRegPath, t.FullName));
                        }
                    }

                    // Prepares the second pass. RegisterType covers the opposite bitness, then all
                    // three view keys are swapped so the next iteration writes the other
                    // platform's registry.
                    if (isThereWow6432NodeHive && !exitLoop)
                    {
                        exitLoop = true;
                        if (classesRootOrWow6432Node.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits)
                        {
                            Utilities.Instance.RegisterType(t, true, hkcu64Branch, ADXTargetRegistryHive.trh32Bits, false, null);
                        }
                        else
                        {
                            Utilities.Instance.RegisterType(t, true, hkcu64Branch, ADXTargetRegistryHive.trh64Bits, false, null);
                        }

                        if (classesRootOrWow6432Node != null)
                        {
                            classesRootOrWow6432Node.SwapPlatform();
                        }

                        if (localMachineOrWow6432Node != null)
                        {
                            localMachineOrWow6432Node.SwapPlatform();
                        }

                        if (currentUserOrWow6432Node != null)
                        {
                            currentUserOrWow6432Node.SwapPlatform();
                        }

                    }
                    else
                    {
                        exitLoop = false;
                    }
                } while (exitLoop);

                // OnRegister fires after all passes, only if the checker does not report the type
                // as already registered. Handler exceptions are wrapped and sent to DoError
                // instead of propagating.
                if (!(ADXAddinModule.RegistrationChecker.IsRegistered(t.FullName, objAddin)))
                {
                    if (objAddin != null)
                    {
                        if (objAddin.OnRegister != null)
                        {
                            try
                            {
                                objAddin.OnRegister(objAddin, EventArgs.Empty);
                            }
                            catch (Exception e)
                            {
                                objAddin.DoError(objAddin, ADXExternalException.Wrap(e));
                            }
                        }
                    }
                }
            }
            finally
            {
                // The module instance is disposed unless it was created here on a WOW64 system.
                // The three view keys are always disposed if they were assigned, even when an
                // exception ended registration.
                if ((objAddin != null) && needSwapping)
                {
                    objAddin.Dispose();
                }
                if (classesRootOrWow6432Node != null)
                {
                    classesRootOrWow6432Node.Dispose();
                }
                if (localMachineOrWow6432Node != null)
                {
                    localMachineOrWow6432Node.Dispose();
                }
                if (currentUserOrWow6432Node != null)
                {
                    currentUserOrWow6432Node.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true only when the file exists, parses as XML, and a direct child of the root
        /// named assemblyIdentity has child nodes. Any load or parse failure yields false.
        /// </summary>
        private static bool IsInstallInfoExists(string manifestFile)
        {
            if (File.Exists(manifestFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    XmlTextReader reader = null;
                    try
                    {
                        reader = new XmlTextReader(manifestFile);
                        // With no resolver, external DTDs and entities referenced by the manifest
                        // are not fetched during load.
                        reader.XmlResolver = null;
                        doc.Load(reader);
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                    }

                    XmlNode child;
                    XmlElement root = doc.DocumentElement;

                    // Only the root's immediate children are examined, and the first
                    // assemblyIdentity with content ends the search.
                    for (int i = 0; i < root.ChildNodes.Count; i++)
                    {
                        child = root.ChildNodes[i];
                        if (Utilities.CompareADXStrings(child.Name, "assemblyIdentity") &&
                            child.HasChildNodes)
                            return true;
                    }
                }
                catch { }
            }
            return false;
        }


        /// <summary>
        /// Reads add-in settings from the manifest, then writes one AddIns key per host bit set in
        /// supportedApps. Values missing from the manifest keep their defaults of 0 or empty.
        /// isFromVS is not read here.
        /// </summary>
        private static void AddinRegister_XML(ADXRegistryKey hkcr, ADXRegistryKey hklm, ADXRegistryKey hkcu, string progID, Type t, string manifestFile, bool isFromVS, bool adminRegistration, bool x64)
        {
            int loadBehavior = 0;
            int supportedApps = 0;
            string addinName = String.Empty;
            bool installForAllUsers = false;
            string description = string.Empty;

            if (File.Exists(manifestFile))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    XmlTextReader reader = null;
                    try
                    {
                        reader = new XmlTextReader(manifestFile);
                        reader.XmlResolver = null;
                        doc.Load(reader);
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                    }

                    XmlNode child;
                    XmlElement root = doc.DocumentElement;
                    XmlElement tempElement;
                    XmlAttribute tempAttribute;

                    // Only the first assemblyIdentity element is read. Later elements with that
                    // name fall through to the loaderSettings test and are ignored.
                    bool isAssemblyIdentity = false;

                    for (int i = 0; i < root.ChildNodes.Count; i++)
                    {
                        child = root.ChildNodes[i];
                        if (!isAssemblyIdentity && Utilities.CompareADXStrings(child.Name, "assemblyIdentity"))
                        {
                            isAssemblyIdentity = true;
                            if (child.HasChildNodes)
                            {
                                // The indexer returns the first child element with this name, and
                                // FirstChild.Value is its leading text content.
                                tempElement = child["addinName"];
                                if ((tempElement != null) &&
                                    tempElement.HasChildNodes)
                                {
                                    addinName = tempElement.FirstChild.Value;
                                }

                                tempElement = child["supportedApps"];
                                if ((tempElement != null) &&
                                    tempElement.HasChildNodes)
                                {
                                    // A non-numeric value leaves supportedApps at 0, which later
                                    // skips all host key writes.
                                    try
                                    {
                                        supportedApps = Convert.ToInt32(tempElement.FirstChild.Value);
                                    }
                                    catch { }
                                }

                                tempElement = child["displayAlerts"];
                                if ((tempElement != null) &&
                                    tempElement.HasChildNodes)
                                {
                                    bool displayAlerts = Utilities.CompareADXStrings(tempElement.FirstChild.Value, "true");
                                }

                                tempElement = child["description"];
                                if ((tempElement != null) &&
                                    tempElement.HasChildNodes)
                                {
                                    description = tempElement.FirstChild.Value;
                                }

                                // A loadBehavior that fails to parse stays 0 and is still written
                                // as the LoadBehavior value.
                                tempElement = child["loadBehavior"];
                                if ((tempElement != null) &&
                                    tempElement.HasChildNodes)
                                {
                                    try
                                    {
                                        loadBehavior = Convert.ToInt32(tempElement.FirstChild.Value);
                                    }
                                    catch { }
                                }
                            }
                        }
                        else if (Utilities.CompareADXStrings(child.Name, "loaderSettings"))
                        {
                            // An "administrator" or "admin" privileges attribute marks the add-in
                            // for all users. It takes effect only together with adminRegistration.
                            tempAttribute = child.Attributes["privileges"];
                            if (tempAttribute != null)
                            {
                                installForAllUsers = Utilities.CompareADXStrings(tempAttribute.Value, "administrator") || Utilities.CompareADXStrings(tempAttribute.Value, "admin");
                            }
                        }
                    }
                }
                catch { }
            }

            if (supportedApps != 0)
            {
                string fullRegPath;
                // Walks the twelve single-bit host values from 1 to 2048. For example,
                // supportedApps = 5 selects the hosts for bits 1 and 4 and skips the rest.
                for (int loopIndex = 1; loopIndex <= 2048; loopIndex *= 2)
                {
                    if ((supportedApps & loopIndex) == loopIndex)
                    {
                        // The per-user host key is always written. It is the only one that
                        // receives ADXStartMode, taken from the start-mode name table at the
                        // smStartup index.
                        using (ADXRegistryKey addInsKey = hkcu.CreateSubKey(ComposeRegKey((ADXOfficeHostApp)loopIndex, progID)))
                        {
                            if (addInsKey != null)
                            {
                                addInsKey.SetValue("FriendlyName", addinName);
                                addInsKey.SetValue("Description", description);
                                addInsKey.SetValue("CommandLineSafe", 0);
                                addInsKey.SetValue("ADXStartMode", ObroVik.Projects.Common.ADXConstants.adxStartModeNames[(int)ADXStartMode.smStartup]);
                                addInsKey.SetValue("LoadBehavior", loadBehavior);
                            }
                        }

                        // The machine-wide copy is written only when the manifest asks for all
                        // users and the registration is machine-wide. It carries the same values
                        // except ADXStartMode.
                        if (installForAllUsers && adminRegistration)
                        {
                            using (ADXRegistryKey addInsKey = hklm.CreateSubKey(ComposeRegKey((ADXOfficeHostApp)loopIndex, progID)))
                            {
                                if (addInsKey != null)
                                {
                                    addInsKey.SetValue("FriendlyName", addinName);
                                    addInsKey.SetValue("Description", description);
                                    addInsKey.SetValue("CommandLineSafe", 0);
                                    addInsKey.SetValue("LoadBehavior", loadBehavior);
                                }
                            }
                        }

                        // Later verification and AddinsWL writes go to HKLM for all-users machine
                        // registrations and to HKCU otherwise.
                        ADXRegistryKey foundRegKey = hkcu;
                        if (installForAllUsers && adminRegistration)
                        {
                            foundRegKey = hklm;
                        }
                        if (!ADXAddinModule.RegistrationChecker.RegistrationCheckList.ContainsKey(t.FullName))
                        {
                            object nativeResult;
                            // Verification reads LoadBehavior from the path built by GetRegKey.
                            // The value is logged as set only if it reads back as an int.
                            string regKeyValue = GetRegKey((ADXOfficeHostApp)loopIndex, progID);
                            string isFunctionOk = Utilities.IsRegistryKeyWritten(foundRegKey, regKeyValue, "LoadBehavior", out nativeResult);
                            string bits = (x64 ? "64" : "32");
                            fullRegPath = foundRegKey.BaseKeyName + "\\" + regKeyValue;
                            if (!String.IsNullOrEmpty(isFunctionOk))
                            {
                                if (nativeResult is int)
                                {
                                    WriteToLog(String.Format("{0} bits. The '{1}' registry key was created successfully for the '{2}' class: LoadBehavior={3}", bits, fullRegPath, t.FullName, nativeResult));
                                }
                                else
                                {
                                    WriteToLog(String.Format("{0} bits. The 'LoadBehavior' value of the '{1}' registry key was not set for the '{2}' class.", bits, fullRegPath, t.FullName));
                                }
                            }
                            else
                            {
                                WriteToLog(String.Format("{0} bits. The '{1}' registry key was not created for the '{2}' class.", bits, fullRegPath, t.FullName));
                            }
                        }

                        // For the Excel, Word and PowerPoint bits, an empty string value named
                        // after the ProgID is added to the matching AddinsWL key. This happens
                        // only when the corresponding Is...Installed check succeeds.
                        if (loopIndex == (int)ADXOfficeHostApp.ohaExcel && ObroVik.Projects.Common.Utilities.IsWPExcelInstalled())
                        {
                            using (ADXRegistryKey keyWPExcel = foundRegKey.CreateSubKey("Software\\Kingsoft\\Office\\ET\\AddinsWL"))
                            {
                                if (keyWPExcel != null)
                                {
                                    keyWPExcel.SetValue(progID, string.Empty);
                                }
                            }
                        }
                        else if (loopIndex == (int)ADXOfficeHostApp.ohaWord && ObroVik.Projects.Common.Utilities.IsWPWordInstalled())
                        {
                            using (ADXRegistryKey keyWPWord = foundRegKey.CreateSubKey("Software\\Kingsoft\\Office\\WPS\\AddinsWL"))
                            {
                                if (keyWPWord != null)
                                {
                                    keyWPWord.SetValue(progID, string.Empty);
                                }
                            }
                        }
                        else if (loopIndex == (int)ADXOfficeHostApp.ohaPowerPoint && ObroVik.Projects.Common.Utilities.IsWPPowerPointInstalled())
                        {
                            using (ADXRegistryKey keyWPPowerPoint = foundRegKey.CreateSubKey("Software\\Kingsoft\\Office\\WPP\\AddinsWL"))
                            {
                                if (keyWPPowerPoint != null)
                                {
                                    keyWPPowerPoint.SetValue(progID, string.Empty);
                                }
                            }
                        }
                        else if (loopIndex == (int)ADXOfficeHostApp.ohaOneNote)
                        {
                            using (ADXRegistryKey OneNoteAppIDKey = hkcr.CreateSubKey("AppID\\" + t.GUID.ToString("B")))
                            {
                                if (OneNoteAppIDKey != null)
                                {
                                    OneNoteAppIDKey.SetValue("DllSurrogate", String.Empty);
                                }
                            }
                            using (ADXRegistryKey OneNoteCLSIDKey = hkcr.CreateSubKey("CLSID\\" + t.GUID.ToString("B")))
                            {
                                if (OneNoteCLSIDKey != null)
                                {
                                    OneNoteCLSIDKey.SetValue("AppID", t.GUID.ToString("B"));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a single host bit to its position in the app key table through IndexOfApp. It
        /// returns Software\Microsoft\Office\{key}\AddIns\{pID}, except for MapPoint and Visio,
        /// which omit the Office segment.
        /// </summary>
        private static string ComposeRegKey(ADXOfficeHostApp host, string pID)
        {
            int pos = ObroVik.Projects.Common.Utilities.IndexOfApp((int)host);

            if ((host == ADXOfficeHostApp.ohaMapPoint) || (host == ADXOfficeHostApp.ohaVisio))
            {
                return String.Format(@"Software\Microsoft\{0}\AddIns\{1}",
                    ObroVik.Projects.Common.ADXConstants.adxOfficeAppKeys[pos], pID);
            }
            else
            {
                return String.Format(@"Software\Microsoft\Office\{0}\AddIns\{1}",
                    ObroVik.Projects.Common.ADXConstants.adxOfficeAppKeys[pos], pID);
            }
        }

        /// <summary>
        /// Applies manifest values over the module's current settings. supportedApps and
        /// loadBehavior below zero, or empty privileges, leave the corresponding setting unchanged.
        /// </summary>
        private void LoadManifestSettings()
        {
            string privileges;
            int supportedApps;
            int loadBehavior;
            string installPath = Path.Combine(Path.GetDirectoryName(ObroVik.Projects.Common.Utilities.GetLocalPathFromCodeBase(this.GetType().Assembly.CodeBase)),
                                              "adxloader.dll.manifest");
            if (GetManifestSettings(installPath, out privileges, out supportedApps, out loadBehavior))
            {
                if (supportedApps > -1)
                {
                    // The integer is cast directly to the host set, so each set bit in the
                    // manifest value becomes a supported host.
                    adxHostAppSet = (ADXOfficeHostApp)supportedApps;
                }
                if (loadBehavior > -1)
                {
                    this.loadBehavior = (ADXLoadBehavior)loadBehavior;
                }
                if (!string.IsNullOrEmpty(privileges))
                {
                    this.registerForAllUsers = ObroVik.Projects.Common.Utilities.CompareADXStrings(privileges, "administrator") ||
                        ObroVik.Projects.Common.Utilities.CompareADXStrings(privileges, "admin");
                }
            }
        }

        /// <summary>
        /// Removes the add-in's ProgID subkey from every one of the twelve host AddIns paths,
        /// whatever SupportedApps currently holds. Missing keys are skipped because each is opened
        /// first and checked for null.
        /// </summary>
        internal void AddinUnregister(ADXRegistryKey hkcr, ADXRegistryKey hklm, ADXRegistryKey hkcu, string pID, Type t, bool adminRegistration, bool isFromVS)
        {
            for (int loopIndex = 1; loopIndex <= 2048; loopIndex *= 2)
            {
                using (ADXRegistryKey AddInsKey = hkcu.OpenSubKey(GetRegKey((ADXOfficeHostApp)loopIndex, ""), true))
                {
                    if (AddInsKey != null)
                    {
                        AddInsKey.DeleteSubKey(pID, true);
                    }
                }
                // AddinsWL values are removed without the installed-app checks used during
                // registration.
                if (loopIndex == (int)ADXOfficeHostApp.ohaExcel)
                {
                    using (ADXRegistryKey keyWPExcel = hkcu.OpenSubKey("Software\\Kingsoft\\Office\\ET\\AddinsWL", true))
                    {
                        if (keyWPExcel != null)
                        {
                            keyWPExcel.DeleteValue(pID);
                        }
                    }
                }
                else if (loopIndex == (int)ADXOfficeHostApp.ohaWord)
                {
                    using (ADXRegistryKey keyWPWord = hkcu.OpenSubKey("Software\\Kingsoft\\Office\\WPS\\AddinsWL", true))
                    {
                        if (keyWPWord != null)
                        {
                            keyWPWord.DeleteValue(pID);
                        }
                    }
                }
                else if (loopIndex == (int)ADXOfficeHostApp.ohaPowerPoint)
                {
                    using (ADXRegistryKey keyWPPowerPoint = hkcu.OpenSubKey("Software\\Kingsoft\\Office\\WPP\\AddinsWL", true))
                    {
                        if (keyWPPowerPoint != null)
                        {
                            keyWPPowerPoint.DeleteValue(pID);
                        }
                    }
                }
                else if (loopIndex == (int)ADXOfficeHostApp.ohaOneNote)
                {
                    using (ADXRegistryKey OneNoteAppIDKey = hkcr.OpenSubKey("AppID", true))
                    {
                        if (OneNoteAppIDKey != null)
                        {
                            OneNoteAppIDKey.DeleteSubKey(t.GUID.ToString("B"), true);
                        }
                    }
                    using (ADXRegistryKey OneNoteCLSIDKey = hkcr.OpenSubKey("CLSID", true))
                    {
                        if (OneNoteCLSIDKey != null)
                        {
                            OneNoteCLSIDKey.DeleteSubKey(t.GUID.ToString("B"), true);
                        }
                    }
                }

                // Machine-wide keys are removed only when the module is registered for all users
                // and this is a machine-wide unregistration.
                if (RegisterForAllUsers && adminRegistration)
                {
                    using (ADXRegistryKey AddInsKey = hklm.OpenSubKey(GetRegKey((ADXOfficeHostApp)loopIndex, ""), true))
                    {
                        if (AddInsKey != null)
                        {
                            AddInsKey.DeleteSubKey(pID, true);
                        }
                    }
                    if (loopIndex == (int)ADXOfficeHostApp.ohaExcel)
                    {
                        using (ADXRegistryKey keyWPExcel = hklm.OpenSubKey("Software\\Kingsoft\\Office\\ET\\AddinsWL", true))
                        {
                            if (keyWPExcel != null)
                            {
                                keyWPExcel.DeleteValue(pID);
                            }
                        }
                    }
                    else if (loopIndex == (int)ADXOfficeHostApp.ohaWord)
                    {
                        using (ADXRegistryKey keyWPWord = hklm.OpenSubKey("Software\\Kingsoft\\Office\\WPS\\AddinsWL", true))
                        {
                            if (keyWPWord != null)
                            {
                                keyWPWord.DeleteValue(pID);
                            }
                        }
                    }
                    else if (loopIndex == (int)ADXOfficeHostApp.ohaPowerPoint)
                    {
                        using (ADXRegistryKey keyWPPowerPoint = hklm.OpenSubKey("Software\\Kingsoft\\Office\\WPP\\AddinsWL", true))
                        {
                            if (keyWPPowerPoint != null)
                            {
                                keyWPPowerPoint.DeleteValue(pID);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the class is registered in hkcr, alerts are enabled and the loader
        /// reports itself locked. For each supported host it repeats a warning until no host
        /// process is found or the loader is no longer locked.
        /// </summary>
        private void CheckRunningHosts(ADXRegistryKey hkcr)
        {
            bool serverRegistered = false;
            using (ADXRegistryKey serverCLSIDKey = hkcr.OpenSubKey("CLSID\\" + this.GetType().GUID.ToString("B"), false))
            {
                if (serverCLSIDKey != null)
                {
                    serverRegistered = true;
                }
            }
            if (serverRegistered && DisplayAlerts && Utilities.IsLoaderLocked(this))
            {
                ParentWindow owner = ParentWindow.GetMSIParentWindow(this.GetType());
                // Tests the same twelve single host bits as registration against SupportedApps.
                for (int loopIndex = 1; loopIndex <= 2048; loopIndex *= 2)
                {
                    if (((int)this.SupportedApps & loopIndex) > 0)
                    {
                        bool bAppRun;
                        do
                        {
                            if (!Utilities.IsLoaderLocked(this))
                            {
                                break;
                            }
                            // bAppRun stays true, and so ends the retry loop for this host, when
                            // the process lookup fails or finds no matching processes.
                            bAppRun = true;
                            Process[] targetProcesses = null;
                            bool isHandled;
                            string displayText;
                            string displayCaption;

                            try
                            {
                                // Process names come from a table indexed by host position. For
                                // the MS Project bit, the name "winproj" is tried when the first
                                // lookup finds nothing.
                                targetProcesses = System.Diagnostics.Process.GetProcessesByName(ObroVik.Projects.Common.ADXConstants.adxOfficeProcessNames[Utilities.IndexOfApp(loopIndex)]);
                                if (loopIndex == (int)ADXOfficeHostApp.ohaMSProject)
                                {
                                    if (targetProcesses.Length == 0)
                                    {
                                        targetProcesses = System.Diagnostics.Process.GetProcessesByName("winproj");
                                    }
                                }
                            }
                            catch { }

                            if ((targetProcesses != null) && (targetProcesses.Length > 0))
                            {
                                bAppRun = false;
                                isHandled = false;

                                displayText = "You have " + ObroVik.Projects.Common.ADXConstants.adxOfficeAppNames[Utilities.IndexOfApp(loopIndex)] + " running at the moment. Please close the application.";
                                displayCaption = this.AddinName;

                                // A handler may replace the text and caption. Setting Handled only
                                // suppresses the message box; the loop still rechecks the
                                // processes.
                                if (this.OnBeforeDisplayAlerts != null)
                                {
                                    try
                                    {
                                        ADXBeforeDisplayEventArgs args = new ADXBeforeDisplayEventArgs(owner, displayText, displayCaption, targetProcesses, false);
                                        this.OnBeforeDisplayAlerts(this, args);

                                        displayText = args.Text;
                                        displayCaption = args.Caption;
                                        isHandled = args.Handled;
                                    }
                                    catch (Exception e)
                                    {
                                        this.DoError(this, ADXExternalException.Wrap(e));
                                    }
                                }
                                // disposing the array
                                for (int i = 0; i < targetProcesses.Length; i++)
                                {
                                    System.Diagnostics.Process cProcess = targetProcesses[i];
                                    if (cProcess != null)
                                    {
                                        try
                                        {
                                            cProcess.Dispose();
                                        }
                                        catch (System.Exception) { }
                                    }
                                }

                                if (!isHandled)
                                {
                                    // The warning appears before the next iteration checks the
                                    // processes again, which pauses the retry loop until the user
                                    // dismisses it.
                                    MsgBox.ShowWarning(owner, displayText, displayCaption);
                                }
                            }
                        } while (!bAppRun);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves typeProgID first as a type name in this assembly, case-insensitively and
        /// without throwing, then as a registered ProgID. It unregisters the type in the bitness of
        /// the given classes view.
        /// </summary>
        private void UnregisterTaskPane(string typeProgID, ADXRegistryKey hkcr, bool adminRegistration)
        {
            try
            {
                Type objClassType = this.GetType().Assembly.GetType(typeProgID, false, true);
                if (objClassType == null)
                {
                    // GetTypeFromProgID is told to throw when the ProgID is unknown, and with no
                    // catch here that exception reaches the caller.
                    objClassType = System.Type.GetTypeFromProgID(typeProgID, true);
                }

                if (objClassType != null)
                {
                    //Unregister the TaskPane
                    ObroVik.Projects.Common.Utilities.Instance.UnregisterType(objClassType, adminRegistration, hkcr.TargetRegistryHive, false, true, null);
                }
            }
            finally { }
        }

        #endregion
    }
}
