using System;
using System.Runtime.InteropServices;

using Microsoft.Build.BuildEngine;
using Microsoft.Win32;

using ObroVik.Installer.WiXDesigner;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Tool window pane that hosts the registry view.
    /// </summary>
    [Guid("9CBAE5C3-39FD-4029-B0ED-550754763FE5")]
    internal class RegistryPane : VsPaneBase
    {
        // RegistryView is a UserControl that this example will show in the Tool Window.
        private RegistryView innerControl;

        public RegistryPane() 
        {
            // The control is created here rather than in Initialize, so Window and GetInnerControl
            // never return null once the pane exists.
            innerControl = new RegistryView();
        }

        /// <summary>
        /// This function is called in the context of the UI thread.
        /// This is done because tool windows expose certain properties that cannot be accessed from another thread.
        /// The tool window is initialized with one explicit call to this function.
        /// </summary>
        internal override void Initialize(VsWiXProject projectImpl, int id, bool solutionOpened, bool buildStarted)
        {
            // This runs before the view setup below, which reads ProjectManager and ViewManager
            // from this pane.
            base.Initialize(projectImpl, id, solutionOpened, buildStarted);

            // Assign the ToolWindow Handle to the InnerControl for docking purposes
            innerControl.InitializeView(this.ProjectManager.WiXModel, this);

            this.ViewManager.OnToolWindowCreated(X, Y, Width, Height);
        }

        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();
        }

        public override System.Windows.Forms.IWin32Window Window
        {		
            get 
            {
                // This is the same instance that GetInnerControl returns.
                return this.innerControl;
            }
        }

        public override string GetPaneName()
        {
            return "Registry";
        }

        public override ViewControlBase GetInnerControl()
        {
            return innerControl;
        }

    }
}
