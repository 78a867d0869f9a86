/*
 * Lets a subclass receive the events of one Excel worksheet or chart through a single set of
 * Process methods. ConnectTo probes the given COM object for two interfaces and picks one of the
 * two sink helpers built in the constructor. That helper subscribes, and sinkHelper points at it
 * until RemoveConnection clears it. The helpers call back into the Process methods, so every
 * abstract one must be implemented, while the virtual ones do nothing by default. Dispose disposes
 * both helpers once.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	public abstract class ADXExcelWorksheetEvents : IDisposable
	{
		private bool disposed;
		/// <summary>
		/// Holds the active helper, either sheetSinkHelper or chartSinkHelper, or null while
		/// nothing is connected. WorksheetObj, IsConnected and WorksheetEventObject all read
		/// through this field.
		/// </summary>
		private ADXXlWorksheetEvents_BaseLogic sinkHelper;
		private ADXXlWorksheetEvents_SinkHelper sheetSinkHelper;
		private ADXXlChartEvents_SinkHelper chartSinkHelper;
		private ADXAddinModule module;
		/// <summary>
		/// These flags are set by ConnectTo's interface probes and cleared by RemoveConnection. At
		/// most one is true after probing, because the chart probe runs only when the worksheet
		/// probe failed.
		/// </summary>
		private bool isChart;
		private bool isWorksheet;

		/// <summary>
		/// The abstract handlers are called by one or both sink helpers. ProcessResize and the
		/// mouse handlers come only from the chart helper, while ProcessSelectionChange and
		/// ProcessChange come only from the worksheet helper.
		/// </summary>
		public abstract void ProcessSelectionChange(object target);
		public abstract void ProcessBeforeDoubleClick(object target, int elementID, int arg1, int arg2, ADXCancelEventArgs e);
		public abstract void ProcessBeforeRightClick(object target, ADXCancelEventArgs e);
		public abstract void ProcessActivate();
		public abstract void ProcessDeactivate();
		public abstract void ProcessCalculate();
		public abstract void ProcessChange(object target);
		public abstract void ProcessFollowHyperlink(object target);
		public abstract void ProcessPivotTableUpdate(object target);
		public abstract void ProcessResize();
		public abstract void ProcessMouseDown(int button, int shift, int x, int y);
		public abstract void ProcessMouseUp(int button, int shift, int x, int y);
		public abstract void ProcessMouseMove(int button, int shift, int x, int y);
		public abstract void ProcessDragPlot();
		public abstract void ProcessDragOver();
		public abstract void ProcessSelect(int elementID, int arg1, int arg2);
		public abstract void ProcessSeriesChange(int seriesIndex, int pointIndex);

		/// <summary>
		/// Both sink helpers are created here and reused across connections, so connecting to
		/// another sheet or chart creates no new helpers.
		/// </summary>
		public ADXExcelWorksheetEvents(ADXAddinModule module)
		{
			if (module == null)
			{
				throw new System.ApplicationException("The reference is not set to an instance of the ADXAddinModule class.");
			}
			this.module = module;
			sinkHelper = null;
			sheetSinkHelper = new ADXXlWorksheetEvents_SinkHelper(module, this);
			chartSinkHelper = new ADXXlChartEvents_SinkHelper(module, this);
		}

		~ADXExcelWorksheetEvents()
		{
			this.Dispose();
		}

		public virtual void Dispose()
		{
			this.Free();
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag turns a second call into a no-op. Disposing each helper also removes
		/// its connection.
		/// </summary>
		private void Free()
		{
			if (!disposed)
			{
				this.disposed = true;
				if (this.sheetSinkHelper != null)
				{
					this.sheetSinkHelper.Dispose();
				}
				if (this.chartSinkHelper != null)
				{
					this.chartSinkHelper.Dispose();
				}
			}
		}

		public virtual object WorksheetObj
		{
			get
			{
				if (sinkHelper != null)
				{
					return sinkHelper.WorksheetObj;
				}
				return null;
			}
		}

		public ADXAddinModule Module
		{
			get
			{
				return module;
			}
		}


		public virtual bool IsConnected
		{
			get
			{
				return sinkHelper != null && sinkHelper.IsConnected;
			}
		}

		protected ADXXlWorksheetEvents_BaseLogic WorksheetEventObject
		{
			get
			{
				return sinkHelper;
			}
		}

		/// <summary>
		/// Any earlier connection is dropped first, even when the call then returns false for a
		/// null object or a non-Excel host. eventClassReleasesComObject is passed to the chosen
		/// helper, which then also releases xlWorksheet when the connection is removed.
		/// </summary>
		public virtual bool ConnectTo(object xlWorksheet, bool eventClassReleasesComObject)
		{
			RemoveConnection();
			if (xlWorksheet == null || module.HostType != ADXOfficeHostApp.ohaExcel)
			{
				return false;
			}
			Guid riid;
			IntPtr intPtr = new IntPtr(0);
			IntPtr value = new IntPtr(0);
			try
			{
				// A non-zero pointer from QueryInterface means the object supports this interface
				// and is treated as a worksheet. A failed query is swallowed and leaves
				// isWorksheet false.
				riid = new Guid("000208D8-0000-0000-C000-000000000046");
				intPtr = Marshal.GetIUnknownForObject(xlWorksheet);
				Marshal.QueryInterface(intPtr, ref riid, out value);
				if (value != IntPtr.Zero)
				{
					isWorksheet = true;
				}
			}
			catch
			{
			}
			finally
			{
				// GetIUnknownForObject and QueryInterface each return a pointer with an added
				// reference, so both are released here whether the query succeeded or threw.
				if (intPtr != IntPtr.Zero)
				{
					Marshal.Release(intPtr);
				}
				if (value != IntPtr.Zero)
				{
					Marshal.Release(value);
				}
			}
			// Only objects that are not worksheets are probed as charts. If neither probe
			// succeeds, the method returns false with no helper selected.
			if (!isWorksheet)
			{
				try
				{
					riid = new Guid("000208D6-0000-0000-C000-000000000046");
					intPtr = Marshal.GetIUnknownForObject(xlWorksheet);
					Marshal.QueryInterface(intPtr, ref riid, out value);
					if (value != IntPtr.Zero)
					{
						isChart = true;
					}
				}
				catch
				{
				}
				finally
				{
					if (intPtr != IntPtr.Zero)
					{
						Marshal.Release(intPtr);
					}
					if (value != IntPtr.Zero)
					{
						Marshal.Release(value);
					}
				}
			}
			if (isWorksheet)
			{
				sinkHelper = sheetSinkHelper;
				return sinkHelper.ConnectTo(xlWorksheet, eventClassReleasesComObject);
			}
			if (isChart)
			{
				sinkHelper = chartSinkHelper;
				return sinkHelper.ConnectTo(xlWorksheet, eventClassReleasesComObject);
			}
			return false;
		}

		/// <summary>
		/// The flags are cleared before the helper is unhooked, so the next ConnectTo starts its
		/// probes from a clean state.
		/// </summary>
		public virtual void RemoveConnection()
		{
			isChart = false;
			isWorksheet = false;
			if (sinkHelper != null)
			{
				sinkHelper.RemoveConnection();
				sinkHelper = null;
			}
		}

		/// <summary>
		/// These virtual handlers are empty by default and here are raised only by the worksheet
		/// helper. A subclass overrides just the ones it needs.
		/// </summary>
		public virtual void ProcessPivotTableAfterValueChange(object targetPivotTable, object targetRange)
		{
		}

		public virtual void ProcessPivotTableBeforeAllocateChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ADXCancelEventArgs e)
		{

		}

		public virtual void ProcessPivotTableBeforeCommitChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ADXCancelEventArgs e)
		{

		}

		public virtual void ProcessPivotTableBeforeDiscardChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd)
		{

		}

		public virtual void ProcessPivotTableChangeSync(object target)
		{
		}

		public virtual void ProcessLensGalleryRenderComplete()
		{
		}

		public virtual void ProcessTableUpdate(object target)
		{
		}

		public virtual void ProcessBeforeDelete()
		{
		}


	}
}
