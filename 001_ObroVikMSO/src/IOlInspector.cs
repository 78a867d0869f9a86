using System.Runtime.InteropServices;

namespace ADXOffice
{
    /// <summary>
    /// Outlook's inspector window as the ribbon hands it in as a callback's context. The module only
    /// tests for it and reads its members late-bound, so it declares none.
    /// </summary>
    [ComImport, Guid("00063005-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOlInspector
    {
    }
}
