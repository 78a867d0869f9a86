// Stand-in for Visual Studio (not the real product): its Properties window, a property grid. Under
// Mono a display name that cannot be read (Visual Studio's LocDisplayNameAttribute reads its
// shell's resources, whose assembly names WPF) is shown as the name the code gives the attribute.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace VisualStudioStandIn
{
    public class PropertiesWindow : PropertyGrid
    {
        private static readonly ConditionalWeakTable<object, object> named = new ConditionalWeakTable<object, object>();

        /// <summary>
        /// Shows the objects; each gets, once, a type description provider whose properties carry
        /// a readable display name, so that the grid reads the same names wherever it asks.
        /// </summary>
        public void Show(object[] objects)
        {
            foreach (object o in objects)
            {
                object done;
                if (!named.TryGetValue(o, out done))
                {
                    named.Add(o, o);
                    TypeDescriptor.AddProvider(new Provider(TypeDescriptor.GetProvider(o)), o);
                }
            }
            SelectedObjects = objects;
        }

        private class Provider : TypeDescriptionProvider
        {
            internal Provider(TypeDescriptionProvider parent)
                : base(parent)
            {
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                return new Shown(base.GetTypeDescriptor(objectType, instance));
            }
        }

        private class Shown : CustomTypeDescriptor
        {
            internal Shown(ICustomTypeDescriptor parent)
                : base(parent)
            {
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection properties = base.GetProperties(attributes);
                PropertyDescriptor[] named = new PropertyDescriptor[properties.Count];
                for (int i = 0; i < named.Length; i++)
                    named[i] = new Named(properties[i]);
                return new PropertyDescriptorCollection(named);
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }
        }

        private class Named : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;

            internal Named(PropertyDescriptor inner)
                : base(inner.Name, null)
            {
                this.inner = inner;
            }

            public override string DisplayName
            {
                get
                {
                    try { return inner.DisplayName; }
                    catch (Exception) { return WrittenName(); }
                }
            }

            /// <summary>
            /// The argument of the property's display-name attribute, read from the metadata
            /// without running the attribute; else the property's own name.
            /// </summary>
            private string WrittenName()
            {
                foreach (PropertyInfo property in inner.ComponentType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (property.Name == inner.Name)
                        foreach (CustomAttributeData attribute in property.GetCustomAttributesData())
                            if (typeof(DisplayNameAttribute).IsAssignableFrom(attribute.AttributeType) && attribute.ConstructorArguments.Count == 1)
                                return (string)attribute.ConstructorArguments[0].Value;
                return inner.Name;
            }

            public override AttributeCollection Attributes { get { return inner.Attributes; } }
            public override string Category { get { return inner.Category; } }
            public override string Description { get { return inner.Description; } }
            public override TypeConverter Converter { get { return inner.Converter; } }
            public override bool IsBrowsable { get { return inner.IsBrowsable; } }
            public override Type ComponentType { get { return inner.ComponentType; } }
            public override bool IsReadOnly { get { return inner.IsReadOnly; } }
            public override Type PropertyType { get { return inner.PropertyType; } }
            public override object GetEditor(Type editorBaseType) { return inner.GetEditor(editorBaseType); }
            public override bool CanResetValue(object component) { return inner.CanResetValue(component); }
            public override object GetValue(object component) { return inner.GetValue(component); }
            public override void ResetValue(object component) { inner.ResetValue(component); }
            public override void SetValue(object component, object value) { inner.SetValue(component, value); }
            public override bool ShouldSerializeValue(object component) { return inner.ShouldSerializeValue(component); }
        }
    }
}
