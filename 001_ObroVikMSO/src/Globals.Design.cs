namespace ObroVik.MSO
{
    /// <summary>The helpers of the designers, under the names they call them by.</summary>
    internal static partial class Globals
    {
        internal static bool CompareADXStrings(string value1, string value2)
        {
            return ObroVik.Projects.Common.Utilities.CompareADXStrings(value1, value2);
        }

        internal static int IndexOfADXString(string source, string value)
        {
            return ObroVik.Projects.Common.Utilities.IndexOfADXString(source, value);
        }
    }
}
