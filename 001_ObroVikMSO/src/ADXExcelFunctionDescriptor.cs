/*
 * Describes one worksheet function of an XLL module as a designer component: the name of the code
 * function it exposes and an owned collection of parameter descriptors. Because the collection is
 * created with this descriptor as its owner, the parameter editor can go from a parameter through
 * its collection to FunctionName.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A worksheet function of an XLL module: the name of a public static function of its XLLContainer class, and its parameters.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXExcelFunctionDesigner))]
    public class ADXExcelFunctionDescriptor : Component
    {
        private ADXExcelParameterDescriptors parameterDescriptors;

        public ADXExcelFunctionDescriptor()
        {
            FunctionName = string.Empty;
            parameterDescriptors = new ADXExcelParameterDescriptors(this);
        }

        public ADXExcelFunctionDescriptor(IContainer container)
            : this()
        {
            container.Add(this);
        }

        [DefaultValue("")]
        [Editor(typeof(ADXExcelFunctionDescriptorEditor), typeof(UITypeEditor)), TypeConverter(typeof(ADXForCheckingPurposesConverter))]
        public string FunctionName { get; set; }

        /// <summary>
        /// Content serialization makes the designer write out each parameter inside the collection,
        /// rather than the collection object itself.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ADXExcelParameterDescriptors ParameterDescriptors
        {
            get { return parameterDescriptors; }
            set { parameterDescriptors = value; }
        }
    }
}
