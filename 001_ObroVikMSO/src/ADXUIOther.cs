/*
 * Design-time support for two kinds of components. The first designer allows the advanced command
 * bar control only in add-in module designers. It also counts property changes on that control.
 * The second designer works with the active Visual Studio instance through late-bound COM calls.
 * It walks the first active project's item tree to list or remove files, adds files to that
 * project, and offers verbs that create form-control components. The type names for those
 * components come by index from a registered helper COM object. The scan methods call GetDTE and
 * throw if DTEObj is still null. AddDocument and ExcludeDocument use DTEObj as it already is. Each
 * COM object fetched while walking the tree is released in a finally block.
 */
namespace ObroVik.MSO
{
	#region Using Directives
		
	using System;
	using System.IO;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;	
	using System.Runtime.InteropServices;
    using System.Reflection;
	using System.Windows.Forms;
	using Extensibility;											
	
	#endregion
			
	#region ADXCommandBarAdvancedControlDesigner

	/// <summary>
	/// Designer for ADXCommandBarAdvancedControl that checks where the component is placed and
	/// counts changes made to it at design time.
	/// </summary>
	internal class ADXCommandBarAdvancedControlDesigner: System.ComponentModel.Design.ComponentDesigner
	{
		/// <summary>
		/// Holds the designed component, or null when the component is not an
		/// ADXCommandBarAdvancedControl.
		/// </summary>
		private ADXCommandBarAdvancedControl
		  commandBarControl = null;
		/// <summary>
		/// Kept in a field so that Dispose can remove the same handlers that Initialize attached.
		/// </summary>
		private System.ComponentModel.Design.IComponentChangeService 
          IComponentChangeService = null;
		
		public ADXCommandBarAdvancedControlDesigner()
		{}

		/// <summary>
		/// Throws when the designer host's root component is neither ADXAddinModule nor
		/// ADXAddinAdditionalModule, so the control cannot be dropped onto any other design
		/// surface.
		/// </summary>
		public override void Initialize(IComponent component) 
		{
			base.Initialize(component);
			System.ComponentModel.Design.IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			commandBarControl = component as ADXCommandBarAdvancedControl;
			if (!((host.RootComponent is ADXAddinModule) || (host.RootComponent is ADXAddinAdditionalModule)))
				throw new Exception("It isn't possible to place the ADXCommandBarAdvancedControl component here!");

			// If the change service is unavailable, no handlers are attached and UpdateCounter is
			// never incremented by this designer.
			IComponentChangeService = (IComponentChangeService) GetService(typeof(IComponentChangeService));	
			if (IComponentChangeService != null)
			{
				// The ComponentChanged event is raised when a component has been changed.
				IComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(this.ComponentPropertyChanged);	
				// The ComponentRemoved event is raised when a component is being removed from the design.
				IComponentChangeService.ComponentRemoved += new ComponentEventHandler(this.ComponentRemoved);			
			 }
		}

        public void ComponentRemoved(object sender, ComponentEventArgs e) { }

		/// <summary>
		/// Only changes to this designer's own component count. Every notification adds one, so
		/// three property edits on the control raise UpdateCounter by three, while edits on other
		/// components leave it alone.
		/// </summary>
		public void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
            if (commandBarControl == e.Component)
            {   // Property changed
                this.commandBarControl.UpdateCounter++;
            }
		}

		/// <summary>
		/// Removing a newly built delegate works because delegates compare equal by target and
		/// method, so this detaches the handlers added in Initialize.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			if (IComponentChangeService != null)
			{
				IComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(this.ComponentPropertyChanged);	
				IComponentChangeService.ComponentRemoved -= new ComponentEventHandler(this.ComponentRemoved);			
			}
			base.Dispose(disposing);
		}
        
	}

	#endregion	

	#region MSFormsDesigner

	/// <summary>
	/// Designer for document modules that lists, adds and removes project files in Visual Studio
	/// and adds form-control components to the design surface.
	/// </summary>
	internal class MSFormsDesigner : AddinContainerDesigner
	{
	    private string itemFullName = "";
		/// <summary>
		/// Set in Initialize; the scan methods read the document name from it.
		/// </summary>
		private ADXDocumentModule instance = null;

		public MSFormsDesigner()
		{}

		/// <summary>
		/// Recursively fills listBox with the file names of items under rootObj whose extension
		/// matches templateExt or documentExt. COM collections are 1-based, so the loop runs from 1
		/// to count. A matching item is listed and not descended into. Any other item is searched
		/// through its own ProjectItems. For example, a folder Docs holding Report.xls, with
		/// documentExt ".xls", adds "Report.xls".
		/// </summary>
		private void ProcessItems(object rootObj, ListBox listBox, string documentExt, string templateExt)
		{
			object items = null;
			object item = null;
			try
			{
                items = rootObj.GetType().InvokeMember("ProjectItems",
								 BindingFlags.GetProperty, null,
								 rootObj, null);

                int count = Convert.ToInt32(items.GetType().InvokeMember("Count",
										BindingFlags.GetProperty, null,
										items, null));

				for (int i = 1; i <= count; i++)
				{ 
					// Reset on each pass so the finally block cannot release the previous item a
					// second time when the Item call throws.
					item = null;
					try
					{ 
						item = items.GetType().InvokeMember("Item",
									 BindingFlags.InvokeMethod, null,
									 items, new object[]{i});

						string itemName = Convert.ToString(item.GetType().InvokeMember("Name",
															BindingFlags.GetProperty, null,
														    item, null));
						if (Globals.CompareADXStrings(System.IO.Path.GetExtension(itemName), templateExt) ||
							Globals.CompareADXStrings(System.IO.Path.GetExtension(itemName), documentExt))
						{
							listBox.Items.Add(System.IO.Path.GetFileName(itemName));
						}
						else
						{
							ProcessItems(item, listBox, documentExt, templateExt);
						}
					}	
					finally
					{
						if (item != null)
						    Marshal.ReleaseComObject(item);
					}
				}
			}
			finally
			{
				if (items != null)
					Marshal.ReleaseComObject(items);
			}
		}
		
		/// <summary>
		/// The base version finds nothing and always returns null.
		/// </summary>
		internal virtual object FindDocument(object collection, string docFullName)
		{
			return null;
		}

		/// <summary>
		/// Scans only the first active solution project. If there is no active project, it returns
		/// before the list is touched. BeginUpdate and EndUpdate wrap the fill so the list redraws
		/// once, and EndUpdate runs even if traversal throws.
		/// </summary>
		public void ScanDocuments( ListBox listBox, string documentExt, string templateExt)
		{
			object project = null;
			GetDTE();
			if (DTEObj == null)
				throw new ApplicationException("Error: The active process of Visual Studio is not found.");

			Array projects = DTEObj.GetType().InvokeMember("ActiveSolutionProjects",  
														   BindingFlags.GetProperty, null, 
														   DTEObj, null) as Array;		             
			if (projects.Length == 0)
				return;	

			try
			{
				listBox.BeginUpdate();
				project = projects.GetValue(0);
				ProcessItems(project, listBox, documentExt, templateExt);
			}
			finally
			{
				listBox.EndUpdate();
				if (project != null)
				  Marshal.ReleaseComObject(project);
			}
		}

		/// <summary>
		/// This version adds nothing to listBox. It only makes sure Visual Studio is reachable and
		/// resolves the full item name of the designed document. It is virtual so a subclass can
		/// extend it.
		/// </summary>
		public virtual void ScanMSFormsControls(ListBox listBox, ADXMSFormsControl control)
		{
			GetDTE();
			if (DTEObj == null)
				throw new ApplicationException("Error: The active process of Visual Studio is not found.");
			 
			GetFullItemName(instance.GetDocumentName());
		}

		/// <summary>
		/// Same preliminary steps as ScanMSFormsControls: locate Visual Studio, then resolve the
		/// full item name of the designed document.
		/// </summary>
		public virtual void ScanProperties(ListBox listBox, string documentName, ArrayList values)
		{
			GetDTE();
			if (DTEObj == null)
				throw new ApplicationException("Error: The active process of Visual Studio is not found.");

            GetFullItemName(instance.GetDocumentName());
		}

		/// <summary>
		/// Depth-first search that removes an item whose file name matches itemName. After a match
		/// it returns only from the current level. A parent loop that recursed into this level then
		/// moves on to its remaining siblings, so a same-named item in a later branch can also be
		/// removed.
		/// </summary>
		private void RemoveItem(object rootObj, string itemName)
		{
			object items = null;
			object item = null;
			try
			{
				items = rootObj.GetType().InvokeMember("ProjectItems",  
													BindingFlags.GetProperty, null, 
													rootObj, null);
			    int count = Convert.ToInt32(items.GetType().InvokeMember("Count", 
														BindingFlags.GetProperty, null, 
														items, null));

				for (int i = 1; i <= count; i++)
				{ 
					item = null;
					try
					{
						item = items.GetType().InvokeMember("Item",  
															BindingFlags.InvokeMethod, null,
															items, new object[] {i});

						string name = Convert.ToString(item.GetType().InvokeMember("Name",  
																	BindingFlags.GetProperty, null, 
																	item, null));
						// Path.GetFileName strips any folder part from the reported Name, so the
						// comparison is made on bare file names.
						if (Globals.CompareADXStrings(Path.GetFileName(name), itemName))
						{
							item.GetType().InvokeMember("Remove", 
														BindingFlags.InvokeMethod, null,
														item, null);
							// Returning right after Remove also avoids indexing a collection whose
							// items have shifted, since count was read before the removal.
							return;
						}
						RemoveItem(item, itemName);
					}
					finally
					{
						if (item != null)
						  Marshal.ReleaseComObject(item);
					}
				}
			}
			finally
			{
				if (items != null)
					Marshal.ReleaseComObject(items);
			}
		}

		/// <summary>
		/// Adds fileName to the first active project and returns just its file name, so
		/// "C:\\work\\Book1.xls" returns "Book1.xls". It returns an empty string when no project is
		/// active. It does not call GetDTE, so DTEObj must already be set, for example by an
		/// earlier ScanDocuments call.
		/// </summary>
		public string AddDocument(string fileName)
		{
			object project = null;			
			object items = null;
			object prItem = null;

			try
			{				
				Array projects = DTEObj.GetType().InvokeMember("ActiveSolutionProjects", 
														 BindingFlags.GetProperty, null, 
														 DTEObj, null) as Array;             
				if (projects.Length == 0)
					return string.Empty;	
	
				project = projects.GetValue(0);
				// Removing an existing item with the same file name first keeps AddFromFile from
				// adding a second entry for it.
				RemoveItem(project, Path.GetFileName(fileName));

				prItem = project.GetType().InvokeMember("ProjectItems",  
															BindingFlags.GetProperty, null, 
															project, null);
				// The returned project item is not used; it is kept only so it can be released in
				// the finally block.
				items = prItem.GetType().InvokeMember("AddFromFile", 
																BindingFlags.InvokeMethod, null,
																prItem, new object[] {fileName});
                
				return Path.GetFileName(fileName);
			}
			finally
			{
				if (items != null)
					Marshal.ReleaseComObject(items);
				if (prItem != null)
					Marshal.ReleaseComObject(prItem);
				if (project != null)
				  Marshal.ReleaseComObject(project);
			}
		}

		/// <summary>
		/// Removes every matching entry that RemoveItem reaches from the first active project,
		/// using the same search as AddDocument. Like AddDocument, it relies on DTEObj being set
		/// already.
		/// </summary>
		public void ExcludeDocument(string fileName)
		{
			object project = null;			

			Array projects = DTEObj.GetType().InvokeMember("ActiveSolutionProjects", 
													 BindingFlags.GetProperty, null, 
													 DTEObj, null) as Array;             
			if (projects.Length == 0)
				return;	
	
			try
			{	
				project = projects.GetValue(0);
				RemoveItem(project, Path.GetFileName(fileName));
			}
			finally
			{
				if (project != null)
					Marshal.ReleaseComObject(project);
			}

		}

		/// <summary>
		/// instance becomes null when the component is not an ADXDocumentModule.
		/// </summary>
		public override void Initialize(IComponent component) 
		{
			instance = component as ADXDocumentModule;
			base.Initialize(component);
		}

		/// <summary>
		/// Looks up the helper COM class by trying three ProgIDs in order; the first one that is
		/// registered wins. It throws if none is registered. A new helper instance is created and
		/// released on every call. The verbs below pass indices 7 through 17, one per control kind.
		/// </summary>
		private string GetTypeName(int index)
		{
			string typeName = "";
			Type type = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (type == null)
				type = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
			if (type == null)
				type = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (type == null)
				throw new Exception("Class DTTools is not registered.");
			object obj = Activator.CreateInstance(type);
			typeName = Convert.ToString(obj.GetType().InvokeMember("GetTypeName",
														BindingFlags.InvokeMethod,
														null,
														obj, new object[]{index}));
			Globals.ReleaseComObject(obj);
			obj = null;
			return typeName;
		}
        
		/// <summary>
		/// Kills every process with the given name that has not already exited. Errors are
		/// swallowed per process, so a process that exits or refuses access in the meantime does
		/// not stop the rest.
		/// </summary>
		public void KillProcess(string processName)    
		{
			System.Diagnostics.Process [] processes = System.Diagnostics.Process.GetProcessesByName(processName);
			for (int i = 0; i < processes.Length; i++)
			{	
				try
				{
					if (!processes[i].HasExited)
					{
						processes[i].Kill();
						processes[i].Close();
					}
				}
				catch {}
			}
		}

		/// <summary>
		/// Shows the control picker and runs the verb for the first selected index, for example 3
		/// for an image or 9 for a text box. Cancel, an empty selection or any index outside 0 to
		/// 10 adds nothing.
		/// </summary>
		protected void OnVerbAddMSFormsControl(object sender, EventArgs e)
		{
			ADXMSFormsControlsForm form = null;
			try
			{
                form = new ADXMSFormsControlsForm();
				if ((form.ShowDialog() == DialogResult.OK) && (form.ControlsView.SelectedIndices.Count > 0))
				{
					switch (form.ControlsView.SelectedIndices[0])
					{
						case 0:
							OnVerbAddCommandButton(this, EventArgs.Empty);
							break;
						case 1:
							OnVerbAddCheckBox(this, EventArgs.Empty);
							break;
						case 2:
							OnVerbAddComboBox(this, EventArgs.Empty);
							break;
						case 3:
							OnVerbAddImage(this, EventArgs.Empty);
							break;
						case 4:
							OnVerbAddLabel(this, EventArgs.Empty);
							break;
						case 5:
							OnVerbAddListBox(this, EventArgs.Empty);
							break;
						case 6:
							OnVerbAddOptionButton(this, EventArgs.Empty);
							break;
						case 7:
							OnVerbAddScrollBar(this, EventArgs.Empty);
							break;
						case 8:
							OnVerbAddSpinButton(this, EventArgs.Empty);
							break;
						case 9:
							OnVerbAddTextBox(this, EventArgs.Empty);
							break;
						case 10:
							OnVerbAddToggleButton(this, EventArgs.Empty);
							break;
					}
				}
			}
			finally
			{
				if (form != null)
					form.Dispose();
			}
		}
		
		/// <summary>
		/// Each add verb follows one pattern. It resolves a type name from the helper by a fixed
		/// index, here 17, and asks the host for that type. It does nothing when the type cannot be
		/// resolved. It creates the component inside a transaction so the creation is a single undo
		/// step, then selects the new component.
		/// </summary>
		protected void OnVerbAddCheckBox(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(17));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsCheckBox..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						// The transaction is committed before the selection changes, so the new
						// component is fully created when it is selected.
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
						  sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern as the check box verb, with helper index 16.
		/// </summary>
		protected void OnVerbAddComboBox(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(16));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsComboBox..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 15; this is the verb the picker runs for index 0.
		/// </summary>
		protected void OnVerbAddCommandButton(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(15));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsCommandButton..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 14.
		/// </summary>
		protected void OnVerbAddImage(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(14));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsImage..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 13.
		/// </summary>
		protected void OnVerbAddLabel(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(13));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsLabelControl..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 12.
		/// </summary>
		protected void OnVerbAddListBox(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(12));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsListBox..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 11.
		/// </summary>
		protected void OnVerbAddOptionButton(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(11));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsOptionButton..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 10.
		/// </summary>
		protected void OnVerbAddScrollBar(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(10));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsScrollBar..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 9.
		/// </summary>
		protected void OnVerbAddSpinButton(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(9));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsSpinButton..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 8.
		/// </summary>
		protected void OnVerbAddTextBox(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(8));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsTextBox..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}

		/// <summary>
		/// Same pattern, with helper index 7; the picker runs this verb for index 10.
		/// </summary>
		protected void OnVerbAddToggleButton(object sender, EventArgs e)
		{
			IDesignerHost host = GetService( typeof ( IDesignerHost ) ) as IDesignerHost;
			if (host != null)
			{
				Type t = host.GetType(GetTypeName(7));
				if (t != null)
				{
					using( DesignerTransaction trans = host.CreateTransaction( "Creating new ObroVik.MSO.ADXMSFormsToggleButton..." ) ) 
					{
						IComponent comp = host.CreateComponent(t);
						trans.Commit();
						ISelectionService sv = GetService( typeof ( ISelectionService ) ) as ISelectionService;
						if( sv != null )
							sv.SetSelectedComponents( new IComponent[] { comp } );
					}
				}
			}
		}
	}

	#endregion
}
