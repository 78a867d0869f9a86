using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The designer's package: Visual Studio sites it with its service provider; it opens the
    /// designer of a WiX project (a VsWiXProject and its panes) and tells the code where and in
    /// which version of Visual Studio it runs. It hands the running document table's saves on to
    /// the open designers.
    /// </summary>
    [Guid(GuidList.guidWiXDesignerPkgString)]
    internal sealed class VsPackage : IServiceProvider, IVsRunningDocTableEvents, IDisposable
    {
        private readonly IOleServiceProvider site;
        private readonly Dictionary<string, VsWiXProject> projects = new Dictionary<string, VsWiXProject>(StringComparer.OrdinalIgnoreCase);
        private uint rdtEventsCookie;

        internal static VsPackage CurrentInstance { get; private set; }

        internal VsPackage(IOleServiceProvider site)
        {
            this.site = site;
            CurrentInstance = this;
            IVsRunningDocumentTable rdt = GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
            if (rdt != null)
                rdt.AdviseRunningDocTableEvents(this, out rdtEventsCookie);
        }

        /// <summary>
        /// The package goes: it stops listening to the running document table.
        /// </summary>
        public void Dispose()
        {
            IVsRunningDocumentTable rdt = GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
            if (rdt != null && rdtEventsCookie != 0)
                rdt.UnadviseRunningDocTableEvents(rdtEventsCookie);
            rdtEventsCookie = 0;
        }

        /// <summary>
        /// A service of the shell, asked for through the site's QueryService by the type's GUID.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (site == null || serviceType == null)
                return null;
            if (serviceType == typeof(IOleServiceProvider))
                return site;
            Guid service = serviceType.GUID;
            Guid iUnknown = VSConstants.IID_IUnknown;
            IntPtr ptr;
            if (ErrorHandler.Failed(site.QueryService(ref service, ref iUnknown, out ptr)) || ptr == IntPtr.Zero)
                return null;
            try
            {
                return Marshal.GetObjectForIUnknown(ptr);
            }
            finally
            {
                Marshal.Release(ptr);
            }
        }

        /// <summary>
        /// The major version of the running Visual Studio (DTE.Version "17.0" gives 17).
        /// </summary>
        internal int GetVSVersion()
        {
            DTE dte = GetService(typeof(SDTE)) as DTE;
            int version;
            if (dte != null && int.TryParse(dte.Version.Split('.')[0], out version))
                return version;
            return 0;
        }

        /// <summary>
        /// The folder the package's assembly was loaded from.
        /// </summary>
        internal string GetLocation()
        {
            return Path.GetDirectoryName(typeof(VsPackage).Assembly.Location);
        }

        /// <summary>
        /// True when the package was installed as a VSIX extension (its manifest lies beside it).
        /// </summary>
        internal bool IsVSIXPackage
        {
            get { return File.Exists(Path.Combine(GetLocation(), "extension.vsixmanifest")); }
        }

        /// <summary>
        /// Opens the designer of a WiX project: reads its sources and shows its File System view.
        /// A project opened before is shown again.
        /// </summary>
        internal VsWiXProject OpenDesigner(Project project)
        {
            VsWiXProject wixProject;
            if (!projects.TryGetValue(project.FullName, out wixProject))
            {
                wixProject = new VsWiXProject(this, project);
                projects.Add(project.FullName, wixProject);
            }
            wixProject.ShowWindow(FileSystemPane.PaneName, true, true);
            return wixProject;
        }

        /// <summary>
        /// Closes the designer of a project and forgets it.
        /// </summary>
        internal void CloseDesigner(Project project)
        {
            VsWiXProject wixProject;
            if (projects.TryGetValue(project.FullName, out wixProject))
            {
                projects.Remove(project.FullName);
                wixProject.Dispose();
            }
        }

        #region IVsRunningDocTableEvents
        /// <summary>
        /// A document was saved: each open designer resets the file that has that cookie.
        /// </summary>
        public int OnAfterSave(uint docCookie)
        {
            foreach (VsWiXProject wixProject in new List<VsWiXProject>(projects.Values))
                wixProject.OnAfterSave(docCookie);
            return VSConstants.S_OK;
        }

        public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterAttributeChange(uint docCookie, uint grfAttribs)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame)
        {
            return VSConstants.S_OK;
        }
        #endregion
    }
}
