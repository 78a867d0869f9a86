/*
 * Provides the add-in module's helpers for folder paths, command bar positions, per-item-type
 * control states and the updater link. GetFullFolderName climbs a chain of COM folder objects
 * through late-bound Name, EntryID and Parent calls. The Save/Load command bar methods write and
 * read the same per-user registry subtree under GetRegKey(applicationType, progID), so the Load
 * methods read back what the Save methods wrote. The updater members exchange Hashtable requests
 * keyed by "Message" through updaterManager and raise module events for window messages that
 * DoUpdaterStarted registers. The two TryToFindInAssembly methods find an ADXAddinAdditionalModule
 * subclass by its ProgId.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    public partial class ADXAddinModule
    {
        /// <summary>
        /// Builds a backslash-separated path by walking from the given folder up through its Parent
        /// chain, prepending each Name. The walk continues only while the next object exposes the
        /// interface identified below. It stops on an empty name, a failed Parent lookup, or a
        /// parent whose EntryID equals the child's. Returns an empty string when no IUnknown can be
        /// obtained for the folder.
        /// </summary>
        internal string GetFullFolderName(object folder, bool clearFolderInterface)
        {
            object parent = null;
            object current = null;
            IntPtr folderInterface = IntPtr.Zero;
            string fullName = string.Empty;
            string name;
            // The pointer obtained for this interface is never used for calls. Whether
            // QueryInterface returns a non-zero pointer only decides whether the loop climbs
            // another level.
            Guid folderInterfaceId = new Guid("00063006-0000-0000-C000-000000000046");
            IntPtr unknown = Marshal.GetIUnknownForObject(folder);
            if (unknown == IntPtr.Zero)
            {
                return string.Empty;
            }
            try
            {
                // When true, the caller's own reference becomes the first current object and is
                // passed to Globals.ReleaseComObject during the walk. The caller must not use it
                // afterwards. When false, a separate object obtained from the IUnknown is walked
                // and released instead.
                if (clearFolderInterface)
                {
                    current = folder;
                }
                else
                {
                    current = Marshal.GetObjectForIUnknown(unknown);
                }
                parent = current;
                Marshal.QueryInterface(unknown, ref folderInterfaceId, out folderInterface);
                // The IUnknown from GetIUnknownForObject carries a reference count of its own. It
                // is released as soon as the interface test is done.
                Marshal.Release(unknown);
                object entryIdValue = null;
                string entryId = string.Empty;
                string parentEntryId = string.Empty;
                while (folderInterface != IntPtr.Zero)
                {
                    // The tested pointer is released at once and zeroed. The loop then ends unless
                    // a parent later passes the same test and sets it again.
                    Marshal.Release(folderInterface);
                    folderInterface = IntPtr.Zero;
                    entryId = string.Empty;
                    parentEntryId = string.Empty;
                    name = string.Empty;
                    try
                    {
                        // A failed or empty Name leaves folderInterface at zero, so the loop exits
                        // without adding a segment.
                        name = Convert.ToString(current.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, current, null));
                    }
                    catch (Exception)
                    {
                    }
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Segments are prepended, so the deepest folder ends up last. For example,
                        // "Inbox" gives "\Inbox", and its parent "Mailbox" then gives
                        // "\Mailbox\Inbox".
                        fullName = "\\" + name + fullName;
                        try
                        {
                            entryIdValue = current.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, current, null);
                        }
                        catch (Exception)
                        {
                        }
                        // EntryIDs are compared in upper case, so a parent reporting the same ID
                        // in different letter case still counts as the same object.
                        if (entryIdValue is string)
                        {
                            entryId = ((string)entryIdValue).ToUpperInvariant();
                        }
                        try
                        {
                            parent = current.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, current, null);
                            if (parent != null)
                            {
                                entryIdValue = parent.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, parent, null);
                                if (entryIdValue is string)
                                {
                                    parentEntryId = ((string)entryIdValue).ToUpperInvariant();
                                }
                            }
                        }
                        catch
                        {
                            // Any failure while reading Parent or its EntryID drops the parent.
                            // The loop then ends because folderInterface is still zero.
                            if (parent != null)
                            {
                                Globals.ReleaseComObject(parent);
                            }
                            parent = null;
                        }
                        finally
                        {
                            // Each level's object is released once its data has been read. Only
                            // the parent reference is carried into the next step.
                            Globals.ReleaseComObject(current);
                            current = null;
                        }
                        if (parent != null)
                        {
                            // A parent with the same EntryID as its child is not tested for the
                            // folder interface, so the walk stops instead of repeating the same
                            // folder forever.
                            if (entryId != null && !entryId.Equals(parentEntryId))
                            {
                                unknown = Marshal.GetIUnknownForObject(parent);
                                Marshal.QueryInterface(unknown, ref folderInterfaceId, out folderInterface);
                                Marshal.Release(unknown);
                            }
                            // The parent becomes current even when it failed the interface test,
                            // so the finally block still releases it after the loop ends.
                            current = parent;
                        }
                    }
                }
                // Every segment was written with a leading backslash. Removing the first one turns
                // "\Mailbox\Inbox" into "Mailbox\Inbox".
                if (fullName != string.Empty && fullName[0] == '\\')
                {
                    fullName = fullName.Remove(0, 1);
                }
            }
            finally
            {
                if (current != null)
                {
                    Globals.ReleaseComObject(current);
                }
            }
            return fullName;
        }

        /// <summary>
        /// Writes Position, Left, Top and RowIndex for every custom, temporary explorer command
        /// bar. Each bar gets its own subkey, named after the bar, under the Positions key.
        /// LoadExplCommandBars reads these values back from the same subkey.
        /// </summary>
        internal void SaveExplCommandBars()
        {
            ADXOlExplorerCommandBar commandBar = null;
            for (int index = 0; index < cmdByIndex.Count; index++)
            {
                if (cmdByIndex[index] is ADXOlExplorerCommandBar)
                {
                    commandBar = cmdByIndex[index] as ADXOlExplorerCommandBar;
                    if (!commandBar.BuiltIn && commandBar.Temporary)
                    {
                        // The Positions key is created again for each qualifying bar. Each key
                        // handle is disposed by its using block before the loop moves on.
                        using (ADXRegistry positionsKey = ADXRegistry.CurrentUser.CreateKey(GetRegKey(applicationType, progID) + "\\CommandBars\\Positions"))
                        {
                            if (positionsKey != null)
                            {
                                using (ADXRegistry barKey = ADXRegistry.CreateSubKey(positionsKey, commandBar.CommandBarName))
                                {
                                    if (barKey != null)
                                    {
                                        // Position is stored as the integer value of the enum so
                                        // it can be read back with an int unboxing and cast to
                                        // ADXMsoBarPosition.
                                        barKey.CurrentKey.SetValue("Position", (int)commandBar.Position);
                                        barKey.CurrentKey.SetValue("Left", commandBar.Left);
                                        barKey.CurrentKey.SetValue("Top", commandBar.Top);
                                        barKey.CurrentKey.SetValue("RowIndex", commandBar.RowIndex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves positions of custom, temporary inspector command bars for one item class. Values
        /// are taken from the live native bar found in cmdBars, not from the wrapper. They are
        /// stored under a subkey of the form barName\itemClassName, so each item class keeps its
        /// own layout.
        /// </summary>
        internal void SaveInspCommandBars(ICommandBars cmdBars, int itemClass)
        {
            ICommandBar nativeBar;
            ADXOlInspectorCommandBar commandBar = null;
            for (int index = 0; index < cmdByIndex.Count; index++)
            {
                if (cmdByIndex[index] is ADXOlInspectorCommandBar)
                {
                    nativeBar = null;
                    try
                    {
                        commandBar = cmdByIndex[index] as ADXOlInspectorCommandBar;
                        // The continue still runs the finally block. There nativeBar is null, so
                        // nothing is released.
                        if (commandBar.BuiltIn || !commandBar.Temporary)
                        {
                            continue;
                        }
                        try
                        {
                            // For host major version 9 the bar is found by scanning the 1-based
                            // collection and comparing names with CompareADXStrings. Other
                            // versions index the collection directly by name.
                            if (Utilities.GetMajorHostVersion(hostVersion) == 9)
                            {
                                for (int barIndex = 1; barIndex <= cmdBars.Count; barIndex++)
                                {
                                    if (Utilities.CompareADXStrings(cmdBars[barIndex].Name, commandBar.CommandBarName))
                                    {
                                        nativeBar = cmdBars[barIndex];
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // A lookup that throws is swallowed and leaves nativeBar null.
                                // That bar is then skipped without writing anything.
                                nativeBar = cmdBars[commandBar.CommandBarName];
                            }
                        }
                        catch
                        {
                        }
                        if (nativeBar != null)
                        {
                            using (ADXRegistry positionsKey = ADXRegistry.CurrentUser.CreateKey(GetRegKey(applicationType, progID) + "\\CommandBars\\Positions"))
                            {
                                if (positionsKey != null)
                                {
                                    // The item class number is turned into its
                                    // OutlookNativeObjectClasses enum name for the subkey.
                                    // LoadInspCommandBars builds the same name, so both sides must
                                    // use the same enum.
                                    using (ADXRegistry barKey = ADXRegistry.CreateSubKey(positionsKey, commandBar.CommandBarName + "\\" + ((OutlookNativeObjectClasses)itemClass).ToString()))
                                    {
                                        if (barKey != null)
                                        {
                                            barKey.CurrentKey.SetValue("Position", (int)nativeBar.Position);
                                            barKey.CurrentKey.SetValue("Left", nativeBar.Left);
                                            barKey.CurrentKey.SetValue("Top", nativeBar.Top);
                                            barKey.CurrentKey.SetValue("RowIndex", nativeBar.RowIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The native bar reference obtained from cmdBars is released after each
                        // bar, whether or not the registry write succeeded.
                        if (nativeBar != null)
                        {
                            Globals.ReleaseComObject(nativeBar);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores explorer command bar positions written by SaveExplCommandBars. It returns at
        /// once when the Positions key does not exist, and it skips bars that have no subkey.
        /// </summary>
        internal void LoadExplCommandBars()
        {
            int value;
            ADXOlExplorerCommandBar commandBar = null;
            using (ADXRegistry positionsKey = ADXRegistry.CurrentUser.OpenKey(GetRegKey(applicationType, progID) + "\\CommandBars\\Positions", false))
            {
                if (positionsKey.CurrentKey == null)
                {
                    return;
                }
                for (int index = 0; index < cmdByIndex.Count; index++)
                {
                    if (cmdByIndex[index] is ADXOlExplorerCommandBar)
                    {
                        commandBar = cmdByIndex[index] as ADXOlExplorerCommandBar;
                        if (!commandBar.BuiltIn && commandBar.Temporary)
                        {
                            using (ADXRegistry barKey = ADXRegistry.OpenSubKey(positionsKey, commandBar.CommandBarName, false))
                            {
                                if (barKey.CurrentKey == null)
                                {
                                    continue;
                                }
                                try
                                {
                                    // A missing Position defaults to floating, and missing Left,
                                    // Top and RowIndex default to -1. A stored value that does not
                                    // unbox to int throws. The catch then leaves that bar's
                                    // remaining properties as they were.
                                    value = (int)barKey.CurrentKey.GetValue("Position", (int)ADXMsoBarPosition.adxMsoBarFloating);
                                    // Each property is assigned only when it differs, so bars that
                                    // already match do not have their setters run.
                                    if ((int)commandBar.Position != value)
                                    {
                                        commandBar.Position = (ADXMsoBarPosition)value;
                                    }
                                    value = (int)barKey.CurrentKey.GetValue("Left", -1);
                                    if (commandBar.Left != value)
                                    {
                                        commandBar.Left = value;
                                    }
                                    value = (int)barKey.CurrentKey.GetValue("Top", -1);
                                    if (commandBar.Top != value)
                                    {
                                        commandBar.Top = value;
                                    }
                                    value = (int)barKey.CurrentKey.GetValue("RowIndex", -1);
                                    if (commandBar.RowIndex != value)
                                    {
                                        commandBar.RowIndex = value;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inspector counterpart of LoadExplCommandBars. Values are read from the
        /// barName\itemClassName subkey, so itemClass must be the same number used when
        /// SaveInspCommandBars ran.
        /// </summary>
        internal void LoadInspCommandBars(int itemClass)
        {
            int value;
            ADXOlInspectorCommandBar commandBar = null;
            using (ADXRegistry positionsKey = ADXRegistry.CurrentUser.OpenKey(GetRegKey(applicationType, progID) + "\\CommandBars\\Positions", false))
            {
                if (positionsKey.CurrentKey == null)
                {
                    return;
                }
                for (int index = 0; index < cmdByIndex.Count; index++)
                {
                    if (cmdByIndex[index] is ADXOlInspectorCommandBar)
                    {
                        commandBar = cmdByIndex[index] as ADXOlInspectorCommandBar;
                        if (!commandBar.BuiltIn && commandBar.Temporary)
                        {
                            // The item class number is turned into its enum name exactly as in
                            // SaveInspCommandBars. A different number opens a different subkey, or
                            // none at all.
                            using (ADXRegistry barKey = ADXRegistry.OpenSubKey(positionsKey, commandBar.CommandBarName + "\\" + ((OutlookNativeObjectClasses)itemClass).ToString(), false))
                            {
                                if (barKey.CurrentKey == null)
                                {
                                    continue;
                                }
                                try
                                {
                                    value = (int)barKey.CurrentKey.GetValue("Position", (int)ADXMsoBarPosition.adxMsoBarFloating);
                                    if ((int)commandBar.Position != value)
                                    {
                                        commandBar.Position = (ADXMsoBarPosition)value;
                                    }
                                    value = (int)barKey.CurrentKey.GetValue("Left", -1);
                                    if (commandBar.Left != value)
                                    {
                                        commandBar.Left = value;
                                    }
                                    value = (int)barKey.CurrentKey.GetValue("Top", -1);
                                    if (commandBar.Top != value)
                                    {
                                        commandBar.Top = value;
                                    }
                                    value = (int)barKey.CurrentKey.GetValue("RowIndex", -1);
                                    if (commandBar.RowIndex != value)
                                    {
                                        commandBar.RowIndex = value;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursively walks a control collection and updates controls for the current item type.
        /// Each non-built-in control with its own OlExplorerItemTypes setting is shown, hidden,
        /// enabled or disabled according to CheckOlExplorerItemTypes.
        /// </summary>
        internal void ScanOlExplorerControls(int itemType, ADXOlExplorerCommandBar cmb, ADXBaseControlCollection collection)
        {
            for (int index = 0; index < collection.Count; index++)
            {
                // Controls whose item types equal the bar's own are left alone. A popup in that
                // case is not descended into either.
                if (collection[index].OlExplorerItemTypes != cmb.ItemTypes)
                {
                    if (!collection[index].BuiltIn)
                    {
                        // Only the show and enable actions change a control. Any other action
                        // leaves Visible and Enabled untouched.
                        switch (collection[index].OlItemTypeAction)
                        {
                            case ADXOLItemTypeAction.adxOlActionShow:
                                collection[index].Visible = CheckOlExplorerItemTypes(collection[index].OlExplorerItemTypes, itemType);
                                break;
                            case ADXOLItemTypeAction.adxOlActionEnable:
                                collection[index].Enabled = CheckOlExplorerItemTypes(collection[index].OlExplorerItemTypes, itemType);
                                break;
                        }
                    }
                    // Built-in popups are still descended into, so custom controls nested inside
                    // them are updated.
                    if (collection[index] is ADXCommandBarPopup)
                    {
                        ScanOlExplorerControls(itemType, cmb, collection[index].AsPopup.Controls);
                    }
                }
            }
        }

        /// <summary>
        /// Inspector counterpart of ScanOlExplorerControls. It compares OlInspectorItemTypes with
        /// the inspector bar's ItemTypes and applies CheckOlInspectorItemTypes in the same way.
        /// </summary>
        internal void ScanOlInspectorControls(int itemType, ADXOlInspectorCommandBar cmb, ADXBaseControlCollection collection)
        {
            for (int index = 0; index < collection.Count; index++)
            {
                if (collection[index].OlInspectorItemTypes != cmb.ItemTypes)
                {
                    if (!collection[index].BuiltIn)
                    {
                        switch (collection[index].OlItemTypeAction)
                        {
                            case ADXOLItemTypeAction.adxOlActionShow:
                                collection[index].Visible = CheckOlInspectorItemTypes(collection[index].OlInspectorItemTypes, itemType);
                                break;
                            case ADXOLItemTypeAction.adxOlActionEnable:
                                collection[index].Enabled = CheckOlInspectorItemTypes(collection[index].OlInspectorItemTypes, itemType);
                                break;
                        }
                    }
                    if (collection[index] is ADXCommandBarPopup)
                    {
                        ScanOlInspectorControls(itemType, cmb, collection[index].AsPopup.Controls);
                    }
                }
            }
        }

        internal void DoUpdaterStarted()
        {
            // RegisterWindowMessage returns the same message number for the same string in every
            // process. This lets the module and the updater agree on these three message ids.
            WM_UPDATER_READ_DATA = Win32.RegisterWindowMessage("ISO_MSG_WM_UPDATER_READ_DATA");
            WM_UPDATER_DISCONNECTED = Win32.RegisterWindowMessage("ISO_MSG_WM_UPDATER_DISCONNECTED");
            WM_UPDATER_CANCEL = Win32.RegisterWindowMessage("ISO_MSG_WM_UPDATER_CANCEL");
            if (OnUpdaterStarted != null)
            {
                try
                {
                    // Exceptions thrown by event handlers do not escape. They are wrapped in
                    // ADXExternalException and passed to DoError.
                    OnUpdaterStarted(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        internal void DoUpdaterRestart()
        {
            if (updaterManager != null)
            {
                // Re-registers with the updater using true. Plain reconnection in
                // SendDataToUpdater passes false.
                updaterManager.RegisterInstance(true);
            }
        }

        /// <summary>
        /// Handles the updater's read-data message. For wParam 6, it fetches a serialized result
        /// and reports it only if it is an Exception. Any other wParam is forwarded to
        /// OnUpdaterSendMessage, with wParam as an int and lParam unchanged.
        /// </summary>
        private void DoProcessUpdaterReadMessage(IntPtr wParam, IntPtr lParam)
        {
            if (wParam.ToInt32() == 6)
            {
                bool externalError = false;
                bool writeToLog = false;
                // lParam picks the reporting path. 1 wraps the exception as
                // ADXUpdaterAppExternalException. 2 writes its message to the updater log, then
                // wraps it as ADXUpdaterAppException. Any other value only wraps it as
                // ADXUpdaterAppException.
                if (lParam.ToInt32() == 1)
                {
                    externalError = true;
                }
                else if (lParam.ToInt32() == 2)
                {
                    writeToLog = true;
                }
                try
                {
                    object output;
                    Hashtable request = new Hashtable();
                    request["Message"] = 9;
                    // The request goes through the public SendDataToUpdater, which may reconnect
                    // first. A false return or a reply that is not a byte array is ignored
                    // silently.
                    if (SendDataToUpdater(request, out output) && output is byte[])
                    {
                        using (MemoryStream stream = new MemoryStream((byte[])output))
                        {
                            SoapFormatter formatter = new SoapFormatter(null, new StreamingContext(StreamingContextStates.Other));
                            // The reply bytes are read as a SOAP-serialized object graph. A result
                            // that is not an Exception produces no report.
                            object data = formatter.Deserialize(stream);
                            if (data is Exception)
                            {
                                if (externalError)
                                {
                                    DoError(this, ADXUpdaterAppExternalException.Wrap((Exception)data));
                                }
                                else
                                {
                                    if (writeToLog)
                                    {
                                        DoWriteUpdaterError(((Exception)data).Message);
                                    }
                                    DoError(this, ADXUpdaterAppException.Wrap((Exception)data));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures while exchanging or deserializing are passed to DoError unwrapped,
                    // unlike the handler failures below.
                    DoError(this, ex);
                }
            }
            else if (OnUpdaterSendMessage != null)
            {
                try
                {
                    ADXUpdaterSendMessageEventArgs args = new ADXUpdaterSendMessageEventArgs(wParam.ToInt32(), lParam);
                    OnUpdaterSendMessage(this, args);
                }
                catch (Exception ex)
                {
                    DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Drops the updater instance on disconnection. The next SendDataToUpdater call that finds
        /// it disconnected registers it again.
        /// </summary>
        private void DoProcessUpdaterDisconnectedMessage(IntPtr wParam, IntPtr lParam)
        {
            if (updaterManager != null)
            {
                updaterManager.CloseInstance();
            }
        }

        private void DoProcessUpdaterCancelMessage(IntPtr wParam, IntPtr lParam)
        {
            if (OnUpdaterInstallationCancelled != null)
            {
                try
                {
                    // Only wParam equal to 1 maps to CancelledByUser. Every other value, and
                    // lParam in all cases, gives Unknown.
                    ADXClickTwiceUpdateCancelledReasons reason = wParam.ToInt64() == 1L
                        ? ADXClickTwiceUpdateCancelledReasons.CancelledByUser
                        : ADXClickTwiceUpdateCancelledReasons.Unknown;
                    ADXUpdateInstallationCancelledEventArgs args = new ADXUpdateInstallationCancelledEventArgs(reason);
                    OnUpdaterInstallationCancelled(this, args);
                }
                catch (Exception ex)
                {
                    DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        internal void DoWriteUpdaterError(string errorText)
        {
            if (updaterManager != null)
            {
                // The second argument, true, is passed unchanged for every error text logged this
                // way.
                updaterManager.WriteUpdaterLog(errorText, true);
            }
        }

        private void updaterManager_OnError(Exception e)
        {
            DoError(this, e);
        }

        /// <summary>
        /// Asks the updater whether it is connected and returns false on any failure. That includes
        /// having no manager or instance, a non-bool reply, or an exception.
        /// </summary>
        [Browsable(false)]
        public bool IsUpdaterConnected
        {
            get
            {
                if (updaterManager != null && updaterManager.UpdaterAppInstance != null)
                {
                    try
                    {
                        Hashtable request = new Hashtable();
                        request["Message"] = 19;
                        object output;
                        // This calls the manager directly, not the module's SendDataToUpdater. The
                        // module overloads call IsUpdaterConnected themselves and would otherwise
                        // recurse without end.
                        if (updaterManager.SendDataToUpdater(request, out output) && output is bool)
                        {
                            return (bool)output;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Sends a Hashtable request, reconnecting first if needed. It returns false with output
        /// null when there is no updater manager. Otherwise it returns the manager's own result.
        /// </summary>
        public bool SendDataToUpdater(Hashtable input, out object output)
        {
            output = null;
            if (updaterManager != null)
            {
                // Reconnection closes the current instance before registering again with false.
                // The send is tried whether or not the reconnection worked.
                if (!IsUpdaterConnected)
                {
                    updaterManager.CloseInstance();
                    updaterManager.RegisterInstance(false);
                }
                return updaterManager.SendDataToUpdater(input, out output);
            }
            return false;
        }

        /// <summary>
        /// Raw-bytes counterpart of the Hashtable overload, with the same reconnect-then-send
        /// steps.
        /// </summary>
        public bool SendDataToUpdater(byte[] input, out object output)
        {
            output = null;
            if (updaterManager != null)
            {
                if (!IsUpdaterConnected)
                {
                    updaterManager.CloseInstance();
                    updaterManager.RegisterInstance(false);
                }
                return updaterManager.SendDataToUpdater(input, out output);
            }
            return false;
        }

        public bool DisableAutomaticUpdates()
        {
            // Returns the updater's bool reply to request 16. A missing manager, a failed send or
            // a reply that is not a bool all give false.
            if (updaterManager != null)
            {
                Hashtable request = new Hashtable();
                request["Message"] = 16;
                object output;
                if (SendDataToUpdater(request, out output) && output is bool)
                {
                    return (bool)output;
                }
            }
            return false;
        }

        public bool EnableAutomaticUpdates()
        {
            // Same pattern as DisableAutomaticUpdates, using request 17.
            if (updaterManager != null)
            {
                Hashtable request = new Hashtable();
                request["Message"] = 17;
                object output;
                if (SendDataToUpdater(request, out output) && output is bool)
                {
                    return (bool)output;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends request 18 with the downloader URL and every versionInfo field under fixed keys.
        /// It returns the updater's bool reply, or false. versionInfo must be non-null whenever a
        /// manager exists, because its fields are read unconditionally.
        /// </summary>
        public bool LaunchAutomaticUpdate(string downloaderURL, ADXClickTwiceVersionInfo versionInfo)
        {
            if (updaterManager != null)
            {
                // The URL is validated only when a manager exists. Without one the method returns
                // false even for an empty URL.
                if (string.IsNullOrEmpty(downloaderURL))
                {
                    throw new ArgumentException("The downloader URL cannot be empty.", "downloaderURL");
                }
                Hashtable request = new Hashtable();
                request["Message"] = 18;
                request["URL"] = downloaderURL;
                request["Content"] = versionInfo.Content;
                request["Edition"] = versionInfo.Edition;
                request["InstallationUrl"] = versionInfo.InstallationUrl;
                request["Language"] = versionInfo.Language;
                request["MSIComponent"] = versionInfo.MSIComponent;
                request["ProductCode"] = versionInfo.ProductCode;
                request["SupportedLanguages"] = versionInfo.SupportedLanguages;
                request["UpdateType"] = versionInfo.UpdateType;
                request["Version"] = versionInfo.Version;
                object output;
                if (SendDataToUpdater(request, out output) && output is bool)
                {
                    return (bool)output;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the assembly of the module's runtime type, not necessarily this library's
        /// assembly. It looks for a public class derived from ADXAddinAdditionalModule whose
        /// ProgIdAttribute value matches typeProgID under CompareADXStrings. It returns the first
        /// match found, or null.
        /// </summary>
        private Type TryToFindInAssembly(string typeProgID)
        {
            Assembly assembly = null;
            try
            {
                assembly = this.GetType().Assembly;
                if (assembly != null)
                {
                    foreach (Module module in assembly.GetModules())
                    {
                        foreach (Type type in module.GetTypes())
                        {
                            if (type.IsPublic && type.IsClass)
                            {
                                try
                                {
                                    // A failure while inspecting one type is swallowed and the
                                    // search moves on. A failure in GetModules or GetTypes ends
                                    // the whole search with null.
                                    if (type.IsSubclassOf(typeof(ADXAddinAdditionalModule)))
                                    {
                                        foreach (Attribute attribute in type.GetCustomAttributes(false))
                                        {
                                            // The attribute is recognised by comparing its full
                                            // type name as a string before it is cast to
                                            // ProgIdAttribute.
                                            if (Utilities.CompareADXStrings(attribute.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute") && Utilities.CompareADXStrings(((ProgIdAttribute)attribute).Value, typeProgID))
                                            {
                                                return type;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                assembly = null;
            }
            return null;
        }

        /// <summary>
        /// Reads a whole file into a byte array sized from the stream length, using a single Read
        /// call. Open and read errors propagate to the caller. The stream is closed in every case.
        /// </summary>
        private byte[] LoadFile(string filename)
        {
            FileStream stream = null;
            byte[] buffer = null;
            try
            {
                stream = new FileStream(filename, FileMode.Open);
                buffer = new byte[(int)stream.Length];
                stream.Read(buffer, 0, buffer.Length);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return buffer;
        }

        /// <summary>
        /// Same search as TryToFindInAssembly, but over an assembly loaded from a file. It returns
        /// null when the file does not exist or when loading or scanning fails.
        /// </summary>
        private Type TryToFindInAssembly2(string outputFile, string typeProgID)
        {
            Assembly assembly = null;
            try
            {
                if (File.Exists(outputFile))
                {
                    // The assembly is loaded from the file's bytes rather than from its path, so
                    // the file is not held open once LoadFile has closed its stream.
                    assembly = Assembly.Load(LoadFile(outputFile));
                    if (assembly != null)
                    {
                        foreach (Module module in assembly.GetModules())
                        {
                            foreach (Type type in module.GetTypes())
                            {
                                if (type.IsPublic && type.IsClass)
                                {
                                    try
                                    {
                                        if (type.IsSubclassOf(typeof(ADXAddinAdditionalModule)))
                                        {
                                            foreach (Attribute attribute in type.GetCustomAttributes(false))
                                            {
                                                if (Utilities.CompareADXStrings(attribute.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute") && Utilities.CompareADXStrings(((ProgIdAttribute)attribute).Value, typeProgID))
                                                {
                                                    return type;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                assembly = null;
            }
            return null;
        }
    }
}
