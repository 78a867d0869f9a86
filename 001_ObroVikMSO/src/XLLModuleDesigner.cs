/*
 * A Windows Forms designer for the ADXXLLModule component that gives it two designer verbs and
 * checks names typed into function and parameter descriptors against the code of the project open
 * in Visual Studio. The designer finds its own Visual Studio automation object through the COM
 * Running Object Table in GetDTE, then reads the first active project's code model by late
 * binding. GetExcelFunctionNames walks project items, namespaces and classes, and collects either
 * function names or one function's parameter names from a nested "XLLContainer" type in classes
 * that derive from ADXXLLModule. The scans fill list boxes, and ComponentPropertyChanging uses the
 * same walk to throw when a name is not found or is already in use. Every COM object taken from a
 * collection is released in a finally block after use.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections;
using System.Reflection;

namespace ObroVik.MSO
{
	#region XLLModuleDesigner
	/// <summary>
	/// Designer attached to ADXXLLModule. The constructor can throw, so no designer is created when
	/// the DTTools COM class is missing or reports the value 2.
	/// </summary>
	internal class XLLModuleDesigner : ADXComponentDocumentDesigner
	{
		#region Variables
		/// <summary>
		/// The designed component, cast in Initialize. It is null if the component is not an
		/// ADXXLLModule. ComponentPropertyChanging reads its Container to find other function
		/// descriptors.
		/// </summary>
		private ADXXLLModule instance = null;
		/// <summary>
		/// Kept so that Dispose can remove the same five handlers that Initialize added.
		/// </summary>
		private System.ComponentModel.Design.IComponentChangeService iComponentChangeService = null;
		/// <summary>
		/// Set to a new Guid on each call to Initialize.
		/// </summary>
		private Guid regMenuGroup;
		/// <summary>
		/// Built on the first read of Verbs and returned on every later read.
		/// </summary>
		private DesignerVerbCollection verbCollection = null;
        /// <summary>
        /// The automation object found by GetDTE, or null. GetDTE does not clear it first, so a
        /// call that matches nothing leaves the previous value in place.
        /// </summary>
        private object dteObj = null; 
		#endregion

        #region External functions

        /// <summary>
        /// Win32 import used by GetDTE to enumerate COM objects registered in the Running Object
        /// Table.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int GetRunningObjectTable(int reserved,
            out System.Runtime.InteropServices.ComTypes.IRunningObjectTable prot);

        /// <summary>
        /// Gives GetDTE a bind context, which IMoniker.GetDisplayName needs to build the display
        /// name it compares.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CreateBindCtx(int reserved,
            out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);

        #endregion
		
		#region Constructor
		/// <summary>
		/// Checks that the licensing COM class can be created and does not report 2. Otherwise it
		/// shows an error box and throws before the designer is used.
		/// </summary>
		public XLLModuleDesigner() : base()
		{
			// Three ProgIDs are tried in order, and the first one registered wins. The same probe
			// appears in GetTypeName and IsRegistered.
			Type adxDTTools = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (adxDTTools == null)
				adxDTTools = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
			if (adxDTTools == null)
				adxDTTools = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (adxDTTools == null)
			{
				MessageBox.Show("Class DTTools is not registered.", "ObroVik .NET", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception("Class DTTools is not registered.");
			}
			// A new COM instance is made for each check and released in the finally block, even
			// when the check throws.
			object objDTTools = Activator.CreateInstance(adxDTTools);
			try
			{
				// IsRegistered is called by late binding and its result converted to int. Only 2
				// is rejected here; OnVerbAbout shows 0 and 1 as Registered and Trial.
				if (Convert.ToInt32(objDTTools.GetType().InvokeMember("IsRegistered",
					BindingFlags.InvokeMethod, null, objDTTools, null)) == 2)
				{
                    MessageBox.Show("The trial period of ObroVik .NET is expired.", "ObroVik .NET", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					throw new Exception("ObroVik library is not activated.");
				}
			}
			finally
			{
				// The finally runs after the throw above as well, so the COM reference is not kept
				// when construction fails.
				if (objDTTools != null)
				{
					Globals.ReleaseComObject(objDTTools);
					objDTTools = null;
				}
			}
		}

		#endregion
		
          #region Properties
        /// <summary>
        /// Read-only view of dteObj. It holds a useful value only after GetDTE has run, and each
        /// scan or validation calls GetDTE first.
        /// </summary>
        public object DTEObj
        {
            get
            {
                return this.dteObj;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Sets dteObj to the automation object of the Visual Studio process hosting this code. It
        /// enumerates every moniker in the Running Object Table and takes the first one of two
        /// kinds that matches. The first kind is a DTE moniker whose display name ends with this
        /// process id. The second is a moniker whose display name has a .sln extension and whose
        /// solution's DTE main window is this process's main window.
        /// </summary>
        private void GetDTE()
        {
            IntPtr pntSaveId = IntPtr.Zero;
            System.Runtime.InteropServices.ComTypes.IRunningObjectTable rot;
            System.Runtime.InteropServices.ComTypes.IEnumMoniker monikerTable;
            System.Runtime.InteropServices.ComTypes.IBindCtx ctx;
            string dteName;
            int mainWnd = 0;
            bool useCurrentProcess = false;

            // The HRESULT is ignored; rot is used directly after this call.
            GetRunningObjectTable(0, out rot);

            rot.EnumRunning(out monikerTable);
            monikerTable.Reset();

            System.Runtime.InteropServices.ComTypes.IMoniker[] mkArray = new
                System.Runtime.InteropServices.ComTypes.IMoniker[1];

            // The process id as text, for example "4321". A DTE display name that starts with
            // "!VisualStudio.DTE" and ends in "4321" is taken as this process's object.
            string appName = Process.GetCurrentProcess().Id.ToString();
            try
            {
                // If the main window handle cannot be read, useCurrentProcess makes the first .sln
                // match below be accepted without comparing windows.
                mainWnd = Process.GetCurrentProcess().MainWindowHandle.ToInt32();
            }
            catch
            {
                useCurrentProcess = true;
            }

            // Next returns 0 (S_OK) while it still yields a moniker. Each pass reads one moniker
            // into mkArray[0].
            while (monikerTable.Next(1, mkArray, pntSaveId) == 0)
            {
                CreateBindCtx(0, out ctx);
                mkArray[0].GetDisplayName(ctx, null, out dteName);
                // A direct match returns at once. Solution monikers met earlier in the loop were
                // already rejected, or they would have returned.
                if (dteName.StartsWith("!VisualStudio.DTE") && dteName.EndsWith(appName))
                {
                    rot.GetObject(mkArray[0], out dteObj);
                    return;
                }
                // For a solution entry, Solution.Parent gives the DTE and DTE.MainWindow.HWnd
                // gives its window handle. These are compared with this process's main window so
                // that a solution open in another Visual Studio instance is skipped.
                if (Path.HasExtension(dteName) && Globals.CompareADXStrings(Path.GetExtension(dteName), ".sln"))
                {
                    rot.GetObject(mkArray[0], out dteObj);
                    // dteObj briefly holds the solution object. Parent is read from it as a
                    // late-bound property.
                    object mainWindowObj = dteObj.GetType().InvokeMember("Parent",
                        BindingFlags.GetProperty, null, dteObj, null);
                    object mainWindow = mainWindowObj.GetType().InvokeMember("MainWindow",
                        BindingFlags.GetProperty, null, mainWindowObj, null);
                    int wnd = Convert.ToInt32(mainWindow.GetType().InvokeMember("HWnd",
                        BindingFlags.GetProperty, null, mainWindow, null));
                    // On a match, dteObj is replaced by the DTE (the solution's Parent), so
                    // callers always get a DTE and never a solution.
                    if (mainWnd == wnd || useCurrentProcess)
                    {
                        dteObj = mainWindowObj;
                        return;
                    }
                    // Clears the solution object taken from a different instance before the loop
                    // looks at the next moniker.
                    dteObj = null;
                }
            }
        }
        #endregion
		
		#region Overrides
		/// <summary>
		/// Two verbs: one adds a function category component, and one shows the About form. The
		/// collection is built lazily, and the same instance is returned after that.
		/// </summary>
		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				if(verbCollection == null)
					verbCollection = new DesignerVerbCollection(
						new DesignerVerb[] 
							{
							new DesignerVerb("Add Excel Function Category",
									new System.EventHandler(OnVerbExcelFunctionCategory)),
	                        new DesignerVerb("About...",
	                                new System.EventHandler(OnVerbAbout))
							});
						return verbCollection;
			}
		}

		
		#region Initialize
		/// <summary>
		/// The base class runs first, so GetService can reach the host's services. The five
		/// change-service handlers added here must match the five removed in Dispose.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			this.regMenuGroup = System.Guid.NewGuid();
			// With "as", a non-ADXXLLModule component gives null instead of an exception.
			this.instance = component as ADXXLLModule;
			
			// If the host has no IComponentChangeService, no handlers are added and names typed
			// into descriptors are not checked.
			this.iComponentChangeService = 
				this.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as IComponentChangeService;
			if(iComponentChangeService != null)
			{
				this.iComponentChangeService.ComponentAdding += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdding);
				this.iComponentChangeService.ComponentAdded += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdded);
				this.iComponentChangeService.ComponentChanged += new System.ComponentModel.Design.ComponentChangedEventHandler(this.ComponentPropertyChanged);
				this.iComponentChangeService.ComponentChanging += new System.ComponentModel.Design.ComponentChangingEventHandler(this.ComponentPropertyChanging);
				this.iComponentChangeService.ComponentRemoving += new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoving);
			}
		}
		#endregion
		#endregion
		
		#region GetTypeName
		/// <summary>
		/// Asks DTTools for a type name by index by late binding. If none of the three ProgIDs is
		/// registered it throws, but unlike the constructor it shows no message box.
		/// </summary>
		private string GetTypeName(int index)
		{
			string sRes = "";
			Type adxDTTools = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (adxDTTools == null)
				adxDTTools = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
			if (adxDTTools == null)
				adxDTTools = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (adxDTTools == null)
				throw new Exception("Class DTTools is not registered.");

			object objDTTools = Activator.CreateInstance(adxDTTools);
			// Convert.ToString turns a null COM result into an empty string, so sRes is never
			// null.
			sRes = Convert.ToString(objDTTools.GetType().InvokeMember("GetTypeName",
											BindingFlags.InvokeMethod, null, objDTTools, new object[] {index}));
			Globals.ReleaseComObject(objDTTools);
			objDTTools = null;
			return sRes;
		}
		#endregion
		
		#region GetExcelFunctionNames
		/// <summary>
		/// Adds the Name of each parameter of a code-model function to list, in declaration order.
		/// Items are read with 1-based indexes, as code-model collections need, so j runs from 1 to
		/// Count.
		/// </summary>
		private void ProcessParameters(object memberObj, ArrayList list)
		{
			string sRes;
			object parameter = null;
			object parameters = null;
			
			try
			{
				parameters = memberObj.GetType().InvokeMember("Parameters",
					BindingFlags.GetProperty, null, memberObj, null);
				int c = Convert.ToInt32(parameters.GetType().InvokeMember("Count",
							BindingFlags.GetProperty, null, parameters, null));
				// A Count of 0 adds nothing. Each parameter object is released in its own finally
				// block before the next one is read.
				for (int j = 1; j <= c; j++)
				{
					parameter = null;
					try
					{
						parameter = parameters.GetType().InvokeMember("Item",
							BindingFlags.InvokeMethod, null, parameters, new object[] { j });
						sRes = Convert.ToString(parameter.GetType().InvokeMember("Name",
							BindingFlags.GetProperty, null, parameter, null));
						list.Add(sRes);
					}
					finally
					{
						if (parameter != null)
							Marshal.ReleaseComObject(parameter);
					}
				}
			}
			finally
			{
				if (parameters != null)
					Marshal.ReleaseComObject(parameters);
			}
		}

		/// <summary>
		/// Returns true when classObj, or any of its bases through recursion, resolves to baseType
		/// or a subclass of it. Any exception in the walk is swallowed, and the result is false.
		/// </summary>
		private bool ProcessBases(object classObj, Type baseType)
		{
			Type obj;
			int c;
			string sRes;
			vsCMElement kind;
			object _base = null;
			object bases = null;

			try
			{
				bases = classObj.GetType().InvokeMember("Bases",
					BindingFlags.GetProperty, null, classObj, null);
				c = Convert.ToInt32(bases.GetType().InvokeMember("Count",
													BindingFlags.GetProperty, null, bases, null));
				for (int j = 1; j <= c; j++)
				{
					_base = null;
					try
					{
						_base = bases.GetType().InvokeMember("Item",
														BindingFlags.InvokeMethod, null, bases, new object[] { j });
						kind = (vsCMElement) Convert.ToInt32(_base.GetType().InvokeMember("Kind",
						            BindingFlags.GetProperty, null, _base, null));
						// Only class bases and VC bases are followed. Interfaces and other kinds
						// in Bases are skipped.
						if (kind == vsCMElement.vsCMElementClass || kind == vsCMElement.vsCMElementVCBase)
				        {
							sRes = Convert.ToString(_base.GetType().InvokeMember("FullName",
																 BindingFlags.GetProperty, null, _base, null));
							// C++ code models give scope with "::". For example
							// "ObroVik::MSO::ADXXLLModule" becomes "ObroVik.MSO.ADXXLLModule"
							// before it is resolved.
							sRes = sRes.Replace("::", ".");
							// A name with no dot is assumed to live in ObroVik.MSO. For example
							// "ADXXLLModule" becomes "ObroVik.MSO.ADXXLLModule" and can then
							// resolve against this assembly.
							if (sRes.IndexOf(".") == -1)
								sRes = "ObroVik.MSO." + sRes;
							// throwOnError false gives null instead of an exception, and
							// ignoreCase true matches names regardless of case.
							obj = Type.GetType(sRes, false, true);
							// A name that resolves decides the result for that base, with no
							// further recursion. A name that does not resolve, such as a user
							// class in the project, is walked through its own Bases until a
							// resolvable ancestor is found.
							if (obj != null)
							{
								if (obj.IsSubclassOf(baseType) || obj.Equals(baseType))
								{
									return true;
								}
							}
							else if(ProcessBases(_base, baseType))
								{
									return true;
								}
								
						}
						
					}
					finally
					{
						if (_base != null)
							Marshal.ReleaseComObject(_base);
					}
				}
			}
			catch {}
			finally
			{
				if (bases != null)
					Marshal.ReleaseComObject(bases);
			}
			
			return false;
		}

		/// <summary>
		/// Only for classes that derive from baseType: finds the child named "XLLContainer" and
		/// looks at its members. These must be public, shared functions whose FunctionKind has the
		/// function bit. With an empty functionName it adds every such name to fxList. Otherwise it
		/// adds the parameter names of the first member whose name matches.
		/// </summary>
		private void ProcessClass(object _class, string functionName, ArrayList fxList, Type baseType)
		{
			string sRes;
			vsCMAccess access;
			object children;
			object child = null;
			int kindFunction;
			int val = Convert.ToInt32(_class.GetType().InvokeMember("Access",
											 BindingFlags.GetProperty, null, _class, null));
										 
			// The base test is made first, so classes unrelated to ADXXLLModule are never opened.
			if (ProcessBases(_class, baseType))
			{
				vsCMElement kind;
				object members;
				object member = null;
				int memCnt;
				
				children = _class.GetType().InvokeMember("Children",
						   BindingFlags.GetProperty, null, _class, null);
				int c = Convert.ToInt32(children.GetType().InvokeMember("Count",
					     BindingFlags.GetProperty, null, children, null));
				for (int i = 1; i <= c; i++)
				{
					child = null;
					try
					{
						child = children.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
								null, children, new object[] {i});
						sRes = Convert.ToString(child.GetType().InvokeMember("Name",
							BindingFlags.GetProperty, null, child, null));
						// Only the first child with this name is used, because of the break after
						// its members are processed.
						if (Globals.CompareADXStrings(sRes, "XLLContainer"))
						{
							members = child.GetType().InvokeMember("Members", BindingFlags.GetProperty, null, child, null);
							memCnt = Convert.ToInt32(members.GetType().InvokeMember("Count",
	                                         BindingFlags.GetProperty, null, members, null));
	                        for(int j = 1; j <= memCnt; j++)
	                        {
								member = null;
	                        	try
	                        	{
		                    		member = members.GetType().InvokeMember("Item",
						                BindingFlags.InvokeMethod, null, members, new object[] {j});
						  			kind = (vsCMElement) Convert.ToInt32(member.GetType().InvokeMember("Kind",
										BindingFlags.GetProperty, null, member, null));
									// Kind, Access and FunctionKind are late-bound integers cast
									// to the local enums below and compared to them.
									if (kind == vsCMElement.vsCMElementFunction)
									{
										access = (vsCMAccess) Convert.ToInt32(member.GetType().InvokeMember("Access",
															  BindingFlags.GetProperty, null, member, null));
										if (access == vsCMAccess.vsCMAccessPublic)
										{
											bool isShared = Convert.ToBoolean(member.GetType().InvokeMember(
																"IsShared", BindingFlags.GetProperty, null, member, null));
										    if (isShared)
										    {
												/*Get Function Kind */												   
												kindFunction = Convert.ToInt32(member.GetType().InvokeMember("FunctionKind",
														BindingFlags.GetProperty, null, member, null));
												// FunctionKind is a bit set. For example 128|2048 =
												// 2176 gives 2176 & 128 = 128 and passes, while a
												// Sub (64) gives 0 and is skipped.
												if ((kindFunction & (int)vsCMFunction.vsCMFunctionFunction) == (int)vsCMFunction.vsCMFunctionFunction)
												{
													sRes = Convert.ToString(member.GetType().InvokeMember("Name",
														BindingFlags.GetProperty, null, member, null));
													// An empty name means list mode. A non-empty name
													// means the list gets only that function's
													// parameters, and the break ends the member loop
													// after the finally releases the member.
													if (functionName == string.Empty)
														fxList.Add(sRes);
													else if (Globals.CompareADXStrings(functionName, sRes, false))
													{
														ProcessParameters(member, fxList);
														break;
													}
												}
										    }
										}
									}		
								}
								finally
								{
									if (member != null)
										Marshal.ReleaseComObject(member);
								}
							}
							// Stops the child loop once the XLLContainer child has been handled.
							break;
						}
					}
					finally
					{
						if (child != null)
							Marshal.ReleaseComObject(child);
					}
				}
			}
		}

		/// <summary>
		/// Recurses through the namespace's members. Classes go to ProcessClass and nested
		/// namespaces come back here, so any nesting depth is covered; all other kinds are ignored.
		/// </summary>
		private void ProcessNamespace(object _namespace, string functionName, ArrayList fxList, Type baseType)
		{
			vsCMElement kind;
			object members = null;
			object member = null;
			try
			{
				members = _namespace.GetType().InvokeMember("Members",
					BindingFlags.GetProperty, null, _namespace, null);
				int elCnt = Convert.ToInt32(members.GetType().InvokeMember("Count",
										 BindingFlags.GetProperty, null, members, null));
				for(int i = 1; i <= elCnt; i++)
				{
					member = null;
					try
					{
						member = members.GetType().InvokeMember("Item",
							 BindingFlags.InvokeMethod, null, members, new object[] {i});
						kind = (vsCMElement) Convert.ToInt32(member.GetType().InvokeMember("Kind",
							BindingFlags.GetProperty, null, member, null));
						// No default case: interfaces, enums, structs and other element kinds add
						// nothing.
						switch (kind)
						{
							case vsCMElement.vsCMElementClass:
								ProcessClass(member, functionName, fxList, baseType);
								break;
							case vsCMElement.vsCMElementNamespace:
								ProcessNamespace(member, functionName, fxList, baseType);
								break;
						}		
					}
					finally
					{
						if (member != null)
							Marshal.ReleaseComObject(member);
					}
				}
			}
			finally
			{
				if (members != null)
					Marshal.ReleaseComObject(members);
			}
		}

		/// <summary>
		/// Fills fxList from every code file under rootObj, which can be a project or a project
		/// item with a ProjectItems property. The meaning of functionName is the same as in
		/// ProcessClass. Exceptions from the late-bound calls are not caught here and reach the
		/// caller.
		/// </summary>
		private void GetExcelFunctionNames(object rootObj, Type baseType, string functionName, ArrayList fxList)
		{
			int res, count, i;
			string sRes;
			vsCMElement kind;
			object _object = null;
			object projectItem = null;
		    object projectItems = null;
			object element = null;
			object elements = null;
			
			try
			{
				projectItems = rootObj.GetType().InvokeMember("ProjectItems",
					BindingFlags.GetProperty, null, rootObj, null);		
				count = Convert.ToInt32(projectItems.GetType().InvokeMember("Count",
									BindingFlags.GetProperty, null, projectItems, null));
				for(res = 1; res <= count; ++res)
				{
					projectItem = null;
					_object = null;
					elements = null;
					try
					{
						projectItem = projectItems.GetType().InvokeMember("Item",
							BindingFlags.InvokeMethod, null, projectItems, new object[] {res});
						// FileCodeModel is null for items without code, such as folders. Those
						// items are searched recursively through their own ProjectItems, which is
						// how subfolders are reached.
						_object = projectItem.GetType().InvokeMember("FileCodeModel",
							BindingFlags.GetProperty, null, projectItem, null);
						// Only top-level code elements of the file are looked at here; namespaces
						// and classes nested further are reached through ProcessNamespace.
						if (_object != null)
						{
							elements = _object.GetType().InvokeMember("CodeElements",
								BindingFlags.GetProperty, null, _object, null);
							int elCnt = Convert.ToInt32(elements.GetType().InvokeMember("Count",
										BindingFlags.GetProperty, null, elements, null));
							for(i = 1; i <= elCnt; i++)
							{
								element = null;
								try
								{
									element = elements.GetType().InvokeMember("Item",
													BindingFlags.InvokeMethod, null, elements, new object[] {i});
									kind = (vsCMElement) Convert.ToInt32(element.GetType().InvokeMember("Kind",
										BindingFlags.GetProperty, null, element, null));
									switch (kind)
									{
										case vsCMElement.vsCMElementClass:
											ProcessClass(element, functionName, fxList, baseType);
											break;
										case vsCMElement.vsCMElementNamespace:
											ProcessNamespace(element, functionName, fxList, baseType);
											break;
									}		
								}
								finally
								{
									if (element != null)
										Marshal.ReleaseComObject(element);
								}
							}
							
						}
						else
							GetExcelFunctionNames(projectItem, baseType,
										functionName, fxList);
					}
					finally
					{
						// The release in this finally block runs on every item. These variables
						// are cleared at the start of each iteration before reuse.
						if (elements != null)
							Marshal.ReleaseComObject(elements);
						if (_object != null)
							Marshal.ReleaseComObject(_object);
						if (projectItem != null)
							Marshal.ReleaseComObject(projectItem);
					}

				}
			}
			finally
			{
				if (projectItems != null)
					Marshal.ReleaseComObject(projectItems);
			}
		}
		#endregion
		
		#region Scan
		/// <summary>
		/// Adds every public shared function name found in XLLContainer types of the first active
		/// project to listBox. Items already in the list box are kept. The call throws if no
		/// matching Visual Studio process is found, and it returns quietly when no project is
		/// active.
		/// </summary>
		public void ScanFunctions(ListBox listBox)
		{
			object currentProjectObj = null;
			
            // GetDTE runs on every scan, so a newly opened solution is picked up.
            GetDTE();
            if (DTEObj == null)
            {
                throw new ApplicationException("Error: The active process of Visual Studio is not found.");
            }
            // Only projects.GetValue(0), the first active project, is scanned below.
            Array projects = DTEObj.GetType().InvokeMember("ActiveSolutionProjects",
                    BindingFlags.GetProperty, null, DTEObj, null) as Array;
            if (projects.Length == 0)
            {
                    return;
            }
            
			try
			{
				ArrayList excelFuncList = new ArrayList();
				// BeginUpdate is called inside try, so every exit path below, including the early
				// return and a swallowed error, reaches EndUpdate in the finally.
				currentProjectObj = projects.GetValue(0);
				listBox.BeginUpdate();
				string projKind = Convert.ToString(currentProjectObj.GetType().InvokeMember("Kind",
						BindingFlags.GetProperty, null, currentProjectObj, null));
				// A project whose Kind equals this fixed GUID string is not scanned, and the list
				// box is left unchanged.
				if (Globals.CompareADXStrings(projKind, "{656346D9-4656-40DA-A068-22D5425D4639}"))
					return;
				GetExcelFunctionNames(currentProjectObj, typeof(ADXXLLModule), string.Empty, excelFuncList);
				// Names are added in the order the walk finds them: project items, then code
				// elements, then container members.
				for (int i = 0; i < excelFuncList.Count; i++)
				{
					listBox.Items.Add((string) excelFuncList[i]);
				}
			}
			catch {}
			finally
			{
				// Runs on every exit from the try, so the list box redraws again.
				listBox.EndUpdate();
				if (currentProjectObj != null)
					Marshal.ReleaseComObject(currentProjectObj);
			}
		}

		/// <summary>
		/// Same flow as ScanFunctions, but with a function name, so listBox gets that function's
		/// parameter names instead. An unknown name adds nothing.
		/// </summary>
		public void ScanParameters(ListBox listBox, string functionName)
		{
			object currentProjectObj = null;
            
            GetDTE();
            if (DTEObj == null)
            {
                throw new ApplicationException("Error: The active process of Visual Studio is not found.");
            }
            Array projects = DTEObj.GetType().InvokeMember("ActiveSolutionProjects",
                    BindingFlags.GetProperty, null, DTEObj, null) as Array;
            if (projects.Length == 0)
            {
                    return;
            }
            
			try
			{
				ArrayList paramList = new ArrayList();
				currentProjectObj = projects.GetValue(0);
				listBox.BeginUpdate();
				string projKind = Convert.ToString(currentProjectObj.GetType().InvokeMember("Kind",
						BindingFlags.GetProperty, null, currentProjectObj, null));
				if (Globals.CompareADXStrings(projKind, "{656346D9-4656-40DA-A068-22D5425D4639}"))
					return;
				// The non-empty functionName switches the walk into parameter mode.
				GetExcelFunctionNames(currentProjectObj, typeof(ADXXLLModule),
						functionName, paramList);
				for (int i = 0; i < paramList.Count; i++)
				{
					listBox.Items.Add((string) paramList[i]);
				}
			}
			catch {}
			finally
			{
				listBox.EndUpdate();
				if (currentProjectObj != null)
					Marshal.ReleaseComObject(currentProjectObj);
			}
		}

		#endregion
		
		#region IComponentChangeService EventHandler Procedures
		/// <summary>
		/// Checks a new FunctionName or ParameterName before it is stored. It throws when the name
		/// is not in the project's code or is already used. The exception leaves this handler and
		/// reaches the code that raised the change notification.
		/// </summary>
		protected virtual void ComponentPropertyChanging(object sender, System.ComponentModel.Design.ComponentChangingEventArgs e)
		{
			if (e.Component is ADXExcelFunctionDescriptor)
			{
				if (Globals.CompareADXStrings(e.Member.Name, "FunctionName"))
				{
					ADXExcelFunctionDescriptorEditor edit = null;
					ADXForCheckingPurposesConverter conv = null;
					try
					{
						string sFunctionName = string.Empty;
						edit = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(
							typeof(System.Drawing.Design.UITypeEditor)) as ADXExcelFunctionDescriptorEditor;
						conv = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter
							as ADXForCheckingPurposesConverter;
                  
						// The editor's pending value takes priority over the converter's, which is
						// read only when the editor gave nothing. If both are empty, no check is
						// made.
						if (edit != null && edit.NewValue != string.Empty)
						{
							sFunctionName = edit.NewValue;
						}
						if (sFunctionName == string.Empty && conv != null)
						{
							sFunctionName = conv.NewValue;
						}
						// Each check reads the project again through GetDTE, so it uses the
						// current code, not a cached list.
						if (sFunctionName != string.Empty)
						{
							GetDTE();
                            if (DTEObj == null)
                            {
                                throw new ApplicationException("Error: The active process of Visual Studio is not found.");
                            }
					        object projObj = null;

					        Array projects = dteObj.GetType().InvokeMember("ActiveSolutionProjects",
                    					BindingFlags.GetProperty, null, dteObj, null) as Array;
				            if (projects.Length == 0)
				            {
							    return;
				            }
							try
							{
								projObj = projects.GetValue(0);
								string projKind = Convert.ToString(projObj.GetType().InvokeMember("Kind",
										BindingFlags.GetProperty, null, projObj, null));
								// For the excluded project Kind nothing is checked, and any name
								// is accepted.
								if (!Globals.CompareADXStrings(projKind, "{656346D9-4656-40DA-A068-22D5425D4639}"))
								{
									bool nameExists = false;
									ArrayList funcNameList = new ArrayList();
									// Errors in the walk are swallowed here, so a failed walk
									// leaves the list empty and the name is then reported as not
									// existing.
									try
									{
										GetExcelFunctionNames(projObj, typeof(ADXXLLModule),
													string.Empty, funcNameList);
									}
									catch{}
									for(int j = 0; j < funcNameList.Count; j++)
									{
										if (Globals.CompareADXStrings((string) funcNameList[j], sFunctionName, false))
										{
											nameExists = true;
											break;
										}
									}
									if (!nameExists)
										throw new System.ApplicationException("A function with the '"
											+ sFunctionName + "' name doesn't exist in the 'XLLContainer' class.");
									// Other function descriptors in the module's container are
									// compared, and e.Component itself is skipped, so keeping a
									// descriptor's own name passes.
									for(int j = 0; j < instance.Container.Components.Count; j++)
									{
										if (instance.Container.Components[j] is  ADXExcelFunctionDescriptor)
										{
											ADXExcelFunctionDescriptor func = instance.Container.Components[j]
												as ADXExcelFunctionDescriptor;
											if (!func.Equals(e.Component) && Globals.CompareADXStrings(func.FunctionName, sFunctionName, false))
												throw new System.ApplicationException("A function with the '"
													+ sFunctionName + "' name was already added to the XLLModule.");
										}
									}
								}
								
							}
							finally
							{
								if (projObj != null)
									Marshal.ReleaseComObject(projObj);
							}
						}
					}
					finally
					{
						// The pending values are cleared on every exit, including throws, so the
						// next change does not reuse this value.
						if (edit != null)
							edit.NewValue = string.Empty;
						if (conv != null)
							conv.NewValue = string.Empty;
					}
				}
			}
			else if (e.Component is  ADXExcelParameterDescriptor)
			{
				// Parameter names are checked against the parameters of the function named by the
				// owning function descriptor. This part has no catch, so errors from the walk
				// leave the handler.
				if (Globals.CompareADXStrings(e.Member.Name, "ParameterName"))
				{
					ADXExcelParameterDescriptorEditor edit = null;
					ADXForCheckingPurposesConverter conv = null;
					try
				    {
                    
						string sParamName = string.Empty;
						edit = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(
							typeof(System.Drawing.Design.UITypeEditor)) as ADXExcelParameterDescriptorEditor;
						conv = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter
							as ADXForCheckingPurposesConverter;                    
						if (edit != null && edit.NewValue != string.Empty)
						{
							sParamName = edit.NewValue;
						}
						if (sParamName == string.Empty && conv != null)
						{
							sParamName = conv.NewValue;
						}
						if (sParamName != string.Empty)
						{
                            GetDTE();
                            if (DTEObj == null)
                            {
                                throw new ApplicationException("Error: The active process of Visual Studio is not found.");
                            }

                            object projObj = null;

                            Array projects = dteObj.GetType().InvokeMember("ActiveSolutionProjects",
                    					BindingFlags.GetProperty, null, dteObj, null) as Array;
				            if (projects.Length == 0)
				            {
							    return;
				            }
							try
							{
								projObj = projects.GetValue(0);
								string projKind = Convert.ToString(projObj.GetType().InvokeMember("Kind",
										BindingFlags.GetProperty, null, projObj, null));
								if (!Globals.CompareADXStrings(projKind, "{656346D9-4656-40DA-A068-22D5425D4639}"))
								{
									bool nameExists = false;
									ArrayList paramNameList = new ArrayList();
									// The owner's FunctionName selects which function's parameters
									// GetExcelFunctionNames returns.
									string sFunctionName = (e.Component as ADXExcelParameterDescriptor).Collection.Owner.FunctionName;
									GetExcelFunctionNames(projObj, typeof(ADXXLLModule),
												sFunctionName, paramNameList);
									for(int j = 0; j < paramNameList.Count; j++)
									{
										if (Globals.CompareADXStrings((string) paramNameList[j], sParamName, false))
										{
											nameExists = true;
											break;
										}
									}
									if (!nameExists)
										throw new System.ApplicationException("A parameter with the '"
											+ sParamName + "' name doesn't exist in the '" + sFunctionName +  "' function.");
									ADXExcelFunctionDescriptor funcDesc = (e.Component as ADXExcelParameterDescriptor).Collection.Owner;
									// Every descriptor in the owner's ParameterDescriptors is
									// compared with the new name.
									for (int j = 0; j < funcDesc.ParameterDescriptors.Count; j++)
									{
										ADXExcelParameterDescriptor item = funcDesc.ParameterDescriptors[j];
										if (Globals.CompareADXStrings(item.ParameterName, sParamName, false))
											throw new System.ApplicationException("A parameter with the '"
												+ sParamName + "' name was already added to the collection.");
									}
								}
								
							}
							finally
							{
								if (projObj != null)
									Marshal.ReleaseComObject(projObj);
							}
						}
					}
					finally
					{
						if (edit != null)
							edit.NewValue = string.Empty;
						if (conv != null)
							conv.NewValue = string.Empty;
					}
				}
			}
		}
		#endregion
		
		#region Verb Click Procedures
		/// <summary>
		/// Creates an ADXExcelFunctionCategory through the designer host, selects it, and sets its
		/// CategoryName to the name the host gave its site. Nothing happens if the host or the type
		/// cannot be found.
		/// </summary>
		protected void OnVerbExcelFunctionCategory(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
			if (host != null)
			{
				Type categoryType = host.GetType("ObroVik.MSO.ADXExcelFunctionCategory");
				if (categoryType != null)
				{
					// Creating the component inside a designer transaction puts it into the host
					// as one undoable unit.
					using (DesignerTransaction t = host.CreateTransaction("Creating a new ObroVik.MSO.ADXExcelFunctionCategory..."))
					{
						IComponent comp = host.CreateComponent(categoryType);
						t.Commit();
						ISelectionService selectionService = (ISelectionService)this.GetService(typeof(System.ComponentModel.Design.ISelectionService));
						if (selectionService != null)
						{
							selectionService.SetSelectedComponents(new IComponent[] { comp });
						}

						ADXExcelFunctionCategory excelFunctionCategory = (ADXExcelFunctionCategory) comp;
						// Site is set by CreateComponent, so Site.Name is the name the host
						// generated for the new component.
						excelFunctionCategory.CategoryName = excelFunctionCategory.Site.Name;
					} 
				}
			}
		}

		#region IsRegistered
		/// <summary>
		/// Returns the raw DTTools IsRegistered value. It throws when none of the three ProgIDs is
		/// registered.
		/// </summary>
		private int IsRegistered()
		{
			int isRegistered = 0;
			Type adxDTTools = Globals.GetTypeFromProgID("ADXUtils.DTTools", false);
			if (adxDTTools == null)
				adxDTTools = Globals.GetTypeFromProgID("ADXVCSUtils.DTTools", false);
			if (adxDTTools == null)
				adxDTTools = Globals.GetTypeFromProgID("ADXVBUtils.DTTools", false);
			if (adxDTTools == null)
				throw new Exception("Class DTTools is not registered.");
			object objDTTools = Activator.CreateInstance(adxDTTools);
			isRegistered = Convert.ToInt32(objDTTools.GetType().InvokeMember("IsRegistered",
				BindingFlags.InvokeMethod, null, objDTTools, null)); 
			Globals.ReleaseComObject(objDTTools);
			objDTTools = null;
			return isRegistered;
		}
		#endregion
		     
		/// <summary>
		/// Shows the About form as a modal dialog. The licensing status is set for 0 and 1, and the
		/// form's own Status is kept for any other value.
		/// </summary>
		protected void OnVerbAbout(object sender, EventArgs e)
		{
			ObroVik.MSO.About obj = new About();
			if (obj != null)
			{
				int isRegistered = this.IsRegistered();
				if (isRegistered == 0)
					obj.Status = "Registered";
				else if (isRegistered == 1)
					obj.Status = "Trial";
				// ShowDialog forms are not disposed when closed, so Dispose is called after the
				// dialog returns.
				obj.ShowDialog();
				obj.Dispose();
			}
		}
		#endregion
		
		#region IComponentChangeService EventHandler Procedures
		/// <summary>
		/// These four handlers are subscribed in Initialize but have empty bodies here. They are
		/// protected virtual, so a derived designer can override them.
		/// </summary>
		protected virtual void ComponentPropertyChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
		}
		
		protected virtual void ComponentRemoving(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
		}
		
		protected virtual void ComponentAdding(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
		}
		
		protected virtual void ComponentAdded(object sender, System.ComponentModel.Design.ComponentEventArgs e)
		{
		}
		#endregion
		
		/// <summary>
		/// Removes the five handlers that Initialize added. A new delegate with the same target and
		/// method equals the one that was added, so the removal works.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(this.iComponentChangeService != null)
				{
					// The handlers are removed in a different order than they were added. Only the
					// set of handlers must match.
					this.iComponentChangeService.ComponentChanged -= new System.ComponentModel.Design.ComponentChangedEventHandler(this.ComponentPropertyChanged);
					this.iComponentChangeService.ComponentChanging -= new System.ComponentModel.Design.ComponentChangingEventHandler(this.ComponentPropertyChanging);
					this.iComponentChangeService.ComponentAdding -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdding);
					this.iComponentChangeService.ComponentAdded -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentAdded);
					this.iComponentChangeService.ComponentRemoving -= new System.ComponentModel.Design.ComponentEventHandler(this.ComponentRemoving);
				}
			}

			base.Dispose(disposing);
		}

        #region Types
        /// <summary>
        /// Access values as integers, compared with late-bound Access results. They work as bit
        /// flags; for example ProjectOrProtected 12 is Project 4 | Protected 8.
        /// </summary>
        private enum vsCMAccess
        {
            vsCMAccessAssemblyOrFamily = 64,
            vsCMAccessDefault = 32,
            vsCMAccessPrivate = 2,
            vsCMAccessProject = 4,
            vsCMAccessProjectOrProtected = 12,
            vsCMAccessProtected = 8,
            vsCMAccessPublic = 1,
            vsCMAccessWithEvents = 128,
        }

        /// <summary>
        /// Element kind values, compared with late-bound Kind results in the walk: Class 1,
        /// Function 2, Namespace 5 and VCBase 37.
        /// </summary>
        private enum vsCMElement
        {
            vsCMElementAssignmentStmt = 16,
            vsCMElementAttribute = 7,
            vsCMElementClass = 1,
            vsCMElementDeclareDecl = 24,
            vsCMElementDefineStmt = 25,
            vsCMElementDelegate = 9,
            vsCMElementEnum = 10,
            vsCMElementEvent = 38,
            vsCMElementEventsDeclaration = 22,
            vsCMElementFunction = 2,
            vsCMElementFunctionInvokeStmt = 14,
            vsCMElementIDLCoClass = 33,
            vsCMElementIDLImport = 31,
            vsCMElementIDLImportLib = 32,
            vsCMElementIDLLibrary = 34,
            vsCMElementImplementsStmt = 18,
            vsCMElementImportStmt = 35,
            vsCMElementIncludeStmt = 27,
            vsCMElementInheritsStmt = 17,
            vsCMElementInterface = 8,
            vsCMElementLocalDeclStmt = 13,
            vsCMElementMacro = 29,
            vsCMElementMap = 30,
            vsCMElementMapEntry = 36,
            vsCMElementModule = 39,
            vsCMElementNamespace = 5,
            vsCMElementOptionStmt = 19,
            vsCMElementOther = 0,
            vsCMElementParameter = 6,
            vsCMElementProperty = 4,
            vsCMElementPropertySetStmt = 15,
            vsCMElementStruct = 11,
            vsCMElementTypeDef = 26,
            vsCMElementUDTDecl = 23,
            vsCMElementUnion = 12,
            vsCMElementUsingStmt = 28,
            vsCMElementVariable = 3,
            vsCMElementVBAttributeGroup = 21,
            vsCMElementVBAttributeStmt = 20,
            vsCMElementVCBase = 37,
        }

        /// <summary>
        /// Function kind bits. ProcessClass tests only the Function bit (128) with a mask, so
        /// combined values still match.
        /// </summary>
        private enum vsCMFunction
        {
            vsCMFunctionComMethod = 65536,
            vsCMFunctionConstant = 8192,
            vsCMFunctionConstructor = 1,
            vsCMFunctionDestructor = 512,
            vsCMFunctionFunction = 128,
            vsCMFunctionInline = 32768,
            vsCMFunctionOperator = 1024,
            vsCMFunctionOther = 0,
            vsCMFunctionPropertyAssign = 32,
            vsCMFunctionPropertyGet = 2,
            vsCMFunctionPropertyLet = 4,
            vsCMFunctionPropertySet = 8,
            vsCMFunctionPure = 4096,
            vsCMFunctionPutRef = 16,
            vsCMFunctionShared = 16384,
            vsCMFunctionSub = 64,
            vsCMFunctionTopLevel = 256,
            vsCMFunctionVirtual = 2048,
        }

        /// <summary>
        /// Type reference kinds, kept with the other code-model enums in this class.
        /// </summary>
        private enum vsCMTypeRef
        {
            vsCMTypeRefOther = 0,
            vsCMTypeRefCodeType = 1,
            vsCMTypeRefArray = 2,
            vsCMTypeRefVoid = 3,
            vsCMTypeRefPointer = 4,
            vsCMTypeRefString = 5,
            vsCMTypeRefObject = 6,
            vsCMTypeRefByte = 7,
            vsCMTypeRefChar = 8,
            vsCMTypeRefShort = 9,
            vsCMTypeRefInt = 10,
            vsCMTypeRefLong = 11,
            vsCMTypeRefFloat = 12,
            vsCMTypeRefDouble = 13,
            vsCMTypeRefDecimal = 14,
            vsCMTypeRefBool = 15,
            vsCMTypeRefVariant = 16,
        }

        #endregion
	}
	#endregion
}
