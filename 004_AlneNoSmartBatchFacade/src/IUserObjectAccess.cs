/*
 * Declares per-user object access records keyed by application, domain and user. Queries return
 * SortedList results, optionally filtered by object type or limited to files. Entries are added in
 * bulk from an ArrayList or one UserObjectAccessData at a time.
 */
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the UserObjectAccess object.
    /// </summary>
    public interface IUserObjectAccess
    {
        SortedList Items(string appName, string domainName, string user);
        SortedList ItemsByType(string appName, string domainName, string user, string objectType);
        SortedList GetFilesForUser(string appName, string domainName, string user);

        /// <summary>
        /// Item and Delete take an ObjectTypes value, while ItemsByType takes the object type as a
        /// string.
        /// </summary>
        UserObjectAccessData Item(string appName, string domainName, string user, ObjectTypes objectType, string objectName);

        void Delete(string appName, ObjectTypes objectType, string domainName, string user);
        void Add(ArrayList list);
        void AddUserObjectObject(UserObjectAccessData userObjectAccessData);
        void DeleteUserObjectObject(UserObjectAccessData userObjectAccessData);
    }
}
