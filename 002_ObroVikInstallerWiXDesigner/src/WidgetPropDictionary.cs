/*
 * Holds twelve static dictionaries that map strings to integers. This class never creates or fills
 * them, so each stays null until code elsewhere assigns it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ObroVik.Installer.WiXDesigner
{
	#region Widget prop dictionary
	/// <summary>
	/// All state is static, so every caller shares the same dictionaries whether or not an instance
	/// exists.
	/// </summary>
	internal class WidgetPropDictionary
	{
		internal static Dictionary<string, int> WidgetProps1;

		internal static Dictionary<string, int> WidgetProps2;

		internal static Dictionary<string, int> WidgetProps3;

		internal static Dictionary<string, int> WidgetProps4;

		internal static Dictionary<string, int> WidgetProps5;

		internal static Dictionary<string, int> WidgetProps6;

		internal static Dictionary<string, int> WidgetProps7;

		internal static Dictionary<string, int> WidgetProps8;

		internal static Dictionary<string, int> WidgetProps9;

		internal static Dictionary<string, int> WidgetProps10;

		internal static Dictionary<string, int> WidgetProps11;

		internal static Dictionary<string, int> WidgetProps12;
	}
	#endregion
}
