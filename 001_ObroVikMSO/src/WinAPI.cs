using System;
using System.Runtime.InteropServices;

namespace ObroVik.Projects.Common
{
    /// <summary>Window-system queries that need more than one Win32 call.</summary>
    public static partial class WinAPI
    {
        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// The DPI of the monitor showing the window when perMonitor is true and the system tells it,
        /// else the screen's (Utilities.DPI).
        /// </summary>
        public static float GetMonitorDPI(IntPtr hwnd, bool perMonitor)
        {
            if (perMonitor)
            {
                try
                {
                    uint dpiX, dpiY;
                    // MONITOR_DEFAULTTONEAREST = 2, MDT_EFFECTIVE_DPI = 0
                    if (GetDpiForMonitor(MonitorFromWindow(hwnd, 2), 0, out dpiX, out dpiY) == 0)
                        return dpiX;
                }
                catch (Exception)
                {
                }
            }
            return Utilities.DPI;
        }
    }
}
