namespace ObroVik.MSO
{
    /// <summary>
    /// Dispatch sink for the events of a chart (a chart sheet or an embedded chart); implement it and
    /// connect through the chart's connection point. The DispIds choose which method the host calls;
    /// those shared with IExcelWorksheetEvents carry the same numbers.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("0002440F-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExcelChartEvents
    {
        [System.Runtime.InteropServices.DispIdAttribute(304)]
        void Activate();

        [System.Runtime.InteropServices.DispIdAttribute(1530)]
        void Deactivate();

        [System.Runtime.InteropServices.DispIdAttribute(256)]
        void Resize();

        [System.Runtime.InteropServices.DispIdAttribute(1531)]
        void MouseDown(int button, int shift, int x, int y);

        [System.Runtime.InteropServices.DispIdAttribute(1532)]
        void MouseUp(int button, int shift, int x, int y);

        [System.Runtime.InteropServices.DispIdAttribute(1533)]
        void MouseMove(int button, int shift, int x, int y);

        [System.Runtime.InteropServices.DispIdAttribute(1534)]
        void BeforeRightClick([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(1535)]
        void DragPlot();

        [System.Runtime.InteropServices.DispIdAttribute(1536)]
        void DragOver();

        [System.Runtime.InteropServices.DispIdAttribute(1537)]
        void BeforeDoubleClick(int elementID, int arg1, int arg2, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] ref bool cancel);

        [System.Runtime.InteropServices.DispIdAttribute(235)]
        void Select(int elementID, int arg1, int arg2);

        [System.Runtime.InteropServices.DispIdAttribute(1538)]
        void SeriesChange(int seriesIndex, int pointIndex);

        [System.Runtime.InteropServices.DispIdAttribute(279)]
        void Calculate();
    }
}
