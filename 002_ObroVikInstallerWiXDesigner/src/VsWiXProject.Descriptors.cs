/*
 * Describes items of a WiX installer project inside the IDE through two nested descriptor classes
 * of VsWiXProject. ReferenceDescriptor works out where a referenced project's build output lands,
 * first by reflection on the reference node and then through DTE. GetProperty builds macro values
 * such as TargetDir or SolutionName from that path and from the solution. SetProjectOutputProperty
 * records per-output-group options as elements in ProjectOutputXMLDocument, built through
 * CreateXmlElement and written back by UpdateXMLDocument; RegisterForCOM instead rewrites a
 * RegisterForCOM.xml beside that file. FileType and FileTypeVerb carry file associations that
 * become ProgId, Extension and Verb elements, while WiXFileDescriptor holds the path, item id,
 * text buffer and document cookie of one WiX source file plus a one-second timer that Dispose
 * stops.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Framework;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE;
using EnvDTE80;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.VisualStudio;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace ObroVik.Installer.WiXDesigner
{
    internal partial class VsWiXProject : IDisposable
    {
        #region ReferenceDescriptor
        public partial class ReferenceDescriptor : IDisposable
        {
            #region FileTypeVerb structure
            /// <summary>
            /// Holds one shell command for a file type. SetProjectOutputProperty writes Verb as the
            /// Verb element's Id, Name as Command, Arguments as Argument when non-empty, and
            /// Sequence unchanged. Because this is a class, the same instance can sit in the verb
            /// lists of several FileType values.
            /// </summary>
            public class FileTypeVerb
            {
                public string Name;
                public string Arguments;
                public string Verb;
                /// <summary>
                /// Kept as a string and copied into the Sequence attribute without trimming, so the
                /// ordering value is exactly the text the caller supplies.
                /// </summary>
                public string Sequence;
                /// <summary>
                /// Leaves every field null. Name and Verb must be filled in before the owning file
                /// type is written, because both are trimmed when the FileTypes block is built.
                /// </summary>
                public FileTypeVerb() { }
                /// <summary>
                /// Stores the four strings unchanged; no trimming or checking happens here.
                /// </summary>
                public FileTypeVerb(string name, string arguments, string verb, string sequence)
                {
                    Name = name;
                    Arguments = arguments;
                    Verb = verb;
                    Sequence = sequence;
                }
            }
            #endregion

            #region FileType structure
            /// <summary>
            /// A value type whose Verbs field refers to a list, so copies of one FileType share the
            /// same verb list. A List of these is what the FileTypes case turns into ProgId
            /// elements, one per entry.
            /// </summary>
            public struct FileType
            {
                public string Name;
                public string Description;
                /// <summary>
                /// A ';'-separated list of extensions; each non-blank item becomes one Extension
                /// element under the ProgId.
                /// </summary>
                public string Extensions;
                /// <summary>
                /// Written, trimmed, to the ProgId Icon attribute when non-empty. The constructor
                /// fills it from its iconID argument.
                /// </summary>
                public string Icon;
                /// <summary>
                /// Becomes the ContentType attribute on every Extension of this type when
                /// non-empty.
                /// </summary>
                public string MIME;
                /// <summary>
                /// Null in default(FileType), and a fresh empty list when the five-argument
                /// constructor runs.
                /// </summary>
                public List<FileTypeVerb> Verbs;

                /// <summary>
                /// A struct constructor must assign every field, so Verbs is set here as well, to a
                /// new empty list.
                /// </summary>
                public FileType(string name, string description, string extensions, string iconID, string mime)
                {
                    this.Name = name;
                    this.Description = description;
                    this.Extensions = extensions;
                    this.Icon = iconID;
                    this.MIME = mime;
                    Verbs = new List<FileTypeVerb>();
                }

                /// <summary>
                /// Because FileType is a struct, calling this on a copy acts in two ways. When
                /// Verbs is already set, the verb lands in the list shared with the original. When
                /// Verbs is null, the new list is stored only in the copy and the original stays
                /// without verbs.
                /// </summary>
                public void AddVerb(FileTypeVerb verbItem)
                {
                    if (Verbs == null)
                        Verbs = new List<FileTypeVerb>();
                    Verbs.Add(verbItem);
                }
            }
            #endregion

            /// <summary>
            /// Resolves the full path of the referenced project's build output. It first reads a
            /// non-public ReferencedProjectOutputPath property by reflection and returns it if it
            /// is non-empty. Otherwise it falls back to per-project-kind lookups through DTE. It
            /// returns an empty string when nothing can be found or the project kind is not one of
            /// those handled.
            /// </summary>
            public string GetPrimaryOutput()
            {
                // Stays empty unless one of the branches below assigns it.
                string result = string.Empty;
                // With no ReferencedProject the reflection step is skipped, and the DTE checks
                // below then return the empty result.
                object projectReference = (ReferencedProject != null) ? ReferencedProject.GetReferenceNodeById(ID) : null;
                if (projectReference != null)
                {
                    try
                    {
                        // The property is non-public, so it is read by reflection. Any exception
                        // is swallowed so that the DTE-based fallback below still runs.
                        PropertyInfo pi = projectReference.GetType().GetProperty("ReferencedProjectOutputPath",
                            BindingFlags.Instance | BindingFlags.NonPublic);
                        if (pi != null)
                        {
                            // A failed cast here is caught below like any other reflection error,
                            // which leads on to the DTE fallback.
                            string s = (string)pi.GetValue(projectReference, null);
                            if (!string.IsNullOrEmpty(s))
                                return s;
                        }
                    }
                    catch (Exception) { }
                }

                // Without a DTE project there is nothing left to query, so the empty string is
                // returned.
                if ((ReferencedProject == null) || (ReferencedProject.VsProject == null))
                    return result;
                
                EnvDTE.Project vsProject = ReferencedProject.VsProject;

                SolutionBuild solutionBuild = vsProject.DTE.Solution.SolutionBuild;
                // Used only by the late-bound branch, to pick a configuration by name.
                string configurationName = ReferencedProject.ActiveConfiguration;

                // The Kind GUID selects how the output is located. Kinds not listed leave the
                // result empty.
                switch (vsProject.Kind)
                {
                    // These three kinds share one approach. FullPath and OutputFileName come from
                    // project properties, and OutputPath comes from the active configuration.
                    case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
                    case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
                    case "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}":
                        {
                            Property prop;
                            // If FullPath is not found, projectDir stays empty, and GetFullPath
                            // below then resolves a relative OutputPath against the process's
                            // current directory.
                            string projectDir = string.Empty;
                            string outFileName = string.Empty;
                            // DTE property collections are indexed from 1, so the loop runs up to
                            // Count inclusive. Names match ignoring case, and a later duplicate
                            // would overwrite an earlier one.
                            for (int i = 1; i <= vsProject.Properties.Count; i++)
                            {
                                prop = vsProject.Properties.Item(i);
                                if (!string.IsNullOrEmpty(prop.Name))
                                {
                                    if (prop.Name.Equals("FullPath", StringComparison.InvariantCultureIgnoreCase))
                                        projectDir = (string)prop.Value;
                                    else if (prop.Name.Equals("OutputFileName", StringComparison.InvariantCultureIgnoreCase))
                                        outFileName = (string)prop.Value;
                                }
                            }
                            // This reads the project's own active configuration through its
                            // ConfigurationManager, not the ActiveConfiguration string held by
                            // ReferencedProject.
                            Configuration currentConfig = vsProject.ConfigurationManager.ActiveConfiguration;
                            // Convert.ToString turns a null property value into an empty string,
                            // which sends control to the project-directory case below.
                            string outputPath = Convert.ToString(currentConfig.Properties.Item("OutputPath").Value);
                            // A relative OutputPath is resolved against the project directory. For
                            // example, a project directory of C:\p with bin\Debug\ and output
                            // a.dll gives C:\p\bin\Debug\a.dll. With no OutputPath the file is
                            // assumed to sit in the project directory.
                            if (outputPath != string.Empty)
                            {
                                // A rooted OutputPath ignores the project directory; for example
                                // D:\build\ with a.dll gives D:\build\a.dll.
                                if (Path.IsPathRooted(outputPath))
                                    result = Path.Combine(outputPath, outFileName);
                                else
                                {
                                    // GetFullPath also collapses '..' segments; for example C:\p
                                    // with ..\out gives C:\out.
                                    result = Path.GetFullPath(Path.Combine(projectDir, outputPath));
                                    result = Path.Combine(result, outFileName);
                                }
                            }
                            else
                                result = Path.Combine(projectDir, outFileName);
                        }
                        break;
                    // This kind has no OutputFileName to read. The primary output path is taken
                    // straight from a matching configuration object.
                    case "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}":
                        {
                            // This project kind exposes its configurations only through late
                            // binding, so members are invoked by name. The COM collection is
                            // 1-based, which is why j starts at 1.
                            object projObj = vsProject.Object;                            
                            // Exceptions from these late-bound calls are not caught in this branch
                            // and propagate to the caller.
                            object outputGroups = projObj.GetType().InvokeMember(
                                "Configurations", BindingFlags.GetProperty, null, projObj, null);
                            // Count comes back as an object and is converted. Zero configurations
                            // skip the loop and leave the result empty.
                            int gItemCount = Convert.ToInt32(outputGroups.GetType().InvokeMember(
                                "Count", BindingFlags.GetProperty, null, outputGroups, null));

                            // Configurations are visited in collection order, from 1 to Count
                            // inclusive.
                            for (int j = 1; j <= gItemCount; j++)
                            {
                                // Item is invoked as a method, with the 1-based index as its
                                // single argument.
                                object currentGroup = outputGroups.GetType().InvokeMember("Item", 
                                    BindingFlags.InvokeMethod, null, outputGroups, new object[] { j });
                                
                                // An empty configurationName makes IndexOf return 0 for every
                                // name, so the first configuration is chosen. With a name set,
                                // Debug matches a configuration named Debug|Win32.
                                string cn = Convert.ToString(currentGroup.GetType().InvokeMember("Name", 
                                    BindingFlags.GetProperty, null, currentGroup, null));

                                // A configuration counts as active when its name contains the
                                // active configuration name, ignoring case. The first such
                                // configuration wins.
                                if (cn.IndexOf(configurationName, StringComparison.InvariantCultureIgnoreCase) >= 0)
                                {
                                    // If no configuration name matches, the loop ends with result
                                    // still empty.
                                    result = Convert.ToString(currentGroup.GetType().InvokeMember(
                                       "PrimaryOutput", BindingFlags.GetProperty, null, currentGroup, null));
                                    // This break leaves only the for loop; the switch's own break
                                    // follows it.
                                    break;
                                }
                            }
                        }
                        break;
                    // For this kind the output folder is not read from DTE configuration
                    // properties. GetChromeOutputPath parses it out of the project file itself.
                    case "{656346D9-4656-40DA-A068-22D5425D4639}":
                        {
                            // Everything is saved first because the output path is read from the
                            // project file on disk. Unsaved edits would otherwise be missed.
                            this.SaveSolution(vsProject);

                            // Same property scan as the first branch, but AssemblyName is
                            // collected instead of OutputFileName.
                            Property prop;
                            string projectDir = string.Empty;
                            string assemblyName = string.Empty;
                            for (int i = 1; i <= vsProject.Properties.Count; i++)
                            {
                                prop = vsProject.Properties.Item(i);
                                if (!string.IsNullOrEmpty(prop.Name))
                                {
                                    if (prop.Name.Equals("FullPath", StringComparison.InvariantCultureIgnoreCase))
                                        projectDir = (string)prop.Value;
                                    else if (prop.Name.Equals("AssemblyName", StringComparison.InvariantCultureIgnoreCase))
                                        assemblyName = (string)prop.Value;
                                }
                            }
                            Configuration config = null;
                            // Reading the active configuration can throw for this project kind.
                            // When it is unavailable, the solution's active configuration name is
                            // used instead.
                            try
                            {
                                config = vsProject.ConfigurationManager.ActiveConfiguration;
                            }
                            catch { }
                            string outputPath = string.Empty;
                            // Falls back to the solution build's active configuration name, which
                            // is then matched against PropertyGroup conditions in the project
                            // file.
                            if (config == null)
                                outputPath = GetChromeOutputPath(vsProject.FullName,
                                    vsProject.DTE.Solution.SolutionBuild.ActiveConfiguration.Name);
                            else
                                outputPath = GetChromeOutputPath(vsProject.FullName, config.ConfigurationName);
                            // When an OutputPath is found, both the rooted and the relative form
                            // end in AssemblyName with its extension dropped and .dll added, so
                            // Lib and Lib.exe both give Lib.dll. Without one, projectDir and
                            // assemblyName are joined as they are, with no .dll added.
                            if (outputPath != string.Empty)
                            {
                                if (Path.IsPathRooted(outputPath))
                                    result = Path.Combine(outputPath, Path.GetFileNameWithoutExtension(assemblyName) + ".dll");
                                else
                                {
                                    // A relative path is resolved against the project folder, as
                                    // in the first branch.
                                    result = Path.GetFullPath(Path.Combine(projectDir, outputPath));
                                    result = Path.Combine(result, Path.GetFileNameWithoutExtension(assemblyName) + ".dll");
                                }
                            }
                            else
                                result = Path.Combine(projectDir, assemblyName);
                        }
                        break;
                }
                // Every branch, including kinds not listed, reaches here unless the reflection
                // step returned early.
                return result;
            }

            /// <summary>
            /// Writes one option of an output group into ProjectOutputXMLDocument and then saves
            /// that document. It does nothing when XSLT outputs are unsupported or the document has
            /// no root element. RegisterForCOM is the one exception: it edits a separate
            /// RegisterForCOM.xml next to the project output file, and noAction is cleared so the
            /// main document is not rewritten.
            /// </summary>
            public void SetProjectOutputProperty(OutputGroup outputGroup, OutputGroupProperties property, object value)
            {
                // Each guard returns before anything is touched, so no file is written, not even
                // RegisterForCOM.xml.
                if (!xsltOutputsSupported)
                    return;
                if (ProjectOutputXMLDocument == null) return;
                if (ProjectOutputXMLDocument.DocumentElement == null) return;
                // Stays true for every property except RegisterForCOM, and decides whether the
                // main document is saved at the end.
                bool noAction = true;
                // The group element is named after the OutputGroup enum value. It is reused on
                // later calls, because createIfNotExists finds an existing one first.
                XmlElement outputElement = 
                    CreateXmlElement(ProjectOutputXMLDocument.DocumentElement, outputGroup.ToString(), true, false);
                if (outputElement != null)
                {
                    XmlElement propElement;
                    // Most cases cast value directly to bool or string, so a value of the wrong
                    // type throws InvalidCastException before anything is saved. FileTypes tests
                    // the type instead and ignores anything that is neither null nor a
                    // List<FileType>.
                    switch (property)
                    {
                        case OutputGroupProperties.IsInGAC:
                            {
                                // The Assembly element exists only while the value is true, where
                                // it holds ".net". A false value removes it entirely rather than
                                // storing a negative.
                                propElement = CreateXmlElement(outputElement, "Assembly", (bool)value, false);
                                // With value false the element is only looked up, so an absent
                                // element yields null and nothing changes.
                                if (propElement != null)
                                {
                                    if ((bool)value)
                                    {
                                        // Every setter below removes the old first child before
                                        // appending, so each element holds exactly one value node
                                        // after repeated calls.
                                        if (propElement.FirstChild != null)
                                            propElement.RemoveChild(propElement.FirstChild);
                                        // The text is the fixed marker .net; no other value is
                                        // written into Assembly.
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode(".net"));
                                    }
                                    else
                                        outputElement.RemoveChild(propElement);
                                }
                            }
                            break;
                        case OutputGroupProperties.Condition:
                        case OutputGroupProperties.HKCUKey:
                            {
                                // The element is named after the enum value itself, so these two
                                // properties land in elements called Condition and HKCUKey.
                                string key = property.ToString();
                                // Condition and HKCUKey are stored as CDATA so that characters
                                // like < or & in conditions survive unescaped. A null or empty
                                // value deletes the element.
                                propElement = CreateXmlElement(outputElement, key, !string.IsNullOrEmpty((string)value), false);
                                if (propElement != null)
                                {
                                    if (!string.IsNullOrEmpty((string)value))
                                    {
                                        if (propElement.FirstChild != null)
                                            propElement.RemoveChild(propElement.FirstChild);
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateCDataSection((string)value));
                                    }
                                    else
                                        outputElement.RemoveChild(propElement);
                                }
                            }
                            break;
                        case OutputGroupProperties.DiskId:
                            {
                                // DiskId is created whatever the value. Unlike Condition, an empty
                                // value does not remove the element.
                                propElement = CreateXmlElement(outputElement, "DiskId", true, false);
                                if (propElement != null)
                                {
                                    if (propElement.FirstChild != null)
                                        propElement.RemoveChild(propElement.FirstChild);
                                    // The disk id is stored as text, so value must be a string
                                    // even when it holds a number.
                                    propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode((string)value));
                                }
                            }
                            break;
                        case OutputGroupProperties.FileTypes:
                            {
                                #region Output Group File Types
                                // A null value removes the whole FileTypes block. A list rebuilds
                                // it from scratch, so entries dropped from the list vanish from
                                // the file.
                                if (value == null)
                                {
                                    // remove FileTypes element if exists
                                    XmlElement fileTypesElement = CreateXmlElement(outputElement, "FileTypes", false, false);
                                    if (fileTypesElement != null)
                                        outputElement.RemoveChild(fileTypesElement);
                                }
                                else if (value is List<FileType>)
                                {
                                    XmlElement fileTypesElement = CreateXmlElement(outputElement, "FileTypes", true, false);
                                    if (fileTypesElement != null)
                                    {
                                        // XmlElement.RemoveAll clears attributes as well as child
                                        // nodes, so the block starts bare before it is rebuilt.
                                        if (fileTypesElement.HasChildNodes)
                                            fileTypesElement.RemoveAll();
                                        List<FileType> fileTypeList = (List<FileType>)value;
                                        // An empty list leaves an empty FileTypes element in place
                                        // rather than deleting it; only null removes it.
                                        if (fileTypeList.Count > 0)
                                        {
                                            // List order is kept, so ProgId elements appear in the
                                            // same order as the file types.
                                            foreach (FileType fileType in fileTypeList)
                                            {
                                                #region ProfId
                                                // One ProgId is written per file type. It is always
                                                // advertised, and Description and Icon are written
                                                // only when non-empty. An explicit xmlns attribute
                                                // is added so the nodes carry the WiX namespace when
                                                // the document is serialised.
                                                XmlElement progIdElement = CreateXmlElement(fileTypesElement, "ProgId", true, true);
                                                // forceCreate appends a new ProgId for every file
                                                // type, even when one already exists.
                                                if (progIdElement != null)
                                                {
                                                    XmlAttribute attr;
                                                    attr = ProjectOutputXMLDocument.CreateAttribute("Id");
                                                    // Name, Extensions and each verb's Verb and Name are
                                                    // trimmed without a null check, so they must be set
                                                    // on every entry.
                                                    attr.Value = fileType.Name.Trim();
                                                    progIdElement.Attributes.Append(attr);
                                                    // Optional attributes are added only for non-empty
                                                    // fields, so an empty Description leaves no
                                                    // Description attribute at all.
                                                    if (!string.IsNullOrEmpty(fileType.Description))
                                                    {
                                                        attr = ProjectOutputXMLDocument.CreateAttribute("Description");
                                                        attr.Value = fileType.Description.Trim();
                                                        progIdElement.Attributes.Append(attr);
                                                    }
                                                    // Advertise is hard-coded; no field of FileType can
                                                    // turn it off.
                                                    attr = ProjectOutputXMLDocument.CreateAttribute("Advertise");
                                                    attr.Value = "yes";
                                                    progIdElement.Attributes.Append(attr);
                                                    if (!string.IsNullOrEmpty(fileType.Icon))
                                                    {
                                                        attr = ProjectOutputXMLDocument.CreateAttribute("Icon");
                                                        attr.Value = fileType.Icon.Trim();
                                                        progIdElement.Attributes.Append(attr);
                                                    }
                                                    attr = ProjectOutputXMLDocument.CreateAttribute("xmlns");
                                                    attr.Value = Parent.WixNamespaceUri;
                                                    progIdElement.Attributes.Append(attr);

                                                    // Extensions is a ';'-separated list, and blank
                                                    // items are skipped. For example "txt; log;;" gives
                                                    // two Extension elements, txt and log.
                                                    string[] extList = fileType.Extensions.Split(new char[] { ';' });
                                                    foreach (string ext in extList)
                                                    {
                                                        string extension = ext.Trim();
                                                        if (!string.IsNullOrEmpty(extension))
                                                        {
                                                            #region Extension
                                                            // One Extension element is written per non-blank
                                                            // item. Its Id is the trimmed text with no dot
                                                            // handling, so .txt is written as .txt and txt as
                                                            // txt.
                                                            XmlElement extElement = CreateXmlElement(progIdElement, "Extension", true, true);
                                                            if (extElement != null)
                                                            {
                                                                attr = ProjectOutputXMLDocument.CreateAttribute("Id");
                                                                attr.Value = extension;
                                                                extElement.Attributes.Append(attr);

                                                                if (!string.IsNullOrEmpty(fileType.MIME))
                                                                {
                                                                    attr = ProjectOutputXMLDocument.CreateAttribute("ContentType");
                                                                    attr.Value = fileType.MIME.Trim();
                                                                    extElement.Attributes.Append(attr);
                                                                }
                                                                attr = ProjectOutputXMLDocument.CreateAttribute("xmlns");
                                                                attr.Value = Parent.WixNamespaceUri;
                                                                extElement.Attributes.Append(attr);

                                                                // Every extension of a file type gets a copy of all
                                                                // of that type's verbs. Sequence is written
                                                                // untrimmed.
                                                                foreach (FileTypeVerb ftVerb in fileType.Verbs)
                                                                {
                                                                    #region Veb
                                                                    // Each verb becomes a new Verb element under the
                                                                    // current Extension, again forced so that several
                                                                    // verbs do not collapse into one.
                                                                    XmlElement verbElement = CreateXmlElement(extElement, "Verb", true, true);
                                                                    if (verbElement != null)
                                                                    {
                                                                        // Verb supplies the Id and Name supplies the
                                                                        // Command.
                                                                        attr = ProjectOutputXMLDocument.CreateAttribute("Id");
                                                                        attr.Value = ftVerb.Verb.Trim();
                                                                        verbElement.Attributes.Append(attr);
                                                                        attr = ProjectOutputXMLDocument.CreateAttribute("Command");
                                                                        attr.Value = ftVerb.Name.Trim();
                                                                        verbElement.Attributes.Append(attr);
                                                                        // Argument is left out when Arguments is null or
                                                                        // empty.
                                                                        if (!string.IsNullOrEmpty(ftVerb.Arguments))
                                                                        {
                                                                            attr = ProjectOutputXMLDocument.CreateAttribute("Argument");
                                                                            attr.Value = ftVerb.Arguments.Trim();
                                                                            verbElement.Attributes.Append(attr);
                                                                        }
                                                                        attr = ProjectOutputXMLDocument.CreateAttribute("Sequence");
                                                                        attr.Value = ftVerb.Sequence;
                                                                        verbElement.Attributes.Append(attr);
                                                                        attr = ProjectOutputXMLDocument.CreateAttribute("xmlns");
                                                                        attr.Value = Parent.WixNamespaceUri;
                                                                        verbElement.Attributes.Append(attr);
                                                                    }
                                                                    #endregion
                                                                }
                                                            }
                                                            #endregion
                                                        }
                                                    }
                                                }
                                                #endregion
                                            }
                                        }
                                    }
                                }
                                #endregion
                            }
                            break;
                            // others element with bool values
                        case OutputGroupProperties.Compressed:
                        case OutputGroupProperties.Hidden:
                        case OutputGroupProperties.KeyPath:
                        case OutputGroupProperties.ReadOnly:
                        case OutputGroupProperties.System:
                        case OutputGroupProperties.Vital:
                        case OutputGroupProperties.TrueType:
                        case OutputGroupProperties.Permanent:
                        case OutputGroupProperties.Transitive:
                            {

                                // Each of these properties is stored in an element named after the
                                // enum value, holding yes for true and no for false. Unlike
                                // IsInGAC, the element is kept in both cases.
                                propElement = CreateXmlElement(outputElement, property.ToString(), true, false);
                                if (propElement != null)
                                {
                                    if (propElement.FirstChild != null)
                                        propElement.RemoveChild(propElement.FirstChild);
                                    if ((bool)value)
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode("yes"));
                                    else
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode("no"));
                                }
                            }
                            break;
                        case OutputGroupProperties.Register:
                            {
                                // Register maps to SelfRegCost, stored as "1" when true and "0"
                                // when false.
                                propElement = CreateXmlElement(outputElement, "SelfRegCost", true, false);
                                if (propElement != null)
                                {
                                    if (propElement.FirstChild != null)
                                        propElement.RemoveChild(propElement.FirstChild);
                                    if ((bool)value)
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode("1"));
                                    else
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode("0"));
                                }
                            }
                            break;
                        case OutputGroupProperties.SharedLegacy:
                            {
                                // SharedLegacy maps to SharedDllRefCount, stored as "yes" or "no".
                                propElement = CreateXmlElement(outputElement, "SharedDllRefCount", true, false);
                                if (propElement != null)
                                {
                                    if (propElement.FirstChild != null)
                                        propElement.RemoveChild(propElement.FirstChild);
                                    if ((bool)value)
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode("yes"));
                                    else
                                        propElement.AppendChild(ProjectOutputXMLDocument.CreateTextNode("no"));
                                }
                            }
                            break;
                        case OutputGroupProperties.RegisterForCOM:
                            {
                                // Clearing the flag skips UpdateXMLDocument at the end, so the
                                // main output document is not rewritten, even though the group
                                // element above may have just been created in memory.
                                noAction = false;
                                // The COM registry file lives in the same folder as the project
                                // output XML. If it does not exist, nothing happens.
                                string fileNameXML = Path.Combine(Path.GetDirectoryName(ProjectOutputXMLFilePath), "RegisterForCOM.xml");
                                // A missing file means the request is dropped without notice; this
                                // method does not create RegisterForCOM.xml.
                                if (File.Exists(fileNameXML))
                                {
                                    #region "Get elements list"
                                    // XmlResolver is set to null so loading does not fetch any
                                    // external DTD or entity that the file refers to.
                                    XmlDocument doc = new XmlDocument();
                                    doc.XmlResolver = null;
                                    doc.Load(fileNameXML);
                                    if (doc.DocumentElement != null)
                                    {
                                        XmlNode itemNode = null;
                                        // Finds the entry for this output by Type "ProjectOutput"
                                        // and a Name equal to Caption, ignoring case. Only the
                                        // first match is removed, then it is re-added when the
                                        // value is true. Toggling therefore replaces the entry
                                        // rather than duplicating it.
                                        foreach (XmlNode child in doc.DocumentElement.ChildNodes)
                                        {
                                            XmlAttribute att = child.Attributes["Type"];
                                            if (att != null && !string.IsNullOrEmpty(att.Value) &&
                                                att.Value.Equals("ProjectOutput", StringComparison.OrdinalIgnoreCase))
                                            {
                                                // Name is compared with Caption ignoring case, so
                                                // captions that differ only in case count as the
                                                // same entry.
                                                att = child.Attributes["Name"];
                                                if (att != null && !string.IsNullOrEmpty(att.Value) &&
                                                    att.Value.Equals(Caption, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    itemNode = child;
                                                    break;
                                                }
                                            }
                                        }

                                        // Removing before the value check means a false value
                                        // simply deletes the entry.
                                        if (itemNode != null)
                                            doc.DocumentElement.RemoveChild(itemNode);
                                        if ((bool)value)
                                        {
                                            // The root's other entries are kept; only this
                                            // output's COMEntry is replaced.
                                            XmlElement newElement = doc.CreateElement("COMEntry");

                                            // The new entry gets Type, Name, Id, SharedFileId,
                                            // DirectoryId and Source attributes, in that order.
                                            XmlAttribute att;
                                            att = doc.CreateAttribute("Type");
                                            att.Value = "ProjectOutput";
                                            newElement.Attributes.Append(att);
                                            att = doc.CreateAttribute("Name");
                                            att.Value = Caption;
                                            newElement.Attributes.Append(att);

                                            // Resolving the output here may query DTE, and for one
                                            // project kind it saves all open documents first.
                                            string primaryOutput = this.GetPrimaryOutput();

                                            att = doc.CreateAttribute("Id");
                                            // The Id is "_" plus the output file name without
                                            // extension. For example, C:\out\Foo.dll gives "_Foo".
                                            att.Value = "_" + Path.GetFileNameWithoutExtension(primaryOutput);
                                            newElement.Attributes.Append(att);
                                            att = doc.CreateAttribute("SharedFileId");
                                            // SharedFileId is copied as it is from the descriptor.
                                            att.Value = SharedFileId;
                                            newElement.Attributes.Append(att);
                                            att = doc.CreateAttribute("DirectoryId");
                                            // For example, a Caption of App gives a DirectoryId of
                                            // App.Binaries.
                                            att.Value = Caption + ".Binaries";
                                            newElement.Attributes.Append(att);
                                            att = doc.CreateAttribute("Source");
                                            // Source is the output's folder, made relative to the
                                            // project root where possible, with the file name
                                            // appended.
                                            att.Value = Path.Combine(CommonUtilities.RelativizePathIfPossible(
                                                Path.GetDirectoryName(primaryOutput), Parent.RootDirectory),
                                                Path.GetFileName(primaryOutput));
                                            newElement.Attributes.Append(att);

                                            // The entry is appended at the end, so switching an
                                            // output off and on again moves its entry to the last
                                            // position.
                                            doc.DocumentElement.AppendChild(newElement);
                                        }
                                        // The whole COM file is rewritten immediately. The main
                                        // output document is not saved on this path.
                                        using (XmlTextWriter writer = new XmlTextWriter(fileNameXML, System.Text.Encoding.UTF8))
                                        {
                                            // The writer recreates the file in UTF-8 with
                                            // indentation, replacing its previous contents.
                                            writer.Formatting = Formatting.Indented;
                                            doc.WriteTo(writer);
                                            writer.Flush();
                                        }
                                    }
                                    #endregion
                                }
                            }
                            break;
                    }
                    // For every property but RegisterForCOM, the whole document is saved after
                    // each single change, and only if its file already exists.
                    if (noAction)
                        UpdateXMLDocument();
                }
            }

            /// <summary>
            /// Expands a build macro name for this reference. Names are compared with case. An
            /// unknown name, or one that cannot be resolved, yields an empty string.
            /// </summary>
            public string GetProperty(string propertyName, string culture)
            {
                // Names of the supported macros. The switch compares them with ordinal,
                // case-sensitive string equality.
                const string varFullConfiguration = "FullConfiguration";
                const string varConfiguration = "Configuration";
                const string varPlatform = "Platform";
                const string varProjectDir = "ProjectDir";
                const string varProjectExt = "ProjectExt";
                const string varProjectFileName = "ProjectFileName";
                const string varProjectName = "ProjectName";
                const string varProjectPath = "ProjectPath";
                const string varTargetDir = "TargetDir";
                const string varTargetExt = "TargetExt";
                const string varTargetFileName = "TargetFileName";
                const string varTargetName = "TargetName";
                const string varTargetPath = "TargetPath";
                const string varSolutionDir = "SolutionDir";
                const string varSolutionExt = "SolutionExt";
                const string varSolutionFileName = "SolutionFileName";
                const string varSolutionName = "SolutionName";
                const string varSolutionPath = "SolutionPath";
                switch (propertyName)
                {
                    case varConfiguration:
                        {
                            // A null ReferencedProject skips the case and reaches the final empty
                            // return.
                            if (ReferencedProject != null)
                            {
                                // ActiveConfiguration may carry a platform after '|'. For example
                                // "Debug|x86" gives Configuration "Debug", Platform "x86" and
                                // FullConfiguration "Debug|x86".
                                if(ReferencedProject.ActiveConfiguration.IndexOf('|') != -1)
                                    return (ReferencedProject.ActiveConfiguration.Split(new char[] { '|' })[0]);
                                // Without a '|', the whole string is the configuration name.
                                return ReferencedProject.ActiveConfiguration;
                            }
                        }
                        break;
                    case varFullConfiguration:
                        {
                            if (ReferencedProject != null)
                                return ReferencedProject.ActiveConfiguration;
                        }
                        break;
                    case varPlatform:
                        {
                            if (ReferencedProject != null)
                            {
                                // Split keeps the part after the first '|', so Debug|x86 gives
                                // x86. Without a '|', the platform name comes from the DTE
                                // project's active configuration instead of the stored string.
                                if (ReferencedProject.ActiveConfiguration.IndexOf('|') != -1)
                                    return (ReferencedProject.ActiveConfiguration.Split(new char[] { '|' })[1]);
                                else if (ReferencedProject.VsProject != null)
                                    return (ReferencedProject.VsProject.ConfigurationManager.ActiveConfiguration.PlatformName);
                            }
                        }
                        break;
                    case varProjectDir:
                        {
                            // A trailing separator is added; for example C:\p\a.proj gives C:\p\.
                            if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetDirectoryName(ReferencedProject.VsProject.FullName) + Path.DirectorySeparatorChar;
                        }
                        break;
                    case varProjectExt:
                        {
                            // Path.GetExtension keeps the leading dot of the project file's
                            // extension.
                            if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetExtension(ReferencedProject.VsProject.FullName);
                        }
                        break;
                    case varProjectFileName:
                        {
                            if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetFileName(ReferencedProject.VsProject.FullName);
                        }
                        break;
                    case varProjectName:
                        {
                            // Path.GetFileName is applied to the project's display name, so any
                            // text up to a final separator would be dropped.
                            if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetFileName(ReferencedProject.VsProject.Name);
                        }
                        break;
                    case varProjectPath:
                        {
                            // ProjectPath is the full path of the project file itself.
                            if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return ReferencedProject.VsProject.FullName;
                        }
                        break;
                    case varTargetDir:
                        {
                            // Each Target macro calls GetPrimaryOutput afresh, so its DTE lookups,
                            // and for one project kind its save of all documents, repeat every
                            // time a macro is expanded.
                            string primaryOutput = this.GetPrimaryOutput();
                            if (!string.IsNullOrEmpty(primaryOutput))
                                return Path.GetDirectoryName(primaryOutput) + Path.DirectorySeparatorChar;
                        }
                        break;
                    case varTargetExt:
                        {
                            string primaryOutput = this.GetPrimaryOutput();
                            // TargetExt includes the dot, for example .dll, while TargetName drops
                            // the extension entirely.
                            if (!string.IsNullOrEmpty(primaryOutput))
                                return Path.GetExtension(primaryOutput);
                        }
                        break;
                    case varTargetFileName:
                        {
                            string primaryOutput = this.GetPrimaryOutput();
                            if (!string.IsNullOrEmpty(primaryOutput))
                                return Path.GetFileName(primaryOutput);
                        }
                        break;
                    case varTargetName:
                        {
                            string primaryOutput = this.GetPrimaryOutput();
                            if (!string.IsNullOrEmpty(primaryOutput))
                                return Path.GetFileNameWithoutExtension(primaryOutput);
                        }
                        break;
                    case varTargetPath:
                        {
                            // Without a culture, or when the output cannot be found, the plain
                            // path or the empty string is returned. This case ends in a return, so
                            // it needs no break.
                            string primaryOutput = this.GetPrimaryOutput();
                            // With a culture, the file is placed in a culture subfolder. For
                            // example C:\out\a.dll with "de" gives C:\out\de\a.dll.
                            if (!string.IsNullOrEmpty(culture) && !string.IsNullOrEmpty(primaryOutput))
                                return (Path.Combine(Path.Combine(Path.GetDirectoryName(primaryOutput),
                                    culture), Path.GetFileName(primaryOutput)));
                            return primaryOutput;
                        }
                    case varSolutionDir:
                        {
                            // The solution macros share one pattern: ask IVsSolution for its info,
                            // and if that is unavailable, read the DTE solution path of the
                            // referenced project.
                            Microsoft.VisualStudio.Shell.Interop.IVsSolution sol = ProjectUtilities.GetVsSolution();
                            string solutionDirectory;
                            string solutionFile;
                            // SolutionDir from IVsSolution is returned as the service gives it,
                            // while the DTE fallback appends a separator itself.
                            string userOptionsFile;
                            // IVsSolution is preferred for solution macros. The DTE solution path
                            // is the fallback when the service is missing or the call fails.
                            if ((sol != null) && ErrorHandler.Succeeded(
                                    sol.GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile)))
                                return solutionDirectory;
                            else if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetDirectoryName(ReferencedProject.VsProject.DTE.Solution.FullName) + Path.DirectorySeparatorChar;
                        }
                        break;
                    case varSolutionExt:
                        {
                            Microsoft.VisualStudio.Shell.Interop.IVsSolution sol = ProjectUtilities.GetVsSolution();
                            string solutionDirectory;
                            string solutionFile;
                            string userOptionsFile;
                            // Path.GetExtension keeps the leading dot of the solution file's
                            // extension.
                            if ((sol != null) && ErrorHandler.Succeeded(
                                    sol.GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile)))
                                return Path.GetExtension(solutionFile);
                            else if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetExtension(ReferencedProject.VsProject.DTE.Solution.FullName);
                        }
                        break;
                    case varSolutionFileName:
                        {
                            Microsoft.VisualStudio.Shell.Interop.IVsSolution sol = ProjectUtilities.GetVsSolution();
                            string solutionDirectory;
                            string solutionFile;
                            string userOptionsFile;
                            if ((sol != null) && ErrorHandler.Succeeded(
                                    sol.GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile)))
                                return Path.GetFileName(solutionFile);
                            else if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetFileName(ReferencedProject.VsProject.DTE.Solution.FullName);
                        }
                        break;     
                    case varSolutionName:
                        {

                            Microsoft.VisualStudio.Shell.Interop.IVsSolution sol = ProjectUtilities.GetVsSolution();
                            string solutionDirectory;
                            string solutionFile;
                            string userOptionsFile;
                            // For example C:\s\App.sln gives App.
                            if ((sol != null) && ErrorHandler.Succeeded(
                                    sol.GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile)))
                                return Path.GetFileNameWithoutExtension(solutionFile);
                            else if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return Path.GetFileNameWithoutExtension(ReferencedProject.VsProject.DTE.Solution.FullName);
                        }
                        break;        
                    case varSolutionPath:
                        {
                            Microsoft.VisualStudio.Shell.Interop.IVsSolution sol = ProjectUtilities.GetVsSolution();
                            string solutionDirectory;
                            string solutionFile;
                            string userOptionsFile;
                            if ((sol != null) && ErrorHandler.Succeeded(
                                    sol.GetSolutionInfo(out solutionDirectory, out solutionFile, out userOptionsFile)))
                                return solutionFile;
                            else if ((ReferencedProject != null) && (ReferencedProject.VsProject != null))
                                return ReferencedProject.VsProject.DTE.Solution.FullName;
                        }
                        break;              
                }
                // Unknown names, and known ones whose project or solution data is missing, end
                // here.
                return string.Empty;
            }

            /// <summary>
            /// Runs File.SaveAll only when the command exists and is currently available. A lookup
            /// failure is ignored.
            /// </summary>
            private void SaveSolution(EnvDTE.Project project)
            {
                EnvDTE.Command saveSolutionCmd = null;
                try
                {
                    // The lookup throws for an unknown command name. That leaves saveSolutionCmd
                    // null, and the save is skipped.
                    saveSolutionCmd = project.DTE.Commands.Item("File.SaveAll", -1);
                }
                catch { }
                // IsAvailable is checked so the command is not run while the IDE has it disabled.
                // ExecuteCommand receives no arguments.
                if ((saveSolutionCmd != null) && saveSolutionCmd.IsAvailable)
                    project.DTE.ExecuteCommand("File.SaveAll", "");
            }

            /// <summary>
            /// Scans the project file as raw XML for the OutputPath inside a PropertyGroup whose
            /// Condition mentions the configuration name. Any failure while reading, including a
            /// missing file or bad XML, yields an empty string.
            /// </summary>
            private string GetChromeOutputPath(string fullPath, string configuration)
            {
                // Tracks whether the most recent PropertyGroup's Condition matched.
                bool isConfigurationValid = false;
                XmlTextReader txtReader = null;
                try
                {
                    // Reads the project file straight from disk, which is why the caller saves
                    // everything first.
                    txtReader = new XmlTextReader(fullPath);
                    // A null resolver keeps the reader from fetching external DTDs or entities.
                    txtReader.XmlResolver = null;
                    // MoveToContent lands on the root element and Read steps past it, so the root
                    // itself is never tested as a PropertyGroup.
                    txtReader.MoveToContent();
                    txtReader.Read();
                    while (!txtReader.EOF)
                    {
                        // Read followed by MoveToContent skips comments, whitespace and processing
                        // instructions, so only content nodes such as elements, text and end tags
                        // reach the checks below.
                        txtReader.Read();
                        txtReader.MoveToContent();

                        if (txtReader.NodeType == XmlNodeType.Element)
                        {
                            if ((txtReader.Name.Equals("PropertyGroup", StringComparison.InvariantCultureIgnoreCase)))
                            {
                                // Each new PropertyGroup resets the flag, so an OutputPath is
                                // taken only from the group whose own Condition matched.
                                isConfigurationValid = false;

                                if (txtReader.HasAttributes)
                                {
                                    // After a match, the next OutputPath element that is not
                                    // written as an empty tag is returned by ReadElementString, so
                                    // the search stops at the first hit. ReadElementString throws
                                    // on an element that has child elements, and the catch turns
                                    // that into an empty result.
                                    string confCondition = txtReader.GetAttribute("Condition");
                                    // The result must be greater than zero, so a match counts only
                                    // if it does not start at the first character of the
                                    // Condition. The name is matched as a substring, so "Release"
                                    // also matches a Condition naming "ReleaseX".
                                    if ((confCondition != null) &&
                                        confCondition.IndexOf(configuration, StringComparison.InvariantCultureIgnoreCase) > 0)
                                        isConfigurationValid = true;
                                }
                            }
                            else if ((isConfigurationValid) && (txtReader.Name.Equals("OutputPath", StringComparison.InvariantCultureIgnoreCase)) &&
                                (!txtReader.IsEmptyElement))
                                return txtReader.ReadElementString();
                        }
                    }
                }
                catch { }
                finally
                {
                    // Closing happens in finally, so the file is released on the early return and
                    // after exceptions too.
                    if (txtReader != null)
                        txtReader.Close();
                }
                // Reached when no matching group holds an OutputPath, or when reading failed.
                return string.Empty;
            }
            /// <summary>
            /// Returns the first child element called name under parentElem, creating one only when
            /// needed. The test reads as (missing &amp;&amp; createIfNotExists) || forceCreate, so
            /// forceCreate always appends a new sibling even when one exists. Callers use that for
            /// repeated entries such as ProgId, Extension and Verb. With createIfNotExists false
            /// and forceCreate false it only looks up, and returns null when the element is absent.
            /// </summary>
            private XmlElement CreateXmlElement(XmlElement parentElem, string name, bool createIfNotExists, bool forceCreate)
            {
                // The indexer returns the first child element whose name matches exactly,
                // including any prefix, or null.
                XmlElement result = parentElem[name];
                // Keep this grouping. Adding parentheses around createIfNotExists || forceCreate
                // would stop forced creation whenever an element of that name already exists, and
                // every file type would then fold into one ProgId.
                if ((result == null) && (createIfNotExists) || (forceCreate))
                {
                    // The new element has no namespace; serialised nodes carry the WiX namespace
                    // only where callers add an explicit xmlns attribute. parentElem must belong
                    // to ProjectOutputXMLDocument, since AppendChild rejects nodes from another
                    // document.
                    result = ProjectOutputXMLDocument.CreateElement(name);
                    parentElem.AppendChild(result);
                }
                return result;
            }

            /// <summary>
            /// Writes the document back only when the target file already exists, so a missing file
            /// is never created here.
            /// </summary>
            private void UpdateXMLDocument()
            {
                // An empty path or a file removed from disk skips the write, and the change then
                // stays only in memory.
                if ((!string.IsNullOrEmpty(ProjectOutputXMLFilePath)) && (File.Exists(ProjectOutputXMLFilePath)))
                {
                    // The writer overwrites the file in UTF-8 with indentation on every call.
                    using (XmlTextWriter writer = new XmlTextWriter(ProjectOutputXMLFilePath, System.Text.Encoding.UTF8))
                    {
                        writer.Formatting = Formatting.Indented;
                        ProjectOutputXMLDocument.WriteTo(writer);
                        writer.Flush();
                    }
                }
            }
            /// <summary>
            /// Turns a ';'-separated list into an array of the same length. Names that do not parse
            /// stay at the enum's zero value. Null or empty input gives a one-element array holding
            /// that zero value, never null. For example "A;bogus;B" gives three slots with the
            /// middle one zero.
            /// </summary>
            private OutputGroup[] StringToOutputGroups(string groupNames)
            {
                OutputGroup[] outputGroups = null;
                if (string.IsNullOrEmpty(groupNames))
                {
                    // The single slot holds the enum's zero value, which OutputGroupsToString
                    // later drops.
                    outputGroups = new OutputGroup[1];
                    return (outputGroups);
                }
                // Empty items are kept, so A;;B also gives three slots with a zero in the middle.
                string[] groupNamesList = groupNames.Split(new char[] { ';' });
                outputGroups = new OutputGroup[groupNamesList.Length];
                OutputGroup result;
                for (int i = 0; i < groupNamesList.Length; i++)
                {
                    // This TryParse overload matches names with case and also accepts numeric
                    // text, so a trimmed 5 parses to the value 5 even if no member has it.
                    if (System.Enum.TryParse<OutputGroup>(groupNamesList[i].Trim(), out result))
                        outputGroups[i] = result;
                }
                return outputGroups;
            }
            /// <summary>
            /// The reverse of StringToOutputGroups. Zero-valued entries are skipped, so unparsed
            /// names and the placeholder slot from empty input vanish on a round trip. For example
            /// [A, 0, B] becomes "A;B", and null or an empty array gives an empty string.
            /// </summary>
            private string OutputGroupsToString(OutputGroup[] groups)
            {
                string groupNames = string.Empty;
                if ((groups != null) && (groups.Length > 0))
                {
                    // Values are written with Enum.ToString, so a value with no named member is
                    // written as its number.
                    foreach (OutputGroup oNames in groups)
                        if (oNames != 0)
                        {
                            // The separator goes only before the second and later names, so no
                            // leading or trailing ';' appears.
                            if (!string.IsNullOrEmpty(groupNames))
                                groupNames += ";";
                            groupNames += oNames.ToString();
                        }
                }
                return groupNames;
            }
        }
        #endregion

        #region WiXFileDescriptor
        [ComVisible(false)]
        public partial class WiXFileDescriptor : IVsTextLinesEvents, IDisposable
        {
            /// <summary>
            /// Set by Dispose so that later calls skip the teardown.
            /// </summary>
            private bool disposed = false;
            private uint itemid;
            private bool isInSaveMode = false;
            private bool isDocUpToDate = false;
            private IVsTextLines textLines;
            private IVsHierarchy hierarchy;
            /// <summary>
            /// Starts as IntPtr.Zero, holding no document data pointer.
            /// </summary>
            private IntPtr docData = IntPtr.Zero;
            private Status fileStatus;

            private string filePath = string.Empty;
            private VsWiXProject projectManager;
            /// <summary>
            /// Cleared when the descriptor is disposed.
            /// </summary>
            private Hashtable viewList = new Hashtable();
            /// <summary>
            /// Zero means the file is not open, which is how Opened reads it.
            /// </summary>
            private uint docCookie;
            private uint textLinesCookie;
            private int activeDesignerID = -1;

            private XmlDocument document;
            private string documentText;
            private bool updatingOnUserEdit = false;
            private object xmlLanguageService;
            /// <summary>
            /// A Windows Forms timer raises Tick through the message loop of the thread that
            /// created the descriptor.
            /// </summary>
            private System.Windows.Forms.Timer onTextChangedTimer;
            private bool parseXmlTree = false;
            private bool internalBufferChanged = false;

            /// <summary>
            /// The timer ticks once a second. It is created stopped, and enabling it is left to
            /// other members of the class.
            /// </summary>
            public WiXFileDescriptor(string filePath, uint id, VsWiXProject projectManager, bool parseXmlTree)
            {
                // The constructor only stores its arguments and prepares the timer; no document is
                // opened or parsed here.
                this.filePath = filePath;
                this.itemid = id;
                this.projectManager = projectManager;
                this.parseXmlTree = parseXmlTree;
                onTextChangedTimer = new System.Windows.Forms.Timer();
                onTextChangedTimer.Interval = 1000;
                onTextChangedTimer.Tick += new EventHandler(onTextChangedTimer_Tick);
            }

            /// <summary>
            /// The finalizer routes through the same Dispose, so an instance that was never
            /// disposed explicitly still stops its timer and runs Close(-1) when collected, on the
            /// finalizer thread.
            /// </summary>
            ~WiXFileDescriptor()
            {
                Dispose();
            }

            /// <summary>
            /// The disposed flag makes repeated calls harmless. The timer is stopped before
            /// Close(-1) runs, so no tick fires during teardown.
            /// </summary>
            public void Dispose()
            {
                if (!disposed)
                {
                    disposed = true;
                    if (onTextChangedTimer != null)
                    {
                        onTextChangedTimer.Enabled = false;
                        onTextChangedTimer.Dispose();
                    }
                    Close(-1);
                    // viewList is only cleared; its entries are not disposed here.
                    if (viewList != null)
                        viewList.Clear();
                }
                // Runs on every call, repeated ones included. It removes the instance from the
                // finalization queue so the finalizer does not run after an explicit Dispose.
                GC.SuppressFinalize(this);
            }

            public Status FileStatus
            {
                get { return fileStatus; }
                // Only code in the same assembly can change the status; outside callers can only
                // read it.
                internal set { fileStatus = value; }
            }

            public string FilePath
            {
                // The property exposes no setter; the constructor supplies the value.
                get { return filePath; }
            }

            public bool Opened
            {
                // A file counts as open while it holds a non-zero document cookie.
                get { return docCookie != 0; }
            }

            public IVsTextLines TextLines
            {
                get { return textLines; }
            }

            public uint ItemID
            {
                get { return itemid; }
            }
        }
        #endregion
    }
}
