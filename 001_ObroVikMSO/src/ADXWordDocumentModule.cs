using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A module for a Word document (.doc or .dot) of the project.</summary>
    [ComVisible(true)]
    [Designer(typeof(MSFormsWordDesigner), typeof(IRootDesigner))]
    public class ADXWordDocumentModule : ADXDocumentModule
    {
        public ADXWordDocumentModule()
        {
            // Starts empty rather than null so the value equals the [DefaultValue("")] below and
            // the designer does not persist an unset name.
            Document = string.Empty;
        }

        [DefaultValue("")]
        [Editor(typeof(ADXWordDocumentNameEditor), typeof(UITypeEditor)), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string Document { get; set; }

        /// <summary>
        /// Returns the Document property as it stands: an empty string when no document has been
        /// chosen, never null unless a caller set it so.
        /// </summary>
        public override string GetDocumentName()
        {
            return Document;
        }
    }
}
