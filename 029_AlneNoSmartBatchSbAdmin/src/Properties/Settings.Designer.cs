namespace AlneNo.SmartBatch.SbAdmin.Properties
{
    /// <summary>
    /// The window positions and sizes kept in the user's settings file.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0, 0")]
        public System.Drawing.Point MainFormLocation
        {
            get { return (System.Drawing.Point)this["MainFormLocation"]; }
            set { this["MainFormLocation"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0, 0")]
        public System.Drawing.Size MainFormSize
        {
            get { return (System.Drawing.Size)this["MainFormSize"]; }
            set { this["MainFormSize"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("Normal")]
        public System.Windows.Forms.FormWindowState MainFormState
        {
            get { return (System.Windows.Forms.FormWindowState)this["MainFormState"]; }
            set { this["MainFormState"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("Normal")]
        public System.Windows.Forms.FormWindowState EditorFormState
        {
            get { return (System.Windows.Forms.FormWindowState)this["EditorFormState"]; }
            set { this["EditorFormState"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0, 0")]
        public System.Drawing.Size Size
        {
            get { return (System.Drawing.Size)this["Size"]; }
            set { this["Size"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0, 0")]
        public System.Drawing.Point Location
        {
            get { return (System.Drawing.Point)this["Location"]; }
            set { this["Location"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool BuildTabVisible
        {
            get { return (bool)this["BuildTabVisible"]; }
            set { this["BuildTabVisible"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("0, 0")]
        public System.Drawing.Size BuildTabSize
        {
            get { return (System.Drawing.Size)this["BuildTabSize"]; }
            set { this["BuildTabSize"] = value; }
        }
    }
}
