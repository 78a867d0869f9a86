using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace ObroVik.MSO
{
    /// <summary>
    /// The root designer of the modules (the base of their designers): the document designer of a
    /// component, whose view is a tray of the components placed on it. It does what System.Design's
    /// ComponentDocumentDesigner does for a module, which Mono's System.Design leaves unimplemented.
    /// </summary>
    internal class ADXComponentDocumentDesigner : ComponentDesigner, IRootDesigner
    {
        private ComponentTray tray;
        private IComponentChangeService changeService;

        ViewTechnology[] IRootDesigner.SupportedTechnologies
        {
            get { return new ViewTechnology[] { ViewTechnology.Default }; }
        }

        /// <summary>The tray, which shows the components placed on the module and those added later.</summary>
        object IRootDesigner.GetView(ViewTechnology technology)
        {
            if (technology != ViewTechnology.Default)
                throw new ArgumentException("The module's designer has no view of this technology.");
            if (tray == null)
            {
                tray = new ComponentTray(this, Component.Site);
                foreach (IComponent component in Component.Site.Container.Components)
                    if (component != Component)
                        tray.AddComponent(component);
                changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                if (changeService != null)
                    changeService.ComponentAdded += OnComponentAdded;
            }
            return tray;
        }

        private void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            if (e.Component != Component)
                tray.AddComponent(e.Component);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && tray != null)
            {
                if (changeService != null)
                    changeService.ComponentAdded -= OnComponentAdded;
                tray.Dispose();
                tray = null;
            }
            base.Dispose(disposing);
        }
    }
}
