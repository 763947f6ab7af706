/*
 * Reads rows of the Param table into ParamData objects and looks up which param group a param
 * belongs to, on SQL Server, MySQL or OLE DB as Database.DatabaseProduct selects. Each public read
 * builds an adapter of the matching provider and lets a GetSql helper give it a fresh
 * SelectCommand with bound parameters. The helper returns the query text, and both go to the
 * shared Database's GetDataSet. Rows are then mapped through Populate, and ReadAllParams feeds
 * them straight into a ParamListManager's list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices {
	public class ParamReader : Reader	{

		/// <summary>
		/// Taken only by ReadExistsInParamGroup; the other reads run without it.
		/// </summary>
		private static Object typeLockObject = new Object();
		/// <summary>
		/// Created once when the type is first used and shared by every read.
		/// </summary>
		private static Database db = Database.SB32Database();

		/// <summary>
		/// Sets the adapter's SelectCommand as a side effect and returns only the text. C#
		/// evaluates this call before GetDataSet runs, so the parameter is already bound when the
		/// adapter is used.
		/// </summary>
		private static string GetSqlReadAll(SqlDataAdapter adapter, string appName) { 
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			return "Select * from Param where AppName = @AppName order by AppName, Name";
		}

		private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName) { 
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			return "Select * from Param where AppName = @AppName order by AppName, Name";
		}

		/// <summary>
		/// OLE DB binds by position, so the single ? takes AppName whatever the parameter is named.
		/// </summary>
		private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName) { 
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			return "Select * from Param where AppName = ? order by AppName, Name";
		}

		private static string GetSqlReadRow(SqlDataAdapter adapter, string appName, string name) { 
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = name;
			return "Select * from Param where AppName = @AppName And Name = @Name order by AppName, Name";
		}

		private static string GetSqlReadRow(MySqlDataAdapter adapter, string appName, string name) { 
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = name;
			return "Select * from Param where AppName = @AppName And Name = @Name order by AppName, Name";
		}

		/// <summary>
		/// AppName is added before Name to match the two ? marks in that order.
		/// </summary>
		private static string GetSqlReadRow(OleDbDataAdapter adapter, string appName, string name) { 
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = name;
			return "Select * from Param where AppName = ? And Name = ? order by AppName, Name";
		}

		private static string GetSqlParamInParamGroup(SqlDataAdapter adapter, ParamData paramData) { 
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = paramData.AppName;
			adapter.SelectCommand.Parameters.Add("@ParamName", SqlDbType.VarChar, 32).Value = paramData.Name;
			return "Select ParamGroupName, ParamName from ParamGroupParam Where AppName = @AppName and ParamName = @ParamName";
		}

		private static string GetSqlParamInParamGroup(MySqlDataAdapter adapter, ParamData paramData) { 
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = paramData.AppName;
			adapter.SelectCommand.Parameters.Add("@ParamName", MySqlDbType.VarChar, 32).Value = paramData.Name;
			return "Select ParamGroupName, ParamName from ParamGroupParam Where AppName = @AppName and ParamName = @ParamName";
		}

		private static string GetSqlParamInParamGroup(OleDbDataAdapter adapter, ParamData paramData) { 
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = paramData.AppName;
			adapter.SelectCommand.Parameters.Add("@ParamName", OleDbType.VarChar, 32).Value = paramData.Name;
			return "Select ParamGroupName, ParamName from ParamGroupParam Where AppName = ? and ParamName = ?";
		}

		/// <summary>
		/// Adds each returned row to plm.ParamList under AppName plus Name. SortedList.Add throws
		/// on a key already present, so the list needs clearing first, as LoadParamsFromDb does.
		/// </summary>
		public static void ReadAllParams(ParamListManager plm, string appName) {
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer) { 
				SqlDataAdapter sqlAdapter = new SqlDataAdapter();
				ds = db.GetDataSet(sqlAdapter, GetSqlReadAll(sqlAdapter, appName));
			} else if(Database.DatabaseProduct == DbmsName.MySQL) { 
				MySqlDataAdapter sqlAdapter = new MySqlDataAdapter();
				ds = db.GetDataSet(sqlAdapter, GetSqlReadAll(sqlAdapter, appName));
			} else { 
				OleDbDataAdapter sqlAdapter = new OleDbDataAdapter();
				ds = db.GetDataSet(sqlAdapter, GetSqlReadAll(sqlAdapter, appName));
			}

			foreach (DataRow dr in ds.Tables[0].Rows) {
				Populate(plm, new ParamData(), dr);
			}
		}

		public static ParamData Read(DataRow dr) { 
			ParamData pd = new ParamData();
			Populate(pd, dr);
			return pd;
		}

		/// <summary>
		/// Returns a filled ParamData only when the query yields exactly one row; zero or several
		/// rows give null.
		/// </summary>
		public static ParamData ReadRow(string appName, string name) {
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer) { 
				SqlDataAdapter sqlAdapter = new SqlDataAdapter();
				ds = db.GetDataSet(sqlAdapter, GetSqlReadRow(sqlAdapter, appName, name));
			} else if (Database.DatabaseProduct == DbmsName.MySQL) { 
				MySqlDataAdapter sqlAdapter = new MySqlDataAdapter();
				ds = db.GetDataSet(sqlAdapter, GetSqlReadRow(sqlAdapter, appName, name));
			} else { 
				OleDbDataAdapter sqlAdapter = new OleDbDataAdapter();
				ds = db.GetDataSet(sqlAdapter, GetSqlReadRow(sqlAdapter, appName, name));
			}

			DataTable dt = ds.Tables[0];
			ParamData pd = new ParamData();
			if (dt.Rows.Count == 1) {
				Populate(pd, dt.Rows[0]);
			} else {
				// Misses are logged unless the name ends in "detail" in any letter case, so a
				// failed lookup of "OrderDetail" returns null silently.
				if (!name.ToLower().EndsWith("detail")) {
					MyTrace.WriteLineError("Unable to obtain parameter data for " + appName + " " + name + " count returned: " + dt.Rows.Count.ToString());
				}
				pd = null;
			}
			return pd;
		}

		/// <summary>
		/// Returns the group name from the first row found, or null when the param is in no group.
		/// The query has no Order By, so for a param in several groups the database's row order
		/// decides which name comes back.
		/// </summary>
		public static string ReadExistsInParamGroup(ParamData pd) {
			lock (typeLockObject) { 
				DataSet ds;
				if (Database.DatabaseProduct == DbmsName.SQLServer) { 
					SqlDataAdapter sqlAdapter = new SqlDataAdapter();
					ds = db.GetDataSet(sqlAdapter, GetSqlParamInParamGroup(sqlAdapter, pd));
				} else if (Database.DatabaseProduct == DbmsName.MySQL) { 
					MySqlDataAdapter sqlAdapter = new MySqlDataAdapter();
					ds = db.GetDataSet(sqlAdapter, GetSqlParamInParamGroup(sqlAdapter, pd));
				} else { 
					OleDbDataAdapter sqlAdapter = new OleDbDataAdapter();
					ds = db.GetDataSet(sqlAdapter, GetSqlParamInParamGroup(sqlAdapter, pd));
				}
				DataTable dt = ds.Tables[0];
				if (ds.Tables[0].Rows.Count >= 1) 
					return ds.Tables[0].Rows[0]["ParamGroupName"].ToString();
				else
					return null;
			}
		}

		/// <summary>
		/// Maps the row, then adds it under AppName+Name, the same key form that
		/// ParamListManager.ParamExists checks.
		/// </summary>
		private static void Populate(ParamListManager jr, ParamData paramData, DataRow dr) {
			
			Populate(paramData, dr);
			jr.ParamList.Add(paramData.AppName + paramData.Name, paramData);
		}

		private static void Populate(ParamData paramData, DataRow dr) {
			paramData.AppName = SetField(paramData.AppName, dr["AppName"]);
			paramData.Name = SetField(paramData.Name, dr["Name"]);
			paramData.Description = SetField(paramData.Description, dr["Description"]);
			paramData.ParamValue = SetField(paramData.ParamValue, dr["ParamValue"]);
			// A null ParamType leaves the field as it was; otherwise the stored text must parse as
			// a ParamTypes member name or number, or Enum.Parse throws.
			if (dr["ParamType"] != System.DBNull.Value)
				paramData.ParamType = (ParamTypes)Enum.Parse(typeof(ParamTypes), dr["ParamType"].ToString());
			paramData.ValidateMethod = SetField(paramData.ValidateMethod, dr["ValidateMethod"]);
			paramData.FormatMethod = SetField(paramData.FormatMethod, dr["FormatMethod"]);
			// The ValidateType column feeds the Validate property.
			paramData.Validate = SetField(paramData.Validate, dr["ValidateType"]);
			paramData.Hide = SetField(paramData.Hide, dr["Hide"]);
			paramData.ModUser = SetField(paramData.ModUser, dr["ModUser"]);
			paramData.ModDate = SetField(paramData.ModDate, dr["ModDate"]);
		}
	}
}
