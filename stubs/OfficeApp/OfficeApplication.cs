// Stand-in for an Office application (Excel, Word, Outlook, ...): Office can't run here. It plays the
// host's part towards a COM add-in as far as the add-in library needs: it connects and disconnects
// the add-in through IDTExtensibility2 (reached by name, as COM reaches it by its IID), hands it its
// task-pane factory when it is an ICustomTaskPaneConsumer, loads the
// add-in's ribbon XML, answers the add-in's late-bound calls on its application object (Name,
// Version, CommandBars, Explorers, Inspectors, ActiveExplorer, Session, Reminders) and raises its events (EventSource).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;

namespace OfficeApp
{
    [ComVisible(true)]
    public class OfficeApplication : EventSource
    {
        private object addin;

        /// <param name="name">The application's name as Office gives it, e.g. "Microsoft Excel" or "Outlook".</param>
        /// <param name="version">Its version, e.g. "16.0".</param>
        public OfficeApplication(string name, string version)
        {
            Name = name;
            Version = version;
            CommandBars = new CommandBars();
            Explorers = new Windows<Explorer>("NewExplorer");
            Inspectors = new Windows<Inspector>("NewInspector");
            Session = new NameSpace();
            Reminders = new EventSource();
            TaskPanes = new List<TaskPane>();
            ActiveWindow = new object();
        }

        /// <summary>The window the application shows; task panes open in it when no other is given.</summary>
        public object ActiveWindow { get; set; }

        /// <summary>The task panes the add-in created.</summary>
        public List<TaskPane> TaskPanes { get; private set; }

        public string Name { get; private set; }

        public string Version { get; private set; }

        /// <summary>The application's command bars, which also answer for the built-in ribbon controls.</summary>
        public CommandBars CommandBars { get; private set; }

        /// <summary>Outlook's explorer windows.</summary>
        public Windows<Explorer> Explorers { get; private set; }

        /// <summary>Outlook's inspector windows.</summary>
        public Windows<Inspector> Inspectors { get; private set; }

        /// <summary>Outlook's session: its stores and folders.</summary>
        public NameSpace Session { get; private set; }

        /// <summary>Outlook's reminders, which raise their events.</summary>
        public EventSource Reminders { get; private set; }

        /// <summary>Outlook's first explorer window, or null when none is open.</summary>
        public Explorer ActiveExplorer()
        {
            return Explorers.Count == 0 ? null : Explorers.Item(1);
        }

        /// <summary>The add-in object the application gives the add-in for itself (its COMAddIn).</summary>
        public COMAddIn AddinInstance { get; private set; }

        /// <summary>Loads an add-in: OnConnection, and OnStartupComplete when it is loaded as the application starts.</summary>
        public void Connect(object addin, string progID, ext_ConnectMode mode)
        {
            this.addin = addin;
            AddinInstance = new COMAddIn(progID, addin);
            Array custom = new object[0];
            CallAddin("IDTExtensibility2", "OnConnection", this, mode, AddinInstance, custom);
            if (HasInterface("ICustomTaskPaneConsumer"))
                CallAddin("ICustomTaskPaneConsumer", "CTPFactoryAvailable", new CTPFactory(this));
            if (mode == ext_ConnectMode.ext_cm_Startup)
                CallAddin("IDTExtensibility2", "OnStartupComplete", custom);
        }

        /// <summary>Unloads the add-in: OnBeginShutdown when the application closes, then OnDisconnection.</summary>
        public void Disconnect(ext_DisconnectMode mode)
        {
            Array custom = new object[0];
            if (mode == ext_DisconnectMode.ext_dm_HostShutdown)
                CallAddin("IDTExtensibility2", "OnBeginShutdown", custom);
            CallAddin("IDTExtensibility2", "OnDisconnection", mode, custom);
            AddinInstance.Connect = false;
            addin = null;
        }

        /// <summary>Asks the add-in for the XML of the ribbon ribbonID and loads it (see Ribbon).</summary>
        public Ribbon LoadRibbon(string ribbonID, object context)
        {
            return new Ribbon(addin, ribbonID, context);
        }

        private bool HasInterface(string name)
        {
            return Array.Exists(addin.GetType().GetInterfaces(), type => type.Name == name);
        }

        /// <summary>Calls a member of one of the add-in's interfaces (which it may declare itself), by name as COM reaches it by IID.</summary>
        private void CallAddin(string interfaceName, string method, params object[] args)
        {
            Type type = Array.Find(addin.GetType().GetInterfaces(), t => t.Name == interfaceName);
            if (type == null)
                throw new InvalidCastException("The add-in does not implement " + interfaceName + ".");
            try
            {
                type.GetMethod(method).Invoke(addin, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
    /// <summary>The application's record of a loaded add-in.</summary>
    public class COMAddIn
    {
        public COMAddIn(string progID, object addin)
        {
            ProgId = progID;
            Object = addin;
            Connect = true;
        }

        public string ProgId { get; private set; }

        public object Object { get; private set; }

        public bool Connect { get; set; }
    }
}
