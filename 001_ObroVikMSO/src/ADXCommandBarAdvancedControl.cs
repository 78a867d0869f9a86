using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>An advanced command-bar control as the designer places it; on the host's bar it is a button.</summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false)]
    [Designer(typeof(ADXCommandBarAdvancedControlDesigner))]
    public class ADXCommandBarAdvancedControl : ADXCommandBarControl
    {
        public ADXCommandBarAdvancedControl()
        {
        }

        public ADXCommandBarAdvancedControl(IContainer container)
            : this()
        {
            container.Add(this);
        }

        protected override int ControlType
        {
            get { return (int)MsoControlType.msoControlButton; }
        }
    }
}
