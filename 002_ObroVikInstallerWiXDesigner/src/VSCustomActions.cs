/*
 * Reads and writes the custom actions that the designer's Custom Actions view shows, each as a
 * group of WiX elements. VSCustomActions.Parse walks the Custom elements of InstallExecuteSequence
 * along their After chains. It sorts each runnable CustomAction into the install, commit, rollback
 * or uninstall list and wraps it with its optional data-setting action. Add creates those elements
 * for a chosen file, and Resequence rewrites the After attributes so that the chains match the
 * order of the lists. VSCustomActionBase exposes one action's name, condition, arguments and
 * source to the properties window and removes its elements on Delete, while FormSelectItem lets
 * the user pick the file to run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// A custom action as the Custom Actions view shows it: a deferred, commit or rollback
    /// CustomAction that runs a file of the File System, its Custom element in
    /// InstallExecuteSequence, and, for an installer class, the CustomAction that sets its data
    /// with its own Custom element. The Custom element's text is the condition the designer
    /// writes ("$component>2", or "=2" on uninstall; "NOT REMOVE~=\"ALL\"" without a file)
    /// followed by " AND " and the user's condition.
    /// </summary>
    internal class VSCustomActionBase : VSComponentBase
    {
        internal bool _isManaged;
        private readonly VSCustomActions collection;
        private readonly VSComponentBase file;

        public VSCustomActionBase() { }

        public VSCustomActionBase(WiXProjectParser project, VSCustomActions collection, WiXCustomAction wixElement,
                                  WiXCustomAction wixElementSetProperty, WiXCustom wixCustom, WiXCustom wixCustomSetProperty,
                                  VSComponentBase vsFile)
            : base(project)
        {
            this.collection = collection;
            WiXCustomAction = wixElement;
            WiXCustomActionSetProperty = wixElementSetProperty;
            WiXCustom = wixCustom;
            WiXCustomSetProperty = wixCustomSetProperty;
            file = vsFile;
            // True when there is a data-setting action whose value contains /action= (case
            // ignored), as the installer-class data written by Add does.
            _isManaged = wixElementSetProperty != null && (wixElementSetProperty.Value ?? string.Empty).IndexOf("/action=", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        [Browsable(false)] public WiXCustomAction WiXCustomAction { get; private set; }
        [Browsable(false)] public WiXCustomAction WiXCustomActionSetProperty { get; private set; }
        [Browsable(false)] public WiXCustom WiXCustom { get; private set; }
        [Browsable(false)] public WiXCustom WiXCustomSetProperty { get; private set; }

        /// <summary>
        /// The file the action runs (a VSFile, or a project output).
        /// </summary>
        [Browsable(false)]
        public VSComponentBase File { get { return file; } }

        [Description("Specifies the name used in the Custom Actions Editor to identify the selected custom action")]
        public override string Name
        {
            // Falls back to the action's Id when no designer name is stored.
            get { return Common.GetDesignerName(WiXCustomAction) ?? WiXCustomAction.Id; }
            set { SetDesignerName(WiXCustomAction, value); }
        }

        /// <summary>
        /// The user's part of the condition.
        /// </summary>
        [Description("Specifies a Windows Installer condition that must be satisfied for the selected custom action to run")]
        public string Condition
        {
            // Everything after the first " AND " is the user's part. For "$CompA>2 AND
            // VersionNT>=600" it returns "VersionNT>=600", and a text without " AND " gives an
            // empty string.
            get
            {
                string text = WiXCustom != null ? WiXCustom.Text : string.Empty;
                int and = text.IndexOf(" AND ", StringComparison.Ordinal);
                return and >= 0 ? text.Substring(and + 5) : string.Empty;
            }
            set
            {
                // Without a Custom element there is no condition to edit.
                if (WiXCustom == null)
                    return;
                string text = WiXCustom.Text;
                int and = text.IndexOf(" AND ", StringComparison.Ordinal);
                // The designer's own part is kept and the new user part replaces the old one; an
                // empty value leaves only the designer's part, such as "$CompA>2".
                string own = and >= 0 ? text.Substring(0, and) : text;
                WiXCustom.Text = string.IsNullOrEmpty(value) ? own : own + " AND " + value;
                // The data-setting action gets the same whole text, so it runs exactly when the
                // action does.
                if (WiXCustomSetProperty != null)
                    WiXCustomSetProperty.Text = WiXCustom.Text;
                DoPropertyChanged();
            }
        }

        /// <summary>
        /// The command line arguments of an executable.
        /// </summary>
        [Description("Specifies command-line arguments for the selected custom action")]
        public string Arguments
        {
            get { return WiXCustomAction.GetAttributeValue("ExeCommand") ?? string.Empty; }
            set
            {
                // Only actions that already have ExeCommand, which Add creates for executables,
                // accept arguments; for other actions the value is ignored.
                if (WiXCustomAction.GetAttributeValue("ExeCommand") == null)
                    return;
                WiXCustomAction.SetAttributeValue("ExeCommand", value ?? string.Empty);
                WiXCustomAction.SetDirty();
            }
        }

        [Description("Specifies the path of the file that the custom action runs")]
        public string SourcePath
        {
            // Empty when the file is not a VSBaseFile.
            get { return file is VSBaseFile ? (file as VSBaseFile).SourcePath : string.Empty; }
        }

        /// <summary>
        /// Removes the action's elements (and their Custom elements) and the action from its list.
        /// </summary>
        public override void Delete()
        {
            // The Custom elements are removed first, then the data-setting action, then the action
            // itself. Missing parts are skipped, and the action then leaves whichever stage list
            // holds it.
            foreach (WiXEntity entity in new WiXEntity[] { WiXCustom, WiXCustomSetProperty, WiXCustomActionSetProperty, WiXCustomAction })
                if (entity != null)
                    entity.Delete();
            if (collection != null)
                collection.Remove(this);
        }
    }

    /// <summary>
    /// The custom actions of the project by the stage that runs them.
    /// </summary>
    internal class VSCustomActions
    {
        /// <summary>
        /// Anchors of the chains: install, commit and rollback actions follow StartServices, and
        /// uninstall actions follow MsiUnpublishAssemblies.
        /// </summary>
        internal const string FirstAction = "StartServices";
        internal const string FirstUninstallAction = "MsiUnpublishAssemblies";
        /// <summary>
        /// Indexed by stage, giving each stage's Execute attribute. Install and uninstall are both
        /// deferred, so Parse tells them apart by their condition.
        /// </summary>
        private static readonly string[] Executes = { "deferred", "commit", "rollback", "deferred" };
        /// <summary>
        /// Indexed by stage, giving the /action= value in an installer class's data.
        /// </summary>
        private static readonly string[] Stages = { "install", "commit", "rollback", "uninstall" };
        private readonly WiXProjectParser project;
        /// <summary>
        /// One list per stage: index 0 install, 1 commit, 2 rollback and 3 uninstall, the order
        /// that the properties, Add and Resequence rely on.
        /// </summary>
        private readonly List<VSCustomActionBase>[] lists = { new List<VSCustomActionBase>(), new List<VSCustomActionBase>(), new List<VSCustomActionBase>(), new List<VSCustomActionBase>() };

        internal VSCustomActions(WiXProjectParser project)
        {
            this.project = project;
        }

        public List<VSCustomActionBase> Install { get { return lists[0]; } }
        public List<VSCustomActionBase> Commit { get { return lists[1]; } }
        public List<VSCustomActionBase> Rollback { get { return lists[2]; } }
        public List<VSCustomActionBase> Uninstall { get { return lists[3]; } }

        internal void Clear()
        {
            foreach (List<VSCustomActionBase> list in lists)
                list.Clear();
        }

        internal void Remove(VSCustomActionBase action)
        {
            foreach (List<VSCustomActionBase> list in lists)
                list.Remove(action);
        }

        /// <summary>
        /// Reads the actions: every deferred, commit or rollback CustomAction scheduled in
        /// InstallExecuteSequence, in the order of the After chains that start at StartServices
        /// and, for the uninstall stage, at MsiUnpublishAssemblies.
        /// </summary>
        internal void Parse()
        {
            Clear();
            List<WiXCustom> customs = new List<WiXCustom>();
            foreach (WiXEntity entity in project.SupportedEntities)
                if (entity is WiXCustom && entity.Parent is WiXInstallExecuteSequence)
                    customs.Add((WiXCustom)entity);
            // Follows each chain: the next Custom is the first unused one whose After names the
            // previous action. With A after StartServices and B after A the order starts A, B; a
            // second Custom that is also after A is left for the remainder below.
            List<WiXCustom> ordered = new List<WiXCustom>();
            foreach (string first in new string[] { FirstAction, FirstUninstallAction })
            {
                for (string after = first; ;)
                {
                    string previous = after;
                    WiXCustom next = customs.Find(c => c.After == previous && !ordered.Contains(c));
                    if (next == null)
                        break;
                    ordered.Add(next);
                    after = next.Action;
                }
            }
            // Customs outside both chains follow in the order they were collected.
            ordered.AddRange(customs.FindAll(c => !ordered.Contains(c)));

            foreach (WiXCustom custom in ordered)
            {
                WiXCustomAction action = FindAction(custom.Action);
                string execute = action != null ? action.Execute : null;
                // Skips Customs without a matching CustomAction, data-setting actions (which carry
                // Property and are paired below), and actions whose Execute is missing or is not
                // deferred, commit or rollback.
                if (action == null || action.GetAttributeValue("Property") != null || Array.IndexOf(Executes, execute) < 0)
                    continue;
                // The data-setting action is the one whose Property names this action's Id, and
                // its own Custom is found through its Id.
                WiXCustomAction setProperty = project.SupportedEntities.Find(e => e is WiXCustomAction && e.GetAttributeValue("Property") == action.Id) as WiXCustomAction;
                WiXCustom customSetProperty = setProperty != null ? customs.Find(c => c.Action == setProperty.Id) : null;
                string text = custom.Text;
                // Commit and rollback follow Execute. A deferred action counts as uninstall when
                // its text starts with REMOVE~="ALL", or when it starts with $, contains =2 and
                // has no >2. So "$CompA=2" gives 3, while "$CompA>2" or NOT REMOVE~="ALL" gives 0.
                int stage = execute == "commit" ? 1 : execute == "rollback" ? 2 :
                    (text.StartsWith("REMOVE~=\"ALL\"", StringComparison.Ordinal) || (text.StartsWith("$", StringComparison.Ordinal) && text.Contains("=2") && !text.Contains(">2"))) ? 3 : 0;
                lists[stage].Add(Create(action, setProperty, custom, customSetProperty, FindFile(action, setProperty)));
            }
        }

        private WiXCustomAction FindAction(string id)
        {
            return project.SupportedEntities.Find(e => e is WiXCustomAction && e.Id == id) as WiXCustomAction;
        }

        /// <summary>
        /// The file of the File System that the action runs: its FileKey, or the file that an
        /// installer class's data names ("[#fileId]").
        /// </summary>
        private VSBaseFile FindFile(WiXCustomAction action, WiXCustomAction setProperty)
        {
            // A FileKey names the file directly; otherwise the id is taken from the first [#...]
            // in the data.
            string fileId = action.GetAttributeValue("FileKey");
            if (fileId == null && setProperty != null)
            {
                string value = setProperty.Value ?? string.Empty;
                // For data ending in /LogFile= "[#fil1]", start is at [# and end at the ], which
                // gives fil1. Data without [# leaves the id null, and no file is looked up.
                int start = value.IndexOf("[#", StringComparison.Ordinal);
                int end = start >= 0 ? value.IndexOf(']', start) : -1;
                if (end > start)
                    fileId = value.Substring(start + 2, end - start - 2);
            }
            // Searches the File System folders for a VSFile whose element has that id.
            return fileId != null ? project.FileSystem.FindInFolders(folder => folder.Files.Find(f => f is VSFile && f.WiXElement.Id == fileId)) : null;
        }

        private VSCustomActionBase Create(WiXCustomAction action, WiXCustomAction setProperty, WiXCustom custom, WiXCustom customSetProperty, VSBaseFile file)
        {
            // Actions that call a VBScript or JScript function get the script wrapper, and all
            // others get the base class.
            if (action.GetAttributeValue("VBScriptCall") != null || action.GetAttributeValue("JScriptCall") != null)
                return new VSCustomActionScript(project, this, action, setProperty, custom, customSetProperty, file);
            return new VSCustomActionBase(project, this, action, setProperty, custom, customSetProperty, file);
        }

        /// <summary>
        /// A file chosen in the project's File System, run at each of the four stages.
        /// </summary>
        public List<VSCustomActionBase> Add()
        {
            VSBaseFile file = FormSelectItem.SelectFile(project, "Select Item in Project");
            if (file == null)
                return null;
            List<VSCustomActionBase> added = new List<VSCustomActionBase>();
            // One action per stage, each with its own elements, so the file runs at install,
            // commit, rollback and uninstall.
            for (int stage = 0; stage < 4; stage++)
                added.Add(Add(stage, file));
            return added;
        }

        /// <summary>
        /// A file chosen in the project's File System, run at one stage (0 install, 1 commit,
        /// 2 rollback, 3 uninstall).
        /// </summary>
        public VSCustomActionBase Add(int actionType)
        {
            VSBaseFile file = FormSelectItem.SelectFile(project, "Select Item in Project");
            return file != null ? Add(actionType, file) : null;
        }

        /// <summary>
        /// An executable runs with its arguments, a script by its function, an assembly as an
        /// installer class (InstallUtil with the stage in its data).
        /// </summary>
        internal VSCustomActionBase Add(int stage, VSBaseFile file)
        {
            // Elements go under the Product or Module, and an InstallExecuteSequence is created
            // when the project has none.
            WiXEntity product = project.SupportedEntities.Find(e => e.Name == "Product" || e.Name == "Module");
            WiXEntity sequence = project.SupportedEntities.Find(e => e is WiXInstallExecuteSequence);
            if (sequence == null)
            {
                XmlElement element = VSComponentBase.NewElement(product, "InstallExecuteSequence", null, null);
                sequence = project.AppendEntity(product, element);
            }
            string fileId = file.WiXElement.Id;
            string id = "_" + Common.GenerateId(project.ProjectType);
            string extension = Path.GetExtension(file.SourcePath).ToLowerInvariant();
            List<string> names = new List<string> { "Id", "Execute", "Impersonate", "Return" };
            List<string> values = new List<string> { id, Executes[stage], "no", "check" };
            // An assembly runs as an installer class through the InstallUtil binary's
            // ManagedInstall entry. Any other file runs from its FileKey: as a VBScript or JScript
            // call for .vbs or .js (case ignored), or else as an executable, with an empty
            // function name or command line.
            bool managed = file is VSAssembly;
            if (managed)
            {
                names.AddRange(new string[] { "BinaryKey", "DllEntry" });
                values.AddRange(new string[] { AddInstallUtil(product), "ManagedInstall" });
            }
            else
            {
                names.Add("FileKey");
                values.Add(fileId);
                names.Add(extension == ".vbs" ? "VBScriptCall" : extension == ".js" ? "JScriptCall" : "ExeCommand");
                values.Add(string.Empty);
            }
            XmlElement actionElement = VSComponentBase.NewElement(product, "CustomAction", names.ToArray(), values.ToArray());
            // The CustomAction is placed before the sequence element.
            product.XmlNode.InsertBefore(actionElement, sequence.XmlNode);
            WiXCustomAction action = project.AddEntity(new WiXCustomAction(project, product.Owner, product, actionElement));
            Common.SetDesignerName(action, file.Name);

            string condition;
            // With a component, the condition tests its action state: >2 runs the action when the
            // component is installed locally or from source, and =2 when the component is being
            // removed. Without a component, the product's removal decides.
            if (file.ParentComponent != null)
                condition = "$" + file.ParentComponent.Id + (stage == 3 ? "=2" : ">2");
            else
                condition = stage == 3 ? "REMOVE~=\"ALL\" AND ProductState <> 1" : "NOT REMOVE~=\"ALL\"";
            WiXCustomAction setProperty = null;
            WiXCustom customSetProperty = null;
            if (managed)
            {
                // Data for the installer class. Its Property is the action's id, so the deferred
                // action receives it, and it carries the stage as /action= and the file's path
                // through [#fileId]. It is placed before the action and scheduled under the same
                // condition.
                XmlElement setElement = VSComponentBase.NewElement(product, "CustomAction", new string[] { "Id", "Property", "Value" },
                    new string[] { id + ".SetProperty", id, "/installtype=notransaction /action=" + Stages[stage] + " /LogFile= \"[#" + fileId + "]\"" });
                product.XmlNode.InsertBefore(setElement, actionElement);
                setProperty = project.AddEntity(new WiXCustomAction(project, product.Owner, product, setElement));
                // This Custom is appended before the action's own, and Resequence below puts it
                // directly ahead of the action.
                customSetProperty = AddCustom(sequence, id + ".SetProperty", condition);
            }
            WiXCustom custom = AddCustom(sequence, id, condition);
            VSCustomActionBase added = Create(action, setProperty, custom, customSetProperty, file);
            lists[stage].Add(added);
            // New Customs start after StartServices, and Resequence rechains every stage so that
            // the new action comes last in its list.
            Resequence();
            return added;
        }

        private WiXCustom AddCustom(WiXEntity sequence, string action, string condition)
        {
            // Every new Custom starts after StartServices until Resequence sets its place.
            XmlElement element = VSComponentBase.NewElement(sequence, "Custom", new string[] { "Action", "After" }, new string[] { action, FirstAction });
            element.InnerText = condition;
            return (WiXCustom)project.AppendEntity(sequence, element);
        }

        /// <summary>
        /// The InstallUtil binary that runs installer classes, added once.
        /// </summary>
        private string AddInstallUtil(WiXEntity product)
        {
            const string binaryId = "InstallUtil";
            // The Binary is added only if none with that id exists, and the id is returned either
            // way.
            if (!project.SupportedEntities.Exists(e => e.Name == "Binary" && e.Id == binaryId))
            {
                XmlElement binary = VSComponentBase.NewElement(product, "Binary", new string[] { "Id", "SourceFile" },
                    new string[] { binaryId, @"$(env.windir)\Microsoft.NET\Framework\v4.0.30319\InstallUtilLib.dll" });
                project.AppendEntity(product, binary);
            }
            return binaryId;
        }

        /// <summary>
        /// Chains the actions' Custom elements in the view's order, as its RebuildSequences does:
        /// install, commit and rollback after StartServices, uninstall after MsiUnpublishAssemblies;
        /// an installer class's data is set just before it runs.
        /// </summary>
        internal void Resequence()
        {
            // One chain runs through install, commit and rollback in that order, then restarts at
            // MsiUnpublishAssemblies for uninstall. For install [A with data, B] and commit [C],
            // A's data action comes after StartServices, A after it, B after A and C after B.
            // Parse follows the same chains, so reading the project back restores this order.
            string after = FirstAction;
            for (int stage = 0; stage < lists.Length; stage++)
            {
                if (stage == 3)
                    after = FirstUninstallAction;
                foreach (VSCustomActionBase action in lists[stage])
                {
                    if (action.WiXCustomSetProperty != null)
                    {
                        action.WiXCustomSetProperty.After = after;
                        after = action.WiXCustomSetProperty.Action;
                    }
                    // Every action in the lists needs a Custom element at this point.
                    action.WiXCustom.After = after;
                    after = action.WiXCustom.Action;
                }
            }
        }
    }

    /// <summary>
    /// The Select Item in Project dialog: a file of the project's File System.
    /// </summary>
    internal class FormSelectItem : Form
    {
        private readonly TreeView folders = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
        private readonly ListBox files = new ListBox { Dock = DockStyle.Fill };

        internal FormSelectItem(WiXProjectParser project, string title)
        {
            Text = title;
            Size = new System.Drawing.Size(480, 320);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(files);
            Controls.Add(folders);
            Controls.Add(ok);
            AcceptButton = ok;
            // Shows only the VSFile entries of the selected folder; AddFolders tags every node
            // with its folder.
            folders.AfterSelect += delegate
            {
                files.Items.Clear();
                VSBaseFolder folder = folders.SelectedNode.Tag as VSBaseFolder;
                foreach (VSBaseFile file in folder.Files)
                    if (file is VSFile)
                        files.Items.Add(file);
            };
            files.DisplayMember = "Name";
            AddFolders(project.FileSystem, folders.Nodes);
        }

        /// <summary>
        /// Adds one node per folder, tags it with that folder and recurses into its subfolders.
        /// </summary>
        private static void AddFolders(VSFolders list, TreeNodeCollection nodes)
        {
            foreach (VSBaseFolder folder in list)
            {
                TreeNode node = nodes.Add(folder.Name);
                node.Tag = folder;
                AddFolders(folder.Folders, node.Nodes);
            }
        }

        /// <summary>
        /// Null when no file is selected.
        /// </summary>
        internal VSBaseFile SelectedFile { get { return files.SelectedItem as VSBaseFile; } }

        internal static VSBaseFile SelectFile(WiXProjectParser project, string title)
        {
            // Pressing OK with no file chosen, or closing the dialog any other way, gives null;
            // the form is disposed once it closes.
            using (FormSelectItem form = new FormSelectItem(project, title))
                return form.ShowDialog() == DialogResult.OK ? form.SelectedFile : null;
        }
    }
}
