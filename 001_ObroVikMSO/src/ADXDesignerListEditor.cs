using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.MSO
{
    /// <summary>
    /// A property editor that drops down a list which the module's designer fills (from the project,
    /// the document or the code); the item picked is NewValue until the designer has checked it.
    /// </summary>
    internal abstract class ADXDesignerListEditor : UITypeEditor
    {
        protected ADXDesignerListEditor()
        {
            NewValue = string.Empty;
        }

        public string NewValue { get; set; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
            if (service == null || host == null)
                return value;
            using (ListBox list = new ListBox { BorderStyle = BorderStyle.None })
            {
                try
                {
                    Fill(host.GetDesigner(host.RootComponent), context, list);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return value;
                }
                list.Click += (sender, e) => service.CloseDropDown();
                service.DropDownControl(list);
                if (list.SelectedIndex < 0)
                    return value;
                return Pick(context, list.SelectedIndex, (string)list.SelectedItem);
            }
        }

        /// <summary>Fills the list through the module's designer.</summary>
        protected abstract void Fill(IDesigner designer, ITypeDescriptorContext context, ListBox list);

        /// <summary>The value of the item picked, which becomes NewValue.</summary>
        protected virtual string Pick(ITypeDescriptorContext context, int index, string item)
        {
            NewValue = item;
            return item;
        }
    }
}
