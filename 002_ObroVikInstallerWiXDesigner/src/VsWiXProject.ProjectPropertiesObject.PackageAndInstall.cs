/*
 * Exposes the installer's package settings (author, title, comments, newer-version detection and
 * per-machine versus per-user install) as designer properties that read from and write into the
 * parsed WiX XML model. Each getter first calls CheckParseDone, then reads the model once and
 * caches the result in a field guarded by a matching "Read" flag; later reads return the cached
 * field without touching the XML. Each setter does nothing when the new value equals the cached
 * one. Otherwise it locates the WiXPackage or WiXProduct in SupportedEntities, edits or creates
 * XML nodes, wraps new nodes in entity objects, registers them in SupportedEntities and marks the
 * touched entities dirty. Only when a change actually happened does it call CommitXmlChanges and
 * update the cached field, so a failed set leaves the getter returning the old value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Microsoft.Build.Execution;
using Microsoft.VisualStudio.Shell;

namespace ObroVik.Installer.WiXDesigner {
    /// <summary>
    ///	Represents a WiX deployment project.
    /// </summary>
    internal partial class VsWiXProject {
        public partial class ProjectPropertiesObject : Component {
            /// <summary>
            /// Author is stored in two places: the Manufacturer of the first WiXPackage, and the
            /// Value of a Property element with Id ARPCONTACT that the setter keeps in step with
            /// it.
            /// </summary>
            [Category("Properties")]
            [Description("Specifies the name of the author of an application or component.")]
            [Microsoft.VisualStudio.Shell.LocDisplayNameAttribute("Author")]
            public string Author {
                // The getter reads only Manufacturer, not ARPCONTACT, so a hand-edited ARPCONTACT
                // that differs from Manufacturer is not reflected here.
                get {
                    // The WiX model must be parsed before it is searched; this call comes before
                    // any access to SupportedEntities.
                    this.Project.CheckParseDone();
                    // The flag is set before the lookup, so when no package exists the lookup is
                    // not retried and the field keeps whatever value it already held.
                    if (this.authorRead == false) {
                        this.authorRead = true;
                        // Find returns the first match in list order, so with several WiXPackage
                        // entities only the first one is read.
                        var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage) as WiXPackage;
                        if (package != null) {
                            this.author = package.Manufacturer;
                        }
                    }
                    // After the first read this returns the cached field, so XML edits made
                    // outside these setters are not picked up unless the Read flag is reset.
                    return this.author;
                }

                // The setter ignores null or empty input, so Author can be changed but not cleared
                // through this property.
                set {
                    if (string.IsNullOrEmpty(value) == false && this.author != value) {
                        var success = false;
                        var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage) as WiXPackage;
                        if (package != null) {
                            package.Manufacturer = value;
                            // Success depends only on finding a package; without one nothing is
                            // written, nothing is committed and the cached author stays as it was.
                            success = true;
                            // ARPCONTACT is looked up by Id across the whole model, so an existing
                            // Property anywhere is updated in place instead of a second one being
                            // created.
                            var wixProperty = this.Project.WiXModel.SupportedEntities.Find(item => (item is WiXProperty && item.GetAttributeValue("Id") == "ARPCONTACT"));
                            if (wixProperty != null) {
                                if (string.IsNullOrEmpty(value) == false) {
                                    // SetAttributeValue changes the XML attribute, and SetDirty
                                    // flags the entity so the later commit writes it out.
                                    wixProperty.SetAttributeValue("Value", value);
                                    wixProperty.SetDirty();
                                } else {
                                    this.Project.WiXModel.SupportedEntities.Remove(wixProperty);
                                    wixProperty.Delete();
                                }
                            } else if (string.IsNullOrEmpty(value) == false) {
                                // A missing ARPCONTACT Property is created as a sibling of the
                                // Package, under the Package's parent element, in that parent's
                                // namespace.
                                var parent = package.Parent as WiXEntity;
                                var xmlDoc = parent.XmlNode.OwnerDocument;
                                // The helper is given parallel name and value arrays, so here the
                                // element gets Id="ARPCONTACT" and Value set to the new author.
                                var elem = Common.CreateXmlElementWithAttributes(xmlDoc, "Property", parent.XmlNode.NamespaceURI, new string[] {
                                    "Id",
                                    "Value"
                                }, new string[] {
                                    "ARPCONTACT",
                                    value
                                }, string.Empty, false);
                                // When the parent already has child entities, the Property goes
                                // directly after the Package node; InsertAfter needs the Package
                                // node to be a direct child of the parent node.
                                if (parent.HasChildEntities) {
                                    parent.XmlNode.InsertAfter(elem, package.XmlNode);
                                } else {
                                    // With no child entities recorded, the element is simply
                                    // appended as the parent's last child.
                                    parent.XmlNode.AppendChild(elem);
                                }

                                // The parent is marked dirty because its child list changed, even
                                // though the new Property entity itself is not flagged.
                                parent.SetDirty();
                                // Wrapping the element in a WiXProperty and registering it lets
                                // the next set find this ARPCONTACT through Find instead of adding
                                // a duplicate.
                                wixProperty = new WiXProperty(this.Project.WiXModel, parent.Owner, parent, elem);
                                this.Project.WiXModel.SupportedEntities.Add(wixProperty);
                            }
                        }

                        // The commit runs once after all edits, and the cache is updated only
                        // after the commit so the getter reports what was written.
                        if (success) {
                            this.Project.CommitXmlChanges();
                            this.author = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Shown as Title in the designer, but it reads and writes the Description attribute of
            /// the first WiXPackage and is cached in the description field.
            /// </summary>
            [Category("Properties")]
            [Description("Specifies the free-form description for an installer.")]
            [Microsoft.VisualStudio.Shell.LocDisplayNameAttribute("Title")]
            public string Title {
                get {
                    this.Project.CheckParseDone();
                    // The Read flag is set before the lookup, so a missing package leaves the
                    // cached value unchanged and stops further lookups.
                    if (this.descriptionRead == false) {
                        this.descriptionRead = true;
                        var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage) as WiXPackage;
                        if (package != null) {
                            // GetAttributeValue supplies the raw attribute text, which is cached
                            // and returned as is.
                            this.description = package.GetAttributeValue("Description");
                        }
                    }
                    return this.description;
                }

                set {
                    // Unlike Author, null and empty values are not filtered; any value that
                    // differs from the cache is passed to SetAttributeValue unchanged.
                    if (this.description != value) {
                        var success = false;
                        var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage) as WiXPackage;
                        if (package != null) {
                            package.SetAttributeValue("Description", value);
                            package.SetDirty();
                            // Only the package edit counts as success; without a package nothing
                            // is committed and the cached title stays.
                            success = true;
                        }
                        // Commit first, then cache, so the getter reflects the value that was
                        // written.
                        if (success) {
                            this.Project.CommitXmlChanges();
                            this.description = value;
                        }
                    }
                }
            }

            /// <summary>
            /// True when GetDetectNewerUpgradeVersionElement finds an UpgradeVersion entry; setting
            /// it builds or removes the Upgrade, Custom and CustomAction elements that stop an
            /// install when a newer version of the product is already present.
            /// </summary>
            [Category("Properties")]
            [Description("Specifies whether to check for newer versions of an application during installation.")]
            [Microsoft.VisualStudio.Shell.LocDisplayNameAttribute("DetectNewerInstalledVersion")]
            public bool DetectNewerInstalledVersion {
                get {
                    this.Project.CheckParseDone();
                    if (this.detectNewerInstalledVersionRead == false) {
                        this.detectNewerInstalledVersionRead = true;
                        // The state is derived from the XML rather than stored, so the value
                        // depends only on whether that UpgradeVersion element exists when first
                        // read.
                        this.detectNewerInstalledVersion = this.GetDetectNewerUpgradeVersionElement() != null;
                    }
                    return this.detectNewerInstalledVersion;
                }

                set {
                    // Turning the option on and turning it off take different branches; in either
                    // branch success stays false when the required element is missing, so nothing
                    // is committed.
                    if (this.detectNewerInstalledVersion != value) {
                        var success = false;
                        if (value) {
                            // The package is found untyped because it serves only as an insertion
                            // anchor: new product children are placed directly after it.
                            var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage);
                            // Every element created here is a child of the first WiXProduct;
                            // without a product the whole enable branch is skipped and nothing
                            // changes.
                            var product = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXProduct) as WiXProduct;
                            if (product != null) {
                                WiXEntity upgradeEntity = null;
                                // NEWPRODUCTFOUND is the property the UpgradeVersion sets and the
                                // condition text the Custom entries test, tying the pieces
                                // together by name.
                                var propertyId = "NEWPRODUCTFOUND";
                                var upgradeVersionElement = this.GetDetectNewerUpgradeVersionElement();
                                // When no UpgradeVersion exists, an Upgrade element is reused or
                                // created and a new UpgradeVersion is appended to it.
                                if (upgradeVersionElement == null) {
                                    // The Upgrade is searched among the product's direct children
                                    // rather than the whole model.
                                    upgradeEntity = product.ChildEntities.Find(item => item is WiXUpgrade);
                                    if (upgradeEntity == null) {
                                        // A new Upgrade takes the product's UpgradeCode as its Id,
                                        // which links the detection to other versions of the same
                                        // product.
                                        var elem = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "Upgrade", product.XmlNode.NamespaceURI, new string[] {
                                            "Id"
                                        }, new string[] {
                                            product.UpgradeCode
                                        }, string.Empty, false);
                                        // Placement mirrors the other insertions: right after the
                                        // package when the product already has children and a
                                        // package exists, otherwise appended at the end.
                                        if (product.HasChildEntities && package != null) {
                                            product.XmlNode.InsertAfter(elem, package.XmlNode);
                                        } else {
                                            product.XmlNode.AppendChild(elem);
                                        }

                                        product.SetDirty();
                                        upgradeEntity = new WiXUpgrade(this.Project.WiXModel, product.Owner, product, elem);
                                        this.Project.WiXModel.SupportedEntities.Add(upgradeEntity);
                                    }

                                    var upgradeVersionXmlDoc = upgradeEntity.XmlNode.OwnerDocument;
                                    // The UpgradeVersion uses Minimum = current product version
                                    // with IncludeMinimum="no" and OnlyDetect="yes", so it only
                                    // detects versions strictly newer than this one and removes
                                    // nothing; for product version 1.2.0, an installed 1.3.0 in
                                    // the same Language sets NEWPRODUCTFOUND, while 1.2.0 itself
                                    // does not.
                                    var upgradeVersionElem = Common.CreateXmlElementWithAttributes(upgradeVersionXmlDoc, "UpgradeVersion", upgradeEntity.XmlNode.NamespaceURI, new string[] {
                                        "Minimum", "Property", "OnlyDetect", "IncludeMinimum", "Language"
                                    }, new string[] {
                                        product.Version, propertyId, "yes", "no", product.Language
                                    }, string.Empty, false);
                                    upgradeEntity.XmlNode.AppendChild(upgradeVersionElem);
                                    upgradeEntity.SetDirty();
                                    // The new UpgradeVersion is wrapped as a plain WiXEntity whose
                                    // parent is the Upgrade entity.
                                    upgradeVersionElement = new WiXEntity(this.Project.WiXModel, upgradeEntity.Owner, upgradeEntity, upgradeVersionElem);
                                } else {
                                    // An existing UpgradeVersion is refreshed so Minimum and
                                    // Language follow the product's current Version and Language,
                                    // and detection stays in OnlyDetect mode.
                                    upgradeVersionElement.SetAttributeValue("Minimum", product.Version);
                                    upgradeVersionElement.SetAttributeValue("OnlyDetect", "yes");
                                    upgradeVersionElement.SetAttributeValue("IncludeMinimum", "no");
                                    upgradeVersionElement.SetAttributeValue("Language", product.Language);
                                    upgradeVersionElement.SetDirty();
                                    // The Upgrade entity is recovered from the element's parent so
                                    // both branches end with the same variables set.
                                    upgradeEntity = upgradeVersionElement.Parent as WiXEntity;
                                }

                                // Success is set once the UpgradeVersion is in place; the
                                // sequencing and custom action steps below add to the same commit.
                                success = true;
                                if (upgradeVersionElement != null) {
                                    // create stuffs
                                    var caId = "PreventDowngrading";
                                    WiXInstallUISequence customUI = null;
                                    var customUIElement = null as WiXEntity;
                                    WiXInstallExecuteSequence customExecute = null;
                                    var customExecuteElement = null as WiXEntity;
                                    // The matching Custom elements are sorted by parent: one in
                                    // InstallUISequence and one in InstallExecuteSequence; if a
                                    // sequence holds several, the last one seen is kept.
                                    var customElements = this.GetDetectNewerCustomElements(propertyId);
                                    if (customElements.Count > 0) {
                                        // The action name is taken from the first Custom in the
                                        // list, whichever sequence it belongs to.
                                        caId = customElements[0].GetAttributeValue("Action");
                                        foreach (var item in customElements) {
                                            if (item.Parent is WiXInstallUISequence) {
                                                customUI = item.Parent as WiXInstallUISequence;
                                                customUIElement = item;
                                            } else if (item.Parent is WiXInstallExecuteSequence) {
                                                customExecute = item.Parent as WiXInstallExecuteSequence;
                                                customExecuteElement = item;
                                            }
                                        }
                                    }

                                    // A Custom is added to the execute sequence only when none was
                                    // found there; the sequence itself is reused from the
                                    // product's children or created after the package.
                                    if (customExecute == null) {
                                        customExecute = product.ChildEntities.Find(item => item is WiXInstallExecuteSequence) as WiXInstallExecuteSequence;
                                        if (customExecute == null) {
                                            var elem = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "InstallExecuteSequence", product.XmlNode.NamespaceURI, null, null, string.Empty, false);
                                            if (product.HasChildEntities && package != null) {
                                                product.XmlNode.InsertAfter(elem, package.XmlNode);
                                            } else {
                                                product.XmlNode.AppendChild(elem);
                                            }

                                            product.SetDirty();
                                            customExecute = new WiXInstallExecuteSequence(this.Project.WiXModel, product.Owner, product, elem);
                                            this.Project.WiXModel.SupportedEntities.Add(customExecute);
                                        }

                                        var customXmlDoc = customExecute.XmlNode.OwnerDocument;
                                        // The Custom runs After FindRelatedProducts, the standard
                                        // action that evaluates Upgrade entries and sets
                                        // NEWPRODUCTFOUND, so the condition is tested only after
                                        // the property can have been set.
                                        var elem2 = Common.CreateXmlElementWithAttributes(customXmlDoc, "Custom", customExecute.XmlNode.NamespaceURI, new string[] {
                                            "Action", "After"
                                        }, new string[] {
                                            caId, "FindRelatedProducts"
                                        }, string.Empty, false);
                                        // The condition is stored as a CDATA child holding only
                                        // the property name, so the action runs whenever
                                        // NEWPRODUCTFOUND has a value.
                                        var cdata = elem2.OwnerDocument.CreateCDataSection(propertyId);
                                        elem2.AppendChild(cdata);
                                        customExecute.XmlNode.AppendChild(elem2);
                                        customExecute.SetDirty();
                                        customExecuteElement = new WiXCustom(this.Project.WiXModel, customExecute.Owner, customExecute, elem2);
                                        // The CDATA node gets its own WiXEntity under the Custom
                                        // entity so the entity tree mirrors the XML children.
                                        new WiXEntity(this.Project.WiXModel, customExecuteElement.Owner, customExecuteElement, cdata);
                                        this.Project.WiXModel.SupportedEntities.Add(customExecuteElement);
                                    }

                                    // The same Custom is also placed in InstallUISequence, so the
                                    // check is scheduled in the UI sequence as well as the execute
                                    // sequence.
                                    if (customUI == null) {
                                        customUI = product.ChildEntities.Find(item => item is WiXInstallUISequence) as WiXInstallUISequence;
                                        if (customUI == null) {
                                            var elem = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "InstallUISequence", product.XmlNode.NamespaceURI, null, null, string.Empty, false);
                                            if (product.HasChildEntities && package != null) {
                                                product.XmlNode.InsertAfter(elem, package.XmlNode);
                                            } else {
                                                product.XmlNode.AppendChild(elem);
                                            }

                                            product.SetDirty();
                                            customUI = new WiXInstallUISequence(this.Project.WiXModel, product.Owner, product, elem);
                                            this.Project.WiXModel.SupportedEntities.Add(customUI);
                                        }

                                        var customXmlDoc = customUI.XmlNode.OwnerDocument;
                                        var elem2 = Common.CreateXmlElementWithAttributes(customXmlDoc, "Custom", customUI.XmlNode.NamespaceURI, new string[] {
                                            "Action", "After"
                                        }, new string[] {
                                            caId, "FindRelatedProducts"
                                        }, string.Empty, false);
                                        var cdata = elem2.OwnerDocument.CreateCDataSection(propertyId);
                                        elem2.AppendChild(cdata);
                                        customUI.XmlNode.AppendChild(elem2);
                                        customUI.SetDirty();
                                        customUIElement = new WiXCustom(this.Project.WiXModel, customUI.Owner, customUI, elem2);
                                        new WiXEntity(this.Project.WiXModel, customUIElement.Owner, customUIElement, cdata);
                                        this.Project.WiXModel.SupportedEntities.Add(customUIElement);
                                    }

                                    if (customUI != null) {
                                        // When FindRelatedProductsElem finds none, a
                                        // FindRelatedProducts entry with Sequence 200 is appended
                                        // to the UI sequence, giving the Custom's After reference
                                        // a target there.
                                        var itemStart = this.FindRelatedProductsElem();
                                        if (itemStart == null) {
                                            var elem = Common.CreateXmlElementWithAttributes(customUI.XmlNode.OwnerDocument, "FindRelatedProducts", customUI.XmlNode.NamespaceURI, new string[] {
                                                "Sequence"
                                            }, new string[] {
                                                "200"
                                            }, string.Empty, false);
                                            customUI.XmlNode.AppendChild(elem);
                                            // The FindRelatedProducts element is wrapped as a
                                            // child entity of the UI sequence so the model tree
                                            // matches the XML.
                                            new WiXEntity(this.Project.WiXModel, customUI.Owner, customUI, elem);
                                        }
                                    }

                                    // The CustomAction is matched by Id across the whole model, so
                                    // one shared definition serves both Custom entries.
                                    var customActionArg = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == caId);
                                    if (customActionArg == null) {
                                        var customAction = product.XmlNode.OwnerDocument;
                                        // A new CustomAction carries only Id and Error, so when
                                        // scheduled it shows the error text and ends the
                                        // installation rather than running code.
                                        var elem = Common.CreateXmlElementWithAttributes(customAction, "CustomAction", product.XmlNode.NamespaceURI, new string[] {
                                            "Id",
                                            "Error"
                                        }, new string[] {
                                            caId,
                                            "Newer version already installed."
                                        }, string.Empty, false);
                                        // The action is placed after the package when possible,
                                        // like the other product children created here.
                                        if (product.HasChildEntities && package != null) {
                                            product.XmlNode.InsertAfter(elem, package.XmlNode);
                                        } else {
                                            product.XmlNode.AppendChild(elem);
                                        }

                                        product.SetDirty();
                                        customActionArg = new WiXCustomAction(this.Project.WiXModel, product.Owner, product, elem);
                                        this.Project.WiXModel.SupportedEntities.Add(customActionArg);
                                    } else if (string.IsNullOrEmpty(customActionArg.GetAttributeValue("Error"))) {
                                        customActionArg.SetAttributeValue("Error", "Newer version already installed.");
                                        customActionArg.SetDirty();
                                    }
                                }
                            }
                        } else {
                            // Turning the option off needs an existing UpgradeVersion; without one
                            // success stays false and the cached value still reads true.
                            var upgradeVersionElement = this.GetDetectNewerUpgradeVersionElement();
                            if (upgradeVersionElement != null) {
                                // The property name is read before Delete, because it is the key
                                // for finding the Custom entries that depend on it.
                                var propertyId = upgradeVersionElement.GetAttributeValue("Property");
                                // Only the UpgradeVersion is removed; its parent Upgrade element
                                // stays in the XML.
                                upgradeVersionElement.Delete();
                                success = true;
                                // With no Property attribute there is nothing to match, so only
                                // the UpgradeVersion is removed.
                                if (string.IsNullOrEmpty(propertyId) == false) {
                                    // remove stuffs
                                    var customElements = this.GetDetectNewerCustomElements(propertyId);
                                    if (customElements.Count > 0) {
                                        // The action name is read before the loop deletes the
                                        // entries that carry it.
                                        var caId = customElements[0].GetAttributeValue("Action");
                                        foreach (var item in customElements) {
                                            // Each Custom is taken out of SupportedEntities before
                                            // its XML is deleted, so later Find calls no longer
                                            // return it.
                                            this.Project.WiXModel.SupportedEntities.Remove(item);
                                            item.Delete();
                                        }

                                        // The CustomAction named by the Custom entries is then
                                        // removed the same way.
                                        var customActionArg = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == caId);
                                        if (customActionArg != null) {
                                            this.Project.WiXModel.SupportedEntities.Remove(customActionArg);
                                            customActionArg.Delete();
                                        }
                                    }
                                }
                            }
                        }

                        // Commit and cache only after a successful change, so a failed toggle
                        // leaves the getter returning the previous state.
                        if (success) {
                            this.Project.CommitXmlChanges();
                            this.detectNewerInstalledVersion = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Shown as Description, but backed by the ARPCOMMENTS Property's Value for reading,
            /// while the setter writes both the package Comments and that Property.
            /// </summary>
            [Category("Properties")]
            [Description("Specifies the free-form comments for an installer.")]
            [Microsoft.VisualStudio.Shell.LocDisplayNameAttribute("Description")]
            public string Description {
                get {
                    this.Project.CheckParseDone();
                    // The getter reads only ARPCOMMENTS, not package Comments; without that
                    // Property the cached value is left as it was.
                    if (this.commentsRead == false) {
                        this.commentsRead = true;
                        var property = this.Project.WiXModel.SupportedEntities.Find(item => (item is WiXProperty && item.GetAttributeValue("Id") == "ARPCOMMENTS"));
                        if (property != null) {
                            this.comments = property.GetAttributeValue("Value");
                        }
                    }
                    return this.comments;
                }

                set {
                    // Null and empty values pass this check, so Description can be cleared, which
                    // deletes the ARPCOMMENTS Property below.
                    if (this.comments != value) {
                        var success = false;
                        var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage) as WiXPackage;
                        if (package != null) {
                            package.Comments = value;
                            // Updating the package alone is enough to count as success.
                            success = true;
                        }

                        // The Property is handled even without a package: updated when the value
                        // is non-empty, removed from the model and the XML when it is empty.
                        var wixProperty = this.Project.WiXModel.SupportedEntities.Find(item => (item is WiXProperty && item.GetAttributeValue("Id") == "ARPCOMMENTS"));
                        if (wixProperty != null) {
                            if (string.IsNullOrEmpty(value) == false) {
                                wixProperty.SetAttributeValue("Value", value);
                                wixProperty.SetDirty();
                            } else {
                                this.Project.WiXModel.SupportedEntities.Remove(wixProperty);
                                wixProperty.Delete();
                            }

                            // Any change to an existing ARPCOMMENTS counts as success, whether or
                            // not a package exists.
                            success = true;
                        } else if (string.IsNullOrEmpty(value) == false && package != null) {
                            var parent = package.Parent as WiXEntity;
                            var xmlDoc = parent.XmlNode.OwnerDocument;
                            var elem = Common.CreateXmlElementWithAttributes(xmlDoc, "Property", parent.XmlNode.NamespaceURI, new string[] {
                                "Id",
                                "Value"
                            }, new string[] {
                                "ARPCOMMENTS",
                                value
                            }, string.Empty, false);
                            // Placed right after the Package when the parent has children,
                            // otherwise appended, the same as ARPCONTACT.
                            if (parent.HasChildEntities) {
                                parent.XmlNode.InsertAfter(elem, package.XmlNode);
                            } else {
                                parent.XmlNode.AppendChild(elem);
                            }

                            parent.SetDirty();
                            // Registering the new WiXProperty lets the next read or set find this
                            // ARPCOMMENTS rather than add another.
                            wixProperty = new WiXProperty(this.Project.WiXModel, parent.Owner, parent, elem);
                            this.Project.WiXModel.SupportedEntities.Add(wixProperty);
                            success = true;
                        }

                        // For example, setting "" with a package and no ARPCOMMENTS sets package
                        // Comments to "" and commits; with neither a package nor the Property
                        // nothing is committed.
                        if (success) {
                            this.Project.CommitXmlChanges();
                            this.comments = value;
                        }
                    }
                }
            }

            /// <summary>
            /// True means a per-machine install; the state is held in custom actions whose form
            /// depends on whether HasFolderDialog reports a folder dialog.
            /// </summary>
            [Category("Properties")]
            [Description("Specifies whether the package is installed for all users or only the installing user.")]
            [Microsoft.VisualStudio.Shell.LocDisplayNameAttribute("InstallAllUsers")]
            public bool InstallAllUsers {
                get {
                    this.Project.CheckParseDone();
                    // The flag is set before the lookups, so when the matching custom action is
                    // missing the cached value stays as it was and is not looked up again.
                    if (this.installAllUsersRead == false) {
                        var value = string.Empty;
                        this.installAllUsersRead = true;
                        // With a folder dialog the VSDCA_FolderForm_AllUsers action is read and
                        // only the Value "ALL" counts as true.
                        if (this.HasFolderDialog()) {
                            var customElement = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == "VSDCA_FolderForm_AllUsers");
                            if (customElement != null) {
                                value = customElement.GetAttributeValue("Value");
                                this.installAllUsers = value == "ALL";
                            }
                        } else {
                            // Without one, VSDCA_AllUsers is read and only the Value "2" counts as
                            // true; for example an empty Value gives false.
                            var customElement = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == "VSDCA_AllUsers");
                            if (customElement != null) {
                                value = customElement.GetAttributeValue("Value");
                                this.installAllUsers = value == "2";
                            }
                        }
                    }
                    return this.installAllUsers;
                }

                set {
                    if (this.installAllUsers != value) {
                        var success = false;
                        var package = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXPackage);
                        var product = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXProduct) as WiXProduct;
                        // With a folder dialog, the FolderForm_AllUsers property route is kept and
                        // the ALLUSERS route is removed, so the two are not used together.
                        if (this.HasFolderDialog()) {
                            var customExecute = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == "VSDCA_FolderForm_AllUsers");
                            if (customExecute != null) {
                                // An existing action is updated in place: "ALL" for all users,
                                // "ME" for the current user.
                                customExecute.SetAttributeValue("Value", value ? "ALL" : "ME");
                                customExecute.SetDirty();
                                success = true;
                            } else if (product != null) {
                                var customAction = product.XmlNode.OwnerDocument;
                                var elem = Common.CreateXmlElementWithAttributes(customAction, "CustomAction", product.XmlNode.NamespaceURI, new string[] {
                                    "Id",
                                    "Property",
                                    "Value"
                                }, new string[] {
                                    "VSDCA_FolderForm_AllUsers",
                                    "FolderForm_AllUsers",
                                    value ? "ALL" : "ME"
                                }, string.Empty, false);
                                // Placement follows the same rule as elsewhere: after the package
                                // when the product has children and a package exists, otherwise
                                // appended.
                                if (product.HasChildEntities && package != null) {
                                    product.XmlNode.InsertAfter(elem, package.XmlNode);
                                } else {
                                    product.XmlNode.AppendChild(elem);
                                }

                                product.SetDirty();
                                customExecute = new WiXCustomAction(this.Project.WiXModel, product.Owner, product, elem);
                                this.Project.WiXModel.SupportedEntities.Add(customExecute);
                                success = true;
                            }

                            // The UI Custom is looked up by Action name across the model; when
                            // found it is left as it is, since only the action's Value changes.
                            var customUI = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustom && item.GetAttributeValue("Action") == "VSDCA_FolderForm_AllUsers");
                            if (customUI == null) {
                                // A missing Custom is added to the product's InstallUISequence,
                                // which is created after the package when absent.
                                var customUISequence = product.ChildEntities.Find(item => item is WiXInstallUISequence) as WiXInstallUISequence;
                                if (customUISequence == null) {
                                    var elem = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "InstallUISequence", product.XmlNode.NamespaceURI, null, null, string.Empty, false);
                                    if (product.HasChildEntities && package != null) {
                                        product.XmlNode.InsertAfter(elem, package.XmlNode);
                                    } else {
                                        product.XmlNode.AppendChild(elem);
                                    }

                                    product.SetDirty();
                                    customUISequence = new WiXInstallUISequence(this.Project.WiXModel, product.Owner, product, elem);
                                    this.Project.WiXModel.SupportedEntities.Add(customUISequence);
                                }

                                var customXmlDoc = customUISequence.XmlNode.OwnerDocument;
                                // The Custom uses a fixed Sequence of 997 rather than an After
                                // reference.
                                var elem2 = Common.CreateXmlElementWithAttributes(customXmlDoc, "Custom", customUISequence.XmlNode.NamespaceURI, new string[] {
                                    "Action", "Sequence"
                                }, new string[] {
                                    "VSDCA_FolderForm_AllUsers", "997"
                                }, string.Empty, false);
                                // The condition limits the action to a fresh install (Installed
                                // empty) that is not being resumed and where ALLUSERS equals 1.
                                var cdata = elem2.OwnerDocument.CreateCDataSection("Installed=\"\" AND NOT RESUME AND ALLUSERS=1");
                                elem2.AppendChild(cdata);
                                customUISequence.XmlNode.AppendChild(elem2);
                                customUISequence.SetDirty();
                                customUI = new WiXCustom(this.Project.WiXModel, customUISequence.Owner, customUISequence, elem2);
                                // The CDATA condition gets its own child entity so the model tree
                                // matches the XML.
                                new WiXEntity(this.Project.WiXModel, customUI.Owner, customUI, cdata);
                                this.Project.WiXModel.SupportedEntities.Add(customUI);
                                success = true;
                            }

                            // Rid of the extra CustomAction if this has already been added to the project
                            customExecute = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == "VSDCA_AllUsers");
                            // The action is removed from SupportedEntities before its XML is
                            // deleted, keeping the list and the document consistent.
                            if (customExecute != null) {
                                this.Project.WiXModel.SupportedEntities.Remove(customExecute);
                                customExecute.Delete();
                            }

                            // Every Custom that schedules VSDCA_AllUsers, in any sequence, is
                            // removed the same way.
                            var allUsers = this.Project.WiXModel.SupportedEntities.FindAll(item => item is WiXCustom && item.GetAttributeValue("Action") == "VSDCA_AllUsers");
                            if (allUsers.Count > 0) {
                                foreach (var item in allUsers) {
                                    this.Project.WiXModel.SupportedEntities.Remove(item);
                                    item.Delete();
                                }
                            }
                        } else {
                            // Without a folder dialog, the VSDCA_AllUsers action sets ALLUSERS
                            // directly: "2" for all users, an empty string for the current user.
                            var customAction = this.Project.WiXModel.SupportedEntities.Find(item => item is WiXCustomAction && item.GetAttributeValue("Id") == "VSDCA_AllUsers");
                            if (customAction != null) {
                                customAction.SetAttributeValue("Value", value ? "2" : string.Empty, true);
                                customAction.SetDirty();
                                // Updating an existing action counts as success on its own.
                                success = true;
                            } else if (product != null) {
                                // This branch needs a product element to hold a new VSDCA_AllUsers
                                // action, so it runs only when one is present.
                                var customActionXml = product.XmlNode.OwnerDocument;
                                // A new action also gets Execute="firstSequence", which in WiX
                                // runs it only in the first sequence where it is scheduled, though
                                // it is placed in both below.
                                var elem = Common.CreateXmlElementWithAttributes(customActionXml, "CustomAction", product.XmlNode.NamespaceURI, new string[] {
                                    "Id",
                                    "Property",
                                    "Value",
                                    "Execute"
                                }, new string[] {
                                    "VSDCA_AllUsers",
                                    "ALLUSERS",
                                    value ? "2" : string.Empty,
                                    "firstSequence"
                                }, string.Empty, false);
                                if (product.HasChildEntities && package != null) {
                                    product.XmlNode.InsertAfter(elem, package.XmlNode);
                                } else {
                                    product.XmlNode.AppendChild(elem);
                                }

                                product.SetDirty();
                                customAction = new WiXCustomAction(this.Project.WiXModel, product.Owner, product, elem);
                                this.Project.WiXModel.SupportedEntities.Add(customAction);
                                success = true;
                            }

                            // Here customUI and customExecute hold the Custom entries themselves
                            // and the ...Element variables hold their sequences, the reverse of
                            // the naming in DetectNewerInstalledVersion.
                            var customUI = null as WiXEntity;
                            var customUIElement = null as WiXEntity;
                            var customExecute = null as WiXEntity;
                            var customExecuteElement = null as WiXEntity;
                            // Existing Custom entries for VSDCA_AllUsers are sorted by parent
                            // sequence; if a sequence holds several, the last one seen is kept.
                            var customElements = this.Project.WiXModel.SupportedEntities.FindAll(item => item is WiXCustom && item.GetAttributeValue("Action") == "VSDCA_AllUsers");
                            if (customElements.Count > 0) {
                                foreach (var item in customElements) {
                                    if (item.Parent is WiXInstallUISequence) {
                                        customUIElement = item.Parent as WiXEntity;
                                        customUI = item;
                                    } else if (item.Parent is WiXInstallExecuteSequence) {
                                        customExecuteElement = item.Parent as WiXEntity;
                                        customExecute = item;
                                    }
                                }
                            }

                            // An execute-sequence Custom is added only when none exists and there
                            // is a product to create the sequence under.
                            if (customExecute == null && product != null) {
                                var customExecuteSequence = product.ChildEntities.Find(item => item is WiXInstallExecuteSequence) as WiXInstallExecuteSequence;
                                if (customExecuteSequence == null) {
                                    var elem = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "InstallExecuteSequence", product.XmlNode.NamespaceURI, null, null, string.Empty, false);
                                    if (product.HasChildEntities && package != null) {
                                        product.XmlNode.InsertAfter(elem, package.XmlNode);
                                    } else {
                                        product.XmlNode.AppendChild(elem);
                                    }

                                    product.SetDirty();
                                    customExecuteSequence = new WiXInstallExecuteSequence(this.Project.WiXModel, product.Owner, product, elem);
                                    this.Project.WiXModel.SupportedEntities.Add(customExecuteSequence);
                                }

                                var customXmlDoc = customExecuteSequence.XmlNode.OwnerDocument;
                                // Both new Custom entries run After CostInitialize with the same
                                // fresh-install condition as the folder-dialog case.
                                var elem2 = Common.CreateXmlElementWithAttributes(customXmlDoc, "Custom", customExecuteSequence.XmlNode.NamespaceURI, new string[] {
                                    "Action", "After"
                                }, new string[] {
                                    "VSDCA_AllUsers", "CostInitialize"
                                }, string.Empty, false);
                                var cdata = elem2.OwnerDocument.CreateCDataSection("Installed=\"\" AND NOT RESUME AND ALLUSERS=1");
                                elem2.AppendChild(cdata);
                                customExecuteSequence.XmlNode.AppendChild(elem2);
                                customExecuteSequence.SetDirty();
                                customExecute = new WiXCustom(this.Project.WiXModel, customExecuteSequence.Owner, customExecuteSequence, elem2);
                                new WiXEntity(this.Project.WiXModel, customExecute.Owner, customExecute, cdata);
                                this.Project.WiXModel.SupportedEntities.Add(customExecute);
                                success = true;
                            }

                            // The UI-sequence Custom is built the same way, reusing the product's
                            // InstallUISequence or creating one after the package.
                            if (customUI == null && product != null) {
                                var customUISequence = product.ChildEntities.Find(item => item is WiXInstallUISequence) as WiXInstallUISequence;
                                if (customUISequence == null) {
                                    var elem = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "InstallUISequence", product.XmlNode.NamespaceURI, null, null, string.Empty, false);
                                    if (product.HasChildEntities && package != null) {
                                        product.XmlNode.InsertAfter(elem, package.XmlNode);
                                    } else {
                                        product.XmlNode.AppendChild(elem);
                                    }

                                    product.SetDirty();
                                    customUISequence = new WiXInstallUISequence(this.Project.WiXModel, product.Owner, product, elem);
                                    this.Project.WiXModel.SupportedEntities.Add(customUISequence);
                                }

                                var customXmlDoc = customUISequence.XmlNode.OwnerDocument;
                                var elem2 = Common.CreateXmlElementWithAttributes(customXmlDoc, "Custom", customUISequence.XmlNode.NamespaceURI, new string[] {
                                    "Action", "After"
                                }, new string[] {
                                    "VSDCA_AllUsers", "CostInitialize"
                                }, string.Empty, false);
                                var cdata = elem2.OwnerDocument.CreateCDataSection("Installed=\"\" AND NOT RESUME AND ALLUSERS=1");
                                elem2.AppendChild(cdata);
                                customUISequence.XmlNode.AppendChild(elem2);
                                customUISequence.SetDirty();
                                customUI = new WiXCustom(this.Project.WiXModel, customUISequence.Owner, customUISequence, elem2);
                                new WiXEntity(this.Project.WiXModel, customUI.Owner, customUI, cdata);
                                this.Project.WiXModel.SupportedEntities.Add(customUI);
                                success = true;
                            }
                        }

                        // With a product present, success is set whether or not any custom action
                        // changed, so the commit below always runs in that case.
                        if (product != null) {
                            // The package's InstallScope is updated only when the product has
                            // children and a package exists: perMachine for true, perUser for
                            // false.
                            if (product.HasChildEntities && package != null) {
                                if (value) {
                                    package.SetAttributeValue("InstallScope", "perMachine");
                                } else {
                                    package.SetAttributeValue("InstallScope", "perUser");
                                }

                                package.SetDirty();
                            }

                            success = true;
                        }

                        // After the commit and cache update, the bootstrapper's
                        // ApplicationRequiresElevation is set to "True" or "False" to match the
                        // chosen scope.
                        if (success) {
                            this.Project.CommitXmlChanges();
                            this.installAllUsers = value;
                            this.SetBootstrapperProperty("ApplicationRequiresElevation", value ? "True" : "False");
                        }
                    }
                }
            }
        }
    }
}
