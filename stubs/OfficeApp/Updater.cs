// Stand-in for the updater application, which installs new versions of an add-in: its window (class
// ObroVikUpdaterWindow) takes the requests an add-in module sends it by WM_COPYDATA (a Hashtable in
// SOAP form whose "Message" names the request, or bytes), sends the answer back to the module's
// window by WM_COPYDATA (none for null) and returns TRUE, and keeps what they ask: the registered modules, automatic
// updates on or off, the update launched, the log. SendToModules sends the registered modules one of
// the updater's own messages (ISO_MSG_WM_UPDATER_*). It runs in the host's process: its answers reach
// a module's window there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;

namespace OfficeApp
{
    public class UpdaterWindow : Window
    {
        /// <summary>What a WM_COPYDATA carries (its dwData): a request, the bytes of a request, an answer.</summary>
        private const int DataRequest = 1;
        private const int DataAnswer = 3;

        public UpdaterWindow()
            : base("ObroVikUpdaterWindow", "Updater")
        {
            Requests = new List<object>();
            Modules = new List<IntPtr>();
            Log = new List<string>();
            AutomaticUpdates = true;
        }

        /// <summary>The requests received: Hashtables, or the bytes of a byte request.</summary>
        public List<object> Requests { get; private set; }

        /// <summary>The windows of the registered modules.</summary>
        public List<IntPtr> Modules { get; private set; }

        public List<string> Log { get; private set; }

        public bool AutomaticUpdates { get; private set; }

        /// <summary>The request that launched an update (its URL and version), once one did.</summary>
        public Hashtable LaunchedUpdate { get; private set; }

        /// <summary>The error a module reads when the updater tells it that there is one (request 9).</summary>
        public Exception Error { get; set; }

        protected override IntPtr Answer(Message message)
        {
            if (message.Msg != WM_COPYDATA)
                return IntPtr.Zero;
            object request = message.LParam.ToInt32() == DataRequest ? Deserialize(message.Data) : message.Data;
            Requests.Add(request);
            object answer = request is Hashtable ? Take((Hashtable)request, message.WParam) : true;
            if (answer != null)
                SendData(message.WParam, Handle, DataAnswer, Serialize(answer));
            return new IntPtr(1);
        }

        private object Take(Hashtable request, IntPtr module)
        {
            switch (Convert.ToInt32(request["Message"]))
            {
                case 1: // register
                    Modules.Add(module);
                    return true;
                case 2: // close
                    return Modules.Remove(module);
                case 3: // write to the log
                    Log.Add(((bool)request["IsError"] ? "error: " : string.Empty) + request["Text"]);
                    return true;
                case 9: // the error
                    return Error == null ? null : Serialize(Error);
                case 16: // disable automatic updates
                case 17: // enable them
                    AutomaticUpdates = Convert.ToInt32(request["Message"]) == 17;
                    return true;
                case 18: // launch an update
                    LaunchedUpdate = request;
                    return true;
                case 19: // is the module registered?
                    return Modules.Contains(module);
                default:
                    return false;
            }
        }

        /// <summary>Sends each registered module the updater's message of that name.</summary>
        public void SendToModules(string message, int wParam, int lParam)
        {
            int msg = RegisterWindowMessage(message);
            foreach (IntPtr module in Modules.ToArray())
                Send(module, msg, new IntPtr(wParam), new IntPtr(lParam));
        }

        private static byte[] Serialize(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new SoapFormatter(null, new StreamingContext(StreamingContextStates.Other)).Serialize(stream, value);
                return stream.ToArray();
            }
        }

        private static object Deserialize(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
                return new SoapFormatter(null, new StreamingContext(StreamingContextStates.Other)).Deserialize(stream);
        }
    }
}
