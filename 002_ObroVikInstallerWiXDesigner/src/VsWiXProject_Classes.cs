using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Windows.Forms;

using VSLangProj2;
using Microsoft.Build.BuildEngine;
using Microsoft.Build.Utilities;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell.Design;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE;
using EnvDTE80;
using Microsoft.Win32;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// Class that "wraps" main IVsWiXProject implementation
    /// </summary>
    internal partial class VsWiXProject: IDisposable
    {
        /// <summary>
        /// Propert object to expose WiX project properties
        /// </summary>
        public partial class ProjectPropertiesObject : Component
        {
            /// <summary>
            /// Returns a list of CustomAction elements placed in the install sequences whose text contains the given property name
            /// </summary>
            private List<WiXEntity> GetDetectNewerCustomElements(string propName)
            {
                string retVal = string.Empty;
                List<WiXEntity> retList = new List<WiXEntity>();
                // Only custom elements that sit directly in InstallExecuteSequence or
                // InstallUISequence are considered. Custom actions scheduled anywhere else are
                // ignored.
                List<WiXEntity> customActionElements = Project.WiXModel.SupportedEntities.FindAll(delegate(WiXEntity ent)
                {
                    return ent is WiXCustom && ((ent.Parent is WiXInstallExecuteSequence) || (ent.Parent is WiXInstallUISequence));
                });

                foreach (WiXEntity customActionElement in customActionElements)
                {
                    // This is reset for each element so that text from the previous element never
                    // carries over to an element that has no text child.
                    retVal = null;

                    // Only the first child node is read. If the first child is neither text nor
                    // CDATA, the element is skipped even when later nodes hold the condition.
                    if (customActionElement.FirstChild != null)
                    {
                        XmlNode currNode = ((WiXEntity)customActionElement.FirstChild).XmlNode;

                        if (currNode.NodeType == XmlNodeType.Text)
                        {
                            retVal = ((XmlText)currNode).Value;
                        }
                        else if (currNode.NodeType == XmlNodeType.CDATA)
                        {
                            retVal = ((XmlCDataSection)currNode).Value;
                        }
                    }

                    // This is a case-sensitive substring match, so a condition such as "NOT
                    // NEWPRODUCTFOUND" matches, and so does any longer property name that contains
                    // propName.
                    if (!string.IsNullOrEmpty(retVal) && retVal.Contains(propName))
                    {
                        retList.Add(customActionElement);
                    }
                }

                return retList;
            }
            /// <summary>
            /// Returns the Upgrade/UpgradeVersion elements that detect a newer version or remove previous ones
            /// </summary>
            private List<WiXEntity> GetUpgradeVersionElements()
            {
                string retVal;
                List<WiXEntity> retList = new List<WiXEntity>();
                List<WiXEntity> upgradeElements = Project.WiXModel.SupportedEntities.FindAll(delegate(WiXEntity ent)
                {
                    return ent is WiXUpgrade;
                });

                // Upgrade elements are taken whatever their Id, so entries under every upgrade
                // code are collected. GetRemovePreviousVersionsElement instead keeps only the
                // product's UpgradeCode.
                foreach (WiXEntity upgradeEnt in upgradeElements)
                {
                    if (upgradeEnt.HasChildEntities)
                    {
                        foreach (WiXEntity childEntity in upgradeEnt.ChildEntities)
                        {
                            retVal = childEntity.GetAttributeValue("Property");
                            if (childEntity.Name == "UpgradeVersion")
                            {
                                // Both property names must match exactly, including case. Other
                                // UpgradeVersion entries are left out.
                                if (retVal == "NEWPRODUCTFOUND" || retVal == "OLDPRODUCTFOUND")
                                {
                                    retList.Add(childEntity);
                                }
                            }
                        }
                    }
                }

                return retList;
            }
            /// <summary>
            /// Returns RemoveExistingProducts element
            /// </summary>
            /// <returns></returns>
            private WiXEntity GetRemoveExistingProductsElement()
            {
                List<WiXEntity> elements = Project.WiXModel.SupportedEntities.FindAll(delegate(WiXEntity ent)
                {
                    return ent is WiXInstallExecuteSequence;
                });

                // Only direct children are searched. The first RemoveExistingProducts found in any
                // InstallExecuteSequence wins, and null means none exists.
                foreach (WiXEntity elem in elements)
                {
                    if (elem.HasChildEntities)
                    {
                        foreach (WiXEntity childEntity in elem.ChildEntities)
                        {
                            if (childEntity.Name == "RemoveExistingProducts")
                            {
                                return childEntity;
                            }
                        }
                    }
                }

                return null;
            }
            /// <summary>
            /// Returns MajorUpgrade element
            /// </summary>
            /// <returns></returns>
            private WiXEntity GetMajorUpgradeElement(WiXEntity productElem)
            {
                // productElem must not be null. Only its direct children are searched, the first
                // MajorUpgrade wins, and null is returned if there is none.
                foreach (WiXEntity elem in productElem.ChildEntities)
                {
                    if (elem.Name == "MajorUpgrade")
                    {
                        return elem;
                    }
                }

                return null;
            }
            /// <summary>
            /// Return true if FolderDlg exists in current WiX project
            /// </summary>
            /// <returns></returns>
            private bool HasFolderDialog()
            {
                // Only the first dialog with Id FolderForm is examined.
                WiXEntity retEnt = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity ent)
                {
                    return ((ent is WiXDialog) && ent.GetAttributeValue("Id") == "FolderForm");
                });

                if (retEnt != null)
                {
                    List<WiXEntity> sameLevelEntities = retEnt.ChildEntities.FindAll(delegate(WiXEntity ent)
                    {
                        string sId = ent.GetAttributeValue("Id");
                        return ((ent.Name == "Control") && (sId == "BannerBmp" || sId == "AllUsersText"));
                    });

                    // Exactly two matches are required, so a duplicated BannerBmp or AllUsersText
                    // control raises the count and the dialog is not recognised.
                    if (sameLevelEntities != null && sameLevelEntities.Count == 2)
                    {
                        // The dialog's siblings must hold exactly three matching Property or
                        // RadioButtonGroup elements, keyed by these Ids or by the
                        // FolderForm_AllUsers property. Any more or fewer returns false.
                        sameLevelEntities = retEnt.Parent.ChildEntities.FindAll(delegate(WiXEntity ent)
                        {
                            string sId = ent.GetAttributeValue("Id");
                            string sProp = ent.GetAttributeValue("Property");
                            return ((ent.Name == "Property" || ent.Name == "RadioButtonGroup") &&
                                (sId == "FolderForm_AllUsers" || sId == "FolderForm_AllUsersVisible" ||
                                 sProp == "FolderForm_AllUsers"));
                        });

                        if (sameLevelEntities != null && sameLevelEntities.Count == 3)
                        {
                            // The dialog also needs both navigation buttons before it counts as
                            // the folder dialog.
                            WiXControl nextBtn = VSDialogBase.GetNextButton(retEnt.ChildEntities);
                            WiXControl prevBtn = VSDialogBase.GetPrevButton(retEnt.ChildEntities);
                            if (nextBtn != null && prevBtn != null)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            /// <summary>
            /// Returns "detect any version" Upgrade/UpgradeVersion element
            /// </summary>
            private WiXEntity GetRemovePreviousVersionsElement()
            {
                WiXEntity retEnt = null;
                // Only the first Product in the model is used. Without one, the result is null.
                WiXProduct productEnt = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity ent)
                {
                    return ent is WiXProduct;
                }) as WiXProduct;

                if (productEnt != null)
                {
                    List<WiXEntity> upgradeElements = Project.WiXModel.SupportedEntities.FindAll(delegate(WiXEntity ent)
                    {
                        return ent is WiXUpgrade;
                    });

                    foreach (WiXEntity upgradeEnt in upgradeElements)
                    {
                        // The Id is compared with UpgradeCode by ordinal string equality, so a
                        // GUID that differs only in letter case or braces does not match.
                        if (upgradeEnt.HasChildEntities && upgradeEnt.GetAttributeValue("Id") == productEnt.UpgradeCode)
                        {
                            foreach (WiXEntity childEntity in upgradeEnt.ChildEntities)
                            {
                                if (childEntity.Name == "UpgradeVersion" && childEntity.GetAttributeValue("Property") == "OLDPRODUCTFOUND")
                                {
                                    // The first OLDPRODUCTFOUND entry wins, and the outer break
                                    // below also stops at the first matching Upgrade.
                                    retEnt = childEntity;
                                    break;
                                }
                            }

                            if (retEnt != null)
                            {
                                break;
                            }
                        }
                    }
                }

                return retEnt;
            }
        }

        /// <summary>
        /// Specifies the reason why we do validity checks
        /// </summary>
        public enum ChangeContextType
        {
            /// <summary>
            /// Solution was loaded
            /// </summary>
            SolutionLoaded = 1,
            /// <summary>
            /// Project is about to be closed
            /// </summary>
            ProjectClosing,
            /// <summary>
            /// A project is about to be moved to a new solution folder
            /// </summary>
            ProjectParentChanged,
            /// <summary>
            /// Project was Renamed in IDE
            /// </summary>
            ProjectRenamed,
            /// <summary>
            /// Project was added to a solution
            /// </summary>
            ProjectAdded,
            /// <summary>
            /// File was Added in IDE
            /// </summary>
            FileAdded,
            /// <summary>
            /// File was removed from a project
            /// </summary>
            FileRemoved,
            /// <summary>
            /// File was Renamed in IDE
            /// </summary>
            FileRenamed,
            /// <summary>
            /// Reference Added in IDE or to a Model
            /// </summary>
            ReferenceAdded,
            /// <summary>
            /// Reference removed in IDE or from a Model
            /// </summary>
            ReferenceRemoved,
            /// <summary>
            /// Reference Renamed in IDE or to a Model
            /// </summary>
            ReferenceRenamed,
            /// <summary>
            /// Build process started in IDE
            /// </summary>
            BuildStarted,
            /// <summary>
            /// Build process stopped in IDE
            /// </summary>
            BuildStopped,
            /// <summary>
            /// References were refreshed
            /// </summary>
            ReferenceRefreshed,
            /// <summary>
            /// Project Properties Selected
            /// </summary>
            ProjectPropertiesSelected
        };

        /// <summary>
        /// We have to delay validity checks due to IDE-specific notification behavior
        /// </summary>
        private struct DelayActionData
        {
            /// <summary>
            /// A default, zero-initialised value carries RefRefreshReason.Unknown here.
            /// </summary>
            public RefRefreshReason ActionReason;
            public string OldReferenceName;
            public string NewReferenceName;
            public string XMLFileName;
            public ReferenceDescriptor Reference;
        }

        /// <summary>
        /// Unknown is 0, so it is the value of an ActionReason that was never set.
        /// </summary>
        private enum RefRefreshReason
        {
            Unknown = 0,
            ReferenceAdded = 1,
            ReferenceRemoved = 2,
            ReferenceRenamed = 3,
            XmlFileAdded = 4,
            XmlFileRemoved = 5,
            ReferencedProjectRenamed = 6,
            MultiSelectFilesRemoved = 7
        }
    }
}
