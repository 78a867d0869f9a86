using System.ComponentModel;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
    /// <summary>Visual Studio designs a module with AddinContainerDesigner.</summary>
    [Designer(typeof(AddinContainerDesigner), typeof(IRootDesigner))]
    public partial class ADXAddinModule
    {
    }
}
