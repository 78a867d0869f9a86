using System;

namespace ObroVik.MSO
{
	internal static partial class Win32
	{
		/// <summary>
		/// The operating system's id of the calling thread.
		/// </summary>
		internal static int GetCurrentThreadId()
		{
			return AppDomain.GetCurrentThreadId();
		}
	}
}
