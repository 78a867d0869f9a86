using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A registry value that a component writes (a RegistryValue element). This base holds a
    /// string value; the typed values override Value and the type.
    /// </summary>
    internal class VSRegistryValueBase : VSComponentBase
    {
        private readonly WiXEntity wixElement;
        private readonly VSComponent parentComponent;
        private readonly VSRegistryValues collection;

        public VSRegistryValueBase() { }

        public VSRegistryValueBase(WiXProjectParser project, WiXRegistryValue wixElement, VSComponent parentComponent, VSRegistryValues collection)
            : base(project)
        {
            this.wixElement = wixElement;
            this.parentComponent = parentComponent;
            this.collection = collection;
        }

        [Browsable(false)]
        public WiXEntity WiXElement { get { return wixElement; } }

        [Browsable(false)]
        public VSComponent ParentComponent { get { return parentComponent; } }

        [Browsable(false)]
        public VSRegistryValues Collection { get { return collection; } }

        /// <summary>
        /// The value's name; the key's default value has none.
        /// </summary>
        [Description("Specifies the name of the selected registry value")]
        public override string Name
        {
            get { return wixElement.GetAttributeValue("Name") ?? string.Empty; }
            set
            {
                if (value == Name)
                    return;
                wixElement.SetAttributeValue("Name", value, true);
                wixElement.SetDirty();
                DoPropertyChanged();
            }
        }

        [Description("Specifies the data stored in the selected registry value")]
        [Browsable(true)]
        public virtual object Value
        {
            get { return wixElement != null ? (wixElement.GetAttributeValue("Value") ?? string.Empty) : string.Empty; }
            set
            {
                if (wixElement == null)
                    return;
                wixElement.SetAttributeValue("Value", Convert.ToString(value));
                wixElement.SetDirty();
                DoPropertyChanged();
            }
        }

        [Browsable(false)]
        public VSRegistryValueType ValueType { get { return GetValueType(); } }

        protected virtual VSRegistryValueType GetValueType()
        {
            return VSRegistryValueType.vsdrvtString;
        }

        /// <summary>
        /// The WiX Type of the value.
        /// </summary>
        protected virtual string GetWiXValueType()
        {
            return "string";
        }

        internal string WiXValueType { get { return GetWiXValueType(); } }

        /// <summary>
        /// Removes the element, and its component when nothing else is left in it.
        /// </summary>
        public override void Delete()
        {
            wixElement.Delete();
            if (collection != null)
                collection.Remove(this);
            if (parentComponent != null && !parentComponent.WiXElement.HasChildEntities)
                parentComponent.Delete();
        }
    }

    /// <summary>
    /// The values of one registry key (root and key path) and the components that write them.
    /// </summary>
    internal class VSRegistryValues : List<VSRegistryValueBase>
    {
        internal static readonly string[] Roots = { "HKCR", "HKCU", "HKLM", "HKU", "HKMU" };
        private readonly WiXProjectParser project;

        internal VSRegistryValues(WiXProjectParser project, string root, string key)
        {
            this.project = project;
            Root = root;
            Key = key;
            Entities = new List<WiXEntity>();
        }

        internal string Root { get; private set; }
        internal string Key { get; private set; }

        /// <summary>
        /// The RegistryKey elements of the key (a key written without values).
        /// </summary>
        internal List<WiXEntity> Entities { get; private set; }

        /// <summary>
        /// A new value of the key, written by a component of the key's own in the Application
        /// Folder whose key path it is.
        /// </summary>
        internal VSRegistryValueBase AddValue(string name, bool integer)
        {
            VSComponent component = CreateComponent();
            if (component == null)
                return null;
            XmlElement element = VSComponentBase.NewElement(component.WiXElement, "RegistryValue", new string[] { "Root", "Key", "Name", "Type", "Value", "KeyPath" },
                new string[] { Root, Key, name, integer ? "integer" : "string", integer ? "0" : string.Empty, "yes" });
            WiXRegistryValue entity = (WiXRegistryValue)project.AppendEntity(component.WiXElement, element);
            VSRegistryValueBase value = integer ? new VSRegistryValueInteger(project, entity, component, this) : new VSRegistryValueBase(project, entity, component, this);
            Add(value);
            component.WiXElement.SetDirty();
            return value;
        }

        /// <summary>
        /// A key without values: a RegistryKey element that the installer creates.
        /// </summary>
        internal void CreateKey()
        {
            VSComponent component = CreateComponent();
            if (component == null)
                return;
            component.WiXElement.SetAttributeValue("KeyPath", "yes");
            XmlElement element = VSComponentBase.NewElement(component.WiXElement, "RegistryKey", new string[] { "Root", "Key", "ForceCreateOnInstall" },
                new string[] { Root, Key, "yes" });
            Entities.Add(project.AppendEntity(component.WiXElement, element));
            component.WiXElement.SetDirty();
        }

        /// <summary>
        /// A new component in the Application Folder (none without that folder).
        /// </summary>
        private VSComponent CreateComponent()
        {
            VSBaseFolder folder = project.FileSystem.Find(f => f is VSApplicationFolder || f is VSWebApplicationFolder);
            return folder != null ? folder.CreateComponent() : null;
        }

        /// <summary>
        /// Moves the key (and its values) to a new path.
        /// </summary>
        internal void Rename(string newKey)
        {
            foreach (WiXEntity entity in AllEntities())
            {
                entity.SetAttributeValue("Key", newKey + entity.GetAttributeValue("Key").Substring(Key.Length));
                entity.SetDirty();
            }
            Key = newKey;
        }

        /// <summary>
        /// Deletes the key's values and RegistryKey elements, with their emptied components.
        /// </summary>
        internal void Delete()
        {
            foreach (VSRegistryValueBase value in ToArray())
                value.Delete();
            foreach (WiXEntity entity in Entities)
            {
                IWiXEntity component = entity.Parent;
                entity.Delete();
                if (component is WiXComponent && !component.HasChildEntities)
                {
                    project.RemoveRefs("ComponentRef", ((WiXComponent)component).Id);
                    component.Delete();
                }
            }
            Entities.Clear();
        }

        private List<WiXEntity> AllEntities()
        {
            List<WiXEntity> entities = new List<WiXEntity>(Entities);
            foreach (VSRegistryValueBase value in this)
                entities.Add(value.WiXElement);
            return entities;
        }

        /// <summary>
        /// The registry keys that the project's components write, by root and key path.
        /// </summary>
        internal static List<VSRegistryValues> Parse(WiXProjectParser project)
        {
            List<VSRegistryValues> keys = new List<VSRegistryValues>();
            foreach (WiXEntity entity in project.SupportedEntities)
            {
                if ((entity.Name != "RegistryValue" && entity.Name != "RegistryKey") || !(entity.Parent is WiXComponent) ||
                    entity.GetAttributeValue("Root") == null || entity.GetAttributeValue("Key") == null)
                    continue;
                string root = entity.GetAttributeValue("Root"), key = entity.GetAttributeValue("Key");
                VSRegistryValues values = keys.Find(k => k.Root == root && string.Equals(k.Key, key, StringComparison.OrdinalIgnoreCase));
                if (values == null)
                    keys.Add(values = new VSRegistryValues(project, root, key));
                if (entity.Name == "RegistryKey")
                {
                    values.Entities.Add(entity);
                    continue;
                }
                VSComponent component = project.FileSystem.FindInFolders(folder => folder.Components.Find(c => c.WiXElement == entity.Parent));
                WiXRegistryValue registryValue = (WiXRegistryValue)entity;
                values.Add(entity.GetAttributeValue("Type") == "integer"
                    ? new VSRegistryValueInteger(project, registryValue, component, values)
                    : new VSRegistryValueBase(project, registryValue, component, values));
            }
            return keys;
        }
    }
}
