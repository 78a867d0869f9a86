namespace ObroVik.MSO
{
    /// <summary>Picks a Word document module's document (.doc, .dot).</summary>
    internal class ADXWordDocumentNameEditor : ADXDocumentNameEditor
    {
        public ADXWordDocumentNameEditor()
            : base(".doc", ".dot")
        {
        }
    }
}
