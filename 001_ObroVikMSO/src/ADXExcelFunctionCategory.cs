/*
 * Describes one category of an XLL module's worksheet functions as a designer component that owns
 * a collection of function descriptors. The collection is created with the category as its owner,
 * so each collection can reach back to its category. The container constructor runs the
 * parameterless one first, then registers the component with the container.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A category of an XLL module's worksheet functions (as Excel's function wizard lists them) and its functions.</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    [Designer(typeof(ADXExcelFunctionCategoryDesigner))]
    public class ADXExcelFunctionCategory : Component
    {
        private ADXExcelFunctionDescriptors functionDescriptors;

        public ADXExcelFunctionCategory()
        {
            CategoryName = string.Empty;
            functionDescriptors = new ADXExcelFunctionDescriptors(this);
        }

        public ADXExcelFunctionCategory(IContainer container)
            : this()
        {
            // Chained to the parameterless constructor, so the name and the collection already
            // exist when the container receives the component.
            container.Add(this);
        }

        [DefaultValue(""), Localizable(true)]
        public string CategoryName { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(ADXExcelCategoryEditor), typeof(UITypeEditor))]
        public ADXExcelFunctionDescriptors FunctionDescriptors
        {
            get { return functionDescriptors; }
            set { functionDescriptors = value; }
        }
    }
}
