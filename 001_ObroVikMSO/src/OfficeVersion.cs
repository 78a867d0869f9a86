namespace ObroVik.Projects.Common
{
    /// <summary>Major version numbers of the Office hosts.</summary>
    public enum OfficeVersion
    {
        ov2007 = 12,
        ov2010 = 14
    }
}
