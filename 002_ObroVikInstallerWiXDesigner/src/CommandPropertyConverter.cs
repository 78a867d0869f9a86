/*
 * Shows a file's command property as a target name: the key output's target name when the file has
 * a parent output, otherwise the target name of its parent component's first file if that file is
 * a VSFile.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ObroVik.Installer.WiXDesigner
{
	internal class CommandPropertyConverter : TypeConverter
	{
		#region constructors

		public CommandPropertyConverter() : base() {}

		#endregion

		#region TypeConverter overrides

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
		{
			return true; 
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{ 
			// The lookup runs only for non-empty values being converted to string. Any other
			// value, or a file with neither source, goes to the base conversion.
			if (destinationType == typeof(string) && value != null && !string.IsNullOrEmpty(value.ToString()))
			{
				VSFileType file = context.Instance as VSFileType;
				if (file != null)
				{
					if (file.ParentOutput != null)
					{
						return file.ParentOutput.KeyOutput.TargetName;
					}
					else
					{
						if (file.ParentComponent != null && file.ParentComponent.Files.Count > 0 && file.ParentComponent.Files[0] is VSFile)
						{
							return (file.ParentComponent.Files[0] as VSFile).TargetName;
						}
					}
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion

	}
}
