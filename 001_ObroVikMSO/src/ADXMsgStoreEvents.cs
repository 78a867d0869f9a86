using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {
    /// <summary>
    /// Specifies which message store events a message store driver will expose.
    /// </summary>
    [Flags, ComVisible(false)]
    public enum ADXMsgStoreEvents {
        /// <summary>
        /// The msgstore driver will not expose any events.
        /// </summary>
        mseUnknown        = 0x00000000,

        /// <summary>
        /// The msgstore driver will expose critical error events.
        /// </summary>
        mseCriticalError  = 0x00000001,

        /// <summary>
        /// The msgstore driver will expose extended events.
        /// </summary>
        mseExtended       = 0x00000002,

        /// <summary>
        /// The msgstore driver will expose new mail events.
        /// </summary>
        mseNewMail     = 0x00000004,

        /// <summary>
        /// The msgstore driver will expose object created events.
        /// </summary>
        mseObjectCreated  = 0x00000008,

        /// <summary>
        /// The msgstore driver will expose object copied events.
        /// </summary>
        mseObjectCopied   = 0x00000010,

        /// <summary>
        /// The msgstore driver will expose object deleted events.
        /// </summary>
        mseObjectDeleted  = 0x00000020,

        /// <summary>
        /// The msgstore driver will expose object modified events.
        /// </summary>
        mseObjectModified = 0x00000040,

        /// <summary>
        /// The msgstore driver will expose object moved events.
        /// </summary>
        mseObjectMoved    = 0x00000080,

        /// <summary>
        /// The msgstore driver will expose search complete events.
        /// </summary>
        mseSearchComplete = 0x00000100
    }
}
