using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A designer tool window of one WiX project. The project gives each pane its id; the pane's
    /// inner control is the view, and its view manager links the view with the project's files.
    /// </summary>
    internal abstract class VsPaneBase : ToolWindowPane
    {
        protected VsPaneBase()
            : base(null)
        {
            Width = 800;
            Height = 600;
        }

        internal int ID { get; private set; }
        internal int X { get; set; }
        internal int Y { get; set; }
        internal int Width { get; set; }
        internal int Height { get; set; }
        internal VsWiXProject ProjectManager { get; private set; }
        internal VsViewManager ViewManager { get; private set; }

        /// <summary>
        /// Binds the pane to its project; the overrides then initialize their view.
        /// </summary>
        internal virtual void Initialize(VsWiXProject projectImpl, int id, bool solutionOpened, bool buildStarted)
        {
            ProjectManager = projectImpl;
            ID = id;
            Caption = GetPaneName();
            ViewManager = new VsViewManager(this);
            projectImpl.WiXModel.ViewManager = ViewManager;
            Control control = GetInnerControl();
            if (control != null)
                control.Enter += delegate { projectImpl.WiXModel.ViewManager = ViewManager; };
        }

        public abstract string GetPaneName();

        public abstract ViewControlBase GetInnerControl();

        protected override void Dispose(bool disposing)
        {
            if (disposing && ProjectManager != null)
                ProjectManager.WiXModel.OnToolWindowBeforeClose(ID, false);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A designer pane whose inner control is one of the designer's views.
    /// </summary>
    internal abstract class DesignerViewPane : VsPaneBase
    {
        private readonly string paneName;
        private readonly ViewControlBase innerControl;

        protected DesignerViewPane(string paneName, ViewControlBase innerControl)
        {
            this.paneName = paneName;
            this.innerControl = innerControl;
        }

        internal override void Initialize(VsWiXProject projectImpl, int id, bool solutionOpened, bool buildStarted)
        {
            base.Initialize(projectImpl, id, solutionOpened, buildStarted);
            innerControl.InitializeView(this.ProjectManager.WiXModel, this);
            this.ViewManager.OnToolWindowCreated(X, Y, Width, Height);
        }

        public override IWin32Window Window
        {
            get { return innerControl; }
        }

        public override string GetPaneName()
        {
            return paneName;
        }

        public override ViewControlBase GetInnerControl()
        {
            return innerControl;
        }
    }

    /// <summary>
    /// The tool window that shows the File System view.
    /// </summary>
    [System.Runtime.InteropServices.Guid("3F1A8C7E-52D4-4E0B-9C61-2D7B5A0E8F14")]
    internal class FileSystemPane : DesignerViewPane
    {
        internal const string PaneName = "File System";

        public FileSystemPane()
            : base(PaneName, new FileSystemView()) { }
    }

    /// <summary>
    /// The tool window that shows the Custom Actions view.
    /// </summary>
    [System.Runtime.InteropServices.Guid("6B0E2D41-93A7-4C5F-8E2B-1F4C7A9D3E25")]
    internal class CustomActionsPane : DesignerViewPane
    {
        internal const string PaneName = "Custom Actions";

        public CustomActionsPane()
            : base(PaneName, new CustomActionsView()) { }
    }

    /// <summary>
    /// Base of the designer's views: the model and the pane they show.
    /// </summary>
    internal class ViewControlBase : UserControl
    {
        internal WiXProjectParser WiXModel { get; private set; }
        internal VsPaneBase Pane { get; private set; }

        internal virtual void InitializeView(WiXProjectParser wixModel, VsPaneBase parentPane)
        {
            WiXModel = wixModel;
            Pane = parentPane;
        }

        internal virtual IContainer GetContainer()
        {
            return null;
        }
    }
}
