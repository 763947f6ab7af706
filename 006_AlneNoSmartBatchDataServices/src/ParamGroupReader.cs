/*
 * Reads an application's parameter groups from the ParamGroup table, either all of them into a
 * ParamGroupListManager's list or one row into a standalone ParamGroupData. Each public read picks
 * the adapter from Database.DatabaseProduct and lets a GetSqlReadAll or GetSqlReadRow overload
 * bind the filter values and return the query. It then passes the rows to the Populate overloads.
 * The three-argument Populate fills the object through the two-argument one and stores it in the
 * manager's list, so ReadAllParamGroups returns nothing and its results live only in that list.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Summary description for ParamGroupReader.
	/// </summary>
	public class ParamGroupReader : Reader
	{
        /// <summary>
        /// Shared by every static read and built once when the type is initialized.
        /// </summary>
        static Database db = Database.SB32Database();
        public ParamGroupReader()
		{
		}

		private static string GetSqlReadAll(SqlDataAdapter adapter, string appName)
		{
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            return "Select * from ParamGroup where AppName = @AppName order by AppName, Name";
		}

		private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName)
		{
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            return "Select * from ParamGroup where AppName = @AppName order by AppName, Name";
		}

		private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName)
		{
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
            // Under OleDb the question mark is positional, and the single AppName parameter fills
            // it.
            return "Select * from ParamGroup where AppName = ? order by AppName, Name";
		}

		private static string GetSqlReadRow(SqlDataAdapter adapter, string appName, string name)
		{
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = name;
            // ReadRow accepts the result of this query only when it returns exactly one row.
            return "Select * from ParamGroup where AppName = @AppName And Name = @Name order by AppName, Name";
		}

		private static string GetSqlReadRow(MySqlDataAdapter adapter, string appName, string name)
		{
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = name;
            return "Select * from ParamGroup where AppName = @AppName And Name = @Name order by AppName, Name";
		}

		private static string GetSqlReadRow(OleDbDataAdapter adapter, string appName, string name)
		{
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = name;
            // Values bind in the order they were added: AppName to the first question mark, Name
            // to the second.
            return "Select * from ParamGroup where AppName = ? And Name = ? order by AppName, Name";
		}

		public static void ReadAllParamGroups(ParamGroupListManager pglm, string appName)
		{
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer) 
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
			}
			else 
				if (Database.DatabaseProduct == DbmsName.MySQL) 
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
			}
			else 
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
			}

			DataTable dataTable = ds.Tables[0];
			// Every row becomes a new ParamGroupData. A repeated AppName+Name key makes
			// SortedList.Add throw, and the exception leaves the rows added before it in the list.
			foreach (DataRow dr in dataTable.Rows) 
			{
				Populate(pglm, new ParamGroupData(), dr);
			}
		}

		/// <summary>
		/// Builds a group object from a row the caller already holds, without querying the database
		/// or touching any list.
		/// </summary>
		public static ParamGroupData Read(DataRow dr)
		{
			ParamGroupData paramGroupData = new ParamGroupData();
			Populate(paramGroupData, dr);
			return paramGroupData;
		}

		public static ParamGroupData ReadRow(string appName, string name)
		{
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer) 
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadRow(adapter, appName, name));
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL) 
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadRow(adapter, appName, name));
			}
			else 
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadRow(adapter, appName, name));
			}

			DataTable dt = ds.Tables[0];

			ParamGroupData paramGroupData = new ParamGroupData();
			// Zero rows and several rows both count as failure. The error is traced and the new
			// object is returned with none of the row's fields set, so this method never returns
			// null.
			if (dt.Rows.Count == 1)
				Populate(paramGroupData, dt.Rows[0]);
			else 
			{
				// Write a MyTrace error - no record to populate the set with
				MyTrace.WriteLineError("Unable to obtain parameter group data for " + appName +
					" "  + name + " count returned: " + dt.Rows.Count.ToString());
			}
			return paramGroupData;
		}

		private static void Populate(ParamGroupListManager pglm, ParamGroupData paramGroupData, DataRow dr)
		{
			Populate(paramGroupData, dr);
			// The key joins AppName and Name with no separator; for example, AppName "Pay" and
			// Name "Run" give "PayRun". SortedList orders its entries by this key, whatever order
			// the query returned.
			pglm.ParamGroupList.Add(paramGroupData.AppName+paramGroupData.Name, paramGroupData);
		}

		private static void Populate(ParamGroupData paramGroupData, DataRow dr)
		{
			paramGroupData.AppName = SetField(paramGroupData.AppName,dr["AppName"]);
			paramGroupData.Name = SetField(paramGroupData.Name,dr["Name"]);
			paramGroupData.Description = SetField(paramGroupData.Description,dr["Description"]);
			paramGroupData.ModUser = SetField(paramGroupData.ModUser,dr["ModUser"]);
			// ModDate is cast directly to DateTime, so a row with a null ModDate throws here,
			// while the other fields reach SetField as plain objects.
			paramGroupData.ModDate = SetField(paramGroupData.ModDate,(DateTime) dr["ModDate"]);
		}
	}
}
