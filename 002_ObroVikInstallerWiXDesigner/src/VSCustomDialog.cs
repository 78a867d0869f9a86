/*
 * Defines a custom dialog whose constructors, Name, InitializeDialog and Delete all forward to
 * VSDialogBase. Its only addition is the set of property-grid attributes on Name, which list it as
 * "(Name)" and show it read-only.
 */
using System.ComponentModel;
using ObroVik.Installer.Prerequisites;
namespace ObroVik.Installer.WiXDesigner
{
  internal class VSCustomDialog : VSDialogBase
  {
    #region Ctors
    public VSCustomDialog(WiXProjectParser project)
      :
      base(project)
    {
    }

    public VSCustomDialog(WiXProjectParser project, VSUserInterface collection, WiXDialog wixElement, DialogType dialogType,
                          DialogStage dialogStage, DialogScope dialogScope)
      :
      base(project, collection, wixElement, dialogType, dialogStage, dialogScope)
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// ReadOnly only stops editing in the property grid; code can still assign Name through the
    /// setter.
    /// </summary>
    [Browsable(true)]
    [DisplayName("(Name)")]
    [ReadOnly(true)]
    public override string Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        base.Name = value;
      }
    }
    #endregion

    #region Overrides

    protected override void InitializeDialog()
    {
      base.InitializeDialog();
    }

    public override void Delete()
    {
      base.Delete();
    }

    #endregion

  }

}
