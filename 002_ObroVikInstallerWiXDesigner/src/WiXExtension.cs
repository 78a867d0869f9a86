/*
 * Wraps the XML node of an extension element. Id, Advertise and ContentType each read or write the
 * attribute of the same name, and each setter then calls SetDirty. Advertise is kept as a raw
 * string, not parsed to a boolean.
 */
using System.Xml;
namespace ObroVik.Installer.WiXDesigner
{
  internal class WiXExtension : WiXEntity
  {
    #region Ctors

    internal WiXExtension(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
      : base(project, owner, parent, xmlNode)
    {
    }

    #endregion

    #region Properties

    internal string Id
    {
      get
      {
        return this.GetAttributeValue("Id");
      }
      set
      {
        this.SetAttributeValue("Id", value);
        SetDirty();
      }
    }

    internal string Advertise
    {
      get
      {
        return this.GetAttributeValue("Advertise");
      }
      set
      {
        this.SetAttributeValue("Advertise", value);
        SetDirty();
      }
    }

    internal string ContentType
    {
      get
      {
        return this.GetAttributeValue("ContentType");
      }
      set
      {
        this.SetAttributeValue("ContentType", value);
        SetDirty();
      }
    }

    /// <summary>
    /// SupportedObject is the entity itself, so callers using it work directly on this wrapper.
    /// </summary>
    public override object SupportedObject
    {
      get
      {
        return this;
      }
    }
    #endregion
  }
}
