using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads the operator memberships of one alert into a SortedList.
	/// </summary>
	public class AlertOperatorReader : Reader
	{
		static Database db = Database.SB32Database();

		//basically construct a SQL statement for SQL SERVER To load all the operator lists for an Alert
		private static string GetSqlReadAll( SqlDataAdapter adapter, string appName, string alertName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;		
			adapter.SelectCommand.Parameters.Add("@AlertListName", SqlDbType.VarChar, 32).Value = alertName;		
			return "Select * from AlertOperList where AppName = @AppName and AlertListName = @AlertListName";
		}

		//basically construct a SQL statement for MySQL To load all the operator lists for an Alert
		private static string GetSqlReadAll( MySqlDataAdapter adapter, string appName, string alertName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;		
			adapter.SelectCommand.Parameters.Add("@AlertListName", MySqlDbType.VarChar, 32).Value = alertName;		
			return "Select * from AlertOperList where AppName = @AppName and AlertListName = @AlertListName";
		}

		//basically construct a SQL statement for OLEDB To load all the operator lists for an Alert
		private static string GetSqlReadAll( OleDbDataAdapter adapter, string appName, string alertName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;		
			adapter.SelectCommand.Parameters.Add("@AlertListName", OleDbType.VarChar, 32).Value = alertName;		
			// The ? markers are filled by position: AppName then AlertListName.
			return "Select * from AlertOperList where AppName = ? and AlertListName = ?";
		}

		/// <summary>
		/// Load a Sorted List of operators in a given alert
		/// </summary>
		/// <param name="appName">Name of the Application</param>
		/// <param name="alertName">Name of the Alert</param>
		/// <returns>SortedList of AlertOperatorData items</returns>
		public static SortedList ReadAllAlertOperators(string appName, string alertName)
		{
			// Callers always get a list, empty when there are no rows or the read fails.
			SortedList alertOpers = new SortedList();

			try
			{
				DataSet ds;
				if(Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlDataAdapter adapter = new SqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, alertName));		
				}
				else if(Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlDataAdapter adapter = new MySqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, alertName));		
				}
				else
				{
					OleDbDataAdapter adapter = new OleDbDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, alertName));		
				}

				if(ds.Tables.Count > 0)
				{
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						Populate(dr, alertOpers);
					}
				}
			}
			catch (SqlException e)
			{
			    MyTrace.WriteLineError("Unable to obtain steps.  " + e.Message);
			}
			catch(Exception e)
			{
				MyTrace.WriteLineError("Unabled to obtain steps. " + e.Message);
			}

			return alertOpers;
		}

		/// <summary>
		/// Return the appname, alertname, operatorname from an alertOperator Instance
		/// </summary>
		/// <param name="alertOperData">AlertOperatorData in which the data is stored.</param>
		/// <returns>Appname, alertName, and operator name concatenated together into a single string</returns>
		private static string GetKey(AlertOperatorData alertOperData)
		{
			// No separator between parts, so distinct triples can produce the same key and make
			// Add throw.
			return alertOperData.AppName + alertOperData.AlertListName + alertOperData.OperatorName;
		}

		/// <summary>
		/// Populate an AlertOperator instance from a database row
		/// </summary>
		/// <param name="dr">Database row representing the AlertOperator</param>
		/// <param name="alertOpers">SortedList of AlertOperatorData instances.</param>
		private static void Populate(DataRow dr, SortedList alertOpers)
		{
			AlertOperatorData alertOperData = new AlertOperatorData();

			alertOperData.AppName = SetField(alertOperData.AppName, dr["AppName"]); 
			alertOperData.AlertListName = SetField(alertOperData.AlertListName, dr["AlertListName"]);
			alertOperData.OperatorName = SetField(alertOperData.OperatorName, dr["OperatorName"]); 
			alertOperData.ModUser = SetField(alertOperData.ModUser, dr["ModUser"]); 	
			alertOperData.ModDate = SetField(alertOperData.ModDate, dr["ModDate"]); 
		
			// A duplicate key throws here and stops the rest of the rows being read.
			alertOpers.Add(GetKey(alertOperData), alertOperData);
		}
	}
}
