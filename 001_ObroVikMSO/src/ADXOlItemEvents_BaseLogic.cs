using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>The connection of an Outlook item's event sink to its item, for an Outlook module only.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public abstract class ADXOlItemEvents_BaseLogic : ADXEventSink
    {
        protected ADXOutlookItemEvents wrapper;

        internal ADXOlItemEvents_BaseLogic(ADXAddinModule module, ADXOutlookItemEvents wrapper)
            : base(module)
        {
            this.wrapper = wrapper;
        }

        public object ItemObj
        {
            get { return SourceObj; }
        }

        public bool ConnectTo(object item, bool own)
        {
            return module.HostType == ADXOfficeHostApp.ohaOutlook && Advise(item, own);
        }
    }
}
