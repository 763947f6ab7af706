/*
 * Exposes user profiles to remote callers. The readers accept any role and return what the shared
 * UserProfileListManager instance gives back. Add, Delete and Update require administrators or
 * operators. Each of them validates the account name, stamps ModUser from the current principal
 * when it is empty, writes through UserProfileWriter, and then records an audit entry. Update also
 * reads the stored profile before the write so the audit can compare the old values with the new
 * ones.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Collections;
using System.Runtime.Remoting.Lifetime;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    public class UserProfiles : MarshalByRefObject, IUserProfiles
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
        /// <param name="appName">string</param>
        /// <returns>SortedList</returns>
        public SortedList Items( string appName )
        {
            Authorize.CheckSecurity( Roles.All );
            // The manager is reached without an application argument; the application is passed
            // only to Items.
            return UserProfileListManager.Instance().Items( appName );
        }
        /// <summary>
        /// Items method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="accountType">AccountTypes</param>
        /// <returns>SortedList</returns>
        public SortedList Items( string appName, AccountTypes accountType )
        {
            Authorize.CheckSecurity( Roles.All );
            // Same as the overload above, narrowed to one AccountTypes value.
            return UserProfileListManager.Instance().Items( appName, accountType );
        }
        /// <summary>
        /// Item method
        /// </summary>
        /// <param name="appName">string</param>
        /// <param name="domainName">string</param>
        /// <param name="userName">string</param>
        /// <param name="accountType">AccountTypes</param>
        /// <returns>UserProfileData</returns>
        public UserProfileData Item( string appName, string domainName, string userName, AccountTypes accountType )
        {
            Authorize.CheckSecurity( Roles.All );
            // The profile is chosen by application, domain, user name and account type together.
            return UserProfileListManager.Instance().Item( appName, domainName, userName, accountType );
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
        // Validate
        #region Validate
        /// <summary>
        /// CheckUser method
        /// </summary>
        /// <param name="userProfileData">UserProfileData</param>
        private void CheckUser( UserProfileData userProfileData )
        {
            // ModUser is filled in only when null or empty. The cast throws InvalidCastException
            // when the thread principal is not a GenericPrincipal.
            if ( userProfileData.ModUser == null || userProfileData.ModUser.Length == 0 )
            {
                GenericPrincipal gp = (GenericPrincipal)Thread.CurrentPrincipal;
                userProfileData.ModUser = gp.Identity.Name;
            }
        }
        public void Add( IData userProfileData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            // Validation runs before the write, and it may set ModUser, which the audit entry then
            // uses.
            this.Validate( (UserProfileData) userProfileData );
            UserProfileData up = (UserProfileData)userProfileData;
            UserProfileWriter.Write( up, true );
            // The audit entry is written only after the writer has returned without an exception.
            Audit.WriteToAudit( HistoryEvents.AuditAdd, up.AppName, up.Account, "UserProfile", up.ModUser );
        }
        public void Delete( IData userProfileData )
        {
            // Authorize the user
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            UserProfileData up = (UserProfileData)userProfileData;
            // Checks the account name and stamps ModUser before the delete is written and audited.
            this.DeleteValidate( up );
            UserProfileWriter.Delete( up );
            Audit.WriteToAudit( HistoryEvents.AuditDelete, up.AppName, up.Account, "UserProfile", up.ModUser );
        }
        public void Update( IData userProfileData )
        {
            Authorize.CheckSecurity( new string[] { Roles.Administrators, Roles.Operators } );
            UserProfileData up = (UserProfileData)userProfileData;
            // The stored copy is read with AccountTypes.User whatever account type the incoming
            // profile has. The read must come before the write, or the audit would compare the new
            // values with themselves.
            this.Validate( up );
            // Read the User Profile for change history and comparison
            UserProfileData up2 = UserProfileReader.ReadExactType( up.AppName, up.DomainName, up.Account, AccountTypes.User );

            // Write the User Profile
            UserProfileWriter.Write( up, false );
            // Hands the stored copy and the new profile to the audit so it can compare them.
            Audit.WriteAuditChange( FacadeUrl.UserProfiles, up2, up );
        }
        private void DeleteValidate( IData userProfileData )
        {
            UserProfileData profile = (UserProfileData)userProfileData;

            // Builds the validator on the instance's errors list, shared by all calls on this
            // instance, and clears it through val.errors.
            UserProfileValidate val = new UserProfileValidate( errors );
            val.errors.Clear();
            // Only the Account name is checked before a delete.
            val.CheckName( profile.Account );

            if ( val.errors.Count != 0 )
            {
                throw new Validation( errors );
            }

            this.CheckUser( profile );
        }
        /// <summary>
        /// Validate method
        /// </summary>
        /// <param name="userProfile">UserProfileData</param>
        private void Validate( UserProfileData userProfile )
        {
            // Validate
            errors.Clear();
            UserProfileValidate val = new UserProfileValidate( errors );
            // Add and Update check only the Account name; the other fields are written unchecked.
            val.CheckName( userProfile.Account );

            if ( val.errors.Count != 0 )
            {
                throw new Validation( errors );
            }

            this.CheckUser( userProfile );
        }
        #endregion
        /// <summary>
        /// destructor
        /// </summary>
        ~UserProfiles()
        {
            Dispose( false );
        }
    }
}
