namespace ObroVik.Projects.Common
{
    /// <summary>
    /// Host tables indexed by Utilities.IndexOfApp, the bit position of an ADXOfficeHostApp value
    /// (Excel 0, Word 1, Outlook 2, PowerPoint 3, Access 4, Project 5, FrontPage 6, MapPoint 7,
    /// Visio 8, Publisher 9, InfoPath 10, OneNote 11).
    /// </summary>
    public static partial class ADXConstants
    {
        /// <summary>The host's key under Software\Microsoft\Office (MapPoint and Visio: Software\Microsoft).</summary>
        public static readonly string[] adxOfficeAppKeys = new string[] {
            "Excel", "Word", "Outlook", "PowerPoint", "Access", "MS Project",
            "FrontPage", "MapPoint", "Visio", "Publisher", "InfoPath", "OneNote" };

        public static readonly string[] adxOfficeAppNames = new string[] {
            "Microsoft Excel", "Microsoft Word", "Microsoft Outlook", "Microsoft PowerPoint", "Microsoft Access", "Microsoft Project",
            "Microsoft FrontPage", "Microsoft MapPoint", "Microsoft Visio", "Microsoft Publisher", "Microsoft InfoPath", "Microsoft OneNote" };

        public static readonly string[] adxOfficeProcessNames = new string[] {
            "excel", "winword", "outlook", "powerpnt", "msaccess", "winproj",
            "frontpg", "mappoint", "visio", "mspub", "infopath", "onenote" };

        /// <summary>Indexed by ADXStartMode.</summary>
        public static readonly string[] adxStartModeNames = new string[] { "STARTUP" };
    }
}
