namespace ObroVik.Projects.Common
{
    public static partial class ADXConstants
    {
        /// <summary>The ProgID of the host's application class.</summary>
        public static readonly string[] adxOfficeProgIDs = new string[] {
            "Excel.Application", "Word.Application", "Outlook.Application", "PowerPoint.Application", "Access.Application", "MSProject.Application",
            "FrontPage.Application", "MapPoint.Application", "Visio.Application", "Publisher.Application", "InfoPath.Application", "OneNote.Application" };
    }
}
