using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Xml;
using ObroVik.Installer.WiXDesigner.WiXEngine.UserInterface;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Base of the user interface dialogs; its static helpers find a dialog's navigation buttons
    /// and make the standard UI's localization files.
    /// </summary>
    internal class VSDialogBase : VSComponentBase
    {
        public VSDialogBase() { }

        public VSDialogBase(WiXProjectParser project)
            : base(project) { }

        internal static WiXControl GetNextButton(List<WiXEntity> controls)
        {
            return FindButton(controls, "Next");
        }

        internal static WiXControl GetPrevButton(List<WiXEntity> controls)
        {
            return FindButton(controls, "Prev") ?? FindButton(controls, "Back");
        }

        private static WiXControl FindButton(List<WiXEntity> controls, string word)
        {
            return controls.Find(c => c is WiXControl && c.GetAttributeValue("Type") == "PushButton" &&
                (c.GetAttributeValue("Id") ?? string.Empty).IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) as WiXControl;
        }

        /// <summary>
        /// The culture's invariant culture for a neutral LCID ("0"), else the LCID's culture.
        /// </summary>
        internal static CultureInfo GetCultureInfoByLCID(string lcid)
        {
            return ProjectUtilities.IsNeutralLCID(lcid) ? CultureInfo.InvariantCulture : ProjectUtilities.GetCultureInfo(lcid);
        }

        /// <summary>
        /// The culture name used in localization file names ("en-US", or "neutral").
        /// </summary>
        internal static string GetCultureByLCID(string lcid)
        {
            CultureInfo culture = GetCultureInfoByLCID(lcid);
            return culture == CultureInfo.InvariantCulture ? "neutral" : culture.Name;
        }

        /// <summary>
        /// True when the standard UI strings exist in that language.
        /// </summary>
        internal static bool IsLCIDSupported(string lcid)
        {
            CultureInfo culture = GetCultureInfoByLCID(lcid);
            if (culture == CultureInfo.InvariantCulture)
                return false;
            try
            {
                return UIMultiLangResources.ResourceManager.GetResourceSet(culture, true, false) != null;
            }
            catch (MissingManifestResourceException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the standard UI's strings for the culture into a .wxl beside the project
        /// (English strings where the culture has none) and adds the file to the project.
        /// </summary>
        internal static WiXLocalization AddStandardUILocProjectItem(WiXProjectParser model, string wixNamespace, string fileName, CultureInfo culture, bool isSupported)
        {
            VsWiXProject project = model.ProjectManager;
            string path = Path.Combine(project.RootDirectory, fileName);
            XmlDocument document = new XmlDocument();
            string ns = wixNamespace == VsWiXProject.WixNamespaceUri_V3 || string.IsNullOrEmpty(wixNamespace) ? VsWiXProject.WixLocalizationNamespaceUri : wixNamespace;
            XmlElement root = document.CreateElement("WixLocalization", ns);
            if (culture != CultureInfo.InvariantCulture)
                root.SetAttribute("Culture", culture.Name);
            root.SetAttribute("Language", culture == CultureInfo.InvariantCulture ? "0" : culture.LCID.ToString());
            document.AppendChild(root);
            ResourceSet strings = UIMultiLangResources.ResourceManager.GetResourceSet(isSupported ? culture : CultureInfo.InvariantCulture, true, true);
            foreach (System.Collections.DictionaryEntry entry in strings)
            {
                XmlElement text = document.CreateElement("String", ns);
                text.SetAttribute("Id", (string)entry.Key);
                text.InnerText = entry.Value as string;
                root.AppendChild(text);
            }
            document.Save(path);
            project.VsProject.ProjectItems.AddFromFile(path);
            project.AddWiXFile(path);
            return new WiXLocalization(model, null, null, root);
        }
    }
}
