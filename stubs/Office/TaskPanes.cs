// Stand-in for Office's custom task panes (Microsoft.Office.Core): the factory a host hands an add-in,
// the task pane it creates, and the event interface its events come through; the members ObroVik.MSO
// calls or names.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4
    }

    public enum MsoCTPDockPositionRestrict
    {
        msoCTPDockPositionRestrictNone = 0,
        msoCTPDockPositionRestrictNoChange = 1,
        msoCTPDockPositionRestrictNoHorizontal = 2,
        msoCTPDockPositionRestrictNoVertical = 3
    }

    /// <summary>A task pane showing an ActiveX control (ContentControl) in a host window.</summary>
    [ComVisible(true), Guid("000C033B-0000-0000-C000-000000000046")]
    public interface CustomTaskPane
    {
        bool Visible { get; set; }
        object ContentControl { get; }
        int Height { get; set; }
        int Width { get; set; }
        MsoCTPDockPosition DockPosition { get; set; }
        MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }
        void Delete();
    }

    /// <summary>Creates task panes for an add-in: the control by its ProgID, in a window (the active one when missing).</summary>
    [ComVisible(true), Guid("000C033D-0000-0000-C000-000000000046")]
    public interface ICTPFactory
    {
        CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow);
    }

    /// <summary>The events of a task pane, named by the add-in library's declaration of them; it calls no member.</summary>
    [ComVisible(true), Guid("000C033C-0000-0000-C000-000000000046")]
    public interface _CustomTaskPaneEvents
    {
    }

    /// <summary>Named by the add-in library's declaration of the task pane's event interface; it calls no member.</summary>
    public sealed class _CustomTaskPaneEvents_EventProvider
    {
    }
}
