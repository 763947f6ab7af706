/*
 * Runs one SQL statement or command per call inside its own transaction, committing on success and
 * rolling back on most failures. The connection, transaction and database objects sit in protected
 * fields that each call overwrites. The SQL Server overloads fetch the database and open a fresh
 * connection on each attempt, retrying on chosen error numbers. The MySQL and OLE DB overloads
 * make a single attempt on the database already held in db.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using System.Data.Common;

namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
    /// <summary>
    /// The common code to write to a database using ADO.NET classes.
    /// </summary>
    public abstract class TableWriter
    {
        /// <summary>
        /// Assigned only by the two SQL Server overloads; the MySQL and OLE DB overloads read it
        /// without setting it, so it must already hold a database before they run.
        /// </summary>
        protected Database db;

        protected SqlConnection connection;
        protected SqlTransaction transaction;
        protected MySqlConnection MySqlConnection;
        protected OleDbConnection oleConnection;

        protected MySqlTransaction MySqlTransaction;
        protected OleDbTransaction oleTransaction;

        protected void Write(string sql)
        {
            int retrycount = 0;
            bool done = false;
            // At most 20 attempts. Each of retryable failures 1 to 19 is followed by a 15-second
            // sleep, so the 20th rethrows after about 285 seconds of waiting in all.
            while (!done && retrycount < 20)
                 try
                 {
                     db = Database.SBDatabase();
                     connection = db.Connection();
                     connection.Open();
                     transaction = connection.BeginTransaction();
                     Writer.ExecuteQuery(sql, connection, transaction);
                     transaction.Commit();
                     done = true;
                 }
                 catch (SqlException e)
                 {
                     // Only these numbers count as connection failures worth retrying; any other
                     // number is rethrown.
                     if (e.Number == 17 || e.Number == 11)
                     {
                         retrycount++;
                         if (retrycount >= 20) throw e;
                         System.Threading.Thread.Sleep(15000);
                     }
                     else
                         throw e;
                 }
                 catch (ApplicationException ae)
                 {
                     // Rethrown at once, with no rollback and no retry, because this handler comes
                     // before the general one.
                     throw ae;
                 }
                 catch (Exception e)
                 {
                     // Guarded because the failure may come before BeginTransaction has assigned a
                     // transaction on this call.
                     if (transaction != null) transaction.Rollback();
                     done = true;
                     throw e;
                 }
                 finally
                 {
                     // Runs after every attempt, including ones that will be retried, so each
                     // retry gets a new connection from db.Connection().
                     if (connection != null) connection.Close();
                 }
        }

        protected void Write(SqlCommand command)
        {
            int retrycount = 0;
            bool done = false;
            while (!done && retrycount < 20)
                try
                {
                    db = Database.SBDatabase();
                    connection = db.Connection();
                    connection.Open();
                    transaction = connection.BeginTransaction();
                    Writer.ExecuteQuery(command, connection, transaction);
                    transaction.Commit();
                    done = true;
                }
                catch (SqlException e)
                {
                    // Uses the same retry rule as the string overload, but error number 233 also
                    // counts as retryable here.
                    if (e.Number == 17 || e.Number == 11 || e.Number == 233)
                    {
                        retrycount++;
                        if (retrycount >= 20) throw e;
                        System.Threading.Thread.Sleep(15000);
                    }
                    else
                        throw e;
                }
                catch (Exception e)
                {
                    // Unlike the string overload, this handler has no null check before the
                    // rollback.
                    transaction.Rollback();
                    throw e;
                }
                finally
                {
                    if (connection != null) connection.Close();
                }
        }

        protected void Write(MySqlCommand command)
        {
            // Makes a single attempt with no retry loop; finally closes the connection whether the
            // command commits or fails.
            MySqlConnection = db.MySql_Connection();
            MySqlConnection.Open();
            MySqlTransaction = MySqlConnection.BeginTransaction();
            
            try
            {
                Writer.ExecuteQuery(command, MySqlConnection, MySqlTransaction);
                MySqlTransaction.Commit();
            }
            catch (Exception e)
            {
                MySqlTransaction.Rollback();
                throw e;
            }
            finally
            {
                MySqlConnection.Close();
            }
        }

        protected void Write(OleDbCommand command)
        {
            // Also makes a single attempt, using the same db field as the MySQL overload.
            oleConnection = db.OleConnection();
            oleConnection.Open();
            oleTransaction = oleConnection.BeginTransaction();

            try
            {
                // Square brackets are removed from the SQL for every product but Access, as
                // Writer.ExecuteQuery does; values are parameters and keep theirs.
                if (Database.DatabaseProduct != DbmsName.Access) command.CommandText = command.CommandText.Replace("[", string.Empty).Replace("]", string.Empty);
                Writer.ExecuteQuery(command, oleConnection, oleTransaction);
                oleTransaction.Commit();
            }
            catch (Exception e)
            {
                oleTransaction.Rollback();
                throw e;
            }
            finally
            {
                oleConnection.Close();
            }
        }
    }
}
