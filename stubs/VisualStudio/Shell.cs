// Stand-in for Visual Studio (not the real product): the shell's service provider and the
// services the WiX designer asks it for (UI shell and tool window frames, selection tracking,
// local registry, solution, DTE). The host program puts the frames and the properties window on
// screen through the events below.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VisualStudioStandIn
{
    /// <summary>
    /// The shell: its services by GUID, its solution of loaded projects and its windows.
    /// </summary>
    public class VsShell
    {
        private readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
        private readonly List<WixProject> projects = new List<WixProject>();

        /// <summary>
        /// A tool window was created (its caption and control).
        /// </summary>
        public event Action<WindowFrame> ToolWindowCreated;

        /// <summary>
        /// The objects of the properties window changed.
        /// </summary>
        public event Action<object[]> SelectionChanged;

        /// <summary>
        /// The properties window was asked to show.
        /// </summary>
        public event Action PropertiesWindowShown;

        public VsShell()
        {
            Documents = new RunningDocumentTable();
            Frames = new List<WindowFrame>();
            services[typeof(SVsRunningDocumentTable).GUID] = StandIn.Create<IVsRunningDocumentTable>(Documents);
            services[typeof(SLocalRegistry).GUID] = StandIn.Create<ILocalRegistry>(this);
            services[typeof(SVsUIShell).GUID] = StandIn.Create<IVsUIShell>(this, typeof(IVsUIShell2));
            services[typeof(STrackSelection).GUID] = StandIn.Create<ITrackSelection>(this);
            services[typeof(SVsSolution).GUID] = StandIn.Create<IVsSolution>(this);
            services[typeof(SDTE).GUID] = StandIn.Create<DTE>(this);
            ServiceProvider = StandIn.Create<IOleServiceProvider>(this);
        }

        public RunningDocumentTable Documents { get; private set; }
        internal List<WixProject> Projects { get { return projects; } }
        public IOleServiceProvider ServiceProvider { get; private set; }
        public List<WindowFrame> Frames { get; private set; }
        /// <summary>
        /// The version is fixed here, whereas Visual Studio reports the version that is running.
        /// </summary>
        public string Version { get { return "17.0"; } }

        /// <summary>
        /// Loads a .wixproj into the solution.
        /// </summary>
        public WixProject OpenProject(string path)
        {
            WixProject project = new WixProject(this, path);
            projects.Add(project);
            return project;
        }

        #region IServiceProvider
        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            object service;
            ppvObject = IntPtr.Zero;
            if (!services.TryGetValue(guidService, out service))
                return VSConstants.E_NOINTERFACE;
            // The requested interface riid is ignored and the service's IUnknown is handed back,
            // whereas IServiceProvider.QueryService returns the interface that riid names.
            ppvObject = Marshal.GetIUnknownForObject(service);
            return VSConstants.S_OK;
        }
        #endregion

        #region ILocalRegistry
        /// <summary>
        /// Creates text buffers, the only class the designer asks for.
        /// </summary>
        public int CreateInstance(Guid clsid, object punkOuterIUnknown, ref Guid riid, uint dwFlags, out IntPtr ppvObj)
        {
            ppvObj = IntPtr.Zero;
            if (clsid != typeof(VsTextBufferClass).GUID)
                return VSConstants.E_NOINTERFACE;
            // The outer unknown for aggregation, riid and dwFlags are ignored here, and every
            // class other than the text buffer gets E_NOINTERFACE.
            ppvObj = Marshal.GetIUnknownForObject(new TextBuffer().AsComObject());
            return VSConstants.S_OK;
        }
        #endregion

        #region IVsUIShell
        public int GetVSSysColorEx(int dwSysColIndex, out uint pdwRGBval)
        {
            // Only index -6 gets the text color, and every other index gets the window background,
            // whereas Visual Studio returns a theme color for each index.
            System.Drawing.Color color = dwSysColIndex == -6 ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.Window;
            pdwRGBval = (uint)System.Drawing.ColorTranslator.ToWin32(color);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// A frame around the tool window pane's control (its Window).
        /// </summary>
        public int CreateToolWindow(uint grfCTW, uint dwToolWindowId, object punkTool, ref Guid rclsidTool, ref Guid rguidPersistenceSlot, ref Guid rguidAutoActivate,
            IOleServiceProvider psp, string pszCaption, int[] pfDefPos, out IVsWindowFrame ppWindowFrame)
        {
            PropertyInfo window = punkTool.GetType().GetProperty("Window");
            WindowFrame frame = new WindowFrame(pszCaption, rguidPersistenceSlot, window != null ? window.GetValue(punkTool, null) as Control : null);
            Frames.Add(frame);
            ppWindowFrame = StandIn.Create<IVsWindowFrame>(frame);
            if (ToolWindowCreated != null)
                ToolWindowCreated(frame);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// A tool window by its slot; the properties window is the host's.
        /// </summary>
        public int FindToolWindow(uint grfFTW, ref Guid rguidPersistenceSlot, out IVsWindowFrame ppWindowFrame)
        {
            ppWindowFrame = null;
            if (rguidPersistenceSlot == new Guid(ToolWindowGuids.PropertyBrowser))
            {
                // A new frame with no control is made on each call, and grfFTW is ignored, whereas
                // Visual Studio hands back its one Properties window frame.
                WindowFrame properties = new WindowFrame("Properties", rguidPersistenceSlot, null);
                properties.Shown += delegate { if (PropertiesWindowShown != null) PropertiesWindowShown(); };
                ppWindowFrame = StandIn.Create<IVsWindowFrame>(properties);
                return VSConstants.S_OK;
            }
            Guid slot = rguidPersistenceSlot;
            WindowFrame frame = Frames.Find(f => f.Slot == slot);
            if (frame == null)
                return VSConstants.E_FAIL;
            ppWindowFrame = StandIn.Create<IVsWindowFrame>(frame);
            return VSConstants.S_OK;
        }
        #endregion

        #region ITrackSelection
        public int OnSelectChange(ISelectionContainer pSC)
        {
            uint count = 0;
            object[] selected = new object[0];
            if (pSC != null && ErrorHandler.Succeeded(pSC.CountObjects((uint)Microsoft.VisualStudio.Shell.Interop.Constants.GETOBJS_SELECTED, out count)) && count > 0)
            {
                selected = new object[count];
                pSC.GetObjects((uint)Microsoft.VisualStudio.Shell.Interop.Constants.GETOBJS_SELECTED, count, selected);
            }
            if (SelectionChanged != null)
                SelectionChanged(selected);
            return VSConstants.S_OK;
        }
        #endregion

        #region IVsSolution
        public int GetProjectEnum(uint grfEnumFlags, ref Guid rguidEnumOnlyThisType, out IEnumHierarchies ppenum)
        {
            // grfEnumFlags and the type filter are ignored, so every loaded project is listed,
            // whereas Visual Studio filters by them.
            ppenum = StandIn.Create<IEnumHierarchies>(new HierarchyEnumerator(projects.ConvertAll(p => p.Hierarchy)));
            return VSConstants.S_OK;
        }

        public int GetProjectOfUniqueName(string pszUniqueName, out IVsHierarchy ppHierarchy)
        {
            WixProject project = projects.Find(p => string.Equals(p.UniqueName, pszUniqueName, StringComparison.OrdinalIgnoreCase));
            ppHierarchy = project != null ? project.Hierarchy : null;
            return project != null ? VSConstants.S_OK : VSConstants.E_FAIL;
        }

        private class HierarchyEnumerator
        {
            private readonly List<IVsHierarchy> items;
            private int next;

            internal HierarchyEnumerator(List<IVsHierarchy> items)
            {
                this.items = items;
            }

            public int Next(uint celt, IVsHierarchy[] rgelt, out uint pceltFetched)
            {
                pceltFetched = 0;
                while (pceltFetched < celt && next < items.Count)
                    rgelt[pceltFetched++] = items[next++];
                return pceltFetched == celt ? VSConstants.S_OK : VSConstants.S_FALSE;
            }
        }
        #endregion
    }

    /// <summary>
    /// A tool window frame: its caption and its control.
    /// </summary>
    public class WindowFrame
    {
        public event EventHandler Shown;

        public WindowFrame(string caption, Guid slot, Control control)
        {
            Caption = caption;
            Slot = slot;
            Control = control;
        }

        public string Caption { get; private set; }
        public Guid Slot { get; private set; }
        public Control Control { get; private set; }

        public event EventHandler CaptionChanged;

        /// <summary>
        /// The frame's caption is the only property kept.
        /// </summary>
        public int SetProperty(int propid, object var)
        {
            // Every other property is dropped yet still reports S_OK, unlike a Visual Studio
            // frame, which keeps them.
            if (propid == (int)__VSFPROPID.VSFPROPID_Caption)
            {
                Caption = (string)var;
                if (CaptionChanged != null)
                    CaptionChanged(this, EventArgs.Empty);
            }
            return VSConstants.S_OK;
        }

        public int GetProperty(int propid, out object pvar)
        {
            pvar = propid == (int)__VSFPROPID.VSFPROPID_Caption ? Caption : null;
            return pvar != null ? VSConstants.S_OK : VSConstants.E_NOTIMPL;
        }

        public int Show()
        {
            if (Shown != null)
                Shown(this, EventArgs.Empty);
            return VSConstants.S_OK;
        }
    }
}
