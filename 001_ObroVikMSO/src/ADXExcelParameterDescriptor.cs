using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A parameter of a worksheet function: the name of a parameter of its function in the code.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXExcelParameterDesigner))]
    public class ADXExcelParameterDescriptor : Component
    {
        public ADXExcelParameterDescriptor()
        {
            ParameterName = string.Empty;
        }

        public ADXExcelParameterDescriptor(IContainer container)
            : this()
        {
            container.Add(this);
        }

        [DefaultValue("")]
        [Editor(typeof(ADXExcelParameterDescriptorEditor), typeof(UITypeEditor)), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string ParameterName { get; set; }

        /// <summary>The parameters of the function the parameter belongs to.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ADXExcelParameterDescriptors Collection { get; internal set; }
    }
}
