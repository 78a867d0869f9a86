// Stand-in for a window of another program (the updater application, a MAPI client's window) on the
// native user32 stand-in (stubs/native: libwinstub.so beside the assembly, called directly): it
// records the messages it receives, with the data of WM_COPYDATA; Pump serves the messages posted
// to it, as that program's message loop would.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OfficeApp
{
    public class Window : IDisposable
    {
        public const int WM_COPYDATA = 0x4A;

        private delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct WNDCLASS
        {
            public uint style;
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            public string lpszMenuName;
            public string lpszClassName;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public int x;
            public int y;
        }

        [DllImport("libwinstub", EntryPoint = "RegisterClassA")]
        private static extern ushort RegisterClass(ref WNDCLASS wc);
        [DllImport("libwinstub", EntryPoint = "CreateWindowExA")]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);
        [DllImport("libwinstub")]
        private static extern bool DestroyWindow(IntPtr hWnd);
        [DllImport("libwinstub", EntryPoint = "PeekMessageA")]
        private static extern bool PeekMessage(out MSG msg, IntPtr hWnd, uint filterMin, uint filterMax, uint remove);
        [DllImport("libwinstub", EntryPoint = "SendMessageA")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("libwinstub", EntryPoint = "SendMessageA")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
        [DllImport("libwinstub", EntryPoint = "RegisterWindowMessageA")]
        public static extern int RegisterWindowMessage(string name);

        private readonly WndProc proc;

        /// <summary>A message the window received; Data holds the bytes of a WM_COPYDATA.</summary>
        public class Message
        {
            public int Msg;
            public IntPtr WParam;
            public IntPtr LParam;
            public byte[] Data;
        }

        public Window(string className, string title)
        {
            proc = Receive;
            WNDCLASS wc = new WNDCLASS { lpfnWndProc = proc, lpszClassName = className };
            // On user32, RegisterClass returns 0 for a class name the process has already
            // registered. Dispose never unregisters the class, so a second Window with the same
            // class name would throw here.
            if (RegisterClass(ref wc) == 0)
                throw new InvalidOperationException("The window class can't be registered.");
            Handle = CreateWindowEx(0, className, title, 0, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (Handle == IntPtr.Zero)
                throw new InvalidOperationException("The window can't be created.");
            Messages = new List<Message>();
        }

        public IntPtr Handle { get; private set; }

        public List<Message> Messages { get; private set; }

        /// <summary>Serves the messages posted or sent to the window from outside that wait.</summary>
        public void Pump()
        {
            MSG msg;
            // On user32, PeekMessage with remove flag 1 (PM_REMOVE) delivers the sent messages
            // that wait. It takes at most one posted message off the queue and does not pass it to
            // the window procedure. A program's message loop would hand that message on with
            // DispatchMessage, which this method does not call.
            PeekMessage(out msg, IntPtr.Zero, 0, 0, 1);
        }

        private IntPtr Receive(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message message = new Message { Msg = msg, WParam = wParam, LParam = lParam };
            if (msg == WM_COPYDATA)
            {
                COPYDATASTRUCT cds = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
                message.LParam = cds.dwData;
                message.Data = new byte[cds.cbData];
                Marshal.Copy(cds.lpData, message.Data, 0, cds.cbData);
            }
            Messages.Add(message);
            return Answer(message);
        }

        /// <summary>The window procedure's answer to a message it received.</summary>
        protected virtual IntPtr Answer(Message message)
        {
            return IntPtr.Zero;
        }

        public static IntPtr Send(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            return SendMessage(hWnd, msg, wParam, lParam);
        }

        /// <summary>Sends data by WM_COPYDATA, from the window sender.</summary>
        public static IntPtr SendData(IntPtr hWnd, IntPtr sender, int dwData, byte[] data)
        {
            GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT { dwData = new IntPtr(dwData), cbData = data.Length, lpData = pin.AddrOfPinnedObject() };
                return SendMessage(hWnd, WM_COPYDATA, sender, ref cds);
            }
            finally
            {
                pin.Free();
            }
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
                DestroyWindow(Handle);
            Handle = IntPtr.Zero;
        }
    }
}
