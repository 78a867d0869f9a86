using Microsoft.Tools.WindowsInstallerXml;
using ObroVik.Installer.WiXDesigner.WiXExtensions;

// WiX v3 loads an extension given by assembly name through this attribute.
[assembly: AssemblyDefaultWixExtension(typeof(VDWExtension))]
