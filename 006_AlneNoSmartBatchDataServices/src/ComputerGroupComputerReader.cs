/*
 * Reads the computers of one group of one application from the ComputerGroupComputer table and
 * returns them as an ArrayList of ComputerGroupComputerData. It uses a SQL Server adapter, a MySQL
 * adapter, or an OleDb adapter for any other product, and each GetSqlReadAll overload puts the two
 * parameters on a new select command of that adapter and returns matching SQL. Every exception is
 * logged and swallowed, so callers always get a list, possibly empty or partly filled, and never
 * an exception. Calls are serialized on a static lock and share one static Database.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
namespace AlneNo.SmartBatch.DataServices
{
    public class ComputerGroupComputerReader : Reader
    {
        static readonly object typeLockObject = new object();
        /// <summary>
        /// Created once when the type is first used; every call after that reuses it.
        /// </summary>
        static Database db = Database.SB32Database();

        private static string GetSqlReadAll(SqlDataAdapter adapter, string appName, string groupName)
        {
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@GroupName", SqlDbType.VarChar, 32).Value = groupName;
            string sql = @"Select * from ComputerGroupComputer where AppName = @AppName and GroupName = @GroupName";
            return sql;
        }
        private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName, string groupName)
        {
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@GroupName", MySqlDbType.VarChar, 32).Value = groupName;
            string sql = @"Select * from ComputerGroupComputer where AppName = @AppName and GroupName = @GroupName";
            return sql;
        }
        private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName, string groupName)
        {
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@GroupName", OleDbType.VarChar, 32).Value = groupName;
            // OleDb binds ? placeholders by position, so parameters must be added in the same
            // order as they appear: AppName, then GroupName.
            string sql = @"Select * from ComputerGroupComputer where AppName = ? and GroupName = ?";
            return sql;
        }

        public static ArrayList ReadAllComputerGroupComputers(string appName, string groupName)
        {
            lock (typeLockObject)
            {
                ArrayList computers = new ArrayList();
                try
                {
                    DataSet dataSet;
                    if (Database.DatabaseProduct == DbmsName.SQLServer)
                    {
                        SqlDataAdapter adapter = new SqlDataAdapter();
                        dataSet = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, groupName));
                    }
                    else if (Database.DatabaseProduct == DbmsName.MySQL)
                    {
                        MySqlDataAdapter adapter = new MySqlDataAdapter();
                        dataSet = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, groupName));
                    }
                    else
                    {
                        OleDbDataAdapter adapter = new OleDbDataAdapter();
                        dataSet = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName, groupName));
                    }
                    // Only the first table is read; if the result has no tables, the
                    // IndexOutOfRangeException is caught below and an empty list comes back.
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        // If one row fails, the rows already added stay in the list and the rest
                        // are skipped.
                        Populate(dataRow, computers);
                    }
                }
                catch (SqlException e1)
                {
                    MyTrace.WriteLineError("Unable to obtain computers.  " + e1.Message);
                }
                catch (Exception e2)
                {
                    MyTrace.WriteLineError("Unabled to obtain computers. " + e2.Message);
                }
                // Returned from inside the lock after either a full read or a logged failure.
                return computers;
            }
        }
        private static string GetKey(ComputerGroupComputerData computerGroupComputerData)
        {
            return computerGroupComputerData.AppName + computerGroupComputerData.GroupName + computerGroupComputerData.ComputerName;
        }
        private static void Populate(DataRow dr, ArrayList computers)
        {
            ComputerGroupComputerData computerGroupComputerData = new ComputerGroupComputerData();
            // Each property is passed to SetField with its current value and the raw column value,
            // and the result replaces the property.
            computerGroupComputerData.AppName = SetField(computerGroupComputerData.AppName, dr["AppName"]);
            computerGroupComputerData.GroupName = SetField(computerGroupComputerData.GroupName, dr["GroupName"]);
            computerGroupComputerData.ComputerName = SetField(computerGroupComputerData.ComputerName, dr["ComputerName"]);
            computerGroupComputerData.Enabled = SetField(computerGroupComputerData.Enabled, dr["Enabled"]);
            computerGroupComputerData.MaxOperations = SetField(computerGroupComputerData.MaxOperations, dr["MaxOperations"]);
            computerGroupComputerData.ModUser = SetField(computerGroupComputerData.ModUser, dr["ModUser"]);
            computerGroupComputerData.ModDate = SetField(computerGroupComputerData.ModDate, dr["ModDate"]);
            // The list follows the order of the rows returned; the query has no ORDER BY.
            computers.Add(computerGroupComputerData);
        }
    }
}
