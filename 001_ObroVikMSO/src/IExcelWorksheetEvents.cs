/*
 * Declares a public COM dispatch interface of worksheet-level callbacks, matched to the COM side
 * by DispId rather than by method name or order. Each method with a ref bool cancel parameter
 * marks it In and Out, so the value an implementer writes is copied back to the caller. Arguments
 * without MarshalAs use the default VARIANT marshalling for object.
 */
namespace ObroVik.MSO
{
    /// <summary>
    /// ComVisible false keeps this type out of type libraries exported from the assembly, while
    /// ComImport and the Guid bind it to an existing COM definition.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.GuidAttribute("00024411-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IExcelWorksheetEvents
    {
        /// <summary>
        /// The target argument has no MarshalAs, so it arrives through default VARIANT marshalling
        /// as an untyped object that the implementer must cast.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1543)]
        void SelectionChange(object target);
        
        /// <summary>
        /// cancel is passed by reference with In and Out. The implementer sees its incoming value
        /// and any value written is sent back; leaving it untouched returns the value received.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1537)]
        void BeforeDoubleClick(object target, [System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.Out] ref bool cancel);
        
        [System.Runtime.InteropServices.DispIdAttribute(1534)]
        void BeforeRightClick(object target, [System.Runtime.InteropServices.InAttribute(), System.Runtime.InteropServices.Out] ref bool cancel);
        
        /// <summary>
        /// Activate here uses DispId 304, the same number as Activate on the window interface.
        /// DispIds are resolved within one interface, so the two do not collide.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(304)]
        void Activate();
        
        [System.Runtime.InteropServices.DispIdAttribute(1530)]
        void Deactivate();
        
        [System.Runtime.InteropServices.DispIdAttribute(279)]
        void Calculate();
        
        [System.Runtime.InteropServices.DispIdAttribute(1545)]
        void Change(object target);
        
        [System.Runtime.InteropServices.DispIdAttribute(1470)]
        void FollowHyperlink(object target);
        
        [System.Runtime.InteropServices.DispIdAttribute(2156)]
        void PivotTableUpdate(object target);
        
        /// <summary>
        /// The pivot-table callbacks ask for their first argument as an interface pointer and take
        /// the rest In only. Where a cancel flag is present, it is the only value that flows back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2886)]
        void PivotTableAfterValueChange([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.In] object targetPivotTable, [System.Runtime.InteropServices.In] object targetRange);
        
        [System.Runtime.InteropServices.DispIdAttribute(2889)]
        void PivotTableBeforeAllocateChanges([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.In] object targetPivotTable, [System.Runtime.InteropServices.In] int valueChangeStart, [System.Runtime.InteropServices.In] int valueChangeEnd, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ref bool cancel);
        
        [System.Runtime.InteropServices.DispIdAttribute(2892)]
        void PivotTableBeforeCommitChanges([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.In] object targetPivotTable, [System.Runtime.InteropServices.In] int valueChangeStart, [System.Runtime.InteropServices.In] int valueChangeEnd, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ref bool cancel);
        
        /// <summary>
        /// PivotTableBeforeDiscardChanges has the same first three arguments as the two callbacks
        /// above but no cancel parameter, so this signature gives an implementer no way to veto it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2893)]
        void PivotTableBeforeDiscardChanges([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.In] object targetPivotTable, [System.Runtime.InteropServices.In] int valueChangeStart, [System.Runtime.InteropServices.In] int valueChangeEnd);
        
        [System.Runtime.InteropServices.DispIdAttribute(2894)]
        void PivotTableChangeSync([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.In()] object target);
        
        /// <summary>
        /// The last three callbacks use DispIds 3072 to 3074. TableUpdate marshals its argument as
        /// an interface pointer, while LensGalleryRenderComplete and BeforeDelete take no
        /// arguments.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3072)]
        void LensGalleryRenderComplete();

        [System.Runtime.InteropServices.DispIdAttribute(3073)]
        void TableUpdate([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface), System.Runtime.InteropServices.In()] object targetTable);

        [System.Runtime.InteropServices.DispIdAttribute(3074)]
        void BeforeDelete();
    }
}
