/*
 * Reads rows of UserObjectAccess into a new SortedList on each call, keyed by object type name
 * plus object name. The three public queries differ only in their Where clause, and all go through
 * Read, which maps each row to a UserObjectAccessData. Instance hands out one shared manager
 * created on first use; the manager holds no list of its own.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads the objects (files, folders, reports, locations) a user is given access to (table
	/// UserObjectAccess); each list is new, keyed by ObjectType+ObjectName.
	/// </summary>
	public class UserObjectAccessListManager : Reader
	{
		static Database db = Database.SB32Database();
		protected static UserObjectAccessListManager ulm = null;

		public static UserObjectAccessListManager Instance(string appName)
		{
			if (ulm == null)
				ulm = new UserObjectAccessListManager();

			return ulm;
		}

		/// <summary>
		/// The user's objects of one type (ObjectTypes member name), whatever their domain.
		/// </summary>
		public SortedList UserObjectAccessByType(string appName, string user, string objectType)
		{
			// The key has no domain part, so when the user holds the same object in two domains
			// only the later row of the result stays in the list.
			return Read("Select * From UserObjectAccess Where AppName = @AppName And UserName = @UserName And ObjectType = @ObjectType", "@AppName", appName, "@UserName", user, "@ObjectType", objectType);
		}

		public SortedList UserObjectAccessListAll(string appName, string domainName, string user)
		{
			return Read("Select * From UserObjectAccess Where AppName = @AppName And DomainName = @DomainName And UserName = @UserName", "@AppName", appName, "@DomainName", domainName, "@UserName", user);
		}

		/// <summary>
		/// The one entry, or null.
		/// </summary>
		public UserObjectAccessData UserObjectAccessExact(string appName, string domainName, string user, ObjectTypes objectType, string objectName)
		{
			SortedList list = Read("Select * From UserObjectAccess Where AppName = @AppName And DomainName = @DomainName And UserName = @UserName And ObjectType = @ObjectType And ObjectName = @ObjectName", "@AppName", appName, "@DomainName", domainName, "@UserName", user, "@ObjectType", objectType.ToString(), "@ObjectName", objectName);
			// GetByIndex(0) returns the entry with the smallest key.
			return list.Count == 0 ? null : (UserObjectAccessData)list.GetByIndex(0);
		}

		private static SortedList Read(string sql, params object[] parameters)
		{
			SortedList list = new SortedList();
			foreach (DataRow dr in db.Read(sql, parameters).Rows)
			{
				UserObjectAccessData uoa = new UserObjectAccessData();
				uoa.AppName = SetField(uoa.AppName, dr["AppName"]);
				uoa.DomainName = SetField(uoa.DomainName, dr["DomainName"]);
				uoa.UserName = SetField(uoa.UserName, dr["UserName"]);
				// The column holds an ObjectTypes member name; Enum.Parse throws ArgumentException
				// when the text names no member.
				uoa.ObjectType = (ObjectTypes)Enum.Parse(typeof(ObjectTypes), dr["ObjectType"].ToString());
				uoa.ObjectName = SetField(uoa.ObjectName, dr["ObjectName"]);
				// Keeps the stored name, so UserObjectAccessWriter.Write can find this row by its
				// old name after ObjectName is edited.
				uoa.OriginalName = uoa.ObjectName;
				uoa.Description = SetField(uoa.Description, dr["Description"]);
				uoa.Match = SetField(uoa.Match, dr["Match"]);
				uoa.ModUser = SetField(uoa.ModUser, dr["ModUser"]);
				uoa.ModDate = SetField(uoa.ModDate, dr["ModDate"]);
				// Concatenating the enum uses its member name, e.g. ObjectTypes.Step and "Report1"
				// give "StepReport1".
				list[uoa.ObjectType + uoa.ObjectName] = uoa;
			}
			return list;
		}
	}
}
