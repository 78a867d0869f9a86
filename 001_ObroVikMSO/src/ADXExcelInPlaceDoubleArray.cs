using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents a Microsoft Excel double array in place.
	/// </summary>
	[ComVisible(false)]
	public class ADXExcelInPlaceDoubleArray
	{
		private uint rowsCount;
		private uint columnsCount;
		private ADXExcelDoubleArrayMarshaler marshaler;
		private IntPtr pNativeData = IntPtr.Zero;

		internal unsafe ADXExcelInPlaceDoubleArray(IntPtr pNativeData)
		{
			this.pNativeData = pNativeData;
			this.rowsCount = XLFP.get_RowsCount((XLFP *)this.pNativeData);
			this.columnsCount = XLFP.get_ColumnsCount((XLFP *)this.pNativeData);
			// More than one row selects a two-dimensional marshaler; a single row selects a
			// one-dimensional one, e.g. 1x5 maps to a double[5].
			if (this.rowsCount > 1)
				this.marshaler = new ADXExcelDoubleArrayMarshaler(2, pNativeData);
			else
				this.marshaler = new ADXExcelDoubleArrayMarshaler(1, pNativeData);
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
		/// Returns a Microsoft Excel double array.
		/// </summary>
		public Array GetValue()
		{
			return (Array)marshaler.MarshalNativeToManaged(pNativeData);
		}

		/// <summary>
		/// Sets a Microsoft Excel double array.
		/// </summary>
		public bool SetValue(Array value)
		{
			// Check rank
			if (value.Rank == 1)
			{
				// A one-dimensional array must hold exactly one row's worth of columns.
				if (value.Length != columnsCount)
					throw (new ArgumentOutOfRangeException("value", "Length is out of range. It must be equal to the lenght of the original array."));

				// Marshal data
				marshaler.MarshalManagedToNative(value);
				return true;
			}
			else if (value.Rank == 2)
			{
				// Check bounds
				if ((value.GetLength(0) != rowsCount) || (value.GetLength(1) != columnsCount))
					throw (new ArgumentOutOfRangeException("value", "Bounds are out of range. They must be equal to the bounds of the original array."));

				// Marshal data
				marshaler.MarshalManagedToNative(value);
				return true;
			}
			// Ranks above two are rejected without writing anything.
			return false;
		}

		/// <summary>
		/// Gets an array element.
		/// </summary>
		public double GetElement(int row, int column)
		{
			// Check bounds
			if ((row < 0) || (row >= rowsCount))
				throw (new ArgumentOutOfRangeException("row", "Value is out of range."));
			if ((column < 0) || (column >= columnsCount))
				throw (new ArgumentOutOfRangeException("column", "Value is out of range."));

			return marshaler.GetElement((uint)row, (uint)column);
		}

		/// <summary>
		/// Sets an array element.
		/// </summary>
		public void SetElement(int row, int column, double value)
		{
			// Check bounds
			if ((row < 0) || (row >= rowsCount))
				throw (new ArgumentOutOfRangeException("row", "Value is out of range."));
			if ((column < 0) || (column >= columnsCount))
				throw (new ArgumentOutOfRangeException("column", "Value is out of range."));

			marshaler.SetElement((uint)row, (uint)column, value);
		}
	}
}
