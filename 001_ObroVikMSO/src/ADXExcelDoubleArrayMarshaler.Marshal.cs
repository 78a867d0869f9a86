using System;

namespace ObroVik.MSO
{
	internal partial class ADXExcelDoubleArrayMarshaler
	{
		/// <summary>
		/// Writes a double[] as one row, or a double[,], clipped to the sheet's 1048576 rows and
		/// 16384 columns. In place the array keeps its own size; otherwise new memory is taken and
		/// the memory of the thread's previous call is released first.
		/// </summary>
		public unsafe IntPtr MarshalManagedToNative(object ManagedObj)
		{
			if (pExcelNative == IntPtr.Zero)
				ADXXLLModule.FreeUnmanagedMemory();
			double[,] table = ManagedObj as double[,];
			if (table != null)
			{
				uint rows = (uint)Math.Min(table.GetLength(0), 1048576);
				uint columns = rows == 0 ? 0 : (uint)Math.Min(table.GetLength(1), 16384);
				fixed (double* pSrc = table)
					return AllocateFPAndCopy(pSrc, rows, columns, (uint)table.GetLength(1));
			}
			double[] row = (double[])ManagedObj;
			fixed (double* pSrc = row)
				return AllocateFPAndCopy(pSrc, 1, (uint)Math.Min(row.Length, 16384), (uint)row.Length);
		}

		/// <summary>
		/// Rank 2 gives a double[rows, columns]. Rank 1 gives a single column down its rows,
		/// otherwise the first row.
		/// </summary>
		public unsafe object MarshalNativeToManaged(IntPtr pNativeData)
		{
			XLFP* fp = (XLFP*)pNativeData;
			uint rows = XLFP.get_RowsCount(fp);
			uint columns = XLFP.get_ColumnsCount(fp);
			if (rank == 2)
			{
				double[,] table = new double[rows, columns];
				for (uint i = 0; i < rows; i++)
					for (uint j = 0; j < columns; j++)
						table[i, j] = XLFP.get_Value(fp, i * columns + j);
				return table;
			}
			double[] values = new double[columns == 1 ? rows : columns];
			for (uint i = 0; i < values.Length; i++)
				values[i] = XLFP.get_Value(fp, i);
			return values;
		}
	}
}
