using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>Picks an Excel sheet module's worksheet among those of its workbook.</summary>
    internal class ADXExcelWorksheetNameEditor : ADXDesignerListEditor
    {
        protected override void Fill(IDesigner designer, ITypeDescriptorContext context, ListBox list)
        {
            ((MSFormsExcelDesigner)designer).ScanWorksheets(list, ((ADXExcelSheetModule)context.Instance).GetDocumentName());
        }
    }
}
