/*
 * Base class for the Excel sink helpers: it subscribes this object to a COM connection point on a
 * worksheet or chart and later removes the subscription. ConnectTo finds the connection point for
 * the interface ID that the subclass returns from GetGuid, calls Advise with this object as the
 * sink and stores the cookie. RemoveConnection unadvises with that cookie and resets all state.
 * Both methods run under a lock on this object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
	[ClassInterface(ClassInterfaceType.None)]
	public abstract class ADXXlWorksheetEvents_BaseLogic : IDisposable
	{
		private bool disposed;
		private IConnectionPointContainer oConnPointContainer = null;
		private IConnectionPoint m_oConnectionPoint = null;
		/// <summary>
		/// This is the Advise cookie. Zero means not advised, and RemoveConnection only unadvises
		/// when the cookie is non-zero.
		/// </summary>
		private int m_Cookie = 0;
		private object xlWorksheetObj;
		protected ADXAddinModule module;
		private bool connected;
		protected ADXExcelWorksheetEvents wrapper;
		/// <summary>
		/// Mirrors ConnectTo's own argument: when true, RemoveConnection also releases the
		/// worksheet object it was given.
		/// </summary>
		private bool owner4Folder;

		internal abstract string GetGuid();

		internal ADXXlWorksheetEvents_BaseLogic(ADXAddinModule module, ADXExcelWorksheetEvents wrapper)
		{
			this.module = module;
			this.xlWorksheetObj = null;
			this.wrapper = wrapper;
		}

		public void Dispose()
		{
			this.Free();
			GC.SuppressFinalize(this);
		}

		private void Free()
		{
			if (!disposed)
			{
				this.RemoveConnection();
				this.disposed = true;
			}
		}

		public object WorksheetObj
		{
			get
			{
				return xlWorksheetObj;
			}
		}

		public bool IsConnected
		{
			get
			{
				return this.connected;
			}
		}

		/// <summary>
		/// When the host is not Excel, this returns false without touching any existing connection;
		/// otherwise the old connection is removed first. A null worksheet, a missing connection
		/// point or any COM exception leaves connected false.
		/// </summary>
		public bool ConnectTo(object xlWorksheet, bool own)
		{
			if (module.HostType != ADXOfficeHostApp.ohaExcel)
			{
				return false;
			}
			this.RemoveConnection();
			lock (this)
			{
				try
				{
					this.xlWorksheetObj = xlWorksheet;
					if (this.xlWorksheetObj != null)
					{
						this.owner4Folder = own;
						Guid dIID = new Guid(this.GetGuid());
						this.oConnPointContainer = (IConnectionPointContainer)xlWorksheet;
						this.oConnPointContainer.FindConnectionPoint(ref dIID, out this.m_oConnectionPoint);
						if (this.m_oConnectionPoint != null)
						{
							this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
							// Success is judged by a positive cookie.
							this.connected = (this.m_Cookie > 0);
						}
						this.oConnPointContainer = null;
					}
				}
				catch
				{
				}
			}
			return this.connected;
		}

		public void RemoveConnection()
		{
			lock (this)
			{
				try
				{
					if (this.m_Cookie != 0)
					{
						if (this.m_oConnectionPoint != null)
						{
							this.m_oConnectionPoint.Unadvise(this.m_Cookie);
							Marshal.ReleaseComObject(this.m_oConnectionPoint);
							if (owner4Folder)
							{
								Marshal.ReleaseComObject(this.xlWorksheetObj);
							}
						}
					}
				}
				catch
				{
				}
				finally
				{
					// State is reset in finally, so even a failed Unadvise leaves the helper
					// disconnected and ready to connect again.
					this.m_Cookie = 0;
					this.connected = false;
					owner4Folder = false;
					this.xlWorksheetObj = null;
				}
			}
		}
	}
}
