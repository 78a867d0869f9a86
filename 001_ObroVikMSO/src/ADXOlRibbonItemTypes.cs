using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
    /// <summary>
    /// The kind of folder or inspector on which to show 
    /// the page of the Ribbon.
    /// </summary>
    [Flags, ComVisible(false)]
    public enum ADXOlRibbonItemTypes : long {
        /// <summary>
        /// No item types specified.
        /// </summary>
        olrUnknown            = 0x00000000L,

        /// <summary>
        /// Mail item type in an inspector window and read state.
        /// </summary>
        olrMailRead           = 0x00000001L,

        /// <summary>
        /// Mail item type in an inspector window.
        /// </summary>
        olrMailCompose        = 0x00000002L,

        /// <summary>
        /// Meeting item type in Meeting inspector.
        /// </summary>
        olrMeetingRequestRead   = 0x00000004L,

        /// <summary>
        /// Meeting item type in Meeting inspector.
        /// </summary>
        olrMeetingRequestSend   = 0x00000008L,

        /// <summary>
        /// Appointment item type.
        /// </summary>
        olrAppointment        = 0x00000010L,

        /// <summary>
        /// Contact item type.
        /// </summary>
        olrContact            = 0x00000020L,

        /// <summary>
        /// Journal item type.
        /// </summary>
        olrJournal            = 0x00000040L,

        /// <summary>
        /// Task item type.
        /// </summary>
        olrTask               = 0x00000080L,

        /// <summary>
        /// Group Distribution list item type.
        /// </summary>
        olrDistributionList   = 0x00000100L,

        /// <summary>
        /// Report item type.
        /// </summary>
        olrReport             = 0x00000200L,

        /// <summary>
        /// Resend item type.
        /// </summary>
        olrResend             = 0x00000400L,

        /// <summary>
        /// Response item type in an inspector window and read state.
        /// </summary>
        olrResponseRead       = 0x00000800L,

        /// <summary>
        /// Response item type in an inspector window.
        /// </summary>
        olrResponseCompose    = 0x00001000L,

        /// <summary>
        /// CounterPropose item type in an inspector window.
        /// </summary>
        olrResponseCounterPropose = 0x00002000L,

        /// <summary>
        /// RSS item type in an inspector window.
        /// </summary>
        olrRSS                    = 0x00004000L,

        /// <summary>
        /// Post item type in an inspector window and read state.
        /// </summary>
        olrPostRead               = 0x00008000L,

        /// <summary>
        /// Post item type in an inspector window.
        /// </summary>
        olrPostCompose            = 0x00010000L,

        /// <summary>
        /// Sharing item in read state.
        /// </summary>
        olrSharingRead        = 0x00020000L,

        /// <summary>
        /// Sharing item.
        /// </summary>
        olrSharingCompose     = 0x00040000L
    }
}
