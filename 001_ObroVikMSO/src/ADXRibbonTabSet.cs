/*
 * Represents one tabSet element of the ribbon XML, identified only by its built-in name and
 * holding a collection of tab controls. It creates that collection with itself as owner, exposes
 * it through Controls and GetControls, and disposes it once when disposed. Every appearance and
 * placement property is fixed and hidden from the property grid, so GetAttributes emits a single
 * idMso. The root is borrowed from the control whose collection holds this tab set.
 */
namespace ObroVik.MSO {
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;

    /// <summary>
    /// Represents a collection of RibbonTab controls (Custom, Document, Appointment, Message, Reading, Tab, etc.)
    /// and a tabSet element of the ribbon XML.
    /// </summary>
    /// <remarks>
    /// This control does not have any properties but Id: idMso.
    /// See <see cref="ObroVik.MSO.ADXRibbonContextualTabs"/>.
    /// The TabSet Xml node always contains one 'id' attribute - idMso (built-in tab name). See <see cref="ObroVik.MSO.ADXRibbonCustomControl"/>.
    /// </remarks>		
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [System.Runtime.InteropServices.ComVisible(false)]	
    public sealed class ADXRibbonTabSet : ADXRibbonCustomControl {
		#region Fields
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Owned collection of tabs. It is created once in InitializeComponent and released in
        /// Dispose(true).
        /// </summary>
        private ADXRibbonControlCollection controls;
		#endregion

		#region Constructors
		public ADXRibbonTabSet(System.ComponentModel.IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonTabSet() {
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
				// The flag stops a repeated Dispose(true) from disposing the collection twice.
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
        /// Uses the tabs collection editor rather than the tab-set editor used by the
        /// contextual-tabs container. Content serialization makes the designer write out the tabs
        /// inside the collection.
        /// </summary>
        [Browsable(true)]
		[TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
		[Editor(typeof(ADXRibbonTabsControlCollectionEditor), typeof(UITypeEditor))]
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

		protected override string GetXmlType() {
			return "tabSet";
		}

		/// <summary>
		/// Only idMso is emitted. The id, idQ and insert attributes are never written, because a
		/// tab set is named by its built-in identifier alone.
		/// </summary>
		protected override SortedList GetAttributes() {
			SortedList attributes = new SortedList();
			IADXRibbonComponent root = this.AsRibbon;
			attributes["idMso"] = root.Id; // mandatory attribute
			return attributes;
		}
		#endregion

        protected override IADXRibbonComponent GetRoot() {
			// Takes the root of the owner of the collection this tab set sits in. When that owner
			// is a contextualTabs or tabs container, the root is that container, since both return
			// themselves from GetRoot.
			return this.AsRibbon.Collection.Owner.Root;
		}
	}
}
