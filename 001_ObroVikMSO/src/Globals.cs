using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Helpers of the event sinks and designers.</summary>
    internal static partial class Globals
    {
        /// <summary>Releases a COM object a host handed in; anything else (null, a .NET object) is left alone.</summary>
        internal static void ReleaseComObject(object obj)
        {
            if (obj != null && Marshal.IsComObject(obj))
                Marshal.ReleaseComObject(obj);
        }
    }
}
