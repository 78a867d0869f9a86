// Stand-in for Excel's object model as far as the add-in library and its examples reach it:
// workbooks, worksheets and charts (each raises its events as an EventSource and answers the
// interface Excel's objects are told apart by), and ranges.
using System.Runtime.InteropServices;

namespace OfficeApp
{
    /// <summary>What a worksheet answers to when it is asked for by Excel's worksheet interface ID.</summary>
    [ComVisible(true), Guid("000208D8-0000-0000-C000-000000000046")]
    public interface _Worksheet
    {
    }

    /// <summary>What a chart answers to when it is asked for by Excel's chart interface ID.</summary>
    [ComVisible(true), Guid("000208D6-0000-0000-C000-000000000046")]
    public interface _Chart
    {
    }

    [ComVisible(true)]
    public class Workbook
    {
        public Workbook(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [ComVisible(true)]
    public class Worksheet : EventSource, _Worksheet
    {
        public Worksheet(Workbook parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public Workbook Parent { get; private set; }

        public string Name { get; private set; }

        public Range Range(string address)
        {
            return new Range(this, address);
        }
    }

    [ComVisible(true)]
    public class Chart : EventSource, _Chart
    {
        public Chart(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    [ComVisible(true)]
    public class Range
    {
        public Range(Worksheet worksheet, string address)
        {
            Worksheet = worksheet;
            Address = address;
        }

        public Worksheet Worksheet { get; private set; }

        public string Address { get; private set; }
    }
}
