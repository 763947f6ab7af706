using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Raised when a notification is added.
    /// </summary>
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);

    /// <summary>
    /// Interface that defines the required members for the Notifications object.
    /// </summary>
    public interface INotifications
	{
        /// <summary>
        /// Takes no application name, unlike the other members here.
        /// </summary>
        SortedList Items();
        void Delete(NotifyData notifyData);
        /// <summary>
        /// Removes every notification for the given application.
        /// </summary>
        void DeleteAll(string appName);
        void Add(NotifyData notifyData);

        event NotificationEventHandler newNotification;
    }
}
