namespace ObroVik.MSO
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents a reference to cell(s) (a wrapper for the xlMulti or xlSRef XLOPER type).
	/// You cannot use it to send large ranges of data to the Excel worksheet.
	/// If you want to send large sets of data to a worksheet during calculation, 
	/// then you should use functions that call the xlSet, xlSetValue or xlFormulaGoTo() functions.
	/// </summary>
	[ComVisible(false)]
	public class ADXExcelRef
	{
		private UInt64 sheetId = 0;
		private bool safeMode = false;

		/// <summary>
		/// Constructs a new wrapper for the xlMult XLOPER type with a single cell reference.
		/// </summary>
		/// <param name="row">The reference row identifier.</param>
		/// <param name="column">The reference column identifier.</param>
		public ADXExcelRef(int row, int column) : this(row, row, column, column)
		{ }

		/// <summary>
		/// Constructs a new wrapper for the xlMult XLOPER type with a reference to cell(s).
		/// </summary>
		/// <param name="rowFirst">The first row identifier.</param>
		/// <param name="rowLast">The last row identifier.</param>
		/// <param name="columnFirst">The first column identifier.</param>
		/// <param name="columnLast">The last column identifier.</param>
		public ADXExcelRef(
			int rowFirst,
			int rowLast,
			int columnFirst,
			int columnLast)
			: this(rowFirst, rowLast, columnFirst, columnLast, 0)
		{
			// This runs after the chained constructor has added the rectangle. xlSheetNm needs
			// that rectangle, because this reference is passed as its argument.
			sheetId = this.GetActiveSheetID(true);
		}
        /// <summary>
        /// Constructs a new wrapper for the xlMult XLOPER type with a reference to cell(s).
        /// </summary>
        /// <param name="rowFirst">The first row identifier.</param>
        /// <param name="rowLast">The last row identifier.</param>
        /// <param name="columnFirst">The first column identifier.</param>
        /// <param name="columnLast">The last column identifier.</param>
        /// <param name="safeMode">
        /// Pass true for the safeMode parameter that will be then used in the SetValue method.
        /// Setting safeMode to true, you can avoid data loss in cells because of which Excel was forced to re-enter the function (for example, because someone deleted a row or column of the workbook, or Excel had to recalculate
        /// a formula because one of the formula cells changed etc).</param>
        /// <remarks>Do not use this constructor when the CalculationState property of the IApplication (since Excel 2013 — IApplication2)
        /// is set to xlCalculationStateAsynchronous. Use ADXExcelRef(int rowFirst, int rowLast, int columnFirst, int columnLast, long sheetId, bool safeMode) instead</remarks>
        public ADXExcelRef(
            int rowFirst,
            int rowLast,
            int columnFirst,
            int columnLast,
            bool safeMode)
            : this(rowFirst, rowLast, columnFirst, columnLast, 0)
        {
            // Safe mode is kept only from version 12 on. Below that it is silently off and
            // SetValue goes through xlSet.
            this.safeMode = safeMode && ADXXLLModule._Version >= 12;

            sheetId = this.GetActiveSheetID(true);
        }

		private List<XlRectangle> rectangles = new List<XlRectangle>();

        internal ADXExcelRef(
			int rowFirst,
			int rowLast,
			int columnFirst,
			int columnLast,
            ulong sheetId)
		{
            this.sheetId = sheetId;
            XlRectangle xlr = new XlRectangle(rowFirst, rowLast, columnFirst, columnLast);
            rectangles.Add(xlr);
		}

        /// <summary>
        /// Constructs a new wrapper for the xlMult XLOPER type with a reference to cell(s).
        /// </summary>
        /// <param name="rowFirst">The first row identifier.</param>
        /// <param name="rowLast">The last row identifier.</param>
        /// <param name="columnFirst">The first column identifier.</param>
        /// <param name="columnLast">The last column identifier.</param>
        /// <param name="sheetId">The identifier of the worksheet the reference to cell(s) belongs to.</param>
        /// <param name="safeMode">
        /// Pass true for the safeMode parameter that will be then used in the SetValue method. Setting safeMode
        /// to true, you can avoid data loss in cells because of which Excel was forced to re-enter the function (for example, because someone deleted a row or column of the workbook, or Excel had to recalculate
        /// a formula because one of the formula cells changed etc).</param>
        public ADXExcelRef(
            int rowFirst,
            int rowLast,
            int columnFirst,
            int columnLast,
            long sheetId,
            bool safeMode)
            : this(rowFirst, rowLast, columnFirst, columnLast, (UInt64)sheetId)
        {
            this.safeMode = safeMode && ADXXLLModule._Version >= 12;
        }

		/// <summary>
		/// Constructs a new wrapper for the xlMult XLOPER type with a reference to cell(s).
		/// </summary>
		/// <param name="rowFirst">The first row identifier.</param>
		/// <param name="rowLast">The last row identifier.</param>
		/// <param name="columnFirst">The first column identifier.</param>
		/// <param name="columnLast">The last column identifier.</param>
		/// <param name="sheetName">The name of the worksheet the reference to cell(s) belongs to.</param>
        /// <param name="safeMode">
        /// Pass true for the safeMode parameter that will be then used in the SetValue method. Setting safeMode
        /// to true, you can avoid data loss in cells because of which Excel was forced to re-enter the function (for example, because someone deleted a row or column of the workbook, or Excel had to recalculate
        /// a formula because one of the formula cells changed etc).</param>
        public ADXExcelRef(
            int rowFirst,
            int rowLast,
            int columnFirst,
            int columnLast,
            string sheetName,
			bool safeMode)
            : this(rowFirst, rowLast, columnFirst, columnLast, 0)
		{
			this.safeMode = safeMode && ADXXLLModule._Version >= 12;

			ADXExcelRef sheetRef = (ADXExcelRef)ExcelAPI.Excel(
					ExcelAPI.xlSheetId,
					true,
					sheetName);

			// The xlSheetId result carries the sheet id. Only that id is kept; its cells are
			// ignored.
			sheetId = sheetRef.sheetId;
		}

		/// <summary>
		/// Obtains the worksheet identifier.
		/// </summary>
		/// <returns>The worksheet identifier.</returns>
		internal UInt64 GetActiveSheetID(bool freeOperationMemory)
		{
			string sheetName = (string)ExcelAPI.Excel(
					ExcelAPI.xlSheetNm,
					freeOperationMemory,
					this);

			if (!String.IsNullOrEmpty(sheetName))
			{
				ADXExcelRef sheetRef = (ADXExcelRef)ExcelAPI.Excel(
							ExcelAPI.xlSheetId,
							freeOperationMemory,
							sheetName);

				return sheetRef.sheetId;
			}

			// A null or empty sheet name yields 0 rather than an exception.
			return 0;
		}

		/// <summary>
		/// Gets a reference of the worksheet where the calculation of a custom function has started.
		/// </summary>
		/// <returns>Identitifier of the worksheet where the calculation of a custom function has started.</returns>
		internal unsafe UInt64 GetCallerSheetID()
		{
			unsafe
			{
				UInt64 sheetId = 0;
				ADXXlReturnValue xlres;

				XLOPER* xPtr = XLOPER.create_XLOPER(ExcelAPI.CREATE_NEW, ADXExcelType.xlTypeEmpty);

				try
				{
					// Excel12v and Excel4v take their arguments in different orders. The finally
					// block must pick the same entry point by the same test, or xPtr is freed
					// through the other API.
					if (ADXXLLModule._Version >= 12 && ExcelAPI.Excel12v != null)
						xlres = (ADXXlReturnValue)ExcelAPI.Excel12v(ExcelAPI.xlfCaller, 0, null, xPtr);
					else						
						xlres = (ADXXlReturnValue)ExcelAPI.Excel4v(ExcelAPI.xlfCaller, xPtr, 0, null);

					if (xlres == ADXXlReturnValue.xlReturnSuccess)
					{
						// The two masks clear flag bits 0x1000 and 0x4000 before the type test, so
						// a flagged result still matches. The sheet is read as XLtypeRef only for
						// that type. Any other successful result falls back to the sheet named by
						// this reference.
						if (((ushort)XLOPER.get_Type((IntPtr)xPtr) & 0xEFFF & 0xBFFF) == 8)
							sheetId = XLtypeRef.get_Sheet((XLtypeRef*)xPtr);
						else
							sheetId = GetActiveSheetID(false);
					}
				}
				finally 
				{					
					// xPtr is freed even when xlfCaller failed or threw, so every path releases
					// the operand created above.
					if (ADXXLLModule._Version >= 12 && ExcelAPI.Excel12v != null)
						ExcelAPI.Excel12v(ExcelAPI.xlFree, 1, &xPtr, null);
					else
						ExcelAPI.Excel4v(ExcelAPI.xlFree, null, 1, &xPtr);
				}

				return sheetId;		
			}
		}

		/// <summary>
		/// Adds a reference to cell(s).
		/// </summary>
		/// <param name="rowFirst">The first row identifier.</param>
		/// <param name="rowLast">The last row identifier.</param>
		/// <param name="columnFirst">The first column identifier.</param>
		/// <param name="columnLast">The last column identifier.</param>
		public void AddReference(int rowFirst, int rowLast, int columnFirst, int columnLast)
		{
			// This allows at most 65535 rectangles. Adding the 65536th throws, and the list is
			// left unchanged.
			if (rectangles.Count < UInt16.MaxValue)
				rectangles.Add(new XlRectangle(rowFirst, rowLast, columnFirst, columnLast));
			else
				throw new OverflowException("Maximum number of references exceeded.");
		}

		/// <summary>
		/// Gets the first row identifier.
		/// </summary>
		public int RowFirst
		{
			// Every constructor adds one rectangle, so index 0 exists. These properties describe
			// only the first area of a multi-area reference.
			get { return rectangles[0].RowFirst; }
		}

		/// <summary>
		/// Gets the last row identifier.
		/// </summary>
		public int RowLast
		{			
			get { return rectangles[0].RowLast; }
		}

		/// <summary>
		/// Gets the first column identifier.
		/// </summary>
		public int ColumnFirst
		{
			get { return rectangles[0].ColumnFirst; }
		}

		/// <summary>
		/// Gets the last column identifier.
		/// </summary>
		public int ColumnLast
		{
			get { return rectangles[0].ColumnLast; }
		}

        /// <summary>
        /// Gets the identifier of the worksheet the reference to cell(s) belongs to.
        /// </summary>
        public long SheetId
        {
            // Ids above long.MaxValue come out negative. The long constructor casts back to
            // UInt64, so the bit pattern round-trips.
            get { return (long)sheetId; }
        }

        internal UInt64 _SheetId
        {
            get { return sheetId; }
            set { sheetId = value; }
        }
        
        /// <summary>
        /// Obtains a set of wrappers that indicate references to cells. 
        /// </summary>
        public List<ADXExcelRef> References
        {
            get
            {
                List<ADXExcelRef> refs = new List<ADXExcelRef>();
                foreach (XlRectangle xlr in rectangles)
                {
                    // Each area becomes a single-area reference on the same sheet. The internal
                    // constructor skips the sheet lookup, and safeMode is not copied, so every
                    // copy has it false.
                    refs.Add(new ADXExcelRef(xlr.RowFirst, xlr.RowLast, xlr.ColumnFirst, xlr.ColumnLast, this.sheetId));
                }
                return refs;
            }
        }

		/// <summary>
		/// Returns a worksheet value or values.
		/// </summary>
		/// <returns>A reference to an array of values from a worksheet.</returns>
		public object GetValue()
		{
			return ExcelAPI.Excel(ExcelAPI.xlCoerce, true, this);
		}

        /// <summary>
        /// Sets a worksheet value or values.
        /// </summary>
        /// <param name="value">This argument can be a single value or an array of values.</param>
        /// <returns>True in case of success, otherwise False.</returns>
        [Obsolete("If you want to set the value of a particular cell that is not the calling cell, then you can use the xlSet function, although this can only be called from a command, not from a worksheet function.")]
        public bool SetValue(object value)
        {
            if (safeMode)
            {
                // In safe mode a multi-cell caller makes the method return false before anything
                // is written. A caller that is not a reference does not stop the write.
                object obj = ExcelAPI.Excel(ExcelAPI.xlfCaller, true);
                if (obj is ADXExcelRef)
                {
                    ADXExcelRef excelRef = obj as ADXExcelRef;
                    if (excelRef.RowFirst != excelRef.RowLast || excelRef.ColumnFirst != excelRef.ColumnLast)
                        return false;
                }
                try
                {
                    object app = ExcelHost.Application;
                    if (app != null)
                    {
                        bool callWorkSheetRunPattern = true;
                        // From version 14 on, outside the Function Wizard, manual calculation
                        // skips the macro call and the method returns false. On versions 12 and
                        // 13, or inside the wizard, the call is always made.
                        if (ADXXLLModule._Version >= 14 && !ExcelHost.IsInFunctionWizard())
                        {
                            if (Convert.ToInt32(app.GetType().InvokeMember("Calculation",
                                        System.Reflection.BindingFlags.GetProperty, null, app, null)) == ExcelAPI.xlCalculationManual)
                            {
                                callWorkSheetRunPattern = false;
                            }
                        }

                        if (callWorkSheetRunPattern)
                        {
                            // The pointer's 64-bit pattern is reinterpreted, not converted, as a
                            // double so it can pass through Application.Run as a numeric argument.
                            // A zero pointer means nothing was prepared, and the method returns
                            // false without calling the macro.
                            Int64 bits = ExcelAPI.PrepareExcelCall(this, value).ToInt64();
                            if (bits != 0)
                            {
                                double pointerAsDouble = BitConverter.Int64BitsToDouble(bits);
                                // The macro name is built from the current instance's uniqueName.
                                // A result that is not a bool is treated as failure.
                                object res = app.GetType().InvokeMember("Run",
                                            System.Reflection.BindingFlags.InvokeMethod, null,
                                            app, new object[] { "set_range_value_" + ADXXLLModule.CurrentInstance.uniqueName, pointerAsDouble });
                                if (res is bool)
                                    return (bool)res;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is traced and swallowed, so callers only ever see false.
                    Trace.WriteLine("SetValue failed (ADXExcelRef class). " + ex.Message);
                }

                return false;
            }
            else
                return (bool)ExcelAPI.Excel(ExcelAPI.xlSet, true, this, value);
        }

        /// <summary>
		/// Converts a reference of cell(s) to the A1 notation.
		/// </summary>
		/// <returns></returns>
		public string ConvertToA1Style()
		{
			// The true argument requests A1 style. The R1C1 method passes false instead.
			return (string)ExcelAPI.Excel(ExcelAPI.xlfReftext, true, this, true);
		}

		/// <summary>
		/// Converts a reference of cell(s) to the R1C1 notation.
		/// </summary>
		/// <returns></returns>
		public string ConvertToR1C1Style()
		{
			return (string)ExcelAPI.Excel(ExcelAPI.xlfReftext, true, this, false);
		}
	}
}
