// Stand-in for the controls of an Office command bar (CommandBarControls, CommandBarButton,
// CommandBarComboBox, CommandBarPopup): an add-in adds them by type (msoControlButton 1, Edit 2,
// DropDown 3, ComboBox 4, Popup 10) and sets their properties; Execute plays the user's click and
// ChangeText the user's typing or choice, raising Click or Change to the sinks advised on the control
// (_CommandBarButtonEvents, _CommandBarComboBoxEvents), as Office does.
using System;
using System.Collections.Generic;

namespace OfficeApp
{
    public class CommandBarControls
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        internal CommandBarControls(object parent)
        {
            Parent = parent;
        }

        public object Parent { get; private set; }

        public int Count
        {
            get { return controls.Count; }
        }

        /// <summary>A control by its 1-based number.</summary>
        public CommandBarControl this[object Index]
        {
            get { return controls[(int)Index - 1]; }
        }

        /// <summary>Adds a control of the type (1 when missing) before the Before'th one (at the end when missing); Id 1 is a custom control.</summary>
        public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
        {
            int type = Type is int ? (int)Type : 1;
            CommandBarControl control;
            if (type == 1)
                control = new CommandBarButton();
            else if (type == 10)
                control = new CommandBarPopup();
            else if (type >= 2 && type <= 4)
                control = new CommandBarComboBox();
            else
                throw new ArgumentException("The stand-in has no control of type " + type + ".");
            control.Type = type;
            control.Id = Id is int ? (int)Id : 1;
            control.Temporary = Temporary is bool && (bool)Temporary;
            control.Parent = this;
            int before = Before is int ? (int)Before : 0;
            if (before >= 1 && before <= controls.Count)
                controls.Insert(before - 1, control);
            else
                controls.Add(control);
            return control;
        }

        internal CommandBarControl Find(object type, object id, object tag, bool recursive)
        {
            foreach (CommandBarControl control in controls)
            {
                if ((!(type is int) || control.Type == (int)type) && (!(id is int) || control.Id == (int)id) && (!(tag is string) || control.Tag == (string)tag))
                    return control;
                CommandBarPopup popup = control as CommandBarPopup;
                CommandBarControl found = recursive && popup != null ? popup.Controls.Find(type, id, tag, true) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void Remove(CommandBarControl control)
        {
            controls.Remove(control);
        }
    }

    /// <summary>A control of a bar; BuiltIn when it is one of the application's commands (Id other than 1).</summary>
    public class CommandBarControl : EventSource
    {
        public CommandBarControl()
        {
            Caption = string.Empty;
            Tag = string.Empty;
            Visible = true;
            Enabled = true;
        }

        public int Type { get; internal set; }
        public int Id { get; internal set; }
        public bool Temporary { get; internal set; }
        public CommandBarControls Parent { get; internal set; }
        public string Caption { get; set; }
        public string Tag { get; set; }
        public string TooltipText { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public bool BeginGroup { get; set; }
        public bool Deleted { get; private set; }

        public bool BuiltIn
        {
            get { return Id != 1; }
        }

        public void Delete(object Temporary = null)
        {
            Deleted = true;
            Parent.Remove(this);
        }
    }

    /// <summary>A button: Execute clicks it; an add-in's handler may cancel a built-in command's own action.</summary>
    public class CommandBarButton : CommandBarControl
    {
        public object Picture { get; set; }

        /// <summary>How often the button's own (built-in) action ran.</summary>
        public int ExecuteCount { get; private set; }

        public void Execute()
        {
            if (!Enabled)
                throw new InvalidOperationException(Caption + " is disabled.");
            object[] args = Raise("Click", this, false);
            if (!(bool)args[1])
                ExecuteCount++;
        }
    }

    /// <summary>An edit box, drop-down list or combo box (Type 2, 3, 4) with its list and text.</summary>
    public class CommandBarComboBox : CommandBarControl
    {
        private readonly List<string> items = new List<string>();

        public string Text { get; set; }
        public int Width { get; set; }

        public int ListCount
        {
            get { return items.Count; }
        }

        public void AddItem(string Text, object Index = null)
        {
            if (Type == 2)
                throw new InvalidOperationException("An edit box has no list.");
            items.Add(Text);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>The user types text (or picks an item of a drop-down list): Change is raised.</summary>
        public void ChangeText(string text)
        {
            if (Type == 3 && !items.Contains(text))
                throw new ArgumentException(text + " is not an item of the list.");
            Text = text;
            Raise("Change", this);
        }
    }

    /// <summary>A popup, which holds controls of its own.</summary>
    public class CommandBarPopup : CommandBarControl
    {
        public CommandBarPopup()
        {
            Controls = new CommandBarControls(this);
        }

        public CommandBarControls Controls { get; private set; }
    }
}
