/*
 * Lets remote callers list and change users, groups and group membership at a given directory
 * location. Each public method checks the caller's roles through Authorize and then passes its
 * arguments straight to DirectoryUtil. Reading groups, members and users is allowed for Roles.All,
 * while adding or deleting users, groups or memberships needs Administrators or Operators.
 * Validation collects messages in a per-instance errors list and throws Validation when any are
 * found.
 */
namespace AlneNo.SmartBatch.Facade 
{
	using System;
	using System.Collections;
	using System.Runtime.Remoting;
	using System.Security.Principal;
	using System.Security.Cryptography;
	using System.Web.Services.Protocols;
	
	using AlneNo.SmartBatch.Data;
	using AlneNo.SmartBatch.DataServices;
	using AlneNo.SmartBatch.Security;
	using AlneNo.SmartBatch.Util;
	
	public class SecurityAccess : MarshalByRefObject, ISecurityAccess
	{
		/// <summary>
		/// Returning null gives the remoted object an unlimited lease, so it is never disconnected
		/// for inactivity.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			return null;
		}
		private static string licenseFile = String.Empty;
		
		#region PUBLIC INTERFACE
		public SortedList GroupMembers(string location, string groupName)
		{
			Authorize.CheckSecurity(Roles.All);
			return DirectoryUtil.GroupMembers(location, groupName);
		}
		public SortedList Groups(string location)
		{			
			Authorize.CheckSecurity(Roles.All);
			return DirectoryUtil.Groups(location);
		}

		public SortedList Users(string location)
		{
			Authorize.CheckSecurity(Roles.All);
			return DirectoryUtil.Users(location);
		}
		#endregion

		#region IDisposable Members

		public void Dispose() 
		{
			Dispose( true );
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) 
		{
			// none yet
		}
		#endregion

		#region Groups
		/// <summary>
		/// Membership changes need Administrators or Operators, like the other write methods here.
		/// </summary>
		public void AddUserToGroup(string location, string userName, string groupName)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DirectoryUtil.AddUserToGroup(location, userName, groupName);
		}
		public void DeleteUserFromGroup(string location, string userName, string groupName)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DirectoryUtil.DeleteUserFromGroup(location, userName, groupName);
		}
		public void AddUser(string location, string userName, string description)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DirectoryUtil.AddUser(location, userName, description);
		}
		public void DeleteUser(string location, string userName)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DirectoryUtil.DeleteUser(location, userName);
		}
		public void AddGroup(string location, string groupName, string description)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DirectoryUtil.AddGroup(location, groupName, description);
		}
		public void DeleteGroup(string location, string groupName)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DirectoryUtil.DeleteGroup(location, groupName);
		}
		#endregion

		#region VALIDATE
		/// <summary>
		/// Casting to UserProfileData throws InvalidCastException for other IData types. Only the
		/// account name is checked, and clearing s.errors clears the shared errors list itself.
		/// </summary>
		private void DeleteValidate(IData userProfileData)
		{
			UserProfileData userProfileData2 = (UserProfileData)userProfileData;

			UserProfileValidate s = new UserProfileValidate(errors);
			s.errors.Clear();
			s.CheckName(userProfileData2.Account);

			if (s.errors.Count != 0)
			{
				throw new Validation(errors);
			}
		}

		/// <summary>
		/// Validates the user profile data.
		/// </summary>
		/// <param name="userProfile">Accept an UserProfileData object from which to retrieve data.</param>
		private void Validate(UserProfileData userProfile)
		{
			// Cleared first so messages from an earlier call on this long-lived object are not
			// reported again.
			errors.Clear();
			UserProfileValidate v = new UserProfileValidate(errors);
			v.CheckName( userProfile.Account );
			
			if (v.errors.Count != 0)
			{
				throw new Validation(errors);
			}
		}
		#endregion
		
		#region ERROR PROCESSING
		/// <summary>
		/// Shared by both validation methods and every UserProfileValidate they create, since each
		/// receives this same list.
		/// </summary>
		private ArrayList errors = new ArrayList();
		#endregion

		~SecurityAccess() { Dispose(false); }
		#region CONSTRUCTOR
		public SecurityAccess() { }
		#endregion
	}		
}
