using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace ObroVik.Projects.Common
{
    /// <summary>
    /// The interface through which the host hands an add-in its task-pane factory; the module
    /// declares it itself, as it does IDTExtensibility2.
    /// </summary>
    [ComImport, Guid("000C033E-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICustomTaskPaneConsumer
    {
        [DispId(1)]
        void CTPFactoryAvailable(ICTPFactory CTPFactoryInst);
    }
}
