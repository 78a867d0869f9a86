namespace ObroVik.Installer.WiXDesigner
{
    /// <summary>
    /// The designer's resources (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("ObroVik.Installer.WiXDesigner.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// The undo description of the XML editor's reformat.
        /// </summary>
        internal static string ReformatBuffer
        {
            get { return ResourceManager.GetString("ReformatBuffer"); }
        }

        /// <summary>
        /// The web setup's custom action library (32-bit).
        /// </summary>
        internal static byte[] adxdpca
        {
            get { return (byte[])ResourceManager.GetObject("adxdpca"); }
        }

        /// <summary>
        /// The web setup's custom action library (64-bit).
        /// </summary>
        internal static byte[] adxdpca64
        {
            get { return (byte[])ResourceManager.GetObject("adxdpca64"); }
        }
    }
}
