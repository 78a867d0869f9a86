/*
 * Opens a read-only dependencies dialog from the designer's property grid. EditValue picks a
 * branch by the type of the object being edited. Project outputs ask their referenced project for
 * dependency paths, assemblies are scanned on disk for referenced files, and merge modules are
 * read through MsiHelper. Each branch builds parallel arrays of names and versions, passes them to
 * FormDependenciesOutputs, and shows the form through ShowForm. It then returns the property's
 * current value unchanged, so the dialog never edits anything.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ObroVik.Installer.WiXDesigner
{
	internal class DependenciesPropertyEditor : ObjectSelectorEditor
	{
		#region constructors

		public DependenciesPropertyEditor() : base() {}

		#endregion

		#region ObjectSelectorEditor overrides

		/// <summary>
		/// Modal makes the property grid show an ellipsis button that calls EditValue, instead of a
		/// drop-down list.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		#endregion

		#region UITypeEditor overrides
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context.Instance is VSProjectOutputVDProj)
			{
				// For project outputs the property holds a string array. When it is null, no
				// dialog is shown.
				string[] oldValue = (string[])context.PropertyDescriptor.GetValue(context.Instance);
				
				if (oldValue != null)
				{
					VSProjectOutputVDProj output = context.Instance as VSProjectOutputVDProj;
					if (output != null)
					{
						string[] deps = null;
						string[] versions = null;

						if ( output.ReferenceDescriptor != null && 
							output.ReferenceDescriptor.ReferencedProject != null)
						{
							deps = output.ReferenceDescriptor.ReferencedProject.Dependencies(output.Group);
						}
						
						if (deps != null && deps.Length > 0)
						{
							// versions stays index-aligned with deps. An entry that cannot be
							// resolved keeps an empty version.
							versions = new string[deps.Length];
							for (int i = 0; i < deps.Length; i++)
							{
								versions[i] = string.Empty;

								string path = deps[i];
								// path can be absolute or relative
								if (File.Exists(path))
								{
									// An existing path is shortened to its file name without
									// extension, with the file's version resource as its version.
									deps[i] = Path.GetFileNameWithoutExtension(path);
									versions[i] = FileVersionInfo.GetVersionInfo(path).FileVersion;
								}
								else
								{
									try
									{
										// can it be a full path?
										Uri uri = new Uri(path);
										deps[i] = Path.GetFileNameWithoutExtension(uri.LocalPath);
										versions[i] = FileVersionInfo.GetVersionInfo(uri.LocalPath).FileVersion;
										// With no version available, the full local path is shown
										// instead of the bare name.
										if (string.IsNullOrEmpty(versions[i]))
										{
											deps[i] = uri.LocalPath;
										}
									}
									catch {}
								}
							}
						}

						FormDependenciesOutputs form = new FormDependenciesOutputs();						
						form.Initialize(output.Name, deps, versions);

						this.ShowForm(provider, form);

						// Forms shown with ShowDialog are not disposed when they close, so the
						// form is disposed here.
						form.Dispose();	
					}
				}				
				return oldValue;
			}

			if (context.Instance is VSAssembly)
			{
				// Assemblies and merge modules hold their dependencies as a List<string>.
				List<string> oldValue = (List<string>)context.PropertyDescriptor.GetValue(context.Instance);
				
				if (oldValue != null)
				{
					VSAssembly assembly = context.Instance as VSAssembly;
					if (assembly != null)
					{
						string[] dependencies = null;
						string[] versions = null;
						
						// Without the built file there is nothing to scan, so no dialog is shown.
						if ( ! File.Exists(assembly.SourcePath))
						{
							// assembly is not yet built
							return oldValue;
						}

						try
						{
							string fileNames = string.Empty;
							// The scanner returns the dependency paths as one semicolon-separated
							// string. An empty result leaves both arrays null.
							DependencyScanner.GetAssemblyDependencies(assembly.SourcePath, ref fileNames);
							if (!string.IsNullOrEmpty(fileNames))
							{
								dependencies = fileNames.Split(new char[] {';'});
								versions = new string[dependencies.Length];
								for (int i = 0; i < dependencies.Length; i++)
								{
									// The version is read before the path is shortened, because
									// CheckAssemblyVersion needs the full path.
									versions[i] = CheckAssemblyVersion(dependencies[i]);
									dependencies[i] = Path.GetFileNameWithoutExtension(dependencies[i]);
								}
							}
						}
						catch
						{
							// Any failure while scanning returns quietly without showing a dialog.
							return oldValue;
						}

						FormDependenciesOutputs form = new FormDependenciesOutputs();

						form.Initialize(assembly.TargetName, dependencies, versions);
						
						this.ShowForm(provider, form);

						form.Dispose();
					}
				}				
				return oldValue;
			}

			if (context.Instance is VSMergeModule || context.Instance is VSMergeModuleReference)
			{
				List<string> oldValue = (List<string>)context.PropertyDescriptor.GetValue(context.Instance);
				
				if (oldValue != null)
				{
					string[] dependencies = null;
					string[] versions = null;
					string sourcePath = string.Empty;
					string projectName = string.Empty;

					if (context.Instance is VSMergeModule)
					{
						sourcePath = (context.Instance as VSMergeModule).SourcePath;
						projectName = (context.Instance as VSMergeModule).Name;
					}
					else if (context.Instance is VSMergeModuleReference)
					{
						sourcePath = (context.Instance as VSMergeModuleReference).SourcePath;
						projectName = (context.Instance as VSMergeModuleReference).Name;
					}

					List<ModuleDependency> dependencyList = null;

					// A missing source path leaves dependencyList null, so the dialog opens with
					// null arrays.
					if (!string.IsNullOrEmpty(sourcePath))
					{						
						using (MsiHelper helper = new MsiHelper())
						{
							dependencyList = helper.GetModuleDependencies(sourcePath);
						}
					}
					
					if(dependencyList != null)
					{
						dependencies = new string[dependencyList.Count];
						versions = new string[dependencyList.Count];

						using (MsiHelper helper = new MsiHelper())
						{							
							for (int i = 0; i < dependencyList.Count; i++)
							{
								string requiredPath = dependencyList[i].Path;
								// A dependency with no recorded path is looked up as a standard
								// merge module by its required ID, language and version.
								if (string.IsNullOrEmpty(requiredPath))
								{
									requiredPath = helper.FindStandardMSM(dependencyList[i].RequiredID,	dependencyList[i].RequiredLanguage, dependencyList[i].RequiredVersion );
								}

								if (!string.IsNullOrEmpty(requiredPath))
								{
									dependencies[i] = Path.GetFileName(requiredPath);
								}
								else
								{
									// When no file is found, the required ID is shown as the name.
									dependencies[i] = dependencyList[i].RequiredID;
								}

								versions[i] = dependencyList[i].RequiredVersion;
							}
						}
					}

					FormDependenciesOutputs form = new FormDependenciesOutputs();

					form.Initialize(projectName, dependencies, versions);

					this.ShowForm(provider, form);

					form.Dispose();
				}				
				return oldValue;
			}
			
			// Any other object type gets null back.
			return null;			
		}		
		
		#endregion

		#region private implementation

		/// <summary>
		/// Prefers the host's IUIService so the designer owns the dialog, and falls back to a plain
		/// modal ShowDialog when that service is not offered. Every caller ignores the result.
		/// </summary>
		private DialogResult ShowForm(IServiceProvider provider, Form form)
		{
			IUIService service1 = (IUIService)provider.GetService(typeof(IUIService));
			
			if (service1 != null)
			{
				return service1.ShowDialog(form);
			}

			return form.ShowDialog();
		}

        /// <summary>
        /// Returns the version from the file's assembly manifest, or an empty string when the file
        /// cannot be read as a managed assembly.
        /// </summary>
        private string CheckAssemblyVersion(string filePath)
		{
			try
			{
				AssemblyName asmName = AssemblyName.GetAssemblyName(filePath);
				return asmName.Version.ToString();
			}
			catch
			{}

			return string.Empty;
		}
	
		#endregion
	}
}
