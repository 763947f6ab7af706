using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the Runbooks object.
    /// </summary>
    public interface IRunbooks
    {
        /// <summary>
        /// A runbook is identified by application, object name, object type and category together.
        /// </summary>
        RunbookData Item(string appName, string objectName, string objectType, string category);

        void Delete(RunbookData runbookData);
        void Add(RunbookData runbookData);
        void Update(RunbookData runbookData);
        /// <summary>
        /// Returns the runbook categories defined for the application.
        /// </summary>
        string[] Categories(string appName);
    }
}
