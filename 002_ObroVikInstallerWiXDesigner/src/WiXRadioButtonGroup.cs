/*
 * Wraps a WiX RadioButtonGroup node and exposes its Property attribute; setting the attribute also
 * marks the entity dirty so the change is saved.
 */
using System.Xml;
using System.Windows.Forms.Design;

namespace ObroVik.Installer.WiXDesigner
{
	class WiXRadioButtonGroup : WiXEntity
	{
		#region Constructor

        internal WiXRadioButtonGroup(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
			: base(project, owner, parent, xmlNode)
		{
		}

		#endregion

		#region Properties

		#region Property

		internal string Property
		{
			get { return GetAttributeValue("Property"); }
			set
			{
				SetAttributeValue("Property", value);
				SetDirty();
			}
		}


		#endregion
      
        public override object SupportedObject
        {
            // Returns null, so this entity offers no object of its own to the designer.
            get { return null; }
        }
        #endregion
    }
}
