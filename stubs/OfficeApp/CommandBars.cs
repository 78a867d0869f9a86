// Stand-in for an Office application's CommandBars object: its bars (ICommandBars), which an add-in
// adds, finds and deletes, and the built-in controls that an add-in queries or executes by idMso
// (GetLabelMso, ExecuteMso, ...). The built-in controls are those the stand-in's user declares with
// AddBuiltInControl; a bar's controls are in CommandBarControls.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Office.Core;

namespace OfficeApp
{
    public class CommandBars : ICommandBars
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();
        private readonly Dictionary<string, BuiltInControl> builtIns = new Dictionary<string, BuiltInControl>();

        public int Count
        {
            get { return bars.Count; }
        }

        /// <summary>A bar by its 1-based number or its name.</summary>
        public ICommandBar this[object Index]
        {
            get
            {
                if (Index is int)
                    return bars[(int)Index - 1];
                CommandBar bar = bars.Find(b => b.Name == (string)Index);
                if (bar == null)
                    throw new ArgumentException("There is no command bar " + Index + ".");
                return bar;
            }
        }

        /// <summary>Adds a bar, as Office's CommandBars.Add does (Position is an msoBarPosition, 1 at the top).</summary>
        public CommandBar Add(object Name = null, object Position = null, object MenuBar = null, object Temporary = null)
        {
            CommandBar bar = new CommandBar(this, Name as string ?? "Custom " + (bars.Count + 1), false);
            bar.Position = Position is int ? (int)Position : 1;
            bar.Temporary = Temporary is bool && (bool)Temporary;
            bars.Add(bar);
            return bar;
        }

        /// <summary>Adds one of the application's own bars (BuiltIn), as the host has it before any add-in.</summary>
        public CommandBar AddBuiltIn(string name)
        {
            CommandBar bar = new CommandBar(this, name, true);
            bars.Add(bar);
            return bar;
        }

        /// <summary>The first control of any bar that fits the given Type, Id and Tag (those not missing).</summary>
        public CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null)
        {
            foreach (CommandBar bar in bars)
            {
                CommandBarControl control = bar.FindControl(Type, Id, Tag, Visible, true);
                if (control != null)
                    return control;
            }
            return null;
        }

        internal void Remove(CommandBar bar)
        {
            bars.Remove(bar);
        }

        public BuiltInControl AddBuiltInControl(string idMso, string label)
        {
            BuiltInControl control = new BuiltInControl(idMso, label);
            builtIns[idMso] = control;
            return control;
        }

        private BuiltInControl Find(string idMso)
        {
            BuiltInControl control;
            if (!builtIns.TryGetValue(idMso, out control))
                throw new ArgumentException("The value of idMso is invalid: " + idMso);
            return control;
        }

        /// <summary>The control's image at the size asked for.</summary>
        public object GetImageMso(string idMso, int width, int height)
        {
            Image image = Find(idMso).Image;
            return image == null ? null : new Bitmap(image, width, height);
        }

        public void ExecuteMso(string idMso)
        {
            BuiltInControl control = Find(idMso);
            if (!control.Enabled)
                throw new InvalidOperationException(idMso + " is disabled.");
            control.ExecuteCount++;
        }

        public bool GetEnabledMso(string idMso)
        {
            return Find(idMso).Enabled;
        }

        public string GetLabelMso(string idMso)
        {
            return Find(idMso).Label;
        }

        public bool GetPressedMso(string idMso)
        {
            return Find(idMso).Pressed;
        }

        public string GetScreentipMso(string idMso)
        {
            return Find(idMso).Screentip;
        }

        public string GetSupertipMso(string idMso)
        {
            return Find(idMso).Supertip;
        }

        public bool GetVisibleMso(string idMso)
        {
            return Find(idMso).Visible;
        }
    }

    /// <summary>A built-in control of the application and how often it was executed.</summary>
    public class BuiltInControl
    {
        public BuiltInControl(string idMso, string label)
        {
            IdMso = idMso;
            Label = label;
            Enabled = true;
            Visible = true;
            Screentip = label;
            Supertip = string.Empty;
        }

        public string IdMso { get; private set; }
        public string Label { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public bool Pressed { get; set; }
        public string Screentip { get; set; }
        public string Supertip { get; set; }
        public Image Image { get; set; }
        public int ExecuteCount { get; set; }
    }

    /// <summary>A command bar, where it is docked, and its controls.</summary>
    public class CommandBar : ICommandBar
    {
        private readonly CommandBars bars;

        internal CommandBar(CommandBars bars, string name, bool builtIn)
        {
            this.bars = bars;
            Name = name;
            BuiltIn = builtIn;
            Visible = true;
            Enabled = true;
            Controls = new CommandBarControls(this);
        }

        public string Name { get; private set; }
        public bool BuiltIn { get; private set; }
        public bool Temporary { get; internal set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Position { get; set; }
        public int RowIndex { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public CommandBarControls Controls { get; private set; }
        public bool Deleted { get; private set; }

        public CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null)
        {
            return Controls.Find(Type, Id, Tag, Recursive is bool && (bool)Recursive);
        }

        public void Delete()
        {
            if (BuiltIn)
                throw new InvalidOperationException("A built-in command bar can't be deleted.");
            Deleted = true;
            bars.Remove(this);
        }
    }
}
