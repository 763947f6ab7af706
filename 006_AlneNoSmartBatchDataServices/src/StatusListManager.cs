/*
 * Keeps one process-wide StatusListManager whose SortedList is refilled from the Status table on
 * each Instance call that takes arguments, and reads single entries straight from the database.
 * Instance() creates the shared object on first use. The other Instance overloads call Load, which
 * clears and refills StatusList under a named lock, so every caller holding the manager sees
 * whatever the latest load put there. Populate turns one DataRow into a StatusData and serves both
 * Load and Item.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its StatusList holds the status entries (table Status) of the last
	/// load, keyed AppName+ObjectType+ObjectName+Computer.
	/// </summary>
	public class StatusListManager : Reader
	{
		/// <summary>
		/// Shared by every call of this class; all its queries go through this one Database object.
		/// </summary>
		static Database db = Database.SB32Database();
		protected static StatusListManager slm = null;
		private SortedList statusList;

		public static StatusListManager Instance()
		{
			if (slm == null)
				slm = new StatusListManager();

			return slm;
		}

		public static StatusListManager Instance(string appName)
		{
			// Replaces the whole shared list, so entries of another application from an earlier
			// load are gone after this call.
			Instance().Load("Select * From Status Where AppName = @AppName", "@AppName", appName);
			return slm;
		}

		/// <summary>
		/// Only the entries of objects given to the user (UserObjectObject).
		/// </summary>
		public static StatusListManager Instance(string appName, string user)
		{
			Instance().Load("Select Status.* From Status Inner Join UserObjectObject uoo On uoo.AppName = Status.AppName And uoo.ObjectType = Status.ObjectType And uoo.UserObjectName = Status.ObjectName Where Status.AppName = @AppName And uoo.UserName = @UserName", "@AppName", appName, "@UserName", user);
			return slm;
		}

		/// <summary>
		/// The entry of the object on the computer, or null.
		/// </summary>
		public StatusData Item(string computerName, string appName, string objectType, string objectName)
		{
			// Queries the table directly rather than StatusList, so the answer reflects the
			// current row even when no Load has run; StatusWriter.Write relies on this to choose
			// between insert and update.
			DataTable dt = db.Read("Select * From Status Where AppName = @AppName And ObjectType = @ObjectType And ObjectName = @ObjectName And Computer = @Computer", "@AppName", appName, "@ObjectType", objectType, "@ObjectName", objectName, "@Computer", computerName);
			return dt.Rows.Count == 0 ? null : Populate(dt.Rows[0]);
		}

		private void Load(string sql, params object[] parameters)
		{
			// Clear and refill happen under one lock on the list's SyncRoot, released when the
			// using block ends, so callers taking the same lock never see a half-filled list.
			using (new SyncLockOn(StatusList.SyncRoot, "StatusReader", Database.DefaultCollObjectTimeout).Lock())
			{
				StatusList.Clear();
				foreach (DataRow dr in db.Read(sql, parameters).Rows)
				{
					StatusData sd = Populate(dr);
					// The key is the four fields run together, e.g. "App"+"Job"+"Nightly"+"PC1"
					// gives "AppJobNightlyPC1"; the indexer replaces an earlier row with the same
					// key instead of throwing.
					StatusList[sd.AppName + sd.ObjectType + sd.ObjectName + sd.Computer] = sd;
				}
			}
		}

		private static StatusData Populate(DataRow dr)
		{
			StatusData sd = new StatusData();
			sd.AppName = SetField(sd.AppName, dr["AppName"]);
			sd.ObjectName = SetField(sd.ObjectName, dr["ObjectName"]);
			sd.ObjectType = SetField(sd.ObjectType, dr["ObjectType"]);
			sd.Computer = SetField(sd.Computer, dr["Computer"]);
			sd.StepName = SetField(sd.StepName, dr["StepName"]);
			sd.OperationName = SetField(sd.OperationName, dr["OperationName"]);
			sd.DependencyName = SetField(sd.DependencyName, dr["DependencyName"]);
			sd.StepSeqNbr = SetField(sd.StepSeqNbr, dr["StepSeqNbr"]);
			sd.OperationSeqNbr = SetField(sd.OperationSeqNbr, dr["OperationSeqNbr"]);
			// Passing 0 reads the column as an int, which is then cast to the enum; Action on the
			// next line works the same way.
			sd.StatusCode = (StatusCodeValue)SetField(0, dr["StatusCode"]);
			sd.Action = (StatusAction)SetField(0, dr["Action"]);
			sd.StatusDateTime = SetField(sd.StatusDateTime, dr["StatusDateTime"]);
			sd.OriginalDateTime = SetField(sd.OriginalDateTime, dr["OriginalDateTime"]);
			sd.NextDateTime = SetField(sd.NextDateTime, dr["NextDateTime"]);
			sd.StatusDetail = SetField(sd.StatusDetail, dr["StatusDetail"]);
			sd.ModUser = SetField(sd.ModUser, dr["ModUser"]);
			return sd;
		}

		public SortedList StatusList
		{
			get
			{
				if (statusList == null)
				{
					statusList = new SortedList();
				}
				return statusList;
			}
		}
	}
}
