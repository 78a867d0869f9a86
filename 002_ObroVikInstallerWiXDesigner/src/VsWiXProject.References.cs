/*
 * Keeps a per-project list of WiX reference descriptors, keyed by hierarchy item ID, in step with
 * the Visual Studio project. PopulateReferences rebuilds the list by reflecting over the WiX
 * project object, and the hierarchy delete and caption-change handlers keep it current, disposing
 * each descriptor they drop. A descriptor can be backed by an XML file named "_" + Caption +
 * ".xml" in the project's XSLT folder. LoadReferenceProperties loads or drops that file, and
 * GetProjectOutputProperty answers per-output-group queries from it. RefreshReferences reruns the
 * load and notifies designers and the WiX model only for references whose state changed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Resources;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;

using EnvDTE;
using EnvDTE80;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace ObroVik.Installer.WiXDesigner {
    internal partial class VsWiXProject : IDisposable 
	{
        public static string WixNamespaceUri_V2 = @"http://schemas.microsoft.com/wix/2003/01/wi";
        public static string WixNamespaceUri_V3 = @"http://schemas.microsoft.com/wix/2006/wi";
        public static string WixNamespaceUri_V4 = @"http://wixtoolset.org/schemas/v4/wxs";
        public static string WixLocalizationNamespaceUri = @"http://schemas.microsoft.com/wix/2006/localization";

		/// <summary>
		/// A deleted item that is a tracked reference is unregistered, and its "_Caption.xml" file
		/// under the XSLT folder is removed; any other deleted item is reported as a removed file
		/// through OnFileRemoved.
		/// </summary>
		private void projectListener_OnDeleteProjectItem(object sender, HierarchyEventArgs e) {
			try {
				if (this.referenceList.ContainsKey(e.ItemID)) {
					ReferenceDescriptor referenceDescriptor = this.referenceList[e.ItemID];
					if (referenceDescriptor == null) return;
					try {
						this.OnRemoveReference(referenceDescriptor);
						bool removeXmlFile = true;
						string XMLName = "_" + referenceDescriptor.Caption + ".xml";
						// The XML file is kept when the deleted reference points at the project
						// just renamed in the solution; the XML name is stored in
						// delayActionEventData under ReferencedProjectRenamed so the file can be
						// handled after the rename completes.
						if (referenceDescriptor.IsXSLTOutputsSupported) {
							if (referenceDescriptor.ReferencedProject != null && this.lastSolutionRenamedProject != null) {
								if (referenceDescriptor.ReferencedProject.Guid.Equals(ProjectUtilities.GetProjectGuid(this.lastSolutionRenamedProject))) {
									removeXmlFile = false;
									this.delayActionEventData.ActionReason = VsWiXProject.RefRefreshReason.ReferencedProjectRenamed;
									this.delayActionEventData.XMLFileName = XMLName;
								}
							}
						}
						if (removeXmlFile) {
							ProjectItem XSLTItem = this.GetXSLTItem(this.VsProject); 
							if (XSLTItem != null) {
								ProjectItem opItem = this.GetXMLFileItem(XMLName, XSLTItem.ProjectItems); 
								if (opItem != null) {
									opItem.Remove(); 
								}
							}
						}
					}
					finally {
						this.referenceList.Remove(e.ItemID);
						referenceDescriptor.Dispose();
					}
				}
				else {
					this.OnFileRemoved(ProjectUtilities.GetProjectItemFilePath(this.hierarchy as IVsProject, e.ItemID), e.ItemID);
				}
			}
			finally {
				this.lastSolutionRenamedProject = null;
			}
		}

		/// <summary>
		/// Only caption changes on tracked references are handled. A fresh descriptor is built from
		/// the item ID and swapped in for the old one. If CreateReferenceFromId returns null, the
		/// old entry stays in the list untouched.
		/// </summary>
		private void projectListener_OnChangeProjectItem(object sender, HierarchyEventArgs e) {
			try {
				if ((e.PropertyID == (int)__VSHPROPID.VSHPROPID_Caption)
						&& this.referenceList.ContainsKey(e.ItemID)) {
					ReferenceDescriptor oldReferenceDescriptor = this.referenceList[e.ItemID];
					ReferenceDescriptor newReferenceDescriptor = this.CreateReferenceFromId(e.ItemID);
					if ((newReferenceDescriptor != null) && (oldReferenceDescriptor != null)) {
						try {
							this.OnRenameReference(oldReferenceDescriptor, newReferenceDescriptor);
						}
						finally {
							// Remove comes before Add because adding a key that is already present
							// would throw.
							this.referenceList.Remove(e.ItemID);
							this.referenceList.Add(e.ItemID, newReferenceDescriptor);
							// For references that have an XSLT output file, the old and new
							// captions are recorded and delayTimer is started, so the XML file
							// rename happens later from the timer rather than inside this
							// hierarchy event; lockChanges suppresses this.
							if (!this.lockChanges && oldReferenceDescriptor.IsXSLTOutputsSupported) {
								this.delayActionEventData.ActionReason = VsWiXProject.RefRefreshReason.ReferenceRenamed;
								this.delayActionEventData.OldReferenceName = oldReferenceDescriptor.Caption;
								this.delayActionEventData.NewReferenceName = newReferenceDescriptor.Caption;
								this.delayActionEventData.Reference = newReferenceDescriptor;
								this.delayTimer.Start();
							}
							oldReferenceDescriptor.Dispose();
						}
					}
				}
			}
			finally {
				this.lastSolutionRenamedProject = null;
			}
		}

		/// <summary>
		/// Takes the first value and removes it by its own ID until the list is empty, disposing
		/// each descriptor as it goes.
		/// </summary>
		private void ClearReferences() {
			while (this.referenceList.Count > 0) {
				ReferenceDescriptor referenceDescriptor = this.referenceList.Values[0];
				this.referenceList.Remove(referenceDescriptor.ID);
				referenceDescriptor.Dispose();
			}
		}

		/// <summary>
		/// For each reference with XSLT outputs whose Binaries group reads RegisterForCOM as true,
		/// the value true is written back through SetProjectOutputProperty.
		/// GetProjectOutputProperty returns a boxed bool or null, which is why the type is checked
		/// before unboxing.
		/// </summary>
		private void UpdateCOMReferences() {
			for (int i = 0; i < this.referenceList.Count; i++) {
				ReferenceDescriptor referenceDescriptor = this.referenceList.Values[i];
				if (referenceDescriptor.IsXSLTOutputsSupported) {
					object regCOM = referenceDescriptor.GetProjectOutputProperty(OutputGroup.Binaries, 
						OutputGroupProperties.RegisterForCOM);
					if ((regCOM is bool) && (bool) regCOM) {
						referenceDescriptor.SetProjectOutputProperty(OutputGroup.Binaries, 
							OutputGroupProperties.RegisterForCOM, true);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds referenceList from scratch. The project automation object is asked through
		/// reflection for its reference container, then for EnumReferences. Any exception shows an
		/// error dialog, and references added before the failure stay in the list.
		/// </summary>
		private void PopulateReferences() { 
			this.ClearReferences();
			object refContainer = null;
			try {
				MethodInfo RefContainerMI = this.vsProject.Object.GetType().GetMethod(ReferenceDescriptor.WiXReferenceContainerPropName, BindingFlags.Public | BindingFlags.Instance);
				if (RefContainerMI != null) 
					refContainer = RefContainerMI.Invoke(this.vsProject.Object, null);
				
				if (refContainer != null) {
					System.Collections.IEnumerable refItems = null;
					MethodInfo EnumRefsMI = refContainer.GetType().GetMethod(ReferenceDescriptor.WiXReferenceEnumReferencesMethodName, BindingFlags.Public | BindingFlags.Instance);
					if (EnumRefsMI != null) {
						refItems = EnumRefsMI.Invoke(refContainer, null) as System.Collections.IEnumerable;
					}

					if (refItems != null) {
						PropertyInfo pi;
						uint refID = 0;
						string refCaption = string.Empty;
						foreach (object refItem in refItems) {
							// Only items that expose a public Harvest property are treated as WiX
							// references; others are skipped.
							pi = refItem.GetType().GetProperty(ReferenceDescriptor.WiXReferenceHarvestPropName, BindingFlags.Public | BindingFlags.Instance);
							if (pi != null) {
								pi = refItem.GetType().GetProperty(ReferenceDescriptor.WiXReferenceCaptionPropName, BindingFlags.Public | BindingFlags.Instance);
								if (pi != null) {
									refCaption = (string) pi.GetValue(refItem, null);
								}
								pi = refItem.GetType().GetProperty(ReferenceDescriptor.WiXReferenceIdPropName, BindingFlags.Public | BindingFlags.Instance);
								if (pi != null) {
									refID = (uint) pi.GetValue(refItem, null);
								}
								// A reference is registered only with a non-empty caption and a
								// non-zero ID. Its descriptor starts with no referenced project
								// hierarchy, and its XSLT XML file is loaded immediately under
								// ReferenceAdded.
								if ((!string.IsNullOrEmpty(refCaption)) && refID != 0) {
									ReferenceDescriptor refDescriptor = new ReferenceDescriptor(this, null, refCaption, refID);
									// A repeated ID makes Add throw, which ends population through
									// the catch below.
									this.referenceList.Add(refID, refDescriptor);
									this.LoadReferenceProperties(null, refDescriptor, RefRefreshReason.ReferenceAdded);
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex) {
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
		}

		#region RefRrperties
		[ComVisible(false)]
		public partial class ReferenceDescriptor : IDisposable 
		{
			/// <summary>
			/// Member names looked up by reflection on the WiX project's automation and node
			/// objects; if one no longer matches, the lookup returns null and the matching feature
			/// quietly yields nothing.
			/// </summary>
			public const string WiXReferenceContainerPropName = "GetReferenceContainer";
			public const string WiXReferenceEnumReferencesMethodName = "EnumReferences";
			public const string WiXReferenceHarvestPropName = "Harvest";
			public const string WiXReferenceCaptionPropName = "Caption";
			public const string WiXReferenceIdPropName = "ID";
			public const string WiXReferenceUrlPropName = "Url";
			public const string WiXNodeFromItemIdMethodName = "NodeFromItemId";
			public const string WiXReferenceOutputGroupsPropName = "RefProjectOutputGroups";
			public const string WiXReferenceProjectObjectPropName = "ReferencedProjectObject";

			/// <summary>
			/// Guards Dispose so that repeated calls dispose ReferencedProject only once.
			/// </summary>
			private bool disposed = false;
			private bool xsltOutputsSupported = false;
			internal VsWiXProject Parent;

			public ProjectDescriptor ReferencedProject;
			public string Caption;
			public uint ID;
			public string ProjectOutputXMLFilePath = string.Empty;
			/// <summary>
			/// Holds the parsed "_Caption.xml" output description; it is empty whenever
			/// IsXSLTOutputsSupported is false.
			/// </summary>
			public XmlDocument ProjectOutputXMLDocument = new XmlDocument();

			/// <summary>
			/// The ProjectDescriptor is always created, even when referencedProject is null, so
			/// ReferencedProject is non-null until Dispose.
			/// </summary>
			public ReferenceDescriptor(VsWiXProject parent, 
					IVsProject referencedProject, string caption, uint id) {
				this.Parent = parent;
				this.ReferencedProject = new ProjectDescriptor(referencedProject, parent, this);
				this.Caption = caption;
				this.ID = id;
			}

			/// <summary>
			/// After this runs ReferencedProject is null, so GetReferenceNode and the
			/// reflection-backed properties must not be used on a disposed descriptor.
			/// </summary>
			public void Dispose() {
				// Check to see if Dispose has already been called.
				if(!this.disposed) {
					// Dispose of any managed resources now.
					this.disposed = true;
					if (this.ReferencedProject != null) {
						this.ReferencedProject.Dispose();
						this.ReferencedProject = null;
					}
				}
				GC.SuppressFinalize(this);
			}

			~ReferenceDescriptor() {
				this.Dispose();
			}

			/// <summary>
			/// Looks up this reference's node in the WiX project by its hierarchy item ID; Harvest
			/// and ProjectOutputGroupsText reflect over the result.
			/// </summary>
			public object GetReferenceNode() {
				return this.ReferencedProject.GetReferenceNodeById(this.ID);
			}

			public bool IsXSLTOutputsSupported {
				get {
					return this.xsltOutputsSupported;
				}
				// Turning support off clears the file path and the loaded XML, so VariableName,
				// SharedFileId and GetProjectOutputProperty fall back to empty or null. Turning it
				// on loads nothing; LoadReferenceProperties does the loading.
				set {
					this.xsltOutputsSupported = value;
					if (!this.xsltOutputsSupported) {
						this.ProjectOutputXMLFilePath = string.Empty;
						if (this.ProjectOutputXMLDocument.DocumentElement != null) 
							this.ProjectOutputXMLDocument.RemoveAll();
					}
				}
			}

			/// <summary>
			/// Reads and writes the node's Harvest property through reflection. With no node or no
			/// such property, the getter returns false and the setter does nothing.
			/// </summary>
			public bool Harvest {
				get {
					object refNode = this.GetReferenceNode();
					if (refNode != null) {
						PropertyInfo pi = refNode.GetType().GetProperty(WiXReferenceHarvestPropName, 
							BindingFlags.Public | BindingFlags.Instance);
						if (pi != null) {
							return (bool) pi.GetValue(refNode, null);
						}
					}
					return false;
				}
				set {
					object refNode = this.GetReferenceNode();
					if (refNode != null) {
						PropertyInfo pi = refNode.GetType().GetProperty(WiXReferenceHarvestPropName, 
							BindingFlags.Public | BindingFlags.Instance);
						if (pi != null) {
							pi.SetValue(refNode, value, null);
						}
					}
				}
			}

			/// <summary>
			/// Same reflection pattern for the output-groups text; the getter returns null when the
			/// node or the property is missing.
			/// </summary>
			public string ProjectOutputGroupsText {
				get {
					object refNode = this.GetReferenceNode();
					if (refNode != null) {
						PropertyInfo pi = refNode.GetType().GetProperty(WiXReferenceOutputGroupsPropName, 
							BindingFlags.Public | BindingFlags.Instance);
						if (pi != null) {
							return (string) pi.GetValue(refNode, null);
						}
					}
					return null;
				}
				set {
					object refNode = this.GetReferenceNode();
					if (refNode != null) {
						PropertyInfo pi = refNode.GetType().GetProperty(WiXReferenceOutputGroupsPropName, 
							BindingFlags.Public | BindingFlags.Instance);
						if (pi != null) {
							pi.SetValue(refNode, value, null);
						}
					}
				}
			}

			/// <summary>
			/// Converts between the stored text and OutputGroup values with StringToOutputGroups
			/// and OutputGroupsToString, so every read parses the text again.
			/// </summary>
			public OutputGroup[] ProjectOutputGroups {
				get {
					return StringToOutputGroups(this.ProjectOutputGroupsText);
				}
				set {
					this.ProjectOutputGroupsText = OutputGroupsToString(value);
				}
			}

			/// <summary>
			/// Takes the second dot-separated part of ProjectDirVar, or of TargetDirVar when
			/// ProjectDirVar is absent. Example: "var.Core.ProjectDir" splits into three parts and
			/// gives "Core". A value without a dot gives an empty string.
			/// </summary>
			public string VariableName {
				get {
					if (this.xsltOutputsSupported && this.ProjectOutputXMLDocument.DocumentElement != null) {
						XmlAttribute attr = this.ProjectOutputXMLDocument.DocumentElement.Attributes["ProjectDirVar"];
						if (attr == null)
							attr = this.ProjectOutputXMLDocument.DocumentElement.Attributes["TargetDirVar"];
						if (attr != null && !string.IsNullOrEmpty(attr.Value)) {
							string[] parts = attr.Value.Split(new char[]{'.'});
							if (parts.Length > 1) {
								return parts[1];
							}
						}
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Returns the root's SharedFileId attribute, or an empty string when support is off,
			/// no document is loaded or the attribute is absent.
			/// </summary>
			public string SharedFileId {
				get {
					if (this.xsltOutputsSupported && this.ProjectOutputXMLDocument.DocumentElement != null) {
						XmlAttribute attr = this.ProjectOutputXMLDocument.DocumentElement.Attributes["SharedFileId"];
						if (attr != null)
							return attr.Value;
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Matches the start of the DirectoryID values built in GetProjectOutputProperty; for
			/// caption "Core" it gives "Core.", the prefix of "Core.Binaries".
			/// </summary>
			public string DirectoryIDPrefix {
				get { 
					return this.Caption + "."; 
				}
			}

			/// <summary>
			/// Answers from the child of the XML root whose name is the output group's enum name.
			/// It returns null when support is off, no document is loaded, the group is Undefined,
			/// that child is missing, or the property has no value. Flag properties return boxed
			/// bools, text properties return strings, and FileTypes returns a list.
			/// </summary>
			public object GetProjectOutputProperty(
				OutputGroup outputGroup, OutputGroupProperties property) {

				if (!this.xsltOutputsSupported) return null;
				if (this.ProjectOutputXMLDocument == null) return null;
				if (this.ProjectOutputXMLDocument.DocumentElement == null) return null;
				if (outputGroup == OutputGroup.Undefined) return null;

				XmlElement opgNode = (XmlElement) this.ProjectOutputXMLDocument.DocumentElement[outputGroup.ToString()];
				if (opgNode != null) {
					switch (property) { 
						// Built from the caption and group name, not read from XML; for caption
						// "Core" and Binaries it gives "Core.Binaries".
						case OutputGroupProperties.DirectoryID: {
							return this.Caption + "." + outputGroup.ToString();
						}
						case OutputGroupProperties.IsInGAC: {
							// True only when the Assembly element's text is ".net", compared
							// without regard to case; any other text gives false.
							XmlElement asmNode = (XmlElement) opgNode["Assembly"];
							if (asmNode != null && asmNode.FirstChild != null && !string.IsNullOrEmpty(asmNode.FirstChild.Value)) {
								return asmNode.FirstChild.Value.Equals(".net", 
									System.StringComparison.InvariantCultureIgnoreCase);
							}
							break;
						}
						case OutputGroupProperties.Compressed:
						case OutputGroupProperties.Hidden:
						case OutputGroupProperties.KeyPath:
						case OutputGroupProperties.ReadOnly:
						case OutputGroupProperties.System:
						case OutputGroupProperties.Vital:
						case OutputGroupProperties.TrueType:
						case OutputGroupProperties.Permanent:
						case OutputGroupProperties.Transitive: {
							// Each of these flags is an element named after the enum value; its
							// text "yes", compared without regard to case, gives true and any
							// other non-empty text gives false.
							XmlElement propNode = (XmlElement) opgNode[property.ToString()];
							if (propNode != null && propNode.FirstChild != null && !string.IsNullOrEmpty(propNode.FirstChild.Value)) {
								return propNode.FirstChild.Value.Equals("yes", 
									System.StringComparison.InvariantCultureIgnoreCase);
							}
							break;
						}
						case OutputGroupProperties.Condition:
						case OutputGroupProperties.HKCUKey: {
							XmlElement propNode = (XmlElement) opgNode[property.ToString()];
							if (propNode != null && propNode.FirstChild != null && !string.IsNullOrEmpty(propNode.FirstChild.Value)) {
								return propNode.FirstChild.Value;
							}
							break;
						}
						case OutputGroupProperties.DiskId: {
							XmlElement diskIdNode = (XmlElement) opgNode["DiskId"];
							if (diskIdNode != null && diskIdNode.FirstChild != null && !string.IsNullOrEmpty(diskIdNode.FirstChild.Value)) {
								return diskIdNode.FirstChild.Value;
							}
							break;
						}
						case OutputGroupProperties.FileTypes: {
							// Each child of FileTypes is one file type whose children are its
							// extensions. MIME comes from the first extension that carries
							// ContentType. Extension IDs are joined with ';', so "txt" and "log"
							// give "txt;log".
							XmlElement ftListNode = (XmlElement) opgNode["FileTypes"];
							if (ftListNode != null && ftListNode.HasChildNodes) {
								List<FileType> res = new List<FileType>();
								foreach (XmlElement ftNode in ftListNode.ChildNodes) {
									FileType fileType = new FileType();
									fileType.Verbs = new List<FileTypeVerb>();
									XmlAttribute xattr = ftNode.Attributes["Id"];
									if (xattr != null) {
										fileType.Name = xattr.Value;
									}
									xattr = ftNode.Attributes["Description"];
									if (xattr != null) {
										fileType.Description = xattr.Value;
									}
									xattr = ftNode.Attributes["Icon"];
									if (xattr != null) {
										fileType.Icon = xattr.Value;
									}
									if (ftNode.HasChildNodes) {
										string fileTypeExtensions = string.Empty;
										foreach (XmlElement ftChildNode in ftNode.ChildNodes) {
											if (string.IsNullOrEmpty(fileType.MIME)) {
												xattr = ftChildNode.Attributes["ContentType"];
												if (xattr != null) {
													fileType.MIME = xattr.Value;
												}
											}
											xattr = ftChildNode.Attributes["Id"];
											if (xattr != null) {
												if (!string.IsNullOrEmpty(fileTypeExtensions)) {
													fileTypeExtensions += ";";
												}
												fileTypeExtensions += xattr.Value;
											}
											// Verbs are collected only from the first extension
											// element that has children; the Count check skips the
											// verbs under later extensions.
											if (ftChildNode.HasChildNodes && (fileType.Verbs.Count == 0)) {
												foreach (XmlElement ftCNode in ftChildNode.ChildNodes) {
													FileTypeVerb verb = new FileTypeVerb();
													xattr = ftCNode.Attributes["Id"];
													if (xattr != null) {
														verb.Verb = xattr.Value;
													}
													xattr = ftCNode.Attributes["Command"];
													if (xattr != null) {
														verb.Name = xattr.Value;
													}
													xattr = ftCNode.Attributes["Argument"];
													if (xattr != null) {
														verb.Arguments = xattr.Value;
													}
													xattr = ftCNode.Attributes["Sequence"];
													if (xattr != null) {
														verb.Sequence = xattr.Value;
													}
													fileType.Verbs.Add(verb);
												}
											}
										}
										fileType.Extensions = fileTypeExtensions;
									}
									res.Add(fileType);
								}
								return res;
							}
							break;
						}
						case OutputGroupProperties.Register: {
							// Self-registration is read from SelfRegCost and counts as on only
							// when its text is exactly "1".
							XmlElement regNode = (XmlElement) opgNode["SelfRegCost"];
							if (regNode != null && regNode.FirstChild != null && !string.IsNullOrEmpty(regNode.FirstChild.Value)) {
								return regNode.FirstChild.Value.Equals("1", 
									System.StringComparison.InvariantCultureIgnoreCase);
							}
							break;
						}
						case OutputGroupProperties.SharedLegacy: {
							XmlElement shareNode = (XmlElement) opgNode["SharedDllRefCount"];
							if (shareNode != null && shareNode.FirstChild != null && !string.IsNullOrEmpty(shareNode.FirstChild.Value)) {
								return shareNode.FirstChild.Value.Equals("yes", 
									System.StringComparison.InvariantCultureIgnoreCase);
							}
							break;
						}
						case OutputGroupProperties.RegisterForCOM: {
							// Answered from a separate RegisterForCOM.xml in the same folder as
							// the reference's XML file, not from that file. The result is true
							// when an entry has Type "ProjectOutput" and a Name equal to this
							// caption, both compared without regard to case, and false otherwise,
							// including when the file is absent.
							string RegisterForCOMFileName = Path.Combine(
								Path.GetDirectoryName(this.ProjectOutputXMLFilePath), "RegisterForCOM.xml");
							if (File.Exists(RegisterForCOMFileName)) {

								XmlDocument RegisterForCOMDoc = new XmlDocument();
								RegisterForCOMDoc.Load(RegisterForCOMFileName);

								if (RegisterForCOMDoc.DocumentElement != null) {
									foreach (XmlNode reg in RegisterForCOMDoc.DocumentElement.ChildNodes) {
										XmlAttribute attr = reg.Attributes["Type"];
										if (attr != null && !string.IsNullOrEmpty(attr.Value) && attr.Value.Equals("ProjectOutput", System.StringComparison.OrdinalIgnoreCase)) {
											attr = reg.Attributes["Name"];
											if (attr != null && !string.IsNullOrEmpty(attr.Value) && attr.Value.Equals(this.Caption, System.StringComparison.OrdinalIgnoreCase)) {
												return true;
											}
										}
									}
								}
							}
							return false;
						}
					}
				}
				return null;
			}
		}
		#endregion

		/// <summary>
		/// Reads a property by name through InvokeMember. A null item, a missing property or any
		/// exception gives null.
		/// </summary>
		private object GetRefProperty(object wixItem, string propName) {
			if (wixItem != null) {
				try { 
					return wixItem.GetType().InvokeMember(propName, 
						BindingFlags.GetProperty, null, wixItem, null);
				}
				catch (System.Exception) {
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true when the reference's XSLT-output state changed and designers need
		/// refreshing. XmlFileRemoved only switches support off. Otherwise "_Caption.xml" is looked
		/// up in the XSLT folder, and its XML is loaded only when support goes from off to on, so
		/// an already loaded reference is not reread here.
		/// </summary>
		private bool LoadReferenceProperties(ProjectItem xsltItem, ReferenceDescriptor refDesc, RefRefreshReason reason) {
			bool res = false;
			if (reason == RefRefreshReason.XmlFileRemoved) {
				if (refDesc.IsXSLTOutputsSupported) {
					refDesc.IsXSLTOutputsSupported = false;
					res = true;
				}
			}
			else {
				ProjectItem xmlFileItem = null;
				if (xsltItem == null) 
					xsltItem = this.GetXSLTItem(this.VsProject);

				if (xsltItem != null) {
					string xmlFileName = "_" + refDesc.Caption + ".xml";
					xmlFileItem = this.GetXMLFileItem(xmlFileName, xsltItem.ProjectItems); 
					if (xmlFileItem != null) {
						if (!refDesc.IsXSLTOutputsSupported) {
							refDesc.IsXSLTOutputsSupported = true;
							res = true;
						}
						if (res) {
							refDesc.ProjectOutputXMLFilePath = string.Empty;
							if (refDesc.ProjectOutputXMLDocument.DocumentElement != null)
								refDesc.ProjectOutputXMLDocument.RemoveAll();
							try {
								refDesc.ProjectOutputXMLDocument.Load(xmlFileItem.get_FileNames(0));
								refDesc.ProjectOutputXMLFilePath = xmlFileItem.get_FileNames(0);
							}
							catch (System.Exception) {
								refDesc.IsXSLTOutputsSupported = false;
							}
						}
					}	
				}

				// Covers both a missing XSLT folder and a missing XML file: a reference that had
				// outputs loses them and is reported as changed.
				if (xmlFileItem == null && refDesc.IsXSLTOutputsSupported) {
					refDesc.IsXSLTOutputsSupported = false;
					res = true;
				}
			}
			return res;
		}

		/// <summary>
		/// An empty refName refreshes every reference; otherwise only the first reference whose
		/// caption matches, compared without regard to case. Designers and the WiX model are
		/// notified only when LoadReferenceProperties reports a change.
		/// </summary>
		private void RefreshReferences(string refName, RefRefreshReason reason) {
			ProjectItem xsltItem = this.GetXSLTItem(this.VsProject);
			if (xsltItem != null) {
				if (string.IsNullOrEmpty(refName)) { // all
					foreach (ReferenceDescriptor refDesc in this.referenceList.Values) {
						if (this.LoadReferenceProperties(xsltItem, refDesc, reason)) {
							NotifyDesigners(ChangeContextType.ReferenceRefreshed, refDesc);
							this.WiXModel.OnReferenceRefreshed(refDesc);
						}
					}
				}
				else {
					foreach (ReferenceDescriptor refDesc in this.referenceList.Values) {
						if (refDesc.Caption.Equals(refName, StringComparison.InvariantCultureIgnoreCase)) {
							if (!this.LoadReferenceProperties(xsltItem, refDesc, reason))
								break;
							NotifyDesigners(ChangeContextType.ReferenceRefreshed, refDesc);
							this.WiXModel.OnReferenceRefreshed(refDesc);
							break;
						}
					}
				}
			}
			else {
				foreach (ReferenceDescriptor refDesc in this.referenceList.Values) {
					if (refDesc.IsXSLTOutputsSupported) {
						refDesc.IsXSLTOutputsSupported = false;
						NotifyDesigners(ChangeContextType.ReferenceRefreshed, refDesc);
						this.WiXModel.OnReferenceRefreshed(refDesc);
					}
				}
			}
		}

		#region Helpers
		/// <summary>
		/// Scans only the project's top-level items. The item must have a fixed kind GUID and the
		/// name "XSLT", compared without regard to case. ProjectItems is a 1-based collection,
		/// hence the loop from 1 to Count.
		/// </summary>
		private ProjectItem GetXSLTItem(Project project) {
			for (int i = 1; i <= project.ProjectItems.Count; i ++) {
				ProjectItem projectItem = project.ProjectItems.Item(i);
				if (projectItem != null && !string.IsNullOrEmpty(projectItem.Kind) && !string.IsNullOrEmpty(projectItem.Name)) {
					if (projectItem.Kind.Equals("{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", StringComparison.InvariantCultureIgnoreCase) &&
							projectItem.Name.Equals("XSLT", StringComparison.InvariantCultureIgnoreCase)) {
						return projectItem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first direct child whose name matches, compared without regard to case;
		/// nested folders are not searched, and null is returned when nothing matches.
		/// </summary>
		private ProjectItem GetXMLFileItem(string fileName, ProjectItems items) {
			for (int i = 1; i <= items.Count; i++) {
				ProjectItem projectItem = items.Item(i);
				if (projectItem != null) {
					if (projectItem.Name.Equals(fileName, StringComparison.InvariantCultureIgnoreCase)) {
						return projectItem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves a hierarchy item ID to a WiX reference node through the project's
		/// NodeFromItemId and builds a descriptor from it. Null is returned when the node has no
		/// Harvest property, has an empty caption or ID 0, or when reflection throws, which also
		/// shows an error dialog.
		/// </summary>
		private ReferenceDescriptor CreateReferenceFromId(uint id) {
			object refNode = null;
			ReferenceDescriptor refDescriptor = null;
			try {
				MethodInfo NodeFromItemIdMI = this.vsProject.Object.GetType().GetMethod(ReferenceDescriptor.WiXNodeFromItemIdMethodName, 
					BindingFlags.Public | BindingFlags.Instance);
				if (NodeFromItemIdMI != null) {
					refNode = NodeFromItemIdMI.Invoke(this.vsProject.Object, new object[] { id });
				}
				if (refNode != null) {
					uint refID = 0;
					string refCaption = string.Empty;
					IVsHierarchy hierarchy = null;
					PropertyInfo pi = refNode.GetType().GetProperty(ReferenceDescriptor.WiXReferenceHarvestPropName, 
						BindingFlags.Public | BindingFlags.Instance);
					if (pi != null) {
						pi = refNode.GetType().GetProperty(ReferenceDescriptor.WiXReferenceCaptionPropName, BindingFlags.Public | BindingFlags.Instance);
						if (pi != null) {
							refCaption = (string) pi.GetValue(refNode, null);
						}
						pi = refNode.GetType().GetProperty(ReferenceDescriptor.WiXReferenceIdPropName, BindingFlags.Public | BindingFlags.Instance);
						if (pi != null) {
							refID = (uint) pi.GetValue(refNode, null);
						}
						// The referenced project's hierarchy is found first from the node's Url,
						// which may be a non-public property. When that gives no hierarchy, the
						// non-public ReferencedProjectObject DTE project is tried. Failures of the
						// second route are ignored and leave hierarchy null.
						pi = refNode.GetType().GetProperty(ReferenceDescriptor.WiXReferenceUrlPropName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
						if (pi != null) {
							string fileName = (string) pi.GetValue(refNode, null);
							if (!string.IsNullOrEmpty(fileName)) {
								hierarchy = ProjectUtilities.GetHierarchy(fileName);
							}
							if (hierarchy == null) {
								pi = refNode.GetType().GetProperty(ReferenceDescriptor.WiXReferenceProjectObjectPropName, BindingFlags.Instance | BindingFlags.NonPublic);
								if (pi != null) {
									try { 
										EnvDTE.Project p = (EnvDTE.Project) pi.GetValue(refNode, null);
										hierarchy = ProjectUtilities.GetHierarchyOfProject(p);
									}
									catch (System.Exception) {
									}
								}
							}
						}
						if ((!string.IsNullOrEmpty(refCaption)) && refID != 0) {
							refDescriptor = new ReferenceDescriptor(this, hierarchy as IVsProject, refCaption, refID);
						}
					}
				}
			}
			catch (System.Exception ex) {
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
			return refDescriptor;
		}

		/// <summary>
		/// Opens the named pane without showing it. When settings exist, an "Active" flag of true
		/// makes the pane the one activated first. A missing or non-bool "Active" entry throws on
		/// unboxing and is ignored, and the settings are still handed to the pane's view manager.
		/// </summary>
		private void LoadPaneSettings(string paneName, Hashtable paneData) {
			if (paneData != null) {
				try {
					VsPaneBase pane = this.ShowWindow(paneName, false, false);
					if (pane != null && paneData.Count > 0) {
						try {
							bool isActive = (bool) paneData["Active"];
							if (isActive) 
								this.initiallyActivePane = pane;
						}
						catch (System.Exception) {
						}
						if (pane.ViewManager != null) 
							pane.ViewManager.OnLoadUserSettings(paneData);
					}
				}
				catch (System.Exception ex) {
					DTEHelperObject.ShowErrorDialog(this, ex);
				}
			}
		}

		/// <summary>
		/// Linear scan of AllWiXFiles for the file opened under the given document cookie; null
		/// when none matches.
		/// </summary>
		private WiXFileDescriptor GetWiXFileByDocCookie(uint cookie) {
			WiXFileDescriptor res = null;
			foreach (KeyValuePair<uint, WiXFileDescriptor> pair in this.AllWiXFiles) {
				if (pair.Value.DocCookie == cookie) {
					res = pair.Value;
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// Fills in the referenced project hierarchy for descriptors whose ProjectDescriptor has
		/// none yet, using the node's non-public ReferencedProjectObject, and notifies designers
		/// for each one resolved. Exceptions are swallowed per reference so one failure does not
		/// stop the rest.
		/// </summary>
		private void RefreshReferencedProjects() {
			if (this.References.Count > 0) {
				foreach (ReferenceDescriptor refDesc in this.References.Values) {
					object refNode = refDesc.GetReferenceNode();
					if (refNode != null && refDesc.ReferencedProject.InternalProject == null) {
						try {
							EnvDTE.Project project = null;
							PropertyInfo pi = refNode.GetType().GetProperty(ReferenceDescriptor.WiXReferenceProjectObjectPropName, 
								BindingFlags.Instance | BindingFlags.NonPublic);
							if (pi != null) {
								project = pi.GetValue(refNode, null) as EnvDTE.Project;
								if (project != null) {
									refDesc.ReferencedProject.InternalProject = 
										ProjectUtilities.GetHierarchyOfProject(project) as IVsProject;
									if (refDesc.ReferencedProject.InternalProject != null)
										this.NotifyDesigners(ChangeContextType.ReferenceRefreshed, refDesc);
								}
							}
						}
						catch (System.Exception) {
						}
					}
				}
			}
		}
		#endregion
	}
}
