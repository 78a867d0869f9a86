/*
 * Exposes installer settings of a WiX project to the Visual Studio Properties window and keeps
 * each value in a private field that is loaded on first read. Prerequisites are read from the
 * evaluated MSBuild AfterBuild target for the active "Configuration|Platform". They are written
 * back to that target's XML as BootstrapperFile items and a GenerateBootstrapper task, after which
 * the project is marked dirty or saved. The Add/Remove Programs icon is read from the WiX model as
 * an ARPPRODUCTICON Property whose text names an Icon element, and it is rewritten there and
 * committed through the project. The string properties ending in "Dummy" only summarise their real
 * counterparts for the grid and carry the editors that open the dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Reflection;
using System.IO;
using EnvDTE;
using EnvDTE80;
using Microsoft.Build.Construction;
using Microsoft.Build.Execution;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ObroVik.Installer.WiXDesigner;
using ObroVik.Installer.Prerequisites;

namespace ObroVik.Installer.WiXDesigner
{
    #region VsWiXProject

    /// <summary>
    /// Provides targeted interaction with Visual Studio WiX projects.
    /// </summary>
    internal partial class VsWiXProject : IDisposable
    {
        #region ProjectPropertiesObject

        /// <summary>
        /// An object shown in the Visual Studio Properties window for the project.
        /// </summary>
        public partial class ProjectPropertiesObject : Component
        {
            private const string CategoryName = "Properties";
            private object wixPropertiesObject = null;

            private string author = string.Empty;

            private string description = string.Empty;

            private string keywords = string.Empty;

            private string localization = string.Empty;

            private string lcid = string.Empty;

            private List<string> languages = new List<string>();

            /// <summary>
            /// Each flag ending in "Read" records whether the matching cached field has been
            /// loaded. The getters in this file set their flag before they start loading, so a load
            /// that throws is not retried until a setter or a configuration change clears the flag.
            /// </summary>
            private bool addRemoveProgramsIconRead = false;
            private bool authorRead = false;
            private bool detectNewerInstalledVersion = false;
            private bool detectNewerInstalledVersionRead = false;
            private bool descriptionRead = false;
            private bool installAllUsers = false;
            private bool installAllUsersRead = false;
            private bool keywordsRead = false;
            private bool localizationRead = false;
            private bool lcidRead = false;
            private bool languagesRead = false;
            private bool manufacturerRead = false;
            private bool manufacturerUrlRead = false;
            private bool productCodeRead = false;
            private bool productNameRead = false;
            private bool removePreviousVersions = false;
            private bool removePreviousVersionsRead = false;
            private bool subjectRead = false;
            private bool supportPhoneRead = false;
            private bool supportUrlRead = false;
            private bool commentsRead = false;
            private bool updateUrlRead = false;
            private WiXSupportedPlatforms targetPlatform = WiXSupportedPlatforms.None;
            private bool targetPlatformRead = false;
            private bool upgradeCodeRead = false;
            private bool versionRead = false;
            private bool allowModificationRead = false;
            private bool allowRemovingRead = false;
            private bool allowRepairRead = false;
            private bool moduleSignatureRead = false;
            private bool prerequisitesRead = false;
            private bool myPrerequisitesRead = false;

            private VsWiXProject project;

            private string manufacturer = string.Empty;

            private string manufacturerUrl = string.Empty;

            private string postBuildEvent = string.Empty;

            private string preBuildEvent = string.Empty;

            private string runPostBuildEvent = string.Empty;

            private string productCode = string.Empty;

            private string productName = string.Empty;

            private string subject = string.Empty;

            private string supportPhone = string.Empty;

            private string supportUrl = string.Empty;

            private string comments = string.Empty;

            private string updateUrl = string.Empty;

            private string upgradeCode = string.Empty;

            private string version = string.Empty;

            private bool allowModification = true;

            private bool allowRemoving = true;

            private bool allowRepair = true;

            private string moduleSignature = string.Empty;

            /// <summary>
            /// Keys are either the Include of a BootstrapperFile item, mapped to that item's
            /// metadata names and values, or the fixed key "GenerateBootstrapper", mapped to that
            /// task's parameters.
            /// </summary>
            private Dictionary<string, Dictionary<string, string>> prerequisites = new Dictionary<string, Dictionary<string, string>>();
            /// <summary>
            /// The "Configuration|Platform" key that the prerequisites cache was loaded for, such
            /// as "Debug|x86". The key built by the getter always contains "|", so it never matches
            /// this initial empty value and the first get always loads.
            /// </summary>
            private string prerequisitesConfigName = string.Empty;

            /// <summary>
            /// The owning project is kept for all later access, because every getter and setter
            /// below reaches the VS project, the DTE or the WiX model through it.
            /// </summary>
            internal ProjectPropertiesObject(VsWiXProject project)
            {
                this.project = project;
            }

            /// <summary>
            /// Only defers to Component; this class releases nothing of its own here.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
            }

            /// <summary>
            /// Read-only access to the owning project passed to the constructor.
            /// </summary>
            internal VsWiXProject Project
            {
                get
                {
                    return project;
                }
            }

            /// <summary>
            /// Returns "(Prerequisites)" when prerequisites are defined, otherwise "(None)".
            /// It is used to launch the Prerequisites Dialog Box 
            /// that lets you specify which prerequisite components to install, 
            /// and specify the locations from which your application and the prerequisite components will be installed.
            /// </summary>
            [Category("Properties")]
            [Editor(typeof(InstallerPrerequisitesEditor), typeof(UITypeEditor))]
            [DefaultValue(null)]
            [LocDisplayName("Prerequisites")]
            [Description("Opens the Prerequisites Dialog Box, where you specify which prerequisite components to install, and specify the locations from which your application and the prerequisite components will be installed.")]
            public string PrerequisitesDummy
            {
                // Reading Prerequisites can reload it from the MSBuild project, so showing this
                // value in the grid may trigger that load. A lone "GenerateBootstrapper" entry
                // with no files still counts, so the grid then shows "(Prerequisites)".
                get
                {
                    if (Prerequisites.Count > 0)
                        return "(Prerequisites)";
                    else
                        return "(None)";
                }
                // Text typed into the grid is discarded, because the shown value is always derived
                // from Prerequisites.
                set
                {
                    // Do nothing
                }
            }

            /// <summary>
            /// Gets or sets the prerequisites used by project.
            /// </summary>
            public Dictionary<string, Dictionary<string, string>> Prerequisites
            {
                // Reloads from the evaluated project only when the active configuration or
                // platform has changed or the cache was invalidated, and otherwise returns the
                // cached dictionary unchanged.
                get
                {
                    // Builds the same "Configuration|Platform" form that the setter writes into
                    // new item group conditions. For example, Release on x64 gives "Release|x64".
                    string configName = project.VsProject.ConfigurationManager.ActiveConfiguration.ConfigurationName;
                    configName += "|" + project.VsProject.ConfigurationManager.ActiveConfiguration.PlatformName;
                    // A switch of the active configuration or platform invalidates the cache, so
                    // each configuration sees only its own prerequisites.
                    if (prerequisitesConfigName != configName)
                    {
                        prerequisitesConfigName = configName;
                        prerequisitesRead = false;
                    }

                    if (!prerequisitesRead)
                    {
                        // The flag is set before loading, so if an exception occurs, whatever was
                        // filled in so far stays cached as the result for this configuration.
                        prerequisitesRead = true;
                        // The dictionary is cleared in place rather than replaced, so the getter
                        // always hands out the same instance and refills it on each reload.
                        prerequisites.Clear();

                        try
                        {
                            object o = project.VsProject.Object;
                            // Reads the non-public instance property "BuildProject" of the
                            // project's automation object through reflection. If the property is
                            // absent or does not hold an MSBuild evaluation Project, the
                            // dictionary stays empty.
                            PropertyInfo pi = o.GetType().GetProperty("BuildProject", BindingFlags.Instance | BindingFlags.NonPublic);
                            if (pi != null)
                            {
                                object o1 = pi.GetValue(o, null);
                                if (o1 is Microsoft.Build.Evaluation.Project)
                                {
                                    Microsoft.Build.Evaluation.Project p = (Microsoft.Build.Evaluation.Project)o1;
                                    // Works on the evaluated target instances, not on the XML
                                    // elements, so it sees the project as of its last evaluation.
                                    // This is why the setter re-evaluates after editing.
                                    ProjectTargetInstance targetAfterBuild = p.Targets["AfterBuild"];
                                    if (targetAfterBuild != null)
                                    {
                                        foreach (ProjectTargetInstanceChild child in targetAfterBuild.Children)
                                        {
                                            // A child is used only when ExtractConfiguration of
                                            // its Condition equals the active key built above.
                                            if (ExtractConfiguration(child.Condition) == configName)
                                            {
                                                if (child is ProjectItemGroupTaskInstance)
                                                {
                                                    ProjectItemGroupTaskInstance group = child as ProjectItemGroupTaskInstance;
                                                    foreach (ProjectItemGroupTaskItemInstance item in group.Items)
                                                    {
                                                        // Each BootstrapperFile item becomes one entry keyed
                                                        // by its Include. A later item with the same Include
                                                        // overwrites the earlier one, and a repeated
                                                        // metadata name keeps its last value.
                                                        if (item.ItemType == "BootstrapperFile")
                                                        {
                                                            Dictionary<string, string> metadata = new Dictionary<string, string>();
                                                            foreach (ProjectItemGroupTaskMetadataInstance meta in item.Metadata)
                                                                metadata[meta.Name] = meta.Value;
                                                            prerequisites[item.Include] = metadata;
                                                        }
                                                    }
                                                }
                                                else if (child is ProjectTaskInstance)
                                                {
                                                    ProjectTaskInstance task = child as ProjectTaskInstance;
                                                    // The task's parameters are copied into a new
                                                    // dictionary stored under the fixed key the setter
                                                    // looks for when recreating the task. A second
                                                    // matching task overwrites the first.
                                                    if (task.Name == "GenerateBootstrapper")
                                                    {
                                                        Dictionary<string, string> parameters = new Dictionary<string, string>(task.Parameters);
                                                        prerequisites["GenerateBootstrapper"] = parameters;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    return prerequisites;
                }

                // Acts only on a non-null dictionary that is a different instance from the cached
                // one. Dictionary uses reference equality, so editing the dictionary returned by
                // the getter and assigning it back changes nothing.
                set
                {
                    if (value != null && !value.Equals(prerequisites))
                    {
                        bool changed = false;
                        try
                        {
                            // Declared outside the inner try so that the save step after it can
                            // tell whether the project was reached at all.
                            Microsoft.Build.Evaluation.Project p = null;
                            try
                            {
                                object o = project.VsProject.Object;
                                string configName = project.VsProject.ConfigurationManager.ActiveConfiguration.ConfigurationName;
                                configName += "|" + project.VsProject.ConfigurationManager.ActiveConfiguration.PlatformName;

                                PropertyInfo pi = o.GetType().GetProperty("BuildProject", BindingFlags.Instance | BindingFlags.NonPublic);
                                if (pi != null)
                                {
                                    object o1 = pi.GetValue(o, null);
                                    if (o1 is Microsoft.Build.Evaluation.Project)
                                    {
                                        p = (Microsoft.Build.Evaluation.Project)o1;

                                        // Edits the construction model, which is the project XML,
                                        // obtained through GetAfterBuildTarget. When that returns
                                        // null, nothing is changed and nothing is saved.
                                        ProjectTargetElement targetAfterBuild = GetAfterBuildTarget(p);
                                        if (targetAfterBuild != null)
                                        {
                                            // Collects the item groups for the active
                                            // configuration and the GenerateBootstrapper tasks
                                            // that the rewrite below reuses or removes.
                                            List<ProjectElement> toSave = new List<ProjectElement>();
                                            foreach (ProjectElement child in targetAfterBuild.Children)
                                            {
                                                if (ExtractConfiguration(child.Condition) == configName)
                                                {
                                                    if (child is ProjectItemGroupElement)
                                                    {
                                                        ProjectItemGroupElement group = child as ProjectItemGroupElement;
                                                        // Items are gathered first and removed afterwards,
                                                        // so the group's item sequence is not altered while
                                                        // it is being enumerated.
                                                        List<ProjectItemElement> toRemove = new List<ProjectItemElement>();
                                                        foreach (ProjectItemElement item in group.Items)
                                                        {
                                                            if (item.ItemType == "BootstrapperFile")
                                                                toRemove.Add(item);
                                                        }
                                                        foreach (ProjectItemElement item in toRemove)
                                                        {
                                                            group.RemoveChild(item);
                                                            changed = true;
                                                        }

                                                        // The group is kept even after it has been emptied,
                                                        // so new BootstrapperFile items can be added to it
                                                        // instead of creating another group.
                                                        toSave.Add(group);
                                                    }
                                                    else if (child is ProjectTaskElement)
                                                    {
                                                        ProjectTaskElement task = child as ProjectTaskElement;
                                                        if (task.Name == "GenerateBootstrapper")
                                                            toSave.Add(task);
                                                    }
                                                }
                                                else if (string.IsNullOrEmpty(child.Condition))
                                                {
                                                    if (child is ProjectTaskElement)
                                                    {
                                                        ProjectTaskElement task = child as ProjectTaskElement;
                                                        if (task.Name == "GenerateBootstrapper")
                                                            toSave.Add(task);
                                                    }
                                                }
                                            }

                                            {
                                                // After the loop, this holds the last item group
                                                // collected, and every collected task has been
                                                // removed from the target.
                                                ProjectItemGroupElement itemGroup = null;
                                                if (toSave.Count > 0)
                                                {
                                                    foreach (ProjectElement child in toSave)
                                                    {
                                                        if (child is ProjectItemGroupElement)
                                                            itemGroup = child as ProjectItemGroupElement;
                                                        else if (child is ProjectTaskElement)
                                                        {
                                                            // Removal goes through the target while iterating
                                                            // the separate toSave list, so the target's children
                                                            // are not being enumerated at this point.
                                                            targetAfterBuild.RemoveChild(child);
                                                            changed = true;
                                                        }
                                                    }
                                                }
                                                // An empty dictionary performs only the removals
                                                // above and leaves any emptied item group in place.
                                                if (value.Count > 0)
                                                {
                                                    changed = true;
                                                    if (itemGroup == null)
                                                    {
                                                        itemGroup = targetAfterBuild.AddItemGroup();
                                                        // The new group is tied to the active configuration.
                                                        // For "Debug|x86" the condition is "
                                                        // '$(Configuration)|$(Platform)' == 'Debug|x86' ".
                                                        itemGroup.Condition = " '$(Configuration)|$(Platform)' == '" + configName + "' ";
                                                        changed = true;
                                                    }
                                                    foreach (KeyValuePair<string, Dictionary<string, string>> p1 in value)
                                                    {
                                                        if (p1.Key == "GenerateBootstrapper")
                                                        {
                                                            // The task is appended to the end of the target and
                                                            // has no condition unless the entry supplies a
                                                            // "Condition" key.
                                                            ProjectTaskElement task = targetAfterBuild.AddTask("GenerateBootstrapper");
                                                            foreach (KeyValuePair<string, string> attr in p1.Value)
                                                            {
                                                                // A "Condition" key becomes the task's Condition
                                                                // attribute instead of a task parameter, and every
                                                                // other key becomes a parameter.
                                                                if (attr.Key == "Condition")
                                                                    task.Condition = attr.Value;
                                                                else
                                                                    task.SetParameter(attr.Key, attr.Value);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Any other key becomes a BootstrapperFile item,
                                                            // with the key as its Include and the inner
                                                            // dictionary as its metadata.
                                                            itemGroup.AddItem("BootstrapperFile", p1.Key, p1.Value);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Any failure is reported as no change, so the project is neither
                                // marked dirty nor saved here. Edits made before the exception
                                // stay in the XML.
                                changed = false;
                            }
                            if (changed && p != null)
                            {
                                // Marking the project dirty and re-evaluating it makes the
                                // evaluated Targets read by the getter reflect the new XML.
                                p.MarkDirty();
                                p.ReevaluateIfNecessary();
                                // When MakeProjectDirty returns false, the project is saved
                                // directly through its automation object instead.
                                if (!project.MakeProjectDirty())
                                    project.VsProject.Save();
                            }
                        }
                        finally
                        {
                            // Clearing the flag makes the next get reload from the re-evaluated
                            // project. When nothing changed, the cached dictionary is kept as it
                            // was.
                            if (changed)
                                prerequisitesRead = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the root directory from which your application and the prerequisite components will be installed. (Locations)
            /// </summary>
            public string RootBootstrapperDir
            {
                // Not cached: each get walks the evaluated AfterBuild target again and returns the
                // "Path" parameter of a GenerateBootstrapper task for the active configuration.
                // The last matching task wins, and an empty string is returned when none is found
                // or any step throws.
                get
                {
                    string rootBootstrapperDir = string.Empty;
                    string configName = project.VsProject.ConfigurationManager.ActiveConfiguration.ConfigurationName;
                    configName += "|" + project.VsProject.ConfigurationManager.ActiveConfiguration.PlatformName;
                    try
                    {
                        object o = project.VsProject.Object;
                        PropertyInfo pi = o.GetType().GetProperty("BuildProject", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (pi != null)
                        {
                            object o1 = pi.GetValue(o, null);
                            if (o1 is Microsoft.Build.Evaluation.Project)
                            {
                                Microsoft.Build.Evaluation.Project p = (Microsoft.Build.Evaluation.Project)o1;
                                ProjectTargetInstance targetAfterBuild = p.Targets["AfterBuild"];
                                if (targetAfterBuild != null)
                                {
                                    foreach (ProjectTargetInstanceChild child in targetAfterBuild.Children)
                                    {
                                        if (ExtractConfiguration(child.Condition) == configName)
                                        {
                                            if (child is ProjectTaskInstance)
                                            {
                                                ProjectTaskInstance task = child as ProjectTaskInstance;
                                                if (task.Name == "GenerateBootstrapper")
                                                {
                                                    Dictionary<string, string> parameters = new Dictionary<string, string>(task.Parameters);
                                                    if (parameters.ContainsKey("Path"))
                                                        rootBootstrapperDir = parameters["Path"];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return rootBootstrapperDir;
                }
            }

            /// <summary>
            /// The list of own prerequisite names. It is replaced, not refilled, on each load.
            /// </summary>
            private List<string> myPrerequisites = new List<string>();

            /// <summary>
            /// Returns "(MyPrerequisites)" when own prerequisites are defined, otherwise "(None)".
            /// It is used to launch the My Prerequisites Dialog Box 
            /// where you develop your own prerequisite components.
            /// </summary>
            [Description("Opens the My Prerequisites Dialog Box, where you develop your own prerequisite components.")]
            [DefaultValue(null)]
            [Category("Properties")]
            [LocDisplayName("MyPrerequisites")]
            [Editor(typeof(InstallerMyPrerequisitesEditor), typeof(UITypeEditor))]
            public string MyPrerequisitesDummy
            {
                // Reading MyPrerequisites here may trigger its load through PrerequisitesForm.
                get
                {
                    if (this.MyPrerequisites.Count > 0)
                        return "(MyPrerequisites)";
                    else
                        return "(None)";
                }
                set
                {
                    // Do nothing
                }
            }

            /// <summary>
            /// Gets or sets the MyPrerequisites used by project.
            /// </summary>
            public List<string> MyPrerequisites
            {
                // Loads once per invalidation. The project file name is passed without its
                // extension, so "Setup.wixproj" is passed as "Setup", together with the project
                // root directory and the DTE version.
                get
                {
                    if (!myPrerequisitesRead)
                    {
                        myPrerequisitesRead = true;
                        // Clearing happens on the list currently held, which may be a list a
                        // caller assigned through the setter. If the load then throws, that
                        // emptied list is what gets returned.
                        myPrerequisites.Clear();

                        try
                        {
                            myPrerequisites = PrerequisitesForm.GetPrerequisites(Path.GetFileNameWithoutExtension(project.VsProject.FullName), project.RootDirectory, project.VsDTE.Version);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    return myPrerequisites;
                }

                // Accepts only a non-null list that is a different instance from the current one.
                // Because the read flag is then cleared, the next get empties the assigned list
                // and replaces it with a freshly loaded one, so the assignment effectively forces
                // a reload.
                set
                {
                    if (value != null && !value.Equals(this.myPrerequisites))
                    {
                        try
                        {
                            try
                            {
                                myPrerequisites = value;
                            }
                            catch (Exception)
                            {
                            }
                        }
                        finally
                        {
                            this.myPrerequisitesRead = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns "(None)" when no icon is set, "(Icon)" when an icon is set, otherwise an empty string.
            /// It is used to launch the Add/Remove Programs icon selection dialog window.
            /// </summary>
            [DefaultValue(null)]
            [Description("Specifies an icon to be displayed in the Add/Remove Programs dialog box on the target computer.")]
            [Editor(typeof(InstallerIconEditor), typeof(UITypeEditor))]
            [LocDisplayName("AddRemoveProgramsIcon")]
            [Category("Properties")]
            public string AddRemoveProgramsIconDummy
            {
                // Maps the icon path to grid text. Null, which means no ARPPRODUCTICON property or
                // no matching Icon, gives "(None)"; a path gives "(Icon)"; an empty path gives an
                // empty string.
                get
                {
                    string icon = this.AddRemoveProgramsIcon;
                    if (icon == null)
                        return "(None)";
                    else if (icon != string.Empty)
                        return "(Icon)";
                    else
                        return string.Empty;
                }
                // Only "(None)" in any letter case, or an empty string, clears the icon. Any other
                // typed text is ignored, since setting a path is left to the editor.
                set
                {
                    if (value != null)
                        if (value.Equals("(None)", StringComparison.OrdinalIgnoreCase) || value == string.Empty)
                            this.AddRemoveProgramsIcon = null;
                }
            }

            /// <summary>
            /// Holds the Icon's SourceFile path, or null when no icon is set.
            /// </summary>
            private string addRemoveProgramsIcon = null;
            /// <summary>
            /// Specifies an icon to be displayed in the Add/Remove Programs dialog box on the target computer.
            /// </summary>
            public string AddRemoveProgramsIcon
            {
                // The project is asked to finish parsing before the WiX model is searched. The
                // result is loaded once and then served from the field until the setter changes
                // it.
                get
                {
                    project.CheckParseDone();

                    if (!addRemoveProgramsIconRead)
                    {
                        string iconId = string.Empty;
                        addRemoveProgramsIconRead = true;
                        // Uses the first Property entity whose Id is "ARPPRODUCTICON". Its text
                        // content is the Id of the Icon element to look up.
                        WiXEntity wiXProperty = project.WiXModel.SupportedEntities.Find(delegate(WiXEntity r)
                        {
                            return r is WiXProperty && r.GetAttributeValue("Id") == "ARPPRODUCTICON";
                        }
                        );
                        if (wiXProperty != null && wiXProperty.FirstChild != null)
                        {
                            // Only a text or CDATA first child yields an icon id. Any other node
                            // type leaves the id empty, so the cached value stays null.
                            System.Xml.XmlNode node = ((WiXEntity)wiXProperty.FirstChild).XmlNode;
                            if (node.NodeType == System.Xml.XmlNodeType.Text)
                                iconId = ((System.Xml.XmlText)node).Value;
                            else if (node.NodeType == System.Xml.XmlNodeType.CDATA)
                                iconId = ((System.Xml.XmlCDataSection)node).Value;
                        }
                        if (!string.IsNullOrEmpty(iconId))
                        {
                            WiXEntity icon = project.WiXModel.Icons.Find(delegate(WiXIcon r)
                            {
                                return r != null && r.GetAttributeValue("Id") == iconId;
                            }
                            );
                            // When no Icon has that Id, the field keeps its previous value, which
                            // is null on the first load.
                            if (icon != null)
                                addRemoveProgramsIcon = icon.GetAttributeValue("SourceFile");
                        }
                    }

                    return addRemoveProgramsIcon;
                }

                // Replaces the icon by deleting the existing ARPPRODUCTICON Property and the Icon
                // it names, then, for a non-empty path, creating a new pair next to the Package
                // element and committing the XML.
                set
                {
                    // Compares against the cached field, not the getter. If the getter has never
                    // run, the field is still null, and assigning null does nothing.
                    if (this.addRemoveProgramsIcon != value)
                    {
                        bool sourceAppended = false;

                        WiXEntity wiXProperty = project.WiXModel.SupportedEntities.Find(delegate(WiXEntity r)
                        {
                            return r is WiXProperty && r.GetAttributeValue("Id") == "ARPPRODUCTICON";
                        }
                        );

                        // The old Property is removed from both the model list and the XML before
                        // any new one is created, so at most one ARPPRODUCTICON property exists
                        // after this setter.
                        if (wiXProperty != null)
                        {
                            string iconId = string.Empty;
                            if (wiXProperty.FirstChild != null)
                            {
                                System.Xml.XmlNode node = ((WiXEntity)wiXProperty.FirstChild).XmlNode;
                                if (node.NodeType == System.Xml.XmlNodeType.Text)
                                    iconId = ((System.Xml.XmlText)node).Value;
                                else if (node.NodeType == System.Xml.XmlNodeType.CDATA)
                                    iconId = ((System.Xml.XmlCDataSection)node).Value;
                            }
                            // Remove entity
                            project.WiXModel.SupportedEntities.Remove(wiXProperty);
                            // The Property is deleted here, but the commit below runs only when
                            // sourceAppended is set.
                            wiXProperty.Delete();
                            // Notify about change
                            sourceAppended = true;

                            // The Icon referred to by the old Property is removed as well, so no
                            // orphaned Icon element stays behind.
                            if (!string.IsNullOrEmpty(iconId))
                            {
                                WiXEntity icon = project.WiXModel.Icons.Find(delegate(WiXIcon r)
                                {
                                    return r != null && r.GetAttributeValue("Id") == iconId;
                                });
                                if (icon != null)
                                {
                                    project.WiXModel.Icons.Remove(icon as WiXIcon);
                                    icon.Delete();
                                }
                            }
                        }
                        // A null or empty value stops after the removal, which clears the icon.
                        if (!string.IsNullOrEmpty(value))
                        {
                            // Create new Property node adding it after the Package node
                            WiXPackage package = project.WiXModel.SupportedEntities.Find(delegate(WiXEntity r)
                            {
                                return r is WiXPackage;
                            }
                            ) as WiXPackage;
                            // Without a Package entity, no new elements are created. If no old
                            // property was removed either, nothing is committed and the cache
                            // keeps its old value.
                            if (package != null)
                            {
                                // Create Property entity
                                string iconId = Common.GenerateIconId();
                                // The new Property and Icon are created as siblings of the
                                // Package, under the Package's parent, in the parent's XML
                                // namespace.
                                WiXEntity parent = package.Parent as WiXEntity;
                                XmlDocument doc = parent.XmlNode.OwnerDocument;
                                System.Xml.XmlElement xmlElement = Common.CreateXmlElementWithAttributes(doc,
                                    "Property",
                                    parent.XmlNode.NamespaceURI,
                                    new string[] { "Id" },
                                    new string[] { "ARPPRODUCTICON" }, "", false);
                                // The generated id is written as the Property's text and is used
                                // below as the Icon's Id. This is the link that the getter follows
                                // from Property to Icon.
                                XmlText xmlText = xmlElement.OwnerDocument.CreateTextNode(iconId);
                                xmlElement.AppendChild(xmlText);
                                // Append property to the parent
                                if (parent.HasChildEntities)
                                    parent.XmlNode.InsertAfter(xmlElement, package.XmlNode);
                                else
                                    parent.XmlNode.AppendChild(xmlElement);
                                // Wraps the new element in a model entity and the text node in a
                                // child entity, so the property's FirstChild is the text node that
                                // the getter reads the id from.
                                wiXProperty = new WiXProperty(project.WiXModel, parent.Owner, parent as IWiXEntity, xmlElement);
                                // Create Property entity child
                                new WiXEntity(project.WiXModel, wiXProperty.Owner, wiXProperty, xmlText);
                                // Update model
                                project.WiXModel.SupportedEntities.Add(wiXProperty);
                                // Create a new Icon node adding it after the Property node
                                doc = parent.XmlNode.OwnerDocument;
                                // The Icon element carries the shared id and the chosen path as
                                // SourceFile, and it is placed right after the new Property when
                                // the parent already has children.
                                xmlElement = Common.CreateXmlElementWithAttributes(doc,
                                    "Icon",
                                    parent.XmlNode.NamespaceURI,
                                    new string[] { "Id", "SourceFile" },
                                    new string[] { iconId, value }, "", false);
                                // Append icon to the parent
                                if (parent.HasChildEntities)
                                    parent.XmlNode.InsertAfter(xmlElement, wiXProperty.XmlNode);
                                else
                                    parent.XmlNode.AppendChild(xmlElement);
                                ((WiXEntity)parent).SetDirty();
                                // Create Icon entity
                                project.WiXModel.Icons.Add(new WiXIcon(project.WiXModel, parent.Owner, parent as IWiXEntity, xmlElement));
                                // Notify about change
                                sourceAppended = true;
                            }
                        }
                        // Commits once for the whole removal and addition. The cache is then set
                        // directly while its read flag stays set, so the next get returns the new
                        // path without searching the model again.
                        if (sourceAppended)
                        {
                            project.CommitXmlChanges();
                            this.addRemoveProgramsIcon = value;
                        }
                    }
                }
            }
        }

        #endregion
    }

    #endregion
}
