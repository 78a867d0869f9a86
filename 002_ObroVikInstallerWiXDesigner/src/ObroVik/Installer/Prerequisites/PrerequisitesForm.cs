using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ObroVik.Installer.Prerequisites
{
    /// <summary>
    /// The My Prerequisites dialog: the custom bootstrapper packages that a project develops,
    /// each a folder with a product.xml under the project's "MyPrerequisites" folder.
    /// </summary>
    internal class PrerequisitesForm : Form
    {
        internal const string FolderName = "MyPrerequisites";

        internal static PrerequisitesForm Instance { get; private set; }

        internal PrerequisitesForm()
        {
            Instance = this;
            Text = "My Prerequisites";
        }

        internal ProjectPropertiesInfo ProjectProperties { get; set; }

        /// <summary>
        /// The product codes of the project's custom prerequisites.
        /// </summary>
        internal static List<string> GetPrerequisites(string projectName, string projectDir, string vsVersion)
        {
            List<string> products = new List<string>();
            string folder = Path.Combine(projectDir, FolderName);
            if (!Directory.Exists(folder))
                return products;
            foreach (string productFile in Directory.GetFiles(folder, "product.xml", SearchOption.AllDirectories))
            {
                XmlDocument product = new XmlDocument();
                product.Load(productFile);
                string code = product.DocumentElement != null ? product.DocumentElement.GetAttribute("ProductCode") : null;
                if (!string.IsNullOrEmpty(code))
                    products.Add(code);
            }
            return products;
        }

        /// <summary>
        /// What the prerequisites' editors need to know of the project.
        /// </summary>
        internal class ProjectPropertiesInfo
        {
            internal string ProjectDir { get; set; }
        }
    }
}
