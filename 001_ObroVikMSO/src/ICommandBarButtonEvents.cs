using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Dispatch sink for an Office command-bar button (_CommandBarButtonEvents): a click, which the sink may cancel.</summary>
    [ComImport, ComVisible(false), Guid("000C0351-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICommandBarButtonEvents
    {
        [DispId(1)]
        void Click(object Ctrl, [In, Out] ref bool CancelDefault);
    }
}
