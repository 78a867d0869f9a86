/*
 * Event data and delegates for two updater notifications. One is a raw message, with its integer
 * code and a data pointer. The other is an installation that did not happen, with its reason. Both
 * classes set their fields once, in the constructor, and expose them read-only.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>A message the updater application sent to the module.</summary>
    [ComVisible(false)]
    public class ADXUpdaterSendMessageEventArgs : EventArgs
    {
        private readonly int message;
        /// <summary>
        /// Only the pointer is stored, not a copy of the memory it points to. What Data refers to
        /// depends on the sender keeping that memory valid.
        /// </summary>
        private readonly IntPtr data;

        public ADXUpdaterSendMessageEventArgs(int message, IntPtr data)
        {
            this.message = message;
            this.data = data;
        }

        public int Message
        {
            get { return message; }
        }

        public IntPtr Data
        {
            get { return data; }
        }
    }

    [ComVisible(false)]
    public delegate void ADXUpdaterSendMessage_EventHandler(object sender, ADXUpdaterSendMessageEventArgs e);

    /// <summary>The updater did not install a version.</summary>
    [ComVisible(false)]
    public class ADXUpdateInstallationCancelledEventArgs : EventArgs
    {
        private readonly ADXClickTwiceUpdateCancelledReasons reason;

        /// <summary>
        /// The reason is stored as given, and Reason returns that same value.
        /// </summary>
        public ADXUpdateInstallationCancelledEventArgs(ADXClickTwiceUpdateCancelledReasons reason)
        {
            this.reason = reason;
        }

        public ADXClickTwiceUpdateCancelledReasons Reason
        {
            get { return reason; }
        }
    }

    [ComVisible(false)]
    public delegate void ADXUpdateInstallationCancelled_EventHandler(object sender, ADXUpdateInstallationCancelledEventArgs e);
}
