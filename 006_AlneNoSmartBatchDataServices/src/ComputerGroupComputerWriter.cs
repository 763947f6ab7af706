/*
 * Writes rows that tie a computer to a named group within an application, choosing the SQL Server,
 * MySQL or OLE DB command types by reading Database.DatabaseProduct anew on each call. Static
 * entry points (Update, Write, Delete, Rename) each build a private writer around one row of data,
 * get SQL text from a matching Get*Sql helper, fill parameters through the provider-specific
 * overload, and pass the command to the inherited Write. SQL Server and MySQL use named @
 * placeholders, while any other product gets positional ? placeholders. For those, the order in
 * which parameters are added must match the order of the ? marks. Delete and Rename act on a whole
 * group at once and hold a lock shared by all instances while they run.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using AlneNo.SmartBatch.Data;
namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// The constructor is private, so instances exist only inside the static methods below. Each
	/// instance wraps a single data row and relies on the db member and Write method it inherits
	/// from TableWriter.
	/// </summary>
	public class ComputerGroupComputerWriter:TableWriter
	{
		/// <summary>
		/// The row whose values feed every parameter this writer adds; Delete and Rename fill only
		/// its key fields (and ModUser for Rename).
		/// </summary>
		private ComputerGroupComputerData computerGroupComputerData;
		/// <summary>
		/// Static, so one lock covers Delete and Rename across all threads of the process; Update,
		/// Write and the existence check do not take it.
		/// </summary>
		private static Object typeLockObject = new Object();

		/// <summary>
		/// Adds all eleven columns by name for SQL Server; each name must appear in the insert or
		/// update text, and ModDate is stamped with the local clock at the moment this runs, not
		/// with any value carried in the data.
		/// </summary>
		private void AddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName",SqlDbType.VarChar,32).Value = this.computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",SqlDbType.VarChar,32).Value = this.computerGroupComputerData.GroupName;
			cmd.Parameters.Add("@ComputerName",SqlDbType.VarChar,32).Value = this.computerGroupComputerData.ComputerName;
			cmd.Parameters.Add("@Enabled",SqlDbType.SmallInt).Value = this.computerGroupComputerData.Enabled;
			cmd.Parameters.Add("@LastStatus",SqlDbType.VarChar,500).Value = this.computerGroupComputerData.Status;
			cmd.Parameters.Add("@Cpu",SqlDbType.SmallInt).Value = this.computerGroupComputerData.Cpu;
			cmd.Parameters.Add("@CpuLevel",SqlDbType.SmallInt).Value = this.computerGroupComputerData.CpuLevel;
			cmd.Parameters.Add("@CpuNum",SqlDbType.SmallInt).Value = this.computerGroupComputerData.CpuNum;
			cmd.Parameters.Add("@ModUser",SqlDbType.VarChar,32).Value = this.computerGroupComputerData.ModUser;
			cmd.Parameters.Add("@ModDate",SqlDbType.DateTime).Value = DateTime.Now;
			cmd.Parameters.Add("@MaxOperations",SqlDbType.Int).Value = this.computerGroupComputerData.MaxOperations;
		}

		/// <summary>
		/// Mirrors the SQL Server overload with MySQL types. Keep all three overloads in step with
		/// the column lists in GetInsertSql and GetUpdateSql when a column is added or removed.
		/// </summary>
		private void AddParameters(MySql.Data.MySqlClient.MySqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = this.computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = this.computerGroupComputerData.GroupName;
			cmd.Parameters.Add("@ComputerName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = this.computerGroupComputerData.ComputerName;
			cmd.Parameters.Add("@Enabled",MySql.Data.MySqlClient.MySqlDbType.Int16).Value = this.computerGroupComputerData.Enabled;
			cmd.Parameters.Add("@LastStatus",MySql.Data.MySqlClient.MySqlDbType.VarChar,500).Value = this.computerGroupComputerData.Status;
			cmd.Parameters.Add("@Cpu",MySql.Data.MySqlClient.MySqlDbType.Int16).Value = this.computerGroupComputerData.Cpu;
			cmd.Parameters.Add("@CpuLevel",MySql.Data.MySqlClient.MySqlDbType.Int16).Value = this.computerGroupComputerData.CpuLevel;
			cmd.Parameters.Add("@CpuNum", MySql.Data.MySqlClient.MySqlDbType.Int16).Value = this.computerGroupComputerData.CpuNum;
			cmd.Parameters.Add("@ModUser",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = this.computerGroupComputerData.ModUser;
			cmd.Parameters.Add("@ModDate",MySql.Data.MySqlClient.MySqlDbType.DateTime).Value = DateTime.Now;
			cmd.Parameters.Add("@MaxOperations", MySql.Data.MySqlClient.MySqlDbType.Int32).Value = this.computerGroupComputerData.MaxOperations;
		}

		/// <summary>
		/// OLE DB binds by position, not by name, so these eleven Add calls must stay in exactly
		/// the column order of the insert and update text; swapping two lines would silently write
		/// values into the wrong columns.
		/// </summary>
		private void AddParameters(OleDbCommand cmd)
		{
			cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = this.computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",OleDbType.VarChar,32).Value = this.computerGroupComputerData.GroupName;
			cmd.Parameters.Add("@ComputerName",OleDbType.VarChar,32).Value = this.computerGroupComputerData.ComputerName;
			cmd.Parameters.Add("@Enabled",OleDbType.SmallInt).Value = this.computerGroupComputerData.Enabled;
			cmd.Parameters.Add("@LastStatus",OleDbType.VarChar,500).Value = this.computerGroupComputerData.Status;
			cmd.Parameters.Add("@Cpu",OleDbType.SmallInt).Value = this.computerGroupComputerData.Cpu;
			cmd.Parameters.Add("@CpuLevel",OleDbType.SmallInt).Value = this.computerGroupComputerData.CpuLevel;
			cmd.Parameters.Add("@CpuNum",OleDbType.SmallInt).Value = this.computerGroupComputerData.CpuNum;
			cmd.Parameters.Add("@ModUser",OleDbType.VarChar,32).Value = this.computerGroupComputerData.ModUser;
			cmd.Parameters.Add("@ModDate",OleDbType.Date).Value = DateTime.Now;
			cmd.Parameters.Add("@MaxOperations",OleDbType.Integer).Value = this.computerGroupComputerData.MaxOperations;
		}

		/// <summary>
		/// Picks named placeholders for SQL Server and MySQL and eleven positional ? marks for
		/// every other product; both forms list the same columns in the same order as
		/// AddParameters.
		/// </summary>
		private string GetInsertSql()
		{
			string sql;
			if(Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				sql = "Insert into ComputerGroupComputer(AppName, GroupName, ComputerName, Enabled, LastStatus, Cpu, CpuLevel, CpuNum, ModUser, ModDate, MaxOperations)\tValues (@AppName, @GroupName, @ComputerName, @Enabled, @LastStatus, @Cpu, @CpuLevel, @CpuNum, @ModUser, @ModDate, @MaxOperations)";
			}
			else
			{
				sql = "Insert into ComputerGroupComputer(AppName, GroupName, ComputerName, Enabled, LastStatus, Cpu, CpuLevel, CpuNum, ModUser, ModDate, MaxOperations)\tValues (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
			}
			return sql;
		}

		/// <summary>
		/// The key is only application and group, so one delete removes every computer row in that
		/// group, whatever the computer name.
		/// </summary>
		private string GetDeleteSql()
		{
			if(Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				return "Delete From ComputerGroupComputer Where AppName = @AppName and GroupName = @GroupName";
			}
			else
			{
				return "Delete From ComputerGroupComputer Where AppName = ? and GroupName = ?";
			}
		}

		/// <summary>
		/// Unlike the other Get*Sql helpers, this one also adds its six parameters to cmd as a side
		/// effect, so it must be given the very command that will run the returned text. AppName is
		/// set to its own value, so only the group name changes: for AppName "Payroll", GroupName
		/// "Nightly" and newName "Weekly", every Payroll/Nightly row becomes Payroll/Weekly.
		/// </summary>
		private string GetRenameSql(SqlCommand cmd, string newName)
		{
			cmd.Parameters.Add("@AppName",SqlDbType.VarChar,32).Value = this.computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",SqlDbType.VarChar,32).Value = newName;
			cmd.Parameters.Add("@ModUser",SqlDbType.VarChar,32).Value = this.computerGroupComputerData.ModUser;
			cmd.Parameters.Add("@ModDate",SqlDbType.DateTime).Value = DateTime.Now;
			cmd.Parameters.Add("@OldAppName",SqlDbType.VarChar,32).Value = computerGroupComputerData.AppName;
			cmd.Parameters.Add("@OldGroupName",SqlDbType.VarChar,32).Value = computerGroupComputerData.GroupName;
			return "Update ComputerGroupComputer set AppName = @AppName, GroupName = @GroupName, ModUser = @ModUser, ModDate = @ModDate Where AppName=@OldAppName And GroupName=@OldGroupName";
		}

		private string GetRenameSql(MySql.Data.MySqlClient.MySqlCommand cmd, string newName)
		{
			cmd.Parameters.Add("@AppName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = this.computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = newName;
			cmd.Parameters.Add("@ModUser",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = this.computerGroupComputerData.ModUser;
			cmd.Parameters.Add("@ModDate",MySql.Data.MySqlClient.MySqlDbType.DateTime).Value = DateTime.Now;
			cmd.Parameters.Add("@OldAppName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = computerGroupComputerData.AppName;
			cmd.Parameters.Add("@OldGroupName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = computerGroupComputerData.GroupName;
			return "Update ComputerGroupComputer set AppName = @AppName, GroupName = @GroupName, ModUser = @ModUser, ModDate = @ModDate Where AppName=@OldAppName And GroupName=@OldGroupName";
		}

		private string GetRenameSql(OleDbCommand cmd, string newName)
		{
			cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = this.computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",OleDbType.VarChar,32).Value = newName;
			cmd.Parameters.Add("@ModUser",OleDbType.VarChar,32).Value = this.computerGroupComputerData.ModUser;
			cmd.Parameters.Add("@ModDate",OleDbType.Date).Value = DateTime.Now;
			cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = computerGroupComputerData.AppName;
			cmd.Parameters.Add("@GroupName",OleDbType.VarChar,32).Value = computerGroupComputerData.GroupName;
			return "Update ComputerGroupComputer set AppName = ?, GroupName = ?, ModUser = ?, ModDate = ? Where AppName = ? And GroupName=?";
		}

		/// <summary>
		/// AppName, GroupName and ComputerName are set to the same values used in the Where clause,
		/// so the key columns never change and only the other eight columns are updated. The
		/// positional form has fourteen ? marks, eleven for the Set list and three for the Where
		/// clause.
		/// </summary>
		private string GetUpdateSql()
		{
			string sql;
			if(Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				sql = @"Update ComputerGroupComputer set AppName = @AppName,GroupName = @GroupName,ComputerName = @ComputerName,Enabled = @Enabled,LastStatus = @LastStatus,Cpu = @Cpu,CpuLevel = @CpuLevel,CpuNum = @CpuNum,ModUser = @ModUser,ModDate = @ModDate,MaxOperations = @MaxOperations Where AppName = @AppName and GroupName = @GroupName and ComputerName = @ComputerName";
			}
			else
			{
				sql = @"Update ComputerGroupComputer set AppName = ?,GroupName = ?,ComputerName = ?,Enabled = ?,LastStatus = ?,Cpu = ?,CpuLevel = ?,CpuNum = ?,ModUser = ?,ModDate = ?,MaxOperations = ? Where AppName = ? and GroupName = ? and ComputerName = ?";
			}
			return sql;
		}

		private ComputerGroupComputerWriter(
			ComputerGroupComputerData computerGroupComputerData)
		{
			this.computerGroupComputerData = computerGroupComputerData;
		}

		/// <summary>
		/// Looks up the row by application, group and computer name and reports whether the query
		/// returned any rows. It chooses the data adapter type the same way the writers do; the SQL
		/// Server branch returns early, so the MySQL check is reached only for other products.
		/// </summary>
		private bool ComputerGroupComputerExists()
		{
			// Assigns the inherited db before querying, so this check uses the database returned
			// by Database.SB32Database rather than whatever db held before.
			db = Database.SB32Database();
			if(Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter da = new SqlDataAdapter(new SqlCommand());
				da.SelectCommand.Parameters.Add("@AppName",SqlDbType.VarChar,32).Value =  computerGroupComputerData.AppName;
				da.SelectCommand.Parameters.Add("@GroupName",SqlDbType.VarChar,32).Value =  computerGroupComputerData.GroupName;
				da.SelectCommand.Parameters.Add("@ComputerName",SqlDbType.VarChar,32).Value =  computerGroupComputerData.ComputerName;
				return db.GetTable(da,"Select Name From ComputerGroupComputer Where AppName = @AppName and GroupName = @GroupName and ComputerName = @ComputerName").Rows.Count>0;
			}
			if(Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySql.Data.MySqlClient.MySqlDataAdapter da = new MySql.Data.MySqlClient.MySqlDataAdapter(new MySql.Data.MySqlClient.MySqlCommand());
				da.SelectCommand.Parameters.Add("@AppName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value =  computerGroupComputerData.AppName;
				da.SelectCommand.Parameters.Add("@GroupName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value =  computerGroupComputerData.GroupName;
				da.SelectCommand.Parameters.Add("@ComputerName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value =  computerGroupComputerData.ComputerName;
				return db.GetTable(da,"Select Name From ComputerGroupComputer Where AppName = @AppName and GroupName = @GroupName and ComputerName = @ComputerName").Rows.Count>0;
			}
			else
			{
				OleDbDataAdapter da = new OleDbDataAdapter(new OleDbCommand());
				da.SelectCommand.Parameters.Add("@AppName",OleDbType.VarChar,32).Value =  computerGroupComputerData.AppName;
				da.SelectCommand.Parameters.Add("@GroupName",OleDbType.VarChar,32).Value =  computerGroupComputerData.GroupName;
				da.SelectCommand.Parameters.Add("@ComputerName",OleDbType.VarChar,32).Value =  computerGroupComputerData.ComputerName;
				return db.GetTable(da,"Select Name From ComputerGroupComputer Where AppName = ? and GroupName = ? and ComputerName = ?").Rows.Count>0;
			}
		}

		/// <summary>
		/// Simply the negation of the existence query; the result is read at call time, so another
		/// writer can change it before a later insert.
		/// </summary>
		public bool IsNewComputerGroupComputer()
		{
			return(!ComputerGroupComputerExists());
		}

		private string GetSql()
		{
			return GetInsertSql();
		}

		/// <summary>
		/// Replaces the non-key columns of the row that matches the given application, group and
		/// computer name. If no row matches, nothing is inserted by this method.
		/// </summary>
		public static void Update(ComputerGroupComputerData computerGroupComputerData)
		{
			ComputerGroupComputerWriter tw =
				new ComputerGroupComputerWriter(computerGroupComputerData);
			if(Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlCommand cmd = null;
				cmd = tw.db.Command(tw.GetUpdateSql());
				tw.AddParameters(cmd);
				tw.Write(cmd);
			}
			else if(Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySql.Data.MySqlClient.MySqlCommand cmd = null;
				cmd = tw.db.MySql_Command(tw.GetUpdateSql());
				tw.AddParameters(cmd);
				tw.Write(cmd);
			}
			else
			{
				OleDbCommand cmd = null;
				cmd = tw.db.OleCommand(tw.GetUpdateSql());
				tw.AddParameters(cmd);
				// The OLE DB update text has fourteen positional marks, so after the eleven Set
				// values these three key values are appended again, in the Where clause order, to
				// fill the last three marks.
				cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = computerGroupComputerData.AppName;
				cmd.Parameters.Add("@GroupName",OleDbType.VarChar,32).Value = computerGroupComputerData.GroupName;
				cmd.Parameters.Add("@ComputerName",OleDbType.VarChar,32).Value = computerGroupComputerData.ComputerName;
				tw.Write(cmd);
			}
		}

		/// <summary>
		/// Inserts each element of the list as its own row through a separate command and Write
		/// call; an empty list writes nothing. Each element is cast to ComputerGroupComputerData by
		/// the foreach, so an element of any other type throws an InvalidCastException when it is
		/// reached.
		/// </summary>
		public static void Write(System.Collections.ArrayList computerGroupComputer)
		{
			if(Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlCommand insertCommand = null;
				foreach(ComputerGroupComputerData computerGroupComputerData in computerGroupComputer)
				{
					ComputerGroupComputerWriter tw =
						new ComputerGroupComputerWriter(computerGroupComputerData);
					insertCommand = new SqlCommand(tw.GetInsertSql());
					tw.AddParameters(insertCommand);
					tw.Write(insertCommand);
				}
			}
			else if(Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySql.Data.MySqlClient.MySqlCommand insertCommand = null;
				foreach(ComputerGroupComputerData computerGroupComputerData in computerGroupComputer)
				{
					ComputerGroupComputerWriter tw =
						new ComputerGroupComputerWriter(computerGroupComputerData);
					insertCommand = new MySql.Data.MySqlClient.MySqlCommand(tw.GetInsertSql());
					tw.AddParameters(insertCommand);
					tw.Write(insertCommand);
				}
			}
			else
			{
				OleDbCommand insertCommand = null;
				foreach(ComputerGroupComputerData computerGroupComputerData in computerGroupComputer)
				{
					ComputerGroupComputerWriter tw =
						new ComputerGroupComputerWriter(computerGroupComputerData);
					insertCommand = new OleDbCommand(tw.GetInsertSql());
					tw.AddParameters(insertCommand);
					tw.Write(insertCommand);
				}
			}
		}

		/// <summary>
		/// Deletes the given name from table.  Assume caller asks the questions.
		/// </summary>
		public static void Delete(ComputerGroupData cgd) 
		{
			// Holding the shared lock keeps a Delete and a Rename in this process from running at
			// the same time against the same table.
			lock(typeLockObject)
			{
				// Only the two key fields are filled, from the group record; its Name becomes
				// GroupName, and the other fields of the key row stay at their defaults because
				// only these two parameters are added.
				ComputerGroupComputerData keyData = new ComputerGroupComputerData();
				keyData.AppName = cgd.AppName;
				keyData.GroupName = cgd.Name;
				ComputerGroupComputerWriter tw =
					new ComputerGroupComputerWriter(keyData);
				if(Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = tw.db.Command();
					cmd.CommandText = tw.GetDeleteSql();
					cmd.Parameters.Add("@AppName",SqlDbType.VarChar,32).Value = keyData.AppName;
					cmd.Parameters.Add("@GroupName",SqlDbType.VarChar,32).Value = keyData.GroupName;
					tw.Write(cmd);
				}
				else if(Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySql.Data.MySqlClient.MySqlCommand cmd = tw.db.MySql_Command();
					cmd.CommandText = tw.GetDeleteSql();
					cmd.Parameters.Add("@AppName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = keyData.AppName;
					cmd.Parameters.Add("@GroupName",MySql.Data.MySqlClient.MySqlDbType.VarChar,32).Value = keyData.GroupName;
					tw.Write(cmd);
				}
				else
				{
					OleDbCommand cmd = tw.db.OleCommand();
					cmd.CommandText = tw.GetDeleteSql();
					cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = keyData.AppName;
					cmd.Parameters.Add("@GroupName",OleDbType.VarChar,32).Value = keyData.GroupName;
					tw.Write(cmd);
				}
			}
		}

		public static void Rename(ComputerGroupData cgd)
		{
			// Shares the same lock as Delete, so a rename and a delete of the same group in this
			// process run one after the other rather than overlapping.
			lock(typeLockObject)
			{
				// ModUser is copied from the group record so the updated rows record who made the
				// rename; GroupName holds the old name, and the new name arrives separately as
				// cgd.NewName.
				ComputerGroupComputerData keyData = new ComputerGroupComputerData();
				keyData.AppName = cgd.AppName;
				keyData.GroupName = cgd.Name;
				keyData.ModUser = cgd.ModUser;
				ComputerGroupComputerWriter tw =
					new ComputerGroupComputerWriter(keyData);
				if(Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = tw.db.Command();
					// GetRenameSql adds the parameters to cmd before this line assigns the text it
					// returns, so the command is complete only after both steps have run.
					cmd.CommandText = tw.GetRenameSql(cmd,cgd.NewName);
					tw.Write(cmd);
				}
				else if(Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySql.Data.MySqlClient.MySqlCommand cmd = tw.db.MySql_Command();
					cmd.CommandText = tw.GetRenameSql(cmd,cgd.NewName);
					tw.Write(cmd);
				}
				else
				{
					OleDbCommand cmd = tw.db.OleCommand();
					cmd.CommandText = tw.GetRenameSql(cmd,cgd.NewName);
					tw.Write(cmd);
				}
			}
		}
	}
}
