/*
 * Inserts, updates and deletes rows of the Status table, one row per application, object type,
 * object name and computer. Write asks StatusListManager.Item whether that row exists, then runs
 * the full insert or the full update, while UpdateToStatusValue changes only three columns. Each
 * method holds the class-wide lock, so writes through this class in one process run one at a time,
 * and each statement runs on a new StatusWriter.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes status entries (table Status), one for an object on a computer.
	/// </summary>
	public class StatusWriter : TableWriter
	{
		/// <summary>
		/// Static, so it is shared by all calls of this class but not by other writer classes, each
		/// of which has its own.
		/// </summary>
		private static object typeLockObject = new object();

		/// <summary>
		/// Starts with a space so it can be appended straight to any statement; the four columns
		/// together pick out one row.
		/// </summary>
		private const string Key = " Where AppName = @AppName And ObjectType = @ObjectType And ObjectName = @ObjectName And Computer = @Computer";
		private const string InsertSql = "Insert Into Status (AppName, ObjectName, ObjectType, Computer, StepName, OperationName, DependencyName, StepSeqNbr, OperationSeqNbr, StatusCode, Action, StatusDateTime, OriginalDateTime, NextDateTime, StatusDetail, ModUser) Values (@AppName, @ObjectName, @ObjectType, @Computer, @StepName, @OperationName, @DependencyName, @StepSeqNbr, @OperationSeqNbr, @StatusCode, @Action, @StatusDateTime, @OriginalDateTime, @NextDateTime, @StatusDetail, @ModUser)";
		/// <summary>
		/// The key columns appear only in the Where clause, so an update never moves a row to
		/// another object or computer.
		/// </summary>
		private const string UpdateSql = "Update Status Set StepName = @StepName, OperationName = @OperationName, DependencyName = @DependencyName, StepSeqNbr = @StepSeqNbr, OperationSeqNbr = @OperationSeqNbr, StatusCode = @StatusCode, Action = @Action, StatusDateTime = @StatusDateTime, OriginalDateTime = @OriginalDateTime, NextDateTime = @NextDateTime, StatusDetail = @StatusDetail, ModUser = @ModUser" + Key;

		/// <summary>
		/// Inserts the object's entry, or updates the one there is.
		/// </summary>
		public static void Write(StatusData sd)
		{
			lock (typeLockObject)
			{
				// The existence check and the write both sit inside the lock, so two Write calls
				// in this process cannot both see no row and both insert.
				string sql = StatusListManager.Instance().Item(sd.Computer, sd.AppName, sd.ObjectType, sd.ObjectName) == null ? InsertSql : UpdateSql;
				new StatusWriter().Write(sql, "@AppName", sd.AppName, "@ObjectName", sd.ObjectName, "@ObjectType", sd.ObjectType, "@Computer", sd.Computer,
					"@StepName", sd.StepName, "@OperationName", sd.OperationName, "@DependencyName", sd.DependencyName, "@StepSeqNbr", sd.StepSeqNbr,
					"@OperationSeqNbr", sd.OperationSeqNbr, "@StatusCode", sd.StatusCode, "@Action", sd.Action, "@StatusDateTime", sd.StatusDateTime,
					"@OriginalDateTime", sd.OriginalDateTime, "@NextDateTime", sd.NextDateTime, "@StatusDetail", sd.StatusDetail, "@ModUser", sd.ModUser);
			}
		}

		/// <summary>
		/// Changes only the status value, its detail and time of the object's entry.
		/// </summary>
		public static void UpdateToStatusValue(StatusData sd)
		{
			lock (typeLockObject)
			{
				new StatusWriter().Write("Update Status Set StatusCode = @StatusCode, StatusDetail = @StatusDetail, StatusDateTime = @StatusDateTime" + Key,
					"@StatusCode", sd.StatusCode, "@StatusDetail", sd.StatusDetail, "@StatusDateTime", sd.StatusDateTime,
					"@AppName", sd.AppName, "@ObjectType", sd.ObjectType, "@ObjectName", sd.ObjectName, "@Computer", sd.Computer);
			}
		}

		public static void Delete(StatusData sd)
		{
			lock (typeLockObject)
			{
				new StatusWriter().Write("Delete From Status" + Key, "@AppName", sd.AppName, "@ObjectType", sd.ObjectType, "@ObjectName", sd.ObjectName, "@Computer", sd.Computer);
			}
		}

		/// <summary>
		/// Deletes every status entry.
		/// </summary>
		public static void Clear()
		{
			lock (typeLockObject)
			{
				// There is no Where clause, so the rows of every application are removed.
				new StatusWriter().Write("Delete From Status");
			}
		}
	}
}
