using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;

namespace ObroVik.MSO
{
    /// <summary>
    /// The module's link to the updater application, which installs new versions of an add-in. The
    /// manager finds the updater's window (class UpdaterWindowClass) and registers the module with
    /// it; the module then talks with it by WM_COPYDATA from a window of its own: a request (a
    /// Hashtable whose "Message" names it, in SOAP form, or bytes) goes to the updater's window, which
    /// sends its answer (an object in SOAP form) back to the module's window before it returns TRUE.
    /// The updater's own messages to the module (ISO_MSG_WM_UPDATER_*) reach the module's window too.
    /// </summary>
    [ComVisible(false)]
    internal class ADXUpdaterManager : IDisposable
    {
        internal const string UpdaterWindowClass = "ObroVikUpdaterWindow";

        /// <summary>What a WM_COPYDATA carries (its dwData): a request, the bytes of a request, an answer.</summary>
        private const int DataRequest = 1;
        private const int DataBytes = 2;
        private const int DataAnswer = 3;

        /// <summary>The "Message" of the manager's own requests.</summary>
        private const int MessageRegister = 1;
        private const int MessageClose = 2;
        private const int MessageLog = 3;

        private const string ModuleWindowClass = "ObroVikUpdaterClient";
        private static readonly Win32.WndProc windowProc = WindowProc;
        private static readonly Dictionary<IntPtr, ADXUpdaterManager> managers = new Dictionary<IntPtr, ADXUpdaterManager>();
        private static bool classRegistered;

        private readonly ADXAddinModule module;
        private IntPtr window;
        private byte[] answer;

        internal ADXUpdaterManager(ADXAddinModule module)
        {
            this.module = module;
        }

        internal event Action<Exception> OnError;

        /// <summary>The updater's window while the module is registered with it, else null.</summary>
        internal ParentWindow UpdaterAppInstance { get; private set; }

        /// <summary>Registers the module with the updater that runs, if any (restart: the module was loaded again).</summary>
        internal void RegisterInstance(bool restart)
        {
            IntPtr[] updaters = new FindWindow(IntPtr.Zero, 1, UpdaterWindowClass, null).Handles;
            UpdaterAppInstance = updaters.Length > 0 ? new ParentWindow(updaters[0]) : null;
            if (UpdaterAppInstance == null)
                return;
            Hashtable request = new Hashtable();
            request["Message"] = MessageRegister;
            request["ProgID"] = module.GetProgID();
            request["Restart"] = restart;
            object output;
            if (SendDataToUpdater(request, out output) && output is bool && (bool)output)
                module.DoUpdaterStarted();
            else
                UpdaterAppInstance = null;
        }

        internal void CloseInstance()
        {
            if (UpdaterAppInstance != null)
            {
                Hashtable request = new Hashtable();
                request["Message"] = MessageClose;
                object output;
                SendDataToUpdater(request, out output);
            }
            UpdaterAppInstance = null;
        }

        internal void WriteUpdaterLog(string text, bool isError)
        {
            Hashtable request = new Hashtable();
            request["Message"] = MessageLog;
            request["Text"] = text;
            request["IsError"] = isError;
            object output;
            SendDataToUpdater(request, out output);
        }

        internal bool SendDataToUpdater(Hashtable input, out object output)
        {
            output = null;
            try
            {
                return Send(DataRequest, Serialize(input), out output);
            }
            catch (Exception e)
            {
                return Fail(e);
            }
        }

        internal bool SendDataToUpdater(byte[] input, out object output)
        {
            output = null;
            try
            {
                return Send(DataBytes, input, out output);
            }
            catch (Exception e)
            {
                return Fail(e);
            }
        }

        /// <summary>Sends data to the updater's window; true when it took it, with its answer in output.</summary>
        private bool Send(int kind, byte[] data, out object output)
        {
            output = null;
            if (UpdaterAppInstance == null || GetWindow() == IntPtr.Zero)
                return false;
            answer = null;
            GCHandle pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                Win32.COPYDATASTRUCT copyData = new Win32.COPYDATASTRUCT { dwData = new IntPtr(kind), cbData = data.Length, lpData = pinned.AddrOfPinnedObject() };
                if (Win32.SendMessage(UpdaterAppInstance.Handle, Win32.WM_COPYDATA, window, ref copyData) == IntPtr.Zero)
                    return false;
            }
            finally
            {
                pinned.Free();
            }
            if (answer != null)
                output = Deserialize(answer);
            return true;
        }

        private bool Fail(Exception e)
        {
            if (OnError != null)
                OnError(e);
            return false;
        }

        /// <summary>The module's window (a message-only window), created once it is needed.</summary>
        private IntPtr GetWindow()
        {
            if (window != IntPtr.Zero)
                return window;
            if (!classRegistered)
            {
                Win32.WNDCLASS windowClass = new Win32.WNDCLASS { lpfnWndProc = windowProc, lpszClassName = ModuleWindowClass };
                classRegistered = Win32.RegisterClass(ref windowClass) != 0;
            }
            window = Win32.CreateWindowEx(0, ModuleWindowClass, module.GetProgID(), 0, 0, 0, 0, 0, Win32.HWND_MESSAGE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (window != IntPtr.Zero)
                managers[window] = this;
            return window;
        }

        private static IntPtr WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            ADXUpdaterManager manager;
            if (managers.TryGetValue(hWnd, out manager))
            {
                if (msg == Win32.WM_COPYDATA)
                {
                    Win32.COPYDATASTRUCT copyData = (Win32.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(Win32.COPYDATASTRUCT));
                    if (copyData.dwData.ToInt32() != DataAnswer)
                        return IntPtr.Zero;
                    manager.answer = new byte[copyData.cbData];
                    Marshal.Copy(copyData.lpData, manager.answer, 0, copyData.cbData);
                    return new IntPtr(1);
                }
                if (manager.module.ProcessUpdaterMessage(msg, wParam, lParam))
                    return IntPtr.Zero;
            }
            return Win32.DefWindowProc(hWnd, msg, wParam, lParam);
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

        /// <summary>Unregisters the module from the updater and closes the module's window.</summary>
        public void Dispose()
        {
            CloseInstance();
            if (window != IntPtr.Zero)
            {
                managers.Remove(window);
                Win32.DestroyWindow(window);
                window = IntPtr.Zero;
            }
        }
    }
}
