/*
 * Exposes installer settings of a WiX project to a property grid, reading and writing them through
 * the parsed WiX model and, for multi-language projects, through build project properties. Most
 * getters call Project.CheckParseDone, then fill a cached field once, guarded by its own "Read"
 * flag. The XML-backed setters find the matching entity (Package, Product, its parent, or a
 * Property with a fixed Id), change it, and mark it dirty. When something changed, they call
 * Project.CommitXmlChanges and only then update the cache. Localization, LCID and Languages share
 * the lcidRead, localizationRead and languagesRead flags and assign each other, so a change to one
 * clears the others' caches before it reads them again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.VisualStudio.Shell;

namespace ObroVik.Installer.WiXDesigner
{
	#region class VsWiXProject

	/// <summary>
	/// class VsWiXProject.
	/// </summary>
	internal partial class VsWiXProject : IDisposable
	{
		public partial class ProjectPropertiesObject : Component
		{
			#region Custom ProjectPropertiesObject class

			/// <summary>
			/// Specifies keywords used to search for an installer.
			/// </summary>
			[LocDisplayName("Keywords")]
			[Category("Properties")]
			[Description("Specifies keywords used to search for an installer.")]
			public string Keywords
			{
				// The keywordsRead flag is set before the lookup, so when the model has no Package
				// the field keeps its current value and the lookup is not tried again until the
				// flag is cleared.
				get
				{
					Project.CheckParseDone();

					if (!keywordsRead)
					{
						keywordsRead = true;

						// List.Find returns the first Package entity in SupportedEntities, or null
						// when there is none.
						WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
						if (package != null)
						{
							keywords = package.GetAttributeValue("Keywords");
						}
					}

					return keywords;
				}
				set
				{
					// The comparison is against the cached field, which only the getter and a
					// successful set fill.
					if (keywords != value)
					{
						bool dirty = false;

						WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
						if (package != null)
						{
							package.SetAttributeValue("Keywords", value);
							package.SetDirty();
							dirty = true;
						}

						// The cache takes the new value only after a commit, so with no Package
						// the set changes nothing, including the cached value.
						if (dirty)
						{
							Project.CommitXmlChanges();

							keywords = value;
						}
					}
				}
			}

			/// <summary>
			/// Specifies the localization for string resources and the run-time user interface.
			/// </summary>
			[LocDisplayName("Localization")]
			[Category("Properties")]
			[Description("Specifies the localization for string resources and the run-time user interface.")]
			[Editor(typeof(InstallerLocalizationEditor), typeof(UITypeEditor)), RefreshProperties(RefreshProperties.Repaint)]
			public string Localization
			{
				// Reads the raw language id from the CurrentUILanguage build property in
				// multi-language projects, or otherwise from the Language attribute of the
				// Package's parent entity. It then turns that id into a display name: "Neutral" or
				// the culture's English name.
				get
				{
					Project.CheckParseDone();

					if (!localizationRead)
					{
						localizationRead = true;

						// If neither source yields a value, the string "0" is parsed as LCID 0 and
						// goes through the same neutral check as any number.
						string s = "0";
						if (project.IsMultiLangSupported)
						{
							s = project.GetBuildProjectProperty("CurrentUILanguage");
						}
						else
						{
							WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
							if (package != null)
							{
								WiXEntity container = package.Parent as WiXEntity;
								if (container != null)
								{
									s = container.GetAttributeValue("Language");
								}
							}
						}

						// A null or empty value, such as a missing attribute or build property, is
						// shown as "Neutral" without any parsing.
						if (!String.IsNullOrEmpty(s))
						{
							int lcid;
							// A non-numeric value such as "!(loc.ID)" fails TryParse and leaves
							// localization as it was.
							if (Int32.TryParse(s, out lcid))
							{
								// Any exception from the culture lookup is swallowed, so an
								// unknown LCID also leaves the cached display name unchanged.
								try
								{
									if (ProjectUtilities.IsNeutralLCID(lcid))
									{
										localization = "Neutral";
									}
									else
									{
										CultureInfo ci = ProjectUtilities.GetCultureInfo(lcid);
										localization = ci.EnglishName;
									}
								}
								catch (Exception)
								{
								}
							}
						}
						else
						{
							localization = "Neutral";
						}
					}

					return localization;
				}
				// Accepts either a numeric LCID string or a culture name, and normalizes both to
				// the same display form, keeping the resolved CultureInfo in resultCulture. For
				// example, "NEUTRAL" matches the case-insensitive check and becomes
				// InvariantCulture with the text "Neutral". A null or empty value is ignored.
				set
				{
					if (!String.IsNullOrEmpty(value))
					{
						int lcid;
						string newLocalization = value;
						CultureInfo resultCulture = null;
						if (Int32.TryParse(newLocalization, out lcid))
						{
							try
							{
								if (ProjectUtilities.IsNeutralLCID(lcid))
								{
									resultCulture = System.Globalization.CultureInfo.InvariantCulture;
									newLocalization = "Neutral";
								}
								else
								{
									resultCulture = ProjectUtilities.GetCultureInfo(lcid);
									// A number that resolves to the invariant culture's LCID is
									// shown as "Neutral", the same as an LCID that IsNeutralLCID
									// accepts.
									if (resultCulture.LCID == System.Globalization.CultureInfo.InvariantCulture.LCID)
									{
										newLocalization = "Neutral";
									}
									else
									{
										newLocalization = resultCulture.EnglishName;
									}
								}
							}
							catch (Exception)
							{
								// On failure the new text equals the current one, so the change
								// check below is false and nothing is written.
								newLocalization = localization;
							}
						}
						else
						{
							try
							{
								if (value.Equals("neutral", StringComparison.OrdinalIgnoreCase))
								{
									resultCulture = System.Globalization.CultureInfo.InvariantCulture;
									newLocalization = "Neutral";
								}
								else
								{
									// A name that GetCultureInfo cannot resolve throws, or returns
									// null so that EnglishName throws; both cases land in the
									// catch.
									resultCulture = ProjectUtilities.GetCultureInfo(value);
									newLocalization = resultCulture.EnglishName;
								}
							}
							catch (Exception)
							{
								newLocalization = localization;
							}
						}

						// Choosing the same culture by number or by name gives the same display
						// text, so it is a no-op. resultCulture is never null past this check,
						// because every path that leaves it null also resets newLocalization to
						// the cached value.
						if (localization != newLocalization)
						{
							bool dirty = false;

							string origLanguage = this.LCID;

							// Multi-language projects keep the real language in the build project.
							// The Product container's Language is set to the localization
							// reference "!(loc.ID)", and its Codepage attribute is removed.
							if (project.IsMultiLangSupported)
							{
								string newLanguage;
								if (resultCulture.LCID == System.Globalization.CultureInfo.InvariantCulture.LCID)
								{
									newLanguage = "0";
								}
								else
								{
									newLanguage = resultCulture.LCID.ToString();
								}
								project.SetCurrentLocalization(newLanguage);

								dirty = true;

								// The list is copied because the Languages setter compares
								// references and clears its own list before reading the new one;
								// passing the cached list itself would empty it.
								List<string> langs = new List<string>(Languages);
								if (newLanguage == "0")
								{
									// A neutral choice adds nothing to the supported list; it only
									// refreshes the language files for "0".
									UpdateLangFiles(null, "0");
								}
								else if (!langs.Contains(newLanguage))
								{
									langs.Add(newLanguage);
									// Clearing these flags makes the Languages setter re-read LCID
									// and the current list after SetCurrentLocalization has run.
									lcidRead = false;
									languagesRead = false;
									Languages = langs;
								}

								WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
								if (package != null)
								{
									WiXEntity container = package.Parent as WiXEntity;
									if (container != null && resultCulture != null)
									{
										string language = container.GetAttributeValue("Language");
										if (language != "!(loc.ID)")
										{
											container.SetAttributeValue("Language", "!(loc.ID)");
											container.SetDirty();
										}

										string codepage = container.GetAttributeValue("Codepage");
										if (!String.IsNullOrEmpty(codepage))
										{
											container.SetAttributeValue("Codepage", null);
											container.SetDirty();
										}

										// Each UpgradeVersion's Language gets the same "!(loc.ID)"
										// reference as the container.
										List<WiXEntity> upgradeVersions = GetUpgradeVersionElements();
										foreach (WiXEntity upgradeVersionEntity in upgradeVersions)
										{
											language = upgradeVersionEntity.GetAttributeValue("Language");
											if (language != "!(loc.ID)")
											{
												upgradeVersionEntity.SetAttributeValue("Language", "!(loc.ID)");
												container.SetDirty();
											}
										}
									}
								}
							}
							else
							{

								// Single-language projects write the numeric LCID, or "0" for the
								// invariant culture, into the container's Language. The Codepage
								// is taken from the culture's ANSI code page, and each
								// UpgradeVersion gets the same Language.
								WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
								if (package != null)
								{
									WiXEntity container = package.Parent as WiXEntity;
									if (container != null && resultCulture != null)
									{
										string newLanguage;
										if (resultCulture.LCID == System.Globalization.CultureInfo.InvariantCulture.LCID)
										{
											newLanguage = "0";
											container.SetAttributeValue("Language", "0");
										}
										else
										{
											newLanguage = resultCulture.LCID.ToString();
											container.SetAttributeValue("Language", newLanguage);
										}
										container.SetAttributeValue("Codepage", resultCulture.TextInfo.ANSICodePage.ToString());
										container.SetDirty();

										List<WiXEntity> upgradeVersions = GetUpgradeVersionElements();
										foreach (WiXEntity upgradeVersionEntity in upgradeVersions)
										{
											upgradeVersionEntity.SetAttributeValue("Language", newLanguage);
											upgradeVersionEntity.SetDirty();
										}

										dirty = true;
									}
								}
							}

							// dirty stays false in the single-language path when there is no
							// Package or container, so the cache and the bootstrapper stay
							// unchanged.
							if (dirty)
							{
								Project.CommitXmlChanges();

								localization = newLocalization;
								// LCID is cleared so that its next read picks up the language just
								// written.
								lcidRead = false;

								if (resultCulture != null)
								{
									// The bootstrapper needs a concrete culture name, so a neutral
									// choice is written as "en-US" there, while any other culture
									// uses its Name.
									if (resultCulture.LCID == System.Globalization.CultureInfo.InvariantCulture.LCID)
									{
										SetBootstrapperProperty("Culture", "en-US");
									}
									else
									{
										SetBootstrapperProperty("Culture", resultCulture.Name);
									}
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Returns the raw language id from the same source the Localization getter uses,
			/// without converting it to a display name. The value is cached until lcidRead is
			/// cleared, and this getter does not call CheckParseDone itself.
			/// </summary>
			internal string LCID
			{
				get
				{
					if (!lcidRead)
					{
						lcidRead = true;

						if (project.IsMultiLangSupported)
						{
							lcid = project.GetBuildProjectProperty("CurrentUILanguage");
						}
						else
						{
							WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
							if (package != null)
							{
								WiXEntity container = package.Parent as WiXEntity;
								if (container != null)
								{
									lcid = container.GetAttributeValue("Language");
								}
							}
						}
					}

					return lcid;
				}
			}

			/// <summary>
			/// Specifies the list of languages supported in the package.
			/// </summary>
			[LocDisplayName("Languages")]
			[Category("Properties")]
			[DefaultValue(null)]
			[Description("Specifies the list of languages supported in the package.")]
			[Editor(typeof(InstallerLanguagesEditor), typeof(UITypeEditor)), RefreshProperties(RefreshProperties.Repaint)]
			public string LanguagesDummy
			{
				// The grid shows only a placeholder text here; the list itself is edited through
				// the editor named in the attribute.
				get
				{
					Project.CheckParseDone();
					List<string> langs = this.Languages;
					if (langs.Count > 0)
					{
						return "(Languages)";
					}
					return "(None)";
				}
				set
				{
					// Any assignment just clears the Languages cache, so the next read reloads the
					// list from the project.
					languagesRead = false;
				}
			}

			/// <summary>
			/// Fills the shared languages list once per languagesRead reset, from the
			/// SupportedUILanguages build property in multi-language projects or from the Package's
			/// Languages attribute otherwise. Both ';' and ',' separate entries; for example,
			/// "0;1033,1031" gives three items. Split keeps empty entries, so a trailing comma
			/// yields an empty string item.
			/// </summary>
			public List<string> Languages
			{
				get
				{
					if (!languagesRead)
					{
						languagesRead = true;

						// The same list instance is cleared and refilled, so a list handed out
						// earlier changes when the cache reloads.
						languages.Clear();

						if (project.IsMultiLangSupported)
						{
							string propValue = project.GetBuildProjectProperty("SupportedUILanguages");
							if (!String.IsNullOrEmpty(propValue))
							{
								string[] arr = propValue.Split(new char[] { ';', ',' });
								if (arr.Length > 0)
								{
									foreach (string s in arr)
									{
										languages.Add(s);
									}
								}
							}
						}
						else
						{
							WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
							if (package != null)
							{
								string srcLangs = package.GetAttributeValue("Languages");
								if (!String.IsNullOrEmpty(srcLangs))
								{
									string[] arr = srcLangs.Split(new char[] { ';', ',' });
									if (arr.Length > 0)
									{
										foreach (string s in arr)
										{
											languages.Add(s);
										}
									}
								}
							}
						}
					}

					return languages;
				}
				// The check compares references, so only a different list object triggers a write.
				// Entries that are not integers are dropped. An entry equal to the current UI
				// culture's LCID moves to the front once the list has items; for example,
				// ["1031","1033"] with CurrentCulture.LCID 1033 becomes ["1033","1031"].
				set
				{
					if (this.languages != value)
					{
						this.languages.Clear();

						CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture;

						int lcid;
						foreach (string s in value)
						{
							if (Int32.TryParse(s, out lcid))
							{
								if (lcid == currentCulture.LCID && languages.Count > 0)
								{
									languages.Insert(0, s);
								}
								else
								{
									languages.Add(s);
								}
							}
						}

						// In single-language projects the setter only rebuilds the in-memory list
						// and persists nothing.
						if (project.IsMultiLangSupported)
						{
							bool dirty = false;

							// The localization must be reset to neutral when the current language
							// is neither neutral nor in the new list. It is left alone when the
							// list still contains that language.
							bool shouldSetLocalization = true;

							string newLanguages = String.Empty;

							string origLanguages = project.GetBuildProjectProperty("SupportedUILanguages");

							string oldLcid = this.LCID;
							if (ProjectUtilities.IsNeutralLCID(oldLcid))
							{
								shouldSetLocalization = false;
							}

							// Joins the cleaned list with commas; for example, ["1033","1031"]
							// becomes "1033,1031".
							foreach (string s in languages)
							{
								if (!String.IsNullOrEmpty(newLanguages))
								{
									newLanguages += ",";
								}
								newLanguages += s;

								if (s.Equals(oldLcid))
								{
									shouldSetLocalization = false;
								}
							}

							// The joined string is compared with the stored build property, so an
							// unchanged list writes nothing.
							if (origLanguages != newLanguages)
							{
								// The build property receives the list before the reordering and
								// the "0" prefix below; only the Package attribute gets those.
								project.SetSupportedLanguages(newLanguages);

								WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
								if (package != null)
								{
									if (!ProjectUtilities.IsNeutralLCID(oldLcid) && !this.languages.Contains(oldLcid) && !shouldSetLocalization)
									{
										if (!String.IsNullOrEmpty(newLanguages))
										{
											newLanguages += ",";
										}
										newLanguages += oldLcid;
									}

									// for Windows Installer, the first element has to be 0
									if (newLanguages.Contains("1033") && 
										!newLanguages.StartsWith("1033"))
									{
										// Moves the first "1033" occurrence to the front. For
										// example, "1031,1033,1036" splits into "1031," and
										// ",1036", which joins to "1031,,1036", becomes
										// "1033,1031,,1036", and the ",," replacement yields
										// "1033,1031,1036".
										string source = newLanguages.Substring(0, newLanguages.IndexOf("1033"));
										newLanguages = source + newLanguages.Substring(newLanguages.IndexOf("1033") + 4);
										newLanguages = "1033," + newLanguages;
										newLanguages = newLanguages.Replace(",,", ",").TrimEnd(',');
									}

									// The Package attribute always starts with "0"; "1033,1031" is
									// stored as "0,1033,1031", and an empty list as just "0".
									if (!String.IsNullOrEmpty(newLanguages))
									{
										newLanguages = "0" + "," + newLanguages;
									}
									else
									{
										newLanguages = "0";
									}

									package.SetAttributeValue("Languages", newLanguages);
									package.SetDirty();
								}

								// dirty is set even without a Package, because the build property
								// has already been written.
								dirty = true;
							}

							if (dirty)
							{
								Project.CommitXmlChanges();

								// Language files are refreshed for the current LCID after the
								// commit, so they match the committed project.
								UpdateLangFiles(null, LCID);

								if (shouldSetLocalization)
								{
									lcidRead = false;
									localizationRead = false;
									// Clearing the flags first makes the Localization and LCID
									// getters reload. The assignment then goes through the
									// Localization setter's numeric path with LCID "0".
									Localization = "0"; // set Neutral
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Specifies the name of the manufacturer of an application or component.
			/// </summary>
			[LocDisplayName("Manufacturer")]
			[Category("Properties")]
			[Description("Specifies the name of the manufacturer of an application or component.")]
			public string Manufacturer
			{
				// Reads the Product's Manufacturer once per manufacturerRead reset; without a
				// Product the cached value is returned unchanged.
				get
				{
					Project.CheckParseDone();

					if (!manufacturerRead)
					{
						manufacturerRead = true;

						WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
						if (product != null)
						{
							manufacturer = product.Manufacturer;
						}
					}

					return manufacturer;
				}
				set
				{
					// Null or empty input is ignored, so the manufacturer cannot be cleared
					// through this property.
					if (!String.IsNullOrEmpty(value) && manufacturer != value)
					{
						bool dirty = false;

						WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
						if (product != null)
						{
							product.Manufacturer = value;
							dirty = true;
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							manufacturer = value;
						}
					}
				}
			}

			/// <summary>
			/// Specifies a URL for a Web site containing information about the manufacturer of an application or component.
			/// </summary>
			[LocDisplayName("ManufacturerUrl")]
			[Category("Properties")]
			[Description("Specifies a URL for a Web site containing information about the manufacturer of an application or component.")]
			public string ManufacturerUrl
			{
				// Stored as the Value of a Property element whose Id is ARPHELPLINK; if that
				// element is absent, the cached value is returned as it is.
				get
				{
					Project.CheckParseDone();

					if (!manufacturerUrlRead)
					{
						manufacturerUrlRead = true;

						WiXEntity product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return (x is WiXProperty && x.GetAttributeValue("Id") == "ARPHELPLINK"); });
						if (product != null)
						{
							manufacturerUrl = product.GetAttributeValue("Value");
						}
					}

					return manufacturerUrl;
				}
				set
				{
					// Updates an existing ARPHELPLINK Property with a non-empty value, removes it
					// for an empty value, or creates it when it is missing and the value is
					// non-empty. A missing Property together with an empty value writes nothing
					// and keeps the cache.
					if (manufacturerUrl != value)
					{
						bool dirty = false;

						WiXEntity property = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return (x is WiXProperty && x.GetAttributeValue("Id") == "ARPHELPLINK"); });
						if (property != null)
						{
							if (!String.IsNullOrEmpty(value))
							{
								property.SetAttributeValue("Value", value);
								property.SetDirty();
							}
							else
							{
								// The entity is taken out of SupportedEntities before its element
								// is deleted, so later Find calls no longer return it.
								Project.WiXModel.SupportedEntities.Remove(property);
								property.Delete();
							}
							dirty = true;
						}
						else if (!String.IsNullOrEmpty(value))
						{
							WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
							if (package != null)
							{
								WiXEntity container = package.Parent as WiXEntity;

								// The new Property is placed under the Package's parent: right
								// after the Package when that parent has child entities, or
								// appended otherwise.
								XmlElement newElem = Common.CreateXmlElementWithAttributes(container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI,
									new string[]{"Id", "Value"}, new string[]{"ARPHELPLINK", value}, "", false);
								if (container.HasChildEntities)
								{
									container.XmlNode.InsertAfter(newElem, package.XmlNode);
								}
								else
								{
									container.XmlNode.AppendChild(newElem);
								}
								container.SetDirty();

								// Wrapping the element in a WiXProperty and registering it lets
								// the getter and later sets find it without a reparse.
								property = new WiXProperty(Project.WiXModel, container.Owner, container, newElem);
								Project.WiXModel.SupportedEntities.Add(property);

								dirty = true;
							}
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							manufacturerUrl = value;
						}
					}
				}
			}

			/// <summary>
			/// Specifies any commands to execute after the build ends.
			/// </summary>
			[LocDisplayName("PostBuildEvent")]
			[Category("Properties")]
			[Description("Specifies any commands to execute after the build ends.")]
			public string PostBuildEvent
			{
				// This value and the other two build-event values are held only in their fields;
				// nothing here reads them from or writes them to the project.
				get
				{
					return postBuildEvent;
				}
				set
				{
					postBuildEvent = value;
				}
			}

			/// <summary>
			/// Specifies any commands to execute before the build starts.
			/// </summary>
			[LocDisplayName("PreBuildEvent")]
			[Category("Properties")]
			[Description("Specifies any commands to execute before the build starts.")]
			public string PreBuildEvent
			{
				get
				{
					return preBuildEvent;
				}
				set
				{
					preBuildEvent = value;
				}
			}

			/// <summary>
			/// Specifies the condition under which the post-build event runs.
			/// </summary>
			[LocDisplayName("RunPostBuildEvent")]
			[Category("Properties")]
			[Description("Specifies the condition under which the post-build event runs.")]
			public string RunPostBuildEvent
			{
				get
				{
					return runPostBuildEvent;
				}
				set
				{
					runPostBuildEvent = value;
				}
			}

			/// <summary>
			/// Specifies a unique identifier for an application.
			/// </summary>
			[LocDisplayName("ProductCode")]
			[Category("Properties")]
			[Description("Specifies a unique identifier for an application.")]
			[Editor(typeof(InstallerNewCodeEditor), typeof(UITypeEditor))]
			public string ProductCode
			{
				// Shows the Product's Id, cached once per productCodeRead reset.
				get
				{
					Project.CheckParseDone();

					if (!productCodeRead)
					{
						productCodeRead = true;

						WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
						if (product != null)
						{
							productCode = product.Id;
						}
					}

					return productCode;
				}
				set
				{
					// Empty input is ignored; without a Product nothing is committed and the cache
					// keeps its old value.
					if (!String.IsNullOrEmpty(value) && productCode != value)
					{
						bool dirty = false;

						WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
						if (product != null)
						{
							product.Id = value;
							dirty = true;
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							productCode = value;
						}
					}
				}
			}

			/// <summary>
			/// Specifies a public name that describes an application or component.
			/// </summary>
			[LocDisplayName("ProductName")]
			[Category("Properties")]
			[Description("Specifies a public name that describes an application or component.")]
			public string ProductName
			{
				// Shows the Product's Name, cached once per productNameRead reset.
				get
				{
					Project.CheckParseDone();

					if (!productNameRead)
					{
						productNameRead = true;

						WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
						if (product != null)
						{
							productName = product.Name;
						}
					}

					return productName;
				}
				set
				{
					if (!String.IsNullOrEmpty(value) && productName != value)
					{
						bool dirty = false;

						WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
						if (product != null)
						{
							product.Name = value;
							dirty = true;
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							productName = value;

							// The bootstrapper's ApplicationName follows the product name, but
							// only after a committed change.
							SetBootstrapperProperty("ApplicationName", value);
						}
					}
				}
			}

			/// <summary>
			/// Specifies whether an installer will remove previous versions of an application during installation.
			/// </summary>
			[LocDisplayName("RemovePreviousVersions")]
			[Category("Properties")]
			[Description("Specifies whether an installer will remove previous versions of an application during installation.")]
			public bool RemovePreviousVersions
			{
				get
				{
					Project.CheckParseDone();

					if (!removePreviousVersionsRead)
					{
						removePreviousVersionsRead = true;

						// True exactly when GetRemovePreviousVersionsElement finds an element.
						removePreviousVersions = GetRemovePreviousVersionsElement() != null ? true : false;
					}

					return removePreviousVersions;
				}
				set
				{
					// Enabling ensures the model has an Upgrade element with an UpgradeVersion
					// that matches versions below the product's own. It also adds a
					// RemoveExistingProducts step, unless one exists or a MajorUpgrade element is
					// present. Disabling deletes the UpgradeVersion and its RemoveExistingProducts
					// step.
					if (removePreviousVersions != value)
					{
						bool dirty = false;

						if (value)
						{
							// create the RPV element
							WiXEntity siblingEntity = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; });

							WiXProduct product = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXProduct; }) as WiXProduct;
							if (product != null)
							{
								WiXEntity upgradeEntity = null;

								// The UpgradeVersion sets this property when it detects an older
								// product.
								string propertyValue = "OLDPRODUCTFOUND";

								WiXEntity rpvEntity = GetRemovePreviousVersionsElement();
								if (rpvEntity == null)
								{
									upgradeEntity = product.ChildEntities.Find(delegate(WiXEntity x) { return x is WiXUpgrade; });
									if (upgradeEntity == null)
									{
										// A new Upgrade element takes the product's UpgradeCode as
										// its Id. It is inserted after the Package when the
										// Product has children and a Package exists, or appended
										// otherwise.
										XmlElement e = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "Upgrade", product.XmlNode.NamespaceURI,
											new string[]{"Id"}, new string[]{product.UpgradeCode}, "", false);
										if (product.HasChildEntities && siblingEntity != null)
										{
											product.XmlNode.InsertAfter(e, siblingEntity.XmlNode);
										}
										else
										{
											product.XmlNode.AppendChild(e);
										}
										product.SetDirty();

										upgradeEntity = new WiXUpgrade(Project.WiXModel, product.Owner, product, e);
										Project.WiXModel.SupportedEntities.Add(upgradeEntity);
									}

									// The new UpgradeVersion covers versions from any minimum up
									// to, but excluding, product.Version. OnlyDetect is "no", and
									// Language is copied from the product.
									XmlElement newElem = Common.CreateXmlElementWithAttributes(upgradeEntity.XmlNode.OwnerDocument, "UpgradeVersion", upgradeEntity.XmlNode.NamespaceURI,
										new string[]{"Maximum", "Property", "OnlyDetect", "IncludeMinimum", "IncludeMaximum", "Language"},
										new string[] {product.Version, propertyValue, "no", "yes", "no", product.Language}, "", false);
									upgradeEntity.XmlNode.AppendChild(newElem);
									upgradeEntity.SetDirty();

									rpvEntity = new WiXEntity(Project.WiXModel, upgradeEntity.Owner, upgradeEntity, newElem);
								}
								else
								{
									// customize existing RPV element
									rpvEntity.SetAttributeValue("Maximum", product.Version);
									rpvEntity.SetAttributeValue("OnlyDetect", "no");
									rpvEntity.SetAttributeValue("IncludeMinimum", "yes");
									rpvEntity.SetAttributeValue("IncludeMaximum", "no");
									rpvEntity.SetAttributeValue("Language", product.Language);
									rpvEntity.SetDirty();

									upgradeEntity = rpvEntity.Parent as WiXEntity;
								}

								dirty = true;

								// add the RemoveExistingProducts element (if not there already)
								if (rpvEntity != null && GetRemoveExistingProductsElement() == null &&
									GetMajorUpgradeElement(product) == null)
								{
									WiXEntity installExecuteSequenceEntity = product.ChildEntities.Find(delegate(WiXEntity x) { return x is WiXInstallExecuteSequence; });
									if (installExecuteSequenceEntity == null)
									{
										XmlElement e = Common.CreateXmlElementWithAttributes(product.XmlNode.OwnerDocument, "InstallExecuteSequence", 
											product.XmlNode.NamespaceURI, null, null, "", false);
										if (product.HasChildEntities && siblingEntity != null)
										{
											product.XmlNode.InsertAfter(e, siblingEntity.XmlNode);
										}
										else
										{
											product.XmlNode.AppendChild(e);
										}
										product.SetDirty();

										installExecuteSequenceEntity = new WiXInstallExecuteSequence(Project.WiXModel, product.Owner, product, e);
										Project.WiXModel.SupportedEntities.Add(installExecuteSequenceEntity);
									}

									// RemoveExistingProducts is scheduled before InstallInitialize
									// in the InstallExecuteSequence, which is created first when
									// the Product has none.
									XmlElement newElem = Common.CreateXmlElementWithAttributes(installExecuteSequenceEntity.XmlNode.OwnerDocument, "RemoveExistingProducts", 
										installExecuteSequenceEntity.XmlNode.NamespaceURI, new string[] { "Before" }, 
										new string[] { "InstallInitialize" }, "", false);
									installExecuteSequenceEntity.XmlNode.AppendChild(newElem);
									installExecuteSequenceEntity.SetDirty();

									new WiXCustom(Project.WiXModel, installExecuteSequenceEntity.Owner, installExecuteSequenceEntity, newElem);
								}
							}
						}
						else
						{
							// remove the RPV element
							WiXEntity rpv = GetRemovePreviousVersionsElement();
							// When no UpgradeVersion element exists, disabling writes nothing and
							// dirty stays false.
							if (rpv != null)
							{
								rpv.Delete();
								dirty = true;

								// The RemoveExistingProducts step is deleted only together with a
								// found UpgradeVersion element.
								WiXEntity rpcp = GetRemoveExistingProductsElement();
								if (rpcp != null)
								{
									rpcp.Delete();
								}
							}
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							removePreviousVersions = value;
						}
					}

					// The cache takes the requested value even when nothing was written, for
					// example when the model has no Product, so the getter reports it until
					// removePreviousVersionsRead is cleared.
					removePreviousVersions = value;
				}
			}

			/// <summary>
			/// Specifies additional information describing an application or component.
			/// </summary>
			[LocDisplayName("Subject")]
			[Category("Properties")]
			[Description("Specifies additional information describing an application or component.")]
			public string Subject
			{
				// Stored as the Value of the Property whose Id is ARPREADME, read once per
				// subjectRead reset.
				get
				{
					Project.CheckParseDone();

					if (!subjectRead)
					{
						subjectRead = true;

						WiXEntity subjectEntity = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return (x is WiXProperty && x.GetAttributeValue("Id") == "ARPREADME"); });
						if (subjectEntity != null)
						{
							subject = subjectEntity.GetAttributeValue("Value");
						}
					}

					return subject;
				}
				set
				{
					// Follows the same update, remove or create rules as ManufacturerUrl, using
					// the ARPREADME Property.
					if (subject != value)
					{
						bool dirty = false;

						WiXEntity propertyEntity = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return (x is WiXProperty && x.GetAttributeValue("Id") == "ARPREADME"); });
						if (propertyEntity != null)
						{
							if (!String.IsNullOrEmpty(value))
							{
								propertyEntity.SetAttributeValue("Value", value);
								propertyEntity.SetDirty();
							}
							else
							{
								Project.WiXModel.SupportedEntities.Remove(propertyEntity);
								propertyEntity.Delete();
							}
							dirty = true;
						}
						else if (!String.IsNullOrEmpty(value))
						{
							WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
							if (package != null)
							{
								WiXEntity container = package.Parent as WiXEntity;
								XmlElement newElem = Common.CreateXmlElementWithAttributes(container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI,
									new string[]{"Id", "Value"}, new string[]{"ARPREADME", value}, "", false);

								if (container.HasChildEntities)
								{
									container.XmlNode.InsertAfter(newElem, package.XmlNode);
								}
								else
								{
									container.XmlNode.AppendChild(newElem);
								}
								container.SetDirty();

								propertyEntity = new WiXProperty(Project.WiXModel, container.Owner, container, newElem);
								Project.WiXModel.SupportedEntities.Add(propertyEntity);
								dirty = true;
							}
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							subject = value;
						}
					}
				}
			}

			/// <summary>
			/// Specifies a phone number for support information for an application or component.
			/// </summary>
			[LocDisplayName("SupportPhone")]
			[Category("Properties")]
			[Description("Specifies a phone number for support information for an application or component.")]
			public string SupportPhone
			{
				// Stored as the Value of the Property whose Id is ARPHELPTELEPHONE, read once per
				// supportPhoneRead reset.
				get
				{
					Project.CheckParseDone();

					if (!supportPhoneRead)
					{
						supportPhoneRead = true;

						WiXEntity supportPhoneEntity = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return (x is WiXProperty && x.GetAttributeValue("Id") == "ARPHELPTELEPHONE"); });
						if (supportPhoneEntity != null)
						{
							supportPhone = supportPhoneEntity.GetAttributeValue("Value");
						}
					}

					return supportPhone;
				}
				set
				{
					// Follows the same update, remove or create rules as ManufacturerUrl, using
					// the ARPHELPTELEPHONE Property; an empty value on a missing Property changes
					// nothing.
					if (supportPhone != value)
					{
						bool dirty = false;

						WiXEntity property = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return (x is WiXProperty && x.GetAttributeValue("Id") == "ARPHELPTELEPHONE"); });
						if (property != null)
						{
							if (!String.IsNullOrEmpty(value))
							{
								property.SetAttributeValue("Value", value);
								property.SetDirty();
							}
							else
							{
								Project.WiXModel.SupportedEntities.Remove(property);
								property.Delete();
							}
							dirty = true;
						}
						else if (!String.IsNullOrEmpty(value))
						{
							WiXPackage package = Project.WiXModel.SupportedEntities.Find(delegate(WiXEntity x) { return x is WiXPackage; }) as WiXPackage;
							if (package != null)
							{
								WiXEntity container = package.Parent as WiXEntity;
								XmlElement newElem = Common.CreateXmlElementWithAttributes(container.XmlNode.OwnerDocument, "Property", container.XmlNode.NamespaceURI,
									new string[]{"Id", "Value"}, new string[]{"ARPHELPTELEPHONE", value}, "", false);

								if (container.HasChildEntities)
								{
									container.XmlNode.InsertAfter(newElem, package.XmlNode);
								}
								else
								{
									container.XmlNode.AppendChild(newElem);
								}
								container.SetDirty();

								property = new WiXProperty(Project.WiXModel, container.Owner, container, newElem);
								Project.WiXModel.SupportedEntities.Add(property);
								dirty = true;
							}
						}

						if (dirty)
						{
							Project.CommitXmlChanges();

							supportPhone = value;
						}
					}
				}
			}

			#endregion Custom ProjectPropertiesObject class
		}
	}
	#endregion class VsWiXProject
}
