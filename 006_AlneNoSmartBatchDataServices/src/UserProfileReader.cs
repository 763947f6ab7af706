/*
 * Reads UserProfile rows and maps each one to a UserProfileData in a SortedList. ReadExactType
 * narrows the query to one account and type and returns the first entry or null. Read is internal,
 * so code elsewhere in this assembly can call it with its own query and get the same mapping.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads users' profiles (table UserProfile).
	/// </summary>
	public class UserProfileReader : Reader
	{
		static Database db = Database.SB32Database();

		/// <summary>
		/// The profile of the account and type, or null.
		/// </summary>
		public static UserProfileData ReadExactType(string appName, string domainName, string account, AccountTypes accountType)
		{
			SortedList list = Read("Select * From UserProfile Where AppName = @AppName And DomainName = @DomainName And Account = @Account And Type = @Type", "@AppName", appName, "@DomainName", domainName, "@Account", account, "@Type", accountType);
			return list.Count == 0 ? null : (UserProfileData)list.GetByIndex(0);
		}

		internal static SortedList Read(string sql, params object[] parameters)
		{
			SortedList list = new SortedList();
			foreach (DataRow dr in db.Read(sql, parameters).Rows)
			{
				UserProfileData up = new UserProfileData();
				up.AppName = SetField(up.AppName, dr["AppName"]);
				up.DomainName = SetField(up.DomainName, dr["DomainName"]);
				up.Account = SetField(up.Account, dr["Account"]);
				// Type is read as an int and cast to AccountTypes; EditConfirm below is read the
				// same way.
				up.AccountType = (AccountTypes)SetField(0, dr["Type"]);
				up.Password = SetField(up.Password, dr["Password"]);
				up.UserFlags = SetField(up.UserFlags, dr["UserFlags"]);
				up.EditConfirm = (EditConfirmation)SetField(0, dr["EditConfirm"]);
				up.ForeColor = SetField(up.ForeColor, dr["ForeColor"]);
				up.BackAltColor = SetField(up.BackAltColor, dr["BackAltColor"]);
				up.ModUser = SetField(up.ModUser, dr["ModUser"]);
				up.ModDate = SetField(up.ModDate, dr["ModDate"]);
				// The key ends in the type's number, e.g. "Dom"+"User"+1 gives "DomUser1", so the
				// same account with two types stays as two entries.
				list[up.DomainName + up.Account + (int)up.AccountType] = up;
			}
			return list;
		}
	}
}
