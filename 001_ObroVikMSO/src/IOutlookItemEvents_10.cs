/*
 * Declares the dispatch interface one Outlook item uses to report what happens to it: being read,
 * written, opened, closed, sent, replied to, forwarded, deleted, and the steps of adding, reading,
 * previewing, saving and removing its attachments. Only the interface is declared; no class here
 * implements it. The file has no using directive, so every attribute is written with its full
 * System.Runtime.InteropServices name. The methods that take a cancel flag mark it [In, Out] ref,
 * so the value a handler leaves is marshalled back; the others, such as Read, PropertyChange,
 * AttachmentAdd and Unload, only notify.
 */
namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of one Outlook item (mail, appointment, contact, ...); implement
    /// it and connect through the item's connection point. The DispIds choose which method the host
    /// calls; setting cancel to true stops the host's action.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("0006302B-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOutlookItemEvents_10
    {
        /// <summary>
        /// DispIds start at 61441 and skip 61447, so they are not a running index; each must match
        /// the DispId the host uses for that event.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61441)]
        void Read();

        [System.Runtime.InteropServices.DispIdAttribute(61442)]
        void Write([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(61443)]
        void Open([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(61444)]
        void Close([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(61445)]
        void Send([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        /// <summary>
        /// CustomAction passes the action and the response as plain objects; the cancel flag comes
        /// third, after them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61446)]
        void CustomAction(object action, object response, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(61448)]
        void CustomPropertyChange(string name);

        /// <summary>
        /// PropertyChange and CustomPropertyChange give only the property's name as a string, not
        /// its old or new value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61449)]
        void PropertyChange(string name);

        [System.Runtime.InteropServices.DispIdAttribute(61450)]
        void BeforeCheckNames([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(61451)]
        void AttachmentAdd(object attachment);

        [System.Runtime.InteropServices.DispIdAttribute(61452)]
        void AttachmentRead(object attachment);

        [System.Runtime.InteropServices.DispIdAttribute(61453)]
        void BeforeAttachmentSave(object attachment, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        /// <summary>
        /// Reply, ReplyAll and Forward each receive one object ahead of cancel, so a handler can
        /// inspect it before deciding.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(62566)]
        void Reply(object response, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(62567)]
        void ReplyAll(object response, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(62568)]
        void Forward(object forward, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        /// <summary>
        /// BeforeDelete gets an item argument even though the interface is connected to one item
        /// already.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(64117)]
        void BeforeDelete(object item, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(64427)]
        void BeforeAttachmentRead(object attachment, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(64429)]
        void Unload();

        [System.Runtime.InteropServices.DispIdAttribute(64430)]
        void AttachmentRemove(object attachment);

        [System.Runtime.InteropServices.DispIdAttribute(64431)]
        void BeforeAttachmentPreview(object attachment, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(64432)]
        void BeforeAttachmentAdd(object attachment, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(64434)]
        void BeforeAttachmentWriteToTempFile(object attachment, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(64514)]
        void BeforeAutoSave([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        /// <summary>
        /// BeforeRead and AfterWrite carry no arguments, while ReadComplete, two DispIds later, can
        /// cancel.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(64652)]
        void BeforeRead();

        [System.Runtime.InteropServices.DispIdAttribute(64653)]
        void AfterWrite();

        [System.Runtime.InteropServices.DispIdAttribute(64655)]
        void ReadComplete([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);
    }
}
