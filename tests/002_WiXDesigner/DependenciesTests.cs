/*
 * Copies an assembly and its Microsoft.Build dependency into the designer's Files folder, adds the
 * assembly to the first file system folder and opens the Dependencies property editor on it. The
 * dialog handler records each list view row as name and version, then closes with OK. The test
 * expects a single row whose version is read from the copied Microsoft.Build file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObroVik.Installer.WiXDesigner;
using Xunit;

namespace ObroVik.Tests.WiXDesigner
{
    [Collection("WiXDesigner")]
    public class DependenciesTests
    {
        /// <summary>
        /// The property grid's context of one property of one object.
        /// </summary>
        internal class Context : ITypeDescriptorContext
        {
            /// <summary>
            /// Only Instance and PropertyDescriptor carry data: the editor gets no container and no
            /// services, and OnComponentChanging returns true, so no change is vetoed.
            /// </summary>
            internal Context(object instance, string property)
            {
                Instance = instance;
                PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
            }

            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public IContainer Container { get { return null; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }

        [Fact]
        public void TheDependenciesOfAnAssemblyAreShownWithTheirVersions()
        {
            using (Designer designer = new Designer())
            {
                string assembly = Path.Combine(designer.Folder, "Files", "VisualStudioStandIn.dll");
                string bin = Path.GetDirectoryName(typeof(DependenciesTests).Assembly.Location);
                File.Copy(Path.Combine(bin, "VisualStudioStandIn.dll"), assembly);
                File.Copy(Path.Combine(bin, "Microsoft.Build.dll"), Path.Combine(designer.Folder, "Files", "Microsoft.Build.dll"));
                VSAssembly added = (VSAssembly)designer.Model.FileSystem[0].AddFile(assembly);

                string[] shown = null;
                // The same Context serves as both the type descriptor context and the service
                // provider, which works because ITypeDescriptorContext extends IServiceProvider.
                designer.WithDialog(form =>
                {
                    shown = form.Controls.OfType<ListView>().First().Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
                    form.DialogResult = DialogResult.OK;
                }, () => { Context context = new Context(added, "Dependencies"); new DependenciesPropertyEditor().EditValue(context, context, null); });

                Assert.Equal(new[] { "Microsoft.Build " + System.Reflection.AssemblyName.GetAssemblyName(Path.Combine(bin, "Microsoft.Build.dll")).Version }, shown);
            }
        }
    }
}
