namespace ObroVik.MSO
{
	#region Using directives
	using System;
    using System.ComponentModel.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXBuiltInControl.
	/// </summary>
	internal class ADXBuiltInControlDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private ADXBuiltInControl			instance;
		private System.ComponentModel.Design.IComponentChangeService
            iComponentChangeService = null;
        #region Constructor Destructor
		/// <summary>
		/// ADXBuiltInControlDesigner constructor
		/// </summary>
		public ADXBuiltInControlDesigner() : base()
		{
		}
		#endregion

        #region overriden public methods
		/// <summary>
		/// Initialize ADXBuiltInControlDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			instance = component as ADXBuiltInControl;
						
			if (!(idh.RootComponent is ObroVik.MSO.ADXAddinModule) && 
                !(idh.RootComponent is ObroVik.MSO.ADXAddinAdditionalModule))
			{
				throw new Exception("It isn't possible to place the ADXBuiltInControl component here!");
			}
			
			iComponentChangeService = 
				(System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentRemoved += new ComponentEventHandler (this.ComponentRemoved);				
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler (this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging += new ComponentChangingEventHandler (this.ComponentPropertyChanging);				
			}	
		}

		/// <summary>
		/// ComponentRemoved procedure
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">An ComponentEventArgs that contains the component.</param>
		public void ComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
			// When the command bar this built-in control points at is removed from the designer,
			// the reference is cleared so it does not keep pointing at a removed bar.
			if ((e.Component is ObroVik.MSO.ADXCommandBar) && 
                this.instance.CommandBar == e.Component)
				this.instance.CommandBar = null;
		}

		/// <summary>
		/// Searches depth first through popups and returns the first control whose identifier
		/// matches, or null when none does.
		/// </summary>
		private ADXCommandBarControl FindControlById(ADXBaseControlCollection controls, int id)
		{
			int I = 0;
			ADXCommandBarControl foundControl = null;
			for (I = 0; I < controls.Count; I++)
			{
				if (controls[I].Id == id)
				{
					foundControl = controls[I];
					break;
				}
				else if (controls[I] is ADXCommandBarPopup)
					foundControl = FindControlById((controls[I] as ADXCommandBarPopup).Controls, id);
				if (foundControl != null)
					break;
			}
			return foundControl;
		}

		/// <summary>
		/// ComponentPropertyChanging procedure
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">An ComponentChangingEventArgs that contains the event data.</param>
		protected virtual void ComponentPropertyChanging (object sender, ComponentChangingEventArgs e)
		{
			if (e.Member == null)
				return;
			if (e.Component.Equals(instance))
			{
                // A new tag is set before the identifier changes, but the changed handler may
                // overwrite it with the tag of a matching command bar control.
                if (Globals.CompareADXStrings (e.Member.Name, "Id"))
				{
                    instance.ControlTag = System.Guid.NewGuid().ToString ();
				}
			}
		}

		/// <summary>
		/// ComponentPropertyChanged procedure
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">An ComponentChangedEventArgs that contains the event data.</param>
		protected virtual void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
            if (e.Member == null)
                return;
            if (e.Component.Equals(instance))
			{
                if (Globals.CompareADXStrings (e.Member.Name, "Id") || Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
				{
					try
					{
						// After an identifier or tag change, the built-in control takes the tag of
						// the control with the same identifier on its bar, so both stay tied to
						// one tag.
						ADXCommandBar cmdBar = instance.CommandBar;
						if ( cmdBar != null )
						{
							int id = (e.Component as ObroVik.MSO.ADXBuiltInControl).Id;
							ADXCommandBarControl cmdControl = FindControlById(cmdBar.Controls, id);
							if (cmdControl != null)
								instance.ControlTag = cmdControl.ControlTag;
						}
					}
					catch {}
				}
			}
		}

		/// <summary>
		/// Disposes of the resources (other than memory) used by the System.ComponentModel.Design.ComponentDesigner.
		/// </summary>
		/// <param name="disposing">If disposing is true, this method disposes all of the resources held by any managed objects that this System.ComponentModel.Design.ComponentDesigner references. This method invokes the System.IDisposable.Dispose method of each referenced object.</param>
		protected override void Dispose(bool disposing)
		{			
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler (this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging -= new ComponentChangingEventHandler (this.ComponentPropertyChanging);				
				iComponentChangeService.ComponentRemoved -= new ComponentEventHandler (this.ComponentRemoved);				
			}
			base.Dispose(disposing);
		}
		#endregion
	}	
}
