namespace ObroVik.MSO
{
	#region Using directives
	using System;
    using System.Collections;
    using System.ComponentModel.Design;
    using System.ComponentModel;
    using System.Drawing.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXCommandBarPopup.
	/// </summary>
	internal class ADXCommandBarPopupDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private ADXCommandBarPopup								commandBarPopup;
		private System.ComponentModel.Design.IComponentChangeService
			iComponentChangeService = null;
        #region Constructor Destructor
		/// <summary>
		/// ADXCommandBarPopupDesigner constructor
		/// </summary>
		public ADXCommandBarPopupDesigner() : base()
		{
		}
		#endregion

		/// <summary>
		/// Walks nested popups depth first, so a popup is added just before its own children.
		/// </summary>
		private void AddControls(ADXCommandBarPopupControlCollection controls, System.Collections.ArrayList components)
		{
			foreach (ADXCommandBarControl control in controls)
			{
				components.Add(control);
				if ((control is ADXCommandBarPopup) && ((control as ADXCommandBarPopup).Controls.Count > 0))
					AddControls((control as ADXCommandBarPopup).Controls, components);
			}
		}

        #region Overriden public methods
		/// <summary>
		/// Gets a collection of components associated with the component managed by the ADXCommandBarPopupDesigner .
		/// </summary>
		public override ICollection AssociatedComponents 
		{
			get 
			{
				// Returning the whole nested tree lets the designer treat every control inside the
				// popup as part of it, so copying or deleting the popup takes its descendants too.
				ArrayList components = new ArrayList(commandBarPopup.Controls.Count);
				foreach (ADXCommandBarControl control in commandBarPopup.Controls) 
				{
					components.Add(control);
					if ((control is ADXCommandBarPopup) && ((control as ADXCommandBarPopup).Controls.Count > 0))
						AddControls((control as ADXCommandBarPopup).Controls, components);
				}
				return components;
			}
		}

		/// <summary>
		/// Initialize ADXCommandBarPopupDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			commandBarPopup = component as ObroVik.MSO.ADXCommandBarPopup;
			
			// Only an add-in module or an additional add-in module may host a popup; no container
			// is kept because the popup never copies tags.
			if (!(idh.RootComponent is ObroVik.MSO.ADXAddinModule) && 
                !(idh.RootComponent is ObroVik.MSO.ADXAddinAdditionalModule))
            {
                throw new Exception("It isn't possible to place the ADXCommandBarPopup component here!");
            }
			
			iComponentChangeService = 
				(System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
			}	
		}

		/// <summary>
		/// ComponentPropertyChanged procedure
		/// </summary>
		/// <param name="sender">object component</param>
		/// <param name="e">An ComponentChangedEventArgs that contains the event data.</param>
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
			if (e.Member == null)
				return;
			// Changes to the Controls collection itself, made when items are added or removed, do
			// not raise the counter; any other property change does.
			if (commandBarPopup == e.Component)
				if (!Globals.CompareADXStrings(e.Member.Name, "Controls")) 
					// Note: We won't update
					// UpdateCounter when the collection has been changed. (Add or Remove buttons the collection)
					commandBarPopup.UpdateCounter ++;
		}

		/// <summary>
		/// Initializes a newly created System.ComponentModel.IComponent with the specified default values.
		/// </summary>
		/// <param name="defaultValues">An System.Collections.IDictionary of name/value pairs used to initialize the newly created component. Each name is the name of a property to set. Each value is the initial value of that property.</param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// The site name becomes the default caption of a new popup.
			commandBarPopup.Caption = commandBarPopup.Site.Name;
			base.InitializeNewComponent(defaultValues);
		}
		/// <summary>
		/// Disposes of the resources (other than memory) used by the System.ComponentModel.Design.ComponentDesigner.
		/// </summary>
		/// <param name="disposing">If disposing is true, this method disposes all of the resources held by any managed objects that this System.ComponentModel.Design.ComponentDesigner references. This method invokes the System.IDisposable.Dispose method of each referenced object.</param>
		protected override void Dispose(bool disposing)
		{			
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
			}
			base.Dispose(disposing);
		}
		#endregion
    }
}
