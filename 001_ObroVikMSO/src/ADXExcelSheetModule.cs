/*
 * Ties a document module to one worksheet of a workbook file picked at design time. Both names
 * start empty. GetDocumentName reports Document, which the worksheet editor passes to the designer
 * to list that workbook's sheets.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A module for a worksheet of an Excel workbook (.xls or .xlt) of the project.</summary>
    [ComVisible(true)]
    [Designer(typeof(MSFormsExcelDesigner), typeof(IRootDesigner))]
    public class ADXExcelSheetModule : ADXDocumentModule
    {
        public ADXExcelSheetModule()
        {
            Document = string.Empty;
            Worksheet = string.Empty;
        }

        /// <summary>
        /// The workbook editor offers only files ending in .xls or .xlt.
        /// </summary>
        [DefaultValue("")]
        [Editor(typeof(ADXExcelWorkbookNameEditor), typeof(UITypeEditor)), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string Document { get; set; }

        [DefaultValue("")]
        [Editor(typeof(ADXExcelWorksheetNameEditor), typeof(UITypeEditor)), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string Worksheet { get; set; }

        public override string GetDocumentName()
        {
            return Document;
        }
    }
}
