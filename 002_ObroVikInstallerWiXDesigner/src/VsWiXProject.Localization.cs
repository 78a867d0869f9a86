/*
 * Edits the MSBuild project behind a Visual Studio WiX project. It adds WiX extension references,
 * turns on localization, and stores the current and supported UI languages. It also regenerates
 * the AfterBuild tasks that harvest per-culture transforms, and keeps the Resources folder and the
 * .wxl localization files in line with the disk and the WiX model. Most methods reach the MSBuild
 * Project by reading the non-public BuildProject property of VsProject.Object through reflection,
 * and do nothing when that property is absent or holds another type. After an edit, the project is
 * marked dirty through MakeProjectDirty, or saved directly with VsProject.Save when that call
 * returns false.
 */
using System;

using System.Collections.Generic;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using System.IO;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel;
using System.Windows.Forms;
using System.Media;
using System.Reflection;
using ObroVik.Installer.WiXDesigner.DesignTime;

namespace ObroVik.Installer.WiXDesigner
{
	#region VsWiXProject

	internal partial class VsWiXProject : IDisposable
	{
		#region Methods

		/// <summary>
		/// Adds a WixExtension item unless an item whose Name metadata matches, ignoring case,
		/// already exists. Only the bare file name is used, so "C:\x\WixUIExtension.dll" becomes
		/// "WixUIExtension". With isWix_dir the DLL must exist in the WiX bin directory. Otherwise
		/// it must exist under "WiX Extensions\v3.x" or "v4.x" near the package. A missing DLL adds
		/// nothing.
		/// </summary>
		internal void AddWiXExtensionReference(string extensionName, bool isWix_dir)
		{
			try
			{
				object vsProjObj = VsProject.Object;
				PropertyInfo buildProjProp = vsProjObj.GetType().GetProperty("BuildProject",
													System.Reflection.BindingFlags.NonPublic |
														System.Reflection.BindingFlags.Instance);
				if (buildProjProp != null)
				{
					object buildProjObj = buildProjProp.GetValue(vsProjObj, null);
					if (buildProjObj is Microsoft.Build.Evaluation.Project)
					{
						string wixExtensionName = Path.GetFileNameWithoutExtension(extensionName);
						Microsoft.Build.Evaluation.ProjectItem foundProjItem = null;
						Microsoft.Build.Evaluation.Project buildProj = (Microsoft.Build.Evaluation.Project)buildProjObj;
						// ProcessReferences is invoked by reflection before the existing items are
						// scanned, and again right after an item is added. If the method is not
						// found, nothing is added.
						MethodInfo refsMethodInfo = vsProjObj.GetType().GetMethod("ProcessReferences",
															System.Reflection.BindingFlags.NonPublic |
																System.Reflection.BindingFlags.Instance);
						if (refsMethodInfo != null)
						{
							refsMethodInfo.Invoke(vsProjObj, null);

							foreach (Microsoft.Build.Evaluation.ProjectItem projItem in buildProj.Items)
							{
								if (projItem.ItemType == "WixExtension" && projItem.DirectMetadataCount > 0)
								{
									foreach (Microsoft.Build.Evaluation.ProjectMetadata md in projItem.DirectMetadata)
									{
										// Any matching item sets foundProjItem; later matches
										// overwrite earlier ones, but only whether one was found
										// matters.
										if (md.Name == "Name" && !String.IsNullOrEmpty(md.EvaluatedValue) && md.EvaluatedValue.Equals(wixExtensionName, StringComparison.InvariantCultureIgnoreCase))
											foundProjItem = projItem;
									}
								}
							}

							if (foundProjItem == null)
							{
								if (isWix_dir)
								{
									string wixComDir = WixSettings.Instance.WixBinariesDirectory.BinDirectory;
									if (Directory.Exists(wixComDir))
									{
										string extFullPath = Path.Combine(wixComDir, wixExtensionName + ".dll");
										if (File.Exists(extFullPath))
										{
											IList<Microsoft.Build.Evaluation.ProjectItem> items = buildProj.AddItem("WixExtension", extFullPath);
											if (items != null && items.Count > 0)
											{
												Microsoft.Build.Evaluation.ProjectItem wixExtensionItem = items[0];
												// AddItem stored the full path as Include; it is
												// replaced by the bare name, e.g.
												// Include="WixUIExtension", and the location moves
												// into the HintPath metadata.
												wixExtensionItem.UnevaluatedInclude = wixExtensionName;
												// In this branch HintPath goes through $(WixExtDir)
												// instead of wixComDir, so the project file holds no
												// absolute path to the WiX installation.
												wixExtensionItem.SetMetadataValue("HintPath", "$(WixExtDir)\\" + wixExtensionName + ".dll");
												wixExtensionItem.SetMetadataValue("Name", wixExtensionName);
												// Refresh references in project -->
												refsMethodInfo.Invoke(vsProjObj, null);
												// <-- Refresh references in project
												buildProj.MarkDirty();
												buildProj.ReevaluateIfNecessary();

												if (!MakeProjectDirty())
													// save project
													VsProject.Save("");
											}
										}
									}
								}
								else
								{
									string extFullPath = String.Empty;
									// The folder layout depends on packaging. A VSIX package holds
									// "WiX Extensions" directly under its location. Otherwise the
									// folder sits one level up: location C:\P\bin with WiX 4 gives
									// C:\P\WiX Extensions\v4.x, because GetFullPath resolves the
									// "..".
									if (VsPackage.CurrentInstance.IsVSIXPackage)
									{
										extFullPath = VsPackage.CurrentInstance.GetLocation();
										if (WixSettings.Instance.IsUsingWix3())
										{
											extFullPath = Path.Combine(extFullPath, @"WiX Extensions\v3.x");
										}
										else
										{
											extFullPath = Path.Combine(extFullPath, @"WiX Extensions\v4.x");
										}
									}
									else
									{
										extFullPath = VsPackage.CurrentInstance.GetLocation();
										if (WixSettings.Instance.IsUsingWix3())
										{
											extFullPath = Path.GetFullPath(Path.Combine(extFullPath, @"..\WiX Extensions\v3.x"));
										}
										else
										{
											extFullPath = Path.GetFullPath(Path.Combine(extFullPath, @"..\WiX Extensions\v4.x"));
										}
									}
									extFullPath = Path.Combine(extFullPath, wixExtensionName + ".dll");
									if (File.Exists(extFullPath))
									{
										IList<Microsoft.Build.Evaluation.ProjectItem> items = buildProj.AddItem("WixExtension", extFullPath);
										if (items != null && items.Count > 0)
										{
											Microsoft.Build.Evaluation.ProjectItem wixExtensionItem = items[0];
											wixExtensionItem.UnevaluatedInclude = wixExtensionName;
											// Unlike the WiX-directory branch, HintPath here is
											// the absolute path of the DLL.
											wixExtensionItem.SetMetadataValue("HintPath", extFullPath);
											wixExtensionItem.SetMetadataValue("Name", wixExtensionName);
											
											// Refresh references in project -->
											refsMethodInfo.Invoke(vsProjObj, null);
											// <-- Refresh references in project
											buildProj.MarkDirty();
											buildProj.ReevaluateIfNecessary();

											if (!MakeProjectDirty())
												// save project
												VsProject.Save("");
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are shown in a dialog and not rethrown, so callers cannot tell success
				// from failure.
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
		}

		/// <summary>
		/// Ensures the MSBuild property MakeProjectLocalizable evaluates to "True", and returns the
		/// multiLangSupport field. The field is cleared first, so any failure or unreachable
		/// project reports false. The comparison is exact, so a value of "true" is rewritten as
		/// "True".
		/// </summary>
		internal bool MakeProjectLocalizable()
		{
			multiLangSupport = false;

			try
			{
				object vsProjObj = VsProject.Object;
				if (vsProjObj != null)
				{
					PropertyInfo buildProjProp = vsProjObj.GetType().GetProperty("BuildProject",
														System.Reflection.BindingFlags.NonPublic |
															System.Reflection.BindingFlags.Instance);
					if (buildProjProp != null)
					{
						object buildProjObj = buildProjProp.GetValue(vsProjObj, null);
						if (buildProjObj is Microsoft.Build.Evaluation.Project)
						{
							Microsoft.Build.Evaluation.Project buildProj = (Microsoft.Build.Evaluation.Project)buildProjObj;

							Microsoft.Build.Evaluation.ProjectProperty multiLangProjProp = buildProj.GetProperty("MakeProjectLocalizable");

							if (multiLangProjProp != null)
							{
								if (multiLangProjProp.EvaluatedValue != "True")
								{
									// Only set when the evaluated value differs, so a project that
									// is already localizable is neither changed nor saved, but
									// still reports true.
									multiLangProjProp.UnevaluatedValue = "True";

									if (!MakeProjectDirty())
										// save project
										VsProject.Save("");
								}

								// update ui
								multiLangSupport = true;
							}
							else // there's no such property
							{
								// The property is not defined anywhere, so it is created in the
								// group returned by GetProjectPropertyGroup. A null group leaves
								// multiLangSupport false.
								Microsoft.Build.Construction.ProjectPropertyGroupElement propertyGroup = GetProjectPropertyGroup(buildProj);
								if (propertyGroup != null)
								{
									propertyGroup.SetProperty("MakeProjectLocalizable", "True");
									// The new XML element is not part of the evaluated project
									// until it is marked dirty and reevaluated.
									buildProj.MarkDirty();
									buildProj.ReevaluateIfNecessary();

									if (!MakeProjectDirty())
										// save project
										VsProject.Save("");

									// update ui
									multiLangSupport = true;
								}
							}
						}
					}
					// Refreshing the TypeDescriptor makes property grids reread the descriptors of
					// the WiX properties object after localization is enabled.
					if (multiLangSupport)
					{
						if (ProjectProperties.WiXPropertiesObject != null)
						{
							System.ComponentModel.TypeDescriptor.Refresh(ProjectProperties.WiXPropertiesObject);
						}
					}
				}
			}
			catch (Exception ex)
			{
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
			return multiLangSupport;
		}

		/// <summary>
		/// Stores lcid as the CurrentUILanguage property, following the same pattern: rewrite the
		/// existing property when its evaluated value differs, or else create it in the project
		/// property group.
		/// </summary>
		internal void SetCurrentLocalization(string lcid)
		{
			try
			{
				object vsProjObj = VsProject.Object;
				if (vsProjObj != null)
				{
					PropertyInfo buildProjProp = vsProjObj.GetType().GetProperty("BuildProject",
														System.Reflection.BindingFlags.NonPublic |
															System.Reflection.BindingFlags.Instance);
					if (buildProjProp != null)
					{
						object buildProjObj = buildProjProp.GetValue(vsProjObj, null);
						if (buildProjObj is Microsoft.Build.Evaluation.Project)
						{
							Microsoft.Build.Evaluation.Project buildProj = (Microsoft.Build.Evaluation.Project)buildProjObj;

							Microsoft.Build.Evaluation.ProjectProperty cultureProjProp = buildProj.GetProperty("CurrentUILanguage");

							if (cultureProjProp != null)
							{
								if (cultureProjProp.EvaluatedValue != lcid)
								{
									cultureProjProp.UnevaluatedValue = lcid;

									if (!MakeProjectDirty())
										// save project
										VsProject.Save("");
								}
							}
							else  // there's no such property
							{
								Microsoft.Build.Construction.ProjectPropertyGroupElement propertyGroup = GetProjectPropertyGroup(buildProj);
								if (propertyGroup != null)
								{
									propertyGroup.SetProperty("CurrentUILanguage", lcid);
									buildProj.MarkDirty();
									buildProj.ReevaluateIfNecessary();

									if (!MakeProjectDirty())
										// save project
										VsProject.Save("");
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
		}

		/// <summary>
		/// Stores langList unchanged in SupportedUILanguages. The whole string is compared, so the
		/// same languages listed in a different order count as a change and trigger a save.
		/// </summary>
		internal void SetSupportedLanguages(string langList)
		{
			try
			{
				object vsProjObj = VsProject.Object;
				if (vsProjObj != null)
				{
					PropertyInfo buildProjProp = vsProjObj.GetType().GetProperty("BuildProject",
														System.Reflection.BindingFlags.NonPublic |
															System.Reflection.BindingFlags.Instance);
					if (buildProjProp != null)
					{
						object buildProjObj = buildProjProp.GetValue(vsProjObj, null);
						if (buildProjObj is Microsoft.Build.Evaluation.Project)
						{
							Microsoft.Build.Evaluation.Project buildProj = (Microsoft.Build.Evaluation.Project)buildProjObj;

							Microsoft.Build.Evaluation.ProjectProperty uiLanguagesProjProp = buildProj.GetProperty("SupportedUILanguages");

							if (uiLanguagesProjProp != null)
							{
								if (uiLanguagesProjProp.EvaluatedValue != langList)
								{
									uiLanguagesProjProp.UnevaluatedValue = langList;
									if (!MakeProjectDirty())
										// save project
										VsProject.Save("");
								}
							}
							else  // there's no such property
							{
								Microsoft.Build.Construction.ProjectPropertyGroupElement propertyGroup = GetProjectPropertyGroup(buildProj);
								if (propertyGroup != null)
								{
									propertyGroup.SetProperty("SupportedUILanguages", langList);
									buildProj.MarkDirty();
									buildProj.ReevaluateIfNecessary();

									if (!MakeProjectDirty())
										// save project
										VsProject.Save("");
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
		}

		/// <summary>
		/// Rebuilds the generated AfterBuild tasks. It first removes tasks recognised as generated
		/// before, then adds RemoveDir and MakeDir once and a torch/vdwtool Exec pair for each
		/// non-neutral culture. Returns true whenever an AfterBuild target was obtained, even if
		/// nothing changed, and false otherwise or on error.
		/// </summary>
		internal bool SetMultiLangPostBuildEvent(string currentCulture, List<string> langList)
		{
			try
			{
				object vsProjObj = VsProject.Object;
				if (vsProjObj != null)
				{
					PropertyInfo buildProjProp = vsProjObj.GetType().GetProperty("BuildProject",
														System.Reflection.BindingFlags.NonPublic |
															System.Reflection.BindingFlags.Instance);
					if (buildProjProp != null)
					{
						object buildProjObj = buildProjProp.GetValue(vsProjObj, null);
						if (buildProjObj is Microsoft.Build.Evaluation.Project)
						{
							bool projectUpdated = false;
							string mstrExt = ".msi";

							Microsoft.Build.Evaluation.Project buildProj = (Microsoft.Build.Evaluation.Project)buildProjObj;

							Microsoft.Build.Construction.ProjectTargetElement afterBuildInfo = GetAfterBuildTarget(buildProj);
							if (afterBuildInfo != null)
							{
								List<Microsoft.Build.Construction.ProjectElement> generatedTasks = new List<Microsoft.Build.Construction.ProjectElement>();
								// A task counts as generated if it is an Exec whose Command
								// contains \vdwtool.exe, or contains \torch.exe and writes into
								// the Harvested MST folder, or a MakeDir or RemoveDir whose
								// Directories is exactly that folder. All other AfterBuild tasks
								// are kept.
								foreach (Microsoft.Build.Construction.ProjectElement project in afterBuildInfo.Children)
								{
									if (project is Microsoft.Build.Construction.ProjectTaskElement)
									{
										Microsoft.Build.Construction.ProjectTaskElement task = project as Microsoft.Build.Construction.ProjectTaskElement;
										if (task.Name == "Exec")
										{
											string taskParamCommandValue = task.Parameters["Command"];
											if (taskParamCommandValue.Contains(@"\vdwtool.exe") || (taskParamCommandValue.Contains(@"\torch.exe") && taskParamCommandValue.Contains(@"-o ""$(IntermediateOutputPath)Harvested MST\")))
												generatedTasks.Add(task);
										}
										if (task.Name == "MakeDir")
										{
											string taskParamDirValue = task.Parameters["Directories"];
											if (taskParamDirValue == @"$(IntermediateOutputPath)Harvested MST")
												generatedTasks.Add(task);
										}
										if (task.Name == "RemoveDir")
										{
											string taskParamDirValue = task.Parameters["Directories"];
											if (taskParamDirValue == @"$(IntermediateOutputPath)Harvested MST")
												generatedTasks.Add(task);
										}
									}
								}
								// Removal happens after the loop because removing inside the
								// foreach would change the Children collection while it is being
								// enumerated.
								if (generatedTasks.Count > 0)
								{
									foreach (Microsoft.Build.Construction.ProjectElement project in generatedTasks)
										afterBuildInfo.RemoveChild(project);
									projectUpdated = true;
								}
								// An empty current culture becomes "0", which then goes through
								// the same neutral check as every other entry.
								if (String.IsNullOrEmpty(currentCulture))
									currentCulture = "0";

								// Copies the list so the caller's langList is untouched, and puts
								// the current culture first if it is missing. For example, "1033"
								// with ["1031","1036"] gives ["1033","1031","1036"].
								List<string> clist = new List<string>(langList);
								if (!clist.Contains(currentCulture))
									clist.Insert(0, currentCulture);

								#region TORCH AND VDWTOOL
								// if project is phisically included in a multilang product installer
								bool addedFirstTask = false;
								Microsoft.Build.Construction.ProjectTaskElement lastTask = null;

								// Module projects build .msm files, so every generated command and
								// condition uses that extension instead of .msi.
								if (WiXModel != null && WiXModel.ProjectType == WiXProjectType.Module)
									mstrExt = ".msm";

								foreach (string cult in clist)
								{
									int iCulture = -1;
									// Entries that are not numeric, and neutral LCIDs, get no
									// tasks. An exception while handling one culture is swallowed,
									// so that culture is skipped and the rest are still processed.
									if (!string.IsNullOrEmpty(cult) && Int32.TryParse(cult, out iCulture))
									{
										try
										{
											if (!ProjectUtilities.IsNeutralLCID(iCulture))
											{
												System.Globalization.CultureInfo culture = ProjectUtilities.GetCultureInfo(iCulture);
												// RemoveDir followed by MakeDir is added only before
												// the first culture's tasks, so each build starts
												// with an empty harvest folder before any transform
												// is written into it.
												if (!addedFirstTask)
												{
													addedFirstTask = true;
													// remove and make a harvested MST file directory
													lastTask = afterBuildInfo.AddTask("RemoveDir");
													lastTask.SetParameter("Directories", @"$(IntermediateOutputPath)Harvested MST");
													lastTask.Condition = @"'$(OutputType)'=='Package' OR '$(OutputType)'=='Module'";
													lastTask = afterBuildInfo.AddTask("MakeDir");
													lastTask.SetParameter("Directories", @"$(IntermediateOutputPath)Harvested MST");
													lastTask.Condition = @"'$(OutputType)'=='Package' OR '$(OutputType)'=='Module'";
												}
												// torch task
												lastTask = afterBuildInfo.AddTask("Exec");
												// For a culture named de-DE and ".msi", torch
												// compares $(OutputPath)$(OutputName).msi with
												// $(OutputPath)de-DE\$(OutputName).msi and writes
												// Harvested MST\de-DE.mst.
												lastTask.SetParameter("Command", "\"$(Wix)Bin\\torch.exe\" -nologo -serr f \"$(OutputPath)$(OutputName)" + mstrExt + "\" \"$(OutputPath)" + culture.Name + "\\$(OutputName)" + mstrExt + "\" -o \"$(IntermediateOutputPath)Harvested MST\\" + culture.Name + ".mst\"");
												lastTask.SetParameter("IgnoreExitCode", "false");
												lastTask.SetParameter("WorkingDirectory", "$(MSBuildProjectDirectory)");
												// Runs only when both the base package and the
												// per-culture package exist, so a culture whose
												// package was not built is skipped without failing
												// the build.
												lastTask.Condition = "('$(OutputType)'=='Package' OR '$(OutputType)'=='Module') AND Exists('$(OutputPath)$(OutputName)" + mstrExt + "') AND Exists('$(OutputPath)" + culture.Name + "\\$(OutputName)" + mstrExt + "')";
												// vdwtool task
												lastTask = afterBuildInfo.AddTask("Exec");
												// Passes the base package and that culture's .mst to
												// vdwtool.exe from the project's Resources folder.
												// Its condition requires the .mst, so it runs only
												// after torch has produced it.
												lastTask.SetParameter("Command", "\"$(MSBuildProjectDirectory)\\Resources\\vdwtool.exe\" -nologo -noconsole \"$(OutputPath)$(OutputName)" + mstrExt + "\" \"$(IntermediateOutputPath)Harvested MST\\" + culture.Name + ".mst\"");
												lastTask.SetParameter("IgnoreExitCode", "false");
												lastTask.SetParameter("WorkingDirectory", "$(MSBuildProjectDirectory)");
												lastTask.Condition = "('$(OutputType)'=='Package' OR '$(OutputType)'=='Module') AND Exists('$(OutputPath)$(OutputName)" + mstrExt + "') AND Exists('$(IntermediateOutputPath)Harvested MST\\" + culture.Name + ".mst')";
											}
										}
										catch (Exception)
										{
										}
									}
								}
								// lastTask is non-null exactly when at least one task was added in
								// this call.
								if (lastTask != null)
									projectUpdated = true;
								#endregion TORCH AND VDWTOOL

								// Saves only when tasks were removed or added. Here the project is
								// saved directly instead of going through MakeProjectDirty.
								if (projectUpdated)
								{
									// Refresh section -->
									buildProj.MarkDirty();
									buildProj.ReevaluateIfNecessary();
									// <-- Refresh section
									// save project
									VsProject.Save("");
								}
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				DTEHelperObject.ShowErrorDialog(this, ex);
			}
			return false;
		}

		/// <summary>
		/// Finds a top-level folder item named "Resources". If there is none but the Resources
		/// directory on disk holds at least one file at any depth, the folder is added and
		/// mirrored; otherwise the existing folder is mirrored. Any exception is swallowed
		/// silently.
		/// </summary>
		internal void UpdateProjectTree()
		{
			try
			{
				ProjectItem resFolderItem = null;
				// EnvDTE ProjectItems collections are 1-based, so the index runs from 1 to Count
				// inclusive.
				for (int i = 1; i <= VsProject.ProjectItems.Count; i++)
				{
					ProjectItem pi = VsProject.ProjectItems.Item(i);
					// The Kind must equal the same GUID that is later passed to AddFolder, so only
					// folder items named Resources match.
					if (pi != null && !string.IsNullOrEmpty(pi.Kind) && !string.IsNullOrEmpty(pi.Name)
						// VS constants for the project item's kind
						&& pi.Kind.Equals("{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", StringComparison.InvariantCultureIgnoreCase)
						&& pi.Name.Equals("Resources", StringComparison.InvariantCultureIgnoreCase)
						)
					{
						resFolderItem = pi;
						break;
					}
				}

				string rootResFolderPath = Path.Combine(Path.GetDirectoryName(VsProject.FullName), "Resources");
				if (resFolderItem == null)
				{
					if (Directory.Exists(rootResFolderPath))
					{
						string[] filesInResFolder = Directory.GetFiles(rootResFolderPath, "*", SearchOption.AllDirectories);
						// A Resources directory tree containing no files at all is not added to
						// the project.
						if (filesInResFolder.Length > 0)
						{
							resFolderItem = VsProject.ProjectItems.AddFolder(rootResFolderPath, @"{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}");
							UpdateResourceFolder(rootResFolderPath, resFolderItem);
						}
					}
				}
				else
				{
					UpdateResourceFolder(rootResFolderPath, resFolderItem);
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Recursively adds files and subfolders that exist on disk but not yet under
		/// resFolderItem. It never removes project items, and a null resFolderItem stops the
		/// recursion.
		/// </summary>
		private void UpdateResourceFolder(string rootDirPath, ProjectItem resFolderItem)
		{
			if (resFolderItem != null)
			{
				ProjectItem innerPi;
				string[] rootFiles = Directory.GetFiles(rootDirPath, "*", SearchOption.TopDirectoryOnly);
				if (rootFiles.Length > 0)
				{
					foreach (string rootFile in rootFiles)
					{
						// Files are matched by file name only, so an item with the same name is
						// treated as already present.
						innerPi = resFolderItem.ProjectItems.Item(Path.GetFileName(rootFile));
						if (innerPi == null)
							resFolderItem.ProjectItems.AddFromFile(rootFile);
					}
				}
				string[] rootFolders = Directory.GetDirectories(rootDirPath, "*", SearchOption.TopDirectoryOnly);
				if (rootFolders.Length > 0)
				{
					foreach (string folder in rootFolders)
					{
						// Takes the last path segment as the folder name, e.g.
						// "C:\Proj\Resources\Images" gives "Images".
						string[] dirs = folder.Split(Path.DirectorySeparatorChar);
						string pureFolder = dirs[dirs.Length - 1];
						innerPi = resFolderItem.ProjectItems.Item(pureFolder);
						if (innerPi == null)
							innerPi = resFolderItem.ProjectItems.AddFolder(pureFolder, @"{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}");
						// Recursion follows the directory depth on disk, passing the existing or
						// newly added folder item for each subfolder.
						UpdateResourceFolder(folder, innerPi);
					}
				}
			}
		}

		/// <summary>
		/// Builds the language list from ProjectProperties.LCID followed by
		/// ProjectProperties.Languages, and passes a null culture so the full reconciliation branch
		/// runs.
		/// </summary>
		internal void UpdateLocUIFiles(string currentLCID, bool forceParse)
		{
			List<string> langs = new List<string>();
			langs.Add(ProjectProperties.LCID);
			foreach (string lang in ProjectProperties.Languages)
				langs.Add(lang);
			UpdateLocUIFiles(null, currentLCID, langs, forceParse);
		}

		/// <summary>
		/// Acts only on multi-language Product projects. With a null newCulture, each listed
		/// language becomes a candidate to add, and each model localization that is neither listed
		/// nor currentLCID and not neutral is scheduled for removal. With a non-null newCulture,
		/// both lists stay empty and only the neutral-file check below does anything.
		/// </summary>
		internal void UpdateLocUIFiles(System.Globalization.CultureInfo newCulture, string currentLCID, List<string> languages, bool forceParse)
		{
			if (IsMultiLangSupported && WiXModel.ProjectType == WiXProjectType.Product)
			{
				bool checkLocUIFiles = true;
				List<string> toRemove = new List<string>();
				List<string> toAdd = new List<string>();
				if (newCulture == null)
				{
					foreach (string lang in languages)
						toAdd.Add(lang);

					List<WiXLocalization> existingCultures = WiXModel.Languages.FindAll(delegate (WiXLocalization loc)
					{
						return loc != null;
					});
					if (existingCultures.Count > 0)
						foreach (WiXLocalization localization in existingCultures)
						{
							string localizationId = localization.Id;
							// Example: languages ["1033","1031"], currentLCID "1033", model
							// localizations "1033" and "1036". "1033" is dropped from toAdd,
							// "1036" is scheduled for removal, and toAdd ends as ["1031"].
							if (!languages.Contains(localizationId) && !localizationId.Equals(currentLCID)) // suppose current language was added
							{
								if (!ProjectUtilities.IsNeutralLCID(localizationId))
								{
									if (!toRemove.Contains(localizationId))
										toRemove.Add(localizationId); // something to remove
									checkLocUIFiles = true;
								}
							}
							else
								toAdd.Remove(localizationId);
						}
				}

				bool rescanModel = false;
				WiXEntity foundLocalization = null;

				if (checkLocUIFiles)
					try
					{
						// something not consistent
						#region Remove redundant loc files
						foreach (string lang in toRemove)
						{
							// The localization to remove is found by its Language attribute. Its
							// owner's source file is deleted only if it appears in AllWiXFiles and
							// has a project item.
							foundLocalization = WiXModel.Languages.Find(delegate (WiXLocalization entity)
							{
								return entity != null && entity.GetAttributeValue("Language") == lang;
							});
							if (foundLocalization != null && foundLocalization.Owner != null)
							{
								string theFileToBeRemoved = (foundLocalization.Owner as WiXProjectItem).SourceFile;
								foreach (WiXFileDescriptor wfd in AllWiXFiles.Values)
								{
									if (wfd.FilePath.Equals(theFileToBeRemoved, StringComparison.OrdinalIgnoreCase))
									{
										ProjectItem pi = ProjectUtilities.GetProjectItemByPath(theFileToBeRemoved, VsProject.ProjectItems);
										if (pi == null)
											break;
										pi.Delete();
										rescanModel = true;
										break;
									}
								}
							}
						}
						#endregion
					}
					finally
					{
						// Reset in finally so the flag clears even when a deletion throws; having
						// no catch here, such an exception still propagates to the caller.
						checkSupportedLanguages = false;
					}

				#region Add some localization files
				foreach (string lang in toAdd)
				{
					foundLocalization = WiXModel.Languages.Find(delegate (WiXLocalization entity)
					{
						return entity != null && entity.GetAttributeValue("Language") == lang;
					});
					if (foundLocalization == null)
					{
						// The new file is named StandardUI_ plus the culture name that
						// VSDialogBase.GetCultureByLCID returns for lang, plus ".wxl". It is added
						// only when no localization with that Language is in the model.
						string cultName = VSDialogBase.GetCultureByLCID(lang);
						string fileName = "StandardUI_" + cultName + ".wxl";
						WiXLocalization loc = VSDialogBase.AddStandardUILocProjectItem(WiXModel, WiXModel.Namespace, fileName, VSDialogBase.GetCultureInfoByLCID(lang), VSDialogBase.IsLCIDSupported(lang));
						if (loc != null)
						{
							rescanModel = true;
						}
					}
				}
				// Whichever branch ran, a neutral localization must exist; if none is found,
				// StandardUI_neutral.wxl is added using LCID "0".
				foundLocalization = WiXModel.Languages.Find(delegate (WiXLocalization entity)
				{
					return entity != null && ProjectUtilities.IsNeutralLCID(entity.GetAttributeValue("Language"));
				});
				if (foundLocalization == null)
				{
					string cultName = "neutral"; // neutrals --> "0","","neutral","zh","iv","x-iv-mathan","x-iv-olam","x-iv-temp"
					string fileName = "StandardUI_" + cultName + ".wxl";
					WiXLocalization loc = VSDialogBase.AddStandardUILocProjectItem(WiXModel, WiXModel.Namespace, fileName, VSDialogBase.GetCultureInfoByLCID("0"), false);
					if (loc != null)
					{
						rescanModel = true;
					}
				}
				// The model is reparsed only when a file was deleted or added, with forceParse
				// passed through.
				if (rescanModel)
					ParseXML(forceParse);
				#endregion
            }
		}

		/// <summary>
		/// Shows the frame of the pane saved in initiallyActivePane again. The field is cleared in
		/// finally, so each saved pane is reshown at most once, even if Show throws.
		/// </summary>
		internal void ActivateWiXDesignerIfAny()
		{
			if (initiallyActivePane != null)
			{
				try
				{
					IVsWindowFrame paneBeingClosed = (IVsWindowFrame)initiallyActivePane.Frame;
					if (paneBeingClosed != null)
						paneBeingClosed.Show();
				}
				finally
				{
					initiallyActivePane = null;
				}
			}
		}

		/// <summary>
		/// Returns the evaluated value through GetPropertyValue, or an empty string when the build
		/// project cannot be reached. Unlike the other methods, this one has no try/catch, so
		/// reflection errors reach the caller.
		/// </summary>
		internal string GetBuildProjectProperty(string propertyName)
		{
			object vsProjObj = VsProject.Object;
			PropertyInfo buildProjProp = vsProjObj.GetType().GetProperty("BuildProject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if (buildProjProp != null)
			{
				object buildProjObj = buildProjProp.GetValue(vsProjObj, null);
				if (buildProjObj is Microsoft.Build.Evaluation.Project)
				{
					Microsoft.Build.Evaluation.Project buildProj = (Microsoft.Build.Evaluation.Project)buildProjObj;
					return buildProj.GetPropertyValue(propertyName);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Toggles Browsable on the proxy descriptor named propName, then refreshes the properties
		/// object so property grids pick up the change.
		/// </summary>
		internal void SetDynamicPropertyVisible(string propName, bool state)
		{
			if (ProjectProperties.WiXPropertiesObject != null)
			{
				DesignTime.TypeDescriptor td = DesignTime.TypeDescriptor.GetTypeDescriptor(ProjectProperties.WiXPropertiesObject);
				if (td != null)
				{
					// A missing or non-proxy descriptor fails the is test and is left alone, but
					// the Refresh below still runs.
					PropertyDescriptor pd = td.GetProperties()[propName];
					if (pd is ProxyPropertyDescriptor)
						(pd as ProxyPropertyDescriptor).Browsable = state;
				}
				System.ComponentModel.TypeDescriptor.Refresh(ProjectProperties.WiXPropertiesObject);
			}
		}

		#endregion Methods
	}

	#endregion VsWiXProject
}
