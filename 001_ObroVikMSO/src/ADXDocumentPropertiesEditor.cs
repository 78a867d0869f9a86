/*
 * Fills the drop-down with the custom properties of the module's document, handing ScanProperties
 * a list for their values. Picking a row writes the value at that row's index to PropertyValue,
 * then returns the property's name as the new PropertyId.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>Picks a document module's PropertyId among its document's custom properties, and sets PropertyValue to the document's value.</summary>
    internal class ADXDocumentPropertiesEditor : ADXDesignerListEditor
    {
        private readonly ArrayList values = new ArrayList();

        protected override void Fill(IDesigner designer, ITypeDescriptorContext context, ListBox list)
        {
            // Cleared on each drop-down so values from an earlier scan cannot shift the indexes
            // Pick reads.
            values.Clear();
            ((MSFormsDesigner)designer).ScanProperties(list, ((ADXDocumentModule)context.Instance).GetDocumentName(), values);
        }

        protected override string Pick(ITypeDescriptorContext context, int index, string item)
        {
            TypeDescriptor.GetProperties(context.Instance)["PropertyValue"].SetValue(context.Instance, System.Convert.ToString(values[index]));
            return base.Pick(context, index, item);
        }
    }
}
