/*
 * Exposes the Visual Studio hierarchy item identifiers for the nil item, the root and the current
 * selection as constants, taking each value straight from VSConstants.
 */
using System.Reflection.Emit;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;

using EnvDTE;

using ObroVik.Installer.Prerequisites;

namespace ObroVik.Installer.WiXDesigner
{
  internal static class HierarchyConstants
  {
    public const uint VSITEMID_NIL = VSConstants.VSITEMID_NIL;
    public const uint VSITEMID_ROOT = VSConstants.VSITEMID_ROOT;
    public const uint VSITEMID_SELECTION = VSConstants.VSITEMID_SELECTION;
  }
}
