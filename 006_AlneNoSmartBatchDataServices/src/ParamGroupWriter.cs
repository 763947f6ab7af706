/*
 * Saves or deletes a single ParamGroup row for the database product in use. Write wraps the given
 * ParamGroupData in a private writer instance and asks the database whether a row with the same
 * AppName and Name exists. It then runs either an insert or an update, built from GetInsertSql or
 * GetUpdateSql plus the matching AddParameters overload. Delete works the same way with a
 * GetDeleteSql overload. Both static entry points hold one type-wide lock for their whole run, so
 * within one process a check and the write that follows it never interleave with another Write or
 * Delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	public class ParamGroupWriter :  TableWriter
	{
		/// <summary>
		/// The group being written; every parameter binder and the existence check read their
		/// values from here.
		/// </summary>
		private ParamGroupData paramGroupData;

		/// <summary>
		/// Static, so one lock object serializes Write and Delete across all instances.
		/// </summary>
		private static object typeLockObject = new Object();

		/// <summary>
		/// Private, so instances are created only inside Write and Delete.
		/// </summary>
		private ParamGroupWriter(ParamGroupData paramGroupData)
		{
			this.paramGroupData = paramGroupData;
		}

		private void AddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar,32).Value=paramGroupData.AppName;
			cmd.Parameters.Add("@Name", SqlDbType.VarChar,32).Value=paramGroupData.Name;
			cmd.Parameters.Add("@Description", SqlDbType.VarChar,64).Value=paramGroupData.Description;
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar,32).Value=paramGroupData.ModUser;
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value=DateTime.Now;
		}

		private void AddParameters(MySqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar,32).Value=paramGroupData.AppName;
			cmd.Parameters.Add("@Name", MySqlDbType.VarChar,32).Value=paramGroupData.Name;
			cmd.Parameters.Add("@Description", MySqlDbType.VarChar,64).Value=paramGroupData.Description;
			cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar,32).Value=paramGroupData.ModUser;
			cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value=DateTime.Now;
		}

		/// <summary>
		/// With OleDb the order of these five additions must match the order of the question marks
		/// in the insert and update text.
		/// </summary>
		private void AddParameters(OleDbCommand cmd)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar,32).Value=paramGroupData.AppName;
			cmd.Parameters.Add("@Name", OleDbType.VarChar,32).Value=paramGroupData.Name;
			cmd.Parameters.Add("@Description", OleDbType.VarChar,64).Value=paramGroupData.Description;
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar,32).Value=paramGroupData.ModUser;
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value=DateTime.Now;
		}

		private string GetInsertSql()
		{
			string sql;
			// SQL Server and MySQL share the named-parameter text; every other product gets
			// positional placeholders.
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL) 
			{
				sql = "Insert into ParamGroup(AppName, Name, Description, ModUser, ModDate)"+
					"	Values (@AppName, @Name, @Description, @ModUser, @ModDate)";
			}
			else 
			{
				sql = "Insert into ParamGroup(AppName, Name, Description, ModUser, ModDate)"+
					"	Values (?, ?, ?, ?, ?)";
			}
			return sql;
		}

		/// <summary>
		/// Binds the key from the held paramGroupData and returns the delete text, which the caller
		/// assigns to the command afterward.
		/// </summary>
		private string GetDeleteSql(SqlCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = paramGroupData.AppName;
			cmd.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = paramGroupData.Name;
			return "Delete From ParamGroup Where AppName = @AppName and Name = @Name";
		}

		private string GetDeleteSql(MySqlCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = paramGroupData.AppName;
			cmd.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = paramGroupData.Name;
			return "Delete From ParamGroup Where AppName = @AppName and Name = @Name";
		}

		private string GetDeleteSql(OleDbCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = paramGroupData.AppName;
			cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = paramGroupData.Name;
			return "Delete From ParamGroup Where AppName = ? and Name = ?";
		}

		private string GetUpdateSql()
		{
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL) 
			{
				// AppName and Name are set to the values the Where clause matches on, so an update
				// rewrites only Description, ModUser and ModDate and leaves the key as it was.
				return "Update ParamGroup set AppName = @AppName,"+
							"Name = @Name,"+
							"Description = @Description,"+
							"ModUser = @ModUser,"+
							"ModDate = @ModDate Where AppName = @AppName and Name = @Name";
			} 
			else 
			{
				// This form has seven placeholders: five for the set list and two for the Where
				// clause, which Write supplies separately for OleDb.
				return "Update ParamGroup set AppName = ?,"+
					"Name = ?,"+
					"Description = ?,"+
					"ModUser = ?,"+
					"ModDate = ? Where AppName = ? and Name = ?";
			}
		}

		private bool ParamGroupExists()
		{
			// Assigns db before the query; Write reaches this through IsNewParamGroup before it
			// creates its command from db.
			db = Database.SB32Database();

			string sql;
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer) 
			{
				 sql = "Select Name From ParamGroup Where AppName = @AppName and Name = @Name";

				SqlDataAdapter adapter = new SqlDataAdapter();
				adapter.SelectCommand = new SqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = paramGroupData.AppName;
				adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = paramGroupData.Name;
				ds = db.GetDataSet(adapter, sql);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL) 
			{
				sql = "Select Name From ParamGroup Where AppName = @AppName and Name = @Name";

				MySqlDataAdapter adapter = new MySqlDataAdapter();
				adapter.SelectCommand = new MySqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = paramGroupData.AppName;
				adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = paramGroupData.Name;
				ds = db.GetDataSet(adapter, sql);
			}
			else 
			{
				sql = "Select Name From ParamGroup Where AppName = ? and Name = ?";
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				adapter.SelectCommand = new OleDbCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = paramGroupData.AppName;
				adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = paramGroupData.Name;
				ds = db.GetDataSet(adapter, sql);
			}

			// Any matching row counts as existing; only Name is selected because just the row
			// count is used.
			return (ds.Tables[0].Rows.Count > 0);
		}

		/// <summary>
		/// Each call runs a new query, so the answer can change between calls.
		/// </summary>
		public bool IsNewParamGroup()
		{
			return !ParamGroupExists();
		}

		/// <summary>
		/// Returns update text for an existing group and insert text otherwise, using the same
		/// check as Write.
		/// </summary>
		private string GetSql()
		{
			if (!IsNewParamGroup())
				return GetUpdateSql();
			return GetInsertSql();
		}

		public static void Write(ParamGroupData paramGroupData, bool add)
		{
			// Held across both the existence check and the command that follows, so the two stay
			// together within this process.
			lock(typeLockObject) 
			{
				ParamGroupWriter paramGroupWriter = new ParamGroupWriter(paramGroupData);
				if (Database.DatabaseProduct == DbmsName.SQLServer) 
				{
					// A missing row is inserted whatever add says.
					if (paramGroupWriter.IsNewParamGroup()) 
					{
						SqlCommand cmd = paramGroupWriter.db.Command(paramGroupWriter.GetInsertSql());
						paramGroupWriter.AddParameters(cmd);
						paramGroupWriter.Write(cmd);
					}
					else 
					{
						// With add set, an existing row is an error and nothing is written; with
						// add clear, the row is updated.
						if (add)
							throw new ApplicationException(Msg.GetMsg(21, paramGroupData.Name));
						SqlCommand cmd = paramGroupWriter.db.Command(paramGroupWriter.GetUpdateSql());
						paramGroupWriter.AddParameters(cmd);
						paramGroupWriter.Write(cmd);
					}
				}
				else 
				{
					if (Database.DatabaseProduct == DbmsName.MySQL) 
					{
						if (paramGroupWriter.IsNewParamGroup()) 
						{
							MySqlCommand cmd = paramGroupWriter.db.MySql_Command(paramGroupWriter.GetInsertSql());
							paramGroupWriter.AddParameters(cmd);
							paramGroupWriter.Write(cmd);
						}
						else 
						{
							if (add)
								throw new ApplicationException(Msg.GetMsg(21, paramGroupData.Name));
							MySqlCommand cmd = paramGroupWriter.db.MySql_Command(paramGroupWriter.GetUpdateSql());
							paramGroupWriter.AddParameters(cmd);
							paramGroupWriter.Write(cmd);
						}
					}
					else 
					{
						if (paramGroupWriter.IsNewParamGroup()) 
						{
							OleDbCommand cmd = paramGroupWriter.db.OleCommand(paramGroupWriter.GetInsertSql());
							paramGroupWriter.AddParameters(cmd);
							paramGroupWriter.Write(cmd);
						}
						else 
						{
							if (add)
								throw new ApplicationException(Msg.GetMsg(21, paramGroupData.Name));
							OleDbCommand cmd = paramGroupWriter.db.OleCommand(paramGroupWriter.GetUpdateSql());
							paramGroupWriter.AddParameters(cmd);
							// AddParameters fills the first five question marks, and these two
							// repeat the key for the sixth and seventh in the Where clause, in
							// that order.
							cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value  = paramGroupData.AppName;
							cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = paramGroupData.Name;
							paramGroupWriter.Write(cmd);
						}
					}
				}
			}
		}

		public static void Delete(ParamGroupData paramGroupData)
		{
			lock(typeLockObject) 
			{
				ParamGroupWriter paramGroupWriter = new ParamGroupWriter(paramGroupData);
				if (Database.DatabaseProduct == DbmsName.SQLServer) 
				{
					// The command is created empty and gets its text from GetDeleteSql, which also
					// binds the key parameters on it.
					SqlCommand cmd = paramGroupWriter.db.Command();
					cmd.CommandText = paramGroupWriter.GetDeleteSql(cmd, paramGroupData.AppName, paramGroupData.Name);
					paramGroupWriter.Write(cmd);
				}
				else
					if (Database.DatabaseProduct == DbmsName.MySQL) 
				{
					MySqlCommand cmd = paramGroupWriter.db.MySql_Command();
					cmd.CommandText = paramGroupWriter.GetDeleteSql(cmd, paramGroupData.AppName, paramGroupData.Name);
					paramGroupWriter.Write(cmd);
				}
				else 
				{
					OleDbCommand cmd = paramGroupWriter.db.OleCommand();
					cmd.CommandText = paramGroupWriter.GetDeleteSql(cmd, paramGroupData.AppName, paramGroupData.Name);
					paramGroupWriter.Write(cmd);
				}
			}
		}


	}
}
