namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Actions that can be performed on a scheduled object.
    /// </summary>
    public enum ObjectAction
    {
        /// <summary>
        /// Values are fixed integers; keep them stable if they are stored or sent between
        /// processes.
        /// </summary>
        Execute = 0,
        Hold = 1,
        ExecuteOverrideDependenies = 2,
        Remove = 3,
        ResumeFromHold = 4
    }
}
