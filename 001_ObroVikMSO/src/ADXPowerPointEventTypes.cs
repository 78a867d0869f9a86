/*
 * Declares the delegate types of the PowerPoint event component and the args of its cancelable
 * events. Slides, shapes, presentations, windows and effects travel typed as object, and a
 * drag-and-drop onto a slide adds two float coordinates. The args for closing a presentation and
 * for editing in a protected-view window keep that object as the base's HostObj and expose it
 * under their own name. The protected-view close args store the window and a numeric reason
 * themselves, beside the cancel state.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    // The handlers of the PowerPoint events: the sender is the event component.
    [ComVisible(false)]
    public delegate void ADXPowerPointAfterDragDropOnSlide_EventHandler(object sender, object slide, float x, float y);

    [ComVisible(false)]
    public delegate void ADXPowerPointAfterShapeSizeChange_EventHandler(object sender, object shape);

    [ComVisible(false)]
    public delegate void ADXPowerPointPresentationBeforeClose_EventHandler(object sender, ADXPowerPointPresentationBeforeCloseEventArgs e);

    [ComVisible(false)]
    public delegate void ADXPowerPointPresentationCloseFinal_EventHandler(object sender, object presentation);

    /// <summary>
    /// The sync event type arrives as object and is passed on without conversion beside the
    /// presentation.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXPowerPointPresentationSync_EventHandler(object sender, object presentation, object syncEventType);

    [ComVisible(false)]
    public delegate void ADXPowerPointProtectedViewWindowActivate_EventHandler(object sender, object protViewWindow);

    [ComVisible(false)]
    public delegate void ADXPowerPointProtectedViewWindowBeforeClose_EventHandler(object sender, ADXPowerPointProtectedViewWindowBeforeCloseEventArgs e);

    [ComVisible(false)]
    public delegate void ADXPowerPointProtectedViewWindowBeforeEdit_EventHandler(object sender, ADXPowerPointProtectedViewWindowBeforeEditEventArgs e);

    [ComVisible(false)]
    public delegate void ADXPowerPointProtectedViewWindowDeactivate_EventHandler(object sender, object protViewWindow);

    [ComVisible(false)]
    public delegate void ADXPowerPointProtectedViewWindowOpen_EventHandler(object sender, object protViewWindow);

    /// <summary>
    /// Carries the slide show window together with an effect object, both untyped.
    /// </summary>
    [ComVisible(false)]
    public delegate void ADXPowerPointSlideShowNextClick_EventHandler(object sender, object slideShowWindow, object effect);

    [ComVisible(false)]
    public delegate void ADXPowerPointSlideShow_EventHandler(object sender, object window);

    // What the PowerPoint events hand their handlers; Cancel goes back to the host.
    [ComVisible(false)]
    public class ADXPowerPointPresentationBeforeCloseEventArgs : ADXHostActionEventArgs
    {
        public ADXPowerPointPresentationBeforeCloseEventArgs(object presentation, bool cancel)
            : base(presentation, cancel)
        {
        }

        public object Presentation
        {
            get { return HostObj; }
        }
    }

    [ComVisible(false)]
    public class ADXPowerPointProtectedViewWindowBeforeCloseEventArgs : ADXCancelEventArgs
    {
        /// <summary>
        /// The close reason is kept as the int the caller passed; nothing here checks its range or
        /// maps it to a named value.
        /// </summary>
        public ADXPowerPointProtectedViewWindowBeforeCloseEventArgs(object protectedViewWindow, int protectedViewCloseReason, bool cancel)
            : base(cancel)
        {
            ProtectedViewWindow = protectedViewWindow;
            ProtectedViewCloseReason = protectedViewCloseReason;
        }

        public object ProtectedViewWindow { get; private set; }
        public int ProtectedViewCloseReason { get; private set; }
    }

    [ComVisible(false)]
    public class ADXPowerPointProtectedViewWindowBeforeEditEventArgs : ADXHostActionEventArgs
    {
        /// <summary>
        /// Editing is vetoed through the base's cancel state, and ProtectedViewWindow only reads
        /// back HostObj.
        /// </summary>
        public ADXPowerPointProtectedViewWindowBeforeEditEventArgs(object protectedViewWindow, bool cancel)
            : base(protectedViewWindow, cancel)
        {
        }

        public object ProtectedViewWindow
        {
            get { return HostObj; }
        }
    }
}
