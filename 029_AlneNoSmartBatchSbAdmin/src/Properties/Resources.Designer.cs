namespace AlneNo.SmartBatch.SbAdmin.Properties
{
    /// <summary>
    /// The menu images of the main window.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("AlneNo.SmartBatch.SbAdmin.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Connect
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Connect", resourceCulture); }
        }

        internal static System.Drawing.Bitmap dbsm
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dbsm", resourceCulture); }
        }

        internal static System.Drawing.Bitmap services
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("services", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ExitX
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ExitX", resourceCulture); }
        }

        internal static System.Drawing.Bitmap tv16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("tv16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ReportView
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ReportView", resourceCulture); }
        }

        internal static System.Drawing.Bitmap properties16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("properties16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap History16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("History16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Status16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Status16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Notify16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Notify16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Security16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Security16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Runbook16Red
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Runbook16Red", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Help16
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Help16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap FOLDER04
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("FOLDER04", resourceCulture); }
        }

        internal static System.Drawing.Bitmap SearchW
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SearchW", resourceCulture); }
        }

        internal static System.Drawing.Bitmap W95MBX04
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("W95MBX04", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Web
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Web", resourceCulture); }
        }
    }
}
