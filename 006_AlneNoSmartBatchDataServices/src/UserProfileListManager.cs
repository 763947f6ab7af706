/*
 * Hands out one shared manager whose methods pass parameterized UserProfile queries or lookups to
 * UserProfileReader and return its results unchanged.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Lists users' profiles (table UserProfile); each list is new, keyed
	/// DomainName+Account+Type.
	/// </summary>
	public class UserProfileListManager
	{
		protected static UserProfileListManager ulm = null;

		public static UserProfileListManager Instance()
		{
			// Created on the first call, then returned on each later call.
			if (ulm == null)
				ulm = new UserProfileListManager();

			return ulm;
		}

		public SortedList Items(string appName)
		{
			return UserProfileReader.Read("Select * From UserProfile Where AppName = @AppName", "@AppName", appName);
		}

		public SortedList Items(string appName, AccountTypes accountType)
		{
			// The same application query narrowed by account type; each parameter name is followed
			// by its value.
			return UserProfileReader.Read("Select * From UserProfile Where AppName = @AppName And Type = @Type", "@AppName", appName, "@Type", accountType);
		}

		/// <summary>
		/// The one profile, or null.
		/// </summary>
		public UserProfileData Item(string appName, string domainName, string userName, AccountTypes accountType)
		{
			// The application, domain, user and type all go to ReadExactType.
			return UserProfileReader.ReadExactType(appName, domainName, userName, accountType);
		}
	}
}
