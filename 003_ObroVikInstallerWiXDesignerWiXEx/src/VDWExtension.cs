/*
 * Gives WiX a compiler extension that contributes an XML schema, read from a resource of this
 * assembly when the compiler is constructed; the outer extension creates that compiler on first
 * request and returns the same instance afterwards.
 */
using System.Xml;
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml;
using System.Xml.Schema;

namespace ObroVik.Installer.WiXDesigner.WiXExtensions
{
    //VDW WiX Extension
    /// <summary>
    /// The VDW WiX extension.
    /// </summary>
    public class VDWExtension : WixExtension
    {
        private VDWCompilerExtension _compiler;

        public override CompilerExtension CompilerExtension
        {
            get
            {
                if (null == this._compiler)
                {
                    this._compiler = new VDWCompilerExtension();
                }
                return this._compiler;
            }
        }
    }

    public class VDWCompilerExtension : CompilerExtension
    {
        private XmlSchema _schema;

        public VDWCompilerExtension()
        {
            // The name must match the embedded XSD's manifest resource name exactly, including the
            // namespace prefix.
            this._schema = LoadXmlSchemaHelper(Assembly.GetExecutingAssembly(), "ObroVik.Installer.WiXDesigner.WiXExtensions.VDWSchema.xsd");
        }

        public override XmlSchema Schema
        {
            get { return _schema; }
        }

        public override void ParseAttribute(SourceLineNumberCollection sourceLineNumbers, XmlElement parentElement, XmlAttribute attribute)
        {
        }
    }
}
