/*
 * Defines a ribbon label element that has no children and takes its root from the control that
 * owns its collection. For a built-in label, GetAttributes writes only idMso. Otherwise it writes
 * an id or a namespaced idQ, any placement attributes that are set, and the callback names used to
 * fetch the label's text, tips, visibility and state.
 */
namespace ObroVik.MSO {
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;

    /// <summary>
    /// Represents a label control.
    /// </summary>
    /// <remarks>
    /// This control cannot have any children. 
    /// </remarks>		
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
	[System.Runtime.InteropServices.ComVisible(false)]	
    public class ADXRibbonLabelControl : ADXRibbonCustomControl {
		#region Fields
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructors
		public ADXRibbonLabelControl(System.ComponentModel.IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonLabelControl() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(!disposed) {
					disposed = true;
                }
			}
			base.Dispose(disposing);
		}
		#endregion

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		#region Ribbon Customization
        [Browsable(false)]
        public override string KeyTip {
            get {
                return string.Empty;
            }
            set {
            }
        }

        protected override string GetXmlType() {
			return "labelControl";
		}

		protected override SortedList GetAttributes() {
			SortedList attributes = new SortedList();
			IADXRibbonComponent root = this.AsRibbon;
			// Trace: a custom label with Id label1, under a root with UseNamespace on and ProgID
			// My.AddIn, gets idQ My.AddIn:label1. With UseNamespace off, it gets id label1. Each
			// insert attribute is written only when its value differs from the empty string.
			if (root.BuiltIn) 
				attributes["idMso"] = root.Id; // mandatory attribute
			else {
				// Built-in ribbon controls do not accept an idQ attribute
				if (root.Root.UseNamespace)
					attributes["idQ"] = root.ADXModule.GetProgID() + ":" + root.Id;
				else
					attributes["id"] = root.Id;
				// Built-in ribbon controls do not accept following mso* attributes
				if (root.InsertAfterMso != string.Empty) 
					attributes["insertAfterMso"] = root.InsertAfterMso;
				if (root.InsertAfterQ != string.Empty) 
					attributes["insertAfterQ"] = root.InsertAfterQ;
				if (root.InsertBeforeMso != string.Empty) 
					attributes["insertBeforeMso"] = root.InsertBeforeMso;
				if (root.InsertBeforeQ != string.Empty) 
					attributes["insertBeforeQ"] = root.InsertBeforeQ;
				
				attributes["getLabel"] = "getLabel_Callback";
				attributes["getSupertip"] = "getSuperTip_Callback";
				attributes["getScreentip"] = "getScreenTip_Callback";
				attributes["getVisible"] = "getVisible_Callback";
				attributes["getShowLabel"] = "getShowLabel_Callback";
				attributes["getEnabled"] = "getEnabled_Callback";
			}
			return attributes;
		}

		/// <summary>
		/// Walks up through the collection holding this label to its owner's root. The label must
		/// already sit in a collection that has an owner.
		/// </summary>
		protected override IADXRibbonComponent GetRoot() {
			return this.AsRibbon.Collection.Owner.Root;
		}

		protected override ADXRibbonControlCollection GetControls() {
			return null;
		}

		protected override ADXRibbonControlCollection GetItems() {
			return null;
		}
        #endregion
      }
}
