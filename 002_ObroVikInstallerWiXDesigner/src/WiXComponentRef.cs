using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{

    /// <summary>
    /// <para>
    /// ComponentRef represents the WiX XML element &lt;ComponentRef&gt;.
    /// </para>
    /// <para>
    /// &lt;Component&gt; element is used to install files, registry keys and other resources onto the user's system.
    /// You must reference each of these elements in a WiX source document at least once.
    /// &lt;ComponentRef&gt; is also used to reference components when authoring the logic tables and determining feature to component relationships.
    /// </para>
    /// </summary>
    internal class WiXComponentRef : WiXEntity
    {
        /// <summary>
        /// Wraps an existing ComponentRef node; the base class keeps the project, owner and parent.
        /// </summary>
        internal WiXComponentRef(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
            : base(project, owner, parent, xmlNode)
        {
        }

        /// <summary>
        /// Required if no child element.
        /// </summary>
        internal string Id
        {
            get { return this.GetAttributeValue("Id"); }
            set
            {
                this.SetAttributeValue("Id", value);
                // Each setter marks the entity dirty right after writing the attribute. Any new
                // setter should follow the same pattern.
                this.SetDirty();
            }
        }

        /// <summary>
        /// This is the primary feature, and this identifier must appear in the list of child or nested Feature elements for the parent Component element.
        /// </summary>
        internal string Primary
        {
            get { return this.GetAttributeValue("Primary"); }
            set
            {
                this.SetAttributeValue("Primary", value);
                this.SetDirty();
            }
        }

        public override object SupportedObject
        {
            // The property grid edits this entity directly.
            get { return this; }
        }
    }
}
