using System;
using System.Collections.Generic;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The special folders that the File System view can add. Each name is the Windows Installer
    /// property (the Id of the WiX Directory element) of that folder; GAC is the designer's own
    /// folder for assemblies installed into the global assembly cache.
    /// </summary>
    internal enum SpecialFolderType : int
    {
        AppDataFolder,
        CommonAppDataFolder,
        CommonFiles64Folder,
        CommonFilesFolder,
        DesktopFolder,
        FavoritesFolder,
        FontsFolder,
        GAC,
        MergeRedirectFolder,
        PersonalFolder,
        ProgramFiles64Folder,
        ProgramFilesFolder,
        ProgramMenuFolder,
        SendToFolder,
        StartMenuFolder,
        StartupFolder,
        System64Folder,
        SystemFolder,
        TempFolder,
        TemplateFolder,
        WindowsFolder
    }

    /// <summary>
    /// Project output groups, named as heat.exe names them (-pog). Undefined is the zero value
    /// that an unknown name keeps; None means that no group was chosen.
    /// </summary>
    internal enum OutputGroup : int
    {
        Undefined = 0,
        None,
        Binaries,
        Symbols,
        Sources,
        Content,
        Satellites,
        Documents
    }

    /// <summary>
    /// The properties that a project output group carries in the reference's output XML file.
    /// </summary>
    internal enum OutputGroupProperties : int
    {
        Compressed,
        Condition,
        DirectoryID,
        DiskId,
        FileTypes,
        HKCUKey,
        Hidden,
        IsInGAC,
        KeyPath,
        Permanent,
        ReadOnly,
        Register,
        RegisterForCOM,
        SharedLegacy,
        System,
        Transitive,
        TrueType,
        Vital
    }

    /// <summary>
    /// Values of the Package element's Platforms attribute.
    /// </summary>
    internal enum WiXSupportedPlatforms : int
    {
        None = 0,
        x86,
        ia64,
        x64,
        arm,
        intel,
        intel64
    }

    /// <summary>
    /// The kind of installer the project's sources build: a Product (.msi) or a Module (.msm).
    /// </summary>
    internal enum WiXProjectType : int
    {
        Unknown = 0,
        Product,
        Module
    }

    internal enum RootRegistryEntries : int
    {
        vsdrrHKLM = 0,
        vsdrrHKCU,
        vsdrrHKCR,
        vsdrrHKU
    }

    internal enum VSRegistryValueType : int
    {
        vsdrvtString = 0,
        vsdrvtInteger,
        vsdrvtBinary,
        vsdrvtExpandString,
        vsdrvtMultiString
    }

    /// <summary>
    /// Indices of the shell's colours for IVsUIShell2.GetVSSysColorEx (__VSSYSCOLOREX).
    /// </summary>
    internal enum VsSysColors : int
    {
        TOOLWINDOW_TEXT = -6
    }

    internal delegate void ViewXmlModelChangedEventHandler(int paneID, Dictionary<string, XmlDocument> documents);
    internal delegate void ToolWindowCreatedEventHandler(int paneId, int x, int y, int cx, int cy);
    internal delegate void ToolWindowBeforeCloseEventHandler(int paneId, bool userAction);
    internal delegate void ThemeChangedEventHandler();
}
