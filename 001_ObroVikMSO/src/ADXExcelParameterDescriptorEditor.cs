using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>Picks a parameter's name among the parameters of its function in the project's code.</summary>
    internal class ADXExcelParameterDescriptorEditor : ADXDesignerListEditor
    {
        protected override void Fill(IDesigner designer, ITypeDescriptorContext context, ListBox list)
        {
            ((XLLModuleDesigner)designer).ScanParameters(list, ((ADXExcelParameterDescriptor)context.Instance).Collection.Owner.FunctionName);
        }
    }
}
