using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Inserts, updates and deletes Alert rows; all writes in the process are serialised on one
	/// static lock.
	/// </summary>
	public class AlertWriter : TableWriter
	{
		private static object typeLockObject = new System.Object();
		private AlertData alertData;

		private AlertWriter(AlertData alertData)
		{
			this.alertData = alertData;
		}
			
		//Check on Alert existence
		private bool AlertExisits()
		{
			// Assigns the inherited db field from the shared database factory before querying.
			db = Database.SB32Database();

			if(Database.DatabaseProduct == DbmsName.SQLServer)
			{
				string sqlStatement = "Select Name From Alert Where AppName = @AppName and Name = @Name";
				SqlDataAdapter adapter = new SqlDataAdapter();
				adapter.SelectCommand = new SqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = alertData.AppName;	
				// When the alert has been renamed, existence is checked under its old name so the
				// stored row is found.
				if(alertData.OriginalName != alertData.Name)
				{
					adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = alertData.OriginalName;		
				}
				else
				{
					adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = alertData.Name;		
				}
				DataSet ds = db.GetDataSet(adapter, sqlStatement);
		
				if(ds.Tables.Count > 0)
				{
					if(ds.Tables[0].Rows.Count > 0)
					{
						return true;					
					}
				}
				return false;
			}
			else if(Database.DatabaseProduct == DbmsName.MySQL)
			{
				string sqlStatement = "Select Name From Alert Where AppName = @AppName and Name = @Name";
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				adapter.SelectCommand = new MySqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = alertData.AppName;	
				if(alertData.OriginalName != alertData.Name)
				{
					adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = alertData.OriginalName;		
				}
				else
				{
					adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = alertData.Name;		
				}
				DataSet ds = db.GetDataSet(adapter, sqlStatement);
		
				if(ds.Tables.Count > 0)
				{
					if(ds.Tables[0].Rows.Count > 0)
					{
						return true;					
					}
				}
				return false;
			}
			else
			{
				string sqlStatement = "Select Name From Alert Where AppName = ? and Name = ?";
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				adapter.SelectCommand = new OleDbCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = alertData.AppName;	
				if(alertData.OriginalName != alertData.Name)
				{
					adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = alertData.OriginalName;		
				}
				else
				{
					adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = alertData.Name;		
				}
				DataSet ds = db.GetDataSet(adapter, sqlStatement);
		
				if(ds.Tables.Count > 0)
				{
					if(ds.Tables[0].Rows.Count > 0)
					{
						return true;					
					}
				}
				return false;
			}
		}

		//Add in the parameters for the InsertSql statement for the SQL SERVER DBMS
		private void AddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = alertData.AppName;	
			cmd.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = alertData.Name;	
			cmd.Parameters.Add("@Description", SqlDbType.VarChar, 64).Value = alertData.Description;	
			cmd.Parameters.Add("@SystemList", SqlDbType.SmallInt).Value = alertData.SystemList;			
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = alertData.ModUser;			
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;	
		}

		//Add in the parameters for the InsertSql statement for the MySQL DBMS
		private void AddParameters(MySqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = alertData.AppName;	
			cmd.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = alertData.Name;	
			cmd.Parameters.Add("@Description", MySqlDbType.VarChar, 64).Value = alertData.Description;	
			cmd.Parameters.Add("@SystemList", MySqlDbType.Int16).Value = alertData.SystemList;			
			cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = alertData.ModUser;			
			cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.Now;	
		}

		//Add in the parameters for the InsertSql statement for the OLEDB DBMS
		private void AddParameters(OleDbCommand cmd)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = alertData.AppName;	
			cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = alertData.Name;	
			cmd.Parameters.Add("@Description", OleDbType.VarChar, 64).Value = alertData.Description;	
			cmd.Parameters.Add("@SystemList", OleDbType.SmallInt).Value = alertData.SystemList;			
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = alertData.ModUser;			
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;	
		}

		//Determine if the Alert is new or whether it already exists
		public bool IsNewAlert()
		{
			return !AlertExisits();
		}

		/// <summary>
		/// Chooses update when a row exists for the original name, insert otherwise.
		/// </summary>
		private string GetSql()
		{
			if(!IsNewAlert())
			{
				return GetUpdateSql();
			}
			else
			{
				return GetInsertSql();
			}
		}

		//Build the Insert Sql statement in accordance with the dbms being used
		private string GetInsertSql()
		{
			string stmt;
			// SQL Server and MySQL both use named @ parameters; other products get positional ?
			// markers.
			if(Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				stmt = "Insert into Alert(AppName, Name, Description, SystemList, ModUser, ModDate)" +
						"\tValues (@AppName, @Name, @Description, @SystemList, @ModUser, @ModDate)";
			}
			else
			{
				stmt = "Insert into Alert(AppName, Name, Description, SystemList, ModUser, ModDate)" +
						"\tValues (?, ?, ?, ?, ?, ?)";
			}
			return stmt;
		}

		//Build the Delete Sql statement in accordance with the dbms being used
		private string GetDeleteSql(SqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = alertData.AppName;	
			cmd.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = alertData.Name;	
			return "Delete from Alert where AppName = @AppName and Name = @Name";
		}

		//Build the Delete Sql statement in accordance with the dbms being used
		private string GetDeleteSql(MySqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = alertData.AppName;	
			cmd.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = alertData.Name;	
			return "Delete from Alert where AppName = @AppName and Name = @Name";
		}

		//Build the Delete Sql statement in accordance with the dbms being used
		private string GetDeleteSql(OleDbCommand cmd)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = alertData.AppName;	
			cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = alertData.Name;	
			return "Delete from Alert where AppName = ? and Name = ?";
		}

		//Build the Update Sql statement in accordance with the dbms being used
		private string GetUpdateSql()
		{
			if(Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
			{
				// The WHERE clause matches the stored row by @AppName and @OriginalName, so a
				// renamed alert's old row is the one updated.
				return "Update Alert set AppName = @AppName, Name = @Name, Description = @Description, " + 
						"SystemList = @SystemList, ModUser = @ModUser, ModDate = @ModDate " +
						"Where AppName = @AppName and Name = @OriginalName";				
			}
			else
				return "Update Alert set AppName = ?, Name = ?, Description = ?, " + 
						"SystemList = ?, ModUser = ?, ModDate = ? " +
						"Where AppName = ? and Name = ?";
		}


		/// <summary>
		/// Write the alertData instance to the database
		/// </summary>
		/// <param name="alertData">AlertData instance containing the alert information to save to the database</param>
		/// <param name="add"><b>true</b> indicates the alert must not already exist.  <b>false</b> indicates we do not care whether it exists already.</param>
		public static void Write(AlertData alertData, bool add)
		{
			// The existence check and the write happen under the same lock, so two writers in this
			// process cannot both insert the same alert.
			using(LockTokenOn ltOn = new SyncLockOn(typeLockObject, "AlertWriter", Database.DefaultLockObjectTimeout).Lock())
			{ 
				//AlertData parameter specifies the AlertData instance to use for the write operation

				AlertWriter alertWriter = new AlertWriter(alertData);

				// With add true, an existing alert raises an error instead of being overwritten.
				if(alertWriter.IsNewAlert())
				{
					if(Database.DatabaseProduct == DbmsName.SQLServer)
					{
						SqlCommand cmd = alertWriter.db.Command(alertWriter.GetInsertSql());
						alertWriter.AddParameters(cmd);
						alertWriter.Write(cmd);
					}
					else if (Database.DatabaseProduct == DbmsName.MySQL)
					{
						MySqlCommand cmd = alertWriter.db.MySql_Command(alertWriter.GetInsertSql());
						alertWriter.AddParameters(cmd);
						alertWriter.Write(cmd);
					}
					else
					{
						OleDbCommand cmd = alertWriter.db.OleCommand(alertWriter.GetInsertSql());
						alertWriter.AddParameters(cmd);
						alertWriter.Write(cmd);
					}
				}
				else if(add == true)
				{
					// Message 21 carries the alert name.
					throw new ApplicationException(Msg.GetMsg(21, alertData.Name));
				}	
				else
				{
					if(Database.DatabaseProduct == DbmsName.SQLServer)
					{
						SqlCommand cmd = alertWriter.db.Command(alertWriter.GetUpdateSql());
						alertWriter.AddParameters(cmd);
						cmd.Parameters.Add("@OriginalName", SqlDbType.VarChar, 32).Value = alertData.OriginalName;
						alertWriter.Write(cmd);
					}
					else if(Database.DatabaseProduct == DbmsName.MySQL)
					{
						MySqlCommand cmd = alertWriter.db.MySql_Command(alertWriter.GetUpdateSql());
						alertWriter.AddParameters(cmd);
						cmd.Parameters.Add("@OriginalName", MySqlDbType.VarChar, 32).Value = alertData.OriginalName;
						alertWriter.Write(cmd);
					}
					else
					{
						// OLE DB needs AppName and the original Name added for the WHERE markers since
						// positional parameters cannot be reused.
						OleDbCommand cmd = alertWriter.db.OleCommand(alertWriter.GetUpdateSql());
						alertWriter.AddParameters(cmd);
						cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = alertData.AppName;	
						cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = alertData.OriginalName;	
						alertWriter.Write(cmd);
					}
				}
			}
		}

		/// <summary>
		/// Delete the specified alertData from the database
		/// </summary>
		/// <param name="alert">Identifies the alert to delete.</param>
		public static void Delete(AlertData alert)
		{
			// Shares the write lock so a delete cannot interleave with a check-then-insert.
			using(LockTokenOn ltOn = new SyncLockOn(typeLockObject, "AlertWriter", Database.DefaultLockObjectTimeout).Lock())
			{
				AlertWriter alertWriter = new AlertWriter(alert);

				if(Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = alertWriter.db.Command();
					// The parameters are added to the command before the text is set, which the
					// provider accepts since binding occurs at execution.
					cmd.CommandText = alertWriter.GetDeleteSql(cmd);
					alertWriter.Write(cmd);
				}
				else if(Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlCommand cmd = alertWriter.db.MySql_Command();
					cmd.CommandText = alertWriter.GetDeleteSql(cmd);
					alertWriter.Write(cmd);
				}
				else
				{
					OleDbCommand cmd = alertWriter.db.OleCommand();
					// Deletes by the current Name, not OriginalName, so a renamed but unsaved
					// alert deletes nothing.
					cmd.CommandText = alertWriter.GetDeleteSql(cmd);
					alertWriter.Write(cmd);
				}
			}
		}
	}
}
