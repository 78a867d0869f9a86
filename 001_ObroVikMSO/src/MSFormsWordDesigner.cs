/*
 * Gives a Word document module design-time support by driving Word through late-bound COM calls.
 * The two scan methods and the property-changing handler each repeat the same session: reuse a
 * running Word or start one, find the target document among the open ones through FindDocument or
 * open it, read inline shapes or custom document properties, then release every COM reference and
 * close or quit only what this code opened itself. ItemFullName holds the resolved full path of
 * the document and is read after the base scan or GetFullItemName. The changing handler keeps
 * Document, PropertyId and PropertyValue consistent, clearing or checking the later ones when an
 * earlier one changes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Win32;

namespace ObroVik.MSO {
  internal class MSFormsWordDesigner : MSFormsDesigner {
    /// <summary>
    /// Set in Initialize; the scan methods and the changing handler read the document name and
    /// current property values from it.
    /// </summary>
    private ADXWordDocumentModule instance;
    private DesignerVerbCollection verbCollection;
    public MSFormsWordDesigner()
      : base() {
    }
    public override System.ComponentModel.Design.DesignerVerbCollection Verbs {
      get {
        // Built on first access and cached, so the designer reports the same verb objects on every
        // call.
        if (verbCollection == null) {
          verbCollection = new DesignerVerbCollection(new DesignerVerb[] {
            new DesignerVerb("Add MSForms Control", new EventHandler(OnVerbAddMSFormsControl)),
            new DesignerVerb("Add CommandBar", new EventHandler(OnVerbAddCommandBar)),
            new DesignerVerb("Add Built-in Control", new EventHandler(OnVerbAddBuiltInControl)),
            new DesignerVerb("About...", new EventHandler(OnVerbAbout))
          });
        }
        return verbCollection;
      }
    }
    public override void Initialize(System.ComponentModel.IComponent component) {
      // Taken before base.Initialize so that the module is already known if the base
      // initialization triggers work that reads it.
      instance = component as ADXWordDocumentModule;
      base.Initialize(component);
    }
    /// <summary>
    /// Searches a COM collection for the element whose FullName matches docFullName and returns it,
    /// or null if there is none. COM collections are 1-based, so the loop runs from 1 to Count
    /// inclusive; with Count 3 it reads Item(1), Item(2) and Item(3). Any element that throws while
    /// being read is skipped. Each element that does not match is released at once; the match is
    /// returned unreleased, and the caller owns it and must release it.
    /// </summary>
    internal override object FindDocument(object collection, string docFullName) {
      int count = 0;
      object obj = null;
      bool found = false;
      string value = String.Empty;
      count = Convert.ToInt32(collection.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, collection, null));
      for (int i = 1; i <= count; i++) {
        obj = null;
        try {
          obj = collection.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, collection, new object[] { i });
          value = Convert.ToString(obj.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, obj, null));
          if (Globals.CompareADXStrings(value, docFullName)) {
            found = true;
            break;
          }
        } catch { }
        finally {
          // The found flag keeps the matching element alive for the caller; every other element is
          // released here, including one whose FullName read failed.
          if ((obj != null) && (!found))
            Marshal.ReleaseComObject(obj);
        }
      }
      // obj may still reference the last element read, but when nothing matched it has already
      // been released, so null is returned instead.
      return (found ? obj : null);
    }
    /// <summary>
    /// Fills listBox with the Name of each MSForms control embedded in the module's document as an
    /// inline shape whose ProgID matches the given control. An empty document name means there is
    /// nothing to scan and returns quietly; an unresolved document path or a missing Word install
    /// throws.
    /// </summary>
    public override void ScanMSFormsControls(ListBox listBox, ADXMSFormsControl control) {
      if (instance.GetDocumentName() == String.Empty) return;
      base.ScanMSFormsControls(listBox, control);
      if (ItemFullName == String.Empty)
        throw new ApplicationException("Error: The '" + instance.GetDocumentName() + "' document is not found.");
      // The Word ProgID is looked up by the host app's index into the shared table of Office
      // ProgIDs.
      string progID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaWord)];
      if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaWord))
        throw new ApplicationException("Error: Microsoft Word application is not installed.");
      int i, numberOfControls;
      string strProgID;
      string sName;
      bool applinkWord = true;
      bool closeDoc = false;
      object appWord = null;
      object objectDocument = null;
      object inlineShap = null;
      object docs = null;
      object inlineShapes = null;
      object oleObj = null;
      object obj = null;
      Type type = null;
      try {
        // GetActiveObject throws when no Word instance is running; that failure is swallowed so a
        // new instance is created instead.
        try {
          appWord = Marshal.GetActiveObject(progID);
        }
        catch { }
        // applinkWord records whether this method started Word itself; only in that case is Word
        // quit at the end, leaving a user's running session open.
        if (appWord != null)
          applinkWord = false;
        else {
          type = Type.GetTypeFromProgID(progID, false);
          appWord = Activator.CreateInstance(type);
        }
        try {
          docs = appWord.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, appWord, null);
          objectDocument = FindDocument(docs, ItemFullName);
          // closeDoc marks a document opened here rather than found already open, so only such a
          // document is closed afterwards.
          if (objectDocument == null) {
            closeDoc = true;
            objectDocument = docs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, docs, new object[] { ItemFullName });
          }
        }
        catch { }
        // The Documents lookup and Open are wrapped in a catch-all, so every failure to get the
        // document ends up in this single not-found error.
        if (objectDocument == null) throw new ApplicationException("Error: The '" + instance.Document + "' document is not found.");
        numberOfControls = 0;
        listBox.BeginUpdate();
        inlineShapes = objectDocument.GetType().InvokeMember("InlineShapes", BindingFlags.GetProperty, null, objectDocument, null);
        numberOfControls = Convert.ToInt32(inlineShapes.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, inlineShapes, null));
        for (i = 1; i <= numberOfControls; i++) {
          try {
            inlineShap = null;
            oleObj = null;
            strProgID = String.Empty;
            // Inline shapes that are pictures or other non-OLE content fail on OLEFormat or
            // ProgID; the catch leaves strProgID empty so those shapes are skipped by the continue
            // below.
            try {
              inlineShap = inlineShapes.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, inlineShapes, new object[] { i });
              oleObj = inlineShap.GetType().InvokeMember("OLEFormat", BindingFlags.GetProperty, null, inlineShap, null);
              strProgID = Convert.ToString(oleObj.GetType().InvokeMember("ProgID", BindingFlags.GetProperty, null, oleObj, null));
            }
            catch { }
            if ((strProgID == null) || (strProgID == String.Empty)) continue;
            // A shape is listed when the control's version-independent ProgID is found inside the
            // shape's ProgID, since the check only requires a non-negative index.
            if (Globals.IndexOfADXString(strProgID, control.GetVersionIndependentProgID()) != -1) {
              obj = null;
              try {
                obj = oleObj.GetType().InvokeMember("Object", BindingFlags.GetProperty, null, oleObj, null);
                sName = Convert.ToString(obj.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, obj, null));
                listBox.Items.Add(sName);
              }
              finally {
                if (obj != null)
                  Marshal.ReleaseComObject(obj);
              }
            }
          }
          finally {
            if (oleObj != null)
              Marshal.ReleaseComObject(oleObj);
            if (inlineShap != null)
              Marshal.ReleaseComObject(inlineShap);
          }
        }
      }
      finally {
        // Cleanup runs in reverse order of acquisition: shapes collection, then document (closed
        // first if opened here), then Documents, then Word.
        listBox.EndUpdate();
        if (inlineShapes != null)
          Marshal.ReleaseComObject(inlineShapes);
        if (objectDocument != null) {
          if (closeDoc)
            objectDocument.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, objectDocument, new object[] { Type.Missing, Type.Missing, Type.Missing });
          Marshal.ReleaseComObject(objectDocument);
        }
        if (docs != null)
          Marshal.ReleaseComObject(docs);
        if (appWord != null) {
          // Quit is passed false so Word, started only for this scan, exits without saving.
          if (applinkWord)
            appWord.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, appWord, new object[] { false });
          Marshal.ReleaseComObject(appWord);
        }
      }
    }
    /// <summary>
    /// Lists the names of the custom document properties of documentName in listBox and appends
    /// each property's value to values in the same order, so an item's index in the list box
    /// matches its value's index. Properties with an empty name are left out of both. Any COM
    /// failure after Word is reached is swallowed, leaving whatever was gathered up to that point.
    /// </summary>
    public override void ScanProperties(ListBox listBox, string documentName, ArrayList values) {
      if (documentName == String.Empty) return;
      base.ScanProperties(listBox, documentName, values);
      if (ItemFullName == String.Empty)
        throw new ApplicationException("Error: The '" + documentName + "' document is not found.");
      string progID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaWord)];
      if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaWord))
        throw new ApplicationException("Error: Microsoft Word application is not installed.");
      int i, numberOfProps;
      string sName;
      object objValue;
      bool applinkWord = true;
      bool closeDoc = false;
      object appWord = null;
      object objectDocument = null;
      object docs = null;
      object props = null;
      object obj = null;
      Type type = null;
      try {
        try {
          appWord = Marshal.GetActiveObject(progID);
        }
        catch { }
        if (appWord != null)
          applinkWord = false;
        else {
          type = Type.GetTypeFromProgID(progID);
          appWord = Activator.CreateInstance(type);
        }
        numberOfProps = 0;
        try {
          docs = appWord.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, appWord, null);
          objectDocument = FindDocument(docs, ItemFullName);
          if (objectDocument == null) {
            closeDoc = true;
            objectDocument = docs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, docs, new object[] { ItemFullName });
          }
          props = objectDocument.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, objectDocument, null);
          numberOfProps = Convert.ToInt32(props.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, props, null));
          listBox.BeginUpdate();
          for (i = 1; i <= numberOfProps; i++) {
            objValue = null;
            obj = null;
            sName = String.Empty;
            try {
              // Items of the custom properties collection are read by their 1-based position here,
              // while the changing handler reads them by name.
              obj = props.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, props, new object[] { i });
              sName = Convert.ToString(obj.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, obj, null));
              objValue = obj.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, obj, null);
              // Name and value are added together only after both reads succeed, which keeps
              // listBox.Items and values aligned.
              if ((sName != String.Empty) && (sName != null)) {
                listBox.Items.Add(sName);
                values.Add(objValue);
              }
            }
            finally {
              if (obj != null)
                Marshal.ReleaseComObject(obj);
            }
          }
        }
        catch { }
      }
      finally {
        listBox.EndUpdate();
        if (props != null)
          Marshal.ReleaseComObject(props);
        if (objectDocument != null) {
          if (closeDoc)
            objectDocument.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, objectDocument, new object[] { Type.Missing, Type.Missing, Type.Missing });
          Marshal.ReleaseComObject(objectDocument);
        }
        if (docs != null)
          Marshal.ReleaseComObject(docs);
        if (appWord != null) {
          if (applinkWord)
            appWord.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, appWord, null);
          Marshal.ReleaseComObject(appWord);
        }
      }
    }
    /// <summary>
    /// Checks edits to the module's Document, PropertyId and PropertyValue properties as they start
    /// to change, throwing an ApplicationException to report a value that cannot be used. The new
    /// value is read from the property's UI editor or from its converter, which hold what the user
    /// chose or typed. changingHandled is tested and then set at once, so changing events raised by
    /// the SetValue calls below do not run these checks again.
    /// </summary>
    protected override void ComponentPropertyChanging(object sender, ComponentChangingEventArgs e) {
      base.ComponentPropertyChanging(sender, e);
      if ((!changingHandled) && (e.Member != null) && (e.Component is ADXWordDocumentModule)) {
        changingHandled = true;
        if (Globals.CompareADXStrings(e.Member.Name, "Document")) {
          bool newValueIsNull = true;
          ADXWordDocumentNameEditor uiEditor = null;
          ADXForCheckingPurposesConverter converter = null;
          try {
            uiEditor = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(typeof(UITypeEditor)) as ADXWordDocumentNameEditor;
            converter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;
            string newValue = String.Empty;
            // A value picked through the editor is accepted as is; the finally block still clears
            // PropertyId and PropertyValue unless the editor reports Created.
            if ((uiEditor != null) && (uiEditor.NewValue != String.Empty)) {
              newValueIsNull = !uiEditor.Created;
              return;
            }
            else if (converter != null)
              newValue = converter.NewValue;
            // A typed value is reduced to its file name, so a typed path such as
            // C:\Docs\Report.doc becomes Report.doc before the extension check.
            if (newValue != String.Empty) {
              newValueIsNull = false;
              newValue = Path.GetFileName(newValue);
              // Only .DOT and .DOC names pass; Report.txt throws here, and because newValueIsNull
              // was just set false the dependent properties are left untouched.
              if ((!Globals.CompareADXStrings(Path.GetExtension(newValue), ".DOT")) && (!Globals.CompareADXStrings(Path.GetExtension(newValue), ".DOC")))
                throw new ApplicationException("Error: The '" + newValue + "' document doesn't match format of this property.");
              // The document is resolved through the running Visual Studio only when the name
              // actually differs from the current one.
              if (!Globals.CompareADXStrings((e.Component as ADXWordDocumentModule).Document, newValue)) {
                GetDTE();
                if (DTEObj == null)
                  throw new ApplicationException("Error: The active process of Visual Studio is not found.");
                GetFullItemName(newValue);
                if (ItemFullName == String.Empty)
                  throw new ApplicationException("Error: The '" + newValue + "' document is not found.");
              }
              // Reached whether or not the name changed, so every typed value that passes the
              // checks clears PropertyId and PropertyValue; an empty typed value also leaves the
              // flag true and clears them.
              newValueIsNull = true;
            }
          }
          finally {
            // PropertyId and PropertyValue belong to a particular document, so they are reset to
            // empty whenever the document is replaced.
            if (newValueIsNull) {
              System.ComponentModel.PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["PropertyId"];
              if (propertyDescriptor != null)
                propertyDescriptor.SetValue(instance, String.Empty);
              propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
              if (propertyDescriptor != null)
                propertyDescriptor.SetValue(instance, String.Empty);
            }
            // The editor and converter values are one-shot: they are cleared on every exit so a
            // later, unrelated change does not pick them up.
            if (uiEditor != null)
              uiEditor.NewValue = String.Empty;
            if (converter != null)
              converter.NewValue = String.Empty;
          }
        }
        else if (Globals.CompareADXStrings(e.Member.Name, "PropertyId")) {
          ADXDocumentPropertiesEditor uiEditor = null;
          ADXForCheckingPurposesConverter converter = null;
          try {
            uiEditor = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].GetEditor(typeof(UITypeEditor)) as ADXDocumentPropertiesEditor;
            converter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;
            System.ComponentModel.PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["Document"];
            string documentName = Convert.ToString(propertyDescriptor.GetValue(instance));
            if (documentName != String.Empty) {
              string newValue = String.Empty;
              // A property picked in the editor came from the scanned list, so it is accepted
              // without opening Word again.
              if ((uiEditor != null) && (uiEditor.NewValue != String.Empty))
                return;
              else if (converter != null)
                newValue = converter.NewValue;
              if (newValue != String.Empty) {
                // When a typed property name differs from the current one, the custom property is
                // looked up by name and its value is copied into PropertyValue; a name that cannot
                // be found throws.
                if (!Globals.CompareADXStrings((e.Component as ADXWordDocumentModule).PropertyId, newValue)) {
                  GetDTE();
                  if (DTEObj == null)
                    throw new ApplicationException("Error: The active process of Visual Studio is not found.");
                  GetFullItemName(documentName);
                  if (ItemFullName == String.Empty)
                    throw new ApplicationException("Error: The '" + documentName + "' document is not found.");
                  if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaWord))
                    throw new ApplicationException("Error: Microsoft Word application is not installed.");
                  bool applinkWord = true;
                  bool closeDoc = false;
                  object appWord = null;
                  object objectDocument = null;
                  object docs = null;
                  object props = null;
                  object prop = null;
                  object objValue = null;
                  string progID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaWord)];
                  try {
                    try {
                      appWord = Marshal.GetActiveObject(progID);
                    }
                    catch { }
                    Type type;
                    if (appWord != null)
                      applinkWord = false;
                    else {
                      type = Type.GetTypeFromProgID(progID);
                      appWord = Activator.CreateInstance(type);
                    }
                    try {
                      docs = appWord.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, appWord, null);
                      objectDocument = FindDocument(docs, ItemFullName);
                      if (objectDocument == null) {
                        closeDoc = true;
                        objectDocument = docs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, docs, new object[] { ItemFullName });
                      }
                    }
                    catch (Exception err) {
                      MessageBox.Show(err.Message, err.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                      return;
                    }
                    string name = String.Empty;
                    try {
                      try {
                        props = objectDocument.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, objectDocument, null);
                        // Looking up a missing name throws inside Word; that is caught and leaves
                        // name empty, which becomes the not-found error below.
                        prop = props.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, props, new object[] { newValue });
                        name = Convert.ToString(prop.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, prop, null));
                        objValue = prop.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, prop, null);
                      }
                      catch { }
                    }
                    finally {
                      if (prop != null)
                        Marshal.ReleaseComObject(prop);
                      if (props != null)
                        Marshal.ReleaseComObject(props);
                    }
                    if (name != String.Empty) {
                      propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
                      // PropertyValue is stored as the string form of the property's value, so a
                      // numeric property holding 5 gives 5.
                      propertyDescriptor.SetValue(instance, objValue.ToString());
                    }
                    else throw new ApplicationException("Error: The '" + newValue + "' property is not found.");
                  }
                  finally {
                    if (objectDocument != null) {
                      if (closeDoc)
                        objectDocument.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, objectDocument, new object[] { Type.Missing, Type.Missing, Type.Missing });
                      Marshal.ReleaseComObject(objectDocument);
                    }
                    if (docs != null)
                      Marshal.ReleaseComObject(docs);
                    if (appWord != null) {
                      if (applinkWord)
                        appWord.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, appWord, null);
                      Marshal.ReleaseComObject(appWord);
                    }
                  }
                }
              }
              else {
                propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["PropertyValue"];
                propertyDescriptor.SetValue(instance, String.Empty);
              }
            }
          }
          finally {
            if (uiEditor != null)
              uiEditor.NewValue = String.Empty;
            if (converter != null)
              converter.NewValue = String.Empty;
          }
        }
        else if (Globals.CompareADXStrings(e.Member.Name, "PropertyValue")) {
          ADXForCheckingPurposesConverter converter = null;
          try {
            converter = TypeDescriptor.GetProperties(e.Component)[e.Member.Name].Converter as ADXForCheckingPurposesConverter;
            System.ComponentModel.PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["Document"];
            string documentName = Convert.ToString(propertyDescriptor.GetValue(instance));
            propertyDescriptor = TypeDescriptor.GetProperties(e.Component)["PropertyId"];
            string propertyId = Convert.ToString(propertyDescriptor.GetValue(instance));
            if ((documentName != String.Empty) && (propertyId != String.Empty)) {
              string newValue = String.Empty;
              if (converter != null)
                newValue = converter.NewValue;
              if ((newValue != String.Empty) && (!Globals.CompareADXStrings((e.Component as ADXWordDocumentModule).PropertyValue, newValue))) {
                GetDTE();
                if (DTEObj == null)
                  throw new ApplicationException("Error: The active process of Visual Studio is not found.");
                GetFullItemName(documentName);
                if (ItemFullName == String.Empty)
                  throw new ApplicationException("Error: The '" + documentName + "' document is not found.");
                if (!Globals.IsHostAppInstalled(ADXOfficeHostApp.ohaWord))
                  throw new ApplicationException("Error: Microsoft Word application is not installed.");
                bool applinkWord = true;
                bool closeDoc = false;
                object appWord = null;
                object objectDocument = null;
                object docs = null;
                object props = null;
                object prop = null;
                object objValue = null;
                string progID = ADXConstants.adxOfficeProgIDs[Globals.IndexOfApp(ADXOfficeHostApp.ohaWord)];
                try {
                  try {
                    appWord = Marshal.GetActiveObject(progID);
                  }
                  catch { }
                  Type type;
                  if (appWord != null)
                    applinkWord = false;
                  else {
                    type = Type.GetTypeFromProgID(progID);
                    appWord = Activator.CreateInstance(type);
                  }
                  try {
                    docs = appWord.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, appWord, null);
                    objectDocument = FindDocument(docs, ItemFullName);
                    if (objectDocument == null) {
                      closeDoc = true;
                      objectDocument = docs.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, docs, new object[] { ItemFullName });
                    }
                  }
                  catch (Exception err) {
                    MessageBox.Show(err.Message, err.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                  }
                  try {
                    try {
                      props = objectDocument.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, objectDocument, null);
                      // The property is looked up by the stored PropertyId name; a failed lookup
                      // leaves objValue null, which is reported as the property not being found.
                      prop = props.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, props, new object[] { propertyId });
                      objValue = prop.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, prop, null);
                    }
                    catch { }
                  }
                  finally {
                    if (prop != null)
                      Marshal.ReleaseComObject(prop);
                    if (props != null)
                      Marshal.ReleaseComObject(props);
                  }
                  if (objValue != null) {
                    // The typed text is compared with the string form of the live value: if the
                    // property holds 5, typing 5 passes and typing 6 throws.
                    if (!Globals.CompareADXStrings(newValue, objValue.ToString()))
                      throw new ApplicationException("Error: The '" + newValue + "' value is not correct value for the '" + propertyId + "' property.");
                  }
                  else throw new ApplicationException("Error: The '" + propertyId + "' property is not found.");
                }
                finally {
                  if (objectDocument != null) {
                    if (closeDoc)
                      objectDocument.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, objectDocument, new object[] { Type.Missing, Type.Missing, Type.Missing });
                    Marshal.ReleaseComObject(objectDocument);
                  }
                  if (docs != null)
                    Marshal.ReleaseComObject(docs);
                  if (appWord != null) {
                    if (applinkWord)
                      appWord.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, appWord, null);
                    Marshal.ReleaseComObject(appWord);
                  }
                }
              }
            }
          }
          finally {
            // The converter value is consumed once and reset whatever the outcome of the check.
            if (converter != null)
              converter.NewValue = String.Empty;
          }
        }
      }
    }
  }
}
