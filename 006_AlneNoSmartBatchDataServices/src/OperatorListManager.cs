/*
 * Reads rows of the Operator table into OperatorData objects, either one operator at a time or a
 * whole set into one shared sorted list. The static Instance overloads lazily create a single
 * manager, and the overloads with arguments reload its OperatorList before returning it, so each
 * such call replaces whatever the previous load put there. Load clears and refills the list while
 * holding a timed lock on the list's SyncRoot. Item skips the list and reads the table directly.
 * Populate maps the columns of one row onto a new OperatorData.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its OperatorList holds the operators (table Operator) of the last
	/// load, keyed AppName+Name.
	/// </summary>
	public class OperatorListManager : Reader
	{
		/// <summary>
		/// One database handle, shared by every call in this class.
		/// </summary>
		static Database db = Database.SB32Database();
		protected static OperatorListManager olm = null;
		private SortedList operatorList;

		public static OperatorListManager Instance()
		{
			// Created on the first call; every later call returns the same object.
			if (olm == null)
				olm = new OperatorListManager();

			return olm;
		}

		public static OperatorListManager Instance(string appName)
		{
			// Replaces the list with the operators of appName; an application with no operators
			// leaves it empty.
			Instance().Load("Select * From Operator Where AppName = @AppName", "@AppName", appName);
			return olm;
		}

		/// <summary>
		/// Only the operators on the alert list (AlertOperList).
		/// </summary>
		public static OperatorListManager Instance(string appName, string alertListName)
		{
			// The join keeps only the operators named on that application's alert list; if the
			// join returns the same operator twice, the list still holds one entry for it, because
			// Load assigns by key.
			Instance().Load("Select Operator.* From Operator Inner Join AlertOperList On AlertOperList.AppName = Operator.AppName And AlertOperList.OperatorName = Operator.Name Where Operator.AppName = @AppName And AlertOperList.AlertListName = @AlertListName", "@AppName", appName, "@AlertListName", alertListName);
			return olm;
		}

		/// <summary>
		/// The operator as stored, or null.
		/// </summary>
		public OperatorData Item(string appName, string name)
		{
			// Reads the table rather than OperatorList, so it sees rows written since the last
			// load; only the first matching row is used.
			DataTable dt = db.Read("Select * From Operator Where AppName = @AppName And Name = @Name", "@AppName", appName, "@Name", name);
			return dt.Rows.Count == 0 ? null : Populate(dt.Rows[0]);
		}

		private void Load(string sql, params object[] parameters)
		{
			// Other code that locks the same SyncRoot never sees the list half cleared or half
			// filled.
			using (new SyncLockOn(OperatorList.SyncRoot, "OperatorReader", Database.DefaultCollObjectTimeout).Lock())
			{
				// Clearing first keeps entries from an earlier load, perhaps of another
				// application, out of the result.
				OperatorList.Clear();
				foreach (DataRow dr in db.Read(sql, parameters).Rows)
				{
					OperatorData od = Populate(dr);
					// The key joins the two names with no separator, for example "App" and "Ops"
					// give "AppOps"; the indexer overwrites a repeated key where Add would throw.
					OperatorList[od.AppName + od.Name] = od;
				}
			}
		}

		private static OperatorData Populate(DataRow dr)
		{
			OperatorData od = new OperatorData();
			od.AppName = SetField(od.AppName, dr["AppName"]);
			od.Name = SetField(od.Name, dr["Name"]);
			od.NotifyByEmail = SetField(od.NotifyByEmail, dr["NotifyByEmail"]);
			od.NotifyByPager = SetField(od.NotifyByPager, dr["NotifyByPager"]);
			od.NotifyByMsgr = SetField(od.NotifyByMsgr, dr["NotifyByMsgr"]);
			od.EmailAddress = SetField(od.EmailAddress, dr["EmailAddress"]);
			// Enum columns go through SetField with an int seed, and the integer is then cast to
			// EmailMessageFormat.
			od.EmailFormat = (EmailMessageFormat)SetField(0, dr["EmailFormat"]);
			od.PagerEmailAddress = SetField(od.PagerEmailAddress, dr["PagerEmailAddress"]);
			od.PagerFormat = (EmailMessageFormat)SetField(0, dr["PagerFormat"]);
			od.AlternateEmailAddress = SetField(od.AlternateEmailAddress, dr["AlternateEmailAddress"]);
			od.AlternateEmailFormat = (EmailMessageFormat)SetField(0, dr["AlternateEmailFormat"]);
			od.Domain = SetField(od.Domain, dr["Domain"]);
			od.Location = SetField(od.Location, dr["Location"]);
			od.DaysAvailable = SetField(od.DaysAvailable, dr["DaysAvailable"]);
			od.NotifySunBTime = SetField(od.NotifySunBTime, dr["NotifySunBTime"]);
			od.NotifySunETime = SetField(od.NotifySunETime, dr["NotifySunETime"]);
			od.NotifyMonBTime = SetField(od.NotifyMonBTime, dr["NotifyMonBTime"]);
			od.NotifyMonETime = SetField(od.NotifyMonETime, dr["NotifyMonETime"]);
			od.NotifyTueBTime = SetField(od.NotifyTueBTime, dr["NotifyTueBTime"]);
			od.NotifyTueETime = SetField(od.NotifyTueETime, dr["NotifyTueETime"]);
			od.NotifyWedBTime = SetField(od.NotifyWedBTime, dr["NotifyWedBTime"]);
			od.NotifyWedETime = SetField(od.NotifyWedETime, dr["NotifyWedETime"]);
			od.NotifyThuBTime = SetField(od.NotifyThuBTime, dr["NotifyThuBTime"]);
			od.NotifyThuETime = SetField(od.NotifyThuETime, dr["NotifyThuETime"]);
			od.NotifyFriBTime = SetField(od.NotifyFriBTime, dr["NotifyFriBTime"]);
			od.NotifyFriETime = SetField(od.NotifyFriETime, dr["NotifyFriETime"]);
			od.NotifySatBTime = SetField(od.NotifySatBTime, dr["NotifySatBTime"]);
			od.NotifySatETime = SetField(od.NotifySatETime, dr["NotifySatETime"]);
			od.Enabled = SetField(od.Enabled, dr["Enabled"]);
			od.ModUser = SetField(od.ModUser, dr["ModUser"]);
			od.ModDate = SetField(od.ModDate, dr["ModDate"]);
			// Name and OriginalName start out equal, so a caller that changes Name still has the
			// name the row was read under.
			od.OriginalName = od.Name;
			return od;
		}

		public SortedList OperatorList
		{
			get
			{
				// Created on first access, so OperatorList is never null, even before any load.
				if (operatorList == null)
				{
					operatorList = new SortedList();
				}
				return operatorList;
			}
		}
	}
}
