using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A command bar of the module: its name and where it is docked.</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXCommandBar : Component
    {
        [DefaultValue("")]
        public string CommandBarName { get; set; } = string.Empty;

        [DefaultValue(false)]
        public bool BuiltIn { get; set; }

        /// <summary>True when the host does not keep the bar; its position is then saved by the module.</summary>
        [DefaultValue(true)]
        public bool Temporary { get; set; } = true;

        [DefaultValue(ADXMsoBarPosition.adxMsoBarTop)]
        public ADXMsoBarPosition Position { get; set; } = ADXMsoBarPosition.adxMsoBarTop;

        [DefaultValue(-1)]
        public int Left { get; set; } = -1;

        [DefaultValue(-1)]
        public int Top { get; set; } = -1;

        [DefaultValue(-1)]
        public int RowIndex { get; set; } = -1;
    }

    /// <summary>A command bar of Outlook's explorer windows, for the folders of its item types.</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXOlExplorerCommandBar : ADXCommandBar
    {
        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes ItemTypes { get; set; }
    }

    /// <summary>A command bar of Outlook's inspector windows, for the items of its item types.</summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false)]
    public class ADXOlInspectorCommandBar : ADXCommandBar
    {
        [DefaultValue(ADXOlItemTypes.olUnknown)]
        public ADXOlItemTypes ItemTypes { get; set; }
    }
}
