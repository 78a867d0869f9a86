namespace ObroVik.MSO
{
	/// <summary>
	/// An Excel error value (#NULL!, #VALUE!...), as Excel codes it in an error XLOPER.
	/// </summary>
	public enum ADXExcelError
	{
		xlErrorNull = 0,
		xlErrorValue = 15
	}
}
