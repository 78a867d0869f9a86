/*
 * Loads module types on a WinForms design surface, the way Visual Studio opens their designers,
 * and checks the verbs, components and editors those designers provide. The constructor registers
 * DTTools for COM and builds the surface over a service container that supplies type resolution
 * and name creation; Dispose tears both down again. xUnit makes a new instance for each test, so
 * every test gets its own surface, registration and dialogs list. Invoke runs a designer verb
 * while a timer records and closes any About box it opens. EditorContext plays the property grid
 * and the user for a collection editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ObroVik.MSO;
using ObroVik.Projects.Common;
using Xunit;

namespace ObroVik.Tests.MSO
{
    /// <summary>
    /// Runs its tests alone: they write the registry and run WinForms dialogs, and Mono's WinForms
    /// hangs when two test threads paint at once.
    /// </summary>
    [CollectionDefinition("MSO designers", DisableParallelization = true)]
    public class DesignersCollection
    {
    }

    /// <summary>
    /// The designers as Visual Studio opens them: a design surface loads a module of each kind, with
    /// the design-time helper (the DTTools stand-in) registered for COM and the type resolution of
    /// the project's references; a dialog a verb shows is read and closed.
    /// </summary>
    [Collection("MSO designers")]
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// An empty add-in module, used as the root type that brings up the add-in module designer.
        /// </summary>
        public class AddinDesignModule : ADXAddinModule { }

        private class FormsControl : ADXMSFormsControl
        {
            /// <summary>
            /// Gives the control a ProgID, so creating it on a sheet module succeeds; the add-in
            /// module is expected to refuse it.
            /// </summary>
            public override string GetVersionIndependentProgID() { return "Forms.CommandButton"; }
        }

        /// <summary>The project's types by name, as Visual Studio resolves them for the designer host.</summary>
        private class TypeResolution : ITypeResolutionService
        {
            public Type GetType(string name) { return GetType(name, false, false); }
            public Type GetType(string name, bool throwOnError) { return GetType(name, throwOnError, false); }
            public Type GetType(string name, bool throwOnError, bool ignoreCase)
            {
                // Searches every loaded assembly and takes the first match; an empty name, or a
                // name no assembly knows, gives null even when throwOnError is true.
                return string.IsNullOrEmpty(name) ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, ignoreCase)).FirstOrDefault(t => t != null);
            }
            public Assembly GetAssembly(AssemblyName name) { return Assembly.Load(name); }
            public Assembly GetAssembly(AssemblyName name, bool throwOnError) { return Assembly.Load(name); }
            /// <summary>
            /// No assembly has a path here, and referencing an assembly does nothing.
            /// </summary>
            public string GetPathOfAssembly(AssemblyName name) { return null; }
            public void ReferenceAssembly(AssemblyName name) { }
        }

        /// <summary>Names new components as Visual Studio does: the type's name, lower camel case, and a number.</summary>
        private class NameCreation : INameCreationService
        {
            public string CreateName(IContainer container, Type type)
            {
                // Lower-cases only the first letter; for ADXCommandBar this gives "aDXCommandBar",
                // and the loop then tries "aDXCommandBar1", "aDXCommandBar2" and so on until the
                // container has no component of that name.
                string name = char.ToLowerInvariant(type.Name[0]) + type.Name.Substring(1);
                int number = 1;
                while (container != null && container.Components[name + number] != null)
                    number++;
                return name + number;
            }
            /// <summary>
            /// Any non-empty name is valid, and ValidateName never throws.
            /// </summary>
            public bool IsValidName(string name) { return !string.IsNullOrEmpty(name); }
            public void ValidateName(string name) { }
        }

        private readonly DesignSurface surface;
        private readonly List<string> dialogs = new List<string>();

        public DesignerTests()
        {
            // DTTools must be registered before any designer is loaded; Dispose unregisters it
            // again.
            Utilities.Instance.RegisterType(typeof(DTTools.DTTools), true, false, ADXTargetRegistryHive.trh64Bits, false, null);
            ServiceContainer visualStudio = new ServiceContainer();
            visualStudio.AddService(typeof(ITypeResolutionService), new TypeResolution());
            visualStudio.AddService(typeof(INameCreationService), new NameCreation());
            // The container becomes the surface's parent service provider, so the designers can
            // reach these two services through the surface.
            surface = new DesignSurface(visualStudio);
        }

        public void Dispose()
        {
            surface.Dispose();
            // The surface is disposed before DTTools is unregistered.
            Utilities.Instance.UnregisterType(typeof(DTTools.DTTools), false, ADXTargetRegistryHive.trh64Bits, false, true, null);
        }

        private IDesignerHost Load(Type rootType)
        {
            // Creates the root component of the given type; problems are collected in LoadErrors
            // instead of being thrown, so the test checks that the list is empty.
            surface.BeginLoad(rootType);
            Assert.Empty(surface.LoadErrors);
            return (IDesignerHost)surface.GetService(typeof(IDesignerHost));
        }

        /// <summary>Runs a designer verb; the About box it shows reports the licence status it was given, and is closed.</summary>
        private void Invoke(IDesignerHost host, string verb)
        {
            // A WinForms timer ticks through the UI thread's message loop, which keeps running
            // inside a modal dialog, so it can close an About box that a verb shows and let Invoke
            // return. ToList copies OpenForms before the loop, because closing a form changes that
            // collection.
            Timer closer = new Timer { Interval = 50 };
            closer.Tick += delegate
            {
                foreach (About about in Application.OpenForms.OfType<About>().ToList())
                {
                    dialogs.Add(about.Status);
                    about.Close();
                }
            };
            closer.Start();
            try
            {
                // Single throws unless exactly one verb has this text.
                host.GetDesigner(host.RootComponent).Verbs.Cast<DesignerVerb>().Single(v => v.Text == verb).Invoke();
            }
            finally
            {
                // Disposing stops the timer, so it cannot fire once Invoke has returned.
                closer.Dispose();
            }
        }

        [Fact]
        public void AddinModuleDesignerShowsItsVerbsAndTheLicenceGatesItsHelperVerbs()
        {
            IDesignerHost host = Load(typeof(AddinDesignModule));
            IDesigner designer = host.GetDesigner(host.RootComponent);
            Assert.Equal("AddinContainerDesigner", designer.GetType().Name);
            // The add-in module designer is expected to offer exactly 11 verbs.
            Assert.Equal(11, designer.Verbs.Count);
            Assert.IsAssignableFrom<Control>(((IRootDesigner)designer).GetView(ViewTechnology.Default));

            Invoke(host, "Add Ribbon Tab");
            // The verb must add exactly one tab; its caption takes the site name, and its Id
            // starts with "adxRibbonTab_".
            ADXRibbonTab tab = Assert.Single(host.Container.Components.OfType<ADXRibbonTab>());
            Assert.Equal(tab.Site.Name, tab.Caption);
            Assert.StartsWith("adxRibbonTab_", tab.Id);
            Invoke(host, "Add Command Bar");
            // This verb is expected to add no command bar.
            Assert.Empty(host.Container.Components.OfType<ADXCommandBar>());
            Invoke(host, "About...");
            // Exactly one About box was closed across the three verbs, and it reported "Not
            // registered".
            Assert.Equal(new[] { "Not registered" }, dialogs);
        }

        [Fact]
        public void CommandBarControlDesignersTieBuiltInControlsToTheBarsControlOfTheirId()
        {
            IDesignerHost host = Load(typeof(AddinDesignModule));
            // Created through a toolbox item, so each component's designer initializes it as it
            // would after a drop from the toolbox.
            ADXCommandBar bar = (ADXCommandBar)FromToolbox(host, typeof(ADXCommandBar));
            ADXCommandBarButton button = (ADXCommandBarButton)FromToolbox(host, typeof(ADXCommandBarButton));
            bar.Controls.Add(button);
            ADXBuiltInControl builtIn = (ADXBuiltInControl)FromToolbox(host, typeof(ADXBuiltInControl));
            // Going through the property descriptors raises the host's component-change
            // notifications, which the designers can react to; assigning the properties directly
            // would skip them.
            TypeDescriptor.GetProperties(builtIn)["CommandBar"].SetValue(builtIn, bar);
            TypeDescriptor.GetProperties(builtIn)["Id"].SetValue(builtIn, 19);
            // Kept so the next step can show that the tag changes.
            string tag = button.ControlTag;

            // Giving the button the built-in control's id 19 is expected to give it a new tag
            // shared with that control, to set its caption to its site name, and to count one
            // update.
            TypeDescriptor.GetProperties(button)["Id"].SetValue(button, 19);
            Assert.NotEqual(tag, button.ControlTag);
            Assert.Equal(button.ControlTag, builtIn.ControlTag);
            Assert.Equal(button.Site.Name, button.Caption);
            Assert.Equal(1, button.UpdateCounter);

            // A component that arrives with a tag already in use, as a pasted copy does, must get
            // a new one when it is added to the container.
            ADXCommandBarButton pasted = new ADXCommandBarButton { ControlTag = button.ControlTag };
            host.Container.Add(pasted);
            Assert.NotEqual(button.ControlTag, pasted.ControlTag);
            // Destroying the bar must clear the built-in control's CommandBar reference.
            host.DestroyComponent(bar);
            Assert.Null(builtIn.CommandBar);
        }

        [Fact]
        public void XllModuleDesignerAddsCategoriesWhoseEditorBuildsFunctionsAndParameters()
        {
            IDesignerHost host = Load(typeof(ADXXLLModule));
            Assert.Equal("XLLModuleDesigner", host.GetDesigner(host.RootComponent).GetType().Name);
            Invoke(host, "Add Excel Function Category");
            ADXExcelFunctionCategory category = Assert.Single(host.Container.Components.OfType<ADXExcelFunctionCategory>());
            Assert.Equal(category.Site.Name, category.CategoryName);
            Invoke(host, "About...");
            // The dialogs list belongs to this test's instance, so it holds only this test's About
            // box.
            Assert.Equal(new[] { "Not registered" }, dialogs);

            PropertyDescriptor property = TypeDescriptor.GetProperties(category)["FunctionDescriptors"];
            // Plays the user in the collection editor's dialog. It shows the form and pumps
            // messages so its controls exist, then clicks the tree's first context-menu item,
            // selects the first child of the first node and clicks the second item, then closes
            // with OK. The assertions below expect these steps to produce one function with one
            // parameter.
            EditorContext context = new EditorContext(surface, category, property, form =>
            {
                form.Show();
                Application.DoEvents();
                TreeView tree = Find<TreeView>(form);
                tree.ContextMenu.MenuItems[0].PerformClick();
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                tree.ContextMenu.MenuItems[1].PerformClick();
                form.DialogResult = DialogResult.OK;
                form.Close();
            });
            ((System.Drawing.Design.UITypeEditor)property.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(context, context, category.FunctionDescriptors);

            // One function holding one parameter, and the parameter's collection must be owned by
            // that function.
            ADXExcelFunctionDescriptor function = Assert.Single(category.FunctionDescriptors.Cast<ADXExcelFunctionDescriptor>());
            ADXExcelParameterDescriptor parameter = Assert.Single(function.ParameterDescriptors.Cast<ADXExcelParameterDescriptor>());
            Assert.Same(function, parameter.Collection.Owner);
            // The editor must have reported exactly one component change through the context.
            Assert.Equal(1, context.Changes);
        }

        [Fact]
        public void DocumentModuleDesignerChecksTheDocumentAndTakesMsFormsControlsOnly()
        {
            IDesignerHost host = Load(typeof(ADXExcelSheetModule));
            IDesigner designer = host.GetDesigner(host.RootComponent);
            // The sheet module designer must offer exactly these four verbs, in this order.
            Assert.Equal(new[] { "Add MSForms Control", "Add CommandBar", "Add Built-in Control", "About..." }, designer.Verbs.Cast<DesignerVerb>().Select(v => v.Text));
            // No exception is expected: the sheet module accepts an MSForms control.
            host.CreateComponent(typeof(FormsControl));

            PropertyDescriptor document = TypeDescriptor.GetProperties(host.RootComponent)["Document"];
            // The converter accepts "Notes.txt", but setting the value is expected to throw an
            // ApplicationException whose message says it doesn't match the format.
            document.Converter.ConvertFrom("Notes.txt");
            ApplicationException e = Assert.Throws<ApplicationException>(() => document.SetValue(host.RootComponent, "Notes.txt"));
            Assert.Contains("doesn't match format", e.Message);

            // A bare second surface holding an add-in module root must refuse the same control;
            // any exception type passes.
            using (DesignSurface other = new DesignSurface())
            {
                other.BeginLoad(typeof(AddinDesignModule));
                IDesignerHost addinHost = (IDesignerHost)other.GetService(typeof(IDesignerHost));
                Assert.ThrowsAny<Exception>(() => addinHost.CreateComponent(typeof(FormsControl)));
            }
        }

        /// <summary>A component dropped from the toolbox: created, then initialized by its designer.</summary>
        private static IComponent FromToolbox(IDesignerHost host, Type type)
        {
            // Single requires the toolbox item to create exactly one component.
            return new System.Drawing.Design.ToolboxItem(type).CreateComponents(host, new System.Collections.Hashtable()).Single();
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Depth-first search in Controls order; it returns the first match, or null when there
            // is none.
            foreach (Control control in parent.Controls)
            {
                T found = control as T ?? Find<T>(control);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>What the property grid hands a property's editor: the context and the dialog service.</summary>
        private class EditorContext : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            private readonly DesignSurface surface;
            private readonly Action<Form> user;

            public EditorContext(DesignSurface surface, object instance, PropertyDescriptor property, Action<Form> user)
            {
                this.surface = surface;
                Instance = instance;
                PropertyDescriptor = property;
                this.user = user;
            }

            /// <summary>
            /// Counts the OnComponentChanged calls made by the editor.
            /// </summary>
            public int Changes;
            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            /// <summary>
            /// Returning true lets the editor go ahead with its change.
            /// </summary>
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { Changes++; }
            /// <summary>
            /// The editor asks for IWindowsFormsEditorService to show its dialog and gets this
            /// object; every other service comes from the design surface.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : surface.GetService(serviceType); }
            /// <summary>
            /// Drop-down editors are not exercised, so these do nothing.
            /// </summary>
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            /// <summary>
            /// Runs the user callback synchronously in place of a modal loop and returns whatever
            /// DialogResult the callback set.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) { user(dialog); return dialog.DialogResult; }
        }
    }
}
