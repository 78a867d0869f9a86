// Stand-in for Office's ribbon interfaces (Microsoft.Office.Core). Office can't run here: these are
// the members ObroVik.MSO calls, so that a stand-in host can hand its own objects in.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>What an add-in gives Office: the customUI XML for a ribbon.</summary>
    [ComVisible(true), Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The control that a ribbon callback is made for, and the window it stands in.</summary>
    [ComVisible(true), Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }

    /// <summary>The loaded ribbon, handed to the add-in's onLoad callback.</summary>
    [ComVisible(true), Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        void InvalidateControl(string ControlID);
        void ActivateTab(string ControlID);
        void ActivateTabMso(string ControlID);
        void ActivateTabQ(string ControlID, string Namespace);
    }
}
