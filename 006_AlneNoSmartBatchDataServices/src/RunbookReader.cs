/**************************************************************/
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;

/**************************************************************/
namespace AlneNo.SmartBatch.DataServices {

/**************************************************************/
public class RunbookReader {

   // Database object.

   #region Static Variables

   static Database db = Database.SB32Database();

   #endregion

   #region Create SQL Select Statements

   /**************************************************************/
   static string GetSqlRead(SqlDataAdapter adapter, string appName, string objectName, string objectType, string category) {

      // Replaces the adapter's SelectCommand with a new one carrying the four filter values; the
      // returned text is handed to db.GetDataSet together with the adapter.
      adapter.SelectCommand = new SqlCommand();
      adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
      adapter.SelectCommand.Parameters.Add("@ObjectName", SqlDbType.VarChar, 32).Value = objectName;
      adapter.SelectCommand.Parameters.Add("@ObjectType", SqlDbType.VarChar, 32).Value = objectType;
      adapter.SelectCommand.Parameters.Add("Category", SqlDbType.VarChar, 32).Value = category;
      // Every filter is an equality match, so the order by matters only when several rows share
      // all four values.
      string sql = "Select * from Runbook where AppName = @AppName and ObjectName = @ObjectName and ObjectType = @ObjectType and Category = @Category order by AppName, ObjectName, ObjectType"; 

      return sql;
   }

   /**************************************************************/
   static string GetSqlRead(MySqlDataAdapter adapter, string appName, string objectName, string objectType, string category) {

      adapter.SelectCommand = new MySqlCommand();
      adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
      adapter.SelectCommand.Parameters.Add("@ObjectName", MySqlDbType.VarChar, 32).Value = objectName;
      adapter.SelectCommand.Parameters.Add("@ObjectType", MySqlDbType.VarChar, 32).Value = objectType;
      adapter.SelectCommand.Parameters.Add("Category", MySqlDbType.VarChar, 32).Value = category;
      string sql = "Select * from Runbook where AppName = @AppName and ObjectName = @ObjectName and ObjectType = @ObjectType and Category = @Category order by AppName, ObjectName, ObjectType"; 

      return sql;
   }
	
   /**************************************************************/
   static string GetSqlRead(OleDbDataAdapter adapter, string appName, string objectName, string objectType, string category) {

      adapter.SelectCommand = new OleDbCommand();
      adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
      adapter.SelectCommand.Parameters.Add("@ObjectName", OleDbType.VarChar, 32).Value = objectName;
      adapter.SelectCommand.Parameters.Add("@ObjectType", OleDbType.VarChar, 32).Value = objectType;
      adapter.SelectCommand.Parameters.Add("Category", OleDbType.VarChar, 32).Value = category;
      // OleDb fills the four ? markers in add order: AppName, ObjectName, ObjectType, Category.
      string sql = "Select * from Runbook where AppName = ? and ObjectName = ? and ObjectType = ? and Category = ? order by AppName, ObjectName, ObjectType"; 

      return sql;
   }

   /**************************************************************/
   static string GetSqlReadCategories(SqlDataAdapter adapter, string appName) {

      adapter.SelectCommand = new SqlCommand();
      adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
      // Distinct returns each category once for the application; no ordering is requested, so row
      // order is up to the database.
      string sql = "Select Distinct Category from Runbook where AppName = @AppName"; 

      return sql;
   }

   /**************************************************************/
   static string GetSqlReadCategories(MySqlDataAdapter adapter, string appName) {

      adapter.SelectCommand = new MySqlCommand();
      adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
      string sql = "Select Distinct Category from Runbook where AppName = @AppName"; 

      return sql;
   }

   /**************************************************************/
   static string GetSqlReadCategories(OleDbDataAdapter adapter, string appName) {

      adapter.SelectCommand = new OleDbCommand();
      adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
      string sql = "Select Distinct Category from Runbook where AppName = ?"; 

      return sql;
   }

   #endregion

   #region Read RunbookData

   /**************************************************************/
    public static RunbookData ReadRunbook(string appName, string objectName, string objectType, string category) {

        DataSet ds;

        // All reads go through the static db, created once when the class is first used and shared
        // by every call; SQL Server and MySQL get their own adapter types, and every other product
        // goes through OleDb.
        if (Database.DatabaseProduct == DbmsName.SQLServer) {

            SqlDataAdapter adapter = new SqlDataAdapter();
            ds = db.GetDataSet(adapter, GetSqlRead(adapter, appName, objectName, objectType, category));

        } else if (Database.DatabaseProduct == DbmsName.MySQL) {

            MySqlDataAdapter adapter = new MySqlDataAdapter();
            ds = db.GetDataSet(adapter, GetSqlRead(adapter, appName, objectName, objectType, category));

        } else {

            OleDbDataAdapter adapter = new OleDbDataAdapter();
            ds = db.GetDataSet(adapter, GetSqlRead(adapter, appName, objectName, objectType, category));

        }

        DataTable dt = ds.Tables[0];

        RunbookData runbookData = new RunbookData();

        // With no matching row the caller gets a new, unpopulated RunbookData rather than null;
        // with several rows only the first is used.
        if (ds.Tables[0].Rows.Count != 0) {
            Populate(runbookData, ds.Tables[0].Rows[0]);
        }

        return runbookData;
   }

   /**************************************************************/
    public static string[] ReadCategories(string appName) {

        DataSet ds;

        if (Database.DatabaseProduct == DbmsName.SQLServer) {

            SqlDataAdapter adapter = new SqlDataAdapter();
            ds = db.GetDataSet(adapter, GetSqlReadCategories(adapter, appName));

        } else if (Database.DatabaseProduct == DbmsName.MySQL) {

            MySqlDataAdapter adapter = new MySqlDataAdapter();
            ds = db.GetDataSet(adapter, GetSqlReadCategories(adapter, appName));

        } else {

            OleDbDataAdapter adapter = new OleDbDataAdapter();
            ds = db.GetDataSet(adapter, GetSqlReadCategories(adapter, appName));

        }

       DataTable dt = ds.Tables[0];

       // The array length equals the row count, so an empty result gives a zero-length array,
       // never null.
       string[] categories = new string[ds.Tables[0].Rows.Count];
       
       if (ds.Tables[0].Rows.Count != 0) {

          for (int index = 0; index < ds.Tables[0].Rows.Count; index++) {

              // ToString turns a DBNull Category into an empty string.
              categories[index] = ds.Tables[0].Rows[index]["Category"].ToString();
          }
       }

       return categories;
   }

   #endregion

   #region DataRow Read

   /**************************************************************/
   public static RunbookData Read(DataRow dr) {

      // Maps a Runbook row the caller already holds, without a query; the row must contain every
      // column Populate reads.
      RunbookData runbookData = new RunbookData();
      Populate(runbookData, dr);

      return runbookData;
   }

   #endregion

   #region Generic DataRow to Class Populator

   /**************************************************************/
    private static void Populate(RunbookData runbookData, DataRow dr) {

       // Text columns go through ToString, so DBNull becomes an empty string, while a missing
       // column makes the indexer throw ArgumentException.
       runbookData.AppName = dr["AppName"].ToString();
       runbookData.ObjectName = dr["ObjectName"].ToString();
       runbookData.ObjectType = dr["ObjectType"].ToString();
       runbookData.Category = dr["Category"].ToString();

       runbookData.UserText = dr["UserText"].ToString();

       runbookData.ModUser = dr["ModUser"].ToString();
       // ModDate is unboxed directly, so the column must hold a DateTime; a DBNull value here
       // throws InvalidCastException.
       runbookData.ModDate = (DateTime)dr["ModDate"];
   }


   #endregion
}
}
