/*
 * Declares the severity levels for build messages and the delegate types for events raised around
 * errors, parsing, builds and file changes. Build messages carry text plus a level. The
 * per-project-configuration begin and done events pass the project, configuration, platform and
 * solution configuration; the done event also reports success.
 */
using System;
using ObroVik.Installer.Prerequisites;

namespace ObroVik.Installer.Prerequisites
{
  internal enum BuildErrorLevel : int
  {
    None = 0,
    Warning = 1,
    BuildError = 2
  }

  internal delegate void BuildMessageEventHandler(string message, BuildErrorLevel ErrorLevel);
}

namespace ObroVik.Installer.WiXDesigner
{
	internal delegate void EmptyEvent();
	/// <summary>
	/// The handler can set cancelErrorView through the ref parameter, and the raising code then
	/// sees that value.
	/// </summary>
	internal delegate void BeforeShowErrorEventHandler(Exception error, ref bool cancelErrorView);
	internal delegate void BeforeParseEventHandler();
	internal delegate void AfterParseEventHandler();
	
	internal delegate void BuildNotificationEventHandler();
	internal delegate void BuildProjConfigBegin_EventHandler(string Project, string ProjectConfig, string Platform, string SolutionConfig);
	internal delegate void BuildProjConfigDone_EventHandler(string Project, string ProjectConfig, string Platform, string SolutionConfig, bool Success);
	internal delegate void FileAddedEventHandler(string filePath);
	internal delegate void FileRemovedEventHandler(string filePath);	
}
