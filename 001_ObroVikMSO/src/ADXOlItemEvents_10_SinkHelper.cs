/*
 * Receives Outlook item events as a COM sink and forwards each one to the matching Process method
 * of an ADXOutlookItemEvents wrapper. Every handler runs the wrapper call inside try/catch, so an
 * exception is reported through module.DoError instead of reaching Outlook. Cancellable events
 * build an ADXCancelEventArgs, let the wrapper set Cancel, then copy it back into the ref
 * parameter. Object arguments are passed to Globals.ReleaseComObject in a finally block after the
 * wrapper returns or throws; string arguments are not.
 */
using System;

using System.Runtime.InteropServices;

namespace ObroVik.MSO
{

	#region IOutlookItemEvents_10 SinkHelper

	/// <summary>
	/// ClassInterfaceType.None stops COM from generating a class interface, so callers see only the
	/// explicitly implemented event interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class ADXOlItemEvents_10_SinkHelper : ADXOlItemEvents_BaseLogic, IOutlookItemEvents_10
	{
		internal ADXOlItemEvents_10_SinkHelper(ADXAddinModule module, ADXOutlookItemEvents wrapper)
			: base(module, wrapper)
		{
		}

		/// <summary>
		/// The finalizer goes through Dispose, so a sink that is never disposed explicitly still
		/// calls Dispose when it is collected.
		/// </summary>
		~ADXOlItemEvents_10_SinkHelper()
		{
			Dispose();
		}

		/// <summary>
		/// Returns {0006302B-0000-0000-C000-000000000046}.
		/// </summary>
		protected override string GetGUID()
		{
			return "0006302B-0000-0000-C000-000000000046";
		}

		#region IOutlookItemEvents_10 implementation

		/// <summary>
		/// The attachment is available to the wrapper only for the length of this call. It is
		/// handed to Globals.ReleaseComObject in finally even when the handler throws.
		/// </summary>
		void IOutlookItemEvents_10.AttachmentAdd(object attachment)
		{
			try
			{
				wrapper.ProcessAttachmentAdd(attachment);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		void IOutlookItemEvents_10.AttachmentRead(object attachment)
		{
			try
			{
				wrapper.ProcessAttachmentRead(attachment);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		/// <summary>
		/// The incoming cancel value is not shown to the wrapper. On a normal return it is
		/// overwritten with e.Cancel; if the wrapper throws, the assignment is skipped and cancel
		/// keeps the value Outlook passed in.
		/// </summary>
		void IOutlookItemEvents_10.BeforeAttachmentSave(object attachment, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeAttachmentSave(attachment, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		/// <summary>
		/// There is no object argument here, so nothing needs releasing and there is no finally
		/// block.
		/// </summary>
		void IOutlookItemEvents_10.BeforeCheckNames(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeCheckNames(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.Close(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessClose(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// Both action and response are released after the call, action first.
		/// </summary>
		void IOutlookItemEvents_10.CustomAction(object action, object response, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessCustomAction(action, response, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(action);
				Globals.ReleaseComObject(response);
			}
		}

		/// <summary>
		/// The name string is passed straight through; as a managed string it is not released.
		/// </summary>
		void IOutlookItemEvents_10.CustomPropertyChange(string name)
		{
			try
			{
				wrapper.ProcessCustomPropertyChange(name);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// Forward, Reply and ReplyAll each hand the new item object to the wrapper and release it
		/// afterwards, whatever the cancel outcome.
		/// </summary>
		void IOutlookItemEvents_10.Forward(object forward, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessForward(forward, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(forward);
			}
		}

		void IOutlookItemEvents_10.Open(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessOpen(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.PropertyChange(string name)
		{
			try
			{
				wrapper.ProcessPropertyChange(name);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// Notification-only events such as Read have no cancel flag. Apart from error reporting,
		/// calling the wrapper is all they do.
		/// </summary>
		void IOutlookItemEvents_10.Read()
		{
			try
			{
				wrapper.ProcessRead();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.Reply(object response, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessReply(response, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(response);
			}
		}

		void IOutlookItemEvents_10.ReplyAll(object response, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessReplyAll(response, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(response);
			}
		}

		void IOutlookItemEvents_10.Send(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessSend(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.Write(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessWrite(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// The item is released after the wrapper sees it, whether or not the wrapper cancelled.
		/// </summary>
		void IOutlookItemEvents_10.BeforeDelete(object item, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeDelete(item, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(item);
			}
		}

		void IOutlookItemEvents_10.AttachmentRemove(object attachment)
		{
			try
			{
				wrapper.ProcessAttachmentRemove(attachment);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		void IOutlookItemEvents_10.BeforeAttachmentAdd(object attachment, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeAttachmentAdd(attachment, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		void IOutlookItemEvents_10.BeforeAttachmentPreview(object attachment, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeAttachmentPreview(attachment, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		void IOutlookItemEvents_10.BeforeAttachmentRead(object attachment, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeAttachmentRead(attachment, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		void IOutlookItemEvents_10.BeforeAttachmentWriteToTempFile(object attachment, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeAttachmentWriteToTempFile(attachment, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(attachment);
			}
		}

		/// <summary>
		/// Unload only informs the wrapper; nothing is passed in or returned.
		/// </summary>
		void IOutlookItemEvents_10.Unload()
		{
			try
			{
				wrapper.ProcessUnload();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.BeforeAutoSave(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeAutoSave(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.BeforeRead()
		{
			try
			{
				wrapper.ProcessBeforeRead();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IOutlookItemEvents_10.AfterWrite()
		{
			try
			{
				wrapper.ProcessAfterWrite();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// This follows the same cancel pattern as the other cancellable events: a wrapper
		/// exception leaves cancel as received.
		/// </summary>
		void IOutlookItemEvents_10.ReadComplete(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessReadComplete(e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		#endregion
	}

	#endregion
}
