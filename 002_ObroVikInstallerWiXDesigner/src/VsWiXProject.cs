/*
 * Supplies the project-level services a WiX designer needs inside Visual Studio. It relays IDE
 * save and build events to designers and reads theme colours. It tracks WiX source files per
 * designer id, resolves variable references against this project or its referenced projects, and
 * edits the project's MSBuild file to add or remove harvested project outputs. The methods share
 * allWiXFiles (descriptors keyed by a uint item id), panes, References and solutionProjectList.
 * Designers open files under their id, modify them, then save or close them, and saving drops
 * descriptors whose status turns Removed. The MSBuild edits go through a non-public BuildProject
 * property and ProcessReferences method found by reflection on the project's automation object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Xml;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.VisualStudio.OLE.Interop;
using EnvDTE;
using EnvDTE80;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace ObroVik.Installer.WiXDesigner {
    internal partial class VsWiXProject : IDisposable {

        #region Public Methods

        /// <summary>
        /// Called when a build ends; clears the build flag before telling designers, so any
        /// designer that checks the flag while handling the notice already sees the build as
        /// stopped.
        /// </summary>
        public void OnBuildStopped() {
            buildStarted = false;
            // The BuildStopped notice carries no payload, hence the null argument.
            NotifyDesigners(ChangeContextType.BuildStopped, null);
        }

        public void OnBeforeBuildStarted() {
            
        }

        /// <summary>
        /// Routes a document-saved event to the one tracked WiX file whose running-document cookie
        /// matches, so that file can update its saved state.
        /// </summary>
        public void OnAfterSave(uint docCookie) {
            // The cookie is unsigned, so the first test only rejects zero, which never identifies
            // a document; with no tracked files there is nothing to match.
            if (docCookie <= 0 || allWiXFiles.Count <= 0) return;
            // Only files currently opened by a designer carry a meaningful cookie, and the loop
            // stops at the first match because a cookie names a single document.
            foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                if(f.Value.Opened && f.Value.DocCookie == docCookie) {
                    f.Value.NotifyBufferSaved();
                    break;
                }
            }
        }

        /// <summary>
        /// Reads a Visual Studio theme colour through the IVsUIShell2 service and converts it to a
        /// System.Drawing colour.
        /// </summary>
        public Color GetVsColor(VsSysColors vsColor) {
            IVsUIShell2 uiShell = _serviceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell2;
            uint value;
            // The shell returns a Win32 COLORREF (blue in the high byte, red in the low), which
            // FromWin32 decodes; Color.Empty is the fallback when the service is missing or the
            // call does not return S_OK, so callers should test IsEmpty.
            if (uiShell != null && uiShell.GetVSSysColorEx((int)vsColor, out value) == VSConstants.S_OK)
                return ColorTranslator.FromWin32((int)value);
            else
                return Color.Empty;
        }

        /// <summary>
        /// Returns the cached list of descriptors for the solution's loaded projects, rebuilding it
        /// only when refreshList is true.
        /// </summary>
        public List<ProjectDescriptor> GetSolutionProjects(bool refreshList) {
            if (refreshList) {
                if (solutionProjectList.Count > 0)
                    this.ClearSolutionProjectList();
                IEnumerable<IVsProject> loadedProjects = ProjectUtilities.LoadedProjects;
                foreach(IVsProject project in loadedProjects) {
                    solutionProjectList.Add(new ProjectDescriptor(project, this));
                }
            }
            // The same list instance is always returned, so a later call with refreshList true
            // rebuilds the contents that earlier callers still hold.
            return solutionProjectList;
        }

        /// <summary>
        /// Resolves a variable reference to a property value, either from a referenced project or,
        /// with no project part, from this project's own MSBuild properties. Example:
        /// "$(var.MyProj.en-US.TargetPath)" becomes "var.MyProj.en-US.TargetPath" after the
        /// parentheses are stripped, giving propName "TargetPath", projectName "MyProj.en-US", then
        /// culture "en-US" and projectName "MyProj". The result is an empty string when no property
        /// name can be found or no reference caption matches.
        /// </summary>
        public string GetReferencedProjectVariable(string variableName) {
            string value = string.Empty;
            string projectName = string.Empty;
            string propName = string.Empty;
            string culture = string.Empty;
            int pos;
            // Text up to and including the first '(' and from the first ')' on is dropped, so both
            // "$(a.b)" and a bare "a.b" parse the same way.
            pos = variableName.IndexOf('(');
            if (pos != -1)
                variableName = variableName.Substring(pos + 1);
            pos = variableName.IndexOf(')');
            if (pos != -1)
                variableName = variableName.Substring(0, pos);
            // The property name is whatever follows the last dot; a reference that ends with a dot
            // or has no dot at all leaves propName empty, and the method then returns an empty
            // string.
            pos = variableName.LastIndexOf('.');
            if (pos != -1 && pos < variableName.Length) {
                propName = variableName.Substring(pos + 1);
                // The segment before the first dot (such as "var") is always discarded. When the
                // first and last dots coincide, as in "var.TargetPath", no project name is set and
                // the lookup falls through to this project.
                int firstPos = variableName.IndexOf('.');
                if (firstPos != -1 && firstPos != pos) {
                    // Takes the text between the first and last dots, so a project name may itself
                    // contain dots before the culture check strips an optional suffix.
                    projectName = variableName.Substring(firstPos + 1, pos - firstPos - 1);
                    // A trailing ".xx" on the project name is treated as a culture only when
                    // GetCultureInfo accepts it. The suffix is removed from the name only when it
                    // is a valid culture, so "Proj.Foo" looks up "Proj.Foo".
                    pos = projectName.LastIndexOf('.');
                    if (pos != -1) {
                        string currentCulture = projectName.Substring(pos + 1);
                        if (!string.IsNullOrEmpty(currentCulture)) {
                            try {
                                CultureInfo ci = ProjectUtilities.GetCultureInfo(currentCulture);
                                if (ci != null) {
                                    culture = currentCulture;
                                    projectName = projectName.Substring(0, pos);
                                }
                            } catch (Exception) { }
                        }
                    }
                }
            }
            // Without a property name nothing is looked up and the initial empty value is
            // returned.
            if (!string.IsNullOrEmpty(propName)) {
                object deployObject;
                if (!string.IsNullOrEmpty(projectName)) {
                    // Caption matching here uses plain Equals, so it is case-sensitive, unlike the
                    // case-insensitive caption matches in AddProjectOutput; only the first
                    // matching reference is asked for the value.
                    foreach (ReferenceDescriptor reference in this.References.Values) {
                        if (reference.Caption.Equals(projectName)) {
                            value = reference.GetProperty(propName, culture);
                            break;
                        }
                    }
                } else {
                    // With no project part the value comes from this project's evaluated MSBuild
                    // project, reached through the non-public BuildProject property of the
                    // automation object.
                    deployObject = VsProject.Object;
                    if (deployObject != null) {
                        PropertyInfo property = deployObject.GetType().GetProperty("BuildProject", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (property != null) {
                            object oBuildProject = property.GetValue(deployObject, null);
                            if (oBuildProject is Microsoft.Build.Evaluation.Project) {
                                Microsoft.Build.Evaluation.Project msBuildProject = (Microsoft.Build.Evaluation.Project)oBuildProject;
                                // Returns the evaluated property directly; when the property is
                                // not defined, MSBuild's GetPropertyValue yields an empty string
                                // rather than null.
                                return msBuildProject.GetPropertyValue(propName);
                            }
                        }
                    }
                }
            }
            // Reached with an empty string when no reference matched, or when the MSBuild project
            // could not be obtained through reflection.
            return value;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Removes a pane registration, first closing every WiX file for that pane's designer id.
        /// </summary>
        internal void UnregisterPane(string paneName) {
            if (panes.ContainsKey(paneName)) {
                // The close has to run before the pane entry is removed, because its designer id
                // is read from that entry.
                this.CloseWiXFiles(panes[paneName].ID);
                panes.Remove(paneName);
            }
        }

        #region WiX Files Management
        /// <summary>
        /// Counts files that a given designer has open with unsaved changes; a file counts only
        /// when it is opened, dirty and has a view registered under designerId.
        /// </summary>
        internal int GetUnsavedFilesCount(int designerId) {
            int count = 0;
            if (allWiXFiles.Count > 0) {
                foreach(KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    if (f.Value.Opened && f.Value.IsDirty && f.Value.RegisteredViews.ContainsKey(designerId))
                        count++;
                }
            }
            return count;
        }
        
        /// <summary>
        /// Reports whether the first tracked file whose path matches (ignoring case) is open and
        /// dirty; an untracked path or a closed file gives false.
        /// </summary>
        internal bool IsWiXFileDirty(string filePath) {
            if (allWiXFiles.Count > 0) {
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    if (f.Value.FilePath.Equals(filePath, StringComparison.InvariantCultureIgnoreCase))
                        return f.Value.Opened && f.Value.IsDirty;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens one tracked file for a designer and hands back its XML document, or null when the
        /// path is not tracked or the open does not leave the file in the opened state.
        /// </summary>
        internal void OpenWiXFile(string filePath, int designerId, out XmlDocument document) {
            document = null;

            if (allWiXFiles.Count > 0) {
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    // Unlike the other path lookups, which use invariant-culture comparison, this
                    // one compares paths ordinally while ignoring case.
                    if (f.Value.FilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase)) {
                        f.Value.Open(designerId);
                        // Open may fail to open the file, so the Opened flag is checked again
                        // before the document is exposed; both branches stop the search at the
                        // first path match.
                        if (!f.Value.Opened)
                            break;
                        document = f.Value.Document;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Opens every tracked file for a designer and returns the opened ones as XML documents
        /// keyed by file path.
        /// </summary>
        internal void OpenWiXFiles(int designerId, out Dictionary<string, XmlDocument> documents) {
            documents = null;
            if (allWiXFiles.Count > 0) {
                // The output stays null when no files are tracked, but is an empty dictionary when
                // files exist and none could be opened, so callers must handle both cases.
                documents = new Dictionary<string, XmlDocument>();
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    f.Value.Open(designerId);
                    if (f.Value.Opened)
                        documents.Add(f.Value.FilePath, f.Value.Document);
                }
            }
        }

        /// <summary>
        /// Text counterpart of the overload above: the same opening rules, but each opened file's
        /// raw document text is returned instead of a parsed XmlDocument.
        /// </summary>
        internal void OpenWiXFiles(int designerId, out Dictionary<string, string> textLines) {
            textLines = null;
            if (allWiXFiles.Count > 0) {
                textLines = new Dictionary<string, string>();
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    f.Value.Open(designerId);
                    if (f.Value.Opened)
                        textLines.Add(f.Value.FilePath, f.Value.DocumentText);
                }
            }
        }

        /// <summary>
        /// Passes new text for a file to its descriptor on behalf of designerId; every descriptor
        /// whose path matches is updated, since the loop does not stop early.
        /// </summary>
        internal void ModifyWiXFile(int designerId, string filePath, string textLines) {
            if (allWiXFiles.Count > 0) {
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    if (f.Value.FilePath.Equals(filePath, StringComparison.InvariantCultureIgnoreCase))
                         f.Value.Modify(designerId, textLines);
                }
            }
        }

        /// <summary>
        /// XML counterpart of the text overload: every descriptor with a matching path receives the
        /// new document for designerId.
        /// </summary>
        internal void ModifyWiXFile(int designerId, string filePath, XmlDocument document) {
            if(allWiXFiles.Count > 0) {
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles) {
                    if (f.Value.FilePath.Equals(filePath, StringComparison.InvariantCultureIgnoreCase))
                        f.Value.Modify(designerId, document);
                }
            }
        }

        /// <summary>
        /// Asks every tracked file, opened or not, to release designerId; each descriptor decides
        /// for itself whether that designer had it open.
        /// </summary>
        internal void CloseWiXFiles(int designerId) {
            if (allWiXFiles.Count > 0) {
                foreach (KeyValuePair<uint, WiXFileDescriptor> f in allWiXFiles)
                    f.Value.Close(designerId);
            }
        }

        /// <summary>
        /// Saves all open files for a designer, with or without a prompt, optionally checking edit
        /// locks and closing the files afterwards. The cancel output reports the last save
        /// attempted, and a cancel stops the remaining files from being processed.
        /// </summary>
        internal void SaveWiXFiles(int designerId, bool promptSave, bool closeAfterSave, bool checkEditLocks, out bool cancel) {
            cancel = false;
            if (allWiXFiles.Count > 0) {
                List<uint> removedList = new List<uint>();
                // The loop walks an array snapshot of the descriptors, and removal is deferred
                // until after the loop, so the tracked collection is never changed while it is
                // being enumerated.
                WiXFileDescriptor[] allWiXFilesCopy = new WiXFileDescriptor[allWiXFiles.Count];
                allWiXFiles.Values.CopyTo(allWiXFilesCopy, 0);
                foreach (WiXFileDescriptor f in allWiXFilesCopy) {
                    if (f.Opened) {
                        if (promptSave)
                            f.SaveWithPrompt(designerId, checkEditLocks, closeAfterSave, out cancel);
                        else
                            f.Save(designerId, checkEditLocks, closeAfterSave, out cancel);
                        // A save can leave a descriptor in the Removed state; such descriptors are
                        // gathered here and disposed and dropped after the loop.
                        if (f.FileStatus == WiXFileDescriptor.Status.Removed)
                            removedList.Add(f.ItemID);
                        // Files already handled before the cancel keep their results, and their
                        // Removed entries are still cleaned up below.
                        if (cancel)
                            break;
                    }
                }
                // Each removed descriptor is disposed before its entry is dropped from the
                // collection, so no tracked entry points to a disposed descriptor.
                if (removedList.Count > 0) {
                    foreach (uint removedId in removedList) {
                        WiXFileDescriptor fd = allWiXFiles[removedId];
                        if (fd != null) {
                            fd.Dispose();
                            allWiXFiles.Remove(removedId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Non-prompting shortcut for the method above: saves every open file for the designer
        /// without edit-lock checks, keeps the files open, and applies the same snapshot and
        /// cleanup rules.
        /// </summary>
        internal void SaveWiXFiles(int designerId) {
            if (allWiXFiles.Count > 0) {
                bool cancel;
                List<uint> removedList = new List<uint>();
                WiXFileDescriptor[] allWiXFilesCopy = new WiXFileDescriptor[allWiXFiles.Count];
                allWiXFiles.Values.CopyTo(allWiXFilesCopy, 0);
                foreach (WiXFileDescriptor f in allWiXFilesCopy) {
                    if (f.Opened) {
                        // The cancel result stays local, so callers of this overload cannot tell
                        // whether a save was cancelled part way through.
                        f.Save(designerId, false, false, out cancel);
                        if (f.FileStatus == WiXFileDescriptor.Status.Removed)
                            removedList.Add(f.ItemID);
                        if (cancel)
                            break;
                    }
                }
                if (removedList.Count > 0) {
                    foreach (uint removedId in removedList) {
                        WiXFileDescriptor fd = allWiXFiles[removedId];
                        if (fd != null) {
                            fd.Dispose();
                            allWiXFiles.Remove(removedId);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the full text of RegisterForCOM.xml held under the project's XSLT item, or an
        /// empty string when the item is missing or the file has no open Document.
        /// </summary>
        internal string GetRegisterForCOMData() {
            EnvDTE.ProjectItem pi = GetXSLTItem(VsProject);
            if (pi != null) {
                EnvDTE.ProjectItem file = pi.ProjectItems.Item("RegisterForCOM.xml");
                if (file != null && file.Document != null) {
                    Document document = file.Document;
                    TextDocument textDocument = document.Object("TextDocument") as TextDocument;
                    // An edit point at the start reads all text up to the end point, which yields
                    // the editor's in-memory buffer rather than the file on disk.
                    EditPoint ep = textDocument.CreateEditPoint(textDocument.StartPoint);
                    return ep.GetText(textDocument.EndPoint);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Adds a project's output group as a harvested reference of this setup project: it creates
        /// or updates the ProjectReference item, installs a one-time chain of before-build
        /// harvesting tasks, and saves the project if anything changed. Any exception is shown in
        /// an error dialog instead of being passed to the caller.
        /// </summary>
        internal void AddProjectOutput(OutputGroup outputGroup, ProjectDescriptor projectDesc) {
            if (projectDesc == null) return;
            if (projectDesc.VsProject == null) return;
            try {
                bool bChanged = false;
                object dObject = VsProject.Object;
                object rObject = projectDesc.VsProject.Object;
                if (dObject != null && rObject != null) {
                    // The reference name comes from the referenced project's file name without its
                    // extension, normalized by ProjectUtilities; it is used both as the Name
                    // metadata and as the caption that reference descriptors are matched against.
                    string referenceName = ProjectUtilities.NormalizeProjectOutputName
                        (Path.GetFileNameWithoutExtension(projectDesc.VsProject.FullName));

                    this.AddReferenceXML(referenceName);
                    // The evaluated MSBuild project lives behind a non-public BuildProject
                    // property; if reflection does not find it, only the XML reference added above
                    // takes effect and nothing is saved.
                    PropertyInfo property = dObject.GetType().GetProperty("BuildProject", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (property != null) {
                        object oBuildProject = property.GetValue(dObject, null);
                        if (oBuildProject is Microsoft.Build.Evaluation.Project) {
                            Microsoft.Build.Evaluation.ProjectItem item = null;
                            Microsoft.Build.Evaluation.Project msBuildProject = (Microsoft.Build.Evaluation.Project)oBuildProject;
                            List<Microsoft.Build.Evaluation.ProjectItem> addedReferences = new List<Microsoft.Build.Evaluation.ProjectItem>();
                            // ProcessReferences is looked up by reflection and called first so the
                            // project's reference state is synchronized before the items are
                            // scanned.
                            MethodInfo processReferences = dObject.GetType().GetMethod("ProcessReferences", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (processReferences != null) processReferences.Invoke(dObject, null);
                            foreach (Microsoft.Build.Evaluation.ProjectItem pItem in msBuildProject.Items) {
                                // Scans ProjectReference items with direct metadata: an item whose
                                // Name equals the reference name (ignoring case) becomes the
                                // existing item, while items named "<name>_..." that carry
                                // ImportedFromVDProj metadata are collected for re-adding.
                                // Example: for "Lib", "lib" is the match and "Lib_Setup" with
                                // ImportedFromVDProj is collected.
                                if (pItem.ItemType == "ProjectReference" && pItem.DirectMetadataCount > 0) {
                                    foreach (ProjectMetadata pMeta in pItem.DirectMetadata) {
                                        if (pMeta.Name == "Name" && !string.IsNullOrEmpty(pMeta.EvaluatedValue)) {
                                            if (pMeta.EvaluatedValue.Equals(referenceName, StringComparison.InvariantCultureIgnoreCase))
                                                item = pItem;
                                            else if (pMeta.EvaluatedValue.StartsWith(referenceName + "_", StringComparison.InvariantCultureIgnoreCase) &&
                                                    pItem.HasMetadata("ImportedFromVDProj"))
                                                addedReferences.Add(pItem);
                                        }
                                    }
                                }
                            }
                            // A new reference is added only when no matching item exists and
                            // ProcessReferences was found, since that method is invoked again
                            // below to pick up the new item.
                            if (item == null) {
                                if (processReferences != null) {
                                    // The include is the referenced project's directory,
                                    // relativized to this project's root when possible, joined
                                    // with its project file name.
                                    IList<Microsoft.Build.Evaluation.ProjectItem> newItems = msBuildProject.AddItem("ProjectReference", Path.Combine
                                        (CommonUtilities.RelativizePathIfPossible(Path.GetDirectoryName(projectDesc.VsProject.FullName), this.RootDirectory), 
                                        Path.GetFileName(projectDesc.VsProject.FullName)));
                                    if (newItems != null && newItems.Count > 0) {
                                        Microsoft.Build.Evaluation.ProjectItem backItem = newItems[0];
                                        backItem.SetMetadataValue("Name", referenceName);
                                        // Format "B" gives the GUID in braces with hyphens, and
                                        // ToUpper makes the hex digits uppercase.
                                        backItem.SetMetadataValue("Project", projectDesc.Guid.ToString("B").ToUpper());
                                        backItem.SetMetadataValue("Private", "True");
                                        // DoNotHarvest is set to an empty string, not "True", so
                                        // the harvesting task conditions below still include this
                                        // reference.
                                        backItem.SetMetadataValue("DoNotHarvest", string.Empty);
                                        backItem.SetMetadataValue("RefProjectOutputGroups", outputGroup.ToString());
                                        backItem.SetMetadataValue("RefTargetDir", "INSTALLDIR");
                                        // The collected "<name>_" items are removed and then
                                        // re-added with the same item type and unevaluated
                                        // include, copying each direct metadata value in its
                                        // evaluated form.
                                        if (addedReferences.Count > 0) {
                                            foreach (Microsoft.Build.Evaluation.ProjectItem pItem in addedReferences)
                                                msBuildProject.RemoveItem(pItem);
                                            foreach (Microsoft.Build.Evaluation.ProjectItem pItem in addedReferences) {
                                                newItems = msBuildProject.AddItem(pItem.ItemType, pItem.UnevaluatedInclude);
                                                if (newItems != null && newItems.Count > 0) {
                                                    Microsoft.Build.Evaluation.ProjectItem newItem = newItems[0];
                                                    foreach (ProjectMetadata pMeta in pItem.DirectMetadata)
                                                        newItem.SetMetadataValue(pMeta.Name, pMeta.EvaluatedValue);
                                                }
                                            }
                                        }
                                        // Invoked again so the project picks up the newly added
                                        // reference; the matching descriptor's output-group text
                                        // is then set to the requested group.
                                        processReferences.Invoke(dObject, null);
                                        // The caption search is case-insensitive and stops at the
                                        // first match; when nothing matches, the item has still
                                        // been added and bChanged is still set.
                                        if (this.References.Count > 0) {
                                            foreach (ReferenceDescriptor pr in this.References.Values) {
                                                if (pr.Caption.Equals(referenceName, StringComparison.InvariantCultureIgnoreCase)) {
                                                    pr.ProjectOutputGroupsText = outputGroup.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        bChanged = true;
                                    }
                                }
                            } else {
                                // For an existing reference, a None group changes nothing, and
                                // other groups are merged into the matching descriptor's current
                                // list.
                                if (this.References.Count > 0 && outputGroup != OutputGroup.None) {
                                    foreach (ReferenceDescriptor pr in this.References.Values) {
                                        if (pr.Caption.Equals(referenceName, StringComparison.InvariantCultureIgnoreCase)) {
                                            // The group is appended only when it is absent, so the
                                            // same group is never listed twice, and harvesting is
                                            // switched on if it was off.
                                            List<OutputGroup> currentGroups = new List<OutputGroup>(pr.ProjectOutputGroups);
                                            if (!currentGroups.Contains(outputGroup)) {
                                                currentGroups.Add(outputGroup);
                                                pr.ProjectOutputGroups = currentGroups.ToArray();
                                            }
                                            if (!pr.Harvest)
                                                pr.Harvest = true;
                                            // bChanged is set whenever a caption matches, even if
                                            // the group was already present and harvesting was
                                            // already on, so the project is saved in that case
                                            // too.
                                            bChanged = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // The harvesting task chain is appended to the before-build target
                            // only once; IsBeforeBuildTasksAdded guards against adding it on every
                            // call.
                            ProjectTargetElement beforeBuildTarget = this.GetBeforeBuildTarget(msBuildProject);
                            if (beforeBuildTarget != null && !this.IsBeforeBuildTasksAdded(beforeBuildTarget)) {
                                // The two directories receive heat's raw XML and the transformed
                                // WiX sources that the later steps read and write.
                                ProjectTaskElement task = beforeBuildTarget.AddTask("MakeDir");
                                task.SetParameter("Directories", "$(IntermediateOutputPath)Harvested XML");

                                task = beforeBuildTarget.AddTask("MakeDir");
                                task.SetParameter("Directories", "$(IntermediateOutputPath)Harvested Output");

                                // Each XSLT step is added in two copies: one conditioned on
                                // MSBuildToolsVersion 12 or lower, the other on 14 or higher with
                                // UseTrustedSettings enabled. This pass, with operationType
                                // HeatFiles, writes the list of COM files to _COMFiles.txt.
                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "XSLT\\RegisterForCOM.xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslRegisterForCOM.xslt");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.SetParameter("Parameters", 
                                    "<Parameter Name='operationType' Value='HeatFiles'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)'/>");
                                task.Condition = "$(MSBuildToolsVersion) <= 12";

                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "XSLT\\RegisterForCOM.xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslRegisterForCOM.xslt");
                                task.SetParameter("UseTrustedSettings", "true");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.SetParameter("Parameters",
                                    "<Parameter Name='operationType' Value='HeatFiles'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)'/>");
                                task.Condition = "$(MSBuildToolsVersion) >= 14";

                                // The lines of _COMFiles.txt become COMFilelist items, and the
                                // next task turns them into absolute paths in ResolvedCOMFilelist.
                                task = beforeBuildTarget.AddTask("ReadLinesFromFile");
                                task.SetParameter("File", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.AddOutputItem("Lines", "COMFilelist");

                                task = beforeBuildTarget.AddTask("ConvertToAbsolutePath");
                                task.SetParameter("Paths", "@(COMFilelist)");
                                task.AddOutputItem("AbsolutePaths", "ResolvedCOMFilelist");

                                task = beforeBuildTarget.AddTask("Exec");
                                task.SetParameter("Command", "\"$(Wix)Bin\\heat.exe\" file \"%(ResolvedCOMFilelist.Identity)\" -sw -gg -sfrag -nologo -srd -out \"$(IntermediateOutputPath)Harvested XML\\_%(Filename).com.xml\"");
                                task.SetParameter("IgnoreExitCode", "false");
                                task.SetParameter("WorkingDirectory", "$(MSBuildProjectDirectory)");
                                task.Condition = "'%(ResolvedCOMFilelist.Identity)'!=''";

                                // The TransformFiles pass reuses _COMFiles.txt as its output, this
                                // time listing harvested XML files to convert, which the next task
                                // reads into XMLFileList.
                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "XSLT\\RegisterForCOM.xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslRegisterForCOM.xslt");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.SetParameter("Parameters", 
                                    "<Parameter Name='operationType' Value='TransformFiles'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)Harvested XML\\'/>");
                                task.Condition = "$(MSBuildToolsVersion) <= 12";

                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "XSLT\\RegisterForCOM.xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslRegisterForCOM.xslt");
                                task.SetParameter("UseTrustedSettings", "true");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.SetParameter("Parameters",
                                    "<Parameter Name='operationType' Value='TransformFiles'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)Harvested XML\\'/>");
                                task.Condition = "$(MSBuildToolsVersion) >= 14";

                                task = beforeBuildTarget.AddTask("ReadLinesFromFile");
                                task.SetParameter("File", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.AddOutputItem("Lines", "XMLFileList");

                                // Transforms each listed XML file with XslFile.xslt into a .wsx
                                // file under Harvested Output, batched per file and skipped for
                                // empty entries.
                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "%(XMLFileList.Identity)");
                                task.SetParameter("XslInputPath", "XSLT\\XslFile.xslt");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)Harvested Output\\%(Filename).wsx");
                                task.SetParameter("Parameters", "<Parameter Name='sourceFilePath' Value='%(XMLFileList.Identity)'/>");
                                task.Condition = "'%(XMLFileList.Identity)'!='' And $(MSBuildToolsVersion) <= 12";

                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "%(XMLFileList.Identity)");
                                task.SetParameter("XslInputPath", "XSLT\\XslFile.xslt");
                                task.SetParameter("UseTrustedSettings", "true");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)Harvested Output\\%(Filename).wsx");
                                task.SetParameter("Parameters", "<Parameter Name='sourceFilePath' Value='%(XMLFileList.Identity)'/>");
                                task.Condition = "'%(XMLFileList.Identity)'!='' And $(MSBuildToolsVersion) >= 14";

                                // References imported from VDProj are harvested by running
                                // heat.exe through Exec, once per ProjectReference, passing the
                                // reference's output groups with -pog.
                                task = beforeBuildTarget.AddTask("Exec");
                                task.SetParameter("Command", "\"$(Wix)Bin\\heat.exe\" project \"%(ProjectReference.FullPath)\" -projectname \"%(ProjectReference.Name)\" -pog %(ProjectReference.RefProjectOutputGroups) -gg -sfrag -nologo -out \"$(IntermediateOutputPath)Harvested XML\\_%(ProjectReference.Name).xml\"");
                                task.SetParameter("IgnoreExitCode", "false");
                                task.SetParameter("WorkingDirectory", "$(MSBuildProjectDirectory)");
                                task.Condition = "'%(ProjectReference.FullPath)'!='' And '%(ProjectReference.DoNotHarvest)'!='True' And '%(ProjectReference.ImportedFromVDProj)'=='True'";

                                // All other references go through the HeatProject task, which
                                // writes to the same "_<Name>.xml" path. Both harvesting routes
                                // skip references whose DoNotHarvest metadata is exactly "True".
                                task = beforeBuildTarget.AddTask("HeatProject");
                                task.SetParameter("Project", "%(ProjectReference.FullPath)");
                                task.SetParameter("ProjectName", "%(ProjectReference.Name)");
                                task.SetParameter("OutputFile", "$(IntermediateOutputPath)Harvested XML\\_%(ProjectReference.Name).xml");
                                task.SetParameter("ProjectOutputGroups", "%(ProjectReference.RefProjectOutputGroups)");
                                task.SetParameter("ToolPath", "$(Wix)Bin\\");
                                task.SetParameter("SuppressAllWarnings", "true");
                                task.SetParameter("AutogenerateGuids", "false");
                                task.SetParameter("GenerateGuidsNow", "true");
                                task.SetParameter("SuppressFragments", "true");
                                task.SetParameter("SuppressUniqueIds", "false");
                                task.Condition = "'%(ProjectReference.FullPath)'!='' And '%(ProjectReference.DoNotHarvest)'!='True' And '%(ProjectReference.ImportedFromVDProj)'!='True'";

                                // Converts each reference's harvested XML into "_<Name>.wxs" with
                                // XslProjectOutput.xslt, but only when the harvested XML file
                                // exists.
                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "$(IntermediateOutputPath)Harvested XML\\_%(ProjectReference.Name).xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslProjectOutput.xslt");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)Harvested Output\\_%(ProjectReference.Name).wxs");
                                task.SetParameter("Parameters", 
                                    "<Parameter Name='projectName' Value='%(ProjectReference.Name)'/><Parameter Name='projectFilePath' Value='%(ProjectReference.FullPath)'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)Harvested Output\\'/>");
                                task.Condition = "'%(ProjectReference.FullPath)'!='' And '%(ProjectReference.DoNotHarvest)'!='True' And Exists('$(IntermediateOutputPath)Harvested XML\\_%(ProjectReference.Name).xml') And $(MSBuildToolsVersion) <= 12";

                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "$(IntermediateOutputPath)Harvested XML\\_%(ProjectReference.Name).xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslProjectOutput.xslt");
                                task.SetParameter("UseTrustedSettings", "true");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)Harvested Output\\_%(ProjectReference.Name).wxs");
                                task.SetParameter("Parameters", 
                                    "<Parameter Name='projectName' Value='%(ProjectReference.Name)'/><Parameter Name='projectFilePath' Value='%(ProjectReference.FullPath)'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)Harvested Output\\'/>");
                                task.Condition = "'%(ProjectReference.FullPath)'!='' And '%(ProjectReference.DoNotHarvest)'!='True' And Exists('$(IntermediateOutputPath)Harvested XML\\_%(ProjectReference.Name).xml') And $(MSBuildToolsVersion) >= 14";

                                // The CompileFiles pass writes the final list of generated COM
                                // sources to _COMFiles.txt, which is then read into WSXFileList.
                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "XSLT\\RegisterForCOM.xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslRegisterForCOM.xslt");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.SetParameter("Parameters", 
                                    "<Parameter Name='operationType' Value='CompileFiles'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)Harvested Output\\'/>");
                                task.Condition = "$(MSBuildToolsVersion) <= 12";

                                task = beforeBuildTarget.AddTask("XslTransformation");
                                task.SetParameter("XmlInputPaths", "XSLT\\RegisterForCOM.xml");
                                task.SetParameter("XslInputPath", "XSLT\\XslRegisterForCOM.xslt");
                                task.SetParameter("UseTrustedSettings", "true");
                                task.SetParameter("OutputPaths", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.SetParameter("Parameters",
                                    "<Parameter Name='operationType' Value='CompileFiles'/><Parameter Name='intermediateDir' Value='$(IntermediateOutputPath)Harvested Output\\'/>");
                                task.Condition = "$(MSBuildToolsVersion) >= 14";

                                task = beforeBuildTarget.AddTask("ReadLinesFromFile");
                                task.SetParameter("File", "$(IntermediateOutputPath)_COMFiles.txt");
                                task.AddOutputItem("Lines", "WSXFileList");

                                // Adds each reference's generated .wxs, when it exists, to the
                                // Compile items so the WiX build compiles it.
                                task = beforeBuildTarget.AddTask("CreateItem");
                                task.SetParameter("Include", "$(IntermediateOutputPath)Harvested Output\\_%(ProjectReference.Name).wxs");
                                task.Condition = "'%(ProjectReference.FullPath)'!='' And '%(ProjectReference.DoNotHarvest)'!='True' And Exists('$(IntermediateOutputPath)Harvested Output\\_%(ProjectReference.Name).wxs')";
                                task.AddOutputItem("Include", "Compile");

                                // Adds the listed COM sources to Compile as well, checking each
                                // file for existence.
                                task = beforeBuildTarget.AddTask("CreateItem");
                                task.SetParameter("Include", "@(WSXFileList)");
                                task.Condition = "Exists('%(WSXFileList.Identity)')";
                                task.AddOutputItem("Include", "Compile");

                                bChanged = true;
                            }
                        }
                        // Saving is skipped when nothing changed; the empty string passed to Save
                        // is forwarded as the file name argument.
                        if (bChanged)
                            this.VsProject.Save(string.Empty);
                    }
                }
            } catch (Exception e) {
                // Every failure in the steps above ends here; it is reported to the user and not
                // rethrown, so callers get no sign that the operation failed.
                DTEHelperObject.ShowErrorDialog(this, e);
            }
        }

        /// <summary>
        /// Removes one output group from a referenced project and deletes the whole reference once
        /// no groups remain.
        /// </summary>
        internal void RemoveProjectOutput(OutputGroup outputGroup, ProjectDescriptor projectDesc) {
            if (projectDesc == null) return;
            ReferenceDescriptor pr = projectDesc.ReferenceDescriptor;
            // When the descriptor has no linked reference, one is searched for by comparing the
            // GUID of each reference's referenced project with this project's GUID.
            if (pr == null) {
                foreach (ReferenceDescriptor prd in this.References.Values) {
                    if (prd.ReferencedProject != null) {
                        if (prd.ReferencedProject.Guid.Equals(projectDesc.Guid)) {
                            pr = prd;
                            break;
                        }
                    }
                }
            }
            if (pr != null) {
                // A group that is not currently listed leaves everything unchanged.
                List<OutputGroup> currentGroups = new List<OutputGroup>(pr.ProjectOutputGroups);
                if (currentGroups.Contains(outputGroup)) {
                    currentGroups.Remove(outputGroup);
                    // Example: removing Binaries from [Binaries, Content] stores [Content];
                    // removing the last group instead removes the reference node itself.
                    if (currentGroups.Count > 0)
                        pr.ProjectOutputGroups = currentGroups.ToArray();
                    else {
                        object refNode = pr.GetReferenceNode();
                        if (refNode != null) {
                            // The node's public Remove method is found by reflection and called
                            // with true; any exception it throws is swallowed, so the reference
                            // may remain if removal fails.
                            MethodInfo removeMethod = refNode.GetType().GetMethod("Remove", BindingFlags.Instance | BindingFlags.Public);
                            if (removeMethod != null) {
                                try {
                                    removeMethod.Invoke(refNode, new object[] { true });
                                } catch (Exception) { }
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }
}
