using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Data;


namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads alerts and operator-list membership for the configured database product, building one
	/// of three provider-specific commands for each query.
	/// </summary>
	public class AlertReader : Reader
	{
		static Database db = Database.SB32Database();
		//basically construct a SQL statement for SQL SERVER To load all Alerts for a given application
		private static string GetSqlReadAll(SqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;		
			return "Select * from Alert where AppName = @AppName order by AppName, Name";
		}

		//basically construct a SQL statement for MySQL To load all Alerts for a given application
		private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;		
			return "Select * from Alert where AppName = @AppName order by AppName, Name";
		}

		//basically construct a SQL statement for OLEDB To load all Alerts for a given application
		private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;		
			// OLE DB binds parameters by position, not name, so the order of Parameters.Add must
			// match the order of the ? markers.
			return "Select * from Alert where AppName = ? order by AppName, Name";
		}
		//basically construct a SQL statement for SQL Server to load a a specific Alert
		private static string GetSqlOperatorInAlertList(SqlDataAdapter adapter, string appName, string operatorName)
		{
				adapter.SelectCommand = new SqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;		
				adapter.SelectCommand.Parameters.Add("@OperatorName", SqlDbType.VarChar, 32).Value = operatorName;		
				return "Select * from AlertOperList where AppName = @AppName and OperatorName = @OperatorName order by AppName, AlertListName";
		}						

		//basically construct a SQL statement for MySQL to load a specific Alert
		private static string GetSqlOperatorInAlertList(MySqlDataAdapter adapter, string appName, string operatorName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;		
			adapter.SelectCommand.Parameters.Add("@OperatorName", MySqlDbType.VarChar, 32).Value = operatorName;		
			return "Select * from AlertOperList where AppName = @AppName and OperatorName = @OperatorName order by AppName, AlertListName";
		}						

		//basically construct a SQL statement for OLEDB to load a specific Alert
		private static string GetSqlOperatorInAlertList(OleDbDataAdapter adapter, string appName, string operatorName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;		
			adapter.SelectCommand.Parameters.Add("@OperatorName", OleDbType.VarChar, 32).Value = operatorName;		
			// Positional binding: AppName must be added before OperatorName to match the two ?
			// markers.
			return "Select * from AlertOperList where AppName = ? and OperatorName = ? order by AppName, AlertListName";
		}						

		/// <summary>
		/// Return the alert List info from the database for the particular application into the list
		/// </summary>
		/// <param name="alm">AlertListManager instance where the items are added.</param>
		/// <param name="appName">Application Name passed in</param>
		public static void ReadAllAlerts(AlertListManager alm, string appName)
		{
			try
			{
				DataSet ds;
				// Any product other than SQLServer or MySQL falls through to the OLE DB branch.
				if(Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlDataAdapter adapter = new SqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
				}
				else if(Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlDataAdapter adapter = new MySqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));		
				}
				else
				{
					OleDbDataAdapter adapter = new OleDbDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));		
				}

				// Each row is keyed by AppName+Name in the manager's SortedList, so a duplicate
				// key from the table makes Add throw and the load fails.
				if(ds.Tables.Count > 0)
				{
					foreach(DataRow dr in ds.Tables[0].Rows)
					{
						Populate(alm, new AlertData(), dr);
					}
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Returns the AlertListName of the first row for this operator in ordered AlertListName
		/// order, or null when there is no row or the query fails.
		/// </summary>
		public static string ReadOperatorInAlertList(string appName, string operatorName)
		{
			try
			{
				DataSet ds;
				if(Database.DatabaseProduct == DbmsName.SQLServer)
				{
					SqlDataAdapter adapter = new SqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlOperatorInAlertList(adapter, appName, operatorName));
				}
				else if(Database.DatabaseProduct == DbmsName.MySQL)
				{
					MySqlDataAdapter adapter = new MySqlDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlOperatorInAlertList(adapter, appName, operatorName));		
				}
				else
				{
					OleDbDataAdapter adapter = new OleDbDataAdapter();
					ds = db.GetDataSet(adapter, GetSqlOperatorInAlertList(adapter, appName, operatorName));		
				}

				if(ds.Tables.Count > 0)
				{
					DataTable dtbl = ds.Tables[0];
					if(ds.Tables[0].Rows.Count > 0)
					{
						// Only the first match is used; an operator in several lists reports just
						// the lowest-sorting list name.
						return ds.Tables[0].Rows[0]["AlertListName"].ToString();
					}
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return null;
		}

		/// <summary>
		/// Populate a single Alert Data instance from a database record to be returned to the caller
		/// </summary>
		/// <param name="dr">A single row of data returned from the database.</param>
		/// <returns>The requested alert</returns>
		public static AlertData Read(DataRow dr)
		{
			AlertData alertData = new AlertData();
			Populate(alertData, dr);
			return alertData;
		}

		/// <summary>
		/// Overloaded method to populate a single Alert instance from a database record and add it to the AlertListManager
		/// </summary>
		/// <param name="alertData">new AlertData instance where the data is to be placed.</param>
		/// <param name="dr">A single row of data returned from the database.</param>
		private static void Populate(AlertListManager alm, AlertData alertData, DataRow dr)
		{
			Populate(alertData, dr);
			// The key is plain concatenation with no separator, so app "AB"+alert "C" and app
			// "A"+alert "BC" both give "ABC" and collide.
			alm.AlertList.Add(alertData.AppName+alertData.Name, alertData); 
		}

		/// <summary>
		/// Overloaded method to populate a single Alert instance from a database record without the AlertListManager
		/// </summary>
		/// <param name="alertData">new AlertData instance where the data is to be placed.</param>
		/// <param name="dr">A single row of data returned from the database.</param>
		private static void Populate(AlertData alertData, DataRow dr)
		{
			try
			{		
				alertData.AppName = SetField(alertData.AppName, dr["AppName"]); 
				alertData.Name = SetField(alertData.Name, dr["Name"]);
				alertData.Description = SetField(alertData.Description, dr["Description"]); 
				alertData.SystemList = SetField(alertData.SystemList, dr["SystemList"]); 
				alertData.ModUser = SetField(alertData.ModUser, dr["ModUser"]); 	
				alertData.ModDate = SetField(alertData.ModDate, dr["ModDate"]); 
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
			}
		}
	}
}
