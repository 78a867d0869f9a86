/*
 * Acts as a component-designer root for the add-in container: it adds designer verbs that create
 * command bars, shortcuts and ribbon components, and it keeps the components in the container
 * consistent with one another. On construction it loads a COM helper by one of three ProgIDs and
 * refuses to build the designer when the helper is missing or its IsRegistered call returns 2.
 * Initialize subscribes five handlers to the component change service, and Dispose removes the
 * same five. The handlers react to adds, removes and property changes: they clear or reset image
 * references, push a Ribbons value down through nested controls, and reject duplicate tags and ids
 * or replace them. Separately, GetDTE finds the IDE automation object through the Running Object
 * Table, and the project and item lookups must run after it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;
using System.IO;
using System.Drawing;

namespace ObroVik.MSO
{
	/// <summary>
	/// Designer for the container component; most of its state is set in Initialize and GetDTE and
	/// is read by the event handlers and helper methods.
	/// </summary>
	internal class AddinContainerDesigner: ADXComponentDocumentDesigner
	{
		#region --- Variables ---
		/// <summary>
		/// The component being designed, captured in Initialize; every handler scans
		/// instance.Container.Components, so the handlers assume Initialize has already run.
		/// </summary>
		Component instance;
		/// <summary>
		/// Kept so that Dispose can unsubscribe from the same service instance that Initialize
		/// subscribed to.
		/// </summary>
		IComponentChangeService iComponentChangeService;
		/// <summary>
		/// Built on first access to Verbs and then reused for the rest of this designer's life.
		/// </summary>
		DesignerVerbCollection verbCollection;
		/// <summary>
		/// Result slot for GetFullItemName: it is reset to empty on each call and filled by
		/// ProcessItems when a matching item is found.
		/// </summary>
		string itemFullName = string.Empty;
		#endregion
		/// <summary>
		/// Set only by GetDTE; GetProjectFullName and GetActiveDocument throw while it is null.
		/// </summary>
		private object dteObj;
		/// <summary>
		/// Re-entrancy guard for ComponentPropertyChanged, because the property writes made there
		/// raise ComponentChanged again.
		/// </summary>
		private bool locked;
		/// <summary>
		/// Set by ComponentPropertyChanging on each change notification, so it reflects only the
		/// most recent change.
		/// </summary>
		protected bool changingHandled;

		/// <summary>
		/// Throwing from the constructor stops the designer from being created, so a missing helper
		/// or an IsRegistered result of 2 blocks design-time use.
		/// </summary>
		public AddinContainerDesigner()
		{
			// The ProgIDs are tried in this fixed order, and the first one that resolves to a type
			// is used.
			Type oType = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (oType == null)
				oType = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
            if (oType == null)
                oType = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (oType == null)
			{
				MessageBox.Show("Class DTTools is not registered.", 
					"ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				throw new Exception("Class DTTools is not registered.");
			}
			// The helper object is released in the finally block below, so it is freed even when
			// the registration check throws.
			object obj = Activator.CreateInstance(oType);
			try
			{
				// The COM method is called late-bound by name, and its result is converted to int:
				// 2 aborts construction, and any other value lets it continue.
				if (Convert.ToInt32(obj.GetType().InvokeMember("IsRegistered",
					BindingFlags.InvokeMethod, null, obj, null)) == 2)
				{
					MessageBox.Show("The trial period of ObroVik .NET is expired.", 
						"ObroVik .NET", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					throw new Exception("ObroVik library is not activated.");
				}
			}
			finally
			{
                if (obj != null)
                {
                    Globals.ReleaseComObject(obj);
                    obj = null;
                }
            }
		}

        public string ItemFullName { get { return itemFullName; } }

		public object DTEObj { get { return dteObj; } }

		/// <summary>
		/// Walks the Running Object Table and leaves in dteObj the automation object that belongs
		/// to this process, if one is found.
		/// </summary>
		internal void GetDTE()
		{
			IntPtr Monikers = IntPtr.Zero;
			IRunningObjectTable rot;
			IEnumMoniker monikers;
			IBindCtx bindContext;

			string myProcessID;
            string monikerDisplayName;
            int handle = 0;
			
			// The Running Object Table lists every registered running COM object on the machine,
			// so the loop below has to filter its entries.
			Win32.GetRunningObjectTable(0, out rot);
			rot.EnumRunning(out monikers);
			monikers.Reset();

            IMoniker[] names = new IMoniker[1];
            bool thereAreNoWindows = false;

            // The process id is compared as a string because the IDE's moniker display name ends
            // with the id of the process that owns it.
            myProcessID = Process.GetCurrentProcess().Id.ToString();
            try
            {
                // If reading the handle throws, thereAreNoWindows is set, and the first solution
                // moniker reached in the loop is then accepted whatever its window.
                handle = Process.GetCurrentProcess().MainWindowHandle.ToInt32();
            }
            catch
            {
                thereAreNoWindows = true;
            }
			// Next returns 0 (S_OK) while it still yields a moniker, and passing a zero pointer
			// for the fetched count is allowed when one item is requested.
			while(monikers.Next(1, names, Monikers) == 0)
			{
				Win32.CreateBindCtx(0, out bindContext);
                // The display name decides which of the two match rules below applies to this
                // moniker.
                names[0].GetDisplayName(bindContext, null, out monikerDisplayName);
				// dteObj is overwritten for every moniker visited, so after the loop it holds the
				// matched object or, if nothing matched, the last object read.
				rot.GetObject(names[0], out dteObj);
                
                // Direct match: the moniker's display name starts with the DTE prefix and ends
                // with this process's id, for example a name ending in "1234" when the current
                // process id is 1234.
                if (monikerDisplayName.StartsWith("!VisualStudio.DTE") &&
                    monikerDisplayName.EndsWith(myProcessID))
                {
                    rot.GetObject(names[0], out dteObj);
                    break;
                }

                // Fallback match: a moniker named after a .sln file is a solution object, and its
                // Parent is the DTE that owns it.
                if (Path.HasExtension(monikerDisplayName) && 
                    Globals.CompareADXStrings(Path.GetExtension(monikerDisplayName), ".sln"))
                {
                    // Parent, MainWindow and HWnd are read late-bound through reflection, so none
                    // of these types needs to be referenced at compile time.
                    object dte = dteObj.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, dteObj, null);
                    object mw = dte.GetType().InvokeMember("MainWindow", BindingFlags.GetProperty, null, dte, null);
                    int hWnd = Convert.ToInt32(mw.GetType().InvokeMember("HWnd", BindingFlags.GetProperty, null, mw, null));
                    // The DTE is accepted only when its main window is this process's main window,
                    // which keeps the designer from binding to another IDE instance that has a
                    // solution open.
                    if (handle == hWnd || thereAreNoWindows)
                    {
                        dteObj = dte;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the ProjectItems tree below rootObj for an item whose file name
        /// equals itemName; the first file path of a match goes to itemFullName.
        /// </summary>
        private void ProcessItems(object rootObj, string itemName)
        {
            object projectItem = null;
            object projectItems = null;
            try
            {
                projectItems = rootObj.GetType().InvokeMember("ProjectItems", BindingFlags.GetProperty, null, rootObj, null);
                int count = Convert.ToInt32(projectItems.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, projectItems, null));
                // COM automation collections are 1-based, so i runs from 1 to Count inclusive; an
                // empty collection skips the loop.
                for (int i = 1; i <= count; i++)
                {
                    projectItem = null;
                    try
                    {
                        // Item is called as a method with a 1-based index, and each item is
                        // released in the finally block once it has been checked and its children
                        // searched.
                        projectItem = projectItems.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, projectItems, new object[] { i });
                        string sItemName = Convert.ToString(projectItem.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, projectItem, null));
                        // Only the file-name part of the item's Name is compared, so a Name that
                        // carries a folder path can still match a bare itemName.
                        if (Globals.CompareADXStrings(Path.GetFileName(sItemName), itemName))
                        {
                            // FileNames takes a 1-based index, and 1 asks for the item's first
                            // file path.
                            itemFullName = Convert.ToString(projectItem.GetType().InvokeMember("FileNames", BindingFlags.GetProperty, null, projectItem, new object[] { 1 }));
                            break;
                        }
                        // On a match the break skips this call and leaves the loop at the current
                        // level only, while the recursive calls further up continue with their
                        // remaining items.
                        ProcessItems(projectItem, itemName);
                    }
                    finally
                    {
                        if (projectItem != null)
                        {
                            Marshal.ReleaseComObject(projectItem);
                        }
                    }
                }
            }
            finally
            {
                if (projectItems != null)
                {
                    Marshal.ReleaseComObject(projectItems);
                }
            }
        }

        /// <summary>
        /// Looks up itemName inside the first active project only; it depends on GetDTE having set
        /// DTEObj, and it leaves ItemFullName empty when there is no project or no match.
        /// </summary>
        public void GetFullItemName(string itemName)
		{
            object selectedItem = null;
            itemFullName = string.Empty;

            // ActiveSolutionProjects is read late-bound and cast to Array; the project selected in
            // the IDE is element 0.
            Array activeSolutions = DTEObj.GetType().
                InvokeMember("ActiveSolutionProjects", BindingFlags.GetProperty, null, DTEObj, null) as Array;

            // With no active project, the method returns before any COM object is acquired, so
            // nothing needs to be released.
            if (activeSolutions.Length == 0)
                return;
            try
            {                
                // The project is released in the finally block after ProcessItems has finished
                // with it, whether or not a match was found.
                selectedItem = activeSolutions.GetValue(0);
                ProcessItems(selectedItem, itemName);
            }
            finally
            {
                if (selectedItem != null)
                {
                    Marshal.ReleaseComObject(selectedItem);
                }
            }
        }

        /// <summary>
        /// Returns the full path of the first active project, or an empty string when there is
        /// none; it throws when GetDTE has not found a DTE.
        /// </summary>
        public string GetProjectFullName()
		{
            object activeProject = null;
            string projectFullName;
            if (DTEObj == null)
                throw new ApplicationException("Error: The active process of Visual Studio is not found.");

            Array activeProjects = DTEObj.GetType().
                InvokeMember("ActiveSolutionProjects", BindingFlags.GetProperty, null, DTEObj, null) as Array;

            // An empty selection returns early, so the finally block below runs only when a
            // project has actually been fetched.
            if (activeProjects.Length == 0)
                return string.Empty;
            try
            {
                activeProject = activeProjects.GetValue(0);
                projectFullName = Convert.ToString(activeProject.GetType().
                    InvokeMember("FullName", BindingFlags.GetProperty, null, activeProject, null));
            }
            finally
            {
                if (activeProject != null)
                {
                    Marshal.ReleaseComObject(activeProject);
                }
            }
			return projectFullName;
		}
        
        /// <summary>
        /// Returns the full path of the IDE's active document, read late-bound; it throws when
        /// DTEObj is null, and the document object is released in the finally block.
        /// </summary>
        public string GetActiveDocument()
        {
            object oActiveDocument = null;
            string docFullName;
            if (DTEObj == null)
                throw new ApplicationException("Error: The active process of Visual Studio is not found.");

            try
            {
                oActiveDocument = DTEObj.GetType().
                    InvokeMember("ActiveDocument", BindingFlags.GetProperty, null, DTEObj, null);

                docFullName = Convert.ToString(oActiveDocument.GetType().
                    InvokeMember("FullName", BindingFlags.GetProperty, null, oActiveDocument, null));
            }
            finally
            {
                if (oActiveDocument != null)
                {
                    Marshal.ReleaseComObject(oActiveDocument);
                }
            }
            return docFullName;
        }

		/// <summary>
		/// Verb list shown on the design surface; it is built once, and later reads return the
		/// cached collection.
		/// </summary>
		public override DesignerVerbCollection Verbs 
		{
			get
			{	
				if (verbCollection == null)
				{
                    // The eleven slots are filled as indices 0 to 5 and then shortCount + 2 to
                    // shortCount + 6; with shortCount 4 that gives 6 to 10, so the array has no
                    // gaps.
                    int verbCount = 11;
					int shortCount = 4;

					DesignerVerb[] verbs = new DesignerVerb[verbCount];
					verbs[0] = new DesignerVerb("Add Command Bar",
						new EventHandler(OnVerbAddCommandBar));
					verbs[1] = new DesignerVerb("Add Explorer Command Bar",
						new EventHandler(OnVerbAddOlExplorerCommandBar));
					verbs[2] = new DesignerVerb("Add Inspector Command Bar",
						new EventHandler(OnVerbAddOlInspectorCommandBar));
					verbs[3] = new DesignerVerb("Add Built-in Control",
						new EventHandler(OnVerbAddBuiltInControl));
					verbs[4] = new DesignerVerb("Add Keyboard Shortcut",
						new EventHandler(OnVerbAddShortcut));
					verbs[5] = new DesignerVerb("Add Outlook Bar Shortcut",
						new EventHandler(OnVerbAddOlShortcut));
					// The ribbon verbs and About come after the six command-bar and shortcut
					// verbs, in the order in which they are listed here.
					verbs[shortCount + 2] = new DesignerVerb("Add Ribbon Tab",
						new EventHandler(OnVerbAddRibbonTab));
                    verbs[shortCount + 3] = new DesignerVerb("Add Ribbon Command",
                        new EventHandler(OnVerbAddRibbonCommand));
                    verbs[shortCount + 4] = new DesignerVerb("Add Ribbon Quick Access Toolbar",
                        new EventHandler(OnVerbAddRibbonQAT));
                    verbs[shortCount + 5] = new DesignerVerb("Add Ribbon Office Menu",
                        new EventHandler(OnVerbAddRibbonOfficeMenu));
                    verbs[shortCount + 6] = new DesignerVerb("About...",
						new EventHandler(OnVerbAbout));
					// The verb order fixed by the array is the order in which the design surface
					// lists the verbs.
					verbCollection = new DesignerVerbCollection(verbs);
				}
				return verbCollection;
			}
		}

		/// <summary>
		/// Runs base initialization first and then wires the change handlers; if the service is
		/// unavailable, none of the consistency handlers below ever runs.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			instance = component as Component;
			// Dispose must remove exactly these five subscriptions from this same service
			// instance.
			iComponentChangeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
			if (iComponentChangeService != null)
			{
				iComponentChangeService.ComponentAdding += 
					new ComponentEventHandler(ComponentAdding);
                iComponentChangeService.ComponentAdded += 
					new ComponentEventHandler(ComponentAdded);
                iComponentChangeService.ComponentChanged += 
					new ComponentChangedEventHandler(ComponentPropertyChanged);
				iComponentChangeService.ComponentChanging += 
					new ComponentChangingEventHandler(ComponentPropertyChanging);
                iComponentChangeService.ComponentRemoving += 
					new ComponentEventHandler(ComponentRemoving);
			}
		}

		# region --- Verbs -----------------------
		/// <summary>
		/// Asks the COM helper for a type name by numeric index, using the same three-ProgID lookup
		/// as the constructor; the returned name is resolved through the designer host by the verb
		/// handlers.
		/// </summary>
		private string GetTypeName(int index)
		{
			string typeName = "";
			Type oType = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (oType == null)
				oType = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
            if (oType == null)
                oType = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (oType == null)
			{
				throw new Exception("Class DTTools is not registered.");
			}
			object obj = Activator.CreateInstance(oType);
			// Calls GetTypeName late-bound with the index as its only argument and converts the
			// result to a string.
			typeName = Convert.ToString(obj.GetType().InvokeMember("GetTypeName",
				BindingFlags.InvokeMethod, null, obj, new object[]{index}));
			Globals.ReleaseComObject(obj);
			obj = null;
			return typeName;
		}
		/// <summary>
		/// Creates a command bar inside a designer transaction, names it after its site, commits,
		/// and then selects it; nothing happens if the host or the type cannot be found.
		/// </summary>
		protected void OnVerbAddCommandBar(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType(GetTypeName(1)); // ADXCommandBar
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							   "Creating new ObroVik.MSO.ADXCommandBar...")
						) 
					{
						IComponent component = host.CreateComponent(type);
						// CommandBarName is found through TypeDescriptor and set only when it
						// exists and is a string; the value is the site name the host assigned.
						PropertyDescriptor cBarName = 
							TypeDescriptor.GetProperties(component)["CommandBarName"];
						if (cBarName != null)
						{
							if (cBarName.PropertyType == typeof(string))
							{
								cBarName.SetValue(component, component.Site.Name);
							}
						}

						// Committing before selection means the selection service is given a
						// component that is already part of the container.
						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});
					}
				}
			}
		}
		/// <summary>
		/// Works like OnVerbAddCommandBar, but also sets the component's Temporary property to true
		/// when it exists and is a bool.
		/// </summary>
		protected void OnVerbAddOlExplorerCommandBar(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType(GetTypeName(2)); // ADXOlExplorerCommandBar
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							 "Creating new ObroVik.MSO.ADXOlExplorerCommandBar...")
						  ) 
					{
						IComponent component = host.CreateComponent(type);
						PropertyDescriptor cBarName = 
							TypeDescriptor.GetProperties(component)["CommandBarName"];
						if (cBarName != null)
						{
							if (cBarName.PropertyType == typeof(string))
							{
								cBarName.SetValue(component, component.Site.Name);
							}
						}
						// The variable cBarName is reused to hold the Temporary descriptor; the
						// type check keeps SetValue from receiving a bool for a property of
						// another type.
						cBarName = TypeDescriptor.GetProperties(component)["Temporary"];
						if (cBarName != null)
						{
							if (cBarName.PropertyType == typeof(bool))
							{
								cBarName.SetValue(component, true);
							}
						}

						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});
					}
				}
			}
		}
		/// <summary>
		/// Same sequence as the Explorer variant: CommandBarName is set from the site name,
		/// Temporary is set to true, the transaction commits, and the component is selected.
		/// </summary>
		protected void OnVerbAddOlInspectorCommandBar(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType(GetTypeName(3)); // ADXOlInspectorCommandBar
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							 "Creating new ObroVik.MSO.ADXOlInspectorCommandBar...")
						 ) 
					{
						IComponent component = host.CreateComponent(type);
						PropertyDescriptor cBarName = 
							TypeDescriptor.GetProperties(component)["CommandBarName"];
						if (cBarName != null)
						{
							if (cBarName.PropertyType == typeof(string))
							{
								cBarName.SetValue(component, component.Site.Name);
							}
						}
						cBarName = TypeDescriptor.GetProperties(component)["Temporary"];
						if (cBarName != null)
						{
							if (cBarName.PropertyType == typeof(bool))
							{
								cBarName.SetValue(component, true);
							}
						}
						
						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});
					}
				}
			}
		}
		/// <summary>
		/// Creates and selects the component type that the helper maps to index 4, without setting
		/// any property.
		/// </summary>
		protected void OnVerbAddBuiltInControl(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType(GetTypeName(4)); // ADXBuiltInControl
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							   "Creating new ObroVik.MSO.ADXBuiltInControl...")
						) 
					{
						IComponent component = host.CreateComponent(type);
						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});
					}
				}
			}
		}
		/// <summary>
		/// Creates and selects the component type that the helper maps to index 18, without setting
		/// any property.
		/// </summary>
		protected void OnVerbAddShortcut(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType(GetTypeName(18)); // ADXShortcut
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							   "Creating new ObroVik.MSO.ADXShortcut...")
						) 
					{
						IComponent component = host.CreateComponent(type);
						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});
					}
				}
			}
		}
		/// <summary>
		/// Creates and selects the component type that the helper maps to index 19, without setting
		/// any property.
		/// </summary>
		protected void OnVerbAddOlShortcut(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType(GetTypeName(19)); // ADXOlBarShortcutManager
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							   "Creating new ObroVik.MSO.ADXOlBarShortcutManager...")
						) 
					{
						IComponent component = host.CreateComponent(type);
						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});
					}
				}
			}
		}

        /// <summary>
        /// Sets a new ribbon component's Caption to the given name; the verb handlers pass the
        /// component's site name.
        /// </summary>
        private void SetRibbonDefault(IADXRibbonComponent ribbonControl, string name)
        {
            ribbonControl.Caption = name;
        }

		/// <summary>
		/// Ribbon verbs resolve their types by fixed names instead of through the helper, and they
		/// set the caption only after the commit and the selection.
		/// </summary>
		protected void OnVerbAddRibbonTab(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (host != null)
			{
				Type type = host.GetType("ObroVik.MSO.ADXRibbonTab");
				if (type != null)
				{
					using (DesignerTransaction transaction = host.CreateTransaction(
							   "Creating a new ObroVik.MSO.ADXRibbonTab...")
						) 
					{
						IComponent component = host.CreateComponent(type);
						transaction.Commit();

						// Select the new component
						ISelectionService selectionService = 
							(ISelectionService)this.GetService(typeof(ISelectionService));
						if (selectionService != null)
							selectionService.SetSelectedComponents(new IComponent[]{component});

                        // The as-cast relies on the created type implementing IADXRibbonComponent,
                        // because SetRibbonDefault reads from its argument without a null check.
                        SetRibbonDefault(component as IADXRibbonComponent, component.Site.Name);
					}
				}
			}
		}
        /// <summary>
        /// Same pattern as OnVerbAddRibbonTab, applied to the ribbon command type.
        /// </summary>
        protected void OnVerbAddRibbonCommand(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                Type type = host.GetType("ObroVik.MSO.ADXRibbonCommand");
                if (type != null)
                {
                    using (DesignerTransaction transaction = host.CreateTransaction(
                               "Creating a new ObroVik.MSO.ADXRibbonCommand...")
                        )
                    {
                        IComponent component = host.CreateComponent(type);
                        transaction.Commit();

                        // Select the new component
                        ISelectionService selectionService =
                            (ISelectionService)this.GetService(typeof(ISelectionService));
                        if (selectionService != null)
                            selectionService.SetSelectedComponents(new IComponent[] { component });

                        SetRibbonDefault(component as IADXRibbonComponent, component.Site.Name);
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for the quick access toolbar type; ComponentAdding rejects the add if a
        /// component with the same XmlType is already present.
        /// </summary>
        protected void OnVerbAddRibbonQAT(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                Type type = host.GetType("ObroVik.MSO.ADXRibbonQAT");
                if (type != null)
                {
                    using (DesignerTransaction transaction = host.CreateTransaction(
                               "Creating a new ObroVik.MSO.ADXRibbonQAT...")
                        )
                    {
                        IComponent component = host.CreateComponent(type);
                        transaction.Commit();

                        // Select the new component
                        ISelectionService selectionService =
                            (ISelectionService)this.GetService(typeof(ISelectionService));
                        if (selectionService != null)
                            selectionService.SetSelectedComponents(new IComponent[] { component });

                        SetRibbonDefault(component as IADXRibbonComponent, component.Site.Name);
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern for the office menu type; like the toolbar, ComponentAdding allows only one
        /// component per XmlType.
        /// </summary>
        protected void OnVerbAddRibbonOfficeMenu(object sender, EventArgs e)
        {
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            if (host != null)
            {
                Type type = host.GetType("ObroVik.MSO.ADXRibbonOfficeMenu");
                if (type != null)
                {
                    using (DesignerTransaction transaction = host.CreateTransaction(
                               "Creating a new ObroVik.MSO.ADXRibbonOfficeMenu...")
                        )
                    {
                        IComponent component = host.CreateComponent(type);
                        transaction.Commit();

                        // Select the new component
                        ISelectionService selectionService =
                            (ISelectionService)this.GetService(typeof(ISelectionService));
                        if (selectionService != null)
                            selectionService.SetSelectedComponents(new IComponent[] { component });

                        SetRibbonDefault(component as IADXRibbonComponent, component.Site.Name);
                    }
                }
            }
        }

		/// <summary>
		/// Returns the helper's raw IsRegistered value; it throws when none of the three ProgIDs is
		/// registered.
		/// </summary>
		private int IsRegistered()
		{
			int result = 0;
			Type oType = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (oType == null)
				oType = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
            if (oType == null)
                oType = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (oType == null)
			{
				throw new Exception("Class DTTools is not registered.");
			}
			object obj = Activator.CreateInstance(oType);
			result = Convert.ToInt32(obj.GetType().InvokeMember("IsRegistered",
				BindingFlags.InvokeMethod, null, obj, null));

			Globals.ReleaseComObject(obj);
			obj = null;

			return result;
		}
		/// <summary>
		/// Shows the About dialog modally and disposes it once the dialog closes.
		/// </summary>
		protected virtual void OnVerbAbout(object sender, EventArgs e)
		{	
			About aboutForm = new About();
			if (aboutForm != null)
			{
				int registered = IsRegistered();
				// The value 0 shows "Registered" and 1 shows "Trial"; any other value leaves the
				// dialog's status as the dialog sets it.
				switch (registered)
				{
					case 0: aboutForm.Status = "Registered"; break;
					case 1: aboutForm.Status = "Trial"; break;
				}
				aboutForm.ShowDialog();
				aboutForm.Dispose();
			}
		}
		#endregion

		/// <summary>
		/// Resets changingHandled on each change notification and sets it to true only when a
		/// member of a command bar is changing.
		/// </summary>
		protected virtual void ComponentPropertyChanging(object sender, ComponentChangingEventArgs e)
		{ 
			changingHandled = false;
			if (e.Member != null)
				if (e.Component is ADXCommandBar)
				{
					changingHandled = true;
				}
		}

		/// <summary>
		/// Repairs dependent state after property changes: image indexes after an ImageList edit,
		/// Ribbons values down the control tree, and uniqueness of ribbon Tag values.
		/// </summary>
		protected virtual void ComponentPropertyChanged(object sender, ComponentChangedEventArgs e)
		{
			if (e.Component is System.Windows.Forms.ImageList)
			{
				// Every button and ribbon component bound to the changed ImageList is checked, and
				// an Image index that is now beyond the list is reset to -1.
				for (int j = 0; j < instance.Container.Components.Count; j++)
				{
					IComponent c = instance.Container.Components[j];
					if (c is ADXCommandBarButton)
					{
						ADXCommandBarButton c1 = c as ADXCommandBarButton;
						// Example: if the list drops to 3 images, a button with Image 5 gets -1,
						// while a button with Image 2 keeps its index.
						if ((c1.ImageList != null) && (e.Component.Equals(c1.ImageList)))
							if (c1.Image >= c1.ImageList.Images.Count) c1.Image = -1;
					}
                    else if (c is IADXRibbonComponent)
                    {
                        IADXRibbonComponent c1 = c as IADXRibbonComponent;
                        if ((c1.ImageList != null) && (e.Component.Equals(c1.ImageList)))
                            if (c1.Image >= c1.ImageList.Images.Count) c1.Image = -1;
                    }
				}
			}
            else if (e.Component is IADXRibbonComponent)
            {
                // A change to Ribbons is copied to every nested control; the locked guard stops
                // the writes made by UpdateRibbonsProperty from re-entering this branch.
                if (Globals.CompareADXStrings(e.Member.Name, "Ribbons"))
                {
                    if (!locked)
                    {
                        locked = true;
                        try
                        {
                            IADXRibbonComponent ribbonComponent = e.Component as IADXRibbonComponent;
                            if (ribbonComponent.Controls != null)
                            {
                                // Ribbons is propagated only when the component has a Controls
                                // collection; a leaf component needs nothing more.
                                UpdateRibbonsProperty(ribbonComponent.Controls, ribbonComponent.Ribbons);
                            }
                        }
                        finally
                        {
                            locked = false;
                        }
                    }
                }
                else if (Globals.CompareADXStrings(e.Member.Name, "Tag"))
                {
                    if (!locked)
                    {
                        // The duplicate check is skipped while locked is set, so the revert made
                        // below does not trigger a second check.
                        for (int j = 0; j < instance.Container.Components.Count; j++)
                        {
                            IComponent c = instance.Container.Components[j];
                            // Tag values must be unique across ribbon components, except 0, which
                            // any number of components may share; the casts assume Tag and its new
                            // value are ints.
                            if ((c is IADXRibbonComponent) &&
                                !c.Equals(e.Component) && (int)e.NewValue != 0 && (int)e.NewValue == (c as IADXRibbonComponent).Tag)
                            {
                                locked = true;
                                try
                                {
                                    MessageBox.Show("The '" + e.NewValue.ToString() + "' tag has already been defined in the module.",
                                       "Properties Window", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    // Example: when a second component is given Tag 7 and another
                                    // component already has 7, the message is shown and Tag goes
                                    // back to its old value through the descriptor, so the
                                    // designer records the change.
                                    TypeDescriptor.GetProperties(e.Component)["Tag"].SetValue(e.Component, e.OldValue);
                                }
                                finally
                                {
                                    locked = false;
                                }
                                break;
                            }
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Recursively writes value into the Ribbons property of every control and of that
        /// control's own controls, depth-first.
        /// </summary>
        private void UpdateRibbonsProperty(ADXRibbonControlCollection collection, ADXRibbons value)
        {
            for (int j = 0; j < collection.Count; j++)
            {
                TypeDescriptor.GetProperties(collection[j])["Ribbons"].SetValue(collection[j], value);
                // Only controls whose AsRibbon.Controls is not null are descended into, which ends
                // the recursion at leaf controls.
                if (collection[j].AsRibbon.Controls != null)
                { 
                    UpdateRibbonsProperty(collection[j].AsRibbon.Controls, value);
                }
            }
        }

		/// <summary>
		/// When an ImageList is being removed, every button or ribbon component that points to it
		/// has its ImageList cleared so no reference to the removed list remains.
		/// </summary>
		protected virtual void ComponentRemoving(object sender, ComponentEventArgs e)
		{
			if (e.Component is System.Windows.Forms.ImageList)
			{
				for (int j = 0; j < instance.Container.Components.Count; j++)
				{
					IComponent c = instance.Container.Components[j];
					if (c is ADXCommandBarButton)
					{
						ADXCommandBarButton c1 = c as ADXCommandBarButton;
						// The reference is compared with Equals against the component being
						// removed, so image lists that are not being removed are left alone.
						if ((c1.ImageList != null) && (e.Component.Equals(c1.ImageList)))
							c1.ImageList = null;
					}
                    else if (c is IADXRibbonComponent)
                    {
                        IADXRibbonComponent c1 = c as IADXRibbonComponent;
                        if ((c1.ImageList != null) && (e.Component.Equals(c1.ImageList)))
                            c1.ImageList = null;
                    }
				}
			}
		}
		
		/// <summary>
		/// Throwing here cancels the add. Rejected are app-events components, anything whose
		/// ToString text contains "ADXControlAdapter", and a second qat or officeMenu ribbon
		/// component.
		/// </summary>
		protected virtual void ComponentAdding(object sender, ComponentEventArgs e)
		{
            if (e.Component is ADXBaseAppEvents)
            {
                throw new Exception("It isn't possible to place the ObroVik.MSO.ADXBaseAppEvents based components here!");
            }
            else if (Globals.IndexOfADXString(e.Component.ToString(), "ADXControlAdapter") >= 0)
            {
                throw new Exception("It isn't possible to place the ADXControlAdapter based components here!");
            }
            else if (e.Component is IADXRibbonComponent)
			{
                // The count remains 0 for any XmlType other than qat or officeMenu, so only those
                // two types are limited.
                int qatOrOfficeMenuCount = 0;
                string xmlType = (e.Component as IADXRibbonComponent).XmlType;
                // Example: adding an officeMenu component while one officeMenu component is
                // already in the container makes the count 1 and the add is rejected.
                if (Globals.CompareADXStrings(xmlType, "qat") || Globals.CompareADXStrings(xmlType, "officeMenu"))
				{
	                for (int j = 0; j < instance.Container.Components.Count; j++)
	                {
		                IComponent c = instance.Container.Components[j];
		                if ((c is IADXRibbonComponent) && Globals.CompareADXStrings(xmlType, (c as IADXRibbonComponent).XmlType))
                            qatOrOfficeMenuCount++;
	                }
				}

                // Any single match rejects the add, so the container holds at most one component
                // of each of these two XmlTypes.
                if (qatOrOfficeMenuCount > 0)
                    throw new Exception("This components is already added.");	
			}
		}
		
		/// <summary>
		/// Resolves identity clashes after an add, for example when a component is pasted: it
		/// regenerates duplicate command-bar tags or control tags, and it creates an Id for a
		/// ribbon component that has none.
		/// </summary>
		protected virtual void ComponentAdded(object sender, ComponentEventArgs e)
		{
			if (e.Component is ADXCommandBar)
			{
				ADXCommandBar c1 = e.Component as ADXCommandBar;
				string cTag = c1.CommandBarTag;
				for (int j = 0; j < instance.Container.Components.Count; j++)
				{
					IComponent c = instance.Container.Components[j];
					// Only the first clash found matters: the new bar gets a fresh GUID tag and
					// its CommandBarName is reset to its site name, and the scan stops.
					if ((c is ADXCommandBar) && (!c.Equals(c1)) && (Globals.CompareADXStrings(cTag, (c as ADXCommandBar).CommandBarTag)))
					{
						// A fresh GUID makes the tag distinct from every existing tag, so the loop
						// does not need to check it again.
						c1.CommandBarTag = System.Guid.NewGuid().ToString();
						c1.CommandBarName = c1.Site.Name;
						break;
					}
				}
			}
			else
			{
				if (e.Component is ADXCommandBarControl)
				{
					ADXCommandBarControl c2 = e.Component as ADXCommandBarControl;
					string cTag = c2.ControlTag;
					for (int j = 0; j < instance.Container.Components.Count; j++)
					{
						IComponent c = instance.Container.Components[j];
						// Controls are handled the same way as bars, except that only ControlTag
						// is replaced and the caption or name is kept.
						if ((c is ADXCommandBarControl) && (!c.Equals(c2)) && (Globals.CompareADXStrings(cTag, (c as ADXCommandBarControl).ControlTag)))
						{
							c2.ControlTag = System.Guid.NewGuid().ToString();
							break;
						}
					}
				}
                else
                {
                    if (e.Component is IADXRibbonComponent)
                    {
                        IADXRibbonComponent c2 = e.Component as IADXRibbonComponent;
                        // An Id that is already set is kept unchanged; only an empty Id is
                        // generated.
                        if (c2.Id == string.Empty)
                        {
                            // Example: a ADXRibbonTab gets "adxRibbonTab_" followed by
                            // the GUID's 32 hex digits. The braces and hyphens of the "B" format
                            // are stripped below, so the Id holds only letters, digits and
                            // underscores.
                            c2.Id = c2.GetType().Name.Replace("ADX", "adx") + "_" + System.Guid.NewGuid().ToString("B");
                            // The Replace calls remove the hyphens and braces of the "B" format
                            // one kind of character at a time.
                            c2.Id = c2.Id.Replace("-", string.Empty);
                            c2.Id = c2.Id.Replace("{", string.Empty);
                            c2.Id = c2.Id.Replace("}", string.Empty);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Unsubscribes the handlers only when disposing is true, and always calls base.Dispose
		/// last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (iComponentChangeService != null)
				{
				    // A newly created delegate removes the earlier subscription because delegates
				    // compare equal by target and method.
				    iComponentChangeService.ComponentChanged -= 
					    new ComponentChangedEventHandler(ComponentPropertyChanged);
					iComponentChangeService.ComponentChanging -= 
						new ComponentChangingEventHandler(ComponentPropertyChanging);
					iComponentChangeService.ComponentAdding -= 
						new ComponentEventHandler(ComponentAdding);
					iComponentChangeService.ComponentRemoving -= 
						new ComponentEventHandler(ComponentRemoving);
                    iComponentChangeService.ComponentAdded -=
                        new ComponentEventHandler(ComponentAdded);
				}
			}
			base.Dispose(disposing);
		}
	}
}
