namespace ObroVik.MSO
{
	#region Using directives
	using System;
	using System.ComponentModel.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXCommandBarEdit.
	/// </summary>
	internal class ADXCommandBarEditDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private System.ComponentModel.IContainer				container;
		private ADXCommandBarEdit								commandBarEdit;
		private System.ComponentModel.Design.IComponentChangeService
			iComponentChangeService = null;
		#region Constructor Destructor
		/// <summary>
		/// ADXCommandBarEditDesigner constructor
		/// </summary>
		public ADXCommandBarEditDesigner() : base()
		{
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize ADXCommandBarEditDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			commandBarEdit = component as ObroVik.MSO.ADXCommandBarEdit;
			
			// The container of the hosting module is kept so the changed handler can find built-in
			// controls that share this edit box's bar and identifier.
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
				throw new Exception("It isn't possible to place the ADXCommandBarEdit component here!");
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
			
			if (e.Component.Equals(commandBarEdit))
			{
                // The changing event comes before the identifier is stored, so the fresh tag is
                // already in place when the changed handler copies it to built-in controls.
                if (Globals.CompareADXStrings (e.Member.Name, "Id"))
                {
                    commandBarEdit.ControlTag = System.Guid.NewGuid().ToString ();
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
			if (e.Component.Equals (commandBarEdit))
			{
				// Every property change on the edit box is counted, then identifier and tag
				// changes are also mirrored.
				commandBarEdit.UpdateCounter ++;				
				if (container != null)
				{
                    if (Globals.CompareADXStrings (e.Member.Name, "Id") || Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
					{
						ADXCommandBar cmdBar = commandBarEdit.GetCommandBar();
						if ( cmdBar != null )
						{
							for (int I = 0; I < container.Components.Count; I++)
							{
								if (container.Components[I] is ADXBuiltInControl)
								{
									ADXBuiltInControl builtInControl = 
										container.Components[I] as ADXBuiltInControl;
									// Built-in controls without a bar, or on another bar, are
									// skipped.
									if (builtInControl.CommandBar != null && builtInControl.CommandBar.Equals(cmdBar))
									{
										if (builtInControl.Id == commandBarEdit.Id)
										{
											if (Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
											{
												builtInControl.ControlTag = commandBarEdit.ControlTag;
											}
											else if(Globals.CompareADXStrings (e.Member.Name, "Id"))
											{
                                                builtInControl.ControlTag = commandBarEdit.ControlTag;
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
			// A new edit box starts with its site name as caption, before the base initialization
			// applies the default values.
			commandBarEdit.Caption = commandBarEdit.Site.Name;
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
				// No removal handler was attached here, so only the changing and changed handlers
				// are detached.
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging -= new ComponentChangingEventHandler(this.ComponentPropertyChanging);				
			}
			base.Dispose(disposing);
		}
		#endregion
	}	
}
