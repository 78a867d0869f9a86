namespace ObroVik.Installer.WiXDesigner
{
    using System;
    using Microsoft.VisualStudio.Shell.Interop;
    using ErrorHandler = Microsoft.VisualStudio.ErrorHandler;

    public static class IVsSolutionBuildManagerExtensions
    {
        /// <summary>
        /// Finds the active configuration for the specified startup project
        /// </summary>
        /// <param name="buildManager">IVsSolutionBuildManager</param>
        /// <param name="project">IVsHierarchy</param>
        /// <returns>IVsProjectCfg</returns>
        public static IVsProjectCfg FindActiveProjectCfg(this IVsSolutionBuildManager buildManager, IVsHierarchy project)
        {
			// The interop call fills this one-element out array, so the result is read from index
			// 0.
			IVsProjectCfg[] projCfg = new IVsProjectCfg[1];

			// A failing HRESULT yields null instead of throwing, so callers must check for null.
			if (ErrorHandler.Failed(buildManager.FindActiveProjectCfg(IntPtr.Zero, IntPtr.Zero, project, projCfg)))
			{
				return null;
			}
			return projCfg[0];
        }
    }
}
