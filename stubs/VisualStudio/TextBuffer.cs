// Stand-in for Visual Studio (not the real product): a text buffer (IVsTextLines) backed by a file
// on disk, with its change events, and the running document table that holds the open buffers
// and tells its advised sinks of each save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace VisualStudioStandIn
{
    /// <summary>
    /// The text of one document, loaded from and saved to its file.
    /// </summary>
    public class TextBuffer
    {
        private readonly Dictionary<uint, IVsTextLinesEvents> sinks = new Dictionary<uint, IVsTextLinesEvents>();
        private uint lastCookie;
        private string text = string.Empty;

        public string FileName { get; private set; }
        public bool Dirty { get; private set; }

        /// <summary>
        /// The buffer as the shell hands it out.
        /// </summary>
        public object AsComObject()
        {
            return StandIn.Create<IVsTextLines>(this, typeof(IVsPersistDocData), typeof(IConnectionPointContainer));
        }

        public int LoadDocData(string pszMkDocument)
        {
            FileName = pszMkDocument;
            text = File.ReadAllText(pszMkDocument);
            Dirty = false;
            return VSConstants.S_OK;
        }

        public int IsDocDataDirty(out int pfDirty)
        {
            pfDirty = Dirty ? 1 : 0;
            return VSConstants.S_OK;
        }

        public int SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
        {
            File.WriteAllText(FileName, text);
            Dirty = false;
            pbstrMkDocumentNew = FileName;
            pfSaveCanceled = 0;
            return VSConstants.S_OK;
        }

        public int Close()
        {
            sinks.Clear();
            return VSConstants.S_OK;
        }

        public int GetLastLineIndex(out int piLine, out int piIndex)
        {
            string[] lines = Lines();
            piLine = lines.Length - 1;
            piIndex = lines[piLine].Length;
            return VSConstants.S_OK;
        }

        public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
        {
            int start = Offset(iStartLine, iStartIndex), end = Offset(iEndLine, iEndIndex);
            pbstrBuf = text.Substring(start, end - start);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Replaces the span with the new text and tells the listeners.
        /// </summary>
        public int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            // The insertion is passed to sinks as one change, with its last-line flag set to 1.
            string inserted = iNewLen == 0 || pszText == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAuto(pszText, iNewLen);
            int start = Offset(iStartLine, iStartIndex), end = Offset(iEndLine, iEndIndex);
            text = text.Substring(0, start) + inserted + text.Substring(end);
            Dirty = true;
            int lastLine, lastIndex;
            GetLastLineIndex(out lastLine, out lastIndex);
            // The new end reported to sinks is the end of the whole buffer, not the end of the
            // inserted text as Visual Studio reports it, and pChangedSpan is never filled.
            TextLineChange[] change = { new TextLineChange { iStartLine = iStartLine, iStartIndex = iStartIndex, iOldEndLine = iEndLine, iOldEndIndex = iEndIndex, iNewEndLine = lastLine, iNewEndIndex = lastIndex } };
            foreach (IVsTextLinesEvents sink in new List<IVsTextLinesEvents>(sinks.Values))
                sink.OnChangeLineText(change, 1);
            return VSConstants.S_OK;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            // riid is ignored, so any interface gets this buffer's connection point, whereas a COM
            // container answers CONNECT_E_NOCONNECTION for an interface it does not support.
            ppCP = StandIn.Create<IConnectionPoint>(this);
        }

        public void Advise(object pUnkSink, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            sinks.Add(pdwCookie, (IVsTextLinesEvents)pUnkSink);
        }

        public void Unadvise(uint dwCookie)
        {
            sinks.Remove(dwCookie);
        }

        private string[] Lines()
        {
            // Lines break at '\n' only. In a file with CRLF endings each line keeps a trailing
            // '\r' that counts toward indexes, unlike the Visual Studio buffer, which treats CRLF
            // as one line break.
            return text.Split('\n');
        }

        private int Offset(int line, int index)
        {
            string[] lines = Lines();
            int offset = 0;
            for (int i = 0; i < line && i < lines.Length; i++)
                offset += lines[i].Length + 1;
            return Math.Min(offset + index, text.Length);
        }
    }

    /// <summary>
    /// The open documents, their locks and their saving.
    /// </summary>
    public class RunningDocumentTable
    {
        private class Document
        {
            internal string Path;
            internal IVsHierarchy Hierarchy;
            internal uint ItemId;
            internal object DocData;
            internal uint ReadLocks;
            internal uint EditLocks;
        }

        private readonly Dictionary<uint, Document> documents = new Dictionary<uint, Document>();
        private readonly Dictionary<uint, IVsRunningDocTableEvents> sinks = new Dictionary<uint, IVsRunningDocTableEvents>();
        private uint lastCookie;
        private uint lastSinkCookie;

        public int AdviseRunningDocTableEvents(IVsRunningDocTableEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++lastSinkCookie;
            sinks.Add(pdwCookie, pSink);
            return VSConstants.S_OK;
        }

        public int UnadviseRunningDocTableEvents(uint dwCookie)
        {
            return sinks.Remove(dwCookie) ? VSConstants.S_OK : VSConstants.E_INVALIDARG;
        }

        public int FindAndLockDocument(uint grfRDTLockType, string pszMkDocument, out IVsHierarchy ppHier, out uint pitemid, out IntPtr ppunkDocData, out uint pdwCookie)
        {
            ppHier = null; pitemid = 0; ppunkDocData = IntPtr.Zero; pdwCookie = 0;
            foreach (KeyValuePair<uint, Document> pair in documents)
            {
                if (string.Equals(pair.Value.Path, pszMkDocument, StringComparison.OrdinalIgnoreCase))
                {
                    pdwCookie = pair.Key;
                    ppHier = pair.Value.Hierarchy;
                    pitemid = pair.Value.ItemId;
                    ppunkDocData = Marshal.GetIUnknownForObject(pair.Value.DocData);
                    LockDocument(grfRDTLockType, pair.Key);
                    return VSConstants.S_OK;
                }
            }
            return VSConstants.S_FALSE;
        }

        public int RegisterAndLockDocument(uint grfRDTLockType, string pszMkDocument, IVsHierarchy pHier, uint itemid, IntPtr punkDocData, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            documents.Add(pdwCookie, new Document { Path = pszMkDocument, Hierarchy = pHier, ItemId = itemid, DocData = Marshal.GetObjectForIUnknown(punkDocData) });
            return LockDocument(grfRDTLockType, pdwCookie);
        }

        public int GetDocumentInfo(uint docCookie, out uint pgrfRDTFlags, out uint pdwReadLocks, out uint pdwEditLocks, out string pbstrMkDocument, out IVsHierarchy ppHier, out uint pitemid, out IntPtr ppunkDocData)
        {
            Document document;
            // The RDT flags are always reported as 0, where Visual Studio reports the document's
            // flags.
            pgrfRDTFlags = 0; pdwReadLocks = 0; pdwEditLocks = 0; pbstrMkDocument = null; ppHier = null; pitemid = 0; ppunkDocData = IntPtr.Zero;
            if (!documents.TryGetValue(docCookie, out document))
                return VSConstants.E_INVALIDARG;
            pdwReadLocks = document.ReadLocks;
            pdwEditLocks = document.EditLocks;
            pbstrMkDocument = document.Path;
            ppHier = document.Hierarchy;
            pitemid = document.ItemId;
            ppunkDocData = Marshal.GetIUnknownForObject(document.DocData);
            return VSConstants.S_OK;
        }

        public int LockDocument(uint grfRDTLockType, uint dwCookie)
        {
            Document document;
            if (!documents.TryGetValue(dwCookie, out document))
                return VSConstants.E_INVALIDARG;
            if ((grfRDTLockType & (uint)_VSRDTFLAGS.RDT_EditLock) != 0)
                document.EditLocks++;
            if ((grfRDTLockType & (uint)_VSRDTFLAGS.RDT_ReadLock) != 0)
                document.ReadLocks++;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The document leaves the table with its last lock.
        /// </summary>
        public int UnlockDocument(uint grfRDTLockType, uint dwCookie)
        {
            Document document;
            if (!documents.TryGetValue(dwCookie, out document))
                return VSConstants.E_INVALIDARG;
            if ((grfRDTLockType & (uint)_VSRDTFLAGS.RDT_EditLock) != 0 && document.EditLocks > 0)
                document.EditLocks--;
            if ((grfRDTLockType & (uint)_VSRDTFLAGS.RDT_ReadLock) != 0 && document.ReadLocks > 0)
                document.ReadLocks--;
            if (document.EditLocks == 0 && document.ReadLocks == 0)
                documents.Remove(dwCookie);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Saves the document when it is dirty and tells the sinks; this shell asks no questions,
        /// so a prompt saves as well.
        /// </summary>
        public int SaveDocuments(uint grfSaveOpts, IVsHierarchy pHier, uint itemid, uint docCookie)
        {
            Document document;
            if (!documents.TryGetValue(docCookie, out document))
                return VSConstants.E_INVALIDARG;
            // pHier and itemid are ignored and only docCookie selects the document, so a call that
            // names the document by hierarchy with a nil cookie gets E_INVALIDARG here.
            IVsPersistDocData data = (IVsPersistDocData)document.DocData;
            int dirty;
            data.IsDocDataDirty(out dirty);
            if (dirty != 0)
            {
                string newName;
                int canceled;
                ErrorHandler.ThrowOnFailure(data.SaveDocData(VSSAVEFLAGS.VSSAVE_Save, out newName, out canceled));
                foreach (IVsRunningDocTableEvents sink in new List<IVsRunningDocTableEvents>(sinks.Values))
                    sink.OnAfterSave(docCookie);
            }
            if ((grfSaveOpts & (uint)__VSRDTSAVEOPTIONS.RDTSAVEOPT_DocClose) != 0)
                documents.Remove(docCookie);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Saves every dirty document (the shell's Save All).
        /// </summary>
        public void SaveAll()
        {
            foreach (uint cookie in new List<uint>(documents.Keys))
                SaveDocuments(0, null, 0, cookie);
        }
    }
}
