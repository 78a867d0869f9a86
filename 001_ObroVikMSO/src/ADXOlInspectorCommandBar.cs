using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command bar of Outlook's inspector windows, shown for the items of its item types (all for none).</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXOlInspectorCommandBar : ADXCommandBar
    {
        public ADXOlInspectorCommandBar()
        {
        }

        public ADXOlInspectorCommandBar(IContainer container)
            : base(container)
        {
        }

        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes ItemTypes { get; set; }
    }
}
