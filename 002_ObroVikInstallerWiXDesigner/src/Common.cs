using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Helpers shared by the designer's views and model.
    /// </summary>
    internal static class Common
    {
        internal const string ProductName = "Designer for Visual Studio WiX Setup Projects";

        /// <summary>
        /// An element with the given attributes (names and values pair by index; either array may
        /// be null). A prefix puts the element under that prefix of its namespace; with
        /// skipEmptyValues, attributes whose value is null or empty are left out.
        /// </summary>
        internal static XmlElement CreateXmlElementWithAttributes(XmlDocument document, string name, string namespaceUri,
            string[] attributeNames, string[] attributeValues, string prefix = "", bool skipEmptyValues = false)
        {
            XmlElement element = string.IsNullOrEmpty(prefix)
                ? document.CreateElement(name, namespaceUri)
                : document.CreateElement(prefix, name, namespaceUri);
            if (attributeNames != null)
            {
                for (int i = 0; i < attributeNames.Length; i++)
                {
                    string value = (attributeValues != null && i < attributeValues.Length) ? attributeValues[i] : null;
                    if (skipEmptyValues && string.IsNullOrEmpty(value))
                        continue;
                    element.SetAttribute(attributeNames[i], value ?? string.Empty);
                }
            }
            return element;
        }

        /// <summary>
        /// The first child entity with the given element name; with recursive, the search goes
        /// depth first through the children's children.
        /// </summary>
        internal static WiXEntity FindChild(IWiXEntity parent, string name, bool recursive)
        {
            if (parent == null)
                return null;
            foreach (WiXEntity child in parent.ChildEntities)
            {
                if (child.Name == name)
                    return child;
                if (recursive)
                {
                    WiXEntity found = FindChild(child, name, true);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A new GUID in the registry form WiX writes ("{...}", upper case).
        /// </summary>
        internal static string GenerateGuid()
        {
            return Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        /// <summary>
        /// A unique identifier body for new elements (callers add a prefix). A module's
        /// identifiers get the module's GUID appended by WiX, so they are kept shorter there to
        /// stay within the 72 characters Windows Installer allows.
        /// </summary>
        internal static string GenerateId(WiXProjectType projectType)
        {
            string id = Guid.NewGuid().ToString("N").ToUpperInvariant();
            return projectType == WiXProjectType.Module ? id.Substring(0, 24) : id;
        }

        internal static string GenerateIconId()
        {
            return "_" + GenerateId(WiXProjectType.Product) + ".exe";
        }

        internal static DialogResult ShowMessage(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        /// <summary>
        /// The name the designer shows for an element (adx:VSName), or null.
        /// </summary>
        internal static string GetDesignerName(IWiXEntity entity)
        {
            XmlElement element = entity.XmlNode as XmlElement;
            string name;
            if (element != null && IsSessionNamed(element))
                return entity.Project.SessionNames.TryGetValue(SessionKey(element), out name) ? name : null;
            if (element == null || !element.HasAttribute("VSName", WiXProjectParser.AdxNamespace))
                return null;
            return element.GetAttribute("VSName", WiXProjectParser.AdxNamespace);
        }

        /// <summary>
        /// Sets adx:VSName, declaring the adx prefix on the document root when it is missing.
        /// WiX takes no extension attribute on a Dialog or a Dependency (candle's CNDL0202): their
        /// names are kept in the model for the session instead.
        /// </summary>
        internal static void SetDesignerName(IWiXEntity entity, string value)
        {
            XmlElement element = entity.XmlNode as XmlElement;
            if (element == null)
                return;
            if (IsSessionNamed(element))
            {
                entity.Project.SessionNames[SessionKey(element)] = value;
                return;
            }
            XmlElement root = element.OwnerDocument.DocumentElement;
            if (root.GetPrefixOfNamespace(WiXProjectParser.AdxNamespace) != "adx")
                root.SetAttribute("xmlns:adx", WiXProjectParser.AdxNamespace);
            XmlAttribute attr = element.OwnerDocument.CreateAttribute("adx", "VSName", WiXProjectParser.AdxNamespace);
            attr.Value = value;
            element.Attributes.SetNamedItem(attr);
        }

        private static bool IsSessionNamed(XmlElement element)
        {
            return element.LocalName == "Dialog" || element.LocalName == "Dependency";
        }

        /// <summary>
        /// A Dialog by its Id, a Dependency by the module it requires.
        /// </summary>
        private static string SessionKey(XmlElement element)
        {
            return element.LocalName + "|" + element.GetAttribute("Id") + element.GetAttribute("RequiredId");
        }

        /// <summary>
        /// True for an existing file that is a .NET assembly.
        /// </summary>
        internal static bool IsAssembly(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            try
            {
                AssemblyName.GetAssemblyName(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    internal static class CommonUtilities
    {
        /// <summary>
        /// The path relative to the base directory ("..\Lib\a.dll"), or the path unchanged when
        /// either is empty or they lie on different roots. WiX projects use backslashes.
        /// </summary>
        internal static string RelativizePathIfPossible(string path, string baseDirectory)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(baseDirectory))
                return path;
            string full = Path.GetFullPath(ToLocal(path));
            string baseFull = Path.GetFullPath(ToLocal(baseDirectory)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (Path.GetPathRoot(full) != Path.GetPathRoot(baseFull))
                return path;
            Uri relative = new Uri(baseFull).MakeRelativeUri(new Uri(full));
            string result = Uri.UnescapeDataString(relative.ToString()).Replace('/', '\\');
            return result.Length == 0 ? "." : result;
        }

        /// <summary>
        /// A relative path resolved against the base directory; rooted paths stay as they are.
        /// </summary>
        internal static string AbsolutePathIfPossible(string path, string baseDirectory)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(baseDirectory) || path.Contains("$("))
                return path;
            string local = ToLocal(path);
            return Path.IsPathRooted(local) ? local : Path.GetFullPath(Path.Combine(ToLocal(baseDirectory), local));
        }

        private static string ToLocal(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }

    /// <summary>
    /// Reports errors of the project-level code in a dialog.
    /// </summary>
    internal static class DTEHelperObject
    {
        internal static void ShowErrorDialog(object sender, Exception error)
        {
            Exception inner = error is TargetInvocationException && error.InnerException != null ? error.InnerException : error;
            Common.ShowMessage(null, inner.Message, Common.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// The WiX IIS extension's schema.
    /// </summary>
    internal static class IISSchema
    {
        internal const string TargetNamespace = @"http://schemas.microsoft.com/wix/IIsExtension";
    }
}
