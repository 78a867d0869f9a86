using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// One of the host's built-in commands (by its Id), on CommandBar when set (the bar's control of
    /// that Id with the same ControlTag, else of that Id), else on any of the host's bars: Action
    /// occurs when the user clicks it, and a handler's Cancel keeps the host from doing it.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    [Designer(typeof(ADXBuiltInControlDesigner))]
    public class ADXBuiltInControl : ADXCommandBarControl
    {
        public ADXBuiltInControl()
        {
        }

        public ADXBuiltInControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event ADXAction_EventHandler Action;

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlButton; }
        }

        [DefaultValue(null)]
        public ADXCommandBar CommandBar { get; set; }

        /// <summary>Finds the host's control in commandBars (or on CommandBar) and advises its clicks; none found is no error.</summary>
        internal void Connect(ADXAddinModule module, object commandBars)
        {
            Module = module;
            object bar = CommandBar == null ? null : CommandBar.CommandBarObj;
            object control = null;
            if (bar != null)
                control = Globals.Invoke(bar, "FindControl", BindingFlags.InvokeMethod, Missing.Value, Id, ControlTag, Missing.Value, true)
                    ?? Globals.Invoke(bar, "FindControl", BindingFlags.InvokeMethod, Missing.Value, Id, Missing.Value, Missing.Value, true);
            else if (CommandBar == null)
                control = Globals.Invoke(commandBars, "FindControl", BindingFlags.InvokeMethod, Missing.Value, Id, Missing.Value, Missing.Value);
            if (control != null)
                Advise(new ActionSink(this), control);
        }

        internal void DoAction(ref bool cancel)
        {
            if (Action == null)
                return;
            ADXCancelEventArgs e = new ADXCancelEventArgs(cancel);
            Module.RaiseEvent(this, () => Action(this, e));
            cancel = e.Cancel;
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class ActionSink : ADXEventSink, ICommandBarButtonEvents
        {
            private readonly ADXBuiltInControl control;

            internal ActionSink(ADXBuiltInControl control)
                : base(control.Module)
            {
                this.control = control;
            }

            protected override string GetGUID()
            {
                return "000C0351-0000-0000-C000-000000000046";
            }

            void ICommandBarButtonEvents.Click(object Ctrl, ref bool CancelDefault)
            {
                control.DoAction(ref CancelDefault);
            }
        }
    }
}
