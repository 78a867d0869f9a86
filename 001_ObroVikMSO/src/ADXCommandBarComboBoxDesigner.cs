namespace ObroVik.MSO
{
	#region Using directives
	using System;
	using System.ComponentModel.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXCommandBarComboBox.
	/// </summary>
	internal class ADXCommandBarComboBoxDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		private System.ComponentModel.IContainer				container;
		private ADXCommandBarComboBox							commandBarComboBox;
		private System.ComponentModel.Design.IComponentChangeService
			iComponentChangeService = null;
		#region Constructor Destructor
		/// <summary>
		/// ADXCommandBarComboBoxDesigner constructor
		/// </summary>
		public ADXCommandBarComboBoxDesigner() : base()
		{
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Initialize ADXCommandBarComboBoxDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			commandBarComboBox = component as ObroVik.MSO.ADXCommandBarComboBox;
			
			// The hosting module's container is kept for scanning built-in controls later; any
			// other root component throws, so the combo box cannot be placed there.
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
				throw new Exception("It isn't possible to place the ADXCommandBarComboBox component here!");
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
			
			if (e.Component.Equals(commandBarComboBox))
			{
                // A change of identifier gives the combo box a new tag first, which the changed
                // handler then pushes to matching built-in controls.
                if (Globals.CompareADXStrings (e.Member.Name, "Id"))
                {
                    commandBarComboBox.ControlTag = System.Guid.NewGuid().ToString ();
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
			if (e.Component.Equals (commandBarComboBox))
			{
				// The counter rises on every property change of the combo box, including the tag
				// change made by the changing handler.
				commandBarComboBox.UpdateCounter ++;				
				if (container != null)
				{
                    if (Globals.CompareADXStrings (e.Member.Name, "Id") || Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
					{
						ADXCommandBar cmdBar = commandBarComboBox.GetCommandBar();
						if ( cmdBar != null )
						{
							for (int I = 0; I < container.Components.Count; I++)
							{
								if (container.Components[I] is ADXBuiltInControl)
								{
									ADXBuiltInControl builtInControl = 
										container.Components[I] as ADXBuiltInControl;
									// A match needs the same bar and the same identifier; both
									// branches below copy the same tag.
									if (builtInControl.CommandBar != null && builtInControl.CommandBar.Equals(cmdBar))
									{
										if (builtInControl.Id == commandBarComboBox.Id)
										{
											if (Globals.CompareADXStrings (e.Member.Name, "ControlTag"))
											{
												builtInControl.ControlTag = commandBarComboBox.ControlTag;
											}
											else if(Globals.CompareADXStrings (e.Member.Name, "Id"))
											{
                                                builtInControl.ControlTag = commandBarComboBox.ControlTag;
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
			// The site name becomes the caption of a new combo box, before the base initialization
			// runs.
			commandBarComboBox.Caption = commandBarComboBox.Site.Name;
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
				// Detaching mirrors the two handlers attached in Initialize.
				iComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(this.ComponentPropertyChanged);				
				iComponentChangeService.ComponentChanging -= new ComponentChangingEventHandler(this.ComponentPropertyChanging);				
			}
			base.Dispose(disposing);
		}
		#endregion
	}	
}
