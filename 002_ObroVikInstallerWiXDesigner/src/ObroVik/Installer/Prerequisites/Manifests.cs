using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace ObroVik.Installer.Prerequisites.Manifests
{
    // The bootstrapper package that a custom prerequisite builds into: product.xml with its
    // files and schedules, and a package.xml per culture (the bootstrapper manifest schema).

    /// <summary>
    /// An element of a bootstrapper manifest.
    /// </summary>
    internal abstract class Element
    {
        internal const string Namespace = "http://schemas.microsoft.com/developer/2004/01/bootstrapper";

        internal PackageFilesNode PackageFiles { get; private set; }

        protected Element()
        {
            PackageFiles = new PackageFilesNode();
        }

        internal abstract XmlDocument ToXml();

        /// <summary>
        /// A new element of the manifest schema, appended to the parent.
        /// </summary>
        internal static XmlElement Add(XmlNode parent, string name)
        {
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            return (XmlElement)parent.AppendChild(document.CreateElement(name, Namespace));
        }
    }

    /// <summary>
    /// A file of the package, with what the bootstrapper checks it by.
    /// </summary>
    internal class PackageFile
    {
        internal PackageFile(string sourcePath)
        {
            SourcePath = sourcePath;
        }

        internal string SourcePath { get; private set; }
        internal string Name { get { return Path.GetFileName(SourcePath); } }
        internal string Homesite { get; set; }
        internal string PublicKey { get; set; }
        internal string FileHash { get; set; }

        /// <summary>
        /// The public key of the certificate the file is signed with, as hex.
        /// </summary>
        internal static string ReadPublicKeyFromFile(FileInfo file)
        {
            X509Certificate2 certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(file.FullName));
            return ToHex(certificate.PublicKey.EncodedKeyValue.RawData);
        }

        /// <summary>
        /// The SHA-1 hash of the file, as hex.
        /// </summary>
        internal static string ReadHashFromFile(FileInfo file)
        {
            using (SHA1 sha1 = SHA1.Create())
            using (FileStream stream = file.OpenRead())
                return ToHex(sha1.ComputeHash(stream));
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                hex.Append(b.ToString("X2"));
            return hex.ToString();
        }

        internal void AddTo(XmlElement packageFiles)
        {
            XmlElement element = Element.Add(packageFiles, "PackageFile");
            element.SetAttribute("Name", Name);
            if (!string.IsNullOrEmpty(Homesite))
                element.SetAttribute("HomeSite", Homesite);
            if (!string.IsNullOrEmpty(PublicKey))
                element.SetAttribute("PublicKey", PublicKey);
            if (!string.IsNullOrEmpty(FileHash))
                element.SetAttribute("Hash", FileHash);
        }
    }

    /// <summary>
    /// The files of a product or package.
    /// </summary>
    internal class PackageFilesNode
    {
        internal enum CopyAllFilesValues
        {
            True,
            False,
            IfNotHomesite
        }

        internal PackageFilesNode()
        {
            Files = new List<PackageFile>();
            CopyAllPackageFiles = CopyAllFilesValues.True;
        }

        internal List<PackageFile> Files { get; private set; }
        internal CopyAllFilesValues CopyAllPackageFiles { get; set; }

        internal void AddTo(XmlElement parent)
        {
            XmlElement element = Element.Add(parent, "PackageFiles");
            element.SetAttribute("CopyAllPackageFiles", CopyAllPackageFiles == CopyAllFilesValues.IfNotHomesite ? "IfNotHomeSite" : CopyAllPackageFiles.ToString().ToLowerInvariant());
            foreach (PackageFile file in Files)
                file.AddTo(element);
        }

        /// <summary>
        /// Copies the files beside the manifest.
        /// </summary>
        internal void CopyTo(DirectoryInfo directory, Action<string> log)
        {
            foreach (PackageFile file in Files)
            {
                File.Copy(file.SourcePath, Path.Combine(directory.FullName, file.Name), true);
                log("Copied " + file.Name);
            }
        }
    }

    /// <summary>
    /// When the bootstrapper evaluates an install condition.
    /// </summary>
    internal class Schedule
    {
        internal enum BootstrapPhases
        {
            BuildList,
            BeforePackage,
            AfterPackage
        }

        internal Schedule()
        {
            RunSchedule = new List<BootstrapPhases>();
        }

        internal string Name { get; set; }
        internal List<BootstrapPhases> RunSchedule { get; private set; }

        internal void AddTo(XmlElement schedules)
        {
            XmlElement element = Element.Add(schedules, "Schedule");
            element.SetAttribute("Name", Name);
            foreach (BootstrapPhases phase in RunSchedule)
                Element.Add(element, phase.ToString());
        }
    }

    /// <summary>
    /// The culture-neutral part of the package (product.xml). Its first file is the installer
    /// that the bootstrapper runs.
    /// </summary>
    internal class Product : Element
    {
        internal Product(string productCode)
        {
            ProductCode = productCode;
            Schedules = new List<Schedule>();
        }

        internal string ProductCode { get; private set; }
        internal List<Schedule> Schedules { get; private set; }

        internal override XmlDocument ToXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement product = Add(document, "Product");
            product.SetAttribute("ProductCode", ProductCode);
            PackageFiles.AddTo(product);
            XmlElement commands = Add(product, "Commands");
            commands.SetAttribute("Reboot", "Defer");
            if (PackageFiles.Files.Count > 0)
            {
                XmlElement command = Add(commands, "Command");
                command.SetAttribute("PackageFile", PackageFiles.Files[0].Name);
                command.SetAttribute("Arguments", string.Empty);
                XmlElement defaultExitCode = Add(Add(command, "ExitCodes"), "DefaultExitCode");
                defaultExitCode.SetAttribute("Result", "Success");
            }
            if (Schedules.Count > 0)
            {
                XmlElement schedules = Add(product, "Schedules");
                foreach (Schedule schedule in Schedules)
                    schedule.AddTo(schedules);
            }
            return document;
        }
    }

    /// <summary>
    /// The part of the package for one culture (package.xml), with its display name.
    /// </summary>
    internal class Package : Element
    {
        internal Package(string culture, string displayName)
        {
            Culture = culture;
            DisplayName = displayName;
        }

        internal string Culture { get; private set; }
        internal string DisplayName { get; private set; }

        internal override XmlDocument ToXml()
        {
            XmlDocument document = new XmlDocument();
            XmlElement package = Add(document, "Package");
            package.SetAttribute("Name", "DisplayName");
            package.SetAttribute("Culture", "Culture");
            PackageFiles.AddTo(package);
            XmlElement strings = Add(package, "Strings");
            foreach (KeyValuePair<string, string> text in new Dictionary<string, string> { { "DisplayName", DisplayName }, { "Culture", Culture } })
            {
                XmlElement element = Add(strings, "String");
                element.SetAttribute("Name", text.Key);
                element.InnerText = text.Value;
            }
            return document;
        }
    }

    /// <summary>
    /// A whole bootstrapper package: the product and its packages, built into a folder named by
    /// the product code.
    /// </summary>
    internal class BootstrapperProduct
    {
        internal BootstrapperProduct(string productCode, string displayName)
        {
            Product = new Product(productCode);
            Packages = new List<Package> { new Package("en", displayName) };
        }

        internal Product Product { get; private set; }
        internal List<Package> Packages { get; private set; }

        /// <summary>
        /// Writes product.xml and the packages' package.xml (each in its culture's folder) with
        /// their files; returns the product's folder.
        /// </summary>
        internal DirectoryInfo Build(DirectoryInfo output, Action<string> log)
        {
            DirectoryInfo productDirectory = output.CreateSubdirectory(Product.ProductCode);
            Product.ToXml().Save(Path.Combine(productDirectory.FullName, "product.xml"));
            log("Created product.xml");
            Product.PackageFiles.CopyTo(productDirectory, log);
            foreach (Package package in Packages)
            {
                DirectoryInfo packageDirectory = productDirectory.CreateSubdirectory(package.Culture);
                package.ToXml().Save(Path.Combine(packageDirectory.FullName, "package.xml"));
                log("Created " + package.Culture + "\\package.xml");
                package.PackageFiles.CopyTo(packageDirectory, log);
            }
            return productDirectory;
        }
    }
}
