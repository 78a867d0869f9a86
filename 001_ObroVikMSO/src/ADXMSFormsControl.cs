using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>The base of the MSForms controls on a document module's document, known by their control's ProgID.</summary>
    [ToolboxItem(false), ComVisible(false)]
    [Designer(typeof(ADXMSFormsControlDesigner))]
    public abstract class ADXMSFormsControl : Component
    {
        /// <summary>The control's ProgID without its version, e.g. "Forms.CommandButton".</summary>
        public abstract string GetVersionIndependentProgID();
    }
}
