namespace ObroVik.MSO
{
    /// <summary>Picks an Excel sheet module's workbook (.xls, .xlt).</summary>
    internal class ADXExcelWorkbookNameEditor : ADXDocumentNameEditor
    {
        public ADXExcelWorkbookNameEditor()
            : base(".xls", ".xlt")
        {
        }
    }
}
