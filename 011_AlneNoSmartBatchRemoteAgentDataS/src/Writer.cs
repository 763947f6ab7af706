/*
 * Runs non-query commands on a connection and transaction supplied by the caller, with one
 * overload per provider. Each overload attaches the connection and transaction, executes the
 * command and calls WriteSuccess. On failure it calls WriteFailure and rethrows, so errors still
 * reach the caller.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using MySql.Data.MySqlClient;

namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	public class Writer
	{
		private static void WriteSuccess(string sql )
		{
			try
			{
			}
			catch (Exception e)
			{
				WriteFailure(sql, e);
			}
		}

		private static void WriteFailure(string sql, Exception e)
		{
			try
			{
			}
			catch (Exception e2)
			{
				WriteFailure(sql, e2);
			}
		}

        /// <summary>
        /// Builds its own SqlCommand from the text, so no parameters can be passed this way.
        /// </summary>
        public static void ExecuteQuery(string sql, SqlConnection connection, SqlTransaction transaction)
        {
            try
            {

                SqlCommand cmd = new SqlCommand(sql, connection);
                cmd.Transaction = transaction;
                cmd.ExecuteNonQuery();

                WriteSuccess(sql);
            }

            catch (SqlException sx)
            {
                // Error 2627 is replaced by an ApplicationException saying the record already
                // exists, and this path skips WriteFailure. Other SQL errors are rethrown after
                // WriteFailure.
                if (sx.Number == 2627)
                {
                    throw new ApplicationException("The record already exists.");
                }
                else
                {
                    WriteFailure(sql, sx);
                    throw sx;
                }
            }
            catch (Exception e)
            {
                WriteFailure(sql, e);
                throw e;
            }

        }
        public static void ExecuteQuery(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            try
            {
                command.Transaction = transaction;
                command.Connection = connection;
                command.ExecuteNonQuery();

                WriteSuccess(command.CommandText);
            }
            catch (Exception e)
            {
                WriteFailure(command.CommandText, e);
                throw e;
            }
        }
        /// <summary>
        /// The text from Database.GetDatabaseOptions is prepended to the command in place, so a
        /// command passed in twice carries the prefix twice.
        /// </summary>
        public static void ExecuteQuery(MySqlCommand command, MySqlConnection connection, MySqlTransaction transaction)
        {
            try
            {
                command.CommandText = Database.GetDatabaseOptions() + command.CommandText;

                command.Transaction = transaction;
                command.Connection = connection;


                command.ExecuteNonQuery();

                WriteSuccess(command.CommandText);
            }
            catch (Exception e)
            {
                WriteFailure(command.CommandText, e);
                throw e;
            }
        }


        public static void ExecuteQuery(OleDbCommand command, OleDbConnection connection, OleDbTransaction transaction)
        {
            try
            {
                // Square brackets are removed for every product except Access, so text such as
                // [Object] reaches the server as Object.
                if (Database.DatabaseProduct != DbmsName.Access)
                    command.CommandText = command.CommandText.Replace("[", string.Empty).Replace("]", string.Empty);

                // The options prefix is added after the brackets are removed, so any brackets in
                // the prefix are kept.
                command.CommandText = Database.GetDatabaseOptions() + command.CommandText;

                command.Transaction = transaction;
                command.Connection = connection;


                command.ExecuteNonQuery();

                WriteSuccess(command.CommandText);
            }
            catch (OleDbException ox)
            {

                // Each provider error message is traced separately before WriteFailure runs and
                // the exception is rethrown.
                foreach (OleDbError oxe in ox.Errors)
                    MyTrace.WriteLineError(oxe.Message);

                WriteFailure(command.CommandText, ox);

                throw ox;	
            }
            catch (Exception e)
            {
                WriteFailure(command.CommandText, e);
                throw e;
            }
        }
    }
}
