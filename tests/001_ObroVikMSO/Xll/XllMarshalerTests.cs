/*
 * Round-trips .NET values through the Excel custom marshalers and inspects the native memory in
 * between. The object marshalers cover scalars, references, async handles and two-dimensional
 * arrays, and the double-array marshaler covers the counted array of doubles. The parameter and
 * string marshalers cover single arguments and results. ADXExcelInPlaceDoubleArray and
 * ADXExcelInPlaceValue change memory that was already handed over. The cookie passed to
 * GetInstance picks the rank, "1" or "2", and each test starts with _Version at 14.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.MSO;
using Xunit;

namespace ObroVik.Tests.MSO.Xll
{
    /// <summary>
    /// The marshalers on native memory built from .NET values and read back, in the XLOPER12 layout
    /// of Excel 2007 and later (the older layout is 32-bit only).
    /// </summary>
    [Collection("XLL")]
    public class XllMarshalerTests
    {
        public XllMarshalerTests()
        {
            ADXXLLModule._Version = 14;
        }

        /// <summary>
        /// Writes a value with the general object marshaler and reads it straight back, so each
        /// assertion compares the type of the result as well as its value.
        /// </summary>
        static object RoundTrip(object value)
        {
            ICustomMarshaler m = ADXExcelObjectMarshaler.GetInstance("");
            return m.MarshalNativeToManaged(m.MarshalManagedToNative(value));
        }

        [Fact]
        public void ObjectArrayOf2x3GoesToAnXlTypeMultiAndBack()
        {
            var values = new object[,] { { 1.5, "abc", true }, { ADXExcelError.xlErrorValue, null, Missing.Value } };
            ICustomMarshaler m = ADXExcelObjectArrayMarshaler.GetInstance("2");
            IntPtr p = m.MarshalManagedToNative(values);

            // The type word at offset 24 holds the multi-array type plus xlBitDLLFree, and the
            // rows and columns follow the array pointer in the value part.
            Assert.Equal(0x40 | ADXXLLModule.xlBitDLLFree, Marshal.ReadInt32(p, 24));
            Assert.Equal(2, Marshal.ReadInt32(p, IntPtr.Size));
            Assert.Equal(3, Marshal.ReadInt32(p, IntPtr.Size + 4));
            // Elements are 32 bytes each in row-major order, so element (0,1) starts at 1 × 32 =
            // 32, and its first field is the string pointer. The string begins with its length, 3,
            // stored as one UTF-16 unit.
            IntPtr text = Marshal.ReadIntPtr(Marshal.ReadIntPtr(p), 32);
            Assert.Equal("\u0003abc", Marshal.PtrToStringUni(text, 4));

            var back = (object[,])m.MarshalNativeToManaged(p);
            Assert.Equal(new[] { 2, 3 }, new[] { back.GetLength(0), back.GetLength(1) });
            Assert.Equal(values, back);

            // A row 16385 cells wide comes back 16384 wide: the cell past the last column is
            // dropped, while the second row survives.
            var wide = new object[2, 16385];
            wide[0, 16384] = "past the last column";
            wide[1, 0] = "second row";
            var clipped = (object[,])m.MarshalNativeToManaged(m.MarshalManagedToNative(wide));
            Assert.Equal(new object[] { 16384, "second row" }, new object[] { clipped.GetLength(1), clipped[1, 0] });
        }

        [Fact]
        public void EachKindOfValueGoesToItsXlTypeAndBack()
        {
            Assert.Equal(2.5, RoundTrip(2.5));
            Assert.Equal("text", RoundTrip("text"));
            Assert.Equal(false, RoundTrip(false));
            Assert.Equal(ADXExcelError.xlErrorNull, RoundTrip(ADXExcelError.xlErrorNull));
            // Integers, ushort and decimal come back as doubles, and a DateTime comes back as its
            // OLE Automation date. A char, which has no matching kind, comes back as xlErrorValue.
            Assert.Equal(7.0, RoundTrip(7));
            Assert.Equal((double)(ushort)9, RoundTrip((ushort)9));
            Assert.Equal(1.25, RoundTrip(1.25m));
            Assert.Equal(new DateTime(2020, 2, 29).ToOADate(), RoundTrip(new DateTime(2020, 2, 29)));
            Assert.Same(Missing.Value, RoundTrip(Missing.Value));
            Assert.Null(RoundTrip(null));
            Assert.Equal(new byte[] { 1, 2, 3 }, RoundTrip(new byte[] { 1, 2, 3 }));
            Assert.Equal(ADXExcelError.xlErrorValue, RoundTrip('c'));

            // A one-dimensional array comes back as the single row of a two-dimensional array.
            var nested = (object[,])RoundTrip(new object[] { 1.0, "x" });
            Assert.Equal(new object[,] { { 1.0, "x" } }, nested);

            // The last constructor argument is the sheet id; AddReference appends a second area,
            // which is read back as References[1].
            var range = new ADXExcelRef(1, 2, 3, 4, 2UL);
            range.AddReference(7, 8, 0, 0);
            var refBack = (ADXExcelRef)RoundTrip(range);
            Assert.Equal(2, refBack.SheetId);
            Assert.Equal(new[] { 1, 2, 3, 4, 7, 8, 0, 0 }, new[] { refBack.RowFirst, refBack.RowLast, refBack.ColumnFirst, refBack.ColumnLast,
                refBack.References[1].RowFirst, refBack.References[1].RowLast, refBack.References[1].ColumnFirst, refBack.References[1].ColumnLast });

            var call = (ADXExcelAsyncCallObject)RoundTrip(new ADXExcelAsyncCallObject((IntPtr)0x77));
            Assert.Equal((IntPtr)0x77, call.Handle);
        }

        [Fact]
        public void NativeIntegerIsReadAsInt()
        {
            IntPtr p = Marshal.AllocHGlobal(32);
            try
            {
                Marshal.WriteInt32(p, 0, -5);
                // The value -5 is written at offset 0 and the type word at offset 24 carries two
                // bits; the marshaler returns an int rather than a double.
                Marshal.WriteInt32(p, 24, 0x800 | 0x1000);
                Assert.Equal(-5, new ADXExcelObjectMarshaler().MarshalNativeToManaged(p));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        [Fact]
        public void RankOneReadsAColumnDownItsRowsAndElseTheFirstRow()
        {
            // At rank 1, a 3×1 column is read down its rows, a 2×2 table gives only its first row,
            // and a scalar becomes a one-element array.
            IntPtr column = ADXExcelObjectArrayMarshaler.GetInstance("2").MarshalManagedToNative(new object[,] { { 1.0 }, { 2.0 }, { 3.0 } });
            Assert.Equal(new object[] { 1.0, 2.0, 3.0 }, ADXExcelObjectArrayMarshaler.GetInstance("1").MarshalNativeToManaged(column));
            IntPtr table = ADXExcelObjectArrayMarshaler.GetInstance("2").MarshalManagedToNative(new object[,] { { 1.0, 2.0 }, { 3.0, 4.0 } });
            Assert.Equal(new object[] { 1.0, 2.0 }, ADXExcelObjectArrayMarshaler.GetInstance("1").MarshalNativeToManaged(table));
            Assert.Equal(new object[] { 5.0 }, ADXExcelObjectArrayMarshaler.GetInstance("1").MarshalNativeToManaged(ADXExcelObjectMarshaler.GetInstance("").MarshalManagedToNative(5.0)));
        }

        [Fact]
        public void AFailedArrayComesBackAsANullErrorAndABadCookieThrows()
        {
            // Given a one-dimensional array, the rank-2 marshaler writes an error value of
            // xlErrorNull, marked with xlBitDLLFree, instead of an array. The cookie "3" throws at
            // GetInstance.
            IntPtr p = ADXExcelObjectArrayMarshaler.GetInstance("2").MarshalManagedToNative(new object[] { 1.0 });
            Assert.Equal(0x10 | ADXXLLModule.xlBitDLLFree, Marshal.ReadInt32(p, 24));
            Assert.Equal((int)ADXExcelError.xlErrorNull, Marshal.ReadInt32(p));
            Assert.Throws<ArgumentException>(() => ADXExcelObjectArrayMarshaler.GetInstance("3"));
        }

        [Fact]
        public void ParameterMarshalersReadADoubleAsDecimalOrDate()
        {
            IntPtr p = Marshal.AllocHGlobal(8);
            try
            {
                Marshal.WriteInt64(p, BitConverter.DoubleToInt64Bits(43890.5));
                Assert.Equal(43890.5m, ADXExcelDecimalParameterMarshaler.GetInstance("").MarshalNativeToManaged(p));
                Assert.Equal(DateTime.FromOADate(43890.5), ADXExcelDateTimeParameterMarshaler.GetInstance("").MarshalNativeToManaged(p));
                // 1e300 lies outside decimal's range, so the decimal marshaler returns null and
                // the date marshaler returns default(DateTime).
                Marshal.WriteInt64(p, BitConverter.DoubleToInt64Bits(1e300));
                Assert.Null(ADXExcelDecimalParameterMarshaler.GetInstance("").MarshalNativeToManaged(p));
                Assert.Equal(default(DateTime), ADXExcelDateTimeParameterMarshaler.GetInstance("").MarshalNativeToManaged(p));
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        [Fact]
        public void StringReturnIsACountedUtf16String()
        {
            // The result starts with its character count, 5 for "héllo", followed by the UTF-16
            // text. Constructing the marshaler on that pointer rewrites the same buffer with "ab"
            // and a count of 2.
            IntPtr p = ADXExcelStringReturnMarshaler.GetInstance("").MarshalManagedToNative("héllo");
            Assert.Equal("\u0005héllo", Marshal.PtrToStringUni(p, 6));
            new ADXExcelStringReturnMarshaler(p).MarshalManagedToNative("ab");
            Assert.Equal("\u0002ab", Marshal.PtrToStringUni(p, 3));
        }

        [Fact]
        public void DoubleArrayOf2x3GoesToAnFPAndBack()
        {
            var values = new double[,] { { 1, 2, 3 }, { 4, 5, 6 } };
            IntPtr p = ADXExcelDoubleArrayMarshaler.GetInstance("2").MarshalManagedToNative(values);
            // The native array holds rows and columns as two ints, then the doubles row by row
            // from offset 8. Element (1,2) is index 1 × 3 + 2 = 5, at offset 8 + 5 × 8 = 48, and
            // it holds 6.
            Assert.Equal(new[] { 2, 3 }, new[] { Marshal.ReadInt32(p), Marshal.ReadInt32(p, 4) });
            Assert.Equal(6.0, BitConverter.Int64BitsToDouble(Marshal.ReadInt64(p, 8 + 5 * 8)));
            Assert.Equal(values, ADXExcelDoubleArrayMarshaler.GetInstance("2").MarshalNativeToManaged(p));
            // Read at rank 1, a 2×3 array gives its first row, and a 2×1 column gives its column.
            Assert.Equal(new double[] { 1, 2, 3 }, ADXExcelDoubleArrayMarshaler.GetInstance("1").MarshalNativeToManaged(p));

            IntPtr column = ADXExcelDoubleArrayMarshaler.GetInstance("2").MarshalManagedToNative(new double[,] { { 7 }, { 8 } });
            Assert.Equal(new double[] { 7, 8 }, ADXExcelDoubleArrayMarshaler.GetInstance("1").MarshalNativeToManaged(column));
            // An empty array is written as one cell holding 0, which reads back as a 1×1 array.
            IntPtr empty = ADXExcelDoubleArrayMarshaler.GetInstance("1").MarshalManagedToNative(new double[0]);
            Assert.Equal(new double[,] { { 0 } }, ADXExcelDoubleArrayMarshaler.GetInstance("2").MarshalNativeToManaged(empty));
        }

        [Fact]
        public void InPlaceDoubleArrayIsChangedInPlace()
        {
            IntPtr p = ADXExcelDoubleArrayMarshaler.GetInstance("2").MarshalManagedToNative(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } });
            var inPlace = new ADXExcelInPlaceDoubleArray(p);

            // SetElement writes straight into the native block, at the offset 48 worked out above
            // for element (1,2).
            inPlace.SetElement(1, 2, 60);
            Assert.Equal(60.0, BitConverter.Int64BitsToDouble(Marshal.ReadInt64(p, 8 + 5 * 8)));
            Assert.True(inPlace.SetValue(new double[,] { { 9, 8, 7 }, { 6, 5, 4 } }));
            Assert.Equal(new double[,] { { 9, 8, 7 }, { 6, 5, 4 } }, inPlace.GetValue());
            Assert.Equal(8.0, inPlace.GetElement(0, 1));
            // SetValue requires the shape of the native array, and GetElement checks the row index
            // against the 2 rows; both throw ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => inPlace.SetValue(new double[,] { { 1, 2 } }));
            Assert.Throws<ArgumentOutOfRangeException>(() => inPlace.GetElement(2, 0));

            IntPtr row = ADXExcelDoubleArrayMarshaler.GetInstance("1").MarshalManagedToNative(new double[] { 1, 2, 3 });
            var rowInPlace = new ADXExcelInPlaceDoubleArray(row);
            Assert.True(rowInPlace.SetValue(new double[] { 3, 2, 1 }));
            Assert.Equal(new double[] { 3, 2, 1 }, rowInPlace.GetValue());
        }

        [Fact]
        public void InPlaceValueChangesAnArgumentInPlace()
        {
            IntPtr p = ADXExcelObjectArrayMarshaler.GetInstance("2").MarshalManagedToNative(new object[,] { { 1.0, "abc", true }, { 2.0, null, 3.0 } });
            var inPlace = new ADXExcelInPlaceValue(p, ADXExcelType.xlTypeArray);
            Assert.Equal("MultiArray", inPlace.TypeName);
            IntPtr text = Marshal.ReadIntPtr(Marshal.ReadIntPtr(p), 32);

            // Writing "xyz" over "abc", which has the same length, keeps the same string pointer
            // in element (0,1).
            Assert.True(inPlace.SetElement(0, 1, "xyz"));
            Assert.Equal(text, Marshal.ReadIntPtr(Marshal.ReadIntPtr(p), 32));
            Assert.True(inPlace.SetElement(1, 1, ADXExcelError.xlErrorValue));
            Assert.Equal(new object[,] { { 1.0, "xyz", true }, { 2.0, ADXExcelError.xlErrorValue, 3.0 } }, inPlace.GetValue());
            Assert.True(inPlace.SetValue(new object[,] { { 4.0, "no", false }, { null, 5.0, 6.0 } }));
            Assert.Equal(new object[,] { { 4.0, "no", false }, { null, 5.0, 6.0 } }, inPlace.GetValue());
            // A 2×2 value does not fit the 2×3 argument, and column index 3 is past its last
            // column, so both calls throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => inPlace.SetValue(new object[2, 2]));
            Assert.Throws<ArgumentOutOfRangeException>(() => inPlace.GetElement(0, 3));

            IntPtr number = Marshal.ReadIntPtr(p);
            // The first element, a number, is wrapped as a scalar: a boolean is accepted but a
            // string throws, and GetElement on a scalar returns null.
            var scalar = new ADXExcelInPlaceValue(number, ADXExcelType.xlTypeNumber);
            Assert.True(scalar.SetValue(true));
            Assert.Equal(true, scalar.GetValue());
            Assert.Throws<ArgumentOutOfRangeException>(() => scalar.SetValue("text"));
            Assert.Null(scalar.GetElement(0, 0));
        }
    }
}
