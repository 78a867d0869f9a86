using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>What the updater needs to know about the version to install.</summary>
    [ComVisible(false)]
    public class ADXClickTwiceVersionInfo
    {
        public string Content { get; set; }
        public string Edition { get; set; }
        public string InstallationUrl { get; set; }
        public string Language { get; set; }
        public string MSIComponent { get; set; }
        public string ProductCode { get; set; }
        public string SupportedLanguages { get; set; }
        public string UpdateType { get; set; }
        public string Version { get; set; }
    }

    /// <summary>Why the updater did not install a version.</summary>
    [ComVisible(false)]
    public enum ADXClickTwiceUpdateCancelledReasons
    {
        Unknown = 0,
        CancelledByUser = 1
    }
}
