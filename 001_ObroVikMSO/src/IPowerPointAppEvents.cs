/*
 * Declares the dispatch interface through which PowerPoint's Application object raises its events,
 * with DispIds 2001 to 2033 in unbroken order, and a sink class that forwards each call, with
 * unchanged arguments in unchanged order, to the matching Do method of one ADXPowerPointAppEvents
 * component. The sink holds only that component, and every event method is one call to it. Events
 * with an [In, Out] ref bool cancel hand it on by reference, so the value the component leaves is
 * what goes back to PowerPoint.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of PowerPoint's Application object; the DispIds choose which
    /// method the host calls.
    /// </summary>
    [ComImport, ComVisible(false), Guid("914934C2-5A91-11CF-8700-00AA0060263B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPowerPointAppEvents
    {
        [DispId(2001)]
        void WindowSelectionChange(object selection);

        /// <summary>
        /// WindowBeforeRightClick, WindowBeforeDoubleClick, PresentationBeforeSave,
        /// PresentationBeforeClose, ProtectedViewWindowBeforeEdit and
        /// ProtectedViewWindowBeforeClose are the six events here with a ref bool cancel,
        /// marshalled [In, Out] so the handler's value returns to the host.
        /// </summary>
        [DispId(2002)]
        void WindowBeforeRightClick(object selection, [In, Out] ref bool cancel);

        [DispId(2003)]
        void WindowBeforeDoubleClick(object selection, [In, Out] ref bool cancel);

        [DispId(2004)]
        void PresentationClose(object presentation);

        [DispId(2005)]
        void PresentationSave(object presentation);

        [DispId(2006)]
        void PresentationOpen(object presentation);

        [DispId(2007)]
        void NewPresentation(object presentation);

        [DispId(2008)]
        void PresentationNewSlide(object slide);

        /// <summary>
        /// WindowActivate and WindowDeactivate pass two objects, the presentation first and the
        /// window second; the sink keeps that order.
        /// </summary>
        [DispId(2009)]
        void WindowActivate(object presentation, object documentWindow);

        [DispId(2010)]
        void WindowDeactivate(object presentation, object documentWindow);

        [DispId(2011)]
        void SlideShowBegin(object slideShowWindow);

        [DispId(2012)]
        void SlideShowNextBuild(object slideShowWindow);

        [DispId(2013)]
        void SlideShowNextSlide(object slideShowWindow);

        [DispId(2014)]
        void SlideShowEnd(object presentation);

        [DispId(2015)]
        void PresentationPrint(object presentation);

        [DispId(2016)]
        void SlideSelectionChanged(object slideRange);

        [DispId(2017)]
        void ColorSchemeChanged(object slideRange);

        /// <summary>
        /// PresentationBeforeSave can cancel; PresentationSave above has no such flag and only
        /// notifies.
        /// </summary>
        [DispId(2018)]
        void PresentationBeforeSave(object presentation, [In, Out] ref bool cancel);

        [DispId(2019)]
        void SlideShowNextClick(object slideShowWindow, object effect);

        [DispId(2020)]
        void AfterNewPresentation(object presentation);

        [DispId(2021)]
        void AfterPresentationOpen(object presentation);

        [DispId(2022)]
        void PresentationSync(object presentation, object syncEventType);

        [DispId(2023)]
        void SlideShowOnNext(object window);

        [DispId(2024)]
        void SlideShowOnPrevious(object window);

        [DispId(2025)]
        void PresentationBeforeClose(object presentation, [In, Out] ref bool cancel);

        [DispId(2026)]
        void ProtectedViewWindowOpen(object protViewWindow);

        [DispId(2027)]
        void ProtectedViewWindowBeforeEdit(object protViewWindow, [In, Out] ref bool cancel);

        /// <summary>
        /// The close reason arrives as a plain int between the window and cancel, and is passed
        /// through without being checked or converted.
        /// </summary>
        [DispId(2028)]
        void ProtectedViewWindowBeforeClose(object protViewWindow, int protectedViewCloseReason, [In, Out] ref bool cancel);

        [DispId(2029)]
        void ProtectedViewWindowActivate(object protViewWindow);

        [DispId(2030)]
        void ProtectedViewWindowDeactivate(object protViewWindow);

        [DispId(2031)]
        void PresentationCloseFinal(object presentation);

        /// <summary>
        /// x and y are floats and reach DoAfterDragDropOnSlide unchanged.
        /// </summary>
        [DispId(2032)]
        void AfterDragDropOnSlide(object slide, float x, float y);

        [DispId(2033)]
        void AfterShapeSizeChange(object shape);
    }

    /// <summary>Hands the events of PowerPoint's Application object on to an ADXPowerPointAppEvents component.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ADXPowerPointAppEvents_SinkHelper : ADXEventSink, IPowerPointAppEvents
    {
        /// <summary>
        /// Set once by the constructor; all 33 explicit methods call into it, so it must not be
        /// null when the host starts raising events.
        /// </summary>
        private readonly ADXPowerPointAppEvents events;

        internal ADXPowerPointAppEvents_SinkHelper(ADXAddinModule module, ADXPowerPointAppEvents events)
            : base(module)
        {
            this.events = events;
        }

        /// <summary>
        /// Returns the same IID text as the Guid attribute on IPowerPointAppEvents; the two are
        /// kept identical, so a change to one belongs in both.
        /// </summary>
        protected override string GetGUID()
        {
            return "914934C2-5A91-11CF-8700-00AA0060263B";
        }

        void IPowerPointAppEvents.WindowSelectionChange(object selection)
        {
            events.DoWindowSelectionChange(selection);
        }

        void IPowerPointAppEvents.WindowBeforeRightClick(object selection, ref bool cancel)
        {
            // cancel goes on by reference, so setting it in the component's handler changes the
            // value PowerPoint receives.
            events.DoWindowBeforeRightClick(selection, ref cancel);
        }

        void IPowerPointAppEvents.WindowBeforeDoubleClick(object selection, ref bool cancel)
        {
            events.DoWindowBeforeDoubleClick(selection, ref cancel);
        }

        void IPowerPointAppEvents.PresentationClose(object presentation)
        {
            events.DoPresentationClose(presentation);
        }

        void IPowerPointAppEvents.PresentationSave(object presentation)
        {
            events.DoPresentationSave(presentation);
        }

        void IPowerPointAppEvents.PresentationOpen(object presentation)
        {
            events.DoPresentationOpen(presentation);
        }

        void IPowerPointAppEvents.NewPresentation(object presentation)
        {
            events.DoNewPresentation(presentation);
        }

        void IPowerPointAppEvents.PresentationNewSlide(object slide)
        {
            events.DoPresentationNewSlide(slide);
        }

        void IPowerPointAppEvents.WindowActivate(object presentation, object documentWindow)
        {
            events.DoWindowActivate(presentation, documentWindow);
        }

        void IPowerPointAppEvents.WindowDeactivate(object presentation, object documentWindow)
        {
            events.DoWindowDeactivate(presentation, documentWindow);
        }

        void IPowerPointAppEvents.SlideShowBegin(object slideShowWindow)
        {
            events.DoSlideShowBegin(slideShowWindow);
        }

        void IPowerPointAppEvents.SlideShowNextBuild(object slideShowWindow)
        {
            events.DoSlideShowNextBuild(slideShowWindow);
        }

        void IPowerPointAppEvents.SlideShowNextSlide(object slideShowWindow)
        {
            events.DoSlideShowNextSlide(slideShowWindow);
        }

        void IPowerPointAppEvents.SlideShowEnd(object presentation)
        {
            events.DoSlideShowEnd(presentation);
        }

        void IPowerPointAppEvents.PresentationPrint(object presentation)
        {
            events.DoPresentationPrint(presentation);
        }

        void IPowerPointAppEvents.SlideSelectionChanged(object slideRange)
        {
            events.DoSlideSelectionChanged(slideRange);
        }

        void IPowerPointAppEvents.ColorSchemeChanged(object slideRange)
        {
            events.DoColorSchemeChanged(slideRange);
        }

        void IPowerPointAppEvents.PresentationBeforeSave(object presentation, ref bool cancel)
        {
            // PresentationBeforeSave forwards cancel the same way, by reference, straight into the
            // component.
            events.DoPresentationBeforeSave(presentation, ref cancel);
        }

        void IPowerPointAppEvents.SlideShowNextClick(object slideShowWindow, object effect)
        {
            // effect is forwarded as an untyped object alongside the slide show window, in the
            // same order as declared.
            events.DoSlideShowNextClick(slideShowWindow, effect);
        }

        void IPowerPointAppEvents.AfterNewPresentation(object presentation)
        {
            events.DoAfterNewPresentation(presentation);
        }

        void IPowerPointAppEvents.AfterPresentationOpen(object presentation)
        {
            events.DoAfterPresentationOpen(presentation);
        }

        void IPowerPointAppEvents.PresentationSync(object presentation, object syncEventType)
        {
            events.DoPresentationSync(presentation, syncEventType);
        }

        void IPowerPointAppEvents.SlideShowOnNext(object window)
        {
            events.DoSlideShowOnNext(window);
        }

        void IPowerPointAppEvents.SlideShowOnPrevious(object window)
        {
            events.DoSlideShowOnPrevious(window);
        }

        void IPowerPointAppEvents.PresentationBeforeClose(object presentation, ref bool cancel)
        {
            // PresentationBeforeClose can cancel; PresentationClose and PresentationCloseFinal
            // cannot, having no ref parameter.
            events.DoPresentationBeforeClose(presentation, ref cancel);
        }

        void IPowerPointAppEvents.ProtectedViewWindowOpen(object protViewWindow)
        {
            events.DoProtectedViewWindowOpen(protViewWindow);
        }

        void IPowerPointAppEvents.ProtectedViewWindowBeforeEdit(object protViewWindow, ref bool cancel)
        {
            events.DoProtectedViewWindowBeforeEdit(protViewWindow, ref cancel);
        }

        void IPowerPointAppEvents.ProtectedViewWindowBeforeClose(object protViewWindow, int protectedViewCloseReason, ref bool cancel)
        {
            // All three arguments keep their order: window, the int reason, then cancel by
            // reference.
            events.DoProtectedViewWindowBeforeClose(protViewWindow, protectedViewCloseReason, ref cancel);
        }

        void IPowerPointAppEvents.ProtectedViewWindowActivate(object protViewWindow)
        {
            events.DoProtectedViewWindowActivate(protViewWindow);
        }

        void IPowerPointAppEvents.ProtectedViewWindowDeactivate(object protViewWindow)
        {
            events.DoProtectedViewWindowDeactivate(protViewWindow);
        }

        void IPowerPointAppEvents.PresentationCloseFinal(object presentation)
        {
            events.DoPresentationCloseFinal(presentation);
        }

        void IPowerPointAppEvents.AfterDragDropOnSlide(object slide, float x, float y)
        {
            events.DoAfterDragDropOnSlide(slide, x, y);
        }

        void IPowerPointAppEvents.AfterShapeSizeChange(object shape)
        {
            // Like every method here, a single forward with no checks; an exception thrown by the
            // component is not caught by the sink.
            events.DoAfterShapeSizeChange(shape);
        }
    }
}
