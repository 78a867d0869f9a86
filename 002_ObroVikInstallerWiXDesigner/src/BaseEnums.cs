/*
 * Declares the enumerations the designer uses to classify custom variables, dialogs (kind,
 * installation stage and scope), folder-browse options, application protection and directory
 * execute permissions. The numbers other code relies on are spelled out explicitly wherever a
 * member's value is written.
 */
namespace ObroVik.Installer.WiXDesigner
{
#region Enums
	internal enum CustomVariableType : int
	{
		VarDefine = 0,
		VarVariable = 1		
	}

	internal enum DialogStage : int
	{
    Undefined     = 0,
    Start         = 1,
		Progress      = 2,
    End           = 3
	}

	internal enum DialogScope : int
	{
    Undefined = 0,
    UserInstall = 1,
    AdministrativeInstall = 2
	}

	internal enum DialogType : int
	{
		/// <summary>
		/// No member here has an explicit value, so each takes its position from zero; inserting a
		/// member shifts the values of all members after it.
		/// </summary>
		Undefined,
		Custom,
		ConfirmInstallation,
		RadioButtons2,
		RadioButtons3,
		RadioButtons4,
		CheckBoxesA,
		CheckBoxesB,
		CheckBoxesC,
		CustomerInformation,
		TextBoxesA,
		TextBoxesB,
		TextBoxesC,
		Finished,
		InstallationFolder,
		LicenseAgreement,
		Progress,
		ReadMe,
		RegisterUser,
		Splash,
		Welcome,
		Empty,
    InstallationAddress
	}

	internal enum BrowseFlags : int
	{
		All = 0,
		UncOnly = 28,
		WebOnly = 10,
		NoFtp = 8
	}

	internal enum AppProtection : int
	{
		vsdapLow = 0,
		vsdapMedium = 1,
		vsdapHigh = 2
	}

  internal enum DirectoryExecutePermissions : int
  {
    vsdepNone,
    vsdepScriptsOnly,
    vsdepScriptsAndExecutables
  }
#endregion
}
