/*
 * Exercises ADXExcelRef reads and writes, the sheet a reference resolves to, and the results of
 * ADXExcelAsyncCallObject. Two exports of XLCALL32, loaded by P/Invoke, let the tests set the
 * calling cell's sheet and read back what was handed over for an async handle. The constructor
 * puts the module version at 14 and the caller sheet at 0 before each test. xUnit builds a new
 * instance per test, and other tests change both values.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using ObroVik.MSO;
using Xunit;

namespace ObroVik.Tests.MSO.Xll
{
    /// <summary>
    /// ADXExcelRef and ADXExcelAsyncCallObject calling Excel's C API, answered by the Excel stand-in
    /// (stubs/ExcelXLL, a workbook of Sheet1 and Sheet2 with sheet ids 1 and 2, Sheet1 active).
    /// </summary>
    [Collection("XLL")]
    public class ExcelRefTests
    {
        [DllImport("XLCALL32")]
        static extern void xlstubSetCaller(int sheetId, int row, int column);

        [DllImport("XLCALL32")]
        static extern IntPtr xlstubAsyncResult(IntPtr handle);

        public ExcelRefTests()
        {
            ADXXLLModule._Version = 14;
            xlstubSetCaller(0, 0, 0);
        }

        [Fact]
        public void SetValueWritesARangeThatGetValueReadsBack()
        {
            // Arguments are first row, last row, first column and last column; with no sheet
            // given, the reference takes the active sheet's id 1.
            var range = new ADXExcelRef(2, 3, 1, 2);
            Assert.Equal(1, range.SheetId);

            Assert.True(range.SetValue(new object[,] { { 1.0, "a" }, { true, null } }));
            Assert.Equal(new object[,] { { 1.0, "a" }, { true, null } }, range.GetValue());
            Assert.True(new ADXExcelRef(3, 3, 2, 2).SetValue("b"));
            Assert.Equal("b", new ADXExcelRef(3, 3, 2, 2).GetValue());
        }

        [Fact]
        public void ARangeNamedBySheetStaysOnThatSheet()
        {
            var onSheet2 = new ADXExcelRef(9, 9, 0, 0, "Sheet2", false);
            Assert.Equal(2, onSheet2.SheetId);
            Assert.True(new ADXExcelRef(9, 9, 0, 0).SetValue(1.0));
            Assert.True(onSheet2.SetValue(2.0));
            Assert.Equal(1.0, new ADXExcelRef(9, 9, 0, 0).GetValue());
            Assert.Equal(2.0, onSheet2.GetValue());
        }

        [Fact]
        public void AReferenceWithoutSheetLiesOnTheCallersSheet()
        {
            IntPtr p = Marshal.AllocHGlobal(32);
            try
            {
                // The block is read as a reference without a sheet. The ints at offsets 4 to 16
                // come back as rows 5 to 6 and column 1 to 1, and the type word sits at offset 24.
                Marshal.WriteInt16(p, 0, 1);
                Marshal.WriteInt32(p, 4, 5);
                Marshal.WriteInt32(p, 8, 6);
                Marshal.WriteInt32(p, 12, 1);
                Marshal.WriteInt32(p, 16, 1);
                Marshal.WriteInt32(p, 24, 0x400);
                var range = (ADXExcelRef)new ADXExcelObjectMarshaler().MarshalNativeToManaged(p);
                Assert.Equal(new[] { 5, 6, 1, 1 }, new[] { range.RowFirst, range.RowLast, range.ColumnFirst, range.ColumnLast });
                Assert.Equal(1, range.SheetId);

                // Moving the caller to sheet 2 changes the sheet read from the same native block,
                // so the id follows the caller rather than the active sheet.
                xlstubSetCaller(2, 0, 0);
                Assert.Equal(2, ((ADXExcelRef)new ADXExcelObjectMarshaler().MarshalNativeToManaged(p)).SheetId);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        static object AsyncResult(int handle)
        {
            return new ADXExcelObjectMarshaler().MarshalNativeToManaged(xlstubAsyncResult((IntPtr)handle));
        }

        [Fact]
        public void ReturnResultHandsTheValueToExcelFromAnyThread()
        {
            new ADXXLLModule();
            Assert.True(new ADXExcelAsyncCallObject((IntPtr)0x51).ReturnResult(42.0));
            Assert.Equal(42.0, AsyncResult(0x51));

            var call = new ADXExcelAsyncCallObject((IntPtr)0x52);
            bool returned = false;
            // ReturnResult runs on a thread other than the test's, and the stored result still
            // matches the array passed in.
            var worker = new Thread(() => returned = call.ReturnResult(new object[,] { { "done", 1.0 } }));
            worker.Start();
            worker.Join();
            Assert.True(returned);
            Assert.Equal(new object[,] { { "done", 1.0 } }, AsyncResult(0x52));
        }

        [Fact]
        public void ReturnResultFailsBeforeExcel2010()
        {
            new ADXXLLModule();
            // _Version is lowered after the module is constructed, so 12 is the value ReturnResult
            // sees. It then returns false and nothing is stored for the handle.
            ADXXLLModule._Version = 12;
            Assert.False(new ADXExcelAsyncCallObject((IntPtr)0x53).ReturnResult(1.0));
            Assert.Equal(IntPtr.Zero, xlstubAsyncResult((IntPtr)0x53));
        }
    }
}
