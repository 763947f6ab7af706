/*
 * Loads the Archive row for one application name into an ArchiveData, or returns null when there
 * is none. ReadArchive uses a MySQL adapter for MySQL and a SQL Server adapter for every other
 * product. The GetSqlRead overload for that adapter attaches the bound name and returns the select
 * text. Populate then copies the first row's columns through the inherited SetField.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
    /// <summary>
    /// Reads archive settings for one application, from SQL Server or MySQL.
    /// </summary>
    public class ArchiveReader : Reader
    {
        private static Database db = Database.SB32Database();

        /// <summary>
        /// Replaces any select command on the adapter with a new one holding the name parameter,
        /// then returns the text that the caller passes on together with the adapter.
        /// </summary>
        private static string GetSqlRead(SqlDataAdapter adapter, string appName)
        {
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            return "Select * from Archive Where AppName = @AppName";
        }

        private static string GetSqlRead(MySqlDataAdapter adapter, string appName)
        {
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            return "Select * from Archive Where AppName = @AppName";
        }


        public static ArchiveData ReadArchive(string appName)
        {
            ArchiveData archiveData = null;
            DataSet ds;
            if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                MySqlDataAdapter adapter = new MySqlDataAdapter();
                // GetSqlRead runs as an argument before GetDataSet is called, so the parameter is
                // already on the adapter when the query is sent.
                ds = db.GetDataSet(adapter, GetSqlRead(adapter, appName));
            }
            else
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                ds = db.GetDataSet(adapter, GetSqlRead(adapter, appName));
            }
            
            // Only the first row is read, so any further rows for the same name are ignored; with
            // no row the method returns null.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr;
                
                dr = ds.Tables[0].Rows[0];
                archiveData = new ArchiveData();
                Populate(archiveData, dr);
            }
            
            return archiveData;
        }

        private static void Populate(ArchiveData archiveData, DataRow dr)
        {
            archiveData.AppName = SetField(archiveData.AppName, dr["AppName"].ToString());
            archiveData.DriveLocation = SetField(archiveData.DriveLocation, dr["DriveLocation"].ToString());
            archiveData.DefaultPath = SetField(archiveData.DefaultPath, dr["DefaultPath"].ToString());
            // Convert.ToInt32 and the DateTime cast below throw on DBNull, while the string
            // columns turn DBNull into an empty string.
            archiveData.DefaultRetentionDays = SetField(archiveData.DefaultRetentionDays,
                Convert.ToInt32(dr["DefaultRetentionDays"]));
            archiveData.ModUser = SetField(archiveData.ModUser, dr["ModUser"].ToString());
            archiveData.ModDate = SetField(archiveData.ModDate, (System.DateTime)dr["ModDate"]);
        }
    }
}
