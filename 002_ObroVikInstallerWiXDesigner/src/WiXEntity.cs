using System.Collections.Generic;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// An element (or other node) of a WiX source file wrapped for the designer: its file-level
    /// owner (the WiXProjectItem of the file), its parent entity and its child entities.
    /// </summary>
    internal interface IWiXEntity
    {
        WiXProjectParser Project { get; }
        IWiXEntity Owner { get; }
        IWiXEntity Parent { get; }
        XmlNode XmlNode { get; }
        string Name { get; }
        List<WiXEntity> ChildEntities { get; }
        bool HasChildEntities { get; }
        string GetAttributeValue(string name);
        void SetAttributeValue(string name, string value);
        void SetDirty();
        void Delete();
    }

    /// <summary>
    /// The XML node is the only store of an entity's values: every property reads and writes the
    /// node's attributes. A new entity adds itself to its parent's child entities.
    /// </summary>
    internal class WiXEntity : IWiXEntity
    {
        private readonly WiXProjectParser project;
        private readonly IWiXEntity owner;
        private readonly IWiXEntity parent;
        private readonly XmlNode xmlNode;
        private readonly List<WiXEntity> childEntities = new List<WiXEntity>();

        internal WiXEntity(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
        {
            this.project = project;
            this.owner = owner;
            this.parent = parent;
            this.xmlNode = xmlNode;
            if (parent != null)
                parent.ChildEntities.Add(this);
        }

        public WiXProjectParser Project { get { return project; } }
        public IWiXEntity Owner { get { return owner; } }
        public IWiXEntity Parent { get { return parent; } }
        public XmlNode XmlNode { get { return xmlNode; } }
        public List<WiXEntity> ChildEntities { get { return childEntities; } }
        public bool HasChildEntities { get { return childEntities.Count > 0; } }
        public WiXEntity FirstChild { get { return childEntities.Count > 0 ? childEntities[0] : null; } }

        /// <summary>
        /// The element's local name, for example "Directory".
        /// </summary>
        public string Name { get { return xmlNode.LocalName; } }

        internal string Id
        {
            get { return GetAttributeValue("Id"); }
            set { SetAttributeValue("Id", value); SetDirty(); }
        }

        internal string KeyPath
        {
            get { return GetAttributeValue("KeyPath"); }
            set { SetAttributeValue("KeyPath", value); SetDirty(); }
        }

        /// <summary>
        /// The Id of the module that a Dependency element of a merge module requires.
        /// </summary>
        internal string RequiredId
        {
            get { return GetAttributeValue("RequiredId"); }
            set { SetAttributeValue("RequiredId", value); SetDirty(); }
        }

        /// <summary>
        /// The object the properties window shows for this entity; plain entities show none.
        /// </summary>
        public virtual object SupportedObject
        {
            get { return null; }
        }

        /// <summary>
        /// Null when the node has no such attribute (or is not an element).
        /// </summary>
        public string GetAttributeValue(string name)
        {
            XmlAttribute attr = xmlNode.Attributes != null ? xmlNode.Attributes[name] : null;
            return attr != null ? attr.Value : null;
        }

        /// <summary>
        /// A null value removes the attribute.
        /// </summary>
        public void SetAttributeValue(string name, string value)
        {
            XmlElement element = xmlNode as XmlElement;
            if (element == null)
                return;
            if (value == null)
                element.RemoveAttribute(name);
            else
                element.SetAttribute(name, value);
        }

        /// <summary>
        /// With removeIfEmpty an empty value removes the attribute as null does.
        /// </summary>
        public void SetAttributeValue(string name, string value, bool removeIfEmpty)
        {
            SetAttributeValue(name, (removeIfEmpty && string.IsNullOrEmpty(value)) ? null : value);
        }

        /// <summary>
        /// Tells the model that the file holding this entity has changed.
        /// </summary>
        public void SetDirty()
        {
            if (project != null)
                project.SetDirty(this);
        }

        /// <summary>
        /// Removes the node from its document and the entity from its parent; the file is marked
        /// changed through the parent, which stays in the document.
        /// </summary>
        public virtual void Delete()
        {
            if (xmlNode.ParentNode != null)
                xmlNode.ParentNode.RemoveChild(xmlNode);
            if (parent != null)
            {
                parent.ChildEntities.Remove(this);
                parent.SetDirty();
            }
            if (project != null)
                project.SupportedEntities.Remove(this);
        }
    }
}
