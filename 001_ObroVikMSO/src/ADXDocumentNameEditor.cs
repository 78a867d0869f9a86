using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Picks a document module's document among the project's documents of the editor's kinds, or a
    /// file that it adds to the project (Created).
    /// </summary>
    internal abstract class ADXDocumentNameEditor : ADXDesignerListEditor
    {
        private const string AddItem = "(Add a document to the project...)";
        private readonly string documentExt;
        private readonly string templateExt;
        private MSFormsDesigner designer;

        protected ADXDocumentNameEditor(string documentExt, string templateExt)
        {
            this.documentExt = documentExt;
            this.templateExt = templateExt;
        }

        /// <summary>True when the document picked last was added to the project by the editor.</summary>
        public bool Created { get; set; }

        protected override void Fill(IDesigner designer, ITypeDescriptorContext context, ListBox list)
        {
            this.designer = (MSFormsDesigner)designer;
            this.designer.ScanDocuments(list, documentExt, templateExt);
            list.Items.Add(AddItem);
        }

        protected override string Pick(ITypeDescriptorContext context, int index, string item)
        {
            Created = item == AddItem;
            if (Created)
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = string.Format("Documents (*{0};*{1})|*{0};*{1}", documentExt, templateExt) })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return (string)context.PropertyDescriptor.GetValue(context.Instance);
                    item = designer.AddDocument(dialog.FileName);
                }
            }
            return base.Pick(context, index, item);
        }
    }
}
