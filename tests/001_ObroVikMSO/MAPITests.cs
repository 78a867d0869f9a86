/*
 * The test checks that a message store, opened through the MAPI session by entry id, turns the
 * notifications it was advised for into messages posted to a window. Advise registers only
 * fnevNewMail, so fnevObjectCreated is not delivered. Once the store wrapper is disposed, no
 * notification arrives at all.
 */
using System;
using System.Runtime.InteropServices;
using ObroVik.MSO;
using OfficeApp;
using Xunit;

namespace ObroVik.Tests.MSO
{
    public class MAPITests
    {
        private const int fnevNewMail = 0x2;
        private const int fnevObjectCreated = 0x4;

        [Fact]
        public void AStoreOpenedThroughTheSessionSendsItsNotificationsToTheWindowUntilDisposed()
        {
            OfficeApplication outlook = new OfficeApplication("Outlook", "16.0");
            MsgStore store = outlook.Session.DefaultStore.MAPIOBJECT;
            // The window collects the messages posted to its handle, and both objects are disposed
            // at the end of the test.
            using (Window window = new Window("ObroVik.Tests.MAPI", "Notifications"))
            using (MAPISession session = (MAPISession)Marshal.GetIUnknownForObject(outlook.Session.MAPIOBJECT))
            {
                MAPIMsgStore msgStore;
                // The EntryID wraps the store's entry id bytes and is disposed right after the
                // store is opened.
                using (EntryID entry = new EntryID(store.EntryID))
                    msgStore = session.GetMsgStore(entry);
                msgStore.Advise(fnevNewMail, new MAPIAdviseSink(window.Handle));

                // Notify returns 0 for the kind the sink was not advised for, and 1 for the
                // advised kind.
                Assert.Equal(0, store.Notify(fnevObjectCreated));
                Assert.Equal(1, store.Notify(fnevNewMail));
                Window.Message message = Assert.Single(window.Messages);
                Assert.Equal(2024, message.Msg);
                Assert.Equal(new IntPtr(1), message.WParam);

                // After the store wrapper is disposed, the store delivers nothing to the window.
                msgStore.Dispose();
                Assert.Equal(0, store.Notify(fnevNewMail));
                // An entry id that matches no store makes GetMsgStore return null.
                using (EntryID unknown = new EntryID(new byte[] { 1, 2, 3 }))
                    Assert.Null(session.GetMsgStore(unknown));
            }
        }
    }
}
