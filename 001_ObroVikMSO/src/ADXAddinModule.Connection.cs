using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's side of IDTExtensibility2: the host connects it, it learns the host and its
    /// version, connects the components placed on it, and lets them go when the host disconnects it.
    /// </summary>
    public partial class ADXAddinModule
    {
        void IDTExtensibility2.OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            hostApplication = Application;
            try
            {
                hostVersion = Convert.ToString(Globals.Get(Application, "Version"));
                applicationType = GetHostType(Convert.ToString(Globals.Get(Application, "Name")));
            }
            catch (Exception e)
            {
                DoError(this, e);
            }
            ConnectComponents(true);
            StartUpdater();
            Raise(AddinInitialize);
            // The host calls OnStartupComplete only for modules it loads as it starts.
            if (ConnectMode != ext_ConnectMode.ext_cm_Startup)
                (this as IDTExtensibility2).OnStartupComplete(ref custom);
        }

        void IDTExtensibility2.OnStartupComplete(ref Array custom)
        {
            Raise(AddinStartupComplete);
        }

        void IDTExtensibility2.OnAddInsUpdate(ref Array custom)
        {
        }

        void IDTExtensibility2.OnBeginShutdown(ref Array custom)
        {
            Raise(AddinBeginShutdown);
        }

        void IDTExtensibility2.OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            // The host calls OnBeginShutdown only when it closes itself.
            if (RemoveMode != ext_DisconnectMode.ext_dm_HostShutdown)
                (this as IDTExtensibility2).OnBeginShutdown(ref custom);
            Raise(AddinFinalize);
            StopUpdater();
            ConnectComponents(false);
            if (ribbonUI != null)
            {
                Globals.ReleaseComObject(ribbonUI);
                ribbonUI = null;
            }
            hostApplication = null;
        }

        /// <summary>The host whose application name (e.g. "Microsoft Excel", "Outlook") fits one of ADXConstants.adxOfficeAppNames.</summary>
        private static ADXOfficeHostApp GetHostType(string applicationName)
        {
            for (int index = 0; index < ADXConstants.adxOfficeAppNames.Length; index++)
            {
                string name = ADXConstants.adxOfficeAppNames[index];
                if (!string.IsNullOrEmpty(applicationName) && (Utilities.IndexOfADXString(name, applicationName) >= 0 || Utilities.IndexOfADXString(applicationName, name) >= 0))
                    return (ADXOfficeHostApp)(1 << index);
            }
            return 0;
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                RaiseEvent(this, () => handler(this, EventArgs.Empty));
        }

        /// <summary>Calls an event's handlers; their exception goes to DoError as the sender's.</summary>
        internal void RaiseEvent(object sender, Action handlers)
        {
            try
            {
                handlers();
            }
            catch (Exception e)
            {
                DoError(sender, ADXExternalException.Wrap(e));
            }
        }

        /// <summary>
        /// The components placed on the module: those of the containers (the designer's
        /// "components") and the component fields of the module's own class.
        /// </summary>
        internal List<IComponent> GetComponents()
        {
            List<IComponent> components = new List<IComponent>();
            for (Type type = GetType(); type != typeof(ADXAddinModule); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    ICollection found = value is IContainer ? (ICollection)((IContainer)value).Components : new object[] { value };
                    foreach (object item in found)
                    {
                        IComponent component = item as IComponent;
                        if (component != null && component != this && !components.Contains(component))
                            components.Add(component);
                    }
                }
            }
            return components;
        }

        /// <summary>
        /// Connects the components to the module (or lets them go): the application-event components
        /// get the module, the ribbon controls are registered by Id (and by IdMso) for the callbacks.
        /// </summary>
        private void ConnectComponents(bool connect)
        {
            allRibbonControls.Clear();
            msoRibbonIds.Clear();
            foreach (IDisposable connection in appEventConnections)
                connection.Dispose();
            appEventConnections.Clear();
            List<IComponent> components = GetComponents();
            foreach (IComponent component in components)
            {
                if (component is ADXBaseAppEvents)
                {
                    ((ADXBaseAppEvents)component).AddinModule = connect ? this : null;
                    if (connect)
                        ConnectAppEvents((ADXBaseAppEvents)component);
                }
                if (connect && component is ADXOLSolutionModule && applicationType == ADXOfficeHostApp.ohaOutlook)
                    ((ADXOLSolutionModule)component).Install(this);
                IADXRibbonComponent ribbon = component as IADXRibbonComponent;
                if (ribbon != null && ribbon.Collection == null)
                    RegisterRibbonControl(ribbon, connect);
            }
            ConnectCommandBars(connect, components);
        }

        /// <summary>
        /// Advises the host application's events to an event component of the module's host:
        /// the sink hands them on to the component's Do methods.
        /// </summary>
        private void ConnectAppEvents(ADXBaseAppEvents component)
        {
            ADXEventSink sink = null;
            if (component is ADXExcelAppEvents && applicationType == ADXOfficeHostApp.ohaExcel)
                sink = new ADXExcelAppEvents_SinkHelper(this, (ADXExcelAppEvents)component);
            else if (component is ADXPowerPointAppEvents && applicationType == ADXOfficeHostApp.ohaPowerPoint)
                sink = new ADXPowerPointAppEvents_SinkHelper(this, (ADXPowerPointAppEvents)component);
            else if (component is ADXProjectAppEvents && applicationType == ADXOfficeHostApp.ohaMSProject)
                sink = new ADXProjectAppEvents_SinkHelper(this, (ADXProjectAppEvents)component);
            else if (component is ADXOneNoteAppEvents && applicationType == ADXOfficeHostApp.ohaOneNote)
                sink = new ADXOneNoteAppEvents_SinkHelper(this, (ADXOneNoteAppEvents)component);
            else if (component is ADXVisioAppEvents && applicationType == ADXOfficeHostApp.ohaVisio)
                sink = new ADXVisioAppEvents_SinkHelper(this, (ADXVisioAppEvents)component);
            else if (component is ADXOutlookAppEvents && applicationType == ADXOfficeHostApp.ohaOutlook)
            {
                ADXOutlookEventsConnection connection = new ADXOutlookEventsConnection(this, (ADXOutlookAppEvents)component);
                appEventConnections.Add(connection);
                try
                {
                    connection.Connect(hostApplication);
                }
                catch (Exception e)
                {
                    DoError(this, e);
                }
            }
            if (sink != null && sink.Advise(hostApplication, false))
                appEventConnections.Add(sink);
        }

        private void RegisterRibbonControl(IADXRibbonComponent control, bool connect)
        {
            control.ADXModule = connect ? this : null;
            if (connect && control.Id != string.Empty && !allRibbonControls.Contains(control.Id))
            {
                allRibbonControls[control.Id] = control;
                if (control.IdMso != string.Empty)
                    msoRibbonIds.Add(control);
            }
            ADXRibbonControlCollection children = control.Controls;
            for (int i = 0; children != null && i < children.Count; i++)
                RegisterRibbonControl(children[i], connect);
        }
    }
}
