using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// A built-in command the module repurposes or enables (a component of the module, written into
    /// the ribbon's commands): the built-in control under the name the designer gives it, with its
    /// Id shown as IdMso.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(true), ComVisible(false), DefaultEvent("OnAction")]
    public class ADXRibbonCommand : ADXRibbonBuiltInControl
    {
        public ADXRibbonCommand(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ADXRibbonCommand()
        {
        }

        [DefaultValue(""), Description("A string value representing the Id of the built-in Ribbon control.")]
        public string IdMso
        {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }
    }
}
