using System;

namespace ObroVik.Projects.Common
{
    /// <summary>The toolbox bitmaps of a component, for the Visual Studio versions in turn.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ADXToolBoxItemAttribute : Attribute
    {
        private readonly Type type;
        private readonly string[] bitmaps;

        public ADXToolBoxItemAttribute(Type type, params string[] bitmaps)
        {
            this.type = type;
            this.bitmaps = bitmaps;
        }

        public Type Type
        {
            get { return type; }
        }

        public string[] Bitmaps
        {
            get { return bitmaps; }
        }
    }
}
