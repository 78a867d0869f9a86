// Stand-in for the outside optimizer program (FILEminimizer.exe in the folder that fmpath.cfg names),
// which the FILEminimizer job starts with /OUTLOOK /NFOLEVEL=<level>. It writes its arguments to
// arguments.txt beside it, opens the window "TDGPPTCopyDataForm" through the native user32 stand-in
// (stubs/native), writes the file list it receives by WM_COPYDATA to received.txt beside it, and ends.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Optimizer
{
    internal static class Program
    {
        private delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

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

        [DllImport("user32.dll")]
        private static extern ushort RegisterClass(ref WNDCLASS wc);
        [DllImport("user32.dll")]
        private static extern IntPtr CreateWindowEx(int exStyle, string className, string windowName, int style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);
        [DllImport("user32.dll")]
        private static extern int GetMessage(out MSG msg, IntPtr hWnd, uint filterMin, uint filterMax);
        [DllImport("user32.dll")]
        private static extern void PostQuitMessage(int exitCode);
        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hWnd);

        private const uint WM_COPYDATA = 0x004A;
        private const string Title = "TDGPPTCopyDataForm";
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly WndProc Receiver = Receive;

        private static IntPtr Receive(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != WM_COPYDATA)
                return IntPtr.Zero;
            COPYDATASTRUCT cds = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
            byte[] list = new byte[cds.cbData];
            Marshal.Copy(cds.lpData, list, 0, cds.cbData);
            File.WriteAllBytes(Path.Combine(Folder, "received.txt"), list);
            PostQuitMessage(0);
            return new IntPtr(1);
        }

        private static int Main(string[] args)
        {
            File.WriteAllText(Path.Combine(Folder, "arguments.txt"), string.Join(" ", args));
            WNDCLASS wc = new WNDCLASS { lpfnWndProc = Receiver, lpszClassName = Title };
            if (RegisterClass(ref wc) == 0)
                return 1;
            IntPtr hWnd = CreateWindowEx(0, Title, Title, 0, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (hWnd == IntPtr.Zero)
                return 1;
            MSG msg;
            while (GetMessage(out msg, IntPtr.Zero, 0, 0) > 0)
            {
            }
            DestroyWindow(hWnd);
            return 0;
        }
    }
}
