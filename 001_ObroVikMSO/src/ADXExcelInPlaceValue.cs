using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents a Microsoft Excel value in place.
	/// </summary>
	[ComVisible(false)]
	public class ADXExcelInPlaceValue
	{
		private ADXExcelObjectMarshaler marshaler;
		private uint rowsCount;
		private uint columnsCount;
		private IntPtr pNativeData = IntPtr.Zero;
		private ADXExcelType type = ADXExcelType.xlTypeMissing;

		internal unsafe ADXExcelInPlaceValue(IntPtr pNativeData, ADXExcelType type)
		{
			this.type = type;
			this.pNativeData = pNativeData;

			// Only the multi-array type reads its dimensions here; for every other type, including
			// flow arrays, both counts stay zero.
			if (this.type == ADXExcelType.xlTypeArray)
			{
				this.rowsCount = XLtypeMulti.get_RowsCount((XLtypeMulti *)this.pNativeData);
				this.columnsCount = XLtypeMulti.get_ColumnsCount((XLtypeMulti *)this.pNativeData);
			}

			// The marshaler wraps the same native pointer, so reads and writes go straight to the
			// host's memory.
			this.marshaler = new ADXExcelObjectMarshaler(this.pNativeData);
		}
		
		/// <summary>
		/// Returns the friendly name (targeting the ADXExcelType enumeration value) of a Microsoft Excel value.
		/// </summary>
		public string TypeName
		{
			get
			{
				switch (this.type)
				{
					case ADXExcelType.xlTypeArray:
						return "MultiArray";
					case ADXExcelType.xlTypeFlow:
						return "FlowArray";
					case ADXExcelType.xlTypeNumber:
						return "Number";
					case ADXExcelType.xlTypeShort:
						return "Short";
					case ADXExcelType.xlTypeBoolean:
						return "Boolean";
					case ADXExcelType.xlTypeString:
						return "String";
					case ADXExcelType.xlTypeReference:
					case ADXExcelType.xlTypeSReference:
						return "Reference";
					case ADXExcelType.xlTypeError:
						return "Error";
					case ADXExcelType.xlTypeMissing:
						return "Missing";
					case ADXExcelType.xlTypeEmpty:
						return "Empty";
				}
				// Types not listed above yield an empty string rather than throwing.
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the number of rows in an array.
		/// </summary>
		public int RowsCount
		{
			get
			{
				return (int)rowsCount;
			}
		}

		/// <summary>
		/// Returns the number of columns in an array.
		/// </summary>
		public int ColumnsCount
		{
			get
			{
				return (int)columnsCount;
			}
		}

		/// <summary>
		/// Gets a Microsoft Excel value in place.
		/// </summary>
		public object GetValue()
		{
			return marshaler.MarshalNativeToManaged(pNativeData);
		}

		/// <summary>
		/// Sets a Microsoft Excel value in place.
		/// </summary>
		public bool SetValue(object value)
		{
			switch (type)
			{
				case ADXExcelType.xlTypeFlow:
				case ADXExcelType.xlTypeArray:
					// Check value
					if ((value == null) || (!value.GetType().IsArray))
						throw (new ArgumentOutOfRangeException("value", "Type is out of range. The Array type is expected."));

					// Check bounds
					Array converted = ((Array)value);

					// A one-dimensional array is compared only with the column count, so it fits a
					// single-row layout.
					if (converted.Rank == 1)
					{
						if (converted.Length != columnsCount)
							throw (new ArgumentOutOfRangeException("value", "Length is out of range. It must be equal to the lenght of the original array."));
					}
					else if (converted.Rank == 2)
					{
						// A two-dimensional array must match both stored dimensions exactly; ranks
						// above two pass unchecked.
						if ((converted.GetLength(0) != rowsCount) || (converted.GetLength(1) != columnsCount))
							throw (new ArgumentOutOfRangeException("value", "Bounds are out of range. They must be equal to the bounds of the original array."));
					}

					// Marshal data
					marshaler.MarshalManagedToNative(value);
					return true;

				case ADXExcelType.xlTypeNumber:
				case ADXExcelType.xlTypeBoolean:
				case ADXExcelType.xlTypeError:
				case ADXExcelType.xlTypeMissing:
				// Null passes this check and is handed to the marshaler unchanged.
				case ADXExcelType.xlTypeShort:
					// Check value
					if ((value != null) && (!value.GetType().IsPrimitive))
						throw (new ArgumentOutOfRangeException("value", "Type is out of range. The numeric type is expected."));

					// Marshal data
					marshaler.MarshalManagedToNative(value);
					return true;

				case ADXExcelType.xlTypeReference:
				case ADXExcelType.xlTypeSReference:
					// Check value
					if (!(value is ADXExcelRef))
						throw (new ArgumentOutOfRangeException("value", "Type is out of range. The 'ADXExcelRef' type is expected."));

					// Marshal data
					marshaler.MarshalManagedToNative(value);
					return true;

				case ADXExcelType.xlTypeString:
					// Check value
					if (!(value is string))
						throw (new ArgumentOutOfRangeException("value", "Type is out of range. The 'String' type is expected."));

					// Marshal data
					marshaler.MarshalManagedToNative(value);
					return true;
			}
			// Types with no case here are left untouched and report false.
			return false;
		}

		/// <summary>
		/// Returns an element of a Microsoft Excel value.
		/// </summary>
		public object GetElement(int row, int column)
		{
			// For flow arrays both counts are zero, so the bounds checks below reject every index.
			if ((type == ADXExcelType.xlTypeArray) || (type == ADXExcelType.xlTypeFlow))
			{
				// Check bounds
				if ((row < 0) || (row >= rowsCount))
					throw (new ArgumentOutOfRangeException("row", "Value is out of range."));
				if ((column < 0) || (column >= columnsCount))
					throw (new ArgumentOutOfRangeException("column", "Value is out of range."));

				return marshaler.GetElement((uint)row, (uint)column);
			}
			// Non-array values return null instead of throwing.
			return null;
		}

		/// <summary>
		/// Sets an element of a Microsoft Excel value.
		/// </summary>
		public bool SetElement(int row, int column, object value)
		{
			if ((type == ADXExcelType.xlTypeArray) || (type == ADXExcelType.xlTypeFlow))
			{
				// Check bounds
				if ((row < 0) || (row >= rowsCount))
					throw (new ArgumentOutOfRangeException("row", "Value is out of range."));
				if ((column < 0) || (column >= columnsCount))
					throw (new ArgumentOutOfRangeException("column", "Value is out of range."));

				marshaler.SetElement((uint)row, (uint)column, value);
				return true;
			}
			// Non-array values are left unchanged and report false.
			return false;
		}
	}
}
