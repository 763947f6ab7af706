/*
 * Writes one Param row, keyed by AppName and Name, to whichever database product
 * Database.DatabaseProduct reports: SQL Server, MySQL, or an OLE DB fallback. Each public static
 * entry point takes a lock, wraps the ParamData in a private ParamWriter, and builds a
 * provider-specific command. It then fills that command's parameters and passes it to the
 * inherited Write(cmd). Write first runs a SELECT to decide between INSERT and UPDATE. SQL Server
 * and MySQL use named @ parameters. The OLE DB branches use positional ? markers, so the order in
 * which parameters are added must match the order of the markers in the SQL text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using MySql.Data.MySqlClient;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes a Param data structure to name/value pair data.
	/// </summary>
	public class ParamWriter:TableWriter
	{
		/// <summary>
		/// The row being written, deleted or renamed; every SQL parameter value is read from it.
		/// </summary>
		private ParamData param;
		/// <summary>
		/// One static lock shared by Write, Delete and Rename, so within this process the existence
		/// check and the following write cannot interleave with another call.
		/// </summary>
		private static object typeLockObject = new object();
		#region Constructor
		/// <summary>
		/// Private, so instances are created only inside the static Write, Delete and Rename
		/// methods.
		/// </summary>
		private ParamWriter(ParamData param)
		{
			this.param = param;
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Returns true when at least one Param row matches both AppName and Name; each branch
		/// builds an adapter for the current provider and binds the two keys as VarChar(32).
		/// </summary>
		private bool ParamExists()
		{
			// Assigns the inherited db field, so in Write the pw.db used to build the command
			// after IsNewParam is the one set here.
			db = Database.SB32Database();
			string myQuery;
			DataSet ds;
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				myQuery = "Select Name From Param Where AppName = @AppName and Name = @Name";
				SqlDataAdapter da = new SqlDataAdapter();
				da.SelectCommand = new SqlCommand();
				da.SelectCommand.Parameters.Add ("@AppName",  
					SqlDbType.VarChar, 32).Value = param.AppName;
				da.SelectCommand.Parameters.Add ("@Name",  
					SqlDbType.VarChar, 32).Value = param.Name;

				ds = db.GetDataSet(da, myQuery);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				myQuery = "Select Name From Param Where AppName = @AppName and Name = @Name";
				MySqlDataAdapter da = new MySqlDataAdapter();
				da.SelectCommand = new MySqlCommand();
				da.SelectCommand.Parameters.Add ("@AppName",  
					MySqlDbType.VarChar, 32).Value = param.AppName;
				da.SelectCommand.Parameters.Add ("@Name",  
					MySqlDbType.VarChar, 32).Value = param.Name;

				ds = db.GetDataSet(da, myQuery);
			}
			else
			{
				// OLE DB binds by position, so the names given below are only labels and the
				// AppName-then-Name order must match the two ? markers.
				myQuery = "Select Name From Param Where AppName = ? and Name = ?";
				OleDbDataAdapter da = new OleDbDataAdapter();
				da.SelectCommand = new OleDbCommand();
				da.SelectCommand.Parameters.Add ("@AppName",  
					OleDbType.VarChar, 32).Value = param.AppName;
				da.SelectCommand.Parameters.Add ("@Name",  
					OleDbType.VarChar, 32).Value = param.Name;

				ds = db.GetDataSet(da, myQuery);
			}
			// Reads the first table of the returned DataSet; an empty result means the key is
			// free.
			return ds.Tables[0].Rows.Count > 0;
		}

		/// <summary>
		/// Look for new or look for update.
		/// </summary>
		/// <returns></returns>
		public bool IsNewParam()
		{
			// Each call runs a fresh query, so the answer reflects the table at the moment of the
			// call.
			return(! ParamExists());
		}

		private string GetSql()
		{
			
			// Chooses UPDATE when the key already exists and INSERT otherwise, using the same
			// check that Write performs.
			if (!IsNewParam())
			{
				return GetUpdateSql();
			}
			return GetInsertSql();
		}

		private string GetInsertSql()
		{
			if (Database.DatabaseProduct == DbmsName.SQLServer ||
				Database.DatabaseProduct == DbmsName.MySQL )
			{
				// Lists the eleven column values in the same order that AddParameters adds them,
				// which matters for the positional form below.
				return "Insert Into Param(AppName, Name, Description, ParamValue, ParamType, ValidateType, ValidateMethod, FormatMethod, Hide, ModUser, ModDate) Values (@AppName,@Name,@Description,@ParamValue,@ParamType,@ValidateType,@ValidateMethod,@FormatMethod,@Hide,@ModUser,@ModDate)";
			}
			else
			{
				return "Insert Into Param(AppName, Name, Description, ParamValue, ParamType, ValidateType, ValidateMethod, FormatMethod, Hide, ModUser, ModDate) Values (?,?,?,?,?,?,?,?,?,?,?)";
			}

		}

		/// <summary>
		/// Binds the keys from the writer's param and returns DELETE text whose parameter names
		/// match them.
		/// </summary>
		private string GetDeleteSql(SqlCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add ("@AppName",  
				SqlDbType.VarChar, 32).Value = param.AppName;
			cmd.Parameters.Add ("@Name",  
				SqlDbType.VarChar, 32).Value = param.Name;
			return "Delete From Param Where AppName = @AppName and Name = @Name";
		}

		private string GetDeleteSql(MySqlCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add ("@AppName",  
				MySqlDbType.VarChar, 32).Value = param.AppName;
			cmd.Parameters.Add ("@Name",  
				MySqlDbType.VarChar, 32).Value = param.Name;
			return "Delete From Param Where AppName = @AppName and Name = @Name";
		}

		private string GetDeleteSql(OleDbCommand cmd, string appName, string name)
		{
			cmd.Parameters.Add ("@AppName",  
				OleDbType.VarChar, 32).Value = param.AppName;
			cmd.Parameters.Add ("@Name",  
				OleDbType.VarChar, 32).Value = param.Name;
			// The two ? markers take AppName and then Name, in the order the two Add calls above
			// append them.
			return "Delete From Param Where AppName = ? and Name = ?";
		}

		private string GetUpdateSql()
		{
			if (Database.DatabaseProduct == DbmsName.SQLServer ||
				Database.DatabaseProduct == DbmsName.MySQL)
			{
				// Sets the key columns to their current values and filters on the same keys, so
				// the row keeps its identity; renaming is done by GetRenameSql instead.
				return "Update Param set AppName = @AppName, Name = @Name, Description = @Description, ParamValue = @ParamValue, ParamType = @ParamType, ValidateType =  @ValidateType, ValidateMethod = @ValidateMethod, FormatMethod = @FormatMethod, Hide = @Hide, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName and Name=@Name";
			}
			// Has 13 markers: the eleven SET values in AddParameters order, then AppName and Name
			// for the WHERE clause, which the OLE DB branch of Write appends after AddParameters.
			return "Update Param set AppName = ?, Name = ?, Description = ?, ParamValue = ?, ParamType = ?, ValidateType =  ?, ValidateMethod = ?, FormatMethod = ?, Hide = ?, ModUser = ?, ModDate = ? Where AppName = ? and Name= ?";
		}

		private string GetRenameSql()
		{
			if (Database.DatabaseProduct == DbmsName.SQLServer ||
				Database.DatabaseProduct == DbmsName.MySQL)
			{
				return "Update Param set Name = @NewName, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And Name = @Name ";
			}
			else
			{
				// Positional order: new name, ModUser, ModDate, then AppName and Name of the
				// existing row.
				return "Update Param set Name = ?, ModUser = ?, ModDate = ? Where AppName = ? And Name = ?";
			}
		}

		/// <summary>
		/// Adds all eleven column values in the column order of the INSERT and UPDATE text, with
		/// ModDate stamped from the local clock at call time.
		/// </summary>
		private void AddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add ("@AppName",  
				SqlDbType.VarChar, 32).Value = param.AppName;
			cmd.Parameters.Add ("@Name",  
				SqlDbType.VarChar, 32).Value = param.Name;
			cmd.Parameters.Add ("@Description",  
				SqlDbType.VarChar, 64).Value = param.Description;
			cmd.Parameters.Add ("@ParamValue",  
				SqlDbType.VarChar, 4096).Value = param.ParamValue;
			// ParamType is cast to int and bound as SmallInt; a value outside the 16-bit range
			// would not fit the column type.
			cmd.Parameters.Add ("@ParamType",  
				SqlDbType.SmallInt).Value = (int) param.ParamType;
			cmd.Parameters.Add ("@ValidateType",  
				SqlDbType.SmallInt).Value = Convert.ToInt16(param.Validate);
			cmd.Parameters.Add ("@ValidateMethod",  
				SqlDbType.VarChar, 255).Value = param.ValidateMethod;
			cmd.Parameters.Add ("@FormatMethod",  
				SqlDbType.VarChar, 255).Value = param.FormatMethod;
			cmd.Parameters.Add ("@Hide",  
				SqlDbType.SmallInt).Value = param.Hide;
			cmd.Parameters.Add ("@ModUser",  
				SqlDbType.VarChar, 32).Value = param.ModUser;
			cmd.Parameters.Add ("@ModDate",  
				SqlDbType.DateTime).Value = System.DateTime.Now;
		}

		private void AddParameters(MySqlCommand cmd)
		{
			cmd.Parameters.Add ("@AppName",  
				MySqlDbType.VarChar, 32).Value = param.AppName;
			cmd.Parameters.Add ("@Name",  
				MySqlDbType.VarChar, 32).Value = param.Name;
			cmd.Parameters.Add ("@Description",  
				MySqlDbType.VarChar, 64).Value = param.Description;
			cmd.Parameters.Add ("@ParamValue",  
				MySqlDbType.VarChar, 4096).Value = param.ParamValue;
			cmd.Parameters.Add ("@ParamType",  
				MySqlDbType.Int16).Value = (int) param.ParamType;
			cmd.Parameters.Add ("@ValidateType",  
				MySqlDbType.Int16).Value = Convert.ToInt16(param.Validate);
			cmd.Parameters.Add ("@ValidateMethod",  
				MySqlDbType.VarChar, 255).Value = param.ValidateMethod;
			cmd.Parameters.Add ("@FormatMethod",  
				MySqlDbType.VarChar, 255).Value = param.FormatMethod;
			cmd.Parameters.Add ("@Hide",  
				MySqlDbType.Int16).Value = param.Hide;
			cmd.Parameters.Add ("@ModUser",  
				MySqlDbType.VarChar, 32).Value = param.ModUser;
			cmd.Parameters.Add ("@ModDate",  
				MySqlDbType.Datetime).Value = System.DateTime.Now;
		}

		/// <summary>
		/// Same values and order as the SQL Server overload; for OLE DB the order alone decides
		/// which ? each value fills.
		/// </summary>
		private void AddParameters(OleDbCommand cmd)
		{
			cmd.Parameters.Add ("@AppName",  
				OleDbType.VarChar, 32).Value = param.AppName;
			cmd.Parameters.Add ("@Name",  
				OleDbType.VarChar, 32).Value = param.Name;
			cmd.Parameters.Add ("@Description",  
				OleDbType.VarChar, 64).Value = param.Description;
			cmd.Parameters.Add ("@ParamValue",  
				OleDbType.VarChar, 4096).Value = param.ParamValue;
			cmd.Parameters.Add ("@ParamType",  
				OleDbType.SmallInt).Value = (int) param.ParamType;
			cmd.Parameters.Add ("@ValidateType",  
				OleDbType.SmallInt).Value = Convert.ToInt16(param.Validate);
			cmd.Parameters.Add ("@ValidateMethod",  
				OleDbType.VarChar, 255).Value = param.ValidateMethod;
			cmd.Parameters.Add ("@FormatMethod",  
				OleDbType.VarChar, 255).Value = param.FormatMethod;
			cmd.Parameters.Add ("@Hide",  
				OleDbType.SmallInt).Value = param.Hide;
			cmd.Parameters.Add ("@ModUser",  
				OleDbType.VarChar, 32).Value = param.ModUser;
			cmd.Parameters.Add ("@ModDate",  
				OleDbType.Date).Value = System.DateTime.Now;

		}
		#endregion

		#region Write Param static methods to insert, update, delete and rename.
		/// <summary>
		/// Inserts the parameter, or updates it if it already exists.
		/// </summary>
		/// <param name="param">The parameter to write.</param>
		/// <param name="add">True if the parameter must not exist yet.</param>
		public static void Write(ParamData param, bool add)
		{
			// Holding the lock across IsNewParam and the write stops two callers in this process
			// from both finding the key free and both inserting it.
			lock(typeLockObject)
			{
				ParamWriter pw = new ParamWriter(param);
				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = null;
					// Example: if a row with this AppName and Name exists and add is true, nothing
					// is written and an ApplicationException is raised with Msg code 21 and the
					// name; if add is false, the row is updated instead.
					if (pw.IsNewParam())
					{
						cmd = pw.db.Command(pw.GetInsertSql());

					}
					else
					{
						// To ensure that you do not overwrite the wrong item otherwise.
						if (add)
						{
							throw new ApplicationException(Msg.GetMsg(21,param.Name));
						}
						cmd = pw.db.Command(pw.GetUpdateSql());
					}
					// The command text is already set, so only the values are bound here before
					// the inherited Write runs it.
					pw.AddParameters(cmd);
					pw.Write(cmd);
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlCommand cmd = null;
					if (pw.IsNewParam())
					{
						cmd = pw.db.MySql_Command(pw.GetInsertSql());

					}
					else
					{
						// To ensure that you do not overwrite the wrong item otherwise.
						if (add)
						{
							throw new ApplicationException(Msg.GetMsg(21,param.Name));
						}
						cmd = pw.db.MySql_Command(pw.GetUpdateSql());
					}
					pw.AddParameters(cmd);
					pw.Write(cmd);
				}
				else
				{
					OleDbCommand cmd = null;
					if (pw.IsNewParam())
					{
						cmd = pw.db.OleCommand(pw.GetInsertSql());
						pw.AddParameters(cmd);
						pw.Write(cmd);
					}
					else
					{
						// To ensure that you do not overwrite the wrong item otherwise.
						if (add)
						{
							throw new ApplicationException(Msg.GetMsg(21,param.Name));
						}
						// After the eleven SET values from AddParameters, the two key values are
						// appended a second time to fill the trailing WHERE markers.
						cmd = pw.db.OleCommand(pw.GetUpdateSql());
						pw.AddParameters(cmd);
						cmd.Parameters.Add ("@AppName",  
							OleDbType.VarChar, 32).Value = param.AppName;
						cmd.Parameters.Add ("@Name",  
							OleDbType.VarChar, 32).Value = param.Name;
						pw.Write(cmd);
					}
				}
			}
		}

		/// <summary>
		/// Deletes the given parameter.
		/// </summary>
		/// <param name="param">The parameter to delete.</param>
		public static void Delete(ParamData param)
		{
			// Deletes every row that matches AppName and Name; the shown code does not check first
			// whether such a row exists.
			lock(typeLockObject)
			{
				ParamWriter pw = new ParamWriter(param);
				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = pw.db.Command();
					cmd.CommandText = pw.GetDeleteSql(cmd,param.AppName, param.Name);

					pw.Write(cmd);
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlCommand cmd = pw.db.MySql_Command();
					cmd.CommandText = pw.GetDeleteSql(cmd,param.AppName, param.Name);

					pw.Write(cmd);
				}
				else
				{
					OleDbCommand cmd = pw.db.OleCommand();
					cmd.CommandText = pw.GetDeleteSql(cmd,param.AppName, param.Name);

					pw.Write(cmd);
				}
			}
		}

		/// <summary>
		/// Renames a given Param.
		/// </summary>
		/// <param name="param">The Param holding the current name and the new name.</param>
		public static void Rename(ParamData param)
		{
			// Changes only Name, ModUser and ModDate on the row found by the current AppName and
			// Name; NewName supplies the replacement.
			lock(typeLockObject)
			{

				ParamWriter pw = new ParamWriter(param);
				if (Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlCommand cmd = pw.db.Command();
					cmd.CommandText = pw.GetRenameSql();
					cmd.Parameters.Add ("@AppName",  
						SqlDbType.VarChar, 32).Value = param.AppName;
					cmd.Parameters.Add ("@Name",  
						SqlDbType.VarChar, 32).Value = param.Name;
					cmd.Parameters.Add ("@NewName",  
						SqlDbType.VarChar, 32).Value = param.NewName;
					cmd.Parameters.Add ("@ModUser",  
						SqlDbType.VarChar, 32).Value = param.ModUser;
					cmd.Parameters.Add ("@ModDate",  
						SqlDbType.DateTime).Value = System.DateTime.Now;
					cmd.CommandText = pw.GetRenameSql();

					pw.Write(cmd);
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlCommand cmd = pw.db.MySql_Command();
					cmd.CommandText = pw.GetRenameSql();
					cmd.Parameters.Add ("@AppName",  
						MySqlDbType.VarChar, 32).Value = param.AppName;
					cmd.Parameters.Add ("@Name",  
						MySqlDbType.VarChar, 32).Value = param.Name;
					cmd.Parameters.Add ("@NewName",  
						MySqlDbType.VarChar, 32).Value = param.NewName;
					cmd.Parameters.Add ("@ModUser",  
						MySqlDbType.VarChar, 32).Value = param.ModUser;
					cmd.Parameters.Add ("@ModDate",  
						MySqlDbType.Datetime).Value = System.DateTime.Now;
					cmd.CommandText = pw.GetRenameSql();

					pw.Write(cmd);
				}
				else
				{
					// Parameters here are added in the order of the ? markers in GetRenameSql, not
					// in the order used by the named branches above.
					OleDbCommand cmd = pw.db.OleCommand();
					cmd.CommandText = pw.GetRenameSql();
					cmd.Parameters.Add ("@NewName",  
						OleDbType.VarChar, 32).Value = param.NewName;
					cmd.Parameters.Add ("@ModUser",  
						OleDbType.VarChar, 32).Value = param.ModUser;
					cmd.Parameters.Add ("@ModDate",  
						OleDbType.Date).Value = System.DateTime.Now;
					cmd.Parameters.Add ("@AppName",  
						OleDbType.VarChar, 32).Value = param.AppName;
					cmd.Parameters.Add ("@Name",  
						OleDbType.VarChar, 32).Value = param.Name;
					cmd.CommandText = pw.GetRenameSql();

					pw.Write(cmd);
				}	
			}
		}
		#endregion
	}
}
