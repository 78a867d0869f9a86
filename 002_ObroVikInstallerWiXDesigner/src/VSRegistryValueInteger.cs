/*
 * An integer registry value for the designer's property grid. It reports its kind as integer both
 * to the designer enum and to WiX ("integer"). Value is edited through an Int32 converter and
 * written back to the WiX element as a string.
 */
using System;
using System.ComponentModel;

namespace ObroVik.Installer.WiXDesigner
{
    internal class VSRegistryValueInteger : VSRegistryValueBase
    {
        public VSRegistryValueInteger()
            : base()
        {
        }

        public VSRegistryValueInteger(WiXProjectParser project, WiXRegistryValue wixElement,
            VSComponent parentComponent, VSRegistryValues collection)
            : base(project, wixElement, parentComponent, collection)
        {
        }
			
        [Description("Specifies the data stored in the selected registry value")]
        [TypeConverter(typeof (Int32Converter))]
        [Browsable(true)]
        public override object Value
        {
            get
            {
                if (this.WiXElement != null)
                    return ((WiXRegistryValue) this.WiXElement).Value;
                // With no backing WiX element, the grid shows 0.
                return 0;
            }
            set
            {
                // Null or non-Int32 input is ignored and raises no change notification. An Int32
                // is stored as text, so 42 becomes "42". DoPropertyChanged still fires when there
                // is no element, even though nothing is stored.
                if ((value != null) && (value is Int32))
                {
                    if (this.WiXElement != null)
                        ((WiXRegistryValue) this.WiXElement).Value =
                            Convert.ToString(((Int32) value));
				    this.DoPropertyChanged();
                }
            }
        }

        protected override VSRegistryValueType GetValueType()
        {
            return VSRegistryValueType.vsdrvtInteger;
        }
        protected override string GetWiXValueType() 
        {
            return "integer";
        }

	}
}
