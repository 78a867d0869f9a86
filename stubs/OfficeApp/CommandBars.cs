// Stand-in for an Office application's CommandBars object: its bars (ICommandBars) and the built-in
// controls that an add-in queries or executes by idMso (GetLabelMso, ExecuteMso, ...). The built-in
// controls are those the stand-in's user declares with AddBuiltInControl.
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

        public CommandBar Add(string name)
        {
            CommandBar bar = new CommandBar(name);
            bars.Add(bar);
            return bar;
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

    /// <summary>A command bar and where it is docked.</summary>
    public class CommandBar : ICommandBar
    {
        public CommandBar(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Position { get; set; }
        public int RowIndex { get; set; }
    }
}
