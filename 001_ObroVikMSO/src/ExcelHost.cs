using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ObroVik.MSO
{
	/// <summary>
	/// The Excel that hosts the XLL module: its Application object and the state of its user interface.
	/// </summary>
	internal class ExcelHost
	{
		/// <summary>
		/// Excel's Application object, reached late-bound; null until the module is connected to it.
		/// </summary>
		internal static object Application;

		[DllImport("user32.dll")]
		private static extern bool IsWindowVisible(IntPtr hWnd);

		/// <summary>
		/// Excel shows the Function Arguments dialog, one of its bosa_sdm_XL dialog windows, on the
		/// thread that calculates the function being edited.
		/// </summary>
		internal static bool IsInFunctionWizard()
		{
			bool found = false;
			ADXAddinModule.EnumThreadWindows(Win32.GetCurrentThreadId(), delegate(IntPtr hWnd, IntPtr lParam)
			{
				StringBuilder className = new StringBuilder(256);
				Win32.GetClassName(hWnd, className, className.Capacity);
				found = className.ToString().StartsWith("bosa_sdm_XL", StringComparison.Ordinal) && IsWindowVisible(hWnd);
				return !found;
			}, IntPtr.Zero);
			return found;
		}
	}
}
