using System;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SbAdmin
{
    /// <summary>
    /// The notification events of an application group.
    /// </summary>
    public class NotifyNode
    {
        private string appName;

        public NotifyNode(string appName)
        {
            this.appName = appName;
        }

        /// <summary>
        /// Deletes all notification events of the group on the server.
        /// </summary>
        public void DeleteAll()
        {
            StatusScheduleNode.FacadeClass<INotifications>(FacadeUrl.Notifications).DeleteAll(appName);
        }
    }
}
