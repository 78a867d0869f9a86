/*
 * Gives a sheet module's designer access to a workbook through late-bound COM automation of the
 * spreadsheet application. It fills list boxes with embedded control names, custom document
 * property names and values, and worksheet names, and it checks values typed into the module's
 * properties. Each scan, and each check that needs the workbook, follows one sequence: attach to a
 * running instance with GetActiveObject or create one, find the workbook among the open ones with
 * FindDocument or open it, and read what is needed through InvokeMember. Finally blocks then close
 * a workbook the method opened, quit an instance it created and release each reference. The
 * workbook path comes from ItemFullName, which is read after the base scan methods or after GetDTE
 * and GetFullItemName, and the component is held in instance from Initialize onward.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {

#region MSFormsExcelDesigner
/// <summary>
/// Designer for ADXExcelSheetModule components. It reaches a workbook by automating the running
/// application or a new instance of it, both to fill pick lists and to check typed values of the
/// module's Document, PropertyId, PropertyValue and Worksheet properties.
/// </summary>
internal class MSFormsExcelDesigner : MSFormsDesigner {
	/// <summary>
	/// Set in Initialize by a cast that yields null for any other component type.
	/// ScanMSFormsControls and the change checks dereference it without a null check, so it must
	/// hold the sheet module before they run.
	/// </summary>
	private ADXExcelSheetModule instance = null;
	/// <summary>
	/// Built on the first read of Verbs and then reused, so every read returns the same collection
	/// with the same four handlers.
	/// </summary>
	private System.ComponentModel.Design.DesignerVerbCollection verbCollection;

	public MSFormsExcelDesigner() : base() {}
	public override System.ComponentModel.Design.DesignerVerbCollection Verbs {	
		get {
			// The null test limits construction to the first read.
			if (verbCollection == null) {						
				verbCollection = new System.ComponentModel.Design.DesignerVerbCollection(new System.ComponentModel.Design.DesignerVerb[] {		
					new System.ComponentModel.Design.DesignerVerb("Add MSForms Control", new EventHandler(OnVerbAddMSFormsControl)),
					new System.ComponentModel.Design.DesignerVerb("Add CommandBar", new EventHandler(OnVerbAddCommandBar)),
					new System.ComponentModel.Design.DesignerVerb("Add Built-in Control", new EventHandler(OnVerbAddBuiltInControl)),
					new System.ComponentModel.Design.DesignerVerb("About...", new EventHandler(OnVerbAbout))
				});
			}
			return verbCollection;
		}
	}

	public override void Initialize(IComponent component) {			
		// The cast runs before base.Initialize, so instance is already assigned while the base
		// class initializes.
		this.instance = component as ADXExcelSheetModule;
		base.Initialize(component);
	}

	/// <summary>
	/// Searches an automation collection such as Workbooks for the item whose FullName matches
	/// docFullName under Globals.CompareADXStrings, indexing from 1 to Count because the collection
	/// is 1-based. The match is returned still referenced, and the caller must release it; each
	/// item read but not returned is released here. Items whose access throws are skipped. Null
	/// comes back when Count is 0 or nothing matches.
	/// </summary>
	internal override object FindDocument(object collection, string docFullName) {
		int nWorkbooks = 0;				
		object wk = null;
		bool found = false;			
		string wkFullName = String.Empty;

		// Read outside the loop's try, so a failure to get Count propagates to the caller; every
		// caller here wraps FindDocument in its own try.
		nWorkbooks = Convert.ToInt32(collection.GetType().InvokeMember("Count", BindingFlags.GetProperty,	null, collection, null));			
		for (int i = 1; i <= nWorkbooks; i++) {
			// Reset on each pass so that, if Item throws, the finally block does not release the
			// previous iteration's item a second time.
			wk = null;
			try {
				wk = collection.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, collection, new object[] { i });				
				wkFullName = Convert.ToString(wk.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, wk, null));				
				if (Globals.CompareADXStrings(wkFullName, docFullName)) {
					// found is set before the return because the finally block still runs on
					// return and must leave the matched item unreleased for the caller.
					found = true;
					return wk;
				}
			}
			catch {}
			finally {
				if (wk != null && !found)
					Marshal.ReleaseComObject(wk);
			}
		}
		return null;
	}

	/// <summary>
	/// Lists in listBox the Name of each embedded control on the module's worksheet whose OLE
	/// ProgId gives Globals.IndexOfADXString a result other than -1 for the control's
	/// version-independent ProgID. It returns quietly when the module has no document name or no
	/// worksheet. It throws ApplicationException when the workbook path, the application or the
	/// worksheet can't be found.
	/// </summary>
	public override void ScanMSFormsControls(ListBox listBox, ADXMSFormsControl control) {						
		if (this.instance.GetDocumentName() == String.Empty)
			return;
		
		if (this.instance.Worksheet == String.Empty)
			return;

		// ItemFullName is read right after the base scan; an empty value is reported as the
		// document not being found.
		base.ScanMSFormsControls(listBox, control);
		if (ItemFullName == String.Empty)
			throw new ApplicationException("Error: The '" + instance.GetDocumentName() + "' document is not found.");

		// Checked before any automation object is requested, so a missing application fails with a
		// clear message instead of an automation error.
		if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaExcel))
			throw new ApplicationException("Error: Microsoft Excel application is not installed.");		
		
		int i, n;
		string element, excelProgID;
		object shp, ctrl, wk, oleFormat, application, wbs, wks, shps, ms, host;
		bool fNewInstance, fOpen;
		
		// Every automation reference starts null so the finally block releases only those actually
		// obtained. fNewInstance starts true and is cleared only when a running instance is found.
		element = String.Empty;
		fNewInstance = true;
		fOpen = false;
		application = null;
		wk = null;
		wbs = null;
		wks = null;
		shps = null;
		shp = null;
		ctrl = null;
		oleFormat = null;	
		ms = null;
		host = null;			
		// The ProgID comes from the shared table at the position Globals.IndexOfApp gives for the
		// spreadsheet host.
		excelProgID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaExcel)];

		try {						
			try {
				// GetActiveObject throws when no instance is registered as running. The empty
				// catch then leaves application null, which selects the create path below.
				application = Marshal.GetActiveObject(excelProgID);
			}
			catch {}

			if (application != null) {
				// Attaching to the user's running instance clears fNewInstance, so the finally
				// block releases that instance without calling Quit.
				fNewInstance = false;						
			}
			else {
				// With throwOnError false, an unregistered ProgID gives a null type.
				// Activator.CreateInstance then throws ArgumentNullException, which leaves the
				// method once the finally block has run.
				Type type = Type.GetTypeFromProgID(excelProgID, false);
				application = Activator.CreateInstance(type);
			}
													
			// Any failure here, including a workbook that won't open or an unknown sheet name, is
			// swallowed and surfaces only as ms being null below.
			try {
				wbs = application.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, application, null);
				wk = FindDocument(wbs, ItemFullName);
				if (wk == null) {
					// fOpen marks that this method opened the workbook, so only then does the
					// finally block close it; a workbook the user already has open stays open.
					fOpen = true;
					wk = wbs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, wbs, new object[] { ItemFullName });
				}
				wks = wk.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, wk, null);
				ms = wks.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, wks, new object[] { this.instance.Worksheet });
			}
			catch {}
			
			if (ms == null)
				throw new ApplicationException("Error: The '" + this.instance.Worksheet + "' worksheet is not found.");
			
			n = 0;
			// EndUpdate sits in the outer finally, so it also runs on the paths that throw before
			// this line.
			listBox.BeginUpdate();
			shps = ms.GetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, ms, null);
			n = Convert.ToInt32(shps.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, shps, null));				
			
			for (i = 1; i <= n; i++) {
				try {
					// Cleared per shape so that a failed read doesn't leave the previous shape's
					// references to be released twice.
					host = null;
					oleFormat = null;
					element = String.Empty;
					// A shape whose OLEFormat or ProgId can't be read throws here; the empty catch
					// leaves element empty, and the shape is skipped.
					try {
						host = shps.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, shps, new object[] { i });
						oleFormat = host.GetType().InvokeMember("OLEFormat", BindingFlags.GetProperty, null, host, null);				
						element = Convert.ToString(oleFormat.GetType().InvokeMember("ProgId", BindingFlags.GetProperty, null, oleFormat, null));				
					}
					catch {}
			
					if (element == null || element == String.Empty)
						continue;												
					
					if (Globals.IndexOfADXString(element, control.GetVersionIndependentProgID()) != -1) {
						shp = null;
						try {
							// The first Object read goes from the OLE format to its object, and
							// the second goes from that to the control itself, whose Name is the
							// listed text. These inner blocks have only finally clauses, so a
							// failure here ends the whole scan with that exception after cleanup.
							shp = oleFormat.GetType().InvokeMember("Object", BindingFlags.GetProperty, null, oleFormat, null);										
							
							if (shp != null) {
								ctrl = null;
								try {
									ctrl = shp.GetType().InvokeMember("Object", BindingFlags.GetProperty, null, shp, null);										
									element = Convert.ToString(ctrl.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, ctrl, null));
									listBox.Items.Add(element);
								}
								finally {
									if (ctrl != null)
										Marshal.ReleaseComObject(ctrl);
								}
							}
						}
						finally {
							if (shp != null)
								Marshal.ReleaseComObject(shp);
						}
					}
				}
				finally {
					// The per-shape references are released at the end of each iteration, whether
					// or not the shape matched.
					if (oleFormat != null)
						Marshal.ReleaseComObject(oleFormat);
					if (host != null)
						Marshal.ReleaseComObject(host);
				}
			}
		}
		finally {
			listBox.EndUpdate();
			if (shps != null)
				Marshal.ReleaseComObject(shps);
			if (ms != null)
				Marshal.ReleaseComObject(ms);
			if (wk != null) {
				if (fOpen)
					wk.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wk, new object[] { Type.Missing, Type.Missing, Type.Missing });									
				Marshal.ReleaseComObject(wk);
			}
			if (wks != null)			
				Marshal.ReleaseComObject(wks);
			if (wbs != null)
				Marshal.ReleaseComObject(wbs);
			if (application != null) {
				// Quit is called only for an instance this method created, so the user's own
				// session keeps running.
				if (fNewInstance)
					application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
				Marshal.ReleaseComObject(application);
			}
		}		
	}

	/// <summary>
	/// Fills listBox with the names of the workbook's custom document properties and appends each
	/// value to values. Names that come back empty are skipped in both lists together, so the
	/// entries added here pair up by position. For example, with properties A, an unnamed one and
	/// C, listBox gets A and C and values gets their two values. Every failure inside the
	/// automation block is swallowed, leaving a partial or empty list.
	/// </summary>
	public override void ScanProperties(ListBox listBox, string documentName, ArrayList values) {
		if (documentName == String.Empty)
			return;
		
		// As in the control scan, ItemFullName is examined after the base call.
		base.ScanProperties(listBox, documentName, values);		
		if (ItemFullName == String.Empty)
			throw new ApplicationException("Error: The '" + documentName + "' workbook is not found.");

		if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaExcel))
			throw new ApplicationException("Error: Microsoft Excel application is not installed.");		
		
		int i, n;
		string element, excelProgID;
		object properties, wk, value, application, workbooks, property;
		bool fNewInstance, fOpen;
		
		fNewInstance = true;
		fOpen = false;
		application = null;
		wk = null;
		workbooks = null;
		properties = null;
		property = null;
		value = null;	
		excelProgID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaExcel)];

		try {						
			try {
				application = Marshal.GetActiveObject(excelProgID);
			}
			catch {}

			if (application != null) {
				fNewInstance = false;						
			}
			else {
				// This overload returns null for an unregistered ProgID, and CreateInstance then
				// throws ArgumentNullException out of the method.
				Type type = Type.GetTypeFromProgID(excelProgID);
				application = Activator.CreateInstance(type);
			}
				
			n = 0;
			try {
				workbooks = application.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, application, null);
				wk = FindDocument(workbooks, ItemFullName);
				if (wk == null) {
					fOpen = true;
					wk = workbooks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, workbooks, new object[] { ItemFullName });
				}

				// The properties are read by index from 1 to Count, and each one is released in
				// its own finally block after its Name and Value are taken.
				properties = wk.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, wk, null);								
				n = Convert.ToInt32(properties.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, properties, null));
		
				listBox.BeginUpdate();
				for (i = 1; i <= n; i++) {
					value = null;
					property = null;
					element = String.Empty;
					try {
						property = properties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, properties, new object[] { i }); 
						element = Convert.ToString(property.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, property, null));
						value = property.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, property, null);
						if (element != String.Empty && element != null) {
							listBox.Items.Add(element);
							values.Add(value);
						}							
					}
					finally {
						if (property != null)
							Marshal.ReleaseComObject(property);
					}
				}
			}
			catch {}
		}
		finally {
			// Runs even when the try failed before BeginUpdate was reached.
			listBox.EndUpdate();
			if (properties != null)
			 	Marshal.ReleaseComObject(properties);
			if (wk != null) {
				if (fOpen)
					wk.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wk, new object[] { Type.Missing, Type.Missing , Type.Missing });
				Marshal.ReleaseComObject(wk);
			}
			if (workbooks != null)			
				Marshal.ReleaseComObject(workbooks);
			if (application != null) {
				if (fNewInstance)
					application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
				Marshal.ReleaseComObject(application);
			}
		}		
	}	

	/// <summary>
	/// Lists the names of the worksheets in the documentName workbook, leaving out any sheet whose
	/// name matches documentName under CompareADXStrings. Unlike the two overrides, it calls GetDTE
	/// itself and checks DTEObj before GetFullItemName. An empty ItemFullName afterwards is
	/// reported as the workbook not being found.
	/// </summary>
	public void ScanWorksheets(ListBox listBox, string documentName) {
		if (documentName == String.Empty)
			return;

		GetDTE();
												
		if (DTEObj == null)
			throw new ApplicationException("Error: The active process of Visual Studio is not found.");						
		
		GetFullItemName(documentName);
		if (ItemFullName == String.Empty)
			throw new ApplicationException("Error: The '" + documentName + "' workbook is not found.");

		if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaExcel))
			throw new ApplicationException("Error: Microsoft Excel application is not installed.");		
		
		string element;			
		int i, n;		
		bool fNewInstance, fOpen;
		object application, wk, ws, workbooks, wss;
		string excelProgID;
		
		fNewInstance = true;
		fOpen = false;
		application = null;
		wk = null;
		workbooks = null;
		ws = null;
		wss = null;		
		excelProgID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaExcel)];
				
		try {						
			try {
				application = Marshal.GetActiveObject(excelProgID);
			}
			catch {}

			if (application != null) {
				fNewInstance = false;						
			}
			else {
				Type type = Type.GetTypeFromProgID(excelProgID);
				application = Activator.CreateInstance(type);
			}
				
			n = 0;
			try {
				workbooks = application.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, application, null);
				wk = FindDocument(workbooks, ItemFullName);
				if (wk == null) {
					fOpen = true;
					wk = workbooks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, workbooks, new object[] { ItemFullName });
				}

				wss = wk.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, wk, null);
				n = Convert.ToInt32(wss.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wss, null));
			}
			catch {}
			
			// n stays 0 when the workbook couldn't be opened or read, as well as for a workbook
			// with no sheets. Returning inside the try still runs the finally cleanup.
			if (n == 0)
				return;
								
			listBox.BeginUpdate();
			for (i = 1; i <= n; i++) {
				try {
					ws = null;
					element = String.Empty;
					try {
						// Each sheet is read by index and released in the finally block below,
						// even when reading its Name fails.
						ws = wss.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, wss, new object[] { i });
						element = Convert.ToString(ws.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, ws, null));
						// A sheet named like the workbook itself is blanked here and so is not
						// added.
						if (Globals.CompareADXStrings(element, documentName))
							element = String.Empty;						
					}
					catch {}
			
					if (element != null && element != String.Empty) 
						listBox.Items.Add(element);
				}
				finally {
					if (ws != null)
						Marshal.ReleaseComObject(ws);													
				}
			}
		}
		finally {
			listBox.EndUpdate();
			if (wk != null) {
				if (fOpen)
					wk.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wk, new object[] { Type.Missing, Type.Missing , Type.Missing });
				Marshal.ReleaseComObject(wk);
			}
			if (wss != null)
			 	Marshal.ReleaseComObject(wss);
			if (workbooks != null)			
				Marshal.ReleaseComObject(workbooks);
			if (application != null) {
				if (fNewInstance)
					application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
				Marshal.ReleaseComObject(application);
			}
		}		
	}

	/// <summary>
	/// Checks a pending value of Document, PropertyId, PropertyValue or Worksheet before the
	/// designer commits it, throwing ApplicationException to reject it. Typed values are read from
	/// the property's ADXForCheckingPurposesConverter.NewValue, and values set through an editor
	/// from that editor's NewValue. Both are reset to empty in finally blocks, so one change's
	/// value isn't read by the next. The PropertyId check also writes PropertyValue, and a Document
	/// change can clear three dependent properties.
	/// </summary>
	protected override void ComponentPropertyChanging(object sender, ComponentChangingEventArgs e) {
		base.ComponentPropertyChanging(sender, e);
		
		// changingHandled is set to true below before any branch runs and isn't cleared in this
		// method, so once set, later calls return right after the base call.
		if (this.changingHandled)						
			return;
		
		// A null Member means the component changed as a whole rather than one property, so there
		// is nothing to check.
		if (e.Member == null)
			return;								

		if (!(e.Component is ADXExcelSheetModule))
			return;

		this.changingHandled = true;

		if (Globals.CompareADXStrings(e.Member.Name, "Document")) {					
			// Starts true so that the dependent properties are cleared unless a path below sets it
			// false.
			bool cancelDescriptor = true;
			ADXExcelWorkbookNameEditor nEditor = null;
			ADXForCheckingPurposesConverter vConverter = null;

			try {
				nEditor = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(typeof(UITypeEditor)) as ADXExcelWorkbookNameEditor;
				vConverter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;				
				string newValue = String.Empty;
				
				if (nEditor != null) {
					// A value from the workbook name editor skips the checks. Because the finally
					// block still runs after this return, the dependents are kept when the editor
					// reports Created and cleared otherwise.
					if (nEditor.NewValue != String.Empty) {
						if (nEditor.Created)
							cancelDescriptor = false;
						return;		
					}
				}
				
				if (vConverter != null)
					newValue = vConverter.NewValue;															
				if (newValue != String.Empty) {					
					cancelDescriptor = false;
					// Only the file name is checked and kept: C:\Docs\Book1.xls becomes Book1.xls,
					// whose extension .xls is then compared with .XLT and .XLS through
					// CompareADXStrings.
					newValue = Path.GetFileName(newValue);					
					if (!Globals.CompareADXStrings(Path.GetExtension(newValue), ".XLT") && !Globals.CompareADXStrings(Path.GetExtension(newValue), ".XLS"))
						throw new ApplicationException("Error: The '" + newValue + "' document doesn't match format of this property.");
					// A name equal to the current Document skips the lookup but still reaches the
					// step that clears the dependents.
					if (!Globals.CompareADXStrings(((ADXExcelSheetModule)e.Component).Document, newValue)) {
						GetDTE();							
						if (DTEObj == null)
							throw new ApplicationException("Error: The active process of Visual Studio is not found.");										
						// Runs only after DTEObj is confirmed; an empty ItemFullName afterwards is
						// reported as the workbook not being found.
						GetFullItemName(newValue);					
						if (ItemFullName == String.Empty)
							throw new ApplicationException("Error: The '" + newValue + "' workbook is not found.");				
					}					
					cancelDescriptor = true;
				}
			}
			finally {
				// A different document invalidates the selected property, its value and the
				// worksheet, so all three are cleared. A typed name that fails the checks above
				// keeps them.
				if (cancelDescriptor) {					
					PropertyDescriptor descriptor = TypeDescriptor.GetProperties(e.Component)["PropertyId"];
					if (descriptor != null)
						descriptor.SetValue(this.instance, String.Empty);

					descriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
					if (descriptor != null)
						descriptor.SetValue(this.instance, String.Empty);
					
					descriptor = TypeDescriptor.GetProperties(e.Component)["Worksheet"];
					if (descriptor != null)
						descriptor.SetValue(this.instance, String.Empty);
				}
				// Reset on every exit, including the early return and thrown errors.
				if (nEditor != null)
					nEditor.NewValue = String.Empty;
				if (vConverter != null)
					vConverter.NewValue = String.Empty;
			}
		}			
		else if (Globals.CompareADXStrings(e.Member.Name, "PropertyId")) {					
			ADXDocumentPropertiesEditor editor = null;
			ADXForCheckingPurposesConverter pConverter = null;

			try {
				editor = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(typeof(UITypeEditor)) as ADXDocumentPropertiesEditor;			
				pConverter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;				
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(e.Component)["Document"];
				// Convert.ToString turns a null Document into an empty string, so a missing
				// document skips the whole check.
				string docFileName = Convert.ToString(descriptor.GetValue(this.instance));					
				
				if (docFileName != String.Empty) {
					string newValue = String.Empty;
				
					if (editor != null) {
						if (editor.NewValue != String.Empty)
							return;
					}

					if (pConverter != null)
						newValue = pConverter.NewValue;															

					if (newValue != String.Empty) {
					
						// A value equal to the current PropertyId is not a change, so no workbook
						// is opened.
						if (!Globals.CompareADXStrings(((ADXExcelSheetModule)e.Component).PropertyId, newValue)) {
							GetDTE();				
							if (DTEObj == null)
								throw new ApplicationException("Error: The active process of Visual Studio is not found.");										
							GetFullItemName(docFileName);			
							if (ItemFullName == String.Empty)
								throw new ApplicationException("Error: The '" + docFileName + "' workbook is not found.");		
							if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaExcel))
								throw new ApplicationException("Error: Microsoft Excel application is not installed.");		
		
							bool fNewInstance = true;
							bool fOpen = false;
							object application = null;
							object wk = null;
							object workbooks = null;
							object properties = null;
							object property = null;
							object val = null;													
							string excelProgID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaExcel)];

							try {						
								try {
									application = Marshal.GetActiveObject(excelProgID);
								}
								catch {}
			
								if (application != null)
									fNewInstance = false;												
								else {
									Type type = Type.GetTypeFromProgID(excelProgID);
									application = Activator.CreateInstance(type);
								}
			
								try {
									workbooks = application.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, application, null);
									wk = FindDocument(workbooks, ItemFullName);
									if (wk == null) {
										fOpen = true;
										wk = workbooks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, workbooks, new object[] { ItemFullName });
									}
								}
								catch (Exception exc) {
									// A failure to reach or open the workbook is shown in a
									// message box, and the method returns without rejecting the
									// change. The finally block still closes, quits and releases.
									MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}
								
								val = null;
								string propName = String.Empty;
								
								try {
									properties = wk.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, wk, null);								
									// The property is looked up by name. An unknown name throws
									// into the empty catch, which leaves propName empty and leads
									// to the not-found error below.
									property = properties.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, properties, new object[] { newValue });
									propName = Convert.ToString(property.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, property, null));
									val = property.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, property, null);
								}
								catch {}
								finally {
									if (property != null)
										Marshal.ReleaseComObject(property);
									if (properties != null)
										Marshal.ReleaseComObject(properties);
								}
			
								if (propName != String.Empty) {
									descriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
									// The property's value is stored in PropertyValue in its
									// string form.
									descriptor.SetValue(this.instance, val.ToString());
								}
								else
									throw new ApplicationException("Error: The '" + newValue + "' property is not found.");
							}
							finally {
								if (wk != null) {
									if (fOpen)
										wk.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wk, new object[] { Type.Missing, Type.Missing , Type.Missing });
									Marshal.ReleaseComObject(wk);
								}
								if (workbooks != null)
									Marshal.ReleaseComObject(workbooks);
								if (application != null) {
									if (fNewInstance)
										application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
									Marshal.ReleaseComObject(application);
								}
							}
						}
					}
					else {
						// An empty typed id leaves no property to read, so PropertyValue is
						// cleared.
						descriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
						descriptor.SetValue(this.instance, String.Empty);
					}
				}				
			}
			finally {
				if (editor != null)
					editor.NewValue = String.Empty;
				if (pConverter != null)
					pConverter.NewValue = String.Empty;
			}
		}						
		else if (Globals.CompareADXStrings(e.Member.Name, "PropertyValue")) {					
			ADXForCheckingPurposesConverter pConverter = null;

			try {
				pConverter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;				
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(e.Component)["Document"];
				string docFileName = Convert.ToString(descriptor.GetValue(this.instance));					
				descriptor = TypeDescriptor.GetProperties(e.Component)["PropertyId"];
				// Read through the descriptor like Document, so a null PropertyId also becomes an
				// empty string and skips the check.
				string propId = Convert.ToString(descriptor.GetValue(this.instance));					
				
				if (docFileName != String.Empty && propId != String.Empty) {
					string newValue = String.Empty;
				
					if (pConverter != null)
						newValue = pConverter.NewValue;															

					if (newValue != String.Empty) {
					
						if (!Globals.CompareADXStrings(((ADXExcelSheetModule)e.Component).PropertyValue, newValue)) {

							GetDTE();				
							if (DTEObj == null)
								throw new ApplicationException("Error: The active process of Visual Studio is not found.");										
							GetFullItemName(docFileName);			
							if (ItemFullName == String.Empty)
								throw new ApplicationException("Error: The '" + docFileName + "' workbook is not found.");		
							if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaExcel))
								throw new ApplicationException("Error: Microsoft Excel application is not installed.");		
		
							bool fNewInstance = true;
							bool fOpen = false;
							object application = null;
							object wk = null;
							object wks = null;
							object shps = null;
							object host = null;
							object val = null;													
							string excelProgID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaExcel)];

							try {						
								try {
									application = Marshal.GetActiveObject(excelProgID);
								}
								catch {}
			
								if (application != null)
									fNewInstance = false;												
								else {
									Type type = Type.GetTypeFromProgID(excelProgID);
									application = Activator.CreateInstance(type);
								}
			
								try {
									// In this branch wks holds the Workbooks collection, and shps
									// and host below hold the custom property collection and the
									// single property.
									wks = application.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, application, null);
									wk = FindDocument(wks, ItemFullName);
									if (wk == null) {
										fOpen = true;
										wk = wks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, wks, new object[] { ItemFullName });
									}
								}
								catch (Exception exc) {
									MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}

								val = null;										
								try {
									shps = wk.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, wk, null);								
									// The property is found by the stored PropertyId name. A
									// missing name throws into the empty catch and leaves val
									// null.
									host = shps.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, shps, new object[] { propId }); 										
									val = host.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, host, null);
								}
								catch {}
								finally {
									if (host != null)
										Marshal.ReleaseComObject(host);
									if (shps != null)
										Marshal.ReleaseComObject(shps);
								}			
								// A null val, whether it comes from a missing property or from a
								// null Value, is reported as the property not being found.
								if (val != null) {
									if (!Globals.CompareADXStrings(newValue, val.ToString()))
										throw new ApplicationException("Error: The '" + newValue + "' value is not correct value for the '" + propId + "' property.");
								}
								else
									throw new ApplicationException("Error: The '" + propId + "' property is not found.");
							}
							finally {
								if (wk != null) {
									if (fOpen)
										wk.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wk, new object[] { Type.Missing, Type.Missing , Type.Missing });
									Marshal.ReleaseComObject(wk);
								}
								if (wks != null)
									Marshal.ReleaseComObject(wks);
								if (application != null) {
									if (fNewInstance)
										application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
									Marshal.ReleaseComObject(application);
								}
							}
						}
					}
				}				
			}
			finally {
				if (pConverter != null)
					pConverter.NewValue = String.Empty;
			}
		}
		else if (Globals.CompareADXStrings(e.Member.Name, "Worksheet")) {					
			ADXExcelWorksheetNameEditor editor = null;
			ADXForCheckingPurposesConverter pConverter = null;

			try {
				editor = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(typeof(UITypeEditor)) as ADXExcelWorksheetNameEditor;
				pConverter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;				
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(e.Component)["Document"];
				string docFileName = Convert.ToString(descriptor.GetValue(this.instance));					
				
				if (docFileName != String.Empty) {
					string newValue = String.Empty;
				
					if (editor != null) {
						if (editor.NewValue != String.Empty)
							return;
					}
					if (pConverter != null)
						newValue = pConverter.NewValue;															

					if (newValue != String.Empty) {
					
						if (!Globals.CompareADXStrings(((ADXExcelSheetModule)e.Component).Worksheet, newValue)) {

							GetDTE();				
							if (DTEObj == null)
								throw new ApplicationException("Error: The active process of Visual Studio is not found.");										
							GetFullItemName(docFileName);			
							if (ItemFullName == String.Empty)
								throw new ApplicationException("Error: The '" + docFileName + "' workbook is not found.");		
							if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaExcel))
								throw new ApplicationException("Error: Microsoft Excel application is not installed.");		
		
							bool fNewInstance = true;
							bool fOpen = false;
							object application = null;
							object wk = null;
							object wks = null;
							object host = null;
							object ws = null;													
							string excelProgID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaExcel)];

							try {						
								try {
									application = Marshal.GetActiveObject(excelProgID);
								}
								catch {}
			
								if (application != null)
									fNewInstance = false;												
								else {
									Type type = Type.GetTypeFromProgID(excelProgID);
									application = Activator.CreateInstance(type);
								}
			
								try {
									wks = application.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, application, null);
									wk = FindDocument(wks, ItemFullName);
									if (wk == null) {
										fOpen = true;
										wk = wks.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, wks, new object[] { ItemFullName });
									}
									// host holds the Worksheets collection in this branch and is
									// released first in the finally block.
									host = wk.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, wk, null);
								}
								catch (Exception exc) {
									MessageBox.Show(exc.Message, exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}

								string sheetName = String.Empty;
								
								try {
									// Item by name throws for an unknown sheet; the empty catch
									// leaves sheetName empty, which fails the comparison below.
									ws = host.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, host, new object[] { newValue }); 
									sheetName = Convert.ToString(ws.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, ws, null));
								}
								catch {}
								finally {
									if (ws != null)
										Marshal.ReleaseComObject(ws);
								}
			
								// Comparing the returned Name, rather than only the lookup, also
								// rejects a lookup that succeeded but gave a name differing from
								// the input, as judged by CompareADXStrings.
								if (!Globals.CompareADXStrings(sheetName, newValue))
									throw new ApplicationException("Error: The '" + newValue + "' worksheet is not found.");
							}
							finally {
								if (host != null)
									Marshal.ReleaseComObject(host);
								if (wk != null) {
									if (fOpen)
										wk.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, wk, new object[] { Type.Missing, Type.Missing , Type.Missing });
									Marshal.ReleaseComObject(wk);
								}
								if (wks != null)
									Marshal.ReleaseComObject(wks);
								if (application != null) {
									// Quit is called only for an instance created in this branch,
									// so a running session the user already had stays open.
									if (fNewInstance)
										application.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, application, null);
									Marshal.ReleaseComObject(application);
								}
							}
						}
					}
					else {
						descriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
						descriptor.SetValue(this.instance, String.Empty);
					}
				}				
			}
			finally {
				if (editor != null)
					editor.NewValue = String.Empty;
				if (pConverter != null)
					pConverter.NewValue = String.Empty;
			}
		}			
	}
}
#endregion
}
