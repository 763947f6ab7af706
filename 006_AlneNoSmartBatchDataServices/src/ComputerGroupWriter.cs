/*
 * Saves, deletes and renames rows of the ComputerGroup table keyed by AppName and GroupName, with
 * one code path each for SQL Server, MySQL and an OLE DB fallback chosen from
 * Database.DatabaseProduct. The static Write, Delete and Rename methods each build a short-lived
 * writer around a ComputerGroupData, pick the command type for the active product, fill its
 * parameters and SQL, and pass it to the inherited Write. Write first queries whether the key
 * already exists and then inserts or updates. SQL Server and MySQL use named @ parameters, while
 * OLE DB uses positional ? markers, so for OLE DB the order in which parameters are added must
 * match the order of the markers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Instances are only created inside the static entry points, because the constructor is
	/// private.
	/// </summary>
	public class ComputerGroupWriter : TableWriter
	{
		private ComputerGroupWriter(ComputerGroupData computerGroup) 
		{
			this.computerGroup = computerGroup;
		}

		/// <summary>
		/// Looks up rows whose AppName and GroupName equal the wrapped group's values and reports
		/// whether at least one came back. It also assigns the inherited db field, which Write then
		/// uses to build its insert or update command after calling IsNewComputerGroup.
		/// </summary>
		private bool ComputerGroupExists()
		{
			db = Database.SB32Database();	
			string SQL;
			DataSet dataSetWorking; 
			
			if (Database.DatabaseProduct == DbmsName.SQLServer) 
			{
				SqlDataAdapter adap = new SqlDataAdapter();
				adap.SelectCommand = new SqlCommand();
				adap.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = computerGroup.AppName;
				adap.SelectCommand.Parameters.Add("@GroupName", SqlDbType.VarChar, 32).Value = computerGroup.Name;
				SQL = "Select GroupName From ComputerGroup Where AppName = @AppName and GroupName = @GroupName";
				dataSetWorking = db.GetDataSet(adap, SQL);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySql.Data.MySqlClient.MySqlDataAdapter adap = new MySql.Data.MySqlClient.MySqlDataAdapter();
				adap.SelectCommand = new MySql.Data.MySqlClient.MySqlCommand();
				adap.SelectCommand.Parameters.Add("@AppName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.AppName;
				adap.SelectCommand.Parameters.Add("@GroupName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.Name;
				SQL = "Select GroupName From ComputerGroup Where AppName = @AppName and GroupName = @GroupName";
				dataSetWorking = db.GetDataSet(adap, SQL);
			}
			else
			{
				// OLE DB binds by position, so the two parameters are added in the same order as
				// the two ? markers. Their @ names are not matched against the SQL text.
				OleDbDataAdapter adap = new OleDbDataAdapter();
				adap.SelectCommand = new OleDbCommand();
				adap.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = computerGroup.AppName;
				adap.SelectCommand.Parameters.Add("@GroupName", OleDbType.VarChar, 32).Value = computerGroup.Name;
				SQL = "Select GroupName From ComputerGroup Where AppName = ? and GroupName = ?";
				dataSetWorking = db.GetDataSet(adap, SQL);
			}

			// Any matching row counts as existing, so a duplicate key still gives true.
			return (dataSetWorking.Tables[0].Rows.Count > 0);
		}

		public bool IsNewComputerGroup()
		{	
			return !ComputerGroupExists();
		}

		/// <summary>
		/// Adds the six values in column order. For OLE DB this order must match both the insert
		/// markers and the first six update markers. Description allows 64 characters and the other
		/// text fields allow 32. ModDate is taken from the local clock at the moment the parameters
		/// are built.
		/// </summary>
		private void AddParameters(SqlCommand cmd)
		{	
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@GroupName", SqlDbType.VarChar, 32).Value = computerGroup.Name;
			cmd.Parameters.Add("@Description", SqlDbType.VarChar, 64).Value = computerGroup.Description;
			cmd.Parameters.Add("@Type", SqlDbType.SmallInt).Value = computerGroup.Type;		
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = computerGroup.ModUser;
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;
		}

		private void AddParameters(MySql.Data.MySqlClient.MySqlCommand cmd)
		{	
			cmd.Parameters.Add("@AppName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@GroupName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.Name;
			cmd.Parameters.Add("@Description", MySql.Data.MySqlClient.MySqlDbType.VarChar, 64).Value = computerGroup.Description;
			cmd.Parameters.Add("@Type", MySql.Data.MySqlClient.MySqlDbType.Int16).Value = computerGroup.Type;		
			cmd.Parameters.Add("@ModUser", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.ModUser;
			cmd.Parameters.Add("@ModDate", MySql.Data.MySqlClient.MySqlDbType.DateTime).Value = DateTime.Now;
		}

		private void AddParameters(OleDbCommand cmd)
		{	
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@GroupName", OleDbType.VarChar, 32).Value = computerGroup.Name;
			cmd.Parameters.Add("@Description", OleDbType.VarChar, 64).Value = computerGroup.Description;
			cmd.Parameters.Add("@Type", OleDbType.SmallInt).Value = computerGroup.Type;		
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = computerGroup.ModUser;
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;
		}

		/// <summary>
		/// Returns the insert text when no row with the group's key exists, and the update text
		/// otherwise. Each call runs a database query.
		/// </summary>
		private string GetSql()
		{
			if (IsNewComputerGroup())
			{
				return GetInsertSql();
			}

			return GetUpdateSql();
		}

		/// <summary>
		/// SQL Server and MySQL share the named-parameter text. Every other product gets six
		/// positional markers that AddParameters fills in order.
		/// </summary>
		private string GetInsertSql()
		{
			string sql;
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
				sql = "Insert into ComputerGroup(AppName, GroupName, Description, Type, ModUser, ModDate)" +
					"\tValues (@AppName, @GroupName, @Description, @Type, @ModUser, @ModDate)";
			else sql = "Insert into ComputerGroup(AppName, GroupName, Description, Type, ModUser, ModDate)" +
				"\tValues (?, ?, ?, ?, ?, ?)";

			return sql;
		}

		private string GetDeleteSql(SqlCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			cmd.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = name;

			return "Delete From ComputerGroup Where AppName = @AppName and GroupName = @Name";
		}

		private string GetDeleteSql(MySql.Data.MySqlClient.MySqlCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add("@AppName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = appName;
			cmd.Parameters.Add("@Name", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = name;

			return "Delete From ComputerGroup Where AppName = @AppName and GroupName = @Name";
		}

		private string GetDeleteSql(OleDbCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = name;

			return "Delete From ComputerGroup Where AppName = ? and GroupName = ?";
		}

		private string GetUpdateSql()
		{
			string sql;
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
				sql = "Update ComputerGroup set AppName = @AppName," +
				"GroupName = @GroupName,"  +
				"Description = @Description," +
				"Type = @Type," +
				"ModUser = @ModUser," +
				"ModDate = @ModDate " + 
				"Where AppName = @AppName and GroupName = @GroupName";

			else sql = "Update ComputerGroup set AppName = ?,"  +
				"GroupName = ?,"  +
				"Description = ?," +
				"Type = ?," +
				"ModUser = ?," +
				"ModDate = ? " + 
				"Where AppName = ? and GroupName = ?";

			return sql;
		}


		/// <summary>
		/// Sets GroupName to NewName on the row that matches AppName plus the current Name, leaving
		/// AppName as it was. Description and Type are not touched.
		/// </summary>
		private string GetRenameSql(SqlCommand cmd, ComputerGroupData computerGroup)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@NewName", SqlDbType.VarChar, 32).Value = computerGroup.NewName;	
			cmd.Parameters.Add("@GroupName", SqlDbType.VarChar, 32).Value = computerGroup.Name;	
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = computerGroup.ModUser;
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;

			return "Update ComputerGroup set AppName = @AppName, GroupName = @NewName, ModUser = @ModUser, ModDate= @MOdDate Where AppName = @AppName And GroupName = @GroupName";
		}

		private string GetRenameSql(MySql.Data.MySqlClient.MySqlCommand cmd, ComputerGroupData computerGroup)
		{
			cmd.Parameters.Add("@AppName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@NewName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.NewName;	
			cmd.Parameters.Add("@GroupName", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.Name;	
			cmd.Parameters.Add("@ModUser", MySql.Data.MySqlClient.MySqlDbType.VarChar, 32).Value = computerGroup.ModUser;
			cmd.Parameters.Add("@ModDate", MySql.Data.MySqlClient.MySqlDbType.DateTime).Value = DateTime.Now;

			return "Update ComputerGroup set AppName = @AppName, GroupName = @NewName, ModUser = @ModUser, ModDate= @MOdDate Where AppName = @AppName And GroupName = @GroupName";
		}

		/// <summary>
		/// Parameters are added in marker order: AppName, NewName, ModUser and ModDate for SET,
		/// then AppName and Name for WHERE. The AppName value is therefore supplied twice.
		/// </summary>
		private string GetRenameSql(OleDbCommand cmd, ComputerGroupData computerGroup)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@NewName", OleDbType.VarChar, 32).Value = computerGroup.NewName;	
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = computerGroup.ModUser;
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = computerGroup.AppName;
			cmd.Parameters.Add("@GroupName", OleDbType.VarChar, 32).Value = computerGroup.Name;	
			
			return "Update ComputerGroup set AppName = ?, GroupName = ?, ModUser = ?, ModDate= ? Where AppName = ? And GroupName = ?";
		}

		/// <summary>
		/// Shared by Write, Delete and Rename. Calls within one process run one at a time, so the
		/// existence check and the insert or update that follows are not interleaved with another
		/// call from the same process.
		/// </summary>
		static object typeLockObject = new object();

		/// <summary>
		/// When add is true and the key already exists, the method throws ApplicationException
		/// carrying message 21 with the group name, and nothing is written. When add is false, a
		/// missing group is still inserted. For example, Write(g, false) on a new key inserts it,
		/// and Write(g, true) on an existing key throws.
		/// </summary>
		public static void	Write(ComputerGroupData computerGroup, bool add)
		{
			lock (typeLockObject)
			{
				ComputerGroupWriter pw = new ComputerGroupWriter(computerGroup);
				SqlCommand cmd;

				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{
					cmd = null;
					// IsNewComputerGroup must run before pw.db is used here, since
					// ComputerGroupExists is what assigns db in this path.
					if (pw.IsNewComputerGroup()) 
					{
						cmd = pw.db.Command(pw.GetInsertSql());
						pw.AddParameters(cmd);
						pw.Write(cmd);
					}
					else
					{
						if (add) 
						{
							throw new ApplicationException(Msg.GetMsg(21,computerGroup.Name));
						}
						cmd = pw.db.Command(pw.GetUpdateSql());
						pw.AddParameters(cmd);
						pw.Write(cmd);
					}
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySql.Data.MySqlClient.MySqlCommand sqlCmd;
					sqlCmd = null;
					if (pw.IsNewComputerGroup()) 
					{
						sqlCmd = pw.db.MySql_Command(pw.GetInsertSql());
						pw.AddParameters(sqlCmd);
						pw.Write(sqlCmd);
					}
					else
					{
						if (add) 
						{
							throw new ApplicationException(Msg.GetMsg(21,computerGroup.Name));
						}
						sqlCmd = pw.db.MySql_Command(pw.GetUpdateSql());
						pw.AddParameters(sqlCmd);
						pw.Write(sqlCmd);
					}
				}
				else
				{
					OleDbCommand sqlCmd = null;
					if (pw.IsNewComputerGroup()) 
					{
						sqlCmd = pw.db.OleCommand(pw.GetInsertSql());
						pw.AddParameters(sqlCmd);
						pw.Write(sqlCmd);
					}
					else
					{
						if (add) 
						{
							throw new ApplicationException(Msg.GetMsg(21,computerGroup.Name));
						}
						// AddParameters fills the six SET markers in order. The two lines that
						// follow supply the seventh and eighth markers for the WHERE clause.
						sqlCmd = pw.db.OleCommand(pw.GetUpdateSql());
						pw.AddParameters(sqlCmd);
						sqlCmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = computerGroup.AppName;
						sqlCmd.Parameters.Add("@GroupName", OleDbType.VarChar, 32).Value = computerGroup.Name;
						pw.Write(sqlCmd);
					}
				}
			}
		}

		/// <summary>
		/// Removes every row matching the group's AppName and Name. The command is created without
		/// text and gets its text from GetDeleteSql after the parameters are attached.
		/// </summary>
		public static void	Delete(ComputerGroupData computerGroup)
		{
			lock (typeLockObject)
			{
				ComputerGroupWriter pw = new ComputerGroupWriter(computerGroup);
				SqlCommand cmd;

				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{					
					cmd = pw.db.Command();
					cmd.CommandText = pw.GetDeleteSql(cmd, computerGroup.AppName, computerGroup.Name);
					pw.Write(cmd);					
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{					
					MySql.Data.MySqlClient.MySqlCommand sqlCmd = pw.db.MySql_Command();
					sqlCmd.CommandText = pw.GetDeleteSql(sqlCmd, computerGroup.AppName, computerGroup.Name);
					pw.Write(sqlCmd);					
				}
				else
				{					
					OleDbCommand sqlCmd = pw.db.OleCommand();
					sqlCmd.CommandText = pw.GetDeleteSql(sqlCmd, computerGroup.AppName, computerGroup.Name);
					pw.Write(sqlCmd);					
				}
			}
		}
		
		/// <summary>
		/// Requires NewName to be set on the group. The row is found by the current Name, and only
		/// its name and modification fields change.
		/// </summary>
		public static void Rename(ComputerGroupData computerGroup)
		{
			lock (typeLockObject)
			{
				ComputerGroupWriter pw = new ComputerGroupWriter(computerGroup);
				SqlCommand cmd;

				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{					
					cmd = pw.db.Command();
					cmd.CommandText = pw.GetRenameSql(cmd, computerGroup);
					pw.Write(cmd);					
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{					
					MySql.Data.MySqlClient.MySqlCommand sqlCmd = pw.db.MySql_Command();
					sqlCmd.CommandText = pw.GetRenameSql(sqlCmd, computerGroup);
					pw.Write(sqlCmd);					
				}
				else
				{										
					OleDbCommand sqlCmd = pw.db.OleCommand();
					sqlCmd.CommandText = pw.GetRenameSql(sqlCmd, computerGroup);
					pw.Write(sqlCmd);					
				}
			}
		}

		/// <summary>
		/// The group whose values supply every parameter. It is set once by the constructor.
		/// </summary>
		private ComputerGroupData computerGroup;
	}
}
