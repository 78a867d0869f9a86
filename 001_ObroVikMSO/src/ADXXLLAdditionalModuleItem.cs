/*
 * Describes one additional module as a component hidden from the designer toolbox: its ProgID,
 * assembly path and enabled flag, plus links to the module object and to the collection that
 * stores it. Only the internal SetModule and SetCollection calls fill those two links, so code
 * outside the assembly can read them but not set them. Disposing the item removes it from its
 * collection and disposes its module, and this happens at most once.
 */
using System.Reflection;
using System.ComponentModel;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	[ToolboxItem(false), DesignTimeVisible(false), global::System.Runtime.InteropServices.ComVisible(false)]
	public sealed class ADXXLLAdditionalModuleItem : System.ComponentModel.Component
	{
		#region Constructor, destructor
		
		static ADXXLLAdditionalModuleItem()
		{
			#pragma warning disable 618
			Utilities.UpdateTypeAttributes(typeof(ADXXLLAdditionalModuleItem));
			#pragma warning restore 618
		}

        /// <summary>
        /// The container argument is ignored, so the item is not added to that container.
        /// </summary>
        public ADXXLLAdditionalModuleItem(System.ComponentModel.IContainer container)
		{
			InitializeComponent();
		}

		public ADXXLLAdditionalModuleItem()
		{
			InitializeComponent();
		}

	    internal void SetModule(ADXXLLAdditionalModule module)
	    {
	        this.module = module;
	    }

	    internal void SetCollection(ADXXLLAdditionalModuleCollection collection)
	    {
	        this.collection = collection;
	    }

		protected override void Dispose(bool disposing)
		{
		    // On the finalizer path (disposing false), the collection and module are not touched,
		    // because those managed objects may already be finalized.
		    if (disposing && !this.disposed)
		    {
		        // The flag is set before the collection and module calls. If Remove or the
		        // module's Dispose calls back into this method, it skips straight to the base call
		        // instead of repeating the work.
		        this.disposed = true;
		        if (this.collection != null)
                    this.collection.Remove(this);
		        if (this.module != null)
		            this.module.Dispose();
		    }
		    base.Dispose(disposing);
		}

		#endregion


		private void InitializeComponent()
		{
		}

		#region Properties

        /// <summary>
        /// Returns or sets the ProgID of the additional module.
        /// </summary>
        [Browsable(true),
        DefaultValue("")]
        [Description("Returns the ProgID of the additional module.")]
        [TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXProgIdEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
	    public string ModuleProgID
	    {
            get { return this.moduleProgId; }
            set { this.moduleProgId = value; }
	    }

		/// <summary>
		/// Returns or sets the assembly path of the additional module.
		/// </summary>
		[Browsable(false),
		DefaultValue(""), 
		Description("Returns the path of the additional assembly.")]
		public string AssemblyPath
		{
			get { return this.assemblyPath; }
			set { this.assemblyPath = value; }
		}

		/// <summary>
		/// Returns or sets whether the module is used.
		/// </summary>
		[Browsable(true),
		DefaultValue(true), 
		Description("Returns or sets whether the module is used.")]
		public bool Enabled
		{
			get{ return this.enabled; }
			set{ this.enabled = value; }
		}

	    /// <summary>
	    /// Returns the module.
	    /// </summary>
	    [Browsable(false), 
        ]
	    public ADXXLLAdditionalModule Module
	    {
	        // Returns null until SetModule has been called.
	        get { return this.module; }
	    }

	    /// <summary>
	    /// Returns the collection that stores the additional module.
	    /// </summary>
	    [Browsable(false), 
	    ]
	    public ADXXLLAdditionalModuleCollection Collection
	    {
	        get { return this.collection; }
	    }

        #endregion


        #region Fields

        private bool disposed;

        private ADXXLLAdditionalModuleCollection collection;
        private ADXXLLAdditionalModule module;
        /// <summary>
        /// These empty strings match the DefaultValue("") attributes, so a designer treats
        /// unchanged values as defaults and does not serialize them.
        /// </summary>
        private string moduleProgId = string.Empty; 
        private string assemblyPath = string.Empty;
		/// <summary>
		/// Starts as true to match DefaultValue(true) on Enabled.
		/// </summary>
		private bool enabled = true;

		#endregion

	}
	
}
