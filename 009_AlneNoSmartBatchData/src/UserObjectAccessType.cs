namespace AlneNo.SmartBatch.Data {
    /// <summary>
    /// Defines how the system will execute a UserObject.
    /// </summary>
    public enum UserObjectAccessType {
        /// <summary>
        /// Open the file using the default shell process
        /// </summary>
        File = 0,
        /// <summary>
        /// Open all files in a specified folder using the default shell proecess
        /// </summary>
        Folder = 1,
        /// <summary>
        /// Open a crystal report
        /// </summary>
        CrystalReport = 2,
        /// <summary>
        /// Open a sql server report
        /// </summary>
        SQLServerReport = 3
    }
}
