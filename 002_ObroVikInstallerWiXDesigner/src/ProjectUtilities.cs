/*
 * Helpers that reach the Visual Studio shell through the services of VsPackage.CurrentInstance.
 * They list the loaded projects, map project files, automation projects and item ids to
 * hierarchies, GUIDs and paths, and resolve cultures by LCID or by name. OpenFileInternal puts an
 * edit lock on a document in the running document table; when the document is not open, it first
 * creates a text buffer, loads the file into it and registers it. ProjectDescriptor pairs one
 * IVsProject with its owning VsWiXProject and an optional reference, and derives the automation
 * project, GUID, active configuration and copy-local dependencies from the hierarchy's root item.
 * Most lookups answer a failed HRESULT with null, an empty value or Guid.Empty, while
 * OpenFileInternal throws on failed calls to the table, registry or buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Helpers over the shell's solution, hierarchies and running document table.
    /// </summary>
    internal static class ProjectUtilities
    {
        internal static IVsSolution GetVsSolution()
        {
            // The 'as' cast gives null when the service is absent or of another type, so callers
            // check for null.
            return VsPackage.CurrentInstance.GetService(typeof(SVsSolution)) as IVsSolution;
        }

        /// <summary>
        /// The projects loaded in the solution.
        /// </summary>
        internal static IEnumerable<IVsProject> LoadedProjects
        {
            get
            {
                List<IVsProject> projects = new List<IVsProject>();
                IVsSolution solution = GetVsSolution();
                IEnumHierarchies hierarchies;
                // The type GUID only matters with EPF_MATCHTYPE, so an empty GUID with the
                // loaded-in-solution flag asks for every loaded hierarchy.
                Guid any = Guid.Empty;
                // With no solution, or when enumeration fails, the result is an empty list, not
                // null.
                if (solution == null || ErrorHandler.Failed(solution.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref any, out hierarchies)))
                    return projects;
                IVsHierarchy[] one = new IVsHierarchy[1];
                uint fetched;
                // Hierarchies are fetched one at a time into the one-slot array, and the loop
                // stops as soon as Next returns anything but S_OK or fetches nothing.
                while (hierarchies.Next(1, one, out fetched) == VSConstants.S_OK && fetched == 1)
                {
                    // Hierarchies that don't implement IVsProject are skipped, so every entry can
                    // be asked for its document path.
                    if (one[0] is IVsProject)
                        projects.Add(one[0] as IVsProject);
                }
                return projects;
            }
        }

        /// <summary>
        /// The loaded project whose file is the given path.
        /// </summary>
        internal static IVsHierarchy GetHierarchy(string projectFile)
        {
            // Each call enumerates all loaded projects again. Both paths are made full and
            // compared ignoring case, so "C:\a\..\P.wixproj" matches "c:\p.wixproj".
            foreach (IVsProject project in LoadedProjects)
            {
                string path;
                if (ErrorHandler.Succeeded(project.GetMkDocument(VSConstants.VSITEMID_ROOT, out path)) &&
                    string.Equals(Path.GetFullPath(path), Path.GetFullPath(projectFile), StringComparison.OrdinalIgnoreCase))
                    return project as IVsHierarchy;
            }
            return null;
        }

        internal static IVsHierarchy GetHierarchyOfProject(Project project)
        {
            IVsSolution solution = GetVsSolution();
            IVsHierarchy hierarchy;
            // A null project, a missing solution or an unknown unique name gives null.
            if (project == null || solution == null || ErrorHandler.Failed(solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy)))
                return null;
            return hierarchy;
        }

        internal static Guid GetProjectGuid(IVsHierarchy hierarchy)
        {
            Guid guid;
            // VSITEMID_ROOT asks the project node itself, not one of its items.
            if (hierarchy == null || ErrorHandler.Failed(hierarchy.GetGuidProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ProjectIDGuid, out guid)))
                return Guid.Empty;
            return guid;
        }

        internal static string GetProjectItemFilePath(IVsProject project, uint itemId)
        {
            string path;
            if (project == null || ErrorHandler.Failed(project.GetMkDocument(itemId, out path)))
                return null;
            return path;
        }

        /// <summary>
        /// The item (at any depth) whose file is the given path.
        /// </summary>
        internal static ProjectItem GetProjectItemByPath(string path, ProjectItems items)
        {
            if (items == null)
                return null;
            foreach (ProjectItem item in items)
            {
                // Automation file indexes start at 1. The search is depth-first: an item's own
                // file is checked before its children. The paths are compared as given, ignoring
                // case but without normalizing.
                if (item.FileCount > 0 && string.Equals(item.get_FileNames(1), path, StringComparison.OrdinalIgnoreCase))
                    return item;
                ProjectItem found = GetProjectItemByPath(path, item.ProjectItems);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A culture by LCID ("1033") or by name ("en-US").
        /// </summary>
        internal static CultureInfo GetCultureInfo(string culture)
        {
            int lcid;
            // "1033" parses as a number and is looked up as an LCID; "en-US" fails to parse and is
            // looked up by name. Either lookup throws for an unknown culture.
            if (int.TryParse(culture, out lcid))
                return CultureInfo.GetCultureInfo(lcid);
            return CultureInfo.GetCultureInfo(culture);
        }

        internal static CultureInfo GetCultureInfo(int lcid)
        {
            return CultureInfo.GetCultureInfo(lcid);
        }

        internal static bool IsNeutralLCID(int lcid)
        {
            // The number goes through the string overload, so 0 is caught by the "0" check before
            // any lookup.
            return IsNeutralLCID(lcid.ToString());
        }

        /// <summary>
        /// True for an empty or zero LCID and for neutral cultures.
        /// </summary>
        internal static bool IsNeutralLCID(string lcid)
        {
            // "", "0" and "neutral" count as neutral without a lookup; "en" is looked up by name
            // and is neutral, while "en-US" is not.
            if (string.IsNullOrEmpty(lcid) || lcid == "0" || lcid.Equals("neutral", StringComparison.OrdinalIgnoreCase))
                return true;
            try
            {
                return GetCultureInfo(lcid).IsNeutralCulture;
            }
            catch (Exception)
            {
                // A culture that can't be resolved counts as not neutral instead of throwing.
                return false;
            }
        }

        /// <summary>
        /// A project or output name made fit for WiX identifiers: every character that is not a
        /// letter, digit, '_' or '.' becomes '_'.
        /// </summary>
        internal static string NormalizeProjectOutputName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            StringBuilder result = new StringBuilder(name.Length);
            // Example: "My App-2.0" becomes "My_App_2.0". IsLetterOrDigit also keeps non-ASCII
            // letters, so "Café" is unchanged.
            foreach (char c in name)
                result.Append(char.IsLetterOrDigit(c) || c == '_' || c == '.' ? c : '_');
            return result.ToString();
        }

        /// <summary>
        /// Opens the file's text buffer without an editor: an edit lock on the document already
        /// in the running document table, or a new text buffer loaded from the file and
        /// registered there.
        /// </summary>
        internal static bool OpenFileInternal(string filePath, IVsHierarchy hierarchy, uint itemId, out uint docCookie, out bool readOnly)
        {
            docCookie = 0;
            // readOnly is set first, so the caller gets it even when the method returns false or
            // throws; a missing file counts as writable.
            readOnly = File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.ReadOnly) != 0;
            IVsRunningDocumentTable rdt = VsPackage.CurrentInstance.GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
            if (rdt == null)
                return false;
            IVsHierarchy docHierarchy;
            uint docItemId;
            IntPtr docData;
            // If the document is already in the table, this call adds the edit lock and returns
            // its data and cookie.
            ErrorHandler.ThrowOnFailure(rdt.FindAndLockDocument((uint)_VSRDTFLAGS.RDT_EditLock, filePath, out docHierarchy, out docItemId, out docData, out docCookie));
            if (docData != IntPtr.Zero)
            {
                // The returned document data carries a COM reference; only the cookie is kept, so
                // the reference is released here.
                Marshal.Release(docData);
                return docCookie != 0;
            }

            ILocalRegistry registry = VsPackage.CurrentInstance.GetService(typeof(SLocalRegistry)) as ILocalRegistry;
            if (registry == null)
                return false;
            // The text buffer's CLSID is taken from the interop class, and the buffer is created
            // in-process as a bare IUnknown.
            Guid clsid = typeof(VsTextBufferClass).GUID;
            Guid iid = VSConstants.IID_IUnknown;
            IntPtr unknown;
            ErrorHandler.ThrowOnFailure(registry.CreateInstance(clsid, null, ref iid, (uint)Microsoft.VisualStudio.OLE.Interop.CLSCTX.CLSCTX_INPROC_SERVER, out unknown));
            try
            {
                IVsPersistDocData persist = (IVsPersistDocData)Marshal.GetObjectForIUnknown(unknown);
                // The file is loaded into the buffer before registration, so the table never holds
                // an empty buffer for this path.
                ErrorHandler.ThrowOnFailure(persist.LoadDocData(filePath));
                // The buffer is registered under the caller's hierarchy and item id, with an edit
                // lock held for the returned cookie.
                ErrorHandler.ThrowOnFailure(rdt.RegisterAndLockDocument((uint)_VSRDTFLAGS.RDT_EditLock, filePath, hierarchy, itemId, unknown, out docCookie));
            }
            finally
            {
                // The reference from CreateInstance is released whether loading and registering
                // succeed or throw.
                Marshal.Release(unknown);
            }
            // A zero cookie means nothing was registered, which is reported as failure.
            return docCookie != 0;
        }
    }

    /// <summary>
    /// A project of the solution as the designer sees it: the one a reference points to, or one
    /// offered for a project output.
    /// </summary>
    internal class ProjectDescriptor : IDisposable
    {
        /// <summary>
        /// The owning WiX project; GetReferenceNodeById goes through its automation object.
        /// </summary>
        private readonly VsWiXProject parent;

        internal ProjectDescriptor(IVsProject project, VsWiXProject parent)
            : this(project, parent, null)
        {
        }

        internal ProjectDescriptor(IVsProject project, VsWiXProject parent, VsWiXProject.ReferenceDescriptor reference)
        {
            this.InternalProject = project;
            this.parent = parent;
            this.ReferenceDescriptor = reference;
        }

        /// <summary>
        /// Dispose sets this to null, after which VsProject and Dependencies give null, Guid gives
        /// Guid.Empty and ActiveConfiguration gives an empty string.
        /// </summary>
        internal IVsProject InternalProject { get; set; }
        internal VsWiXProject.ReferenceDescriptor ReferenceDescriptor { get; private set; }

        /// <summary>
        /// The automation object of the project.
        /// </summary>
        internal Project VsProject
        {
            get
            {
                object extObject;
                IVsHierarchy hierarchy = InternalProject as IVsHierarchy;
                // The root item's ExtObject is the automation object; projects without an EnvDTE
                // Project give null through the cast.
                if (hierarchy == null || ErrorHandler.Failed(hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out extObject)))
                    return null;
                return extObject as Project;
            }
        }

        internal Guid Guid
        {
            get { return ProjectUtilities.GetProjectGuid(InternalProject as IVsHierarchy); }
        }

        /// <summary>
        /// "Configuration|Platform" of the project's active configuration.
        /// </summary>
        internal string ActiveConfiguration
        {
            get
            {
                Project project = VsProject;
                // Any missing link in the chain gives an empty string, not an exception.
                if (project == null || project.ConfigurationManager == null || project.ConfigurationManager.ActiveConfiguration == null)
                    return string.Empty;
                Configuration configuration = project.ConfigurationManager.ActiveConfiguration;
                // Example: configuration "Debug" on platform "x86" gives "Debug|x86".
                return configuration.ConfigurationName + "|" + configuration.PlatformName;
            }
        }

        /// <summary>
        /// The files that an output group of the project needs beside it, as file URIs: for the
        /// binaries, the project's copy-local references; other groups need none.
        /// </summary>
        internal string[] Dependencies(OutputGroup group)
        {
            Project project = VsProject;
            // Only projects whose automation Object is a VSLangProj.VSProject expose references.
            // Others give null, unlike the empty array that other output groups get.
            VSLangProj.VSProject langProject = project != null ? project.Object as VSLangProj.VSProject : null;
            if (langProject == null)
                return null;
            List<string> uris = new List<string>();
            if (group == OutputGroup.Binaries)
                foreach (VSLangProj.Reference reference in langProject.References)
                    if (reference.CopyLocal && !string.IsNullOrEmpty(reference.Path))
                        uris.Add(new Uri(reference.Path).AbsoluteUri);
            return uris.ToArray();
        }

        /// <summary>
        /// The WiX project's reference node of that hierarchy item, reached by reflection.
        /// </summary>
        internal object GetReferenceNodeById(uint id)
        {
            object projectObject = parent.VsProject.Object;
            // The method is looked up by name on the runtime type of the project's automation
            // object. It is invoked with the item id as a boxed uint, and the result is null when
            // no such public instance method exists.
            MethodInfo nodeFromItemId = projectObject.GetType().GetMethod(VsWiXProject.ReferenceDescriptor.WiXNodeFromItemIdMethodName, BindingFlags.Public | BindingFlags.Instance);
            return nodeFromItemId != null ? nodeFromItemId.Invoke(projectObject, new object[] { id }) : null;
        }

        public void Dispose()
        {
            // Dispose only drops these references; it releases no COM objects.
            InternalProject = null;
            ReferenceDescriptor = null;
        }
    }
}
