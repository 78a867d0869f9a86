/*
 * Declares the delegates and event-argument classes that several hosts' events share, with the
 * event component as sender. Each argument class passes its cancel flag to ADXCancelEventArgs.
 * Everything else it carries is set once in the constructor and read-only to handlers through
 * private setters.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the events several hosts share: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXHostAction_EventHandler(object sender, ADXHostActionEventArgs e);

    /// <summary>
    /// This handler and the window handler take the host object as a plain parameter with no
    /// argument class, so they carry no cancel flag.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);

    [ComVisible(false)]
    public delegate void ADXHostBeforeAction_EventHandler(object sender, ADXHostBeforeActionEventArgs e);

    [ComVisible(false)]
    public delegate void ADXHostBeforeSave_EventHandler(object sender, ADXHostBeforeSaveEventArgs e);

    [ComVisible(false)]
    public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);

    // What the shared host events hand their handlers; Cancel goes back to the host.
    [ComVisible(false)]
    public class ADXHostActionEventArgs : ADXCancelEventArgs
    {
        public ADXHostActionEventArgs(object hostObj, bool cancel)
            : base(cancel)
        {
            HostObj = hostObj;
        }

        public object HostObj { get; private set; }
    }

    [ComVisible(false)]
    public class ADXHostBeforeActionEventArgs : ADXHostActionEventArgs
    {
        /// <summary>
        /// Adds no members, so handlers see the same HostObj and cancel flag as with
        /// ADXHostActionEventArgs.
        /// </summary>
        public ADXHostBeforeActionEventArgs(object hostObj, bool cancel)
            : base(hostObj, cancel)
        {
        }
    }

    [ComVisible(false)]
    public class ADXHostBeforeSaveEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// Derives directly from ADXCancelEventArgs rather than ADXHostActionEventArgs, so it
        /// cannot be passed where the action argument type is expected.
        /// </summary>
        public ADXHostBeforeSaveEventArgs(object hostObj, bool saveAsUI, bool cancel)
            : base(cancel)
        {
            HostObj = hostObj;
            SaveAsUI = saveAsUI;
        }

        public object HostObj { get; private set; }
        public bool SaveAsUI { get; private set; }
    }

    [ComVisible(false)]
    public class ADXOptionPageAddEventArgs : ADXCancelEventArgs
    {
        public ADXOptionPageAddEventArgs(ADXOlFolderPage page, bool cancel)
            : base(cancel)
        {
            Page = page;
        }

        public ADXOlFolderPage Page { get; private set; }
    }
}
