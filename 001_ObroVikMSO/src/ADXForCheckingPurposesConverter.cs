using System.ComponentModel;
using System.Globalization;

namespace ObroVik.MSO
{
    /// <summary>
    /// The converter of the designers' checked properties: the text typed into the property grid is
    /// kept as NewValue, so that the designer can check it before the change is made.
    /// </summary>
    internal class ADXForCheckingPurposesConverter : StringConverter
    {
        public ADXForCheckingPurposesConverter()
        {
            NewValue = string.Empty;
        }

        public string NewValue { get; set; }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                NewValue = (string)value;
            return base.ConvertFrom(context, culture, value);
        }
    }
}
