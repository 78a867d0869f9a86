namespace ObroVik.MSO
{
	#region Using directives
	using System;
    using System.ComponentModel.Design;
	#endregion

	/// <summary>
	/// Represents a design-time only type that manages the design-time state of an ADXShortcuts components.
	/// </summary>
	internal class ADXShortcutsDesigner : System.ComponentModel.Design.ComponentDesigner
	{
        #region Constructor Destructor
		/// <summary>
		/// ADXShortcutsDesigner constructor
		/// </summary>
		public ADXShortcutsDesigner() : base()
		{
		}
		#endregion

        #region Overriden public methods
		/// <summary>
		/// Initialize ADXShortcutsDesigner
		/// </summary>
		/// <param name="component">IComponent component</param>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize (component);
			
			IDesignerHost idh = GetService(typeof(IDesignerHost)) as IDesignerHost;
			
			// Shortcut components may only sit on an add-in module or an additional add-in module;
			// the message uses the runtime type name, so one designer serves several shortcut
			// types.
			if (!(idh.RootComponent is ObroVik.MSO.ADXAddinModule) && 
                !(idh.RootComponent is ObroVik.MSO.ADXAddinAdditionalModule))
            {
                throw new Exception("It isn't possible to place the "+component.GetType().Name+" component here!");
            }
		}

		/// <summary>
		/// Disposes of the resources (other than memory) used by the System.ComponentModel.Design.ComponentDesigner.
		/// </summary>
		/// <param name="disposing">If disposing is true, this method disposes all of the resources held by any managed objects that this System.ComponentModel.Design.ComponentDesigner references. This method invokes the System.IDisposable.Dispose method of each referenced object.</param>
		protected override void Dispose(bool disposing)
		{			
			// Nothing was subscribed, so only the base cleanup is needed.
			base.Dispose(disposing);
		}
		#endregion
	}	
}
