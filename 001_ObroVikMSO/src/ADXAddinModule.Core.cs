using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Xml;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    /// <summary>Handles the ribbon's onLoad: the host's IRibbonUI for the loaded ribbon.</summary>
    [ComVisible(false)]
    public delegate void ADXRibbonLoaded_EventHandler(object sender, IRibbonUI ribbon);

    /// <summary>
    /// The module's state and services: the host it runs in, its settings, the components placed on
    /// it, its events, error reporting and the registry paths of its add-in keys.
    /// </summary>
    public partial class ADXAddinModule
    {
        #region fields

        private object hostApplication;
        private string hostVersion = string.Empty;
        private ADXOfficeHostApp applicationType;
        private string progID;
        private IRibbonUI ribbonUI;
        private readonly SortedList allRibbonControls = new SortedList(StringComparer.OrdinalIgnoreCase);
        private readonly ArrayList msoRibbonIds = new ArrayList();
        private object CommandBarsObj;
        private readonly ArrayList cmdByIndex = new ArrayList();
        private readonly List<IDisposable> appEventConnections = new List<IDisposable>();
        private ADXUpdaterManager updaterManager;
        private ImageList imageList;
        private readonly bool x86Process = IntPtr.Size == 4;
        private ADXOfficeHostApp adxHostAppSet = ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaWord | ADXOfficeHostApp.ohaOutlook | ADXOfficeHostApp.ohaPowerPoint;
        private ADXLoadBehavior loadBehavior = ADXLoadBehavior.lbLoadAtStartup;
        private bool registerForAllUsers;
        private string addinName = string.Empty;
        private string description = string.Empty;
        private bool displayAlerts = true;
        private string ribbonNamespace = string.Empty;
        private string officeXMLNS = string.Empty;
        private int WM_UPDATER_READ_DATA;
        private int WM_UPDATER_DISCONNECTED;
        private int WM_UPDATER_CANCEL;

        #endregion

        public ADXAddinModule()
        {
        }

        public ADXAddinModule(IContainer container)
            : this()
        {
            container.Add(this);
        }

        #region events

        /// <summary>Occurs when the host has connected the module (its components are connected).</summary>
        public event EventHandler AddinInitialize;

        /// <summary>Occurs when the host has finished starting, or at once for a module loaded later.</summary>
        public event EventHandler AddinStartupComplete;

        /// <summary>Occurs when the host begins to shut down, or the user unloads the module.</summary>
        public event EventHandler AddinBeginShutdown;

        /// <summary>Occurs when the host disconnects the module, before its components are let go.</summary>
        public event EventHandler AddinFinalize;

        /// <summary>Occurs when the module meets an error (an exception of a handler, a failed host call).</summary>
        public event ADXError_EventHandler OnError;

        /// <summary>Occurs once when the module is registered.</summary>
        public event EventHandler OnRegister;

        /// <summary>Occurs before the module shows a warning while it is registered or unregistered.</summary>
        public event ADXBeforeDisplayAlerts_EventHandler OnBeforeDisplayAlerts;

        public event ADXRibbonLoaded_EventHandler OnRibbonLoaded;

        public event EventHandler OnUpdaterStarted;

        public event ADXUpdaterSendMessage_EventHandler OnUpdaterSendMessage;

        public event ADXUpdateInstallationCancelled_EventHandler OnUpdaterInstallationCancelled;

        #endregion

        #region properties

        /// <summary>The host's application object, while the module is connected.</summary>
        [Browsable(false)]
        public object HostApplication
        {
            get { return hostApplication; }
        }

        [Browsable(false)]
        public ADXOfficeHostApp HostType
        {
            get { return applicationType; }
        }

        [Browsable(false)]
        public int HostMajorVersion
        {
            get { return Utilities.GetMajorHostVersion(hostVersion); }
        }

        [DefaultValue(""), Localizable(true), Description("The name of the add-in shown by the host.")]
        public string AddinName
        {
            get { return addinName; }
            set { addinName = value ?? string.Empty; }
        }

        [DefaultValue(""), Localizable(true), Description("The description of the add-in shown by the host.")]
        public string Description
        {
            get { return description; }
            set { description = value ?? string.Empty; }
        }

        [Description("The Office applications the add-in is registered for.")]
        public ADXOfficeHostApp SupportedApps
        {
            get { return adxHostAppSet; }
            set { adxHostAppSet = value; }
        }

        [DefaultValue(ADXLoadBehavior.lbLoadAtStartup), Description("When the host loads the add-in.")]
        public ADXLoadBehavior LoadBehavior
        {
            get { return loadBehavior; }
            set { loadBehavior = value; }
        }

        [DefaultValue(false), Description("True to register the add-in for all users of the machine.")]
        public bool RegisterForAllUsers
        {
            get { return registerForAllUsers; }
            set { registerForAllUsers = value; }
        }

        [DefaultValue(true), Description("True to show the module's warnings.")]
        public bool DisplayAlerts
        {
            get { return displayAlerts; }
            set { displayAlerts = value; }
        }

        [DefaultValue(null), Description("The images of the module's controls.")]
        public ImageList Images
        {
            get { return imageList; }
            set { imageList = value; }
        }

        /// <summary>
        /// Set (to any text) to give the module's ribbon controls qualified ids (idQ "default:Id"),
        /// the prefix standing for the module's ProgID, so that other add-ins can place controls
        /// next to them.
        /// </summary>
        [DefaultValue(""), Description("Set to qualify the ids of the module's ribbon controls with its ProgID.")]
        public string Namespace
        {
            get { return ribbonNamespace; }
            set { ribbonNamespace = value ?? string.Empty; }
        }

        /// <summary>The customUI namespace of the host's ribbon, known once GetCustomUI has run.</summary>
        [Browsable(false)]
        public string OfficeXMLNS
        {
            get { return officeXMLNS; }
        }

        #endregion

        /// <summary>The module's ProgID: its ProgId attribute, else its type's full name.</summary>
        public string GetProgID()
        {
            if (string.IsNullOrEmpty(progID))
                progID = Marshal.GenerateProgIdForType(GetType());
            return progID;
        }

        /// <summary>
        /// Reports an error: to the log, then to OnError. An exception of an OnError handler is
        /// logged and goes no further.
        /// </summary>
        public void DoError(object sender, Exception e)
        {
            WriteToLog(string.Format("{0}: {1}", sender == null ? GetType().FullName : sender.GetType().FullName, e));
            if (OnError == null)
                return;
            try
            {
                OnError(sender, new ADXErrorEventArgs(e));
            }
            catch (Exception ex)
            {
                WriteToLog(ex.ToString());
            }
        }

        /// <summary>The module's log: ObroVik.MSO.log in the user's local application data.</summary>
        public static string LogFile
        {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ObroVik"), "ObroVik.MSO.log"); }
        }

        /// <summary>Appends a dated line to the module's log; a log that can't be written is skipped.</summary>
        public static void WriteToLog(string text)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, text, Environment.NewLine));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The path of the host's add-in key, or of its AddIns key when pID is empty.</summary>
        internal static string GetRegKey(ADXOfficeHostApp host, string pID)
        {
            return ComposeRegKey(host, pID).TrimEnd('\\');
        }

        /// <summary>The host's CommandBars object (for Outlook, its active explorer's); null when it has none.</summary>
        internal object GetAppCommandBars()
        {
            try
            {
                object source = hostApplication;
                if (applicationType == ADXOfficeHostApp.ohaOutlook)
                    source = Globals.Invoke(source, "ActiveExplorer", BindingFlags.InvokeMethod);
                return source == null ? null : Globals.Get(source, "CommandBars");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Whether an Outlook item type (an OlItemType value) is one of the given types.</summary>
        internal static bool CheckOlExplorerItemTypes(ADXOlItemTypes types, int itemType)
        {
            return ((int)types & (1 << itemType)) != 0;
        }

        internal static bool CheckOlInspectorItemTypes(ADXOlItemTypes types, int itemType)
        {
            return CheckOlExplorerItemTypes(types, itemType);
        }

        /// <summary>Lists the top-level windows of a thread (the module's and ExcelHost's searches).</summary>
        [DllImport("user32.dll")]
        internal static extern bool EnumThreadWindows(int dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        internal delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

        #region connection points

        // The module is a connection-point container with no outgoing interface of its own: a host
        // that asks finds an empty list.
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ppEnum = this;
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = null;
            throw new COMException("The module has no connection point for this interface.", CONNECT_E_NOCONNECTION);
        }

        int IEnumConnectionPoints.Next(int celt, IConnectionPoint[] rgelt, IntPtr pceltFetched)
        {
            if (pceltFetched != IntPtr.Zero)
                Marshal.WriteInt32(pceltFetched, 0);
            return celt == 0 ? 0 : 1;
        }

        int IEnumConnectionPoints.Skip(int celt)
        {
            return celt == 0 ? 0 : 1;
        }

        void IEnumConnectionPoints.Reset()
        {
        }

        void IEnumConnectionPoints.Clone(out IEnumConnectionPoints ppenum)
        {
            ppenum = this;
        }

        #endregion

        /// <summary>
        /// The modules registered in this process by type: the first registration of a type logs
        /// its keys and raises OnRegister; unregistering the type forgets it.
        /// </summary>
        internal static class RegistrationChecker
        {
            internal static readonly Dictionary<string, ADXAddinModule> RegistrationCheckList = new Dictionary<string, ADXAddinModule>();

            internal static object GetInstance(string typeName)
            {
                ADXAddinModule module;
                return RegistrationCheckList.TryGetValue(typeName, out module) ? module : null;
            }

            /// <summary>True when the type was registered before; else it is recorded as registered now.</summary>
            internal static bool IsRegistered(string typeName, ADXAddinModule module)
            {
                if (RegistrationCheckList.ContainsKey(typeName))
                    return true;
                RegistrationCheckList[typeName] = module;
                return false;
            }
        }
    }
}
