/*
 * Two COM event sinks for Excel, one for worksheet events and one for chart events. Each
 * subscribes through ADXXlWorksheetEvents_BaseLogic using its own interface ID from GetGuid. Every
 * event is forwarded to the owning ADXExcelWorksheetEvents, and exceptions are reported through
 * module.DoError rather than returned to Excel. Cancellable events use an ADXCancelEventArgs whose
 * Cancel value is copied back to the ref parameter on a normal return. Object arguments occur only
 * in worksheet events and are passed to Globals.ReleaseComObject in finally once the wrapper has
 * returned or thrown.
 */
using System;

using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	#region IExcelWorksheetEvents SinkHelper

	[ClassInterface(ClassInterfaceType.None)]
	public sealed class ADXXlWorksheetEvents_SinkHelper : ADXXlWorksheetEvents_BaseLogic, IExcelWorksheetEvents
	{
		internal ADXXlWorksheetEvents_SinkHelper(ADXAddinModule module, ADXExcelWorksheetEvents wrapper)
			: base(module, wrapper)
		{
		}

		/// <summary>
		/// The finalizer calls Dispose, which removes any connection that is still open.
		/// </summary>
		~ADXXlWorksheetEvents_SinkHelper()
		{
			Dispose();
		}

		/// <summary>
		/// The base class passes this interface ID to FindConnectionPoint when subscribing this
		/// sink.
		/// </summary>
		internal override string GetGuid()
		{
			return "00024411-0000-0000-C000-000000000046";
		}

		#region IExcelWorksheetEvents implementation
		/// <summary>
		/// target is released in finally, so the wrapper can use it only during this call.
		/// </summary>
		void IExcelWorksheetEvents.SelectionChange(object target)
		{
			try
			{
				wrapper.ProcessSelectionChange(target);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}
		}

		void IExcelWorksheetEvents.BeforeDoubleClick(object target, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				// The worksheet event has no chart element data, so elementID, arg1 and arg2 are
				// passed as 0. This lets it share ProcessBeforeDoubleClick with the chart sink.
				wrapper.ProcessBeforeDoubleClick(target, 0, 0, 0, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}

		}

		/// <summary>
		/// If the wrapper throws, cancel keeps the value Excel passed, because the assignment after
		/// the call is skipped.
		/// </summary>
		void IExcelWorksheetEvents.BeforeRightClick(object target, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeRightClick(target, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}

		}

		/// <summary>
		/// Activate, Deactivate and Calculate are shared with the chart sink and reach the same
		/// wrapper methods.
		/// </summary>
		void IExcelWorksheetEvents.Activate()
		{
			try
			{
				wrapper.ProcessActivate();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelWorksheetEvents.Deactivate()
		{
			try
			{
				wrapper.ProcessDeactivate();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelWorksheetEvents.Calculate()
		{
			try
			{
				wrapper.ProcessCalculate();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelWorksheetEvents.Change(object target)
		{
			try
			{
				wrapper.ProcessChange(target);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}

		}

		void IExcelWorksheetEvents.FollowHyperlink(object target)
		{
			try
			{
				wrapper.ProcessFollowHyperlink(target);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}
		}

		void IExcelWorksheetEvents.PivotTableUpdate(object target)
		{
			try
			{
				wrapper.ProcessPivotTableUpdate(target);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}
		}

		/// <summary>
		/// Both objects are released, the pivot table first and then the range.
		/// </summary>
		void IExcelWorksheetEvents.PivotTableAfterValueChange(object targetPivotTable, object targetRange)
		{
			try
			{
				wrapper.ProcessPivotTableAfterValueChange(targetPivotTable, targetRange);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(targetPivotTable);
				Globals.ReleaseComObject(targetRange);
			}

		}

		/// <summary>
		/// valueChangeStart and valueChangeEnd are plain integers passed through; only the pivot
		/// table object is released.
		/// </summary>
		void IExcelWorksheetEvents.PivotTableBeforeAllocateChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessPivotTableBeforeAllocateChanges(targetPivotTable, valueChangeStart, valueChangeEnd, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(targetPivotTable);
			}
		}

		void IExcelWorksheetEvents.PivotTableBeforeCommitChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessPivotTableBeforeCommitChanges(targetPivotTable, valueChangeStart, valueChangeEnd, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(targetPivotTable);
			}
		}

		/// <summary>
		/// Unlike the other two pivot change events, this one has no cancel flag.
		/// </summary>
		void IExcelWorksheetEvents.PivotTableBeforeDiscardChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd)
		{
			try
			{
				wrapper.ProcessPivotTableBeforeDiscardChanges(targetPivotTable, valueChangeStart, valueChangeEnd);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(targetPivotTable);
			}
		}
		void IExcelWorksheetEvents.PivotTableChangeSync(object target)
		{
			try
			{
				wrapper.ProcessPivotTableChangeSync(target);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}
		}

		/// <summary>
		/// This event and the ones after it go to virtual wrapper methods whose default does
		/// nothing.
		/// </summary>
		void IExcelWorksheetEvents.LensGalleryRenderComplete()
		{
			try
			{
				wrapper.ProcessLensGalleryRenderComplete();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelWorksheetEvents.TableUpdate(object target)
		{
			try
			{
				wrapper.ProcessTableUpdate(target);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
			finally
			{
				Globals.ReleaseComObject(target);
			}
		}

		/// <summary>
		/// BeforeDelete carries no arguments, so the call is wrapped only in error reporting.
		/// </summary>
		void IExcelWorksheetEvents.BeforeDelete()
		{
			try
			{
				wrapper.ProcessBeforeDelete();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}
		#endregion
	}

	#endregion

	#region IExcelChartEvents SinkHelper

	/// <summary>
	/// The chart events carry only integers or a cancel flag, so no handler here has a finally
	/// block that releases objects.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class ADXXlChartEvents_SinkHelper : ADXXlWorksheetEvents_BaseLogic, IExcelChartEvents
	{
		internal ADXXlChartEvents_SinkHelper(ADXAddinModule module, ADXExcelWorksheetEvents wrapper)
			: base(module, wrapper)
		{
		}

		~ADXXlChartEvents_SinkHelper()
		{
			Dispose();
		}

		/// <summary>
		/// The chart sink's interface ID, which the base class uses when subscribing.
		/// </summary>
		internal override string GetGuid()
		{
			return "0002440F-0000-0000-C000-000000000046";
		}

		void IExcelChartEvents.Activate()
		{
			try
			{
				wrapper.ProcessActivate();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.Deactivate()
		{
			try
			{
				wrapper.ProcessDeactivate();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.Resize()
		{
			try
			{
				wrapper.ProcessResize();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// The button, shift and coordinate values are passed through unchanged.
		/// </summary>
		void IExcelChartEvents.MouseDown(int button, int shift, int x, int y)
		{
			try
			{
				wrapper.ProcessMouseDown(button, shift, x, y);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.MouseUp(int button, int shift, int x, int y)
		{
			try
			{
				wrapper.ProcessMouseUp(button, shift, x, y);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.MouseMove(int button, int shift, int x, int y)
		{
			try
			{
				wrapper.ProcessMouseMove(button, shift, x, y);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// The chart event has no target, so null is passed where the worksheet sink passes its
		/// target argument. A ProcessBeforeRightClick override must therefore accept a null target.
		/// </summary>
		void IExcelChartEvents.BeforeRightClick(ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeRightClick(null, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.DragPlot()
		{
			try
			{
				wrapper.ProcessDragPlot();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.DragOver()
		{
			try
			{
				wrapper.ProcessDragOver();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}
		/// <summary>
		/// This passes a null target together with the chart element values, the reverse of the
		/// worksheet sink, which passes a target with zeros.
		/// </summary>
		void IExcelChartEvents.BeforeDoubleClick(int elementID, int arg1, int arg2, ref bool cancel)
		{
			try
			{
				ADXCancelEventArgs e = new ADXCancelEventArgs();
				wrapper.ProcessBeforeDoubleClick(null, elementID, arg1, arg2, e);
				cancel = e.Cancel;
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// Select and SeriesChange go to abstract wrapper methods, so every ADXExcelWorksheetEvents
		/// subclass must implement them.
		/// </summary>
		void IExcelChartEvents.Select(int elementID, int arg1, int arg2)
		{
			try
			{
				wrapper.ProcessSelect(elementID, arg1, arg2);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		void IExcelChartEvents.SeriesChange(int seriesIndex, int pointIndex)
		{
			try
			{
				wrapper.ProcessSeriesChange(seriesIndex, pointIndex);
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}

		/// <summary>
		/// A chart's Calculate reaches the same ProcessCalculate as the worksheet sink's Calculate.
		/// </summary>
		void IExcelChartEvents.Calculate()
		{
			try
			{
				wrapper.ProcessCalculate();
			}
			catch (Exception ex)
			{
				module.DoError(this, ADXExternalException.Wrap(ex));
			}
		}
	}

	#endregion

}
