/*
 * Defines a ribbon edit box component that stays off the toolbox and the design surface, and picks
 * its ribbon XML element type by checking IdMso and design mode.
 */
namespace ObroVik.MSO
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using ObroVik.Projects.Common;

    [ ToolboxItem(false),
    DesignTimeVisible(false),
    System.Runtime.InteropServices.ComVisible(false), 
    DefaultEvent("OnChange")]
    public class ADXRibbonEditBox : ADXRibbonCustomComboBox
    {
        #region Designer generated code
        private IContainer components;

        static ADXRibbonEditBox()
        {
            Utilities.UpdateTypeAttributes(typeof(ADXRibbonEditBox));
        }
        public ADXRibbonEditBox(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public ADXRibbonEditBox()
        {
            InitializeComponent();
        }

        private bool disposed;
        protected override void Dispose( bool disposing )
        {
            if(disposing && !this.disposed)
            {       
                this.disposed = true;
            }
      
            base.Dispose(disposing);
        }

        private void 
            InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        protected override string GetXmlType()
        {
            // Outside the designer, a non-empty IdMso yields "control"; an empty IdMso, or design
            // mode, yields "editBox". A null IdMso is not equal to string.Empty, so it also yields
            // "control" at runtime.
            if (IdMso != string.Empty && !DesignMode)
                return "control";
            return "editBox";
        }
    }
}
