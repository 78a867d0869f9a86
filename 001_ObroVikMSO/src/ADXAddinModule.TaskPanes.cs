using System;
using System.ComponentModel;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's custom task panes: created when the host hands its task-pane factory, their
    /// controls registered and unregistered with the module.
    /// </summary>
    public partial class ADXAddinModule
    {
        private ADXTaskPaneCollection taskPanes;
        private ICTPFactory taskPaneFactory;

        /// <summary>Occurs before a task pane is created; a handler may cancel it.</summary>
        public event ADXBeforeTaskPaneAdd_EventHandler BeforeTaskPaneAdd;

        /// <summary>Occurs after a task pane was created; the sender is the ADXTaskPane, the argument its control.</summary>
        public event ADXAfterTaskPaneAdd_EventHandler AfterTaskPaneAdd;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("The custom task panes of the module.")]
        public ADXTaskPaneCollection TaskPanes
        {
            get
            {
                if (taskPanes == null)
                    taskPanes = new ADXTaskPaneCollection(this);
                return taskPanes;
            }
        }

        /// <summary>The host hands its task-pane factory: the module creates its task panes.</summary>
        void ICustomTaskPaneConsumer.CTPFactoryAvailable(ICTPFactory CTPFactoryInst)
        {
            taskPaneFactory = CTPFactoryInst;
            for (int index = 0; index < TaskPanes.Count; index++)
                CreateTaskPane(TaskPanes[index], Type.Missing);
        }

        /// <summary>Creates a task pane in a window (Type.Missing: the active one); null when a handler cancelled it or it failed.</summary>
        public CustomTaskPane CreateTaskPane(ADXTaskPane pane, object window)
        {
            if (taskPaneFactory == null)
                return null;
            ADXTaskPaneAddEventArgs e = new ADXTaskPaneAddEventArgs(pane, false);
            if (BeforeTaskPaneAdd != null)
                RaiseEvent(this, () => BeforeTaskPaneAdd(this, e));
            if (e.Cancel)
                return null;
            CustomTaskPane created;
            try
            {
                created = pane.Create(taskPaneFactory, window);
            }
            catch (Exception ex)
            {
                DoError(this, ex);
                return null;
            }
            if (AfterTaskPaneAdd != null)
                RaiseEvent(this, () => AfterTaskPaneAdd(pane, created.ContentControl));
            return created;
        }

        /// <summary>The control class of a task pane: the type of the module's assembly named by its ProgID.</summary>
        private Type GetTaskPaneType(ADXTaskPane pane)
        {
            return string.IsNullOrEmpty(pane.ControlProgID) ? null : GetType().Assembly.GetType(pane.ControlProgID, false, true);
        }

        /// <summary>Registers the task panes' controls as COM classes in the view of hkcr.</summary>
        private void RegisterTaskPanes(ADXRegistryKey hkcr, bool adminRegistration)
        {
            for (int index = 0; index < TaskPanes.Count; index++)
            {
                Type type = GetTaskPaneType(TaskPanes[index]);
                if (type != null)
                    Utilities.Instance.RegisterType(type, true, adminRegistration, hkcr.TargetRegistryHive, false, null);
            }
        }

        private void UnregisterTaskPanes(ADXRegistryKey hkcr, bool adminRegistration)
        {
            for (int index = 0; index < TaskPanes.Count; index++)
            {
                try
                {
                    UnregisterTaskPane(TaskPanes[index].ControlProgID, hkcr, adminRegistration);
                }
                catch (Exception e)
                {
                    DoError(this, e);
                }
            }
        }
    }
}
