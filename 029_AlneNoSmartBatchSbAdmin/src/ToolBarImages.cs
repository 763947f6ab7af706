namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// Indexes of the main toolbar's items, in the designer's order.
    /// </summary>
    public enum ToolBarImages
    {
        iltbProperties = 5,
        iltbNew = 6,
        iltbDelete = 7,
        iltbRefresh = 8,
        iltbOperations = 10,
        iltbSteps = 11,
        iltbJobs = 12,
        iltbComputerGroups = 14,
        iltbDependencies = 16,
        iltbSchedules = 17,
        iltbParameters = 19,
        iltbParamGroups = 20,
        iltbStatus = 22,
        iltbHistory = 23,
        iltbOperators = 25,
        iltbAlertLists = 26,
        iltbSecurity = 28
    }
}
