using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Where a task pane is docked (the values of the host's).</summary>
    [ComVisible(false)]
    public enum ADXCTPDockPosition
    {
        ctpDockPositionLeft = 0,
        ctpDockPositionTop = 1,
        ctpDockPositionRight = 2,
        ctpDockPositionBottom = 3,
        ctpDockPositionFloating = 4
    }

    /// <summary>How the user may move a task pane (the values of the host's).</summary>
    [ComVisible(false)]
    public enum ADXCTPDockPositionRestrict
    {
        ctpDockPositionRestrictNone = 0,
        ctpDockPositionRestrictNoChange = 1,
        ctpDockPositionRestrictNoHorizontal = 2,
        ctpDockPositionRestrictNoVertical = 3
    }
}
