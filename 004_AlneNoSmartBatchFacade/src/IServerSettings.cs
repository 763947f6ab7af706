using System;
using System.ServiceProcess;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the ServerSettings object.
    /// </summary>
    public interface IServerSettings
    {
        ServerData Item();

        void Update(ServerData serverData);

        /// <summary>
        /// Returns a char array rather than a bool.
        /// </summary>
        char[] Ping();

        bool Connect();

        /// <summary>
        /// This method is used to verify that the current user
        /// has the specified permissions.
        /// </summary>
        /// <param name="userRole">The SmartBatch UserRole to check.</param>
        /// <returns>Whether the user has the specified permission.</returns>
        bool CheckRole(UserRoles[] userRole);

        bool Disconnect();

        SortedList DomainComputers(string domain);

        /// <summary>
        /// These calls clear server-side queues and statistics.
        /// </summary>
        void DeleteESResponseQueue();
        void DeleteRAQueue();
        SortedList GetStats();
        void UpdateStats(RAServerData rasd);
        void DeleteStats();
        /// <summary>
        /// checkService and checkPing choose which checks run; sendTimeout bounds the check and the
        /// credentials are used for remote access.
        /// </summary>
        SortedList StatusServerList(string appName, bool checkService, int sendTimeout, bool checkPing, string user, string password, string domain);
        /// <summary>
        /// Returns success; message is filled by reference with the outcome text.
        /// </summary>
        bool StartService(string name, ref string message);
        bool StopService(string name, ref string message);
        bool PauseService(string name, ref string message);
        bool ContinueService(string name, ref string message);
        /// <summary>
        /// Returns the server's clock, which may differ from the client's.
        /// </summary>
        DateTime GetServerDateTime();

        /// <summary>
        /// Gathers dashboard figures for the range from startDate to endDate.
        /// </summary>
        DashboardData DashboardInfo(DateTime startDate, System.DateTime endDate);
        SortedList HistoryCountsByMonth();
        SortedList AuditInfoCountsByMonth();
    }
}
