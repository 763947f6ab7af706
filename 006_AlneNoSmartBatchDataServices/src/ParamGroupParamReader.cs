/*
 * Reads the parameter rows of one parameter group from the ParamGroupParam table and returns them
 * as a SortedList of ParamGroupParamData. ReadAllParamGroupParams picks a data adapter by
 * Database.DatabaseProduct. The matching GetSqlReadAll overload binds the two filter values and
 * returns the query text. Each resulting row then goes to Populate, which builds the object and
 * adds it under its composite key.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Summary description for ParamGroupParamReader.
	/// </summary>
	public class ParamGroupParamReader : Reader
	{
		/// <summary>
		/// Created once when the type is initialized and shared by every read.
		/// </summary>
		static Database db = Database.SB32Database();

		/// <summary>
		/// Each GetSqlReadAll overload gives the adapter a new select command holding both filter
		/// values as 32-character VarChar parameters. It returns the text that the caller passes to
		/// GetDataSet together with that same adapter.
		/// </summary>
		private static string GetSqlReadAll(SqlDataAdapter adapter, string appName, string name)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ParamGroupName", SqlDbType.VarChar, 32).Value = name;
			return "Select * from ParamGroupParam where AppName = @AppName and ParamGroupName = @ParamGroupName";
		}

		private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName, string name)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ParamGroupName", MySqlDbType.VarChar, 32).Value = name;
			return "Select * from ParamGroupParam where AppName = @AppName and ParamGroupName = @ParamGroupName";
		}

		private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName, string name)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ParamGroupName", OleDbType.VarChar, 32).Value = name;
			// OleDb binds placeholders by position, not by name, so the two question marks take
			// AppName and then ParamGroupName in the order the parameters were added above.
			return "Select * from ParamGroupParam where AppName = ? and ParamGroupName = ?";
		}

		/// <summary>
		/// Every failure is traced and then rethrown to the caller.
		/// </summary>
		public static SortedList ReadAllParamGroupParams(string appName, string paramGroupName)
		{
			// Created before the query, so a group with no rows yields an empty list rather than
			// null.
			SortedList paramGroupParams = new SortedList();

			try 
			{
				DataSet ds;
				// Any product other than SQL Server or MySQL falls through to the OleDb branch.
				if (Database.DatabaseProduct == DbmsName.SQLServer) 
				{
					SqlDataAdapter adapter = new SqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, paramGroupName));
				}
				else if (Database.DatabaseProduct == DbmsName.MySQL) 
				{
					MySqlDataAdapter adapter = new MySqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, paramGroupName));
				}
				else 
				{
					OleDbDataAdapter adapter = new OleDbDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, paramGroupName));
				}
				// Only the first table of the data set is read.
				foreach (DataRow dr in ds.Tables[0].Rows) 
				{
					Populate(dr, paramGroupParams);
				}
			}
			catch (SqlException sqle)
			{
				MyTrace.WriteLineError("Unable to obtain parameters.  " + sqle.Message);
				throw;
			}
			catch (Exception e)
			{
				MyTrace.WriteLineError("Unabled to obtain parameters. " + e.Message);
				throw;
			}
			return paramGroupParams;
		}

		/// <summary>
		/// The key is AppName+group name+parameter name, so two rows whose concatenations match
		/// collide; Add then throws, and the catch above traces and rethrows the error.
		/// </summary>
		private static string GetKey(ParamGroupParamData paramGroupParamData)
		{
			return paramGroupParamData.AppName + paramGroupParamData.Name + paramGroupParamData.ParamName;
		}

		private static void Populate(DataRow dr, SortedList paramGroupParams) 
		{
			ParamGroupParamData paramGroupParamData = new ParamGroupParamData();
			paramGroupParamData.AppName = SetField(paramGroupParamData.AppName,dr["AppName"]);
			paramGroupParamData.Name = SetField(paramGroupParamData.Name,dr["ParamGroupName"]);
			paramGroupParamData.ParamName = SetField(paramGroupParamData.ParamName,dr["ParamName"]);
			paramGroupParamData.ModUser = SetField(paramGroupParamData.ModUser,dr["ModUser"]);
			paramGroupParamData.ModDate = SetField(paramGroupParamData.ModDate,dr["ModDate"]);
			paramGroupParams.Add(GetKey(paramGroupParamData), paramGroupParamData);
		}
	}
}
