// Stand-in for Office's ribbon: it asks the add-in for its customUI XML, parses it, calls the onLoad
// callback with itself as IRibbonUI, and calls the callbacks the XML names for a control (by name, as
// Office calls them through IDispatch), with an IRibbonControl for the control and the window. It keeps
// what each get* callback answered, as Office shows it, until the add-in invalidates the control.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;

namespace OfficeApp
{
    public class Ribbon : IRibbonUI
    {
        private readonly object addin;
        private readonly object context;
        private readonly Dictionary<string, object> shown = new Dictionary<string, object>();

        public Ribbon(object addin, string ribbonID, object context)
        {
            this.addin = addin;
            this.context = context;
            RibbonID = ribbonID;
            Xml = ((IRibbonExtensibility)addin).GetCustomUI(ribbonID);
            if (!string.IsNullOrEmpty(Xml))
            {
                Document = XDocument.Parse(Xml);
                string onLoad = (string)Document.Root.Attribute("onLoad");
                if (onLoad != null)
                    Call(onLoad, this);
            }
        }

        public string RibbonID { get; private set; }

        /// <summary>The add-in's customUI, as it gave it; empty when it has none for this ribbon.</summary>
        public string Xml { get; private set; }

        public XDocument Document { get; private set; }

        /// <summary>The tab last activated (a custom tab's id, or a built-in tab's idMso).</summary>
        public string ActiveTab { get; private set; }

        /// <summary>The element of the control with the given id (or idQ, or idMso); null when there is none.</summary>
        public XElement FindControl(string id)
        {
            if (Document == null)
                return null;
            return Document.Descendants().FirstOrDefault(e =>
                (string)e.Attribute("id") == id || (string)e.Attribute("idMso") == id ||
                ((string)e.Attribute("idQ") ?? string.Empty).EndsWith(":" + id));
        }

        /// <summary>Calls the callback that the control's attribute (e.g. getLabel, onAction) names, as Office would.</summary>
        public object Invoke(string id, string attribute, params object[] arguments)
        {
            XElement element = FindControl(id);
            if (element == null)
                throw new ArgumentException("The ribbon has no control " + id + ".");
            string callback = (string)element.Attribute(attribute);
            if (callback == null)
                throw new ArgumentException("The control " + id + " has no " + attribute + ".");
            object[] args = new object[arguments.Length + 1];
            args[0] = new RibbonControl(id, context);
            arguments.CopyTo(args, 1);
            return Call(callback, args);
        }

        /// <summary>
        /// What the ribbon shows of the control through a get* attribute (getLabel, getEnabled, ...): the
        /// callback's answer, asked as the control is first shown and again when the add-in invalidates it.
        /// </summary>
        public object Shown(string id, string attribute)
        {
            object value;
            if (!shown.TryGetValue(id + "/" + attribute, out value))
                shown[id + "/" + attribute] = value = Invoke(id, attribute);
            return value;
        }

        /// <summary>The user clicks a button (or a command's control).</summary>
        public void Click(string id)
        {
            Invoke(id, "onAction");
        }

        private object Call(string callback, params object[] args)
        {
            try
            {
                return addin.GetType().InvokeMember(callback, BindingFlags.InvokeMethod, null, addin, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Asks the control's get* callbacks again (not the item ones, which Office asks per item).</summary>
        public void InvalidateControl(string ControlID)
        {
            XElement element = FindControl(ControlID);
            if (element == null)
                throw new ArgumentException("The ribbon has no control " + ControlID + ".");
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (name.StartsWith("get") && !name.StartsWith("getItem"))
                    shown[ControlID + "/" + name] = Invoke(ControlID, name);
            }
        }

        public void ActivateTab(string ControlID)
        {
            if (FindControl(ControlID) == null)
                throw new ArgumentException("The ribbon has no tab " + ControlID + ".");
            ActiveTab = ControlID;
        }

        public void ActivateTabMso(string ControlID)
        {
            ActiveTab = ControlID;
        }

        public void ActivateTabQ(string ControlID, string Namespace)
        {
            ActivateTab(ControlID);
        }
    }

    /// <summary>The control a ribbon callback is made for, and the window it stands in.</summary>
    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; private set; }

        public object Context { get; private set; }
    }
}
