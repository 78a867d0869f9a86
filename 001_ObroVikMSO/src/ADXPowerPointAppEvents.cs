/*
 * Exposes PowerPoint application and command-bar notifications as ordinary .NET events on a
 * designer component, so add-in code can subscribe to them like any other component event. Each
 * event has an internal Do method that raises it. The Do method returns without effect when nobody
 * is subscribed or when the inherited Enabled flag is false. Otherwise it invokes the handlers
 * inside a try block and sends any exception, wrapped, to AddinModule.DoError instead of letting
 * it escape. The cancelable events copy the incoming flag into an event-args object, let the
 * handlers change it, and write it back through the ref parameter.
 */
namespace ObroVik.MSO
{
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
  using Projects.Common;
  
  /// <summary>
  /// ComVisible(false) keeps the class out of COM type export. ToolboxItem(false) switches off the
  /// standard toolbox entry. DesignTimeVisible(true) keeps the component shown in the designer's
  /// component tray.
  /// </summary>
  [ComVisible(false)]
  [ADXToolBoxItem(typeof(ObroVik.MSO.ADXPowerPointAppEvents), new string[] { "PowerPoint.bmp", "PowerPoint-11.bmp" })]
  [DesignTimeVisibleAttribute(true), ToolboxItemAttribute(false)]
  public class ADXPowerPointAppEvents : ADXBaseAppEvents
  {
    // The Category and Description attributes on each event only control how it is grouped and
    // described in the designer's event list; they have no effect at run time.
    [Category("Application"),
    Description("Occurs when the selection of text, a shape, or a slide in the active document window changes, whether through the user interface or through code.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowSelectionChange;
    
    // The before-action handler type receives an args object whose Cancel value is read back after
    // the handlers run, which is how a subscriber can veto the right-click.
    [Category("Application"),
    Description("Occurs when you right-click a shape, a slide, a notes page, or some text. This event is triggered by the MouseUp event.")]
    public event ObroVik.MSO.ADXHostBeforeAction_EventHandler WindowBeforeRightClick;
    
    [Category("Application"),
    Description("Occurs when you double-click the items in the views listed in the following table.")]
    public event ObroVik.MSO.ADXHostBeforeAction_EventHandler WindowBeforeDoubleClick;
    
    [Category("Application"),
    Description("Occurs immediately before any open presentation closes, as it is removed from the Presentations collection.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler PresentationClose;

    [Category("Application"),
    Description("Occurs before any open presentation is saved.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler PresentationSave;
    
    [Category("Application"),
    Description("Occurs after an existing presentation is opened, as it is added to the Presentations collection.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler PresentationOpen;

    [Category("Application"),
    Description("Occurs after a presentation is created, as it is added to the Presentations collection.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler NewPresentation;

    [Category("Application"),
    Description("Occurs when a new slide is created in any open presentation, as the slide is added to the Slides collection.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler PresentationNewSlide;

    [Category("Application"),
    Description("Occurs when the application window or any document window is activated.")]
    public event ObroVik.MSO.ADXHostWindow_EventHandler WindowActivate;

    [Category("Application"),
    Description("Occurs when the application window or any document window is deactivated.")]
    public event ObroVik.MSO.ADXHostWindow_EventHandler WindowDeactivate;

    [Category("Application"),
    Description("Occurs when you start a slide show. Microsoft PowerPoint creates the slide show window and passes it to this event. If one slide show branches to another, the SlideShowBegin event does not occur again when the second slide show begins.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler SlideShowBegin;

    [Category("Application"),
    Description("Occurs upon mouse-click or timing animation, but before the animated object becomes visible.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler SlideShowNextBuild;

    [Category("Application"),
    Description("Occurs immediately before the transition to the next slide. For the first slide, occurs immediately after the SlideShowBegin event.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler SlideShowNextSlide;

    [Category("Application"),
    Description("Occurs after a slide show ends— immediately after the last SlideShowNextSlide event occurs.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler SlideShowEnd;
    
    [Category("Application"),
    Description("Occurs before a presentation is printed.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler PresentationPrint;

    [Category("Application"),
    Description("This event occurs at different times depending on the current view.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler SlideSelectionChanged;

    [Category("Application"),
    Description("Occurs after a color scheme is changed.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler ColorSchemeChanged;
    
    [Category("Application"),
    Description("Occurs before a presentation is saved.")]
    public event ObroVik.MSO.ADXHostBeforeAction_EventHandler PresentationBeforeSave;
    
    // Unlike most events here, this handler type takes two payload objects, the slide show window
    // and the effect, rather than one.
    [Category("Application"),
    Description("Occurs on the next click on the slide.")]
    public event ObroVik.MSO.ADXPowerPointSlideShowNextClick_EventHandler SlideShowNextClick;
    
    [Category("Application"),
    Description("Occurs after a presentation is created.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler AfterNewPresentation;
    
    [Category("Application"),
    Description("Occurs after an existing presentation is opened.")]
    public event ObroVik.MSO.ADXHostActiveObject_EventHandler AfterPresentationOpen;

    [Category("Application"),
    Description("Occurs when the local copy of a presentation that is part of a Document Workspace is synchronized with the copy on the server. Provides important status information regarding the success or failure of the synchronization of the presentation.")]
    public event ObroVik.MSO.ADXPowerPointPresentationSync_EventHandler PresentationSync;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointSlideShow_EventHandler SlideShowOnNext;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointSlideShow_EventHandler SlideShowOnPrevious;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointPresentationBeforeClose_EventHandler PresentationBeforeClose;
    
    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointPresentationCloseFinal_EventHandler PresentationCloseFinal;
    
    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointProtectedViewWindowActivate_EventHandler ProtectedViewWindowActivate;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointProtectedViewWindowBeforeClose_EventHandler ProtectedViewWindowBeforeClose;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointProtectedViewWindowBeforeEdit_EventHandler ProtectedViewWindowBeforeEdit;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointProtectedViewWindowDeactivate_EventHandler ProtectedViewWindowDeactivate;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointProtectedViewWindowOpen_EventHandler ProtectedViewWindowOpen;

    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointAfterDragDropOnSlide_EventHandler AfterDragDropOnSlide;
    
    [Category("Application"),
    Description("Not documented.")]
    public event ObroVik.MSO.ADXPowerPointAfterShapeSizeChange_EventHandler AfterShapeSizeChange;

    // This is the only event using the plain System.EventHandler signature; it carries no payload,
    // so its raiser passes EventArgs.Empty.
    [Category("Command Bars"),
    Description("Occurs when any change is made to a command bar.")]
    public event System.EventHandler CommandBarsUpdate;
    
    #region Designer generated code
    // Designer-style container for child components; InitializeComponent replaces it with a fresh
    // instance on every construction path.
    private System.ComponentModel.Container components = null;
    
    // Constructor used when the designer hosts the component; the container argument must not be
    // null, since Add is called on it directly.
    public ADXPowerPointAppEvents(System.ComponentModel.IContainer container)
    {
      // Registering with the container sites the component, so it is disposed together with the
      // container. This happens before InitializeComponent, so the component is already sited when
      // its own container is created.
      container.Add(this);
      InitializeComponent();
    }

    // Constructor for creating the component in code without a hosting container; it is not sited
    // anywhere.
    public ADXPowerPointAppEvents()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #endregion
    
    // Browsable(false) hides this from the property grid; the value is a fixed display name that
    // does not depend on instance state.
    [Browsable(false)]
    public override string ClassName
    {
      get
      {
        return "Microsoft PowerPoint Events";
      }
    }

    // Raises WindowSelectionChange with the selection object passed through untouched. The
    // structure here is the same in every Do method below: subscriber check, then Enabled check,
    // then a guarded invoke.
    internal void DoWindowSelectionChange(object selection)
    {
      // A field-like event is null when it has no subscribers; invoking it in that state would
      // throw NullReferenceException, so the method returns first.
      if (null == this.WindowSelectionChange)
        return;
      // When the component is disabled the notification is dropped silently and is not queued for
      // later.
      if (!this.Enabled)
        return;
      // With several subscribers the delegate calls them in order. If one throws, the handlers
      // after it in the list are skipped for this notification.
      try
      {
        this.WindowSelectionChange(this, selection);
      }
      catch (System.Exception ex)
      {
        // The exception is wrapped and passed to the module's error routine, so a faulty handler
        // never propagates back into the caller that raised the event.
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Cancelable variant. Example: the caller passes cancel = false, a handler sets ev.Cancel =
    // true, and the assignment after the invoke hands true back to the caller. When no one is
    // subscribed or Enabled is false, cancel keeps exactly the value it came in with.
    internal void DoWindowBeforeRightClick(object selection, ref bool cancel)
    {
      if (null == this.WindowBeforeRightClick)
        return;
      if (!this.Enabled)
        return;
      try
      {
        // The args object is seeded with the caller's current cancel value, so a handler sees
        // whether the action was already marked cancelled.
        ADXHostBeforeActionEventArgs ev = new ADXHostBeforeActionEventArgs(selection, cancel);
        this.WindowBeforeRightClick(this, ev);
        // This write-back only runs if every handler returns normally. If any handler throws,
        // cancel keeps its incoming value, even if an earlier handler had already set ev.Cancel to
        // true.
        cancel = ev.Cancel;
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Same copy-in, invoke, copy-back sequence as the right-click raiser, applied to
    // double-clicks.
    internal void DoWindowBeforeDoubleClick(object selection, ref bool cancel)
    {
      if (null == this.WindowBeforeDoubleClick)
        return;
      if (!this.Enabled)
        return;
      try
      {
        ADXHostBeforeActionEventArgs ev = new ADXHostBeforeActionEventArgs(selection, cancel);
        this.WindowBeforeDoubleClick(this, ev);
        cancel = ev.Cancel;
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Forwards the presentation object unchanged. This event has no cancel flag, so subscribers
    // can only observe the close, not stop it.
    internal void DoPresentationClose(object presentation)
    {
      if (null == this.PresentationClose)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationClose(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Observational save notification. Vetoing a save is only possible through
    // PresentationBeforeSave, whose raiser carries a ref cancel.
    internal void DoPresentationSave(object presentation)
    {
      if (null == this.PresentationSave)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationSave(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Raised with the opened presentation. It is kept separate from AfterPresentationOpen, which
    // has its own raiser further down.
    internal void DoPresentationOpen(object presentation)
    {
      if (null == this.PresentationOpen)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationOpen(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Raised with the new presentation. It is separate from AfterNewPresentation, so each of the
    // two has its own subscribers.
    internal void DoNewPresentation(object presentation)
    {
      if (null == this.NewPresentation)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.NewPresentation(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Payload is the new slide rather than a presentation, though it uses the same single-object
    // handler type.
    internal void DoPresentationNewSlide(object slide)
    {
      if (null == this.PresentationNewSlide)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationNewSlide(this, slide);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Two-argument event: the presentation and the document window are forwarded in that order,
    // matching the handler's parameters after the sender.
    internal void DoWindowActivate(object presentation, object documentWindow)
    {
      if (null == this.WindowActivate)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.WindowActivate(this, presentation, documentWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Mirror of DoWindowActivate with the same argument order.
    internal void DoWindowDeactivate(object presentation, object documentWindow)
    {
      if (null == this.WindowDeactivate)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.WindowDeactivate(this, presentation, documentWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // The slide show window is passed as an untyped object; casting it is left to the subscriber.
    internal void DoSlideShowBegin(object slideShowWindow)
    {
      if (null == this.SlideShowBegin)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowBegin(this, slideShowWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Same single-window payload as SlideShowBegin, raised for each build step.
    internal void DoSlideShowNextBuild(object slideShowWindow)
    {
      if (null == this.SlideShowNextBuild)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowNextBuild(this, slideShowWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Receives a window, like the other slide-show progress raisers, rather than a presentation.
    internal void DoSlideShowNextSlide(object slideShowWindow)
    {
      if (null == this.SlideShowNextSlide)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowNextSlide(this, slideShowWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Unlike the other slide-show raisers, this one forwards a presentation object, not a window.
    internal void DoSlideShowEnd(object presentation)
    {
      if (null == this.SlideShowEnd)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowEnd(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Observational only; there is no cancel flag, so printing cannot be stopped from here.
    internal void DoPresentationPrint(object presentation)
    {
      if (null == this.PresentationPrint)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationPrint(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Payload is a slide range object, forwarded unchanged.
    internal void DoSlideSelectionChanged(object slideRange)
    {
      if (null == this.SlideSelectionChanged)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideSelectionChanged(this, slideRange);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Also receives a slide range, using the same pattern as DoSlideSelectionChanged.
    internal void DoColorSchemeChanged(object slideRange)
    {
      if (null == this.ColorSchemeChanged)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.ColorSchemeChanged(this, slideRange);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Cancelable save. Setting ev.Cancel in a handler is copied back to the caller's flag when no
    // handler throws.
    internal void DoPresentationBeforeSave(object presentation, ref bool cancel)
    {
      if (null == this.PresentationBeforeSave)
        return;
      if (!this.Enabled)
        return;
      try
      {
        ADXHostBeforeActionEventArgs ev = new ADXHostBeforeActionEventArgs(presentation, cancel);
        this.PresentationBeforeSave(this, ev);
        cancel = ev.Cancel;
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Forwards both the slide show window and the effect object, in that order, to the two-payload
    // handler.
    internal void DoSlideShowNextClick(object slideShowWindow, object effect)
    {
      if (null == this.SlideShowNextClick)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowNextClick(this, slideShowWindow, effect);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Raised with the newly created presentation, independently of NewPresentation.
    internal void DoAfterNewPresentation(object presentation)
    {
      if (null == this.AfterNewPresentation)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.AfterNewPresentation(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Raised with the opened presentation, independently of PresentationOpen.
    internal void DoAfterPresentationOpen(object presentation)
    {
      if (null == this.AfterPresentationOpen)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.AfterPresentationOpen(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // The sync event type is forwarded as an untyped object and is not inspected or converted
    // here.
    internal void DoPresentationSync(object presentation, object syncEventType)
    {
      if (null == this.PresentationSync)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationSync(this, presentation, syncEventType);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Forwards the window for the forward step of a slide show.
    internal void DoSlideShowOnNext(object window)
    {
      if (null == this.SlideShowOnNext)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowOnNext(this, window);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Counterpart of DoSlideShowOnNext for stepping backwards; same payload and guards.
    internal void DoSlideShowOnPrevious(object window)
    {
      if (null == this.SlideShowOnPrevious)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.SlideShowOnPrevious(this, window);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Cancelable close using its own args class, but the same contract: the incoming flag seeds
    // the args, and ev.Cancel is copied back only when the handlers return normally.
    internal void DoPresentationBeforeClose(object presentation, ref bool cancel)
    {
      if (null == this.PresentationBeforeClose)
        return;
      if (!this.Enabled)
        return;
      try
      {
        // The args object is built fresh for each call, so a cancel decision does not carry over
        // between closes.
        ADXPowerPointPresentationBeforeCloseEventArgs ev = new ADXPowerPointPresentationBeforeCloseEventArgs(presentation, cancel);
        this.PresentationBeforeClose(this, ev);
        cancel = ev.Cancel;
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Plain notification with the presentation object and no way to cancel.
    internal void DoPresentationCloseFinal(object presentation)
    {
      if (null == this.PresentationCloseFinal)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.PresentationCloseFinal(this, presentation);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Forwards the protected-view window object unchanged to the subscribers.
    internal void DoProtectedViewWindowActivate(object protViewWindow)
    {
      if (null == this.ProtectedViewWindowActivate)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.ProtectedViewWindowActivate(this, protViewWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // The integer close reason is placed into the args unchanged, alongside the window and the
    // incoming cancel flag. Only Cancel is read back afterwards; the reason is not.
    internal void DoProtectedViewWindowBeforeClose(object protViewWindow, int protectedViewCloseReason, ref bool cancel)
    {
      if (null == this.ProtectedViewWindowBeforeClose)
        return;
      if (!this.Enabled)
        return;
      try
      {
        // The args are built in the order window, reason, cancel, matching the constructor's
        // parameters.
        ADXPowerPointProtectedViewWindowBeforeCloseEventArgs ev = new ADXPowerPointProtectedViewWindowBeforeCloseEventArgs(protViewWindow, protectedViewCloseReason, cancel);
        this.ProtectedViewWindowBeforeClose(this, ev);
        cancel = ev.Cancel;
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // A handler can set Cancel on the args; the value is written back through the ref parameter
    // when the handlers complete without throwing.
    internal void DoProtectedViewWindowBeforeEdit(object protViewWindow, ref bool cancel)
    {
      if (null == this.ProtectedViewWindowBeforeEdit)
        return;
      if (!this.Enabled)
        return;
      try
      {
        ADXPowerPointProtectedViewWindowBeforeEditEventArgs ev = new ADXPowerPointProtectedViewWindowBeforeEditEventArgs(protViewWindow, cancel);
        this.ProtectedViewWindowBeforeEdit(this, ev);
        cancel = ev.Cancel;
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Same single-window notification as DoProtectedViewWindowActivate, with no cancel.
    internal void DoProtectedViewWindowDeactivate(object protViewWindow)
    {
      if (null == this.ProtectedViewWindowDeactivate)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.ProtectedViewWindowDeactivate(this, protViewWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Raised with the protected-view window object; nothing here checks what that object is.
    internal void DoProtectedViewWindowOpen(object protViewWindow)
    {
      if (null == this.ProtectedViewWindowOpen)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.ProtectedViewWindowOpen(this, protViewWindow);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // The slide and the float coordinates are forwarded as given, with no conversion or range
    // checking, so subscribers receive exactly the values the caller supplied.
    internal void DoAfterDragDropOnSlide(object slide, float x, float y)
    {
      if (null == this.AfterDragDropOnSlide)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.AfterDragDropOnSlide(this, slide, x, y);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    // Forwards the resized shape object; no size values are computed or passed here.
    internal void DoAfterShapeSizeChange(object shape)
    {
      if (null == this.AfterShapeSizeChange)
        return;
      if (!this.Enabled)
        return;
      try
      {
        this.AfterShapeSizeChange(this, shape);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
    
    // Takes no arguments, because CommandBarsUpdate carries no payload; it follows the same
    // subscriber and Enabled guards as the application events.
    internal void DoCommandBarsUpdate()
    {
      if (null == this.CommandBarsUpdate)
        return;
      if (!this.Enabled)
        return;
      try
      {
        // EventArgs.Empty is a shared instance, so handlers get no per-call data from the args and
        // should read any state they need elsewhere.
        this.CommandBarsUpdate(this, System.EventArgs.Empty);
      }
      catch (System.Exception ex)
      {
        AddinModule.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
  }
}
