// Stand-in for Office's command-bar interfaces (Microsoft.Office.Core): the members ObroVik.MSO calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>The command bars of a host window; Index is a 1-based number or a bar's name.</summary>
    [ComVisible(true), Guid("000C0302-0000-0000-C000-000000000046")]
    public interface ICommandBars
    {
        int Count { get; }
        ICommandBar this[object Index] { get; }
    }

    /// <summary>One command bar and where it is docked.</summary>
    [ComVisible(true), Guid("000C0304-0000-0000-C000-000000000046")]
    public interface ICommandBar
    {
        string Name { get; }
        int Left { get; }
        int Top { get; }
        int Position { get; }
        int RowIndex { get; }
    }
}
