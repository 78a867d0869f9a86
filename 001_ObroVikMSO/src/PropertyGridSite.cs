/*
 * Gives a property grid a site whose GetService forwards every request to the provider passed in;
 * Container is always null and DesignMode always false, so the site offers only services and its
 * component.
 */
using System;
using System.ComponentModel;

namespace ObroVik.MSO
{
    /// <summary>Sites a collection editor's property grid in the designer, so that the grid's editors reach the designer's services.</summary>
    internal class PropertyGridSite : ISite
    {
        private readonly IServiceProvider services;
        private readonly IComponent component;

        public PropertyGridSite(IServiceProvider services, IComponent component)
        {
            this.services = services;
            this.component = component;
        }

        public IComponent Component
        {
            get { return component; }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            get { return false; }
        }

        public string Name { get; set; }

        public object GetService(Type serviceType)
        {
            // Without a provider, every service lookup returns null rather than throwing.
            return services == null ? null : services.GetService(serviceType);
        }
    }
}
