/*
 * Typed wrappers for the WiX XML elements the designer works with, all built on WiXEntity, to
 * which each constructor passes the parser, the owning and parent entities and the element's node
 * unchanged. WiXProjectItem is the top of each file's tree and the only class here that passes
 * null for owner and parent and keeps a file path. The classes with no members of their own only
 * let code tell element kinds apart by type. The others add typed accessors, and a few replace
 * base members with new.
 */
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    // The WiX elements that the designer reads by type. Each property maps to the attribute of the
    // same name; setters write the attribute and mark the entity dirty, as the other WiX classes do.

    /// <summary>
    /// The root element of one source file (Wix or WixLocalization), owner of every entity parsed
    /// from that file.
    /// </summary>
    internal class WiXProjectItem : WiXEntity
    {
        /// <summary>
        /// Path of the file this root was parsed from; readonly, so a root stays tied to one file
        /// for its whole life.
        /// </summary>
        private readonly string sourceFile;

        /// <summary>
        /// Owner and parent are null because nothing sits above a file's root element; the file
        /// itself is known only through sourceFile.
        /// </summary>
        internal WiXProjectItem(WiXProjectParser project, string sourceFile, XmlNode xmlNode)
            : base(project, null, null, xmlNode)
        {
            this.sourceFile = sourceFile;
        }

        internal string SourceFile { get { return sourceFile; } }
    }

    /// <summary>
    /// The product element; its accessors read the live XML node, so values follow any edit made to
    /// that node.
    /// </summary>
    internal class WiXProduct : WiXEntity
    {
        internal WiXProduct(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        /// <summary>
        /// Id and Name are declared with new, hiding the base members. A call through a WiXEntity
        /// or IWiXEntity reference binds to the base member, not to these, so the Id attribute is
        /// read here only when the static type is WiXProduct.
        /// </summary>
        internal new string Id { get { return GetAttributeValue("Id"); } set { SetAttributeValue("Id", value); SetDirty(); } }
        internal new string Name { get { return GetAttributeValue("Name"); } set { SetAttributeValue("Name", value); SetDirty(); } }
        internal string Language { get { return GetAttributeValue("Language"); } set { SetAttributeValue("Language", value); SetDirty(); } }
        internal string Manufacturer { get { return GetAttributeValue("Manufacturer"); } set { SetAttributeValue("Manufacturer", value); SetDirty(); } }
        internal string UpgradeCode { get { return GetAttributeValue("UpgradeCode"); } set { SetAttributeValue("UpgradeCode", value); SetDirty(); } }
        /// <summary>
        /// The setter writes the given string as it is; no version format is checked here, so an
        /// invalid value reaches the XML and is marked dirty.
        /// </summary>
        internal string Version { get { return GetAttributeValue("Version"); } set { SetAttributeValue("Version", value); SetDirty(); } }
    }

    /// <summary>
    /// Accessors read straight from the node, so an attribute missing from the XML gives whatever
    /// GetAttributeValue returns for absent attributes.
    /// </summary>
    internal class WiXPackage : WiXEntity
    {
        internal WiXPackage(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        internal string Comments { get { return GetAttributeValue("Comments"); } set { SetAttributeValue("Comments", value); SetDirty(); } }
        internal string Languages { get { return GetAttributeValue("Languages"); } set { SetAttributeValue("Languages", value); SetDirty(); } }
        internal string Manufacturer { get { return GetAttributeValue("Manufacturer"); } set { SetAttributeValue("Manufacturer", value); SetDirty(); } }
        internal string Platforms { get { return GetAttributeValue("Platforms"); } set { SetAttributeValue("Platforms", value); SetDirty(); } }
    }

    internal class WiXProperty : WiXEntity
    {
        internal WiXProperty(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXCustom : WiXEntity
    {
        internal WiXCustom(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        internal string Action { get { return GetAttributeValue("Action"); } set { SetAttributeValue("Action", value); SetDirty(); } }
        internal string After { get { return GetAttributeValue("After"); } set { SetAttributeValue("After", value); SetDirty(); } }

        /// <summary>
        /// The condition, held as the element's text.
        /// </summary>
        internal string Text
        {
            // InnerText joins the text of all descendant nodes, so a condition split across text
            // and CDATA nodes comes back as one string.
            get { return XmlNode.InnerText; }
            // Null becomes an empty string. Setting InnerText replaces every child node of the
            // element with a single text node, so any nested markup is lost.
            set { XmlNode.InnerText = value ?? string.Empty; SetDirty(); }
        }
    }

    internal class WiXCustomAction : WiXEntity
    {
        internal WiXCustomAction(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        internal string Execute { get { return GetAttributeValue("Execute"); } set { SetAttributeValue("Execute", value); SetDirty(); } }
        internal string Value { get { return GetAttributeValue("Value"); } set { SetAttributeValue("Value", value); SetDirty(); } }
    }

    /// <summary>
    /// Marker type with no members; the install UI and install execute sequences are told apart
    /// only by class.
    /// </summary>
    internal class WiXInstallUISequence : WiXEntity
    {
        internal WiXInstallUISequence(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXInstallExecuteSequence : WiXEntity
    {
        internal WiXInstallExecuteSequence(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXUpgrade : WiXEntity
    {
        internal WiXUpgrade(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXIcon : WiXEntity
    {
        internal WiXIcon(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXDialog : WiXEntity
    {
        internal WiXDialog(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXControl : WiXEntity
    {
        internal WiXControl(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXDirectory : WiXEntity
    {
        internal WiXDirectory(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXComponent : WiXEntity
    {
        internal WiXComponent(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }
    }

    internal class WiXRegistrySearch : WiXEntity
    {
        internal WiXRegistrySearch(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        /// <summary>
        /// Key and Root are written independently; setting one does not check or change the other.
        /// </summary>
        internal string Key { get { return GetAttributeValue("Key"); } set { SetAttributeValue("Key", value); SetDirty(); } }
        internal string Root { get { return GetAttributeValue("Root"); } set { SetAttributeValue("Root", value); SetDirty(); } }

        /// <summary>
        /// The registry value searched for (its Name attribute).
        /// </summary>
        internal new string Name { get { return GetAttributeValue("Name"); } set { SetAttributeValue("Name", value); SetDirty(); } }
    }

    internal class WiXRegistryValue : WiXEntity
    {
        internal WiXRegistryValue(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        internal string Value { get { return GetAttributeValue("Value"); } set { SetAttributeValue("Value", value); SetDirty(); } }
    }

    /// <summary>
    /// The root element of a .wxl file; its Id is the LCID in the Language attribute.
    /// </summary>
    internal class WiXLocalization : WiXEntity
    {
        internal WiXLocalization(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode) { }

        /// <summary>
        /// Getter only, so the language cannot be changed through Id. With Language="1033", Id
        /// returns "1033" even if the element also carries an Id attribute, but only through a
        /// WiXLocalization-typed reference.
        /// </summary>
        internal new string Id { get { return GetAttributeValue("Language"); } }
    }
}
