using System.Reflection;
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

        /// <summary>Calls a member of a host object late-bound, as a COM client calls it through IDispatch.</summary>
        internal static object Invoke(object target, string name, BindingFlags flags, params object[] args)
        {
            return target.GetType().InvokeMember(name, flags, null, target, args);
        }

        internal static object Get(object target, string property)
        {
            return Invoke(target, property, BindingFlags.GetProperty);
        }
    }
}
