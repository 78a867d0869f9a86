namespace ObroVik.MSO
{
	#region Using directives
	using System;
    using System.ComponentModel.Design;
    using System.Collections;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXCommandBarButton.
	/// </summary>
	internal class ADXCommandBarButtonDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private System.ComponentModel.IContainer				container;
		private ADXCommandBarButton								commandBarButton;		
		private System.ComponentModel.Design.IComponentChangeService
			iComponentChangeService = null;
		#region Constructor Destructor
		/// <summary>
		/// ADXCommandBarButtonDesigner constructor
		/// </summary>
		public ADXCommandBarButtonDesigner() : base()
		{
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize ADXCommandBarButtonDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			commandBarButton = component as ObroVik.MSO.ADXCommandBarButton;
			
			// Besides checking placement, this stores the module's container, which the changed
			// handler scans for built-in controls.
			if (idh.RootComponent is ObroVik.MSO.ADXAddinModule)
			{
				container = (idh.RootComponent as ObroVik.MSO.ADXAddinModule).Container;
			}
			else if (idh.RootComponent is ObroVik.MSO.ADXAddinAdditionalModule)
			{
				container = (idh.RootComponent as ObroVik.MSO.ADXAddinAdditionalModule).Container;
			}
			else 
			{
				throw new Exception("It isn't possible to place the ADXCommandBarButton component here!");
			}			
			
			iComponentChangeService = 
				(System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging += new ComponentChangingEventHandler(this.ComponentPropertyChanging);				
				iComponentChangeService.ComponentRemoved += new ComponentEventHandler(this.ComponentRemoved);				
			}	
		}
		
		/// <summary>
		/// ComponentRemoved procedure
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">An ComponentEventArgs that contains the component.</param>
		public void ComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{}
		
		/// <summary>
		/// ComponentPropertyChanging procedure
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">An ComponentChangingEventArgs that contains the event data.</param>
		protected virtual void ComponentPropertyChanging (object sender, ComponentChangingEventArgs e)
		{
			if (e.Member == null)
				return;
			
			if (e.Component.Equals(commandBarButton))
			{
                // Unlike the generic control designer, the new tag is set even when no container
                // was found.
                if (Globals.CompareADXStrings (e.Member.Name, "Id"))
                {
                    commandBarButton.ControlTag = System.Guid.NewGuid().ToString ();
                }
			}			
		}

		/// <summary>
		/// ComponentPropertyChanged procedure
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">An ComponentChangedEventArgs that contains the event data.</param>
		public void ComponentPropertyChanged (object sender, ComponentChangedEventArgs e)
		{
            if (e.Member == null)
                return;
			if (e.Component.Equals (commandBarButton))
			{
				// Each property change on the button raises its counter once, before any tag is
				// copied.
				commandBarButton.UpdateCounter ++;				
				if (container != null)
				{
                    // Identifier and tag changes both copy the button's current tag onto every
                    // built-in control on the same bar with the same identifier.
                    if (Globals.CompareADXStrings (e.Member.Name, "Id") || Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
					{
						ADXCommandBar cmdBar = commandBarButton.GetCommandBar();
						if ( cmdBar != null )
						{
							// Scans every component in the module's container, since built-in
							// controls are siblings there and not children of the bar.
							for (int I = 0; I < container.Components.Count; I++)
							{
								if (container.Components[I] is ADXBuiltInControl)
								{
									ADXBuiltInControl builtInControl = 
										container.Components[I] as ADXBuiltInControl;
									if (builtInControl.CommandBar != null && builtInControl.CommandBar.Equals(cmdBar))
									{
										if (builtInControl.Id == commandBarButton.Id)
										{
											if (Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
											{
												builtInControl.ControlTag = commandBarButton.ControlTag;
											}
											else if (Globals.CompareADXStrings (e.Member.Name, "Id"))
											{
                                                builtInControl.ControlTag = commandBarButton.ControlTag;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Initializes a newly created System.ComponentModel.IComponent with the specified default values.
		/// </summary>
		/// <param name="defaultValues">An System.Collections.IDictionary of name/value pairs used to initialize the newly created component. Each name is the name of a property to set. Each value is the initial value of that property.</param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// A new button starts with its site name as caption, set before the base
			// initialization runs with the default values.
			commandBarButton.Caption = commandBarButton.Site.Name;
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
				iComponentChangeService.ComponentChanging -= new ComponentChangingEventHandler(this.ComponentPropertyChanging);				
				iComponentChangeService.ComponentRemoved -= new ComponentEventHandler(this.ComponentRemoved);				
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
