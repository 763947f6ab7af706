/*
 * Writes and deletes rows of the Runbook table for one RunbookData record, on SQL Server, on MySQL
 * and, for any other product, through OleDb. The static Write and Delete methods each wrap the
 * record in a RunbookWriter, take the branch matching Database.DatabaseProduct, get a command from
 * the inherited db object, fill its parameters and pass it to the base class Write. Write first
 * runs RunbookExists, which looks the record up by its four key columns and also assigns db, so
 * the existence check has to come before any command is created. Write then inserts a new row or
 * updates the text fields of the existing one. Both public static methods share one lock.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using MySql.Data;
using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Class used to write runbook data to the database
	/// </summary>
	public class RunbookWriter: TableWriter
	{
		/// <summary>
		/// Record whose key fields (AppName, ObjectName, ObjectType, Category) and text fields feed
		/// every parameter method; it is set only by the one-argument constructor.
		/// </summary>
		private RunbookData runbookData;	

		/// <summary>
		/// Leaves runbookData null, so the existence check and the parameter methods, which all
		/// read its fields, need the one-argument constructor instead.
		/// </summary>
		public RunbookWriter()
		{
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="runbookData">Arch RunbookData</param>
		public RunbookWriter(RunbookData runbookData)
		{
			this.runbookData = runbookData;
		}

		/// <summary>
		/// Add the parameter values
		/// </summary>
		/// <param name="cmd"></param>
		private void AddParameters(SqlCommand cmd)
		{
			// SQL Server binds these by name, so the order in which the seven values are added
			// does not matter here.
			cmd.Parameters.Add("@AppName",System.Data.SqlDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectName",SqlDbType.VarChar,32).Value = runbookData.ObjectName;
			cmd.Parameters.Add("@ObjectType",SqlDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@Category",SqlDbType.VarChar,32).Value = runbookData.Category;
			cmd.Parameters.Add("@UserText",SqlDbType.NText).Value = runbookData.UserText;
			cmd.Parameters.Add	("@ModUser",SqlDbType.VarChar,32).Value = runbookData.ModUser;
			// ModDate is the local clock time at the moment the parameters are built, not a value
			// taken from the record.
			cmd.Parameters.Add("@ModDate",SqlDbType.DateTime).Value = DateTime.Now;			
		}

		/// <summary>
		/// Add the parameter values
		/// </summary>
		/// <param name="cmd"></param>
		private void AddParameters(MySqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName",MySqlDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectName",MySqlDbType.VarChar,32).Value = runbookData.ObjectName;
			cmd.Parameters.Add("@ObjectType",MySqlDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@Category",MySqlDbType.VarChar,32).Value = runbookData.Category;
			cmd.Parameters.Add("@UserText",MySqlDbType.Text).Value = runbookData.UserText;
			cmd.Parameters.Add("@ModUser",MySqlDbType.VarChar,32).Value = runbookData.ModUser;
			cmd.Parameters.Add("@ModDate",MySqlDbType.DateTime).Value = DateTime.Now;			
		}

		/// <summary>
		/// Add parameters to the insert 
		/// </summary>
		/// <param name="cmd"></param>
		private void AddParameters(OleDbCommand cmd)
		{
			// OleDb binds ? placeholders by position and ignores the names, so this order
			// (AppName, ObjectName, ObjectType, Category, UserText, ModUser, ModDate) is what
			// decides the binding, and it matches the column order of the OleDb insert statement.
			cmd.Parameters.Add("@AppName",System.Data.OleDb.OleDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectName",OleDbType.VarChar,32).Value = runbookData.ObjectName;
			cmd.Parameters.Add("@ObjectType",OleDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@Category",OleDbType.VarChar,32).Value = runbookData.Category;
			cmd.Parameters.Add("@UserText",OleDbType.LongVarChar).Value = runbookData.UserText;
			cmd.Parameters.Add	("@ModUser",OleDbType.VarChar,32).Value = runbookData.ModUser;
			cmd.Parameters.Add("@ModDate",OleDbType.Date).Value = DateTime.Now;			
		}
	
		/// <summary>
		/// Does the runbook information exist in the database
		/// </summary>
		/// <returns>Whether the runbook exists</returns>
		bool RunbookExists()
		{
			// Write relies on this assignment, because it creates its command from rw.db only
			// after IsNewRunbook has called this method.
			db = Database.SB32Database();
			string sql = "";
			
			// The key is the four columns AppName, ObjectType, ObjectName and Category; any
			// matching row, even more than one, makes the result true.
			if (Database.DatabaseProduct == DbmsName.SQLServer)	
			{
				sql = "Select AppName From Runbook Where AppName = @AppName and ObjectType = @ObjectType And ObjectName = @ObjectName and Category = @Category";

				SqlDataAdapter da = db.Adapter(sql);
				DataSet ds = new DataSet();

				da.SelectCommand.Parameters.Add("@AppName",SqlDbType.VarChar,32).Value = runbookData.AppName;
				da.SelectCommand.Parameters.Add	("@ObjectType",SqlDbType.VarChar,32).Value = runbookData.ObjectType;
				da.SelectCommand.Parameters.Add ("@ObjectName",SqlDbType.VarChar,32).Value = runbookData.ObjectName;
				da.SelectCommand.Parameters.Add("@Category",SqlDbType.VarChar,32).Value = runbookData.Category;

				// Only the row count of the first table is read, so the selected AppName value
				// itself is never used.
				ds = db.GetDataSet(da,sql);

				return (ds.Tables[0].Rows.Count > 0);
			}
				// MySQL
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				sql = "Select AppName From Runbook Where AppName = @AppName and ObjectType = @ObjectType And ObjectName = @ObjectName and Category = @Category";

				MySqlDataAdapter da = db.MySQLAdapter(sql);
				DataSet ds = new DataSet();

				da.SelectCommand.Parameters.Add("@AppName",MySqlDbType.VarChar,32).Value = runbookData.AppName;
				da.SelectCommand.Parameters.Add	("@ObjectType",MySqlDbType.VarChar,32).Value = runbookData.ObjectType;
				da.SelectCommand.Parameters.Add ("@ObjectName",MySqlDbType.VarChar,32).Value = runbookData.ObjectName;
				da.SelectCommand.Parameters.Add("@Category",MySqlDbType.VarChar,32).Value = runbookData.Category;

				ds = db.GetDataSet(da,sql);

				return (ds.Tables[0].Rows.Count > 0);
			}
			else
			{
				// OleDb placeholders are positional, so the four parameters below are added in the
				// same order as the ? marks: AppName, ObjectType, ObjectName, Category.
				sql = "Select AppName From Runbook Where AppName = ? and ObjectType = ? And ObjectName = ? and Category = ?";

				OleDbDataAdapter da = db.OleAdapter(sql);
				DataSet ds = new DataSet();

				da.SelectCommand.Parameters.Add("@AppName",System.Data.OleDb.OleDbType.VarChar,32).Value = runbookData.AppName;
				da.SelectCommand.Parameters.Add ("@ObjectType",System.Data.OleDb.OleDbType.VarChar,32).Value = runbookData.ObjectType;
				da.SelectCommand.Parameters.Add ("@ObjectName",System.Data.OleDb.OleDbType.VarChar,32).Value = runbookData.ObjectName;
				da.SelectCommand.Parameters.Add("@Category",System.Data.OleDb.OleDbType.VarChar,32).Value = runbookData.Category;

				ds = db.GetDataSet(da,sql);

				return (ds.Tables[0].Rows.Count > 0);
			}
		}

		/// <summary>
		/// Is this an insert or update
		/// </summary>
		/// <returns>Is this an insert or update</returns>
		public bool IsNewRunbook()
		{
			// True means Write should insert; each call runs a fresh query against the database.
			return !(this.RunbookExists());
		}

		/// <summary>
		/// Get the sql for runbook updates
		/// </summary>
		/// <returns></returns>
		private string GetSql()
		{
			// Chooses insert or update SQL from the current database state, which costs one
			// existence query.
			if (this.IsNewRunbook())
			{
				return this.GetInsertSql();
			}
			else
			{
				return this.GetUpdateSql();
			}
		}

		/// <summary>
		/// Insert sql for runbook
		/// </summary>
		/// <returns></returns>
		private string GetInsertSql()
		{
			string sql = "";
				
			// SQL Server and MySQL take named @ parameters; every other product gets the
			// positional ? form.
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)	
			{
				sql = "Insert into Runbook(AppName, ObjectName, ObjectType, Category, UserText, ModUser, ModDate) Values (@AppName, @ObjectName, @ObjectType, @Category, @UserText, @ModUser, @ModDate)";
			}
			else
			{
				sql = "Insert into Runbook(AppName, ObjectName, ObjectType, Category, UserText, ModUser, ModDate) Values (?, ?, ?, ?, ?, ?, ?)";
			}
			
			return sql;
		}

		/// <summary>
		/// Delete sql for runbook 
		/// </summary>
		/// <returns></returns>
		private string GetDeleteSql()
		{
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				return "Delete From Runbook Where AppName = @AppName and ObjectName = @ObjectName and ObjectType = @ObjectType and Category = @Category";
			}
			else
			{
				return "Delete From Runbook Where AppName = ? and ObjectName = ? and ObjectType = ? and Category = ?";
			}
		}

		/// <summary>
		/// Runbook update statement
		/// </summary>
		/// <returns></returns>
		private string GetUpdateSql()
		{
			string sql = "";

			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				// Only UserText, ModUser and ModDate change; the four key columns select the row
				// and are never rewritten. For example, saving new UserText for an existing key
				// replaces that row's text and stamps ModDate with the current time.
				sql = "Update Runbook set UserText = @UserText, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName and ObjectName = @ObjectName and ObjectType = @ObjectType and Category = @Category";
			}
			else
			{
				// The three set values come before the four key values, which is why
				// AddParametersUpdateOle adds them first.
				sql = "Update Runbook set UserText = ?,ModUser = ?, ModDate = ? Where AppName = ? and ObjectName = ? and ObjectType = ? and Category = ?";
			}

			return sql;
		}

		/// <summary>
		/// Add parameters
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="all"></param>
		private void AddParameters(SqlCommand cmd,bool all)
		{
			cmd.Parameters.Add("@AppName",SqlDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectType",SqlDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@ObjectName",SqlDbType.VarChar,32).Value = runbookData.ObjectName;
			// With all false only AppName, ObjectType and ObjectName are added, which is why
			// Delete adds @Category on its own afterwards.
			if (all)
			{
				cmd.Parameters.Add("@Category",SqlDbType.VarChar,32).Value = runbookData.Category;
				cmd.Parameters.Add("@UserText",SqlDbType.Text).Value = runbookData.UserText;
				cmd.Parameters.Add("@ModUser",SqlDbType.VarChar,32).Value = runbookData.ModUser;
				cmd.Parameters.Add("@ModDate",SqlDbType.DateTime).Value = DateTime.Now;			
			}
		}

		/// <summary>
		/// Add parameters
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="all"></param>
		private void AddParameters(MySqlCommand cmd,bool all)
		{
			cmd.Parameters.Add("@AppName",MySqlDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectType",MySqlDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@ObjectName",MySqlDbType.VarChar,32).Value = runbookData.ObjectName;
			
			if (all)
			{
				cmd.Parameters.Add("@Category",MySqlDbType.VarChar,32).Value = runbookData.Category;
				cmd.Parameters.Add("@UserText",MySqlDbType.Text).Value = runbookData.UserText;
				cmd.Parameters.Add("@ModUser",MySqlDbType.VarChar,32).Value = runbookData.ModUser;
				cmd.Parameters.Add("@ModDate",MySqlDbType.DateTime).Value = DateTime.Now;			
			}
		}

		/// <summary>
		/// The order matches the ? marks of the OleDb insert statement; with all false only the
		/// four key values are added.
		/// </summary>
		private void AddParametersInsertOle(OleDbCommand cmd,bool all)
		{
			cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectName",OleDbType.VarChar,32).Value = runbookData.ObjectName;
			cmd.Parameters.Add("@ObjectType",OleDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@Category",OleDbType.VarChar,32).Value = runbookData.Category;
			
			if (all)
			{
				cmd.Parameters.Add("@UserText",OleDbType.LongVarChar).Value = runbookData.UserText;
				cmd.Parameters.Add("@ModUser",OleDbType.VarChar,32).Value = runbookData.ModUser;
				cmd.Parameters.Add("@ModDate",OleDbType.Date).Value = DateTime.Now;			
			}
		}

		/// <summary>
		/// The set values go first and the key values second, matching the positional OleDb update
		/// statement.
		/// </summary>
		private void AddParametersUpdateOle(OleDbCommand cmd,bool all)
		{
			if (all)
			{
				cmd.Parameters.Add("@UserText",OleDbType.LongVarChar).Value = runbookData.UserText;
				cmd.Parameters.Add("@ModUser",OleDbType.VarChar,32).Value = runbookData.ModUser;
				cmd.Parameters.Add("@ModDate",OleDbType.Date).Value = DateTime.Now;			
			}
			cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectName",OleDbType.VarChar,32).Value = runbookData.ObjectName;
			cmd.Parameters.Add("@ObjectType",OleDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@Category",OleDbType.VarChar,32).Value = runbookData.Category;
		}

		/// <summary>
		/// Adds the four key values in the order of the ? marks in the OleDb delete statement.
		/// </summary>
		private void AddDeleteParams(System.Data.OleDb.OleDbCommand cmd)
		{
			cmd.Parameters.Add("@AppName",OleDbType.VarChar,32).Value = runbookData.AppName;
			cmd.Parameters.Add("@ObjectName",OleDbType.VarChar,32).Value = runbookData.ObjectName;
			cmd.Parameters.Add("@ObjectType",OleDbType.VarChar,32).Value = runbookData.ObjectType;
			cmd.Parameters.Add("@Category",OleDbType.VarChar,32).Value = runbookData.Category;
		}

		/// <summary>
		/// Shared by Write and Delete so that, within this process, an existence check and the
		/// insert or update that follows it run without another Write or Delete in between.
		/// </summary>
		private static System.Object typeLockObject = new System.Object();

		/// <summary>
		/// Write runbook to table 
		/// </summary>
		/// <param name="rd"></param>
		public static void Write(RunbookData rd)
		{
			lock (typeLockObject)
			{
				RunbookWriter rw = new RunbookWriter(rd);
				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = null;

					// This call also assigns rw.db through RunbookExists, so it must stay before
					// rw.db.Command.
					if (rw.IsNewRunbook())
					{
						cmd = rw.db.Command(rw.GetInsertSql());
					}
					else
					{
						cmd = rw.db.Command(rw.GetUpdateSql());
					}

					// Because the parameters are named, the same seven-value set serves both the
					// insert and the update statement.
					rw.AddParameters(cmd,true);
					rw.Write(cmd);
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlCommand cmd = null;

					if (rw.IsNewRunbook())
					{
						cmd = rw.db.MySql_Command(rw.GetInsertSql());
					}
					else
					{
						cmd = rw.db.MySql_Command(rw.GetUpdateSql());
					}

					rw.AddParameters(cmd,true);
					rw.Write(cmd);
				}
				else
				{
					OleDbCommand cmd = null;

					// OleDb needs a different parameter order for each statement, so each branch
					// adds its own parameters instead of sharing one call.
					if (rw.IsNewRunbook())
					{
						cmd = rw.db.OleCommand(rw.GetInsertSql());
						rw.AddParametersInsertOle(cmd,true);
					}
					else
					{
						cmd = rw.db.OleCommand(rw.GetUpdateSql());
						rw.AddParametersUpdateOle(cmd,true);
					}
					rw.Write(cmd);
				}
			}
		}

		/// <summary>
		/// Delete the specified runbook
		/// </summary>
		/// <param name="rd"></param>
		public static void Delete(RunbookData rd)
		{
			lock (typeLockObject)
			{
				RunbookWriter rw = new RunbookWriter(rd);
				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = null;
					// Delete never calls RunbookExists, so it assigns db itself before creating
					// the command.
					rw.db = Database.SB32Database();
					cmd = rw.db.Command(rw.GetDeleteSql());

					// Adds the three key values, then Category, which completes the four-column
					// key of the delete statement.
					rw.AddParameters(cmd,false);
					cmd.Parameters.Add("@Category",SqlDbType.VarChar,32).Value = rd.Category;
					rw.Write(cmd);
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlCommand cmd = null;
					rw.db = Database.SB32Database();
					cmd = rw.db.MySql_Command(rw.GetDeleteSql());

					rw.AddParameters(cmd,false);
					cmd.Parameters.Add("@Category",MySqlDbType.VarChar,32).Value = rd.Category;
					rw.Write(cmd);
				}
				else
				{
					System.Data.OleDb.OleDbCommand cmd = null;
					rw.db = Database.SB32Database();
					cmd = rw.db.OleCommand(rw.GetDeleteSql());

					// AddDeleteParams supplies all four key values in positional order, so no
					// separate Category is added here.
					rw.AddDeleteParams(cmd);
					rw.Write(cmd);
				}
			}
		}
	}
}
