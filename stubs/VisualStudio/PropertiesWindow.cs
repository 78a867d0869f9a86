// Stand-in for Visual Studio (not the real product): its Properties window, a property grid. Under
// Mono a display name that cannot be read (Visual Studio's LocDisplayNameAttribute reads its
// shell's resources, whose assembly names WPF) is shown as the name the code gives the attribute.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace VisualStudioStandIn
{
    public class PropertiesWindow : PropertyGrid
    {
        public void Show(object[] objects)
        {
            SelectedObjects = Array.ConvertAll(objects, o => (object)new Shown(o));
        }

        private class Shown : CustomTypeDescriptor
        {
            internal readonly object target;

            internal Shown(object target)
                : base(TypeDescriptor.GetProvider(target).GetTypeDescriptor(target))
            {
                this.target = target;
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

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return target;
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
            public override bool CanResetValue(object component) { return inner.CanResetValue(Owner(component)); }
            public override object GetValue(object component) { return inner.GetValue(Owner(component)); }
            public override void ResetValue(object component) { inner.ResetValue(Owner(component)); }
            public override void SetValue(object component, object value) { inner.SetValue(Owner(component), value); }
            public override bool ShouldSerializeValue(object component) { return inner.ShouldSerializeValue(Owner(component)); }

            private static object Owner(object component)
            {
                Shown shown = component as Shown;
                return shown != null ? shown.target : component;
            }
        }
    }
}
