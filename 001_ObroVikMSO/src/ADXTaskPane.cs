using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A custom task pane of the module: the host shows the control registered under ControlProgID
    /// (a ComVisible UserControl of the add-in's assembly, whose ProgID is its full type name) with
    /// the pane's title, docking and size.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    public class ADXTaskPane : Component
    {
        private ADXTaskPaneCollection collection;
        private readonly List<CustomTaskPane> instances = new List<CustomTaskPane>();

        [DefaultValue(""), Description("The ProgID of the control the task pane shows.")]
        public string ControlProgID { get; set; } = string.Empty;

        [DefaultValue(""), Localizable(true), Description("The title of the task pane.")]
        public string Title { get; set; } = string.Empty;

        [DefaultValue(ADXCTPDockPosition.ctpDockPositionRight)]
        public ADXCTPDockPosition DockPosition { get; set; } = ADXCTPDockPosition.ctpDockPositionRight;

        [DefaultValue(ADXCTPDockPositionRestrict.ctpDockPositionRestrictNone)]
        public ADXCTPDockPositionRestrict DockPositionRestrict { get; set; }

        /// <summary>The pane's size (0: the host's choice).</summary>
        [DefaultValue(0)]
        public int Width { get; set; }

        [DefaultValue(0)]
        public int Height { get; set; }

        [DefaultValue(true)]
        public bool Visible { get; set; } = true;

        internal void SetCollection(ADXTaskPaneCollection collection)
        {
            this.collection = collection;
        }

        /// <summary>Creates the pane in a window (Type.Missing: the host's active one) and applies its settings.</summary>
        internal CustomTaskPane Create(ICTPFactory factory, object window)
        {
            CustomTaskPane pane = factory.CreateCTP(ControlProgID, Title, window);
            pane.DockPosition = (MsoCTPDockPosition)DockPosition;
            pane.DockPositionRestrict = (MsoCTPDockPositionRestrict)DockPositionRestrict;
            if (Width > 0 && DockPosition != ADXCTPDockPosition.ctpDockPositionTop && DockPosition != ADXCTPDockPosition.ctpDockPositionBottom)
                pane.Width = Width;
            if (Height > 0 && DockPosition != ADXCTPDockPosition.ctpDockPositionLeft && DockPosition != ADXCTPDockPosition.ctpDockPositionRight)
                pane.Height = Height;
            pane.Visible = Visible;
            instances.Add(pane);
            return pane;
        }

        /// <summary>Deletes the task panes the host created for this pane.</summary>
        internal void DeleteInstances()
        {
            foreach (CustomTaskPane pane in instances)
            {
                try
                {
                    pane.Delete();
                }
                catch (Exception)
                {
                }
                Globals.ReleaseComObject(pane);
            }
            instances.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteInstances();
                if (collection != null)
                    collection.Remove(this);
            }
            base.Dispose(disposing);
        }
    }
}
