using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the NotifyConfigs object.
    /// </summary>
    public interface INotifyConfigs
    {
        /// <summary>
        /// Each application has a single notification configuration, so lookup is by application
        /// name alone.
        /// </summary>
        NotifyConfigData Item(string appName);

        void Add(NotifyConfigData notifyConfigData);
        void Delete(NotifyConfigData notifyConfigData);
        void Update(NotifyConfigData notifyConfigData);
      }
}
