// Stand-in for the form-region interface that Outlook asks an add-in for (Microsoft.Office.Core here,
// as ObroVik.MSO names it). ObroVik.MSO calls none of its members, so it declares none.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [ComVisible(true), Guid("0006F092-0000-0000-C000-000000000046")]
    public interface IFormRegionStartup
    {
    }
}
