namespace ObroVik.MSO
{
	#region Using directives
	using System;
	using System.ComponentModel.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXCommandBarDropDownList.
	/// </summary>
	internal class ADXCommandBarDropDownListDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private System.ComponentModel.IContainer				container;
		private ADXCommandBarDropDownList						commandBarDropDownList;
		private System.ComponentModel.Design.IComponentChangeService
			iComponentChangeService = null;
		#region Constructor Destructor
		/// <summary>
		/// ADXCommandBarDropDownListDesigner constructor
		/// </summary>
		public ADXCommandBarDropDownListDesigner() : base()
		{
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize ADXCommandBarDropDownListDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			commandBarDropDownList = component as ObroVik.MSO.ADXCommandBarDropDownList;
			
			// The container of an add-in module or an additional add-in module is kept for the tag
			// sync; placing the list anywhere else throws.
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
				throw new Exception("It isn't possible to place the ADXCommandBarDropDownList component here!");
			}			
			
			iComponentChangeService = 
				(System.ComponentModel.Design.IComponentChangeService)GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
			
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging += new ComponentChangingEventHandler(this.ComponentPropertyChanging);				
			}	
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
			
			if (e.Component.Equals(commandBarDropDownList))
			{
                // The new tag is set during the changing event, before the identifier value is
                // stored.
                if (Globals.CompareADXStrings (e.Member.Name, "Id"))
                {
                    commandBarDropDownList.ControlTag = System.Guid.NewGuid().ToString ();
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
			if (e.Component.Equals (commandBarDropDownList))
			{
				// Each property change counts once; identifier and tag changes then copy the
				// list's tag to built-in controls on the same bar with the same identifier.
				commandBarDropDownList.UpdateCounter ++;				
				if (container != null)
				{
                    if (Globals.CompareADXStrings (e.Member.Name, "Id") || Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
					{
						ADXCommandBar cmdBar = commandBarDropDownList.GetCommandBar();
						if ( cmdBar != null )
						{
							// Built-in controls live in the module's container, not under the bar,
							// so the whole container is scanned.
							for (int I = 0; I < container.Components.Count; I++)
							{
								if (container.Components[I] is ADXBuiltInControl)
								{
									ADXBuiltInControl builtInControl = 
										container.Components[I] as ADXBuiltInControl;
									if (builtInControl.CommandBar != null && builtInControl.CommandBar.Equals(cmdBar))
									{
										if (builtInControl.Id == commandBarDropDownList.Id)
										{
											if (Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
											{
												builtInControl.ControlTag = commandBarDropDownList.ControlTag;
											}
											else if(Globals.CompareADXStrings (e.Member.Name, "Id"))
											{
                                                builtInControl.ControlTag = commandBarDropDownList.ControlTag;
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
		public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
		{
			// A new drop-down list takes its site name as its starting caption.
			commandBarDropDownList.Caption = commandBarDropDownList.Site.Name;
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
				// Detaching the handlers keeps a disposed designer from touching the list on later
				// edits.
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging -= new ComponentChangingEventHandler(this.ComponentPropertyChanging);				
			}
			base.Dispose(disposing);
		}
		#endregion
	}	
}
