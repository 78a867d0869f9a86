namespace ObroVik.MSO
{
	/// <summary>
	/// The return code of a call into Excel's C API.
	/// </summary>
	internal enum ADXXlReturnValue
	{
		xlReturnSuccess = 0,
		xlReturnFailed = 32
	}
}
