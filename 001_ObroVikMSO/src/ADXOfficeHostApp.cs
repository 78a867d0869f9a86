using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The Office applications a module can be loaded by, one bit each (1 to 2048); the bit's
    /// position indexes the host tables of ADXConstants.
    /// </summary>
    [Flags, ComVisible(false)]
    public enum ADXOfficeHostApp
    {
        ohaExcel = 1,
        ohaWord = 2,
        ohaOutlook = 4,
        ohaPowerPoint = 8,
        ohaAccess = 16,
        ohaMSProject = 32,
        ohaFrontPage = 64,
        ohaMapPoint = 128,
        ohaVisio = 256,
        ohaPublisher = 512,
        ohaInfoPath = 1024,
        ohaOneNote = 2048
    }

    /// <summary>The registry view a key is opened in.</summary>
    [ComVisible(false)]
    public enum ADXTargetRegistryHive
    {
        trh32Bits = 0,
        trh64Bits = 1
    }

    /// <summary>The LoadBehavior value Office reads from the add-in key (3: load at startup).</summary>
    [ComVisible(false)]
    public enum ADXLoadBehavior
    {
        lbLoadAtStartup = 3
    }

    /// <summary>How the loader starts the module; the name is written as ADXStartMode.</summary>
    [ComVisible(false)]
    public enum ADXStartMode
    {
        smStartup = 0
    }
}
