using System;

namespace ObroVik.Deployment
{
    /// <summary>
    /// Registration settings a deployment tool sets before it registers a module: a timestamp that
    /// versions the ProgID, and whether the versioned ProgID gets a CLSID of its own.
    /// </summary>
    public static class ADXRegistrator
    {
        public static string Timestamp { get; set; }

        public static bool CreateUniqueCLSID { get; set; }

        public static Guid TimestampGUID { get; set; }
    }
}
