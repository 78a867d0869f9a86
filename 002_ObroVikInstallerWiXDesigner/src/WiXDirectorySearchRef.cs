/*
 * Wraps the XML node of a directory-search reference. Id, Parent and Path each read or write the
 * attribute of the same name on that node, and each setter then calls SetDirty. The entity hands
 * itself out as its SupportedObject.
 */
using System.Xml;
namespace ObroVik.Installer.WiXDesigner
{
  internal class WiXDirectorySearchRef : WiXEntity
  {
    #region Ctors

    internal WiXDirectorySearchRef(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
      : base(project, owner, parent, xmlNode)
    {
    }

    #endregion

    #region Properties

    internal string Id
    {
      get
      {
        // The attribute value comes from GetAttributeValue in WiXEntity; how a missing attribute
        // reads is decided there.
        return this.GetAttributeValue("Id");
      }
      set
      {
        this.SetAttributeValue("Id", value);
        SetDirty();
      }
    }

    internal string Parent
    {
      get
      {
        return this.GetAttributeValue("Parent");
      }
      set
      {
        this.SetAttributeValue("Parent", value);
        SetDirty();
      }
    }

    internal string Path
    {
      get
      {
        return this.GetAttributeValue("Path");
      }
      set
      {
        this.SetAttributeValue("Path", value);
        SetDirty();
      }
    }
    
    /// <summary>
    /// Returns the entity itself rather than a separate view object.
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
