/*
 * Holds a cell area as first and last row and column, the common form that the reference accessors
 * convert to and from native layouts.
 */
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct XlRectangle
	{
		public int RowFirst;
		public int RowLast;
		public int ColumnFirst;
		public int ColumnLast;

		public XlRectangle(int rowFirst, int rowLast, int columnFirst, int columnLast)
		{
			this.RowFirst = rowFirst;
			this.RowLast = rowLast;
			this.ColumnFirst = columnFirst;
			this.ColumnLast = columnLast;
		}
	}
}
