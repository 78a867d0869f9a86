using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A hierarchy item event of the WiX project (an item deleted or one of its properties
    /// changed).
    /// </summary>
    internal class HierarchyEventArgs : EventArgs
    {
        internal HierarchyEventArgs(uint itemId, int propertyId)
        {
            ItemID = itemId;
            PropertyID = propertyId;
        }

        internal uint ItemID { get; private set; }
        internal int PropertyID { get; private set; }
    }

    /// <summary>
    /// Where the WiX toolset is installed: the WIX environment variable that its installer sets,
    /// else the WixToolPath of the running build.
    /// </summary>
    internal class WixSettings
    {
        private static readonly WixSettings instance = new WixSettings();

        internal static WixSettings Instance { get { return instance; } }

        internal class BinariesDirectory
        {
            internal BinariesDirectory(string root)
            {
                Root = root ?? string.Empty;
            }

            internal string Root { get; private set; }

            internal string BinDirectory
            {
                get { return Root.Length == 0 ? string.Empty : (Directory.Exists(Path.Combine(Root, "bin")) ? Path.Combine(Root, "bin") : Root); }
            }
        }

        internal BinariesDirectory WixBinariesDirectory
        {
            get { return new BinariesDirectory(Environment.GetEnvironmentVariable("WIX") ?? Environment.GetEnvironmentVariable("WixToolPath")); }
        }

        /// <summary>
        /// WiX v3 ships candle.exe; v4 and later ship wix.exe.
        /// </summary>
        internal bool IsUsingWix3()
        {
            string bin = WixBinariesDirectory.BinDirectory;
            return bin.Length == 0 || File.Exists(Path.Combine(bin, "candle.exe"));
        }
    }

    /// <summary>
    /// Base of the property grid's editors that open a dialog.
    /// </summary>
    internal abstract class InstallerModalEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    /// <summary>
    /// Generates a new GUID code (product, upgrade or module code) after the user agrees.
    /// </summary>
    internal class InstallerNewCodeEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (Common.ShowMessage(null, "Generate a new code?", Common.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                return Common.GenerateGuid();
            return value;
        }
    }

    /// <summary>
    /// Picks the Add/Remove Programs icon from an .ico or .exe file.
    /// </summary>
    internal class InstallerIconEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Icon Files (*.ico;*.exe)|*.ico;*.exe|All Files (*.*)|*.*";
                dialog.Title = "Select Icon";
                if (dialog.ShowDialog() == DialogResult.OK && context != null && context.Instance is VsWiXProject.ProjectPropertiesObject)
                {
                    (context.Instance as VsWiXProject.ProjectPropertiesObject).AddRemoveProgramsIcon = dialog.FileName;
                    return "(Icon)";
                }
            }
            return value;
        }
    }

    /// <summary>
    /// Picks the package's localization (an LCID) from the specific cultures.
    /// </summary>
    internal class InstallerLocalizationEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
            if (service == null)
                return value;
            ListBox list = new ListBox();
            foreach (CultureInfo culture in CultureListItem.All())
                list.Items.Add(new CultureListItem(culture));
            list.Click += delegate { service.CloseDropDown(); };
            service.DropDownControl(list);
            return list.SelectedItem != null ? (object)((CultureListItem)list.SelectedItem).Culture.LCID.ToString() : value;
        }
    }

    /// <summary>
    /// Picks the further languages of a multi-language package.
    /// </summary>
    internal class InstallerLanguagesEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            VsWiXProject.ProjectPropertiesObject properties = context != null ? context.Instance as VsWiXProject.ProjectPropertiesObject : null;
            if (properties == null)
                return value;
            using (Form form = new Form())
            {
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (CultureInfo culture in CultureListItem.All())
                    list.Items.Add(new CultureListItem(culture), properties.Languages.Contains(culture.LCID.ToString()));
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = "Languages";
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    List<string> languages = new List<string>();
                    foreach (CultureListItem item in list.CheckedItems)
                        languages.Add(item.Culture.LCID.ToString());
                    properties.Languages = languages;
                }
            }
            return value;
        }
    }

    /// <summary>
    /// Opens the bootstrapper prerequisites of the project.
    /// </summary>
    internal class InstallerPrerequisitesEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            VsWiXProject.ProjectPropertiesObject properties = context != null ? context.Instance as VsWiXProject.ProjectPropertiesObject : null;
            if (properties == null)
                return value;
            using (Form form = new Form())
            {
                TextBox text = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = string.Join(Environment.NewLine, new List<string>(properties.Prerequisites.Keys).ToArray()) };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Text = "Prerequisites (one product code a line)";
                form.Controls.Add(text);
                form.Controls.Add(ok);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    Dictionary<string, Dictionary<string, string>> prerequisites = new Dictionary<string, Dictionary<string, string>>();
                    foreach (string line in text.Lines)
                        if (line.Trim().Length > 0 && !prerequisites.ContainsKey(line.Trim()))
                            prerequisites.Add(line.Trim(), properties.Prerequisites.ContainsKey(line.Trim()) ? properties.Prerequisites[line.Trim()] : new Dictionary<string, string>());
                    properties.Prerequisites = prerequisites;
                }
            }
            return value;
        }
    }

    /// <summary>
    /// Opens the My Prerequisites dialog of the project; the custom prerequisites are read again
    /// after it closes.
    /// </summary>
    internal class InstallerMyPrerequisitesEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            VsWiXProject.ProjectPropertiesObject properties = context != null ? context.Instance as VsWiXProject.ProjectPropertiesObject : null;
            if (properties == null)
                return value;
            using (ObroVik.Installer.Prerequisites.PrerequisitesForm form = new ObroVik.Installer.Prerequisites.PrerequisitesForm(properties.Project.RootDirectory))
                form.ShowDialog();
            properties.MyPrerequisites = new List<string>();
            return value;
        }
    }

    /// <summary>
    /// Picks the banner bitmap of a dialog from the project's File System.
    /// </summary>
    internal class BannerBitmapEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            VSDialogBase dialog = context != null ? context.Instance as VSDialogBase : null;
            if (dialog == null)
                return value;
            return FormSelectItem.SelectFile(dialog._project, "Select Item in Project") ?? value;
        }
    }

    /// <summary>
    /// Shows a banner bitmap by its file's name.
    /// </summary>
    internal class BannerBitmapConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return value is VSBaseFile ? (value as VSBaseFile).Name : "(None)";
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// A culture shown by its display name in the editors' lists.
    /// </summary>
    internal class CultureListItem
    {
        internal CultureListItem(CultureInfo culture)
        {
            Culture = culture;
        }

        internal CultureInfo Culture { get; private set; }

        internal static List<CultureInfo> All()
        {
            List<CultureInfo> cultures = new List<CultureInfo>(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
            cultures.RemoveAll(c => c.LCID == 4096);
            cultures.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture));
            return cultures;
        }

        public override string ToString()
        {
            return Culture.DisplayName + " (" + Culture.LCID + ")";
        }
    }
}

namespace ObroVik.Installer.WiXDesigner.DesignTime
{
    /// <summary>
    /// A type descriptor of one object whose properties can be hidden from the property grid at
    /// run time: the object's properties are wrapped in ProxyPropertyDescriptors.
    /// </summary>
    internal class TypeDescriptor : CustomTypeDescriptor
    {
        private static readonly ConditionalWeakTable<object, TypeDescriptor> descriptors = new ConditionalWeakTable<object, TypeDescriptor>();
        private readonly PropertyDescriptorCollection properties;

        private TypeDescriptor(ICustomTypeDescriptor parent)
            : base(parent)
        {
            List<PropertyDescriptor> proxies = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in parent.GetProperties())
                proxies.Add(new ProxyPropertyDescriptor(pd));
            properties = new PropertyDescriptorCollection(proxies.ToArray());
        }

        /// <summary>
        /// The descriptor of the object, registered for it on first use.
        /// </summary>
        internal static TypeDescriptor GetTypeDescriptor(object instance)
        {
            if (instance == null)
                return null;
            return descriptors.GetValue(instance, delegate(object key)
            {
                TypeDescriptionProvider baseProvider = System.ComponentModel.TypeDescriptor.GetProvider(key);
                TypeDescriptor descriptor = new TypeDescriptor(baseProvider.GetTypeDescriptor(key));
                System.ComponentModel.TypeDescriptor.AddProvider(new Provider(baseProvider, descriptor), key);
                return descriptor;
            });
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return properties;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return properties;
        }

        private class Provider : TypeDescriptionProvider
        {
            private readonly TypeDescriptor descriptor;

            internal Provider(TypeDescriptionProvider parent, TypeDescriptor descriptor)
                : base(parent)
            {
                this.descriptor = descriptor;
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                return instance != null ? descriptor : base.GetTypeDescriptor(objectType, instance);
            }
        }
    }

    /// <summary>
    /// A property whose visibility in the grid can be switched.
    /// </summary>
    internal class ProxyPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor inner;

        internal ProxyPropertyDescriptor(PropertyDescriptor inner)
            : base(inner)
        {
            this.inner = inner;
            Browsable = inner.IsBrowsable;
        }

        internal bool Browsable { get; set; }

        public override bool IsBrowsable { get { return Browsable; } }
        public override Type ComponentType { get { return inner.ComponentType; } }
        public override bool IsReadOnly { get { return inner.IsReadOnly; } }
        public override Type PropertyType { get { return inner.PropertyType; } }
        public override bool CanResetValue(object component) { return inner.CanResetValue(component); }
        public override object GetValue(object component) { return inner.GetValue(component); }
        public override void ResetValue(object component) { inner.ResetValue(component); }
        public override void SetValue(object component, object value) { inner.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return inner.ShouldSerializeValue(component); }
    }
}
