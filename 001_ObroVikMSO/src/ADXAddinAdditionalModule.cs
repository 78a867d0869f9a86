using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A module an add-in loads beside its main module (found by its ProgID in the add-in's
    /// assembly); the add-in's components can be spread over several such modules.
    /// </summary>
    [ComVisible(true)]
    [Designer(typeof(AddinContainerDesigner), typeof(IRootDesigner))]
    public class ADXAddinAdditionalModule : Component
    {
    }
}
