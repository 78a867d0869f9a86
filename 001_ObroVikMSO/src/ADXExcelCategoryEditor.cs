namespace ObroVik.MSO
{
    /// <summary>Edits a function category's functions and their parameters as a tree (ADXExcelCategoryEditorForm).</summary>
    internal class ADXExcelCategoryEditor : ADXCustomTreeViewCollectionEditor
    {
        protected override ADXCustomCollectionForm CreateCollectionForm()
        {
            return new ADXExcelCategoryEditorForm(this);
        }
    }
}
