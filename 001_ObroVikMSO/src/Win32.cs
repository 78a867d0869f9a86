/*
 * P/Invoke declarations for user32 window functions. They cover reading a window's text and class
 * name, finding the foreground window, registering, posting and sending window messages, and
 * registering a window class to create a message-only window under HWND_MESSAGE. They also cover
 * handing data to another window with WM_COPYDATA through COPYDATASTRUCT. The class is partial, so
 * these declarations share the Win32 name with the others kept beside them.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.MSO
{
    /// <summary>The Win32 functions the library calls directly.</summary>
    internal static partial class Win32
    {
        /// <summary>
        /// The caller sizes the StringBuilder and passes its capacity as nMaxCount; the return
        /// value is the number of characters copied.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        internal static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        internal const int WM_COPYDATA = 0x004A;

        /// <summary>The parent of a window that only gets messages.</summary>
        internal static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

        /// <summary>
        /// The delegate placed in WNDCLASS must stay referenced for as long as the window lives, or
        /// Windows would call into a collected thunk.
        /// </summary>
        internal delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The layout is sequential, so the fields must keep the native WNDCLASS order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct WNDCLASS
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

        /// <summary>
        /// lpData points at cbData bytes owned by the sender; the receiver may read them only while
        /// it handles the WM_COPYDATA message.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern ushort RegisterClass(ref WNDCLASS lpWndClass);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, int dwStyle, int x, int y,
            int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll")]
        internal static extern bool DestroyWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The ref overload passes the structure's address as lParam, as WM_COPYDATA needs, and
        /// SendMessage returns only after the receiving window has handled it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Returning false from the callback stops the enumeration early.
        /// </summary>
        internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        internal static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);
    }
}
