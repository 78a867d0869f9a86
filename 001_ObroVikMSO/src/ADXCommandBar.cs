using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A command bar of the module: its name, where it is docked, and its controls. When the module
    /// connects, the bar is found by its name among the host's command bars (a built-in bar, or a
    /// permanent bar of an earlier session) or added; while it is connected (CommandBarObj) its
    /// position is the host bar's, as the user moved it.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXCommandBar : Component
    {
        private readonly ADXCommandBarControlCollection controls;
        private ADXAddinModule module;
        private object commandBarObj;
        private bool added;
        private ADXMsoBarPosition position = ADXMsoBarPosition.adxMsoBarTop;
        private int left = -1;
        private int top = -1;
        private int rowIndex = -1;
        private bool visible = true;
        private bool enabled = true;

        public ADXCommandBar()
        {
            controls = new ADXCommandBarControlCollection(this);
            CommandBarName = string.Empty;
            CommandBarTag = Guid.NewGuid().ToString();
        }

        public ADXCommandBar(IContainer container)
            : this()
        {
            container.Add(this);
        }

        [DefaultValue(""), Localizable(true)]
        public string CommandBarName { get; set; }

        /// <summary>Tells the module's bars apart, unique within the module.</summary>
        public string CommandBarTag { get; set; }

        /// <summary>True when the host drops the bar as it closes; the module then keeps its position (Outlook).</summary>
        [DefaultValue(false)]
        public bool Temporary { get; set; }

        /// <summary>True when the bar is one of the host's own (a built-in bar the controls are added to).</summary>
        [Browsable(false)]
        public bool BuiltIn
        {
            get { return commandBarObj != null && Convert.ToBoolean(Globals.Get(commandBarObj, "BuiltIn")); }
        }

        [DefaultValue(ADXMsoBarPosition.adxMsoBarTop)]
        public ADXMsoBarPosition Position
        {
            get { return (ADXMsoBarPosition)GetNative("Position", (int)position); }
            set { position = value; SetNative("Position", (int)value); }
        }

        /// <summary>-1 leaves the host's.</summary>
        [DefaultValue(-1)]
        public int Left
        {
            get { return GetNative("Left", left); }
            set { left = value; SetNative("Left", value); }
        }

        [DefaultValue(-1)]
        public int Top
        {
            get { return GetNative("Top", top); }
            set { top = value; SetNative("Top", value); }
        }

        [DefaultValue(-1)]
        public int RowIndex
        {
            get { return GetNative("RowIndex", rowIndex); }
            set { rowIndex = value; SetNative("RowIndex", value); }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; SetNative("Visible", value); }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; SetNative("Enabled", value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ADXCommandBarControlCollection Controls
        {
            get { return controls; }
        }

        /// <summary>The host's command bar while the bar is connected.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object CommandBarObj
        {
            get { return commandBarObj; }
        }

        /// <summary>Finds or adds the bar among the host's command bars, places it and makes its controls.</summary>
        internal void Connect(ADXAddinModule module, object commandBars)
        {
            this.module = module;
            commandBarObj = null;
            try
            {
                commandBarObj = Globals.Invoke(commandBars, "Item", BindingFlags.GetProperty, CommandBarName);
            }
            catch (Exception)
            {
            }
            added = commandBarObj == null;
            if (added)
                commandBarObj = Globals.Invoke(commandBars, "Add", BindingFlags.InvokeMethod, CommandBarName, (int)position, false, Temporary);
            SetNative("Position", (int)position);
            if (left >= 0)
                SetNative("Left", left);
            if (top >= 0)
                SetNative("Top", top);
            if (rowIndex >= 0)
                SetNative("RowIndex", rowIndex);
            SetNative("Visible", visible);
            SetNative("Enabled", enabled);
            controls.Connect(module, Globals.Get(commandBarObj, "Controls"));
        }

        /// <summary>Shows the host's bar (as Visible has it) or hides it, leaving Visible as it is.</summary>
        internal void Show(bool show)
        {
            SetNative("Visible", visible && show);
        }

        /// <summary>
        /// Lets the host's bar go, keeping the position read from it. With remove, what the module
        /// added as temporary goes: the bar, or its temporary controls on a bar it keeps.
        /// </summary>
        internal void Disconnect(bool remove)
        {
            if (commandBarObj == null)
                return;
            position = Position;
            left = Left;
            top = Top;
            rowIndex = RowIndex;
            bool delete = remove && added && Temporary;
            controls.Disconnect(remove && !delete);
            try
            {
                if (delete)
                    Globals.Invoke(commandBarObj, "Delete", BindingFlags.InvokeMethod);
            }
            catch (Exception e)
            {
                module.DoError(this, e);
            }
            finally
            {
                Globals.ReleaseComObject(commandBarObj);
                commandBarObj = null;
            }
        }

        private int GetNative(string property, int value)
        {
            return commandBarObj == null ? value : Convert.ToInt32(Globals.Get(commandBarObj, property));
        }

        private void SetNative(string property, object value)
        {
            if (commandBarObj == null)
                return;
            try
            {
                Globals.Invoke(commandBarObj, property, BindingFlags.SetProperty, value);
            }
            catch (Exception e)
            {
                module.DoError(this, e);
            }
        }
    }
}
