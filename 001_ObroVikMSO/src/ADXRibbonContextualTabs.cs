/*
 * Holds the contextual tab sets of a ribbon and writes them as a contextualTabs element with no
 * attributes. It is the root of its own tree, so GetRoot returns this. It creates a control
 * collection on construction, exposes it through Controls and GetControls, and disposes it along
 * with itself, while GetItems reports none. The appearance and placement overrides are pinned to
 * fixed values, leaving Controls and UseNamespace as the only settings a designer can change.
 */
namespace ObroVik.MSO {
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;
	using System.Drawing;

    /// <summary>
    /// Represents a collection of RibbonTab controls (Custom, Document, Appointment, Message, Reading, Tab, etc.) and contextual tabs.
    /// </summary>
    /// <remarks>
    /// This control does not accept the Visible as False and Enabled as False.
    /// See <see cref="ObroVik.MSO.ADXRibbonTabSet"/>.
    /// </remarks>		
    [ToolboxBitmap(typeof(ADXRibbonContextualTabs), "RibbonContextualTabs.bmp"), ToolboxItem(false)]
    [DesignTimeVisible(true)]
	[System.Runtime.InteropServices.ComVisible(false)]	
    public sealed class ADXRibbonContextualTabs : ADXRibbonCustomControl {
		#region Fields
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created in InitializeComponent with this object passed as owner, and disposed together
        /// with this control.
        /// </summary>
        private ADXRibbonControlCollection controls;
		#endregion

		#region Constructors
		public ADXRibbonContextualTabs(System.ComponentModel.IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonContextualTabs() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this);
        }
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing) {
			if(disposing) {
				// The flag ensures the collection is disposed only once, even if Dispose(true)
				// runs again; base.Dispose still runs each time.
				if(!disposed) {
					disposed = true;
                    this.controls.Dispose();
                }
			}
			base.Dispose(disposing);
		}
		#endregion

        #region components
		/// <summary>
		/// Content serialization makes the designer write out the controls inside the collection
		/// rather than assign a new collection. The getter never returns null after construction.
		/// </summary>
		[Browsable(true)]
		[Editor(typeof(ADXRibbonTabSetControlCollectionEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Controls of the ribbon tabs.")]
		public ADXRibbonControlCollection Controls {
			get {
				return this.controls;
			}
		}

		protected override ADXRibbonControlCollection GetControls() {
			return this.controls;
		}

		protected override ADXRibbonControlCollection GetItems() {
			return null;
		}
		#endregion

        #region Ribbon Customization
		[Browsable(false)]
		public override string ScreenTip {
            get {
                return string.Empty;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string SuperTip {
            get {
                return string.Empty;
            }
            set {
            }
        }


        [Browsable(false)]
        public override bool Enabled {
            get {
                return true;
            }
            set {
            }
        }

        [Browsable(false)]
        public override bool ShowLabel {
            get {
                return true;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string Label {
            get {
                return string.Empty;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string KeyTip {
            get {
                return string.Empty;
            }
            set {
            }
        }

        [Browsable(false)]
        public override bool Visible {
            get {
                return true;
            }
            set {
            }
        }

        [Browsable(false)]
        public override bool BuiltIn {
            get {
                return true;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string InsertAfterMso {
            get {
                return string.Empty;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string InsertAfterQ {
            get {
                return string.Empty;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string InsertBeforeMso {
            get {
                return string.Empty;
            }
            set {
            }
        }

        [Browsable(false)]
        public override string InsertBeforeQ {
            get {
                return string.Empty;
            }
            set {
            }
        }

		[DefaultValue(false), Description(""), Browsable(true)]
		public bool UseNamespace {
			get {
				return this.AsRibbon.UseNamespace;
			}
			set {
				this.AsRibbon.UseNamespace = value;
			}
		}

		protected override string GetXmlType() {
			return "contextualTabs";
		}

		/// <summary>
		/// Returns an empty map: the element carries no attributes, only its child tab sets.
		/// </summary>
		protected override SortedList GetAttributes() {
			return new SortedList();
		}
		#endregion

		/// <summary>
		/// Returns itself, making this the top of its tree. A tab set in its collection reaches it
		/// through Collection.Owner.Root.
		/// </summary>
		protected override IADXRibbonComponent GetRoot() {
			return this;
		}
	}
}
