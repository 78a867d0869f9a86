namespace ObroVik.MSO
{
	#region Using directives
	using System;
    using System.ComponentModel.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXCommandBarControl.
	/// </summary>
	internal class ADXCommandBarControlDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private System.ComponentModel.IContainer				container;
		private ADXCommandBarControl							commandBarControl;
		private System.ComponentModel.Design.IComponentChangeService
			iComponentChangeService = null;
		#region Constructor Destructor
		/// <summary>
		/// ADXCommandBarControlDesigner constructor
		/// </summary>
		public ADXCommandBarControlDesigner()
		{
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize ADXCommandBarControlDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			// The root component of the design surface decides where the item may live, so the
			// host is read before anything else.
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			commandBarControl = component as ObroVik.MSO.ADXCommandBarControl;
			
			// Only an add-in module or an additional add-in module may host this component; any
			// other root component makes the designer throw, so the item cannot be dropped there.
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
				throw new Exception("It isn't possible to place the ADXCommandBarControl component here!");
			}			
			
			iComponentChangeService = 
				(System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			
			if (iComponentChangeService != null)
			{
				// Changing, changed and removed events fire for every component in the designer,
				// so each handler filters on commandBarControl itself.
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler (this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging += new ComponentChangingEventHandler (this.ComponentPropertyChanging);				
				iComponentChangeService.ComponentRemoved += new ComponentEventHandler (this.ComponentRemoved);				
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
			
			// The changing event arrives before the new identifier is stored, so the control gets
			// a fresh tag here and the changed handler later copies that same tag to matching
			// built-in controls.
			if (e.Component.Equals(commandBarControl))
			{
                if (container != null)
                {
                    if (Globals.CompareADXStrings (e.Member.Name, "Id"))
                    {
                        commandBarControl.ControlTag = System.Guid.NewGuid().ToString ();
                    }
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
			if (e.Component.Equals (commandBarControl))
			{
				// Every property change on this control is counted, whatever the property,
				// including tag and identifier changes.
				commandBarControl.UpdateCounter ++;				
				if (container != null)
				{
                    // Only identifier and tag changes are mirrored; other properties only raise
                    // the counter.
                    if (Globals.CompareADXStrings (e.Member.Name, "Id") || Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
					{
						ADXCommandBar cmdBar = commandBarControl.GetCommandBar();
						if ( cmdBar != null )
						{
							for (int I = 0; I < container.Components.Count; I++)
							{
								if (container.Components[I] is ADXBuiltInControl)
								{
									ADXBuiltInControl builtInControl = 
										container.Components[I] as ADXBuiltInControl;
									// A built-in control matches only when it sits on the same
									// command bar and has the same identifier, so built-in
									// controls on other bars keep their own tags.
									if (builtInControl.CommandBar != null && builtInControl.CommandBar.Equals(cmdBar))
									{
										if (builtInControl.Id == commandBarControl.Id)
										{
											if (Globals.CompareADXStrings(e.Member.Name, "ControlTag"))
											{
												builtInControl.ControlTag = commandBarControl.ControlTag;
											}
											else if(Globals.CompareADXStrings(e.Member.Name, "Id"))
											{
                                                builtInControl.ControlTag = commandBarControl.ControlTag;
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
		/// Disposes of the resources (other than memory) used by the System.ComponentModel.Design.ComponentDesigner.
		/// </summary>
		/// <param name="disposing">If disposing is true, this method disposes all of the resources held by any managed objects that this System.ComponentModel.Design.ComponentDesigner references. This method invokes the System.IDisposable.Dispose method of each referenced object.</param>
		protected override void Dispose(bool disposing)
		{			
			// Detaching the handlers stops a disposed designer from reacting to later changes in
			// the host.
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
