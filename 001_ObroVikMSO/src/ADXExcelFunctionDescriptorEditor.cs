using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>Picks a worksheet function's name among the public static functions of the project's XLLContainer classes.</summary>
    internal class ADXExcelFunctionDescriptorEditor : ADXDesignerListEditor
    {
        protected override void Fill(IDesigner designer, ITypeDescriptorContext context, ListBox list)
        {
            ((XLLModuleDesigner)designer).ScanFunctions(list);
        }
    }
}
