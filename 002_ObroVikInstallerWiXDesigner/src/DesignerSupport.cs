/*
 * Supports the designer's property grid and tool settings. It provides event arguments for
 * hierarchy changes and a lookup of the WiX toolset's folder. Its UITypeEditors open dialogs or
 * drop-down lists to edit project properties, reaching VsWiXProject.ProjectPropertiesObject or
 * VSDialogBase through the grid's context and handing back the old value when that context is
 * missing. The Prerequisites form turns the user's choices into BootstrapperFile items and
 * GenerateBootstrapper parameters. A per-object type descriptor wraps properties in proxies so
 * that single objects can hide properties from the grid.
 */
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
using System.Xml;
using Microsoft.Win32;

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
        /// <summary>
        /// The shared instance holds no state: every property reads the environment again on each
        /// access.
        /// </summary>
        private static readonly WixSettings instance = new WixSettings();

        internal static WixSettings Instance { get { return instance; } }

        internal class BinariesDirectory
        {
            /// <summary>
            /// A null root becomes empty, so BinDirectory never works on null.
            /// </summary>
            internal BinariesDirectory(string root)
            {
                Root = root ?? string.Empty;
            }

            internal string Root { get; private set; }

            internal string BinDirectory
            {
                // Returns the bin subfolder when it exists, else the root itself, and an empty
                // string when no root is known. For example, WIX=C:\WiX with C:\WiX\bin present
                // gives C:\WiX\bin.
                get { return Root.Length == 0 ? string.Empty : (Directory.Exists(Path.Combine(Root, "bin")) ? Path.Combine(Root, "bin") : Root); }
            }
        }

        internal BinariesDirectory WixBinariesDirectory
        {
            // Builds a new object on each read: WIX is tried first, then WixToolPath.
            get { return new BinariesDirectory(Environment.GetEnvironmentVariable("WIX") ?? Environment.GetEnvironmentVariable("WixToolPath")); }
        }

        /// <summary>
        /// WiX v3 ships candle.exe; v4 and later ship wix.exe.
        /// </summary>
        internal bool IsUsingWix3()
        {
            string bin = WixBinariesDirectory.BinDirectory;
            // With no toolset found this is true, so v3 is the default. Otherwise the answer
            // depends only on whether candle.exe sits in the bin folder.
            return bin.Length == 0 || File.Exists(Path.Combine(bin, "candle.exe"));
        }
    }

    /// <summary>
    /// Base of the property grid's editors that open a dialog.
    /// </summary>
    internal abstract class InstallerModalEditor : UITypeEditor
    {
        /// <summary>
        /// The modal style makes the grid show an ellipsis button that calls the subclass's
        /// EditValue.
        /// </summary>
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
            // Answering No keeps the current code; Yes returns a fresh brace-form, upper-case
            // GUID.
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
                // The chosen path is stored on the properties object itself, and the grid is
                // handed the placeholder "(Icon)" to show. Cancelling, or a context that is not a
                // ProjectPropertiesObject, returns the value unchanged.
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
            // Without the editor service no drop-down can be shown, so the value stays as it is.
            if (service == null)
                return value;
            ListBox list = new ListBox();
            foreach (CultureInfo culture in CultureListItem.All())
                list.Items.Add(new CultureListItem(culture));
            // DropDownControl blocks until the drop-down closes, so a click closes it and
            // SelectedItem is read afterwards.
            list.Click += delegate { service.CloseDropDown(); };
            service.DropDownControl(list);
            // The result is the culture's LCID as a decimal string, for example "1033" for English
            // (United States). With nothing selected, the old value stays.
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
                // Only OK replaces Languages, with the checked cultures' LCIDs in list order. The
                // grid's value is returned unchanged, because the Languages setter has already
                // done the work.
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
    /// Opens the Prerequisites dialog box of the project; OK writes what it shows, for the active
    /// configuration, through the Prerequisites setter.
    /// </summary>
    internal class InstallerPrerequisitesEditor : InstallerModalEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            VsWiXProject.ProjectPropertiesObject properties = context != null ? context.Instance as VsWiXProject.ProjectPropertiesObject : null;
            if (properties == null)
                return value;
            string bootstrapperDir = properties.RootBootstrapperDir;
            // An empty RootBootstrapperDir falls back to the registered bootstrapper folder. That
            // may also be empty, and then the form lists no packages from disk.
            if (bootstrapperDir.Length == 0)
                bootstrapperDir = FormPrerequisites.RegisteredBootstrapperDir();
            using (FormPrerequisites form = new FormPrerequisites(properties.Prerequisites, bootstrapperDir))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    EnvDTE.Configuration configuration = properties.Project.VsProject.ConfigurationManager.ActiveConfiguration;
                    // The task's condition is tied to the active configuration and platform joined
                    // by a bar, for example "Debug|x86".
                    properties.Prerequisites = form.GetPrerequisites(properties.ProductName ?? string.Empty, bootstrapperDir, configuration.ConfigurationName + "|" + configuration.PlatformName);
                }
            }
            return value;
        }
    }

    /// <summary>
    /// The Prerequisites dialog box: whether a setup program (the GenerateBootstrapper task)
    /// installs prerequisite components, which ones (the packages of the bootstrapper's Packages
    /// folder and those the project names), and where they install from.
    /// </summary>
    internal class FormPrerequisites : Form
    {
        /// <summary>
        /// The key under which the task's parameters sit in the prerequisites map, beside the
        /// product-code keys of the BootstrapperFile items.
        /// </summary>
        private const string TaskKey = "GenerateBootstrapper";
        private readonly CheckBox createSetup = new CheckBox { Text = "Create setup program to install prerequisite components", Dock = DockStyle.Top, Height = 28 };
        private readonly CheckedListBox packages = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly RadioButton homeSite = new RadioButton { Text = "Download prerequisites from the component vendor's web site", Dock = DockStyle.Top };
        private readonly RadioButton relative = new RadioButton { Text = "Download prerequisites from the same location as my application", Dock = DockStyle.Top };
        private readonly RadioButton absolute = new RadioButton { Text = "Download prerequisites from the following location:", Dock = DockStyle.Top };
        private readonly TextBox url = new TextBox { Dock = DockStyle.Top };
        /// <summary>
        /// Holds the task's existing parameters, so that GetPrerequisites keeps those this form
        /// does not show.
        /// </summary>
        private readonly Dictionary<string, string> task;

        internal FormPrerequisites(Dictionary<string, Dictionary<string, string>> prerequisites, string bootstrapperDir)
        {
            Text = "Prerequisites";
            Size = new System.Drawing.Size(480, 440);
            createSetup.Checked = prerequisites.ContainsKey(TaskKey);
            // Copied so that the form never changes the caller's dictionary.
            task = createSetup.Checked ? new Dictionary<string, string>(prerequisites[TaskKey]) : new Dictionary<string, string>();
            string location, componentsUrl;
            task.TryGetValue("ComponentsLocation", out location);
            // Any ComponentsLocation other than Absolute or Relative, including none at all,
            // selects the vendor's web site.
            absolute.Checked = location == "Absolute";
            relative.Checked = location == "Relative";
            homeSite.Checked = !absolute.Checked && !relative.Checked;
            url.Text = task.TryGetValue("ComponentsUrl", out componentsUrl) ? componentsUrl : string.Empty;

            string packagesDir = Path.Combine(bootstrapperDir, "Packages");
            // Packages found on disk are listed unchecked under their product codes. A folder
            // without product.xml or a ProductCode is left out, and codes already among the
            // prerequisites are skipped here because they are added checked below, so none appears
            // twice.
            if (bootstrapperDir.Length > 0 && Directory.Exists(packagesDir))
            {
                foreach (string dir in Directory.GetDirectories(packagesDir))
                {
                    string code = ReadProductCode(dir);
                    if (!string.IsNullOrEmpty(code) && !prerequisites.ContainsKey(code))
                        packages.Items.Add(new Prerequisite(code, new Dictionary<string, string> { { "ProductName", ReadDisplayName(dir) ?? code } }), false);
                }
            }
            // Prerequisites the project already names are listed checked with their own metadata,
            // even when no package for them exists on disk.
            foreach (KeyValuePair<string, Dictionary<string, string>> prerequisite in prerequisites)
                if (prerequisite.Key != TaskKey)
                    packages.Items.Add(new Prerequisite(prerequisite.Key, prerequisite.Value), true);

            // Docked controls lay out in reverse order of adding: the fill list was added first,
            // so the top and bottom controls claim their edges before it takes the rest. Cancel is
            // added first into the right-to-left panel, so it sits rightmost.
            GroupBox locationBox = new GroupBox { Text = "Specify the install location for prerequisites", Dock = DockStyle.Bottom, Height = 140 };
            locationBox.Controls.Add(url);
            locationBox.Controls.Add(absolute);
            locationBox.Controls.Add(relative);
            locationBox.Controls.Add(homeSite);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(packages);
            Controls.Add(new Label { Text = "Choose which prerequisites to install:", Dock = DockStyle.Top });
            Controls.Add(createSetup);
            Controls.Add(locationBox);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The checked prerequisites as BootstrapperFile items and, when the setup program is to be
        /// created, the GenerateBootstrapper task's parameters (those it had beside them are kept)
        /// with the configuration's condition.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> GetPrerequisites(string applicationName, string bootstrapperDir, string configName)
        {
            Dictionary<string, Dictionary<string, string>> prerequisites = new Dictionary<string, Dictionary<string, string>>();
            // Only checked items are returned, each under its product code with its metadata, so
            // unchecking an item removes that prerequisite.
            foreach (Prerequisite prerequisite in packages.CheckedItems)
                prerequisites[prerequisite.Code] = prerequisite.Metadata;
            // Without a setup program no task entry is returned, which drops the
            // GenerateBootstrapper parameters entirely.
            if (!createSetup.Checked)
                return prerequisites;
            // Starts from the parameters read in the constructor so that unknown ones survive;
            // every parameter set below is always overwritten.
            Dictionary<string, string> parameters = new Dictionary<string, string>(task);
            parameters["ApplicationFile"] = "$(TargetFileName)";
            parameters["ApplicationName"] = applicationName;
            parameters["BootstrapperItems"] = "@(BootstrapperFile)";
            parameters["ComponentsLocation"] = absolute.Checked ? "Absolute" : (relative.Checked ? "Relative" : "HomeSite");
            // ComponentsUrl is removed first and written back, trimmed, only for the Absolute
            // location.
            parameters.Remove("ComponentsUrl");
            if (absolute.Checked)
                parameters["ComponentsUrl"] = url.Text.Trim();
            parameters["CopyComponents"] = "True";
            parameters["OutputPath"] = "$(OutputPath)";
            parameters["Path"] = bootstrapperDir;
            // For example, configName "Release|x64" gives " '$(Configuration)|$(Platform)' ==
            // 'Release|x64' ".
            parameters["Condition"] = " '$(Configuration)|$(Platform)' == '" + configName + "' ";
            prerequisites[TaskKey] = parameters;
            return prerequisites;
        }

        /// <summary>
        /// The Path of the latest bootstrapper that Visual Studio registers (GenericBootstrapper),
        /// or an empty string.
        /// </summary>
        internal static string RegisteredBootstrapperDir()
        {
            string path = string.Empty;
            // Starts at version 0.0, so any parseable subkey version beats it.
            Version latest = new Version();
            // Reads the 32-bit registry view of HKLM; a missing GenericBootstrapper key gives an
            // empty string.
            using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32))
            using (RegistryKey root = hive.OpenSubKey(@"SOFTWARE\Microsoft\GenericBootstrapper"))
            {
                if (root == null)
                    return path;
                // Only subkeys whose names parse as versions and that carry a string Path compete,
                // and the highest version wins. For example, subkeys 4.0 and 11.0 give 11.0's
                // Path.
                foreach (string name in root.GetSubKeyNames())
                {
                    Version version;
                    using (RegistryKey key = root.OpenSubKey(name))
                        if (Version.TryParse(name, out version) && version > latest && key.GetValue("Path") is string)
                        {
                            latest = version;
                            path = (string)key.GetValue("Path");
                        }
                }
            }
            return path;
        }

        /// <summary>
        /// The ProductCode of the package's product.xml, or null without one.
        /// </summary>
        internal static string ReadProductCode(string packageDir)
        {
            string product = Path.Combine(packageDir, "product.xml");
            if (!File.Exists(product))
                return null;
            XmlDocument document = new XmlDocument();
            // Load throws on malformed XML, and the exception passes to the caller.
            document.Load(product);
            // GetAttribute gives an empty string when ProductCode is absent, and the constructor
            // skips empty codes.
            return document.DocumentElement != null ? document.DocumentElement.GetAttribute("ProductCode") : null;
        }

        /// <summary>
        /// The package's display name: the string that package.xml's Name names, for the user's
        /// language or else English.
        /// </summary>
        private static string ReadDisplayName(string packageDir)
        {
            // Tries the UI language's two-letter folder, then "en". For example, a German UI looks
            // in de\package.xml before en\package.xml.
            foreach (string culture in new[] { CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "en" })
            {
                string package = Path.Combine(Path.Combine(packageDir, culture), "package.xml");
                if (!File.Exists(package))
                    continue;
                XmlDocument document = new XmlDocument();
                document.Load(package);
                // The root's Name attribute names a String element, and that element's text is the
                // display name. String elements are looked up in the root's namespace.
                string name = document.DocumentElement.GetAttribute("Name");
                foreach (XmlElement text in document.GetElementsByTagName("String", document.DocumentElement.NamespaceURI))
                    if (text.GetAttribute("Name") == name)
                        return text.InnerText;
            }
            // Null makes the caller show the product code instead.
            return null;
        }

        /// <summary>
        /// A prerequisite of the list: its product code (the item's Include) and metadata.
        /// </summary>
        private class Prerequisite
        {
            internal Prerequisite(string code, Dictionary<string, string> metadata)
            {
                Code = code;
                Metadata = metadata;
            }

            internal string Code { get; private set; }
            internal Dictionary<string, string> Metadata { get; private set; }

            /// <summary>
            /// The list shows ProductName when the metadata has it, else the product code.
            /// </summary>
            public override string ToString()
            {
                string name;
                return Metadata.TryGetValue("ProductName", out name) ? name : Code;
            }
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
            // A null result from the picker keeps the current value.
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
            // Any value that is not a VSBaseFile, null included, shows as "(None)".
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
            // Cultures whose LCID is 4096 are dropped, and the rest are sorted by display name
            // under the current culture.
            cultures.RemoveAll(c => c.LCID == 4096);
            cultures.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture));
            return cultures;
        }

        public override string ToString()
        {
            // For example, "English (United States) (1033)".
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
        /// <summary>
        /// Keyed weakly by the object, so this table alone does not keep any object alive.
        /// </summary>
        private static readonly ConditionalWeakTable<object, TypeDescriptor> descriptors = new ConditionalWeakTable<object, TypeDescriptor>();
        private readonly PropertyDescriptorCollection properties;

        /// <summary>
        /// Wraps each of the parent's properties once, so every call returns the same proxies and a
        /// change to Browsable stays in effect.
        /// </summary>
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
            // The factory runs when an object is first seen. It also registers a Provider for that
            // instance, so later TypeDescriptor queries about the object return this descriptor
            // and its proxies.
            return descriptors.GetValue(instance, delegate(object key)
            {
                // The existing provider is read before the new one is added, so the descriptor
                // wraps the object's ordinary properties and not its own proxies.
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
            // The attribute filter is ignored: every proxy is returned, and hiding is left to
            // IsBrowsable.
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
                // Only queries about an instance get the custom descriptor; type-level queries go
                // to the parent provider.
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
            // Starts with the wrapped property's own visibility; setting Browsable later changes
            // what the grid shows.
            Browsable = inner.IsBrowsable;
        }

        internal bool Browsable { get; set; }

        public override bool IsBrowsable { get { return Browsable; } }
        public override Type ComponentType { get { return inner.ComponentType; } }
        public override bool IsReadOnly { get { return inner.IsReadOnly; } }
        public override Type PropertyType { get { return inner.PropertyType; } }
        public override bool CanResetValue(object component) { return inner.CanResetValue(component); }
        /// <summary>
        /// Reads, writes and resets go straight to the wrapped descriptor; only IsBrowsable differs
        /// from it.
        /// </summary>
        public override object GetValue(object component) { return inner.GetValue(component); }
        public override void ResetValue(object component) { inner.ResetValue(component); }
        public override void SetValue(object component, object value) { inner.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return inner.ShouldSerializeValue(component); }
    }
}
