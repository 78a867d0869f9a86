/*
 * Lets an add-in receive the events of a single Outlook item by subclassing: each event maps to
 * one abstract Process method that the subclass overrides. One sink helper, made in the
 * constructor, does the connecting for the whole life of the instance. ConnectTo,
 * RemoveConnection, IsConnected, ItemObj and Dispose all hand straight on to that helper, so this
 * class holds no connection state of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The events of one Outlook item: an add-in derives from this class, overrides the Process
    /// methods, and connects an instance to an item with ConnectTo. A handler's exception goes to the
    /// module's DoError; a Cancel set on the args goes back to Outlook.
    /// </summary>
    public abstract class ADXOutlookItemEvents : IDisposable
    {
        private readonly ADXAddinModule module;
        private readonly ADXOlItemEvents_10_SinkHelper sinkHelper;

        /// <summary>
        /// Overrides that take an ADXCancelEventArgs can veto their action through it; the ones
        /// without args, or with only a name or attachment, can only react.
        /// </summary>
        public abstract void ProcessOpen(ADXCancelEventArgs e);
        public abstract void ProcessCustomAction(object action, object response, ADXCancelEventArgs e);
        public abstract void ProcessCustomPropertyChange(string name);
        public abstract void ProcessForward(object forward, ADXCancelEventArgs e);
        public abstract void ProcessClose(ADXCancelEventArgs e);
        public abstract void ProcessPropertyChange(string name);
        public abstract void ProcessRead();
        public abstract void ProcessReply(object response, ADXCancelEventArgs e);
        public abstract void ProcessReplyAll(object response, ADXCancelEventArgs e);
        public abstract void ProcessSend(ADXCancelEventArgs e);
        public abstract void ProcessWrite(ADXCancelEventArgs e);
        public abstract void ProcessBeforeCheckNames(ADXCancelEventArgs e);
        public abstract void ProcessAttachmentAdd(object attachment);
        public abstract void ProcessAttachmentRead(object attachment);
        public abstract void ProcessBeforeAttachmentSave(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeDelete(object item, ADXCancelEventArgs e);
        public abstract void ProcessAttachmentRemove(object attachment);
        public abstract void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeAttachmentPreview(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeAttachmentRead(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessBeforeAttachmentWriteToTempFile(object attachment, ADXCancelEventArgs e);
        public abstract void ProcessUnload();
        public abstract void ProcessBeforeAutoSave(ADXCancelEventArgs e);
        public abstract void ProcessBeforeRead();
        public abstract void ProcessAfterWrite();
        public abstract void ProcessReadComplete(ADXCancelEventArgs e);

        protected ADXOutlookItemEvents(ADXAddinModule module)
        {
            // Checked before the sink helper is built from it, so a null module fails here with
            // the parameter's name instead of later.
            if (module == null)
                throw new ArgumentNullException("module");
            this.module = module;
            sinkHelper = new ADXOlItemEvents_10_SinkHelper(module, this);
        }

        public ADXAddinModule Module
        {
            get { return module; }
        }

        /// <summary>
        /// Virtual, like the other members here, so a subclass can wrap or replace what the helper
        /// reports.
        /// </summary>
        public virtual object ItemObj
        {
            get { return sinkHelper.ItemObj; }
        }

        public virtual bool IsConnected
        {
            get { return sinkHelper.IsConnected; }
        }

        /// <summary>Connects to the item's events; eventClassReleasesComObject lets the item go with the connection.</summary>
        public virtual bool ConnectTo(object item, bool eventClassReleasesComObject)
        {
            // The flag is passed through unchanged, and the helper's answer is returned as is.
            return sinkHelper.ConnectTo(item, eventClassReleasesComObject);
        }

        public virtual void RemoveConnection()
        {
            sinkHelper.RemoveConnection();
        }

        public virtual void Dispose()
        {
            // Disposes the helper, then calls GC.SuppressFinalize, which has an effect only if a
            // subclass declares a finalizer.
            sinkHelper.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
