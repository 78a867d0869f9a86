/*
 * Exposes a WiX project's installer settings as property-grid properties, each backed by elements
 * and attributes in the parsed WiX model held by Project.WiXModel. Each designer property getter
 * first calls Project.CheckParseDone, reads the model once and caches the result behind its own
 * "Read" flag; ResetReadFlags clears those flags and caches so the next read goes back to the
 * model. Setters compare against the cache, edit or create the matching model entity, mark it
 * dirty and call Project.CommitXmlChanges before updating the cache. Most lookups start from the
 * first WiXPackage in SupportedEntities and work on that package's parent element. Private helpers
 * edit the MSBuild AfterBuild target, rewrite package language lists, copy localization tooling
 * and find the upgrade elements tied to the product's UpgradeCode.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using System.Xml;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Construction;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ObroVik.Installer.WiXDesigner {

    /// <summary>
    /// WiX project properties helper class.
    /// Wraps project properties provided by the shell.
    /// </summary>
    internal partial class VsWiXProject : IDisposable{

        /// <summary>
        /// Represents the element of the Project Settings
        /// </summary>
        public partial class ProjectPropertiesObject : Component {

            #region Properties

            /// <summary>
            /// Shell browse object for the project's root node, fetched on first use and cached in
            /// wixPropertiesObject. It is first asked from the hierarchy and, if that yields
            /// nothing, read by reflection from the automation object.
            /// </summary>
            internal object WiXPropertiesObject {
                get
                {
                    // The cache is filled only while it is null, so a failed lookup is retried on
                    // the next get rather than remembered as empty.
                    if (wixPropertiesObject == null) {
                        if (Project.Hierarchy != null) {
                            // Primary source: the hierarchy's browse object for the root item
                            // (VSITEMID.Root), which hands back an untyped object through the out
                            // parameter.
                            Project.Hierarchy.GetProperty(
                                (uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_BrowseObject, out wixPropertiesObject);
                        }
                        // Fallback when the hierarchy is missing or returned no object. The
                        // "NodeProperties" member is read by late-bound reflection because the
                        // automation object's concrete type is not known here.
                        if (wixPropertiesObject == null) {
                            if (Project.VsProject != null) {
                                wixPropertiesObject = Project.VsProject.Object.GetType().InvokeMember("NodeProperties", BindingFlags.GetProperty, null, Project.VsProject.Object, null);
                            }
                        }
                    }
                    return wixPropertiesObject;
                }
                set{
                    // Assigning null clears the cache, so the next get fetches the browse object
                    // again.
                    wixPropertiesObject = value;
                }
            }

            /// <summary>
            /// Specifies a URL for a Web site containing support information 
            /// for an application or component. 
            /// </summary>
            [LocDisplayName("SupportUrl"),
            Category("Properties"),
            Description("Specifies a URL for a Web site containing support " +
               "information for an application or component.")]
            public string SupportUrl {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if (!supportUrlRead) {
		        // The flag is set before the lookup. If no ARPURLINFOABOUT property exists, the
		        // cached value (String.Empty after ResetReadFlags) is returned without searching
		        // again until the flags are reset.
		        supportUrlRead = true;

                        // Only a WiXProperty whose Id is exactly "ARPURLINFOABOUT" counts, and the
                        // first match in SupportedEntities wins.
                        WiXEntity supportUrlProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPURLINFOABOUT";
                           }
                        );
                        if (supportUrlProperty != null) {
                            supportUrl = supportUrlProperty.GetAttributeValue("Value");
                        }
                    }
                    return this.supportUrl;
                }
                set {
                    // The comparison is against the cache, so assigning the value already shown is
                    // a no-op and touches neither the model nor the file.
                    if (supportUrl != value) {
                        bool changed = false;

                        WiXEntity supportUrlProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPURLINFOABOUT";
                           }
                        );
                        // An existing property is either updated in place or, for a null or empty
                        // value, dropped. Removal takes it out of the SupportedEntities list as
                        // well as out of the XML, so later Find calls no longer see it.
                        if (supportUrlProperty != null) {
                            if (!string.IsNullOrEmpty(value)) {
                                supportUrlProperty.SetAttributeValue("Value", value);
                                supportUrlProperty.SetDirty();
                            }
                            else {
                                Project.WiXModel.SupportedEntities.Remove(supportUrlProperty);
                                supportUrlProperty.Delete();
                            }
                            changed = true;
                        }
                        else if (!string.IsNullOrEmpty(value)) {
                            // The Package element is the anchor: its parent is the element that
                            // receives the new Property, and the new element is placed next to it.
                            WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                               delegate(WiXEntity en) {
                                   return en is WiXPackage;
                               }
                            ) as WiXPackage;
                            if (package != null) {
                                WiXEntity container = package.Parent as WiXEntity;
                                // The new element uses the container's owner document and
                                // namespace URI, so it is written in the same WiX namespace as its
                                // siblings.
                                XmlElement xmlElem = Common.CreateXmlElementWithAttributes(
                                    container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI, new string[] { "Id", "Value" },
                                    new string[] { "ARPURLINFOABOUT", value });

                                // Placement rule: with existing child entities the Property goes
                                // directly after Package. For example, a container holding Package
                                // then Directory ends up as Package, Property, Directory.
                                // Otherwise it is appended as the only child.
                                if (container.HasChildEntities) {
                                    container.XmlNode.InsertAfter(xmlElem, package.XmlNode);
                                }
                                else {
                                    container.XmlNode.AppendChild(xmlElem);
                                }
                                container.SetDirty();

                                // The new XML node is wrapped in a WiXProperty and registered in
                                // SupportedEntities, so the next Find locates it without a
                                // reparse.
                                supportUrlProperty = new WiXProperty(Project.WiXModel, container.Owner, container, xmlElem);
                                Project.WiXModel.SupportedEntities.Add(supportUrlProperty);
                                changed = true;
                            }
                        }

                        // Nothing is committed when no package exists and no property was found.
                        // In that case the cache keeps the old value and the getter keeps
                        // reporting it.
                        if (changed) {
                            Project.CommitXmlChanges();

                            this.supportUrl = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Follows the same read, update, delete or create pattern as SupportUrl, but for the
            /// "ARPURLUPDATEINFO" property. The local variables keep the supportUrlProperty name.
            /// </summary>
            [LocDisplayName("UpdateUrl"),
            Category("Properties"),
            Description("Specifies a URL for the link used to update information on " +
               "the application or component.")]
            public string UpdateUrl {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if (!updateUrlRead) {
		        // As with SupportUrl, the flag is raised before searching, so a missing
		        // ARPURLUPDATEINFO property yields the cached default until ResetReadFlags runs.
		        updateUrlRead = true;

                        WiXEntity supportUrlProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPURLUPDATEINFO";
                           }
                        );
                        if (supportUrlProperty != null) {
                            updateUrl = supportUrlProperty.GetAttributeValue("Value");
                        }
                    }
                    return this.updateUrl;
                }
                set {
                    if( updateUrl != value ) {
                        bool changed = false;

                        WiXEntity supportUrlProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPURLUPDATEINFO";
                           }
                        );
                        // An existing property is rewritten for a non-empty value and removed from
                        // both the entity list and the XML for an empty one.
                        if (supportUrlProperty != null) {
                            if (!string.IsNullOrEmpty(value)) {
                                supportUrlProperty.SetAttributeValue("Value", value);
                                supportUrlProperty.SetDirty();
                            }
                            else {
                                Project.WiXModel.SupportedEntities.Remove(supportUrlProperty);
                                supportUrlProperty.Delete();
                            }
                            changed = true;
                        }
                        else if (!string.IsNullOrEmpty(value)) {
                            WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                               delegate(WiXEntity en) {
                                   return en is WiXPackage;
                               }
                            ) as WiXPackage;
                            // The new Property is created only when a Package exists, and it is
                            // inserted right after it inside the Package's parent, using the same
                            // rule as SupportUrl.
                            if (package != null) {
                                WiXEntity container = package.Parent as WiXEntity;
                                XmlElement xmlElem = Common.CreateXmlElementWithAttributes(
                                    container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI, new string[] { "Id", "Value" },
                                    new string[] { "ARPURLUPDATEINFO", value });

                                if (container.HasChildEntities) {
                                    container.XmlNode.InsertAfter(xmlElem, package.XmlNode);
                                }
                                else {
                                    container.XmlNode.AppendChild(xmlElem);
                                }
                                container.SetDirty();

                                supportUrlProperty = new WiXProperty(Project.WiXModel, container.Owner, container, xmlElem);
                                Project.WiXModel.SupportedEntities.Add(supportUrlProperty);
                                changed = true;
                            }
                        }

                        if( changed ) {
                            Project.CommitXmlChanges();

                            this.updateUrl = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Maps the Platforms attribute of the first WiXPackage to WiXSupportedPlatforms and
            /// back.
            /// </summary>
            [LocDisplayName("TargetPlatform"),
            Category("Properties"),
            Description("Specifies the target platform of the installer.")]
            public WiXSupportedPlatforms TargetPlatform {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if (!targetPlatformRead) {

                        targetPlatformRead = true;

                        WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXPackage;
                           }
                        ) as WiXPackage;
                        if (package != null) {
                            // The switch is case-sensitive and lists only six strings. A value
                            // such as "X64", or any string not listed, leaves the cached platform
                            // unchanged, which is x86 after ResetReadFlags.
                            switch (package.Platforms) {
                                case "x86":
                                    this.targetPlatform = WiXSupportedPlatforms.x86;
                                    break;
                                case "ia64":
                                    this.targetPlatform = WiXSupportedPlatforms.ia64;
                                    break;
                                case "x64":
                                    this.targetPlatform = WiXSupportedPlatforms.x64;
                                    break;
                                case "arm":
                                    this.targetPlatform = WiXSupportedPlatforms.arm;
                                    break;
                                case "intel":
                                    this.targetPlatform = WiXSupportedPlatforms.intel;
                                    break;
                                case "intel64":
                                    this.targetPlatform = WiXSupportedPlatforms.intel64;
                                    break;
                                default:
                                    break;
                            }

                        }
                    }
                    return this.targetPlatform;
                }
                set {
                    if (targetPlatform != value) {
                        bool changed = false;

                        WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXPackage;
                           }
                        ) as WiXPackage;
                        if (package != null) {
                            // Each enum member is written back as the same lower-case string the
                            // getter recognises, so a written value reads back to the same member.
                            switch (value) {
                                case WiXSupportedPlatforms.x86:
                                    package.Platforms = "x86";
                                    break;
                                case WiXSupportedPlatforms.ia64:
                                    package.Platforms = "ia64";
                                    break;
                                case WiXSupportedPlatforms.x64:
                                    package.Platforms = "x64";
                                    break;
                                case WiXSupportedPlatforms.arm:
                                    package.Platforms = "arm";
                                    break;
                                case WiXSupportedPlatforms.intel:
                                    package.Platforms = "intel";
                                    break;
                                case WiXSupportedPlatforms.intel64:
                                    package.Platforms = "intel64";
                                    break;
                                default:
                                    break;
                            }
                            // changed is set whenever a package exists, including for enum values
                            // the switch does not map, so a commit follows even if Platforms was
                            // not written.
                            changed = true;
                        }
                        if (changed) {
                            Project.CommitXmlChanges();

                            this.targetPlatform = value;
                        }
                    }
                    this.targetPlatform = value;
                }
            }

            /// <summary>
            /// Holds the product's UpgradeCode. InstallerNewCodeEditor is attached as the grid's
            /// editor for this property.
            /// </summary>
            [LocDisplayName("UpgradeCode"),
            Category("Properties"),
            Description("Specifies a shared identifier that represents multiple versions of an application."),
            Editor(typeof(InstallerNewCodeEditor), typeof(UITypeEditor))]
            public string UpgradeCode {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if (!upgradeCodeRead) {

                        upgradeCodeRead = true;

                        WiXProduct product = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProduct;
                           }
                        ) as WiXProduct;
                        if (product != null) {
                            upgradeCode = product.UpgradeCode;
                        }
                    }
                    return this.upgradeCode;
                }
                set {
                    // Null or empty values are ignored, so the upgrade code cannot be cleared from
                    // the grid, only replaced.
                    if( !string.IsNullOrEmpty(value) && upgradeCode != value ) {
                        bool changed = false;

                        WiXProduct product = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProduct;
                           }
                        ) as WiXProduct;
                        if (product != null) {
                           // The code is written to the first WiXProduct. This happens before the
                           // Upgrade search below, which uses the cached field and not
                           // product.UpgradeCode.
                           product.UpgradeCode = value;
                           changed = true;
                        }

                        // The cached field still holds the previous code here, because it is
                        // updated only after the commit. Every WiXUpgrade whose Id equals that
                        // code is retargeted; for example, with an old code {A} and a new code
                        // {B}, Product and each matching Upgrade Id both become {B}.
                        if (!string.IsNullOrEmpty(upgradeCode)) {
                           List<WiXEntity> supEntities = Project.WiXModel.SupportedEntities.FindAll(
                              delegate(WiXEntity en) {
                                  return en is WiXUpgrade && en.GetAttributeValue("Id") == upgradeCode;
                              }
                           );
                           // Upgrade elements with a different Id are left untouched, and when
                           // none match, changed depends only on whether a product was found.
                           if( supEntities.Count > 0 ) {
                               foreach (WiXEntity en in supEntities) {
                                   en.SetAttributeValue("Id", value);
                                   en.SetDirty();
                               }
                               changed = true;
                            }
                        }

                        if (changed) {
                            Project.CommitXmlChanges();

                            this.upgradeCode = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Reads and writes the Version attribute of the Package's parent element. Writing it
            /// also keeps the related upgrade range bounds in step.
            /// </summary>
            [LocDisplayName("Version"),
            Category("Properties"),
            Description("Specifies the version number of an installer, merge module, or .cab file.")]
            public string Version {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if (!versionRead) {

                        versionRead = true;

                        WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXPackage;
                           }
                        ) as WiXPackage;
                        if (package != null) {
                            WiXEntity container = package.Parent as WiXEntity;
                            if (container != null) {
                                version = container.GetAttributeValue("Version");
                            }
                        }
                    }
                    return this.version;
                }
                set {
                    // Null or empty versions are ignored, so the Version attribute can be replaced
                    // but never cleared here.
                    if( !string.IsNullOrEmpty(value) && version != value ) {
                        bool changed = false;
                        // The UpgradeVersion with Property NEWPRODUCTFOUND under the Upgrade for
                        // the current UpgradeCode receives the new version as its Minimum.
                        WiXEntity detectNewerUpgradeVersionElement = GetDetectNewerUpgradeVersionElement();
                        if (detectNewerUpgradeVersionElement != null) {
                            detectNewerUpgradeVersionElement.SetAttributeValue("Minimum", value);
                            detectNewerUpgradeVersionElement.SetDirty();
                            changed = true;
                        }
                        // The element returned by GetRemovePreviousVersionsElement receives the
                        // new version as its Maximum. For example, setting "2.0.0" gives
                        // Minimum="2.0.0" on the detect element, Maximum="2.0.0" here and
                        // Version="2.0.0" on the container.
                        WiXEntity removePreviousVersionsElement = GetRemovePreviousVersionsElement();
                        if (removePreviousVersionsElement != null) {
                            removePreviousVersionsElement.SetAttributeValue("Maximum", value);
                            removePreviousVersionsElement.SetDirty();
                            changed = true;
                        }

                        WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXPackage;
                           }
                        ) as WiXPackage;
                        if (package != null) {
                            WiXEntity container = package.Parent as WiXEntity;
                            if (container != null) {
                               container.SetAttributeValue("Version", value);
                               container.SetDirty();
                               changed = true;
                            }
                        }

                        // A commit runs if any of the three targets was found. Each of them is
                        // optional, and when none exists the cached version stays as it was.
                        if( changed ) {
                            Project.CommitXmlChanges();
                            this.version = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Presented as a positive flag, but stored as the inverted ARPNOMODIFY property, whose
            /// value "no" means modification is allowed.
            /// </summary>
            [LocDisplayName("AllowModification"),
            Category("Properties"),
            Description("Enables Add or Remove Programs functionality in Control Panel that modifies the product.")]
            public bool AllowModification {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if( !allowModificationRead ) {

	                    allowModificationRead = true;

                        WiXEntity miOnlyProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPNOMODIFY";
                           }
                        );
                        if (miOnlyProperty != null) {
                            // Only the exact string "no" maps to true. For example, "yes", "1" or
                            // "No" all read as false. When the property is absent, the cached
                            // value is kept, which is true after ResetReadFlags.
                            allowModification = (miOnlyProperty.GetAttributeValue("Value") == "no");
                        }
                    }

                    return allowModification;
                }
                set {
                    if( allowModification != value ) {
                        bool changed = false;

                        WiXEntity miOnlyProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPNOMODIFY";
                           }
                        );
                        if (miOnlyProperty != null) {
                            // The inversion is applied on write: false stores "yes" and true
                            // stores "no", mirroring the getter's test.
                            if (!value)
                                miOnlyProperty.SetAttributeValue("Value", "yes");
                            else
                                miOnlyProperty.SetAttributeValue("Value", "no");

                            miOnlyProperty.SetDirty();
                            changed = true;
                        }
                        else {
                            // Without an existing property, a new one is created after the
                            // Package, with the same placement rule as the URL properties, and it
                            // also carries Secure="yes".
                            WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                               delegate(WiXEntity en) {
                                   return en is WiXPackage;
                               }
                            ) as WiXPackage;
                            if( package != null ) {
                                WiXEntity container = package.Parent as WiXEntity;
                                // The value expression repeats the inversion: allowing
                                // modification writes "no" to ARPNOMODIFY.
                                XmlElement xmlElem = Common.CreateXmlElementWithAttributes(
                                    container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI, new string[]{"Id", "Value", "Secure"},
                                    new string[]{"ARPNOMODIFY", ((value==true) ? "no" : "yes"), "yes"});

                                if (container.HasChildEntities) {
                                    container.XmlNode.InsertAfter(xmlElem, package.XmlNode);
                                }
                                else {
                                    container.XmlNode.AppendChild(xmlElem);
                                }
                                container.SetDirty();

                                miOnlyProperty = new WiXProperty(Project.WiXModel, container.Owner, container, xmlElem);
                                Project.WiXModel.SupportedEntities.Add(miOnlyProperty);
                                changed = true;
                            }
                        }

                        if( changed ) {
                            Project.CommitXmlChanges();

                            this.allowModification = value;
                        }
                    }


                }
            }

            /// <summary>
            /// Works like AllowModification, but for ARPNOREMOVE: the property value "no" means
            /// removal is allowed, and an absent property keeps the cached default.
            /// </summary>
            [LocDisplayName("AllowRemoving"),
            Category("Properties"),
            Description("Enables the Add or Remove Programs functionality in Control Panel that removes the product.")]
            public bool AllowRemoving {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if( !allowRemovingRead ) {

	                    allowRemovingRead = true;

                        WiXEntity miOnlyProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPNOREMOVE";
                           }
                        );
                        if (miOnlyProperty != null) {
                            // Any value other than exactly "no" reads as false, so a hand-edited
                            // "0" or "No" hides the remove option in the grid.
                            allowRemoving = (miOnlyProperty.GetAttributeValue("Value") == "no");
                        }
                    }

                    return allowRemoving;
                }
                set {
                    if( allowRemoving != value ) {
                        bool changed = false;

                        WiXEntity miOnlyProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPNOREMOVE";
                           }
                        );
                        if (miOnlyProperty != null) {
                            // false writes "yes" and true writes "no", matching the inverted
                            // getter.
                            if (!value)
                                miOnlyProperty.SetAttributeValue("Value", "yes");
                            else
                                miOnlyProperty.SetAttributeValue("Value", "no");

                            miOnlyProperty.SetDirty();
                            changed = true;
                        }
                        else {
                            WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                               delegate(WiXEntity en) {
                                   return en is WiXPackage;
                               }
                            ) as WiXPackage;
                            if( package != null ) {
                                WiXEntity container = package.Parent as WiXEntity;
                                // The created Property is marked Secure="yes" and inserted after
                                // Package, or appended if the container has no child entities.
                                XmlElement xmlElem = Common.CreateXmlElementWithAttributes(
                                    container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI, new string[]{"Id", "Value", "Secure"},
                                    new string[]{"ARPNOREMOVE", ((value==true) ? "no" : "yes"), "yes"});

                                if (container.HasChildEntities) {
                                    container.XmlNode.InsertAfter(xmlElem, package.XmlNode);
                                }
                                else {
                                    container.XmlNode.AppendChild(xmlElem);
                                }
                                container.SetDirty();

                                miOnlyProperty = new WiXProperty(Project.WiXModel, container.Owner, container, xmlElem);
                                Project.WiXModel.SupportedEntities.Add(miOnlyProperty);
                                changed = true;
                            }
                        }

                        if( changed ) {
                            Project.CommitXmlChanges();

                            this.allowRemoving = value;
                        }
                    }
                }
            }

            /// <summary>
            /// The repair flag works the same way over ARPNOREPAIR. True corresponds to the
            /// property value "no", and a missing property leaves the cached default in place.
            /// </summary>
            [LocDisplayName("AllowRepair"),
            Category("Properties"),
            Description("Enables the Repair button in the Programs Wizard.")]
            public bool AllowRepair {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if( !allowRepairRead ) {

	                    allowRepairRead = true;

                        WiXEntity miOnlyProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPNOREPAIR";
                           }
                        );
                        if (miOnlyProperty != null) {
                            allowRepair = (miOnlyProperty.GetAttributeValue("Value") == "no");
                        }
                    }

                    return allowRepair;
                }
                set {
                    if( allowRepair != value ) {
                        bool changed = false;

                        WiXEntity miOnlyProperty = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXProperty && en.GetAttributeValue("Id") == "ARPNOREPAIR";
                           }
                        );
                        if (miOnlyProperty != null) {
                            // An existing property is rewritten in place with the inverted value;
                            // no new element is created in this branch.
                            if (!value)
                                miOnlyProperty.SetAttributeValue("Value", "yes");
                            else
                                miOnlyProperty.SetAttributeValue("Value", "no");

                            miOnlyProperty.SetDirty();
                            changed = true;
                        }
                        else {
                            WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                               delegate(WiXEntity en) {
                                   return en is WiXPackage;
                               }
                            ) as WiXPackage;
                            if( package != null ) {
                                WiXEntity container = package.Parent as WiXEntity;
                                // A new ARPNOREPAIR Property carries Id, Value and Secure="yes",
                                // and it is registered in SupportedEntities after the XML is
                                // inserted.
                                XmlElement xmlElem = Common.CreateXmlElementWithAttributes(
                                    container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI, new string[]{"Id", "Value", "Secure"},
                                    new string[]{"ARPNOREPAIR", ((value==true) ? "no" : "yes"), "yes"});

                                if (container.HasChildEntities) {
                                    container.XmlNode.InsertAfter(xmlElem, package.XmlNode);
                                }
                                else {
                                    container.XmlNode.AppendChild(xmlElem);
                                }
                                container.SetDirty();

                                miOnlyProperty = new WiXProperty(Project.WiXModel, container.Owner, container, xmlElem);
                                Project.WiXModel.SupportedEntities.Add(miOnlyProperty);
                                changed = true;
                            }
                        }

                        if( changed ) {
                            Project.CommitXmlChanges();

                            this.allowRepair = value;
                        }
                    }
                }
            }            
            
            /// <summary>
            /// Reads and writes the Id attribute of the Package's parent element.
            /// InstallerNewCodeEditor is attached as its grid editor.
            /// </summary>
            [LocDisplayName("ModuleSignature"),
            Category("Properties"),
            Description("Specifies a unique identifier for a merge module."),
            Editor(typeof(InstallerNewCodeEditor), typeof(UITypeEditor))]
            public string ModuleSignature {
                get {
                    // Check for pending changes
                    Project.CheckParseDone();

                    // Read-through caching
                    if (!moduleSignatureRead) {

                        moduleSignatureRead = true;

                        WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXPackage;
                           }
                        ) as WiXPackage;
                        if (package != null) {
                            WiXEntity container = package.Parent as WiXEntity;
                            if (container != null) {
                                // If the Package has no parent entity, the cached value is
                                // returned unchanged.
                                moduleSignature = container.GetAttributeValue("Id");
                            }
                        }
                    }
                    return this.moduleSignature;
                }
                set {
                    // Empty values are ignored, so the Id can be replaced but not removed.
                    if( !string.IsNullOrEmpty(value) && moduleSignature != value ) {
                        bool changed = false;

                        WiXPackage package = Project.WiXModel.SupportedEntities.Find(
                           delegate(WiXEntity en) {
                               return en is WiXPackage;
                           }
                        ) as WiXPackage;
                        if (package != null) {
                            WiXEntity container = package.Parent as WiXEntity;
                            if (container != null) {
                               container.SetAttributeValue("Id", value);
                               container.SetDirty();
                               changed = true;
                            }
                        }
                        if( changed ) {
                            Project.CommitXmlChanges();

                            this.moduleSignature = value;
                        }
                    }
                }
            }
            #endregion


            #region Methods

            /// <summary>
            /// Reset internal data.
            /// </summary>
            internal void ResetReadFlags(){

               // Lowering every flag makes each getter re-read the model on its next call. Any
               // property whose flag is not listed here keeps serving its old cache.
               addRemoveProgramsIconRead = false;
               authorRead = false;
               descriptionRead=  false;
               detectNewerInstalledVersionRead = false;
               installAllUsersRead = false;
               keywordsRead = false;

               localizationRead = false;
               lcidRead = false;
               languagesRead = false;

               manufacturerRead = false;
               manufacturerUrlRead = false;
               productCodeRead = false;
               productNameRead = false;
               removePreviousVersionsRead = false;

               subjectRead = false;
               supportPhoneRead = false;
               supportUrlRead = false;

               commentsRead = false;

               updateUrlRead = false;
               targetPlatformRead = false;
               upgradeCodeRead = false;

               versionRead = false;
               allowModificationRead = false;
               allowRemovingRead = false;
               allowRepairRead = false;
               moduleSignatureRead = false;

               // The caches return to defaults because getters overwrite them only when the
               // backing element is found. Each default is therefore what a property reports when
               // its element is absent.
               this.addRemoveProgramsIcon  = null;
               this.author = String.Empty;
               this.description = String.Empty;
               this.detectNewerInstalledVersion = false;
               this.installAllUsers = false;
               this.keywords = String.Empty;

               this.localization = String.Empty;
               // The languages collection is cleared in place rather than replaced, so code
               // holding a reference to it sees it empty.
               this.languages.Clear();
               this.lcid = String.Empty;

               this.manufacturer = String.Empty;
               this.manufacturerUrl = String.Empty;
               this.productCode = String.Empty;
               this.productName = String.Empty;
               this.removePreviousVersions = false;

               this.subject = String.Empty;
               this.supportPhone = String.Empty;
               this.supportUrl = String.Empty;
               this.comments = String.Empty;
               this.updateUrl = String.Empty;

               // x86 is what TargetPlatform reports when there is no package or the Platforms
               // string is not recognised.
               this.targetPlatform = WiXSupportedPlatforms.x86;
               this.upgradeCode = String.Empty;
               this.version = String.Empty;
               // The three Allow flags default to true, matching a project with no ARPNOMODIFY,
               // ARPNOREMOVE or ARPNOREPAIR property.
               this.allowModification = true;
               this.allowRemoving = true;
               this.allowRepair = true;

               this.moduleSignature = String.Empty;
            }


            /// <summary>
            /// Sets one parameter on the GenerateBootstrapper tasks inside the MSBuild AfterBuild
            /// target, then refreshes and persists the build project.
            /// </summary>
            private void SetBootstrapperProperty(string propName, string propValue) {

                bool changed = false;
                Microsoft.Build.Evaluation.Project buildProject = null;
                try {
                    object VsConfig = Project.VsProject.Object;

                    // BuildProject is a non-public instance property, so it is read by reflection.
                    // If it is missing or not an MSBuild Project, changed stays false and nothing
                    // is touched.
                    PropertyInfo buildProjectProp = VsConfig.GetType().GetProperty("BuildProject", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (buildProjectProp != null) {
                        object buildProjectObject = buildProjectProp.GetValue(VsConfig, null);
                        if (buildProjectObject is Microsoft.Build.Evaluation.Project) {
                            buildProject = (Microsoft.Build.Evaluation.Project)buildProjectObject;

                            ProjectTaskElement pte;
                            // GetAfterBuildTarget adds an empty AfterBuild target when none
                            // exists. The XML can therefore gain a target even when no task is
                            // updated.
                            ProjectTargetElement pte_after_build = GetAfterBuildTarget(buildProject);
                            if (pte_after_build != null) {
                                // Every GenerateBootstrapper task directly under the target gets
                                // the parameter, not just the first. Other task names are skipped.
                                foreach (var elem in pte_after_build.Children) {
                                    if (elem is ProjectTaskElement) {
                                        pte = elem as ProjectTaskElement;
                                        if (pte.Name == "GenerateBootstrapper")
                                        {
                                            pte.SetParameter(propName, propValue);
                                            changed = true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception) {
                    // Any exception clears the flag, so the project is neither marked dirty nor
                    // saved. SetParameter calls made before the failure stay in the in-memory XML.
                    changed = false;
                }

                if (changed) {
                    if (buildProject != null) {
                        // MarkDirty followed by ReevaluateIfNecessary makes the evaluated project
                        // pick up the changed XML.
                        buildProject.MarkDirty(); 
                        buildProject.ReevaluateIfNecessary();

                        // When MakeProjectDirty returns false, the project is saved directly
                        // through VsProject.Save instead.
                        if (!Project.MakeProjectDirty()) {
                           Project.VsProject.Save();
                        }                        
                    }
                }
            }

            /// <summary>
            /// Returns the text after the first "==" in an MSBuild condition, with single quotes
            /// removed and whitespace trimmed. For example, "'$(Configuration)|$(Platform)' ==
            /// 'Debug|x86'" gives "Debug|x86". Null, empty or "=="-free input gives String.Empty.
            /// </summary>
            private string ExtractConfiguration(string conditionText) {
                string ret = string.Empty;

                if (!string.IsNullOrEmpty(conditionText)) {
                    int index = conditionText.IndexOf("==");
                    if (index != -1) {
                        ret = conditionText.Substring(index + 2);
                        ret = ret.Replace("'", string.Empty).Trim();
                    }
                }
                return ret;
            }

            /// <summary>
            /// Finds the first target named AfterBuild (case-insensitive) that has no Condition. If
            /// none exists, it appends a new AfterBuild target, and a null project returns null.
            /// </summary>
            internal ProjectTargetElement GetAfterBuildTarget(Microsoft.Build.Evaluation.Project vsBuildProject) {
                ProjectTargetElement pte_after_build = null;
                if (vsBuildProject != null) {
                    foreach (ProjectTargetElement ptargetElem in vsBuildProject.Xml.Targets) {
                        // A conditional AfterBuild is skipped because it may not run in every
                        // configuration; in that case a new unconditional target is added.
                        if (!String.IsNullOrEmpty(ptargetElem.Name) && ptargetElem.Name.Equals("AfterBuild", StringComparison.InvariantCultureIgnoreCase)
                            && String.IsNullOrEmpty(ptargetElem.Condition)) {
                            pte_after_build = ptargetElem;
                            break;
                        }
                    }
                    if (pte_after_build == null) {
                        pte_after_build = vsBuildProject.Xml.AddTarget("AfterBuild");
                    }
                }
                return pte_after_build;
            }

            /// <summary>
            /// Obtain Culture Name from LCID
            /// </summary>
            internal string GetCulture() {
                // Parses the LCID property as an integer and returns the culture name for a
                // specific culture. Empty or non-numeric text, a neutral LCID, or any exception
                // from the lookup all yield null.
                string lidStr = LCID;
                int lid;
                if (!String.IsNullOrEmpty(lidStr) && Int32.TryParse(lidStr, out lid)) {
                    try {
                        if (!ProjectUtilities.IsNeutralLCID(lid)) {
                            System.Globalization.CultureInfo ci = ProjectUtilities.GetCultureInfo(lid);
                            return ci.Name;
                        }
                    }
                    catch (Exception) {}
                }
                return null;
            }

            /// <summary>
            /// Sets a Language (e.g. 1000, 1033, 1031)
            /// </summary>
            internal void SetLocalization(string langID) {
                // Clearing both read flags and the cached localization before assigning
                // Localization means the assignment starts from an empty cache. The next LCID and
                // Localization reads go back to the model.
                lcidRead = false;
                localizationRead = false;
                this.localization = String.Empty;

                this.Localization = langID;
            }

            /// <summary>
            /// Rebuilds a Package Languages list by dropping oldLang and appending newLang, keeping
            /// the delimiter already in use.
            /// </summary>
            private string GetPackageLanguages(WiXPackage packageElem, string oldLang, string newLang) {
                string pl = packageElem.Languages;
                if (!string.IsNullOrEmpty(pl)) {
                    string delimiter = ",";
                    // A semicolon anywhere makes ";" the output delimiter; otherwise "," is used.
                    // Splitting accepts both, so a mixed list like "1033;1031,1049" is rejoined
                    // using ";" only.
                    if (pl.Contains(";")) {
                        delimiter = ";";
                    }

                    List<string> langNames = new List<string>(pl.Split(new char[] { ';', ',' }));
                    if (!string.IsNullOrEmpty(oldLang)) {
                        // Only the first exact match of oldLang is removed. When oldLang is not
                        // present, pl keeps its original text.
                        int index = langNames.IndexOf(oldLang);
                        if (index != -1) {
                            langNames.RemoveAt(index);
                            string normLang = null;
                            // The remaining items are rejoined. For example, "1033,1031" with
                            // oldLang "1031" becomes "1033". If nothing remains, normLang stays
                            // null and pl becomes null.
                            foreach (string item in langNames) {
                                if (!string.IsNullOrEmpty(normLang)) {
                                    normLang += delimiter;
                                }
                                normLang += item;
                            }
                            pl = normLang;
                        }
                    }

                    // The new language is appended, or becomes the whole list if the list emptied.
                    // For example, "1033" with newLang "1049" becomes "1033,1049".
                    if (!string.IsNullOrEmpty(newLang)) {
                        if (string.IsNullOrEmpty(pl)) {
                            pl = newLang;
                        }
                        else {
                            pl = pl + delimiter + newLang;
                        }
                    }

                    return pl;
                }

                // With no existing list, an empty newLang yields null. Otherwise newLang is
                // returned as given, including null.
                if (newLang == string.Empty)
                    return null;

                return newLang;
            }

            /// <summary>
            /// Only runs when the project supports multiple languages. It ensures a Resources
            /// folder, copies the vdwtool.exe helper into it once, then updates the post-build
            /// event and the localized UI files.
            /// </summary>
            private void UpdateLangFiles(System.Globalization.CultureInfo newCulture, string currentLCID) {
                if (Project.IsMultiLangSupported) {
                    string rDir = System.IO.Path.Combine(Project.RootDirectory, "Resources");
                    // Folder creation failures are swallowed, so a later copy into the missing
                    // folder also fails silently.
                    if (!System.IO.Directory.Exists(rDir)) {
                        try {
                            System.IO.Directory.CreateDirectory(rDir);
                        }
                        catch (Exception) { }
                    }

                    string rPath;
                    // The Redistributables folder sits beside the package when it is deployed as a
                    // VSIX; otherwise it is two levels above the package location.
                    if (VsPackage.CurrentInstance.IsVSIXPackage) {
                        rPath = System.IO.Path.Combine(VsPackage.CurrentInstance.GetLocation(), "Redistributables");
                    }
                    else {
                        rPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(VsPackage.CurrentInstance.GetLocation(), @"..\..\Redistributables"));
                    }

                    if (System.IO.Directory.Exists(rPath)) {
                        string fPath = System.IO.Path.Combine(rPath, "vdwtool.exe");
                        string pPath = System.IO.Path.Combine(rDir, "vdwtool.exe");
                        // The tool is copied only when the source exists and the project does not
                        // yet have a copy, so an existing project copy is never overwritten.
                        if (System.IO.File.Exists(fPath) && !System.IO.File.Exists(pPath)) {
                            try {
                                System.IO.File.Copy(fPath, pPath);
                            }
                            catch (Exception) { }
                        }
                    }

                    // The localized UI files are updated only when SetMultiLangPostBuildEvent
                    // reports success for the current LCID and language list.
                    if (this.Project.SetMultiLangPostBuildEvent(LCID, languages)) {
                        Project.UpdateLocUIFiles(newCulture, currentLCID, languages, true);
                    }
                }
            }


            /// <summary>
            /// Returns the first FindRelatedProducts child found in any InstallUISequence entity,
            /// searching the sequences in model order, or null when none has one.
            /// </summary>
            private WiXEntity FindRelatedProductsElem() {
               List<WiXEntity> installUISequenceElems = Project.WiXModel.SupportedEntities.FindAll(
                    delegate(WiXEntity en) {
                        return en is WiXInstallUISequence;
                    }
                );
                foreach (var instUISeqElem in installUISequenceElems) {
                    if (instUISeqElem.HasChildEntities) {
                        WiXEntity findRelatedProductsElem = instUISeqElem.ChildEntities.Find(
                            delegate(WiXEntity en) {
                                return en.Name =="FindRelatedProducts";
                            }
                        );
                        if (findRelatedProductsElem != null) {
                            return findRelatedProductsElem;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Locates the UpgradeVersion element flagged NEWPRODUCTFOUND under the Upgrade whose
            /// Id equals the first product's UpgradeCode. It returns null when there is no product
            /// or no such element; the Version setter writes its Minimum.
            /// </summary>
            private WiXEntity GetDetectNewerUpgradeVersionElement() {
                WiXEntity result = null;
                WiXProduct product = Project.WiXModel.SupportedEntities.Find(
                    delegate(WiXEntity en) {
                        return en is WiXProduct;
                    }
                ) as WiXProduct;
                if (product != null) {
                    List<WiXEntity> upgradeElems = Project.WiXModel.SupportedEntities.FindAll(
                        delegate(WiXEntity en) {
                            return en is WiXUpgrade;
                        }
                    );
                    foreach (var upgradeElem in upgradeElems) {
                        // Upgrade elements with no children or with a different Id are skipped, so
                        // an Upgrade tied to another upgrade code is never chosen.
                        if (upgradeElem.HasChildEntities &&
                            upgradeElem.GetAttributeValue("Id") == product.UpgradeCode) {
                                foreach (var childElem in upgradeElem.ChildEntities) {
                                    // Both the element name and the Property value must match
                                    // exactly. The first hit ends the inner loop, and the check
                                    // below then ends the outer loop.
                                    if (childElem.Name == "UpgradeVersion" &&
                                        childElem.GetAttributeValue("Property") == "NEWPRODUCTFOUND") {
                                            result = childElem;
                                        break;
                                    }
                                }
                                if (result != null) {
                                    break;
                                }
                            }
                    }
                }
                return result;
            }

            #endregion
        }

	}
}
