using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command bar of Outlook's explorer windows, shown in the folders of its item types (all for none).</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXOlExplorerCommandBar : ADXCommandBar
    {
        public ADXOlExplorerCommandBar()
        {
        }

        public ADXOlExplorerCommandBar(IContainer container)
            : base(container)
        {
        }

        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes ItemTypes { get; set; }
    }
}
