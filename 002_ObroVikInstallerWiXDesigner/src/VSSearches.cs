using System.Collections.Generic;
using System.ComponentModel;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A search of the launch conditions: a Property whose value a search element (such as
    /// RegistrySearch) finds on the target machine. Its name is the designer's adx:VSName of
    /// the Property.
    /// </summary>
    internal class VSSearchBase : VSComponentBase
    {
        private readonly WiXEntity wixElement;
        private readonly WiXProperty wixProperty;
        private readonly VSSearches collection;

        public VSSearchBase() { }

        public VSSearchBase(WiXProjectParser project, WiXEntity wixElement, WiXProperty wixProperty, VSSearches collection)
            : base(project)
        {
            this.wixElement = wixElement;
            this.wixProperty = wixProperty;
            this.collection = collection;
        }

        [Browsable(false)]
        public WiXEntity WiXElement { get { return wixElement; } }

        [Browsable(false)]
        public WiXProperty WiXProperty { get { return wixProperty; } }

        public override string Name
        {
            get { return Common.GetDesignerName(wixProperty) ?? wixProperty.Id; }
            set { SetDesignerName(wixProperty, value); }
        }

        /// <summary>
        /// The property that receives what the search finds.
        /// </summary>
        [Description("Specifies the named property that receives the search result")]
        public string Property
        {
            get { return wixProperty.Id; }
            set
            {
                if (string.IsNullOrEmpty(value) || value == Property)
                    return;
                wixProperty.Id = value;
                DoPropertyChanged();
            }
        }

        /// <summary>
        /// Removes the Property with its search.
        /// </summary>
        public override void Delete()
        {
            wixProperty.Delete();
            if (collection != null)
                collection.Remove(this);
        }
    }

    /// <summary>
    /// The launch conditions' searches of the project.
    /// </summary>
    internal class VSSearches : List<VSSearchBase>
    {
        private readonly WiXProjectParser project;

        internal VSSearches(WiXProjectParser project)
        {
            this.project = project;
        }

        /// <summary>
        /// Reads the Property elements that hold a registry search.
        /// </summary>
        internal void Parse()
        {
            Clear();
            foreach (WiXEntity entity in project.SupportedEntities)
            {
                WiXProperty property = entity.Parent as WiXProperty;
                if (entity is WiXRegistrySearch && property != null)
                    Add(new VSSearchRegistry(project, entity, property, this));
            }
        }
    }
}
