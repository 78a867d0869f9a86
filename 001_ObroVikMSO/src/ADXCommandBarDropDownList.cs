/*
 * A command-bar combo box whose host control is created as msoControlDropdown rather than an
 * editable combo, so the user picks from its items only.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command-bar drop-down list: the user picks its Text from its Items only.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarDropDownListDesigner))]
    public class ADXCommandBarDropDownList : ADXCommandBarComboBox
    {
        public ADXCommandBarDropDownList()
        {
        }

        public ADXCommandBarDropDownList(IContainer container)
            : this()
        {
            // Adding it to the designer's container sites it there, so disposing the container
            // disposes it too.
            container.Add(this);
        }

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlDropdown; }
        }
    }
}
