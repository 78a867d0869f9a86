/*
 * Defines a script custom action that adds nothing to VSCustomActionBase; both constructors hand
 * every argument, including the parser, collection, custom-action elements and file, unchanged to
 * the base.
 */
namespace ObroVik.Installer.WiXDesigner
{
  internal class VSCustomActionScript : VSCustomActionBase
  {
    #region Coosntructors

    public VSCustomActionScript()
      :
      base()
    {
    }

    public VSCustomActionScript(WiXProjectParser project, VSCustomActions collection, WiXCustomAction wixElement,
                                WiXCustomAction wixElementSetProperty, WiXCustom wixCustom, WiXCustom wixCustomSetProperty,
                                VSBaseFile vsFile)
      :
      base(project, collection, wixElement, wixElementSetProperty, wixCustom, wixCustomSetProperty, vsFile)
    {
    }

    #endregion
  }
}
