/*
 * Exposes user-to-role assignments to remote callers. The readers accept any role and query the
 * shared UserRoleListManager instance. Add and Delete require administrators or operators. Each
 * validates the user, domain and role names, stamps ModUser when it is empty, writes through
 * UserRoleWriter, reloads the application's users through Authorize.RefreshAppUsers, and then
 * writes an audit entry under the application name "Default".
 */
using System;
using System.Threading;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Remoting.Lifetime;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    public class UserRoles : MarshalByRefObject, IUserRoles
    {
        // Services
        #region Services
        ArrayList errors = new ArrayList();
        /// <summary>
        /// Returning null gives the remoted instance an infinite lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        /// <summary>
        /// Items method
        /// </summary>
        /// <returns>SortedList</returns>
        public SortedList Items()
        {
            Authorize.CheckSecurity( Roles.All );
            // Returns the manager's own list object rather than a new one.
            return UserRoleListManager.Instance().UserRoleList;
        }
        /// <summary>
        /// IsInRole method
        /// </summary>
        /// <param name="user">string</param>
        /// <param name="role">SecurityRoles</param>
        /// <returns>bool</returns>
        public bool IsInRole( string user, SecurityRoles role )
        {
            Authorize.CheckSecurity( Roles.All );
            // The enum value is passed as its name, so SecurityRoles values must match the role
            // names the manager stores.
            return UserRoleListManager.Instance().IsInRole( user, role.ToString() );
        }
        /// <summary>
        /// Item method
        /// </summary>
        /// <param name="domainName">string</param>
        /// <param name="userName">string</param>
        /// <param name="roleName">string</param>
        /// <returns>UserRoleData</returns>
        public UserRoleData Item( string domainName, string userName, string roleName )
        {
            Authorize.CheckSecurity( Roles.All );
            // The key joins the three strings with no separator, so "DOM", "bob", "Admin" looks up
            // "DOMbobAdmin". A key that is not present gives null.
            return ((UserRoleData)UserRoleListManager.Instance().UserRoleList[domainName + userName + roleName]);
        }
        #endregion
        // IDisposable
        #region IDisposable Members
        /// <summary>
        /// Release the memory
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );// remove this instance from the finalization queue
        }
        /// <summary>
        /// Release the memory
        /// </summary>
        /// <param name="disposing">bool</param>
        protected virtual void Dispose( bool disposing )
        {
        }
        #endregion
        public void Add( IData userRoleData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
			UserRoleData userRole = (UserRoleData) userRoleData;
            this.Validate( userRole );
            UserRoleWriter.Write( userRole, true );
			// Users are reloaded right after the write so the new assignment counts in later
			// Authorize checks.
			Authorize.RefreshAppUsers();
            // The audit entry is filed under application "Default", with the role name added to
            // the object label.
            Audit.WriteToAudit( HistoryEvents.AuditAdd, "Default", userRole.UserName, "UserRole " + userRole.RoleName, userRole.ModUser );
		}
		public void Delete( IData userRoleData )
		{
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            UserRoleData userRole = (UserRoleData)userRoleData;
            this.DeleteValidate( userRole );
            UserRoleWriter.Delete( userRole );
			// Reloads users after the delete so the removed role no longer grants access.
			Authorize.RefreshAppUsers();
            Audit.WriteToAudit( HistoryEvents.AuditDelete, "Default", userRole.UserName, "UserRole " + userRole.RoleName, userRole.ModUser );
        }
        private void CheckUser( UserRoleData ud )
        {
            // ModUser is filled in only when null or empty. The cast throws InvalidCastException
            // when the thread principal is not a GenericPrincipal.
            if ( ud.ModUser == null || ud.ModUser.Length == 0 )
            {
                GenericPrincipal gp = (GenericPrincipal)Thread.CurrentPrincipal;
                ud.ModUser = gp.Identity.Name;
            }
        }
        private void DeleteValidate( IData userRoleData )
        {
            UserRoleData role  = (UserRoleData)userRoleData;

            UserRoleValidate val = new UserRoleValidate( errors );
            val.errors.Clear();
            // A delete needs the same three names as an add, since together they identify the
            // assignment.
            val.CheckUserName( role.UserName );
			val.CheckDomainName( role.DomainName );
			val.CheckRoleName( role.RoleName );

            if ( val.errors.Count != 0 )
            {
                throw new Validation( errors );
            }

            this.CheckUser( role );
		}
		/// <summary>
		/// Validate method
		/// </summary>
		/// <param name="userRoleData">UserRoleData</param>
		private void Validate( UserRoleData userRoleData )
		{
			// Validate
			errors.Clear();
			UserRoleValidate val = new UserRoleValidate( errors );
			val.CheckUserName( userRoleData.UserName );
			val.CheckDomainName( userRoleData.DomainName );
			val.CheckRoleName( userRoleData.RoleName );

			// Any failed check throws Validation before CheckUser runs, so ModUser is left
			// untouched.
			if ( val.errors.Count != 0 )
			{
				throw new Validation( errors );
			}

			this.CheckUser( userRoleData );
		}

        /// <summary>
        /// destructor
        /// </summary>
        ~UserRoles()
        {
            Dispose( false );
        }
    }
}
