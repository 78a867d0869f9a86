using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	//Ribbon toggle button
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXRibbonToggleButton : ADXRibbonCustomControl 
	{
		/// <summary>
		/// Occurs when a control is pressed or released.
		/// </summary>
		[Description("")]
		public event ADXRibbonOnAction_EventHandler OnAction;

		private bool disposed;
		private System.ComponentModel.Container components;

		private bool inUse;

		/// <summary>
		/// Creates a new ADXRibbonToggleButton component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonToggleButton(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new ADXRibbonToggleButton component.
		/// </summary>
		public ADXRibbonToggleButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the resources used by the ADXRibbonToggleButton.
		/// </summary>
		/// <param name="disposing">True if called by Dispose()</param>
		protected override void Dispose(bool disposing) 
		{			
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		
		/// <summary>		
		/// Specifies the bitmap that appears on the ribbon control.
		/// </summary>
		[TypeConverter(typeof(AdvancedImageIndexConverter))]
		[Browsable(true)]
		[Editor(typeof(ADXImageIndexEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(-1)]
		[Description("Specifies the bitmap that appears on the ribbon control.")]
		public int Image
		{
			// These appearance properties store nothing on this class; every get and set is
			// forwarded to AsRibbon.
			get {return this.AsRibbon.Image;}
			set {this.AsRibbon.Image = value;}
		}
		/// <summary>
		/// The imageMso value of an image
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string ImageMso
		{
			get {return this.AsRibbon.ImageMso;}
			set {this.AsRibbon.ImageMso = value;}
		}
		/// <summary>
		/// Specifies the descriptive text that appears with the ribbon control in the screentip.
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Description
		{
			get {return this.AsRibbon.Description;}
			set {this.AsRibbon.Description = value;}
		}
		/// <summary>
		/// Specifies whether an image appears on the ribbon control.
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool ShowImage
		{
			get {return this.AsRibbon.ShowImage;}
			set {this.AsRibbon.ShowImage = value;}
		}
		/// <summary>
		/// Sets and returns whether the ribbon toggle button is pressed.
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool Pressed
		{
			get {return this.AsRibbon.Pressed;}
			set {this.AsRibbon.Pressed = value;}
		}
		/// <summary>
		/// Sets and returns the size of the control.
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[DefaultValue(ADXRibbonXControlSize.Regular)]
		public ADXRibbonXControlSize Size
		{
			get {return this.AsRibbon.Size;}
			set {this.AsRibbon.Size = value;}
		}
		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			return "toggleButton";
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
		{
			// The inUse flag drops a nested OnAction raised while a handler for this button is
			// still running, with no error. The finally block clears it even if DoError throws, so
			// the button is not left permanently unresponsive.
			if (this.OnAction != null && !inUse)
			{
				inUse = true;
				try
				{
					try 
					{
						this.OnAction(this, e);							
					}
					catch (System.Exception ex)
					{
						// A handler exception does not reach the caller. It is wrapped in
						// ADXExternalException and reported through the module's DoError.
						this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
					}
				}
				finally
				{
					inUse = false;
				}				
			}
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			// SortedList keeps the entries sorted by attribute name, so the order of the Add calls
			// does not decide the order of the result. Add throws ArgumentException on a repeated
			// key, so each attribute name may be added only once.
			SortedList al = new SortedList();
			IADXRibbonComponent component = this.AsRibbon;
			// A toggle button inside a split button never gets a getVisible attribute.
			if(!(component.Collection.Owner is ADXRibbonSplitButton))
				al.Add("getVisible", "getVisible_Callback");
			// A built-in control emits only idMso, plus getVisible when allowed. None of the
			// label, image, size or action callbacks below are added for it.
			if (component.BuiltIn)
			{
				al.Add("idMso", component.Id);
			}
			else
			{					
				// The qualified id is the module ProgID, a colon, then Id. For example, ProgID
				// "MyAddin.Module" and Id "btn1" give idQ "MyAddin.Module:btn1". UseNamespace is
				// read from the root (the QAT or file menu), not from this control.
				if (component.Root.UseNamespace)
					al.Add("idQ", component.ADXModule.GetProgID() + ":" + component.Id);
				else
					al.Add("id", component.Id);
				// An empty positioning string means no attribute. Several positioning attributes
				// can be emitted together if more than one is set.
				if (component.InsertAfterMso != string.Empty)
					al.Add("insertAfterMso", component.InsertAfterMso);
				if (component.InsertAfterQ != string.Empty)
					al.Add("insertAfterQ", component.InsertAfterQ);
				if (component.InsertBeforeMso != string.Empty)
					al.Add("insertBeforeMso", component.InsertBeforeMso);
				if (component.InsertBeforeQ != string.Empty)
					al.Add("insertBeforeQ", component.InsertBeforeQ);
				// Image is an index. The default of -1, or any negative value, means no getImage
				// callback is emitted.
				if (component.Image >= 0)
					al.Add("getImage", "getImage_Callback");
				if (component.ImageMso != string.Empty)
					al.Add("getImageMso", "getImageMso_Callback");
				al.Add("getKeytip", "getKeytip_Callback");
				al.Add("getLabel", "getLabel_Callback");
				// Keys are markup attribute names and values are callback names, and their casing
				// differs (getSupertip vs getSuperTip_Callback). Keep both exactly as written,
				// since changing either changes the emitted markup.
				al.Add("getSupertip", "getSuperTip_Callback");
				al.Add("getScreentip", "getScreenTip_Callback");
				// Inside a menu, split button or button group no getSize attribute is emitted.
				// Size is still stored but has no effect there.
				if (!(component.Collection.Owner is ADXRibbonMenu) && 
					!(component.Collection.Owner is ADXRibbonSplitButton) && 
					!(component.Collection.Owner is ADXRibbonButtonGroup))
					al.Add("getSize", "getSize_Callback");
				al.Add("getShowLabel", "getShowLabel_Callback");
				al.Add("getShowImage", "getShowImage_Callback");
				al.Add("getEnabled", "getEnabled_Callback");
				al.Add("getDescription", "getDescription_Callback");
				// getPressed and onAction are the toggle-specific pair. onAction is bound to
				// onActionState_Callback.
				al.Add("getPressed", "getPressed_Callback");
				al.Add("onAction", "onActionState_Callback");
			}
			return al;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override IADXRibbonComponent GetRoot()
		{
			// This requires the control to be in a collection whose owner is set. A detached
			// control throws NullReferenceException here.
			return this.AsRibbon.Collection.Owner.Root;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			// This control is a leaf and has neither child controls nor items.
			return null;
		} 
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}
	}
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXRibbonAdvanced : ADXRibbonCustomControl
	{
		private bool disposed;
		private System.ComponentModel.Container components;

		/// <summary>
		/// This is created in InitializeComponent and marked IsProtected there. Shared controls,
		/// the QAT and the file menu leave their collections unprotected.
		/// </summary>
		private ADXRibbonControlCollection controls;

		/// <summary>
		/// Creates a new ADXRibbonAdvanced component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonAdvanced(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new ADXRibbonAdvanced component.
		/// </summary>
		public ADXRibbonAdvanced()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the resources used by the ADXRibbonAdvanced.
		/// </summary>
		/// <param name="disposing">True if called by Dispose()</param>
		protected override void Dispose(bool disposing) 
		{			
			if (disposing && !disposed)
			{
				disposed = true;
				// The disposed flag ensures the child collection is disposed only once, while
				// base.Dispose still runs on every call.
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this);
			this.controls.IsProtected = true;
		}
		#endregion
		/// <summary>
		/// Identifies whether the control is a built-in control.
		/// </summary>
		/// <remarks>
		/// You cannot use this property use at runtime.
		/// </remarks>
		[Browsable(false)]
		public override bool BuiltIn
		{
			// Identity, position, state and text are fixed and their setters ignore writes,
			// because GetAttributes never emits them. Browsable(false) hides them from the
			// property grid.
			get {return false;}
			set {}
		}
		/// <summary>
		/// Positions the object after a built-in control with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterMso
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the control after any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterQ
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the button or menu before the built-in control 
		/// with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeMso
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the control before any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeQ
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Specifies whether the control is enabled.
		/// </summary>
		[Browsable(false)]
		public override bool Enabled
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// Specifies whether the control is visible.
		/// </summary>
		[Browsable(false)]
		public override bool Visible
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// String used to access the control via the keyboard. 
		/// Return a unique string for each control e.g. ""A"" or ""R"".
		/// </summary>
		[Browsable(false)]
		public override string KeyTip
		{
			get {return string.Empty;}
			set {}
		}

		[Browsable(false)]
		public override bool ShowLabel
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// The text that appears on the control.
		/// </summary>
		[Browsable(false)]
		public override string Label
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Specifies text that appears in the bold heading of a screentip.
		/// </summary>
		[Browsable(false)]
		public override string ScreenTip
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// String that appears in a larger screentip under the bold heading.
		/// </summary>
		[Browsable(false)]
		public override string SuperTip
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// The items of the advanced ribbon control.
		/// </summary>
		[Description("Items of the ribbon advanced control.")]
		[TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(ADXRibbonAdvancedControlsCollectionEditor), typeof(UITypeEditor))]
		public ADXRibbonControlCollection Controls
		{
			get {return this.controls;}
		}
		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			return "advanced";
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			// The element is written with no attributes, so only its children carry markup data.
			return new SortedList();
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override IADXRibbonComponent GetRoot()
		{
			return this.AsRibbon.Collection.Owner.Root;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			// Child controls live in Controls, and there is no Items collection.
			return controls;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}

		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override bool GetDisposed()
		{
			// Among these containers, only this one reports its disposed state through
			// GetDisposed.
			return disposed;
		}
	}

	/// <summary>
	/// This adds no members; all behaviour and attributes come from ADXRibbonSplitButton.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXRibbonSplitToggleButton : ADXRibbonSplitButton
	{
		/// <summary>
		/// Creates a new ADXRibbonSplitToggleButton component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonSplitToggleButton(System.ComponentModel.IContainer container)
		{
			// The base parameterless constructor runs first, so any setup in ADXRibbonSplitButton
			// is done before container.Add.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new ADXRibbonSplitToggleButton component.
		/// </summary>
		public ADXRibbonSplitToggleButton()
		{
			InitializeComponent();
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
		}
		#endregion
	}

	/// <summary>
	/// This is a container with no attributes of its own. All inherited identity and text
	/// properties are fixed and ignore writes.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXRibbonSharedControls : ADXRibbonCustomControl
	{
		private bool disposed;
		private System.ComponentModel.Container components;

		private ADXRibbonControlCollection controls;

		/// <summary>
		/// Creates a new ADXRibbonSharedControls component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonSharedControls(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new ADXRibbonSharedControls component.
		/// </summary>
		public ADXRibbonSharedControls()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the resources used by the ADXRibbonSharedControls.
		/// </summary>
		/// <param name="disposing">True if called by Dispose()</param>
		protected override void Dispose(bool disposing) 
		{			
			if (disposing && !disposed)
			{
				disposed = true;
				// Children are disposed with the container, and only on the first disposing call.
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this);
		}
		#endregion
		/// <summary>
		/// Identifies whether the control is a built-in control.
		/// </summary>
		/// <remarks>
		/// You cannot use this property use at runtime.
		/// </remarks>
		[Browsable(false)]
		public override bool BuiltIn
		{
			get {return false;}
			set {}
		}
		/// <summary>
		/// Positions the object after a built-in control with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterMso
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the control after any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterQ
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the button or menu before the built-in control 
		/// with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeMso
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the control before any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeQ
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Specifies whether the control is enabled.
		/// </summary>
		[Browsable(false)]
		public override bool Enabled
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// Specifies whether the control is visible.
		/// </summary>
		[Browsable(false)]
		public override bool Visible
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// String used to access the control via the keyboard. 
		/// Return a unique string for each control e.g. ""A"" or ""R"".
		/// </summary>
		[Browsable(false)]
		public override string KeyTip
		{
			get {return string.Empty;}
			set {}
		}

		[Browsable(false)]
		public override bool ShowLabel
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// The text that appears on the control.
		/// </summary>
		[Browsable(false)]
		public override string Label
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Specifies text that appears in the bold heading of a screentip.
		/// </summary>
		[Browsable(false)]
		public override string ScreenTip
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// String that appears in a larger screentip under the bold heading.
		/// </summary>
		[Browsable(false)]
		public override string SuperTip
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// The items of the shared controls.
		/// </summary>
		[Description("Items of the ribbon shared controls.")]
		[TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(ADXRibbonSharedControlsCollectionEditor), typeof(UITypeEditor))]
		public ADXRibbonControlCollection Controls
		{
			get {return this.controls;}
		}
		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			return "sharedControls";
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			// The element is written without attributes.
			return new SortedList();
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override IADXRibbonComponent GetRoot()
		{
			return this.AsRibbon.Collection.Owner.Root;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			return controls;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}
	}

	/// <summary>
	/// This is identical to shared controls except for the element name. Controls, disposal and
	/// attributes all come from the base class.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXRibbonDocumentControls : ADXRibbonSharedControls
	{
		/// <summary>
		/// Creates a new ADXRibbonDocumentControls component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonDocumentControls(System.ComponentModel.IContainer container)
		{
			// The base parameterless constructor runs before this body. The base class's private
			// InitializeComponent therefore has already created the Controls collection, and the
			// empty one here adds nothing.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new ADXRibbonDocumentControls component.
		/// </summary>
		public ADXRibbonDocumentControls()
		{
			InitializeComponent();
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
		}
		#endregion
		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			// Only the element name differs from the base class.
			return "documentControls";
		}
	}

	/// <summary>
	/// This is the quick access toolbar root; its designer collection holds the toolbar's controls.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(true)]
	[ToolboxBitmap(typeof(ADXRibbonQAT), "RibbonQAT.bmp")]
	public sealed class ADXRibbonQAT : ADXRibbonCustomControl
	{
		private bool disposed;
		private System.ComponentModel.Container components;

		private ADXRibbonControlCollection controls;
		/// <summary>
		/// Creates a new ADXRibbonQAT component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonQAT(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates a new ADXRibbonQAT component.
		/// </summary>
		public ADXRibbonQAT()
		{
			InitializeComponent();
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this);
		}
		#endregion

		/// <summary>
		/// Releases the resources used by the ADXRibbonQAT.
		/// </summary>
		/// <param name="disposing">True if called by Dispose()</param>
		protected override void Dispose(bool disposing) 
		{			
			if (disposing && !disposed)
			{
				disposed = true;
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Controls of the ribbon qat.
		/// </summary>
		[Description("Controls of the ribbon qat.")]
		[TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(ADXRibbonQATControlCollectionEditor), typeof(UITypeEditor))]
		public ADXRibbonControlCollection Controls
		{
			get {return this.controls;}
		}

		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}

		/// <summary>
		/// Specifies text that appears in the bold heading of a screentip.
		/// </summary>
		[Browsable(false)]
		public override string ScreenTip
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// String that appears in a larger screentip under the bold heading.
		/// </summary>
		[Browsable(false)]
		public override string SuperTip
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Specifies whether the control is enabled.
		/// </summary>
		[Browsable(false)]
		public override bool Enabled
		{
			get {return true;}
			set {}
		}

		/// <summary>
		/// The text that appears on the control.
		/// </summary>
		[Browsable(false)]
		public override string Label
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// Specifies whether a label appears on the shortcut.
		/// </summary>
		[Browsable(false)]
		public override bool ShowLabel
		{
			get {return true;}
			set {}
		}

		/// <summary>
		/// String used to access the shortcut via the keyboard. 
		/// Return a unique string for each shortcut e.g. ""A"" or ""R"".
		/// </summary>
		[Browsable(false)]
		public override string KeyTip
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// Specifies whether the control is visible.
		/// </summary>
		[Browsable(false)]
		public override bool Visible
		{
			get {return true;}
			set {}
		}
		/// <summary>
		/// Identifies whether the control is a built-in control.
		/// </summary>
		/// <remarks>
		/// You cannot use this property use at runtime.
		/// </remarks>
		[Browsable(false)]
		public override bool BuiltIn
		{
			// BuiltIn is fixed to true, but GetAttributes returns an empty list, so no idMso is
			// emitted for the QAT element itself.
			get {return true;}
			set {}
		}

		/// <summary>
		/// Positions the object after a built-in control with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterMso
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// Positions the control after any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterQ
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// Positions the button or menu before the built-in control 
		/// with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeMso
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// Positions the control before any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeQ
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			return "qat";
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			// The element is written without attributes.
			return new SortedList();
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override IADXRibbonComponent GetRoot()
		{
			// The QAT is itself a root. Child controls reach it through their owners' Root chain
			// and read UseNamespace from it.
			return this;
		}
	}
	
	/// <summary>
	/// Menu items are not designed here. They are produced at runtime by OnCreate through the
	/// getContent callback.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXRibbonDynamicMenu : ADXRibbonCustomControl
	{
		/// <summary>
		/// Occurs when a dynamic menu needs to be populated, 
		/// after auto-refresh or when the user has opened the submenu.
		/// </summary>
		[Description("")]
		public event ADXRibbonOnCreateMenu_EventHandler OnCreate;

		private bool disposed;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Creates a new ADXRibbonDynamicMenu component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonDynamicMenu(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new ADXRibbonDynamicMenu component.
		/// </summary>
		public ADXRibbonDynamicMenu()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the resources used by the ADXRibbonDynamicMenu.
		/// </summary>
		/// <param name="disposing">True if called by Dispose()</param>
		protected override void Dispose(bool disposing) 
		{			
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		
		/// <summary>		
		/// Specifies the bitmap that appears on the ribbon control.
		/// </summary>
		[TypeConverter(typeof(AdvancedImageIndexConverter))]
		[Browsable(true)]
		[Editor(typeof(ADXImageIndexEditor), typeof(UITypeEditor))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(-1)]
		[Description("Specifies the bitmap that appears on the ribbon control.")]
		public int Image
		{
			get {return this.AsRibbon.Image;}
			set {this.AsRibbon.Image = value;}
		}
		/// <summary>
		/// The imageMso value of an image
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string ImageMso
		{
			get {return this.AsRibbon.ImageMso;}
			set {this.AsRibbon.ImageMso = value;}
		}

		/// <summary>
		/// Specifies the descriptive text that appears with the ribbon control in the screentip.
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Description
		{
			get {return this.AsRibbon.Description;}
			set {this.AsRibbon.Description = value;}
		}

		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override void DoInternalCreateMenu(ADXRibbonOnCreateMenuEventArgs e)
		{
			// Unlike the toggle button there is no reentrancy flag here, so a nested OnCreate
			// runs. Handler exceptions are still wrapped and sent to DoError.
			if (this.OnCreate != null)
			{
				try 
				{
					this.OnCreate(this, e);							
				}
				catch (System.Exception ex)
				{
					this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			return "dynamicMenu";
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList al = new SortedList();
			IADXRibbonComponent component = this.AsRibbon;
			// getVisible is always emitted, since this class has no split-button exception like
			// the toggle button's.
			al.Add("getVisible", "getVisible_Callback");
			if (component.BuiltIn)
			{
				al.Add("idMso", component.Id);
			}
			else
			{					
				if (component.Root.UseNamespace)
					al.Add("idQ", component.ADXModule.GetProgID() + ":" + component.Id);
				else
					al.Add("id", component.Id);
				if (component.InsertAfterMso != string.Empty)
					al.Add("insertAfterMso", component.InsertAfterMso);
				if (component.InsertAfterQ != string.Empty)
					al.Add("insertAfterQ", component.InsertAfterQ);
				if (component.InsertBeforeMso != string.Empty)
					al.Add("insertBeforeMso", component.InsertBeforeMso);
				if (component.InsertBeforeQ != string.Empty)
					al.Add("insertBeforeQ", component.InsertBeforeQ);
				if (component.Image >= 0)
					al.Add("getImage", "getImage_Callback");
				if (component.ImageMso != string.Empty)
					al.Add("getImageMso", "getImageMso_Callback");
				al.Add("getKeytip", "getKeytip_Callback");
				al.Add("getLabel", "getLabel_Callback");
				al.Add("getSupertip", "getSuperTip_Callback");
				al.Add("getScreentip", "getScreenTip_Callback");
				al.Add("getShowLabel", "getShowLabel_Callback");
				al.Add("getEnabled", "getEnabled_Callback");
				al.Add("getDescription", "getDescription_Callback");
				// getContent is what lets OnCreate fill the menu. It is emitted only for
				// non-built-in menus, and no getSize or getShowImage attribute is emitted.
				al.Add("getContent", "getContent_Callback");
			}
			return al;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override IADXRibbonComponent GetRoot()
		{
			return this.AsRibbon.Collection.Owner.Root;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			// The menu has no designer child collection, because its content comes from OnCreate.
			return null;
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}

	}

	/// <summary>
	/// This is the file menu root; its Controls collection uses the menu collection editor.
	/// </summary>
	[ToolboxItem(false)]
	[ComVisible(false)]
	[DesignTimeVisible(true)]
	[ToolboxBitmap(typeof(ADXRibbonTabs), "RibbonTabs.bmp")]
	public sealed class ADXRibbonFileMenu : ADXRibbonCustomControl
	{
		private bool disposed;
		private System.ComponentModel.Container components;

		private ADXRibbonControlCollection controls;
		/// <summary>
		/// Creates a new ADXRibbonFileMenu component.
		/// </summary>
		/// <param name="container">Container</param>
		public ADXRibbonFileMenu(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates a new ADXRibbonFileMenu component.
		/// </summary>
		public ADXRibbonFileMenu()
		{
			InitializeComponent();
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this);
		}
		#endregion

		/// <summary>
		/// Releases the resources used by the ADXRibbonFileMenu.
		/// </summary>
		/// <param name="disposing">True if called by Dispose()</param>
		protected override void Dispose(bool disposing) 
		{			
			if (disposing && !disposed)
			{
				disposed = true;
				this.controls.Dispose();
			}
			// The child collection is disposed only on the first disposing call, and base.Dispose
			// runs every time.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Controls of the ribbon file menu.
		/// </summary>
		[Description("Controls of the ribbon tabs.")]
		[TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(ADXRibbonMenuControlCollectionEditor), typeof(UITypeEditor))]
		public ADXRibbonControlCollection Controls
		{
			get {return this.controls;}
		}

		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}

		/// <summary>
		/// Specifies text that appears in the bold heading of a screentip.
		/// </summary>
		[Browsable(false)]
		public override string ScreenTip
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// String that appears in a larger screentip under the bold heading.
		/// </summary>
		[Browsable(false)]
		public override string SuperTip
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Specifies whether the control is enabled.
		/// </summary>
		[Browsable(false)]
		public override bool Enabled
		{
			get {return true;}
			set {}
		}

		/// <summary>
		/// Specifies whether a label appears on the control.
		/// </summary>
		[Browsable(false)]
		public override bool ShowLabel
		{
			get {return true;}
			set {}
		}

		/// <summary>
		/// The text that appears on the control.
		/// </summary>
		[Browsable(false)]
		public override string Label
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// String used to access the control via the keyboard. 
		/// Return a unique string for each control e.g. ""A"" or ""R"".
		/// </summary>
		[Browsable(false)]
		public override string KeyTip
		{
			get {return string.Empty;}
			set {}
		}
	
		/// <summary>
		/// Specifies whether the control is visible.
		/// </summary>
		[Browsable(false)]
		public override bool Visible
		{
			get {return true;}
			set {}
		}
	
		/// <summary>
		/// Identifies whether the control is a built-in control.
		/// </summary>
		/// <remarks>
		/// You cannot use this property use at runtime.
		/// </remarks>
		[Browsable(false)]
		public override bool BuiltIn
		{
			// BuiltIn is fixed to true and hidden, and writes are ignored. Only the child controls
			// are configurable.
			get {return true;}
			set {}
		}
		/// <summary>
		/// Positions the object after a built-in control with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterMso
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the control after any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertAfterQ
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the button or menu before the built-in control 
		/// with the specified imageMso value.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeMso
		{
			get {return string.Empty;}
			set {}
		}
		/// <summary>
		/// Positions the control before any control with the specified identifier. 
		/// Other controls may be between this control and the one specified.
		/// </summary>
		[Browsable(false)]
		public override string InsertBeforeQ
		{
			get {return string.Empty;}
			set {}
		}

		/// <summary>
		/// Specifies whether the control id is used as a qualified name.
		/// </summary>
		[Description("")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool UseNamespace
		{
			// This is exposed because the file menu is a root. Descendants check Root.UseNamespace
			// when building their id attribute.
			get {return this.AsRibbon.UseNamespace;}
			set {this.AsRibbon.UseNamespace = value;}
		}

		/// <summary>
		/// Gets the internal type of the object.
		/// </summary>
		/// <returns>The internal type of the object.</returns>
		/// <seealso cref="ObroVik.MSO.ADXRibbonCustomControl.GetXmlType"/>
		protected override string GetXmlType()
		{
			return "fileMenu";
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			return new SortedList();
		}
		/// <summary>
		/// Only for internal use by ObroVik.
		/// </summary>
		protected override IADXRibbonComponent GetRoot()
		{
			// The file menu is a root like the QAT. Its UseNamespace decides whether its
			// descendants emit idQ or plain id.
			return this;
		}
	}
}
