/*
 * Declares user and group management against a location string. Three queries return SortedList
 * results of groups, users or a group's members, and six methods add or delete users, groups and
 * memberships.
 */
using System.Collections;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the SecurityAccess object.
    /// </summary>
    public interface ISecurityAccess
	{
        SortedList GroupMembers(string location, string groupName);
        SortedList Groups(string location);
        SortedList Users(string location);

        void AddUser(string location, string userName, string description);
        void DeleteUser(string location, string userName);
        /// <summary>
        /// The membership methods call the group parameter roleName, while the group methods call
        /// it groupName.
        /// </summary>
        void AddUserToGroup(string location, string roleName, string userName);
        void DeleteUserFromGroup(string location, string roleName, string userName);
        void AddGroup(string location, string groupName, string description);
        void DeleteGroup(string location, string groupName);
    }
}
