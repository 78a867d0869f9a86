/*
 * Static lookup of a project hierarchy by target string, which returns null for any argument.
 */
using Microsoft.VisualStudio.Shell.Interop;

namespace ObroVik.Installer.WiXDesigner
{
	class TestClass
	{
		public static IVsHierarchy GetProjectWithTarget(string target)
		{
			return null;
		}
	}
}
