/*
 * Describes a built-in Office ribbon command that the add-in repurposes. The control is written as
 * a command element keyed by idMso, and clicks come back through OnAction. GetXmlType supplies the
 * element name, and GetAttributes builds the attribute map, using ActionTarget to pick which
 * onAction callback name is written. DoInternalAction raises OnAction and guards against reentry.
 * Every appearance and placement property is pinned and hidden, and the root and child lookups all
 * return null.
 */
namespace ObroVik.MSO {

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Design;
	using System.Drawing;
	
    /// <summary>
    /// Represents a built-in control.
    /// </summary>
    /// <remarks>
    /// The ActionTarget property selects the callback used for the onAction attribute.
    /// </remarks>		
    [ToolboxBitmap(typeof(ADXRibbonTab), "RibbonCommand.bmp"), ToolboxItem(false)]
    [DesignTimeVisible(true)]
	[System.Runtime.InteropServices.ComVisible(false)]	
    public class ADXRibbonBuiltInControl : ADXRibbonCustomControl {
		#region Fields
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
        private ADXRibbonActionTarget actionTarget = ADXRibbonActionTarget.Button;
		/// <summary>
		/// Set only while an OnAction handler runs. DoInternalAction checks it, so an action that
		/// arrives during a handler is dropped rather than nested.
		/// </summary>
		private bool inUse = false;

        [Description("")]
        public event ObroVik.MSO.ADXRibbonOnAction_EventHandler OnAction;
		#endregion

		#region Constructors
		public ADXRibbonBuiltInControl(System.ComponentModel.IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonBuiltInControl() {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AsRibbon.BuiltIn = true;
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (!this.disposed) {
					this.disposed = true;
				}
			}
			base.Dispose(disposing);
		}
		#endregion
				
		#region Ribbon Customization
        [Description(""), DefaultValue(ADXRibbonActionTarget.Button), Browsable(true)]
		public ADXRibbonActionTarget ActionTarget {
			get {
				return this.actionTarget;
			}
			set {
				this.actionTarget = value;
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

		[Browsable(false)]
		public override string Label {
			get {
				return string.Empty;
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
		public override bool Enabled {
			get {
				return true;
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

		/// <summary>
		/// Element name for the ribbon XML. A built-in control is always written as command,
		/// whatever kind of control it repurposes.
		/// </summary>
		protected override string GetXmlType() {
			return "command";
		}

		protected override void DoInternalAction(ADXRibbonOnActionEventArgs e) {
			// Does nothing when no handler is attached or one is already running. A handler
			// exception is wrapped and passed to the module's DoError instead of propagating. The
			// finally block clears inUse, so the next action is still delivered after a failure.
			if (OnAction != null && !this.inUse) {
				this.inUse = true;
                try {
                    OnAction(this, e);
                }
                catch (Exception ex2) {
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex2));
                }
                finally {
                    this.inUse = false;
                }
            }
        }

		protected override SortedList GetAttributes() {
			// Only idMso, getEnabled and onAction are written, and SortedList keeps them in key
			// order. For example, CheckBox gives onAction=onActionState_Callback, as ToggleButton
			// does, while DropDown and Gallery both give onActionSelected_Callback. A value
			// outside the seven cases leaves onAction out.
			SortedList attributes = new SortedList();
			attributes["idMso"] = this.AsRibbon.Id;
			attributes["getEnabled"] = "getEnabled_Callback";			
			switch (actionTarget) {
				case ADXRibbonActionTarget.Button:
					attributes["onAction"] = "onActionCommon_Callback";
					break;
				case ADXRibbonActionTarget.ButtonRepurposed:
					attributes["onAction"] = "onActionCommonRepurposed_Callback";
					break;
				case ADXRibbonActionTarget.CheckBox:
					attributes["onAction"] = "onActionState_Callback";
					break;
				case ADXRibbonActionTarget.DropDown:
					attributes["onAction"] = "onActionSelected_Callback";
					break;
				case ADXRibbonActionTarget.Gallery:
					attributes["onAction"] = "onActionSelected_Callback";
					break;
				case ADXRibbonActionTarget.ToggleButton:
					attributes["onAction"] = "onActionState_Callback";
					break;
				case ADXRibbonActionTarget.ToggleButtonRepurposed:
					attributes["onAction"] = "onActionStateRepurposed_Callback";
					break;
			}
			return attributes;
		}

		/// <summary>
		/// The control has no root and no child collections, so all three lookups return null.
		/// </summary>
		protected override IADXRibbonComponent GetRoot() {
			return null;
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
