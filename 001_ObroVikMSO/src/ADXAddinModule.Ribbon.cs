using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    /// <summary>
    /// The customUI XML the module gives the host for a ribbon, built from its ribbon components,
    /// and the callbacks that fill a menu or name a title or built-in image.
    /// </summary>
    public partial class ADXAddinModule
    {
        private const string CustomUI2006 = "http://schemas.microsoft.com/office/2006/01/customui";
        private const string CustomUI2009 = "http://schemas.microsoft.com/office/2009/07/customui";

        /// <summary>
        /// The customUI for the ribbon RibbonID (a null or empty ID: any ribbon) from the ribbon
        /// components of the module that apply to it (IsRibbonSupported): commands, the Office
        /// menu, the QAT, tabs and contextual tabs; from 2010 on the backstage view and context
        /// menus too. Empty when no component applies.
        /// </summary>
        string IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            bool office2010 = HostMajorVersion >= (int)OfficeVersion.ov2010;
            officeXMLNS = office2010 ? CustomUI2009 : CustomUI2006;

            List<IADXRibbonComponent> roots = new List<IADXRibbonComponent>();
            foreach (IComponent component in GetComponents())
            {
                IADXRibbonComponent ribbon = component as IADXRibbonComponent;
                if (ribbon != null && ribbon.Collection == null && IsRibbonSupported(RibbonID, ribbon.Ribbons))
                    roots.Add(ribbon);
            }
            if (roots.Count == 0)
                return string.Empty;

            StringWriter text = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(text);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("customUI", officeXMLNS);
            writer.WriteAttributeString("onLoad", "ribbonLoaded_Callback");
            writer.WriteAttributeString("loadImage", "getImages_Callback");
            if (Namespace != string.Empty)
                writer.WriteAttributeString("xmlns", "default", null, GetProgID());
            if (roots.Exists(root => root.UseNamespace))
                writer.WriteAttributeString("xmlns", GetProgID(), null, GetProgID());

            WriteGroup(writer, "commands", roots, RibbonID, "command");
            writer.WriteStartElement("ribbon");
            if (!office2010)
            {
                WriteRoots(writer, roots, RibbonID, "officeMenu");
                WriteRoots(writer, roots, RibbonID, "fileMenu");
            }
            WriteRoots(writer, roots, RibbonID, "qat");
            WriteGroup(writer, "tabs", roots, RibbonID, "tab", "tabs");
            WriteGroup(writer, "contextualTabs", roots, RibbonID, null, "contextualTabs");
            writer.WriteEndElement();
            if (office2010)
            {
                WriteRoots(writer, roots, RibbonID, "backstage");
                WriteGroup(writer, "contextMenus", roots, RibbonID, "contextMenu");
            }
            writer.WriteEndElement();
            writer.Flush();
            return text.ToString();
        }

        /// <summary>Writes the roots whose element is xmlType.</summary>
        private void WriteRoots(XmlTextWriter writer, List<IADXRibbonComponent> roots, string ribbonID, string xmlType)
        {
            foreach (IADXRibbonComponent root in roots)
                if (root.XmlType == xmlType)
                    ProcessChildren(writer, root, ribbonID, 0, null);
        }

        /// <summary>
        /// Writes one element (e.g. tabs) holding the roots of type itemType and the controls of the
        /// roots of type containerType (the older tabs and contextualTabs components); nothing when
        /// there are none.
        /// </summary>
        private void WriteGroup(XmlTextWriter writer, string element, List<IADXRibbonComponent> roots, string ribbonID, string itemType, string containerType = null)
        {
            List<IADXRibbonComponent> items = new List<IADXRibbonComponent>();
            foreach (IADXRibbonComponent root in roots)
            {
                if (root.XmlType == itemType)
                    items.Add(root);
                else if (root.XmlType == containerType)
                    for (int i = 0; i < root.Controls.Count; i++)
                        items.Add(root.Controls[i]);
            }
            if (items.Count == 0)
                return;
            writer.WriteStartElement(element);
            foreach (IADXRibbonComponent item in items)
                ProcessChildren(writer, item, ribbonID, 0, null);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a control and the controls below it, each that applies to the ribbon ribbonID.
        /// Each control is created first (a menu's OnCreate may fill it); uniqueId marks the ids of
        /// a context menu's copy, and control is the ribbon control a dynamic menu is built for.
        /// </summary>
        internal void ProcessChildren(XmlTextWriter writer, IADXRibbonComponent component, string ribbonID, int uniqueId, IRibbonControl control)
        {
            if (!IsRibbonSupported(ribbonID, component.Ribbons))
                return;
            ((ADXRibbonCustomControl)component).SetUniqueId(uniqueId);
            component.DoCreateMenu(new ADXRibbonOnCreateMenuEventArgs(control, ribbonID, false));
            SortedList attributes = component.Attributes;
            if (attributes == null)
                return;
            string xmlType = component.XmlType;
            writer.WriteStartElement(xmlType);
            foreach (DictionaryEntry attribute in attributes)
                writer.WriteAttributeString((string)attribute.Key, Convert.ToString(attribute.Value));
            ADXRibbonControlCollection children = component.Controls;
            // A dynamic menu's controls come through its getContent callback.
            for (int i = 0; xmlType != "dynamicMenu" && children != null && i < children.Count; i++)
                ProcessChildren(writer, children[i], ribbonID, uniqueId, control);
            writer.WriteEndElement();
        }

        /// <summary>The content of a dynamic menu as it drops down: the menu XML its OnCreate gives.</summary>
        public string getContent_Callback(IRibbonControl control)
        {
            return ReadComponent(control, component =>
            {
                ADXRibbonOnCreateMenuEventArgs e = new ADXRibbonOnCreateMenuEventArgs(control, string.Empty, true);
                component.DoCreateMenu(e);
                return e.XmlContent;
            });
        }

        public string getTitle_Callback(IRibbonControl control)
        {
            return ReadComponent(control, component => component.Title);
        }

        public string getImageMso_Callback(IRibbonControl control)
        {
            return ReadComponent(control, component => component.ImageMso);
        }

        /// <summary>What read gives for the control a callback is made for; empty when it is none of the module's.</summary>
        private string ReadComponent(IRibbonControl control, Func<IADXRibbonComponent, string> read)
        {
            object context = control.Context;
            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);
                if (component != null)
                    return read(component);
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
            return string.Empty;
        }
    }
}
