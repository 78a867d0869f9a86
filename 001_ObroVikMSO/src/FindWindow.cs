using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.MSO
{
    /// <summary>
    /// The windows below a parent (the desktop for IntPtr.Zero) whose class name and, when given,
    /// title match; at most maxCount of them (0: all).
    /// </summary>
    [ComVisible(false)]
    internal class FindWindow
    {
        private readonly List<IntPtr> handles = new List<IntPtr>();

        public FindWindow(IntPtr parent, int maxCount, string className, string windowText)
        {
            StringBuilder text = new StringBuilder(256);
            Win32.EnumChildWindows(parent, (hWnd, lParam) =>
            {
                text.Length = 0;
                Win32.GetClassName(hWnd, text, text.Capacity);
                if (className == null || text.ToString() == className)
                {
                    text.Length = 0;
                    Win32.GetWindowText(hWnd, text, text.Capacity);
                    if (windowText == null || text.ToString() == windowText)
                        handles.Add(hWnd);
                }
                return maxCount == 0 || handles.Count < maxCount;
            }, IntPtr.Zero);
        }

        public IntPtr[] Handles
        {
            get { return handles.ToArray(); }
        }
    }
}
