using System.ComponentModel;
using Microsoft.Office.Core;
namespace ObroVik.MSO
{
	/// <summary>
	/// WARNING! Implementation of the ADXBaseAppEvents component is subject to change.
	/// 
	/// Direct use of this class should be avoided as API may change in future releases.
	/// </summary>
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[DesignTimeVisible(false)]
	public abstract class ADXBaseAppEvents : System.ComponentModel.Component
	{
		/// <summary>
		/// Created by InitializeComponent on every construction path, so it is never null once a
		/// constructor has finished.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool disposed;
		private ADXAddinModule addinModule;
		public abstract string ClassName {get;}
		#region component designer

		[Browsable(true)]
		[DefaultValue(true)]
		[System.ComponentModel.Description("Enables events.")]
		public bool Enabled
		{
			get {return this.enabled;}
			set 
			{
				this.enabled = value;
			}
		} 
		/// <summary>
		/// Starts true to match the DefaultValue(true) on Enabled, so the designer does not
		/// serialize the default.
		/// </summary>
		private bool enabled = true;
		

		public ADXBaseAppEvents(System.ComponentModel.IContainer container)
		{
			// Registering with the container first means the container disposes this component
			// along with its siblings.
			container.Add(this);
			this.InitializeComponent();
		}

		public ADXBaseAppEvents()
		{
			this.InitializeComponent();
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();		
		}
		#endregion

		protected override void Dispose( bool disposing )
        {
			// The flag makes repeated Dispose calls do nothing beyond the base call.
			if( disposing && ! this.disposed)
			{
				this.disposed = true;
			}
			base.Dispose( disposing );
		}

		#endregion

		internal ObroVik.MSO.ADXAddinModule AddinModule
		{
			get { return this.addinModule;}
			set { this.addinModule = value;}
		}	
	}
}
