using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Dispatch sink for an Office command-bar edit box or combo box (_CommandBarComboBoxEvents): its text changed.</summary>
    [ComImport, ComVisible(false), Guid("000C0354-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICommandBarComboBoxEvents
    {
        [DispId(1)]
        void Change(object Ctrl);
    }
}
