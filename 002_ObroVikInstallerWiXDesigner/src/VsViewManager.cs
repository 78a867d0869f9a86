using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Links one designer pane with the project's WiX files: a file opened for the pane, or
    /// changed by another editor, makes the pane's view rebuild from the files; the view's
    /// selection goes to the properties window.
    /// </summary>
    internal class VsViewManager
    {
        private readonly VsPaneBase pane;
        private readonly List<VsWiXProject.WiXFileDescriptor> files = new List<VsWiXProject.WiXFileDescriptor>();
        private readonly System.Windows.Forms.Timer refreshTimer = new System.Windows.Forms.Timer();
        private SelectionContainer selectionContainer;

        internal VsViewManager(VsPaneBase pane)
        {
            this.pane = pane;
            refreshTimer.Interval = 100;
            refreshTimer.Tick += delegate { refreshTimer.Stop(); RefreshView(); };
        }

        internal VsPaneBase Pane { get { return pane; } }

        /// <summary>
        /// Opens the project's files for this pane and hands them to the view.
        /// </summary>
        internal void RefreshView()
        {
            Dictionary<string, XmlDocument> documents;
            pane.ProjectManager.OpenWiXFiles(pane.ID, out documents);
            pane.ProjectManager.WiXModel.OnViewXmlModelChanged(pane.ID, documents ?? new Dictionary<string, XmlDocument>());
        }

        internal void OnToolWindowCreated(int x, int y, int cx, int cy)
        {
            pane.ProjectManager.WiXModel.OnToolWindowCreated(pane.ID, x, y, cx, cy);
        }

        /// <summary>
        /// Restores the pane's saved position and size.
        /// </summary>
        internal void OnLoadUserSettings(Hashtable paneData)
        {
            if (paneData["X"] is int) pane.X = (int)paneData["X"];
            if (paneData["Y"] is int) pane.Y = (int)paneData["Y"];
            if (paneData["Width"] is int) pane.Width = (int)paneData["Width"];
            if (paneData["Height"] is int) pane.Height = (int)paneData["Height"];
        }

        internal void OnWiXFileOpened(VsWiXProject.WiXFileDescriptor file)
        {
            if (!files.Contains(file))
                files.Add(file);
        }

        internal void OnWiXFileClosed(VsWiXProject.WiXFileDescriptor file)
        {
            files.Remove(file);
        }

        /// <summary>
        /// Another editor changed a file: the view is rebuilt once the changes stop.
        /// </summary>
        internal void OnChangeLineText(VsWiXProject.WiXFileDescriptor file, TextLineChange[] changes, int last)
        {
            refreshTimer.Stop();
            refreshTimer.Start();
        }

        /// <summary>
        /// Line attributes (markers, colouring) change nothing the views show.
        /// </summary>
        internal void OnChangeLineAttributes(VsWiXProject.WiXFileDescriptor file, int firstLine, int lastLine)
        {
        }

        /// <summary>
        /// The pane's caption shows whether a file of the view is unsaved.
        /// </summary>
        internal void OnFileBufferStatusChanged(VsWiXProject.WiXFileDescriptor file)
        {
            bool dirty = files.Exists(f => f.Opened && f.IsDirty);
            pane.Caption = pane.GetPaneName() + (dirty ? " *" : string.Empty);
        }

        /// <summary>
        /// The selected objects go to the properties window through the shell's selection
        /// tracking.
        /// </summary>
        internal void OnSelectionChanged(ICollection selected)
        {
            pane.ProjectManager.WiXModel.ViewManager = this;
            ITrackSelection track = pane.ProjectManager.GetService(typeof(STrackSelection)) as ITrackSelection;
            if (track == null)
                return;
            selectionContainer = new SelectionContainer(true, false);
            selectionContainer.SelectableObjects = selected;
            selectionContainer.SelectedObjects = selected;
            track.OnSelectChange(selectionContainer);
        }

        internal void OnActivatePropertiesWindow()
        {
            IVsUIShell shell = pane.ProjectManager.GetService(typeof(SVsUIShell)) as IVsUIShell;
            if (shell == null)
                return;
            Guid propertyBrowser = new Guid(ToolWindowGuids.PropertyBrowser);
            IVsWindowFrame frame;
            if (ErrorHandler.Succeeded(shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref propertyBrowser, out frame)) && frame != null)
                frame.Show();
        }
    }
}
