/*
 * Saves and removes rows of the Depend table, keyed by AppName and Name. Write first queries for
 * that key to choose between the insert and the update statement. It refuses an existing key when
 * add is set, and otherwise sends every column as a name/value parameter pair, with ModDate taken
 * from the clock. Delete removes the row by the same key, and both methods hold one class-wide
 * lock.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes dependencies (table Depend), the columns that DependencyReader reads.
	/// </summary>
	public class DependencyWriter : TableWriter
	{
		/// <summary>
		/// Static, so it is shared by Write and Delete in every caller within the process, and the
		/// existence check in Write is not interleaved with another write or delete of this class.
		/// </summary>
		private static object typeLockObject = new object();

		/// <summary>
		/// The column list and the Values list must name the columns in the same order, and Write
		/// must supply a pair for every parameter named here.
		/// </summary>
		private const string InsertSql = "Insert Into Depend (AppName, Name, Description, ObjectName, ObjectType, DependType, CompObjectName, CompObjectType, ParamName, FileName, FileString, SearchSpec, FileAttribute, FileExistCondition, DirName, DirFilter, CheckSubDirs, FileCreated, FileDeleted, FileRenamed, FileChanged, FileUseRegEx, DotNetAssembly, DotNetType, DotNetMethod, Enabled, ContinueAfterTimeout, TimeoutMinutes, WaitBefore, WaitAfter, ObjectToObjectCompMinutes, ModUser, ModDate) Values (@AppName, @Name, @Description, @ObjectName, @ObjectType, @DependType, @CompObjectName, @CompObjectType, @ParamName, @FileName, @FileString, @SearchSpec, @FileAttribute, @FileExistCondition, @DirName, @DirFilter, @CheckSubDirs, @FileCreated, @FileDeleted, @FileRenamed, @FileChanged, @FileUseRegEx, @DotNetAssembly, @DotNetType, @DotNetMethod, @Enabled, @ContinueAfterTimeout, @TimeoutMinutes, @WaitBefore, @WaitAfter, @ObjectToObjectCompMinutes, @ModUser, @ModDate)";
		/// <summary>
		/// Every column but the key is set; AppName and Name appear only in the Where clause, so an
		/// update can never rename a dependency.
		/// </summary>
		private const string UpdateSql = "Update Depend Set Description = @Description, ObjectName = @ObjectName, ObjectType = @ObjectType, DependType = @DependType, CompObjectName = @CompObjectName, CompObjectType = @CompObjectType, ParamName = @ParamName, FileName = @FileName, FileString = @FileString, SearchSpec = @SearchSpec, FileAttribute = @FileAttribute, FileExistCondition = @FileExistCondition, DirName = @DirName, DirFilter = @DirFilter, CheckSubDirs = @CheckSubDirs, FileCreated = @FileCreated, FileDeleted = @FileDeleted, FileRenamed = @FileRenamed, FileChanged = @FileChanged, FileUseRegEx = @FileUseRegEx, DotNetAssembly = @DotNetAssembly, DotNetType = @DotNetType, DotNetMethod = @DotNetMethod, Enabled = @Enabled, ContinueAfterTimeout = @ContinueAfterTimeout, TimeoutMinutes = @TimeoutMinutes, WaitBefore = @WaitBefore, WaitAfter = @WaitAfter, ObjectToObjectCompMinutes = @ObjectToObjectCompMinutes, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And Name = @Name";

		/// <summary>
		/// Inserts a new dependency, or updates it; with add, an existing dependency throws instead.
		/// </summary>
		public static void Write(DependencyData dd, bool add)
		{
			// The lock spans both the existence query and the write, so the insert-or-update
			// choice still holds when the statement runs, at least against writers in this
			// process.
			lock (typeLockObject)
			{
				string sql = InsertSql;
				// Only the row count is used; for example, one existing row with add false
				// switches to UpdateSql, and zero rows keeps InsertSql.
				if (Database.SB32Database().Read("Select Name From Depend Where AppName = @AppName And Name = @Name", "@AppName", dd.AppName, "@Name", dd.Name).Rows.Count != 0)
				{
					if (add)
					{
						// Thrown before anything is written, so adding a taken name leaves the
						// stored row unchanged.
						throw new ApplicationException(Msg.GetMsg(21, dd.Name));
					}
					sql = UpdateSql;
				}
				// One pair list serves both statements, because each statement names its
				// parameters. Two properties map to differently named columns: DependencyType
				// feeds DependType, and Condition feeds FileExistCondition. ModDate is the current
				// time, not a value taken from dd.
				new DependencyWriter().Write(sql,
					"@AppName", dd.AppName, "@Name", dd.Name, "@Description", dd.Description, "@ObjectName", dd.ObjectName,
					"@ObjectType", dd.ObjectType, "@DependType", dd.DependencyType, "@CompObjectName", dd.CompObjectName, "@CompObjectType", dd.CompObjectType,
					"@ParamName", dd.ParamName, "@FileName", dd.FileName, "@FileString", dd.FileString, "@SearchSpec", dd.SearchSpec,
					"@FileAttribute", dd.FileAttribute, "@FileExistCondition", dd.Condition, "@DirName", dd.DirName, "@DirFilter", dd.DirFilter,
					"@CheckSubDirs", dd.CheckSubDirs, "@FileCreated", dd.FileCreated, "@FileDeleted", dd.FileDeleted, "@FileRenamed", dd.FileRenamed,
					"@FileChanged", dd.FileChanged, "@FileUseRegEx", dd.FileUseRegEx, "@DotNetAssembly", dd.DotNetAssembly, "@DotNetType", dd.DotNetType,
					"@DotNetMethod", dd.DotNetMethod, "@Enabled", dd.Enabled, "@ContinueAfterTimeout", dd.ContinueAfterTimeout, "@TimeoutMinutes", dd.TimeoutMinutes,
					"@WaitBefore", dd.WaitBefore, "@WaitAfter", dd.WaitAfter, "@ObjectToObjectCompMinutes", dd.ObjectToObjectCompMinutes, "@ModUser", dd.ModUser,
					"@ModDate", DateTime.Now);
			}
		}

		public static void Delete(DependencyData dd)
		{
			lock (typeLockObject)
			{
				// Deletes by key; a key with no row matches nothing.
				new DependencyWriter().Write("Delete From Depend Where AppName = @AppName And Name = @Name", "@AppName", dd.AppName, "@Name", dd.Name);
			}
		}
	}
}
