namespace ObroVik.MSO
{
	/// <summary>
	/// The type tag of an Excel value (XLOPER/XLOPER12). Both spellings the files use are kept; the
	/// two names of one tag share its value.
	/// </summary>
	public enum ADXExcelType : ushort
	{
		xltypeNum = 0x0001,
		xlTypeNumber = xltypeNum,
		xltypeStr = 0x0002,
		xlTypeString = xltypeStr,
		xltypeBool = 0x0004,
		xlTypeBoolean = xltypeBool,
		xltypeRef = 0x0008,
		xlTypeReference = xltypeRef,
		xltypeErr = 0x0010,
		xlTypeError = xltypeErr,
		xlTypeFlow = 0x0020,
		xltypeMulti = 0x0040,
		xlTypeArray = xltypeMulti,
		xlTypeMissing = 0x0080,
		xlTypeEmpty = 0x0100,
		xltypeSRef = 0x0400,
		xlTypeSReference = xltypeSRef,
		xltypeInt = 0x0800,
		xlTypeShort = xltypeInt,
		xltypeBigData = xltypeStr | xltypeInt,
		xlTypeBigData = xltypeBigData
	}
}
