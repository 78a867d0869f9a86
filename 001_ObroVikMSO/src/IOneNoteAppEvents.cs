using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of OneNote's Application object; the DispIds choose which method
    /// the host calls.
    /// </summary>
    [ComImport, ComVisible(false), Guid("E2E1511D-502D-4BD0-8B3A-8A89A05CDCAE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOneNoteAppEvents
    {
        [DispId(1)]
        void OnNavigate();

        [DispId(2)]
        void OnHierarchyChange(string activePageID);
    }

    /// <summary>Hands the events of OneNote's Application object on to an ADXOneNoteAppEvents component.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ADXOneNoteAppEvents_SinkHelper : ADXEventSink, IOneNoteAppEvents
    {
        private readonly ADXOneNoteAppEvents events;

        internal ADXOneNoteAppEvents_SinkHelper(ADXAddinModule module, ADXOneNoteAppEvents events)
            : base(module)
        {
            this.events = events;
        }

        protected override string GetGUID()
        {
            return "E2E1511D-502D-4BD0-8B3A-8A89A05CDCAE";
        }

        void IOneNoteAppEvents.OnNavigate()
        {
            events.DoOnNavigate();
        }

        void IOneNoteAppEvents.OnHierarchyChange(string activePageID)
        {
            events.DoOnHierarchyChange(activePageID);
        }
    }
}
