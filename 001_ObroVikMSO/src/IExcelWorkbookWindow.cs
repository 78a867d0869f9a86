/*
 * Declares a late-bound COM interface whose members are reached through IDispatch by the DispId on
 * each one. That number, not the member's name or its place in the list, picks what the COM object
 * runs. Read-only members expose only a getter; read-write ones expose both. Results and arguments
 * typed object cross as VARIANTs or interface pointers, as their MarshalAs attributes say.
 * Optional object parameters let callers leave arguments out. The interface is internal, so only
 * code in this assembly can cast a COM object to it and call through it.
 */
using System;

namespace ObroVik.MSO
{
    /// <summary>
    /// ComImport and this Guid tie the interface to an existing COM definition. Casting a runtime
    /// callable wrapper to it performs a QueryInterface for this identifier, and if the object does
    /// not answer, the cast throws InvalidCastException.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("00020893-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    internal interface IExcelWorkbookWindow
    {

        /// <summary>
        /// Application, Creator and Parent differ only in marshalling. Interface returns the COM
        /// pointer as an interface type, and IDispatch asks for a dispatch pointer. Creator, with
        /// no MarshalAs, gets the default for object: a VARIANT that the runtime turns into a
        /// managed value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(148)]
        object Application { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(149)]
        object Creator { get; }

        [System.Runtime.InteropServices.DispIdAttribute(150)]
        object Parent { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// Activate returns a VARIANT (UnmanagedType.Struct) rather than void. The caller receives
        /// whatever the COM side puts in the result as a boxed object, or null when the VARIANT is
        /// empty.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(304)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object Activate();

        /// <summary>
        /// ActivateNext and ActivatePrevious have the same shape as Activate; only their DispIds,
        /// 1115 and 1116, tell them apart on the wire.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1115)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object ActivateNext();

        [System.Runtime.InteropServices.DispIdAttribute(1116)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object ActivatePrevious();

        /// <summary>
        /// Object properties marshalled as Interface return a COM object inside a runtime callable
        /// wrapper. Casting it to another imported interface triggers a QueryInterface, and the
        /// wrapper holds a COM reference until it is released or finalized.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(305)]
        object ActiveCell { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(183)]
        object ActiveChart { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(642)]
        object ActivePane { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(307)]
        object ActiveSheet { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// Caption is a VARIANT both ways. The getter returns it boxed, and the setter's In and
        /// Struct attributes marshal whatever object is assigned into a VARIANT, with no conversion
        /// on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(139)]
        object Caption { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] get; [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] set; }

        /// <summary>
        /// Close takes three optional VARIANTs, and C# passes any left out as Type.Missing, which
        /// COM receives as a missing-argument VARIANT. The dispatch result is converted to bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(277)]
        bool Close([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object SaveChanges, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Filename, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object RouteWorkbook);

        /// <summary>
        /// Plain bool properties carry no MarshalAs. Through IDispatch the value crosses as a
        /// VARIANT and the runtime converts it to and from bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(644)]
        bool DisplayFormulas { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(645)]
        bool DisplayGridlines { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(646)]
        bool DisplayHeadings { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(921)]
        bool DisplayHorizontalScrollBar { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(647)]
        bool DisplayOutline { get; set; }

        /// <summary>
        /// TypeLibFunc 0x440 combines the TypeLibFuncFlags values FHidden (0x40) and FNonBrowsable
        /// (0x400) on both accessors. The flags are metadata only, so calls still dispatch to
        /// DispId 648, not to DisplayRightToLeft's 1774.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(648)]
        bool _DisplayRightToLeft { [System.Runtime.InteropServices.TypeLibFuncAttribute(0x440)] get; [System.Runtime.InteropServices.TypeLibFuncAttribute(0x440)] set; }

        [System.Runtime.InteropServices.DispIdAttribute(922)]
        bool DisplayVerticalScrollBar { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(923)]
        bool DisplayWorkbookTabs { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(649)]
        bool DisplayZeros { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(1192)]
        bool EnableResize { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(650)]
        bool FreezePanes { get; set; }

        /// <summary>
        /// GridlineColor is a plain int, while GridlineColorIndex is an untyped VARIANT. The two
        /// are read and set with different managed types, and the index value must be unboxed or
        /// converted by the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(651)]
        int GridlineColor { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(652)]
        object GridlineColorIndex { get; set; }

        /// <summary>
        /// Height, Left, Top and Width are doubles carried as VARIANT doubles. Nothing on the
        /// managed side checks range or unit, so any assigned value reaches the COM object as is.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(123)]
        double Height { get; set; }

        /// <summary>
        /// Index and the other get-only members have no setter declared, so assigning them does not
        /// compile.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(486)]
        int Index { get; }

        /// <summary>
        /// LargeScroll and SmallScroll take four optional direction arguments. A call such as
        /// SmallScroll(Down: 3) sends only the first value and passes the other three as missing
        /// VARIANTs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(547)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object LargeScroll([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Down, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Up, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ToRight, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ToLeft);

        [System.Runtime.InteropServices.DispIdAttribute(127)]
        double Left { get; set; }

        /// <summary>
        /// NewWindow returns an interface pointer as object. To call window members on it, cast the
        /// result to this interface, which performs a QueryInterface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(280)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        object NewWindow();

        /// <summary>
        /// OnWindow is the only string member and is marshalled as a BSTR in both directions;
        /// assigning null passes a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(623)]
        string OnWindow { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] get; [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] set; }

        [System.Runtime.InteropServices.DispIdAttribute(653)]
        object Panes { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        /// <summary>
        /// _PrintOut is hidden and non-browsable and uses DispId 1772, while PrintOut below has the
        /// same eight parameters but DispId 2361. Choosing one name or the other decides which COM
        /// method runs.
        /// </summary>
        [System.Runtime.InteropServices.TypeLibFuncAttribute(0x440)]
        [System.Runtime.InteropServices.DispIdAttribute(1772)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _PrintOut([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object From, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object To, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Copies, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Preview, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ActivePrinter, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object PrintToFile, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Collate, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object PrToFileName);

        /// <summary>
        /// PrintPreview has one optional VARIANT parameter; calling it with no arguments passes
        /// that parameter as missing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(281)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object PrintPreview([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object EnableChanges);

        [System.Runtime.InteropServices.DispIdAttribute(1189)]
        object RangeSelection { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        /// <summary>
        /// ScrollColumn, ScrollRow, SplitColumn and SplitRow are ints, whereas SplitHorizontal and
        /// SplitVertical are doubles. A fractional value must therefore be converted by the caller
        /// before assigning the int members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(654)]
        int ScrollColumn { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(655)]
        int ScrollRow { get; set; }

        /// <summary>
        /// Both arguments of ScrollWorkbookTabs are optional, so a call with neither passes two
        /// missing VARIANTs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(662)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object ScrollWorkbookTabs([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Sheets, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Position);

        [System.Runtime.InteropServices.DispIdAttribute(656)]
        object SelectedSheets { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(147)]
        object Selection { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(548)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object SmallScroll([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Down, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Up, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ToRight, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ToLeft);

        /// <summary>
        /// Split and the four Split* properties are separate dispatch calls. Setting several runs
        /// them one at a time in the order the caller writes them, with nothing here grouping them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(657)]
        bool Split { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(658)]
        int SplitColumn { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(659)]
        double SplitHorizontal { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(660)]
        int SplitRow { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(661)]
        double SplitVertical { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(673)]
        double TabRatio { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(126)]
        double Top { get; set; }

        /// <summary>
        /// Type, WindowState and View are object with no MarshalAs, so they travel as VARIANTs. A
        /// VT_I4 value comes back as a boxed Int32 that the caller must unbox.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(108)]
        object Type { get; }

        [System.Runtime.InteropServices.DispIdAttribute(389)]
        double UsableHeight { get; }

        [System.Runtime.InteropServices.DispIdAttribute(390)]
        double UsableWidth { get; }

        [System.Runtime.InteropServices.DispIdAttribute(558)]
        bool Visible { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(1118)]
        object VisibleRange { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(122)]
        double Width { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(1119)]
        int WindowNumber { get; }

        /// <summary>
        /// WindowState is settable with any object, and the setter marshals it to a VARIANT without
        /// checking its value here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(396)]
        object WindowState { get; set; }

        /// <summary>
        /// Zoom, like Caption, states Struct marshalling on both accessors. A boxed number or other
        /// value is wrapped in a VARIANT on set and unwrapped on get.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(663)]
        object Zoom { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] get; [param: System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] set; }

        [System.Runtime.InteropServices.DispIdAttribute(1194)]
        object View { get; set; }

        /// <summary>
        /// DisplayRightToLeft uses DispId 1774 and carries no hidden flags, unlike
        /// _DisplayRightToLeft at 648; the two names are separate dispatch calls.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1774)]
        bool DisplayRightToLeft { get; set; }

        /// <summary>
        /// PointsToScreenPixelsX and PointsToScreenPixelsY take and return int. A double must be
        /// cast first, and an explicit cast truncates, so 10.7 becomes 10.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1776)]
        int PointsToScreenPixelsX(int Points);

        [System.Runtime.InteropServices.DispIdAttribute(1777)]
        int PointsToScreenPixelsY(int Points);

        /// <summary>
        /// RangeFromPoint takes x and y as ints and asks for an IDispatch pointer back. The result
        /// is object and needs a cast or late binding before use.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1778)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object RangeFromPoint(int x, int y);

        /// <summary>
        /// ScrollIntoView returns nothing, and its four ints are required. Only Start is optional;
        /// omitting it passes a missing VARIANT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1781)]
        void ScrollIntoView(int Left, int Top, int Width, int Height, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Start);

        /// <summary>
        /// SheetViews returns an interface pointer and ActiveSheetView an IDispatch pointer, each
        /// handed back as object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2368)]
        object SheetViews { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(2369)]
        object ActiveSheetView { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }

        [System.Runtime.InteropServices.DispIdAttribute(2361)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object PrintOut([System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object From, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object To, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Copies, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Preview, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ActivePrinter, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object PrintToFile, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Collate, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object PrToFileName);

        /// <summary>
        /// DisplayRuler, AutoFilterDateGrouping and DisplayWhitespace use DispIds 2370 to 2372, and
        /// a call succeeds only if the COM object's dispatch table knows that id. Otherwise Invoke
        /// returns a failure HRESULT, which the runtime raises as a COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2370)]
        bool DisplayRuler { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(2371)]
        bool AutoFilterDateGrouping { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(2372)]
        bool DisplayWhitespace { get; set; }

        /// <summary>
        /// Hwnd is declared int, so a caller needing an IntPtr handle builds it with new
        /// IntPtr(value).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1950)]
        int Hwnd { get; }
    }
}
