using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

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
            set
            {
                if (string.IsNullOrEmpty(value) || value == Name)
                    return;
                Common.SetDesignerName(wixProperty, value);
                wixProperty.SetDirty();
                DoPropertyChanged();
            }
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

        /// <summary>
        /// A registry search of HKLM into a new property, beside the Package.
        /// </summary>
        internal VSSearchRegistry AddRegistrySearch()
        {
            WiXEntity product = project.SupportedEntities.Find(e => e.Name == "Product" || e.Name == "Module");
            if (product == null)
                return null;
            int n = 1;
            while (Exists(s => s.Property == "REGISTRYVALUE" + n))
                n++;
            XmlElement propertyElement = VSComponentBase.NewElement(product, "Property", new string[] { "Id" }, new string[] { "REGISTRYVALUE" + n });
            XmlElement searchElement = VSComponentBase.NewElement(product, "RegistrySearch", new string[] { "Id", "Root", "Key", "Name", "Type" },
                new string[] { "_" + Common.GenerateId(project.ProjectType), "HKLM", string.Empty, string.Empty, "raw" });
            propertyElement.AppendChild(searchElement);
            product.XmlNode.AppendChild(propertyElement);
            WiXProperty property = project.AddEntity(new WiXProperty(project, product.Owner, product, propertyElement));
            Common.SetDesignerName(property, "Search for Registry Entry" + n);
            VSSearchRegistry search = new VSSearchRegistry(project, project.AddEntity(new WiXRegistrySearch(project, product.Owner, property, searchElement)), property, this);
            Add(search);
            product.SetDirty();
            return search;
        }
    }
}
