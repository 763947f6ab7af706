namespace AlneNo.SmartBatch.DatabaseMigration.Properties
{
    /// <summary>
    /// The images of the buttons, read from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("AlneNo.SmartBatch.DatabaseMigration.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap CopyHS
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("CopyHS"); }
        }

        internal static global::System.Drawing.Bitmap REFRESH
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("REFRESH"); }
        }
    }
}
