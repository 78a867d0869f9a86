using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A module for one Office document of the add-in's project and the MSForms controls on it: the
    /// document is found by its name, or by the value (PropertyValue) of one of its custom document
    /// properties (PropertyId).
    /// </summary>
    [ComVisible(true)]
    [Designer(typeof(MSFormsDesigner), typeof(IRootDesigner))]
    public abstract class ADXDocumentModule : ADXAddinAdditionalModule
    {
        protected ADXDocumentModule()
        {
            PropertyId = string.Empty;
            PropertyValue = string.Empty;
        }

        /// <summary>The custom document property that identifies the document.</summary>
        [DefaultValue("")]
        [Editor(typeof(ADXDocumentPropertiesEditor), typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string PropertyId { get; set; }

        /// <summary>The value of PropertyId that the document has.</summary>
        [DefaultValue(""), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string PropertyValue { get; set; }

        /// <summary>The file name of the document in the project.</summary>
        public abstract string GetDocumentName();
    }
}
