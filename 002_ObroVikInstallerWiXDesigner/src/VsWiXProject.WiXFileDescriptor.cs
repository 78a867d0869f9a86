/*
 * Wraps one WiX XML file of the project. It opens the file in the running document table, keeps a
 * text copy and an XmlDocument in step with the editor buffer, and lets designer views change,
 * save and close it. Open registers the caller's view manager and parses the buffer. Modify writes
 * designer output under the updatingOnUserEdit flag, so buffer events reach only the other views.
 * Edits typed in the text editor mark the parsed copy stale and restart a timer that re-parses it.
 * Saves act only when the caller is the sole registered view.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;

using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace ObroVik.Installer.WiXDesigner
{
    internal partial class VsWiXProject
    {
        /// <summary>
        /// Represents a generic file containing source code or other types of data in a Visual Studio project
        /// </summary>
        public partial class WiXFileDescriptor: IVsTextLinesEvents, IDisposable
        {
            /// <summary>
            /// Specifies the file status
            /// </summary>
            public enum Status
            {
                /// <summary>
                /// Default
                /// </summary>
                Default = 0,
                
                /// <summary>
                /// New file instance
                /// </summary>
                New = 1,
                
                /// <summary>
                /// File contents has been modified
                /// </summary>
                Modified = 2,


                /// <summary>
                /// The file has been removed from the project
                /// </summary>
                Removed = 3
            };

            /// <summary>
            /// Specifies why the language service is required to do work
            /// </summary>
            private enum ParseReason
            {
                /// <summary> Why not? </summary>
                None = 0, 
                /// <summary> For MemberSelect (IntelliSense) </summary>
                MemberSelect, 
                /// <summary> For HighlightBraces </summary>
                HighlightBraces, 
                /// <summary> For both Member Select and Highlight Braces </summary>
                MemberSelectAndHighlightBraces,
                /// <summary> MatchBraces (VS 8.0) </summary>
                MatchBraces,
                /// <summary> Check for naming conformance </summary>
                Check,
                /// <summary> Complete the current word (VS 8.0) </summary>
                CompleteWord,
                /// <summary> Complete the current word and display the list of matches (VS 8.0) </summary>
                DisplayMemberList,
                /// <summary> Provide tooltip information in the editor (VS 8.0) </summary>
                QuickInfo,
                /// <summary> Provide data tips in the debugger (VS 8.0) </summary>
                MethodTip,
                /// <summary> Autos window changed contents (VS 8.0) </summary>
                Autos,
                /// <summary> Language service is expected to record its current CodeSpan information (VS 8.0) </summary>
                CodeSpan,
                /// <summary> Goto definition, etc. (VS 8.0) </summary>
                Goto,
            };
            
            #region Public properties
            /// <summary>
            /// Gets the document cookies (if loaded. 0 otherwise)
            /// </summary>
            public uint DocCookie => docCookie;

            /// <summary>
            /// Gets the hierarchy object owning this file
            /// </summary>
            public IVsHierarchy Hierarchy => hierarchy;
            
            /// <summary>
            /// Gets a value indicating whether the file must be saved
            /// </summary>
            public bool IsDirty
            {
                // While the document is loaded, the buffer's own dirty flag decides. Otherwise the
                // file counts as dirty whenever the cached text or XmlDocument is not marked
                // current.
                get
                {
                    if (docCookie > 0 && textLines != null)
                    {
                        int dirty;
                        ((IVsPersistDocData)textLines).IsDocDataDirty(out dirty);
                        // IsDocDataDirty reports a nonzero value for a dirty buffer, so any
                        // positive value means unsaved changes.
                        return dirty > 0;
                    }
                    return !isDocUpToDate;
                }
            }

            /// <summary>
            /// Indicates whether the document buffer has been changed internally
            /// </summary>
            public bool IsInternalBufferChanged => internalBufferChanged;

            /// <summary>
            /// XmlDocument object that represents this WiX file
            /// </summary>
            public XmlDocument Document => document;
            
            /// <summary>
            /// Represents the document outer xml either stored in the file or in the buffer (if currently loaded)
            /// </summary>
            public string DocumentText => documentText;
            
            /// <summary>
            /// Indicates whether the file is committing to be saved
            /// </summary>
            public bool IsInSaveMode => isInSaveMode;

            /// <summary>
            /// Returns the list of registered view managers
            /// </summary>
            public Hashtable RegisteredViews => viewList;
            #endregion

            #region Event   Handlers

            #region IVsTextLinesEvents Members
            /// <summary>
            /// Two cases are handled here. When updatingOnUserEdit is set, the change was written
            /// by Modify, so every view except the requesting designer is told about it, and the
            /// requester does not get its own edit back. Otherwise the edit came from the editor
            /// itself, so the cached parse is marked stale and every registered view is notified.
            /// </summary>
            void IVsTextLinesEvents.OnChangeLineAttributes(int iFirstLine, int iLastLine)
            {
                if (updatingOnUserEdit)
                {
                    if (activeDesignerID != -1 && viewList.Count > 0)
                    {
                        foreach (VsViewManager viewManager in viewList.Values)
                        {
                            if (viewManager.Pane.ID != activeDesignerID)
                            {
                                viewManager.OnChangeLineAttributes(this, iFirstLine, iLastLine);
                                viewManager.OnFileBufferStatusChanged(this);
                            }
                        }
                    }
                }
                else
                {
                    // Marking the copy stale makes the next RefreshDocument call re-read and
                    // re-parse the buffer.
                    isDocUpToDate = false;
                    if (viewList.Count > 0)
                    {
                        foreach (VsViewManager viewManager in viewList.Values)
                        {
                            viewManager.OnChangeLineAttributes(this, iFirstLine, iLastLine);
                            viewManager.OnFileBufferStatusChanged(this);
                        }
                    }                    
                }
            }
            
            /// <summary>
            /// Stopping the timer first makes each burst of edits cause a single refresh.
            /// Exceptions are swallowed because half-typed XML often fails to parse. In that case
            /// isDocUpToDate stays false and the next tick or Open tries again.
            /// </summary>
            private void onTextChangedTimer_Tick(object sender, EventArgs e)
            {
                onTextChangedTimer.Stop();
                try
                {
                    RefreshDocument();
                }
                catch (Exception) {}
            }

            /// <summary>
            /// This mirrors OnChangeLineAttributes but also marks the project's WiX model dirty in
            /// both cases. For edits from the text editor, it also schedules a delayed re-parse.
            /// </summary>
            void IVsTextLinesEvents.OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
            {
                if (updatingOnUserEdit)
                {
                    if (projectManager.WiXModel != null)
                        projectManager.WiXModel.IsDirty = true;
                    if (activeDesignerID != -1  && viewList.Count > 0)
                    {                        
                        foreach(VsViewManager viewManager in viewList.Values)
                        {
                            if (viewManager.Pane.ID != activeDesignerID)
                            {
                                viewManager.OnChangeLineText(this, pTextLineChange, fLast);
                                viewManager.OnFileBufferStatusChanged(this);
                            }
                        }
                    }
                }
                else
                {
                    isDocUpToDate = false;
                    // A text-editor edit clears internalBufferChanged, so IsInternalBufferChanged
                    // no longer reports a buffer change made by this class.
                    internalBufferChanged = false;
                    if (projectManager.WiXModel != null)
                        projectManager.WiXModel.IsDirty = true;
                    if (viewList.Count > 0)
                    {
                        foreach(VsViewManager viewManager in viewList.Values)
                        {
                            viewManager.OnChangeLineText(this, pTextLineChange, fLast);
                            viewManager.OnFileBufferStatusChanged(this);
                        }
                    }
                    // Restarting the timer on every edit debounces parsing. For example, three
                    // quick keystrokes restart the timer three times, and the tick, and so the
                    // re-parse, runs once after the last one.
                    if (onTextChangedTimer.Enabled)
                        onTextChangedTimer.Stop();
                    onTextChangedTimer.Start();
                }
            }
            #endregion
            #endregion
            
            #region Open/close/save
            
            /// <summary>
            /// Opens the document
            /// </summary>
            /// <param name="designerId"></param>
            internal void Open(int designerId)
            {
                // A file marked Removed is never reopened. The early return also skips the finally
                // block below, so no view manager is registered for it.
                if (fileStatus == Status.Removed)
                    return;
                
                try
                {
                    // A cookie of zero means this instance does not hold the file in the running
                    // document table yet. OpenFileInternal fills in the cookie and reports whether
                    // the file is read-only.
                    if (docCookie == 0)
                    {
                        bool readOnly = false;
                        IVsRunningDocumentTable rdt = projectManager.GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
                        if (rdt != null)
                        {
                            if (ProjectUtilities.OpenFileInternal(this.filePath, projectManager.Hierarchy, this.itemid, out this.docCookie, out readOnly))
                            {
                                // For a read-only file, an extra edit lock is taken. Close
                                // releases one edit lock before it checks whether the buffer may
                                // be freed.
                                if (readOnly)
                                    rdt.LockDocument((uint)_VSRDTFLAGS.RDT_EditLock, this.docCookie);

                                uint flags, readLocks, editLocks;
                                uint itemId;

                                // The table's own values overwrite filePath and hierarchy here.
                                // docData is the document object pointer that later yields the
                                // text buffer and is released in Close.
                                rdt.GetDocumentInfo(this.docCookie, out flags, out readLocks, out editLocks, out this.filePath, out this.hierarchy, out itemId, out this.docData);
                                this.textLines = Marshal.GetObjectForIUnknown(this.docData) as IVsTextLines;
                                // Subscribing here routes buffer changes into OnChangeLineText and
                                // OnChangeLineAttributes. AdviseTextLinesEvents ignores repeated
                                // subscriptions.
                                AdviseTextLinesEvents(true);
                            }
                        }
                    }

                    if (docCookie > 0)
                    {
                        fileStatus = Status.Default;
                        // Even when the text is marked current, a missing XmlDocument forces a
                        // full refresh if XML parsing is enabled.
                        if (parseXmlTree && document == null)
                            isDocUpToDate = false;
                        RefreshDocument();
                    }
                }
                catch (Exception ex)
                {
                    // Parse errors are rethrown as a new XmlException. Its Data carries the file
                    // path, line number and line position, so callers can point at the failing
                    // spot. All other exceptions propagate unchanged.
                    if (ex is XmlException)
                    {
                        XmlException xmlException = new XmlException(ex.Message, ex);
                        xmlException.Data["SourceFile"] = this.FilePath;
                        xmlException.Data["LineNumber"] = ((XmlException)ex).LineNumber;
                        xmlException.Data["LinePosition"] = ((XmlException)ex).LinePosition;
                        throw xmlException;
                    }
                    throw;
                }
                finally
                {
                    // This runs even when opening or parsing fails, so the requesting designer is
                    // registered either way.
                    internalBufferChanged = false;
                    RegisterViewManager(designerId);
                }
            }

            /// <summary>
            /// Updates the loaded document
            /// </summary>
            /// <returns>true if the document file contents changed</returns>
            private bool RefreshDocument()
            {
                // The method works only when the cached copy is stale. It clears the document and
                // text first. If the buffer is not open, it returns false with both cleared and
                // the stale flag still set.
                if (!isDocUpToDate)
                {
                    document = null;
                    documentText = String.Empty;
                    if (textLines != null)
                    {
                        object textsource = null;
                        bool newsource = false;
                        try
                        {
                            // The XML language service is driven by reflection. It takes the
                            // buffer's existing source or creates a temporary one, then requests a
                            // parse for the Check reason. Its result is discarded, and any failure
                            // is ignored, so the refresh always goes on to read the text.
                            object languageService = GetXmlLanguageService();
                            if (languageService != null)
                            {
                                textsource = languageService.GetType().InvokeMember("GetSource",
                                                                                    BindingFlags.InvokeMethod,
                                                                                    null,
                                                                                    languageService, new object[] { textLines });
                                if (textsource == null)
                                {
                                    newsource = true;
                                    textsource = languageService.GetType().InvokeMember("CreateSource",
                                                                                        BindingFlags.InvokeMethod,
                                                                                        null,
                                                                                        languageService, new object[] { textLines });
                                }

                                if (textsource != null)
                                {
                                    MethodInfo gettreeInfo = languageService.GetType().GetMethod("GetParseTree");
                                    int line = 0;
                                    int col = 0;
                                    gettreeInfo.Invoke(languageService, new object[]{ textsource, null, line, col, (int)ParseReason.Check});
                                }
                            }
                        }
                        catch (Exception) {}
                        finally
                        {
                            // Only a source created here is closed and disposed. A source returned
                            // by GetSource already existed for this buffer and is left open.
                            if (textsource != null)
                            {
                                if (newsource)
                                {
                                    textsource.GetType().InvokeMember("Close",
                                                                      BindingFlags.InvokeMethod,
                                                                      null,
                                                                      textsource,
                                                                      null);
                                    ((IDisposable) textsource).Dispose();
                                }
                            }
                        }

                        // GetText returns null when the running document table service is
                        // unavailable. String.IsNullOrEmpty then skips LoadXml.
                        documentText = GetText();
                        if (parseXmlTree)
                        {
                            // Empty text produces an XmlDocument with no root element. Malformed
                            // text makes LoadXml throw, which leaves isDocUpToDate false for a
                            // later retry.
                            document = new XmlDocument();
                            if (!String.IsNullOrEmpty(documentText))
                                document.LoadXml(documentText);
                        }
                        isDocUpToDate = true;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Modifies the document contents
            /// </summary>
            /// <param name="designerId">The designer id that requests the file modification</param>
            /// <param name="document">XmlDocument object representing the WiX file</param>
            internal void Modify(int designerId, XmlDocument document)
            {
                // The XmlDocument is serialized with two-space indentation and passed on with
                // formatting off, since it is already indented. A document without a root element
                // empties the buffer.
                if (document.DocumentElement != null)
                {
                    using (var sw = new StringWriter())
                    using (var xtw = new XmlTextWriter(sw))
                    {
                        xtw.Formatting = Formatting.Indented;
                        xtw.Indentation = 2;
                        document.WriteTo(xtw);
                        xtw.Flush();
                        this.Modify(designerId, sw.GetStringBuilder().ToString(), false, false);
                    }
                }
                else
                    this.Modify(designerId, String.Empty, false, false);
            }

            /// <summary>
            /// Modifies the document contents and formats the buffer if required to
            /// </summary>
            /// <param name="designerId">The designer id that requests the file modification</param>
            /// <param name="textLines">The contents to load</param>
            internal void Modify(int designerId, string textLines)
            {
                // This overload formats without the XML editor. The text is reloaded into an
                // XmlDocument and re-indented, so malformed text throws XmlException before the
                // buffer is touched.
                Modify(designerId, textLines, true, false);
            }

            /// <summary>
            /// Modifies the document contents and formats the buffer if required to
            /// </summary>
            /// <param name="designerId">The designer id that requests the file modification</param>
            /// <param name="textLines">The contents to load</param>
            /// <param name="performFormatting">A value indicating whether the buffer must be formatted</param>
            /// <param name="enableVsFormatting">A value indicating whether the XML Editor's formatting capabilities must be applied</param>
            internal void Modify(int designerId, string textLines, bool performFormatting, bool enableVsFormatting)
            {
                // Nothing happens, and nothing is thrown, unless the file is open in the running
                // document table.
                if (docCookie > 0)
                {
                    object xmlsource = null;
                    bool newsource = false;
                    if (performFormatting)
                    {
                        if (enableVsFormatting)
                        {
                            try
                            {
                                object languageService = GetXmlLanguageService();
                                if (languageService != null)
                                {
                                    // This turns on EnableFormatSelection in the language service
                                    // preferences. It then obtains or creates a source for the
                                    // buffer and parses it, so FormatBuffer can later reformat the
                                    // whole buffer through that source.
                                    object preferences = languageService.GetType().InvokeMember("Preferences",
                                                                                                BindingFlags.GetProperty,
                                                                                                null, languageService, null);
                                    if (preferences != null)
                                        preferences.GetType().InvokeMember("EnableFormatSelection",
                                                                               BindingFlags.SetProperty, null,
                                                                               preferences, new object[] {true});
                                    xmlsource = languageService.GetType().InvokeMember("GetSource",
                                                                                       BindingFlags.InvokeMethod, null,
                                                                                       languageService, new object[] {this.textLines});
                                    if (xmlsource == null)
                                    {
                                        newsource = true;
                                        xmlsource = languageService.GetType().InvokeMember("CreateSource",
                                                                                           BindingFlags.InvokeMethod,
                                                                                           null,
                                                                                           languageService,
                                                                                           new object[] {this.textLines});
                                    }

                                    if (xmlsource != null)
                                    {
                                        MethodInfo gettreeInfo = languageService.GetType().GetMethod("GetParseTree");
                                        int line = 0;
                                        int col = 0;
                                        gettreeInfo.Invoke(languageService, new object[]{ xmlsource, null, line, col, (int)ParseReason.Check});

                                    }
                                }
                            }
                            catch (Exception) {}
                        }
                        else
                        {
                            // This is the non-editor formatting path. LoadXml throws on malformed
                            // text, and the exception leaves Modify before updatingOnUserEdit is
                            // set or the buffer changes.
                            using (StringWriter sw = new StringWriter())
                            using (XmlTextWriter xtw = new XmlTextWriter(sw))
                            {
                                xtw.Formatting = Formatting.Indented;
                                xtw.Indentation = 2;
                                XmlDocument doc = new XmlDocument();
                                doc.LoadXml(textLines);
                                doc.WriteTo(xtw);
                                xtw.Flush();
                                textLines = sw.GetStringBuilder().ToString();
                            }
                        }
                    }

                    // Both fields must be set before SetText. The buffer events raised by the
                    // replacement read them to tell this edit from a user edit. If the order were
                    // reversed, the change would mark the document stale, restart the re-parse
                    // timer and be echoed back to the requesting designer.
                    updatingOnUserEdit = true;
                    activeDesignerID = designerId;
                    
                    try
                    {
                        SetText(textLines);
                        fileStatus = Status.Modified;
                        // Buffer-wide reformatting happens only on the language-service path,
                        // because xmlsource stays null when the XML editor is not used.
                        if (xmlsource != null)
                        {
                            if (performFormatting)
                                FormatBuffer(xmlsource);
                        }
                        
                        // Marking the cache current stops the next RefreshDocument call from
                        // re-reading the buffer. The document field is not reloaded here.
                        isDocUpToDate = true;
                    }
                    finally
                    {
                        // The flags are reset even if SetText throws, so later buffer events are
                        // again treated as user edits. A temporary source is closed as in
                        // RefreshDocument.
                        if (xmlsource != null)
                        {
                            if (newsource)
                            {
                                xmlsource.GetType().InvokeMember("Close",
                                                                 BindingFlags.InvokeMethod,
                                                                 null,
                                                                 xmlsource,
                                                                 null);
                                ((IDisposable)xmlsource).Dispose();
                            }
                        }

                        updatingOnUserEdit = false;
                        activeDesignerID = -1;
                    }
                }
            }
            
            /// <summary>
            /// Closes the file and syncronizes the WIX file model with the buffer contents if one or more designers are still opened
            /// </summary>
            /// <param name="designerId">The designer id that requests the file close</param>
            internal void Close(int designerId)
            {
                // The caller's view is always detached. The buffer itself is released only for a
                // designer id of zero or less. A positive id, such as one designer closing while
                // others stay open, leaves the document loaded.
                UnregisterViewManager(designerId);
                if (docCookie > 0 && designerId <= 0)
                {
                    try
                    {
                        IVsRunningDocumentTable rdt = projectManager.GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
                        if (rdt != null)
                        {
                            uint flags, readLocks, editLocks;
                            string name;
                            IVsHierarchy docHierarchy;
                            uint itemId;
                            IntPtr unkDocData;
                            rdt.GetDocumentInfo(docCookie, out flags, out readLocks, out editLocks, out name, out docHierarchy, out itemId, out unkDocData);
                            // One edit lock is released, such as the one taken in Open for a
                            // read-only file. The info is then queried again so editLocks shows
                            // what other holders still keep.
                            if (editLocks > 0)
                            {
                                rdt.UnlockDocument((uint)_VSRDTFLAGS.RDT_EditLock, docCookie);
                                editLocks = 0;
                                rdt.GetDocumentInfo(docCookie, out flags, out readLocks, out editLocks, out name, out docHierarchy, out itemId, out unkDocData);
                            }


                            // The buffer is closed, and the document pointer from Open released,
                            // only when no edit locks remain.
                            if (editLocks == 0 && docData != IntPtr.Zero)
                            {
                                if (textLines is IVsPersistDocData)
                                    ((IVsPersistDocData)textLines).Close();
                                Marshal.Release(docData);
                            }
                        }
                    }
                    finally
                    {
                        // State is cleared even if the table calls fail. Unsubscribing must come
                        // before textLines is nulled, because AdviseTextLinesEvents needs the
                        // buffer to find its connection point.
                        AdviseTextLinesEvents(false);
                        textLines = null;
                        document = null;
                        hierarchy = null;
                        docData = IntPtr.Zero;
                        docCookie = 0;
                    }
                }
            }
            

            /// <summary>
            /// Saves the file
            /// </summary>
            internal bool Save(int designerId, bool checkEditLocks, bool closeAfterSave, out bool saveCanceled)
            {
                // A save happens only when the file is dirty and the caller is the one and only
                // registered view. With two designers open on the file, Save returns false and
                // writes nothing.
                saveCanceled = false;
                if (this.IsDirty && viewList.Count <= 1 && viewList.ContainsKey(designerId))
                {
                    IVsRunningDocumentTable rdt = projectManager.GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
                    if (rdt != null)
                    {
                        if (checkEditLocks)
                        {
                            uint flags, readLocks, editLocks;
                            string name;
                            IVsHierarchy docHierarchy;
                            uint itemId;
                            IntPtr unkDocData;
                            rdt.GetDocumentInfo(docCookie, out flags, out readLocks, out editLocks, out name, out docHierarchy, out itemId, out unkDocData);
                            // More than one edit lock means another holder still has the document
                            // open, so the save is skipped and false is returned.
                            if (editLocks > 1)
                            {
                                return false;
                            }
                        }
                        
                        try
                        {
                            isInSaveMode = true;
                            try
                            {
                                // SaveIfDirty saves without prompting.
                                ErrorHandler.ThrowOnFailure(rdt.SaveDocuments((uint)(__VSRDTSAVEOPTIONS.RDTSAVEOPT_SaveIfDirty),
                                                                              hierarchy, itemid, docCookie));
                            }
                            catch (COMException ex)
                            {
                                // E_ABORT means the save was cancelled. It is reported through
                                // saveCanceled with a false result, while other COM failures
                                // propagate. The null exceptions caught below are treated as a
                                // successful save.
                                if (ex.ErrorCode == VSConstants.E_ABORT)
                                {
                                    saveCanceled = true;
                                    return false;
                                }
                                throw;
                            }
                            catch (ArgumentNullException){}
                            catch (NullReferenceException){}
                            if (closeAfterSave)
                                Close(designerId);

                            return true;
                        }
                        finally
                        {
                            // isInSaveMode is true only for the duration of the save call and is
                            // reset on every exit path. IsInSaveMode therefore reports whether a
                            // save is under way.
                            isInSaveMode = false;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Saves the file using the editor buffer for storage
            /// </summary>
            internal bool SaveBuffer(int designerId, bool closeAfterSave, out bool saveCanceled)
            {
                // This saves through the buffer's own persistence instead of the running document
                // table, with the same preconditions as Save. It returns true whenever SaveDocData
                // reports S_OK, even when the user cancelled, so callers must check saveCanceled.
                saveCanceled = false;
                if (IsDirty && viewList.Count <= 1 && viewList.ContainsKey(designerId))
                {
                    int cancel;
                    string save;
                    IVsPersistDocData ppd = (IVsPersistDocData)this.textLines;
                    try
                    {
                        isInSaveMode = true;
                        if (ppd.SaveDocData(0, out save, out cancel) == VSConstants.S_OK)
                        {
                            saveCanceled = cancel > 0;
                            if (!saveCanceled)
                            {
                                if (closeAfterSave)
                                    Close(designerId);
                            }
                            return true;
                        }
                    }
                    finally
                    {
                        isInSaveMode = false;
                    }
                }
                return false;
            }

            /// <summary>
            /// Saves the file prompting the user about it
            /// </summary>
            /// <param name="designerId">The desinger id</param>
            /// <param name="checkEditLocks">A value indicating whether the RDT must check EditLocks in respect to user's close operation</param>
            /// <param name="closeAfterSave">True to close the wix file once saved</param>
            /// <param name="saveCanceled">Indicates whether the user did not save the file</param>
            internal bool SaveWithPrompt(int designerId, bool checkEditLocks, bool closeAfterSave, out bool saveCanceled)
            {
                // This has the same preconditions and edit-lock check as Save, but asks the
                // running document table to prompt the user. With closeAfterSave, the DocClose
                // flag is added and this object is also closed afterwards.
                saveCanceled = false;
                if (IsDirty && viewList.Count <= 1 && viewList.ContainsKey(designerId))
                {
                    IVsRunningDocumentTable rdt = projectManager.GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
                    if (rdt != null)
                    {
                        if (checkEditLocks)
                        {
                            uint flags, readLocks, editLocks;
                            string name;
                            IVsHierarchy docHierarchy;
                            uint itemId;
                            IntPtr unkDocData;
                            rdt.GetDocumentInfo(docCookie, out flags, out readLocks, out editLocks, out name, out docHierarchy, out itemId, out unkDocData);
                            if (editLocks > 1)
                            {
                                return false;
                            }
                        }

                        try
                        {
                            isInSaveMode = true;
                            if (closeAfterSave)
                            {
                                try
                                {
                                    ErrorHandler.ThrowOnFailure(rdt.SaveDocuments((uint)(__VSRDTSAVEOPTIONS.RDTSAVEOPT_PromptSave | __VSRDTSAVEOPTIONS.RDTSAVEOPT_DocClose),
                                                                                  hierarchy, itemid, docCookie));
                                }
                                catch (ArgumentNullException){}
                                catch (NullReferenceException){}
                            }
                            else
                            {
                                try
                                {
                                    ErrorHandler.ThrowOnFailure(rdt.SaveDocuments((uint)(__VSRDTSAVEOPTIONS.RDTSAVEOPT_PromptSave),
                                                                                  hierarchy, itemid, docCookie));
                                }
                                catch (ArgumentNullException){}
                                catch (NullReferenceException){}
                            }
                            if (closeAfterSave)
                                Close(designerId);

                            return true;
                        }
                        catch (COMException ex)
                        {
                            // This catch covers both save calls above. A cancelled prompt returns
                            // false with saveCanceled set.
                            if (ex.ErrorCode == VSConstants.E_ABORT)
                            {
                                saveCanceled = true;
                                return false;
                            }
                            throw;
                        }
                        finally
                        {
                            isInSaveMode = false;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Notifies the all linked views that the document was saved
            /// </summary>
            internal void NotifyBufferSaved()
            {
                // The status is reset to Default only when at least one view is registered. Each
                // view is then told the buffer status changed.
                if (viewList.Count > 0)
                {
                    fileStatus = Status.Default;
                    foreach (VsViewManager viewManager in viewList.Values)
                    {
                        viewManager.OnFileBufferStatusChanged(this);
                    }
                }
            }

            #endregion

            private string GetText()
            {
                IVsRunningDocumentTable rdt = projectManager.GetService(typeof (SVsRunningDocumentTable)) as IVsRunningDocumentTable;
                if (rdt != null)
                {
                    rdt.LockDocument((uint) _VSRDTFLAGS.RDT_ReadLock, docCookie);
                    try
                    {
                        int line = 0, col = 0;
                        string text = null;
                        textLines.GetLastLineIndex(out line, out col);
                        textLines.GetLineText(0, 0, line, col, out text);
                        return text;
                    }
                    finally
                    {
                        rdt.UnlockDocument((uint) _VSRDTFLAGS.RDT_ReadLock, docCookie);
                    }
                }
                
                return null;
            }

            /// <summary>
            /// The language service object is cached after the first successful query, and a failed
            /// query is retried on the next call. The raw pointer is released because the runtime
            /// wrapper keeps its own reference.
            /// </summary>
            private object GetXmlLanguageService()
            {
                if (xmlLanguageService == null)
                {
                    IServiceProvider sp = projectManager.GetService(typeof(IServiceProvider)) as IServiceProvider;
                    if (sp != null)
                    {
                        const string xmlLanguageServiceDescriptor = "f6819a78-a205-47b5-be1c-675b3c7f0b8e";
                        Guid service1 = new Guid(xmlLanguageServiceDescriptor);
                        Guid service2 = new Guid("00000000-0000-0000-C000-000000000046");
                        IntPtr ptr = IntPtr.Zero;
                        if (ErrorHandler.Succeeded(sp.QueryService(ref service1, ref service2, out ptr)))
                        {
                            try
                            {
                                xmlLanguageService = Marshal.GetObjectForIUnknown(ptr);
                            }
                            finally
                            {
                                Marshal.Release(ptr);
                            }
                        }
                    }
                }
                return xmlLanguageService;
            }

            /// <summary>
            /// The EditArray type is picked from the language service assembly matching the running
            /// Visual Studio version. Versions 10, 11 and 12 get their own assemblies, and any
            /// other value, such as 15, falls back to 14.0. If the type cannot be loaded, GetType
            /// returns null and no formatting happens.
            /// </summary>
            private void FormatBuffer(object src)
            {
                string formatterClassName;
                int version = VsPackage.CurrentInstance.GetVSVersion();
                if (version == 10)
                {
                    formatterClassName =
                        "Microsoft.VisualStudio.Package.EditArray, " +
                        "Microsoft.VisualStudio.Package.LanguageService.10.0, Version=10.0.0.0, Culture=neutral, " +
                        "PublicKeyToken=b03f5f7f11d50a3a";
                }
                else if (version == 11)
                {
                    formatterClassName =
                        "Microsoft.VisualStudio.Package.EditArray, " +
                        "Microsoft.VisualStudio.Package.LanguageService.11.0, Version=11.0.0.0, Culture=neutral, " +
                        "PublicKeyToken=b03f5f7f11d50a3a";
                }
                else if (version == 12)
                {
                    formatterClassName =
                        "Microsoft.VisualStudio.Package.EditArray, " +
                        "Microsoft.VisualStudio.Package.LanguageService.12.0, Version=12.0.0.0, Culture=neutral, " +
                        "PublicKeyToken=b03f5f7f11d50a3a";
                }
                else
                {
                    formatterClassName =
                        "Microsoft.VisualStudio.Package.EditArray, " +
                        "Microsoft.VisualStudio.Package.LanguageService.14.0, Version=14.0.0.0, Culture=neutral, " +
                        "PublicKeyToken=b03f5f7f11d50a3a";
                }

                Type formatterType = System.Type.GetType(formatterClassName, false);
                
                if (formatterType != null)
                {
                    object formatter = null;
                    try
                    {
                        // The formatter is built on the source with no view, then ReformatSpan is
                        // applied to the span covering the whole document. Failures are ignored so
                        // a formatting problem never undoes the text already written by Modify,
                        // and the formatter is always disposed.
                        formatter = System.Activator.CreateInstance(formatterType, src, null, false, Resources.ReformatBuffer);
                        if (formatter != null)
                        {
                            TextSpan allDocumentSpan = (TextSpan) src.GetType().InvokeMember("GetDocumentSpan",
                                                                                                 BindingFlags.InvokeMethod,
                                                                                                 null, src, null);
                            src.GetType().InvokeMember("ReformatSpan", BindingFlags.InvokeMethod, null, src,
                                                       new object[] {formatter, allDocumentSpan});
                        }
                    }
                    catch (Exception) {}
                    finally
                    {
                        if (formatter != null)
                            ((IDisposable) formatter).Dispose();
                    }
                }
            }

            /// <summary>
            /// This returns only an existing source for the buffer and never creates one. It gives
            /// null when the language service cannot be obtained.
            /// </summary>
            private object GetSource()
            {
                object languageService = GetXmlLanguageService();
                if (languageService == null)
                    return null;
                return languageService.GetType().InvokeMember("GetSource",
                                                              BindingFlags.InvokeMethod,
                                                              null,
                                                              languageService, new object[] { textLines });
            }

            /// <summary>
            /// A positive id registers that designer once. An id of zero registers every project
            /// pane not yet registered. A negative id registers nothing. Each view is told about
            /// the open file before it is added to the list.
            /// </summary>
            private void RegisterViewManager(int designerId)
            {
                if (designerId > 0)
                {
                    if (!viewList.ContainsKey(designerId))
                    {
                        VsViewManager viewManager = projectManager.GetViewManagerByDesignerID(designerId);
                        if (viewManager != null)
                        {
                            viewManager.OnWiXFileOpened(this);
                            viewList.Add(designerId, viewManager);
                        }
                    }
                }
                else if (designerId == 0)
                {
                    VsViewManager viewManager;
                    foreach(VsPaneBase pane in projectManager.Panes.Values)
                    {
                        if (!viewList.ContainsKey(pane.ID))
                        {
                            viewManager = pane.ViewManager;
                            if (viewManager != null)
                            {
                                viewManager.OnWiXFileOpened(this);
                                viewList.Add(pane.ID, viewManager);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// This is the reverse of RegisterViewManager. A designer whose view manager cannot be
            /// found stays in the list.
            /// </summary>
            private void UnregisterViewManager(int designerId)
            {
                if (designerId > 0)
                {
                    if (viewList.ContainsKey(designerId))
                    {
                        VsViewManager viewManager = projectManager.GetViewManagerByDesignerID(designerId);
                        if (viewManager != null)
                        {
                            viewManager.OnWiXFileClosed(this);
                            viewList.Remove(designerId);
                        }
                    }
                }
                else if (designerId == 0)
                {
                    VsViewManager viewManager;
                    foreach (VsPaneBase pane in projectManager.Panes.Values)
                    {
                        if (viewList.ContainsKey(pane.ID))
                        {
                            viewManager = pane.ViewManager;
                            if (viewManager != null)
                            {
                                viewManager.OnWiXFileClosed(this);
                                viewList.Remove(pane.ID);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// textLinesCookie makes this idempotent. It subscribes only when not subscribed and
            /// unsubscribes only when subscribed. It clears the cookie after unsubscribing so a
            /// later Open can subscribe again.
            /// </summary>
            private void AdviseTextLinesEvents(bool subscribe)
            {
                if (textLines != null)
                {
                    var container = (IConnectionPointContainer)textLines;
                    if (container != null)
                    {
                        IConnectionPoint textLinesConnectionPoint;
                        Guid tmp1 = typeof (IVsTextLinesEvents).GUID;
                        container.FindConnectionPoint(ref tmp1, out textLinesConnectionPoint);
                        if (subscribe)
                        {
                            if (textLinesCookie == 0)
                                textLinesConnectionPoint.Advise(this, out textLinesCookie);
                        }
                        else
                        {
                            if (textLinesCookie != 0)
                            {
                                textLinesConnectionPoint.Unadvise(textLinesCookie);
                                textLinesCookie = 0;
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Puts the specified text into the given buffer object
            /// </summary>
            /// <param name="newText"></param>
            private void SetText(string newText)
            {
                // The range from 0,0 to the last line and column index replaces the whole buffer.
                // The text is copied to COM task memory with its length in characters, and a null
                // string counts as length 0. The memory is freed even if the replacement fails.
                int line, col;
                ErrorHandler.ThrowOnFailure(textLines.GetLastLineIndex(out line, out col));
                int len = (newText == null) ? 0 : newText.Length;
                IntPtr buffer = Marshal.StringToCoTaskMemAuto(newText);
                try
                {
                    ErrorHandler.ThrowOnFailure(textLines.ReplaceLines(0, 0, line, col, buffer, len, null));
                }
                finally
                {
                    Marshal.FreeCoTaskMem(buffer);
                }
            }
        }
    }
}
