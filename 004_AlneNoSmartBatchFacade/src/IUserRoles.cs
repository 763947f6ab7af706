using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the UserRoles object.
    /// </summary>
    public interface IUserRoles
	{
        SortedList Items();
        UserRoleData Item(string domainName, string userName, string roleName);

        /// <summary>
        /// Checks the SecurityRoles role for a bare user name, with no domain.
        /// </summary>
        bool IsInRole(string user, SecurityRoles role);
        /// <summary>
        /// Takes IData, so the argument type is not checked at compile time.
        /// </summary>
        void Delete(IData userRoleData);
        void Add(IData userRoleData);
    }
}
