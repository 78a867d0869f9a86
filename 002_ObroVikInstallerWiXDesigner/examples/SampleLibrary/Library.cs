/*
 * Exposes a constant library name, "Sample", through a static property.
 */
namespace SampleLibrary
{
    public static class Library
    {
        public static string Name { get { return "Sample"; } }
    }
}
