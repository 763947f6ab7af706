/*
 * Writes and deletes rows of the AlertOperList table, which links an application's alert list to
 * operator names, on SQL Server, MySQL or, through OLE DB, any other database product. Each static
 * entry point takes a shared lock and builds one private writer per AlertOperatorData. It picks
 * the command type from Database.DatabaseProduct and pairs a SQL text builder with the matching
 * AddParameters or GetDeleteSql overload before handing the command to the inherited Write. SQL
 * Server and MySQL texts use named @ markers, while the OLE DB texts use positional ? markers, so
 * parameter order there must match marker order. All instance methods read the single
 * alertOperatorData field, so each writer serves exactly one record.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
    public class AlertOperatorWriter : TableWriter
    {
        /// <summary>
        /// The one record whose values every SQL builder, parameter method and existence query
        /// reads; set by either constructor.
        /// </summary>
        private AlertOperatorData alertOperatorData;		
        /// <summary>
        /// Static, so one lock object is shared by every Write and Delete call in the process.
        /// </summary>
        private static object typeLockObject = new Object();
        /// <summary>
        /// Takes the database handle from Database.SB32Database and starts with an empty record;
        /// the static Write and Delete use the private constructor instead.
        /// </summary>
        public AlertOperatorWriter()
        {
            db = Database.SB32Database();
            alertOperatorData = new AlertOperatorData();
        }

        /// <summary>
        /// Returns the insert text in the dialect of the current product; for OLE DB the five ?
        /// markers are filled in the order AddParameters adds values, which is the column order
        /// listed here.
        /// </summary>
        private string GetInsertSql()
        {
            if (Database.DatabaseProduct == DbmsName.SQLServer ||
                Database.DatabaseProduct == DbmsName.MySQL)
            {
                return "Insert into AlertOperList(AppName, AlertListName, OperatorName, " +
                    "ModUser, ModDate) " +
                    "Values (@AppName, @AlertListName, @OperatorName, " +
                    "@ModUser, @ModDate)";
            }
            else
            {
                return "Insert into AlertOperList(AppName, AlertListName, OperatorName, " +
                    "ModUser, ModDate) " +
                    "Values (?, ?, ?, " +
                    "?, ?)";
            }
        }


        /// <summary>
        /// Adds the two key values to the command and returns a delete that removes every operator
        /// row of one alert list in one application, whatever the operator name.
        /// </summary>
        private string GetDeleteSql(SqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName",SqlDbType.VarChar, 32).Value = 
                alertOperatorData.AppName;
            cmd.Parameters.Add("@AlertListName",SqlDbType.VarChar, 32).Value = 
                alertOperatorData.AlertListName;	

            return "Delete From AlertOperList Where AppName = @AppName " +
            "and AlertListName = @AlertListName";
        }

        private string GetDeleteSql(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName",MySqlDbType.VarChar, 32).Value = 
                alertOperatorData.AppName;
            cmd.Parameters.Add("@AlertListName",MySqlDbType.VarChar, 32).Value = 
                alertOperatorData.AlertListName;	

            return "Delete From AlertOperList Where AppName = @AppName " +
            "and AlertListName = @AlertListName";
        }

        /// <summary>
        /// OLE DB binds by position, so the names given here only label the values; AppName must be
        /// added before AlertListName to line up with the two ? markers.
        /// </summary>
        private string GetDeleteSql(OleDbCommand cmd)
        {
            cmd.Parameters.Add("@AppName",OleDbType.VarChar, 32).Value = 
                alertOperatorData.AppName;
            cmd.Parameters.Add("@AlertListName",OleDbType.VarChar, 32).Value = 
                alertOperatorData.AlertListName;	

            return "Delete From AlertOperList Where AppName = ? " +
                "and AlertListName = ?";
        }



        /// <summary>
        /// Binds all five insert values; ModDate is the local time at the moment of binding, not a
        /// value taken from the record.
        /// </summary>
        private void AddParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = 
                alertOperatorData.AppName;
            cmd.Parameters.Add("@AlertListName", SqlDbType.VarChar, 32).Value = 
                alertOperatorData.AlertListName;
            cmd.Parameters.Add("@OperatorName", SqlDbType.VarChar, 32).Value = 
                alertOperatorData.OperatorName;
            cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = 
                alertOperatorData.ModUser;
            cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = 
                DateTime.Now;
        }

        private void AddParameters(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = 
                alertOperatorData.AppName;
            cmd.Parameters.Add("@AlertListName", MySqlDbType.VarChar, 32).Value = 
                alertOperatorData.AlertListName;
            cmd.Parameters.Add("@OperatorName", MySqlDbType.VarChar, 32).Value = 
                alertOperatorData.OperatorName;
            cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = 
                alertOperatorData.ModUser;
            cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = 
                DateTime.Now;
        }


        /// <summary>
        /// Adds values in the same order as the OLE DB insert markers: AppName, AlertListName,
        /// OperatorName, ModUser, ModDate.
        /// </summary>
        private void AddParameters(OleDbCommand cmd)
        {
            cmd.Parameters.Add("@AppName",OleDbType.VarChar, 32).Value = 
                alertOperatorData.AppName;
            cmd.Parameters.Add("@AlertListName",OleDbType.VarChar, 32).Value = 
                alertOperatorData.AlertListName;
            cmd.Parameters.Add("@OperatorName",OleDbType.VarChar, 32).Value = 
                alertOperatorData.OperatorName;
            cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = 
                alertOperatorData.ModUser;
            cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = 
                DateTime.Now;
        }

        private string GetUpdateSql()
        {
            if (Database.DatabaseProduct == DbmsName.SQLServer ||
                Database.DatabaseProduct == DbmsName.MySQL)
            {
                return "Update AlertOperList set " + 
                    "AppName = @AppName," +
                    "AlertListName = @AlertListName," +
                    "OperatorName = @OperatorName," +
                    "ModUser = @ModUser," +
                    "ModDate = @ModDate " +
                    "Where AppName = @AppName and Name = @AlertListName";
            }
            else
            {
                return "Update AlertOperList set " + 
                    "AppName = ?, " +
                    "AlertListName = ?, " +
                    "OperatorName = ?, " +
                    "ModUser = ?," +
                    "ModDate = ? " +
                    "Where AppName = ? and Name = ?";
            }
        }

        /// <summary>
        /// Wraps an existing record; the static Write and Delete use it so that each record gets
        /// its own writer.
        /// </summary>
        private AlertOperatorWriter(AlertOperatorData alertOperatorData)
        {
            this.alertOperatorData = alertOperatorData;
        }

        /// <summary>
        /// Looks for a row matching all three of AppName, AlertListName and OperatorName; it
        /// refreshes db first and then builds an adapter of the product's own type with the three
        /// values bound.
        /// </summary>
        private bool AlertOperatorExists()
        {
            db = Database.SB32Database();
            string sql;
            DataSet ds; 


            if (Database.DatabaseProduct == DbmsName.SQLServer) 
            {

                sql = "Select AlertListName From AlertOperList Where " +
                    "AppName = @AppName and AlertListName = @AlertListName and OperatorName = @OperationName";
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = new SqlCommand();
                da.SelectCommand.Parameters.Add("@AppName",SqlDbType.VarChar, 32).Value = 
                    alertOperatorData.AppName; 
                da.SelectCommand.Parameters.Add("@AlertListName",SqlDbType.VarChar, 32).Value = 
                    alertOperatorData.AlertListName;  
                da.SelectCommand.Parameters.Add("@OperationName",SqlDbType.VarChar, 32).Value = 
                    alertOperatorData.OperatorName; 
                ds = db.GetDataSet(da, sql);
            }
            else if (Database.DatabaseProduct == DbmsName.MySQL) 
            {

                sql = "Select AlertListName From AlertOperList Where " +
                    "AppName = @AppName and AlertListName = @AlertListName and OperatorName = @OperationName";
                MySqlDataAdapter da = new MySqlDataAdapter();
                da.SelectCommand = new MySqlCommand();
                da.SelectCommand.Parameters.Add("@AppName",MySqlDbType.VarChar, 32).Value = 
                    alertOperatorData.AppName; 
                da.SelectCommand.Parameters.Add("@AlertListName",MySqlDbType.VarChar, 32).Value = 
                    alertOperatorData.AlertListName;  
                da.SelectCommand.Parameters.Add("@OperationName",MySqlDbType.VarChar, 32).Value = 
                    alertOperatorData.OperatorName; 
                ds = db.GetDataSet(da, sql);
            }
            else
            {
                sql = "Select AlertListName From AlertOperList Where " +
                    "AppName = @AppName and AlertListName = @AlertListName and OperatorName = @OperationName";
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = new OleDbCommand();
                da.SelectCommand.Parameters.Add("@AppName",OleDbType.VarChar, 32).Value = 
                    alertOperatorData.AppName; 
                da.SelectCommand.Parameters.Add("@AlertListName",OleDbType.VarChar, 32).Value = 
                    alertOperatorData.AlertListName;  
                da.SelectCommand.Parameters.Add("@OperationName",OleDbType.VarChar, 32).Value = 
                    alertOperatorData.OperatorName;  
                ds = db.GetDataSet(da, sql);
            }

            // A result with no tables is treated like one with no rows, so the operator counts as
            // absent.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// True when no matching row exists; each call runs a fresh query against the database.
        /// </summary>
        public bool IsNewAlertOperator()
        {
            if (AlertOperatorExists())
            {
                return false;
            }

            return true;
        }
		
        /// <summary>
        /// Chooses insert for a record not yet stored and update otherwise, which costs one
        /// existence query per call.
        /// </summary>
        private string GetSql()
        {
            if (IsNewAlertOperator())
            {
                return GetInsertSql();
            }
            else
            {
                return GetUpdateSql();
            }
        }

        /// <summary>
        /// Sends each AlertOperatorData held as a value in the sorted list as its own insert
        /// command, in the list's key order; the keys themselves are never read and no existence
        /// check is made first.
        /// </summary>
        public static void Write(System.Collections.SortedList alertOperators)
        {
            // The token is made from the shared lock object with
            // Database.DefaultLockObjectTimeout, and the using block disposes it after the last
            // entry is written.
            using (LockTokenOn lockToken = new SyncLockOn(typeLockObject,
                       "AlertOperatorWriter", Database.DefaultLockObjectTimeout).Lock())
            {
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlCommand cmd = null;
                    foreach (System.Collections.DictionaryEntry de in alertOperators)
                    {
                        // A value that is not AlertOperatorData throws InvalidCastException here
                        // and ends the loop at that entry, still inside the lock.
                        AlertOperatorWriter alertOperatorWriter =
                                    new AlertOperatorWriter((AlertOperatorData)de.Value);
                        cmd = alertOperatorWriter.db.Command(
                            alertOperatorWriter.GetInsertSql());
                        alertOperatorWriter.AddParameters(cmd);
                        alertOperatorWriter.Write(cmd);
                    }
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = null;
                    foreach (System.Collections.DictionaryEntry de in alertOperators)
                    {
                        AlertOperatorWriter alertOperatorWriter =
                            new AlertOperatorWriter((AlertOperatorData)de.Value);
                        cmd = alertOperatorWriter.db.MySql_Command(
                            alertOperatorWriter.GetInsertSql());
                        alertOperatorWriter.AddParameters(cmd);
                        alertOperatorWriter.Write(cmd);
                    }
                }
                else
                {
                    OleDbCommand cmd = null;
                    foreach (System.Collections.DictionaryEntry de in alertOperators)
                    {
                        AlertOperatorWriter alertOperatorWriter =
                                    new AlertOperatorWriter((AlertOperatorData)de.Value);
                        cmd = alertOperatorWriter.db.OleCommand(
                            alertOperatorWriter.GetInsertSql());
                        alertOperatorWriter.AddParameters(cmd);
                        alertOperatorWriter.Write(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every operator of one alert list in one application, under the same lock as
        /// Write.
        /// </summary>
        public static void Delete(string appName,
            string alertName)
        {
            using (LockTokenOn lockToken = new SyncLockOn(typeLockObject,
                       "AlertOperatorWriter", Database.DefaultLockObjectTimeout).Lock())
            {
                // Only the two key fields are set, because the delete text and its parameters read
                // nothing else from the record.
                AlertOperatorWriter alertOperatorWriter =
                    new AlertOperatorWriter(
                    new AlertOperatorData()
                    {
                        AppName = appName,
                        AlertListName = alertName
                    });
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    // The command starts empty; GetDeleteSql adds the parameters to this same
                    // command and returns the text that becomes CommandText.
                    SqlCommand cmd = alertOperatorWriter.db.Command();
                    cmd.CommandText = alertOperatorWriter.GetDeleteSql(cmd);
                    alertOperatorWriter.Write(cmd);
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = alertOperatorWriter.db.MySql_Command();
                    cmd.CommandText = alertOperatorWriter.GetDeleteSql(cmd);
                    alertOperatorWriter.Write(cmd);
                }
                else
                {
                    OleDbCommand cmd = alertOperatorWriter.db.OleCommand();
                    cmd.CommandText = alertOperatorWriter.GetDeleteSql(cmd);
                    alertOperatorWriter.Write(cmd);
                }
            }
        }

    }
}
