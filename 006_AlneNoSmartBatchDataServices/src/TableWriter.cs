/*
 * Runs one write statement in its own transaction against the provider that
 * Database.DatabaseProduct selects: SqlClient for SQL Server, the MySQL client for MySQL, and
 * OleDb for every other product. Write(string) sends the text to a per-provider loop. Each pass of
 * that loop opens a fresh connection, hands the text to Writer.ExecuteQuery and commits; on listed
 * error numbers it sleeps and tries again. Write(string, params) and the Write(command) overloads
 * make a single attempt and roll back on any exception. Connections and transactions live in
 * instance fields that each call overwrites, and every path closes its connection in a finally
 * block.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;

using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	public abstract class TableWriter
	{
		/// <summary>
		/// Set from Database.SB32Database() by the constructor and again at the start of each
		/// string write attempt; the command overloads open their connections from whatever
		/// instance it holds.
		/// </summary>
		protected Database			db;
		/// <summary>
		/// A given call uses only the connection and transaction fields of the current provider,
		/// and replaces them, so they always describe the most recent write.
		/// </summary>
		protected SqlConnection		connection;
		protected MySqlConnection	MySqlConnection;
		protected OleDbConnection	oleConnection;

		protected SqlTransaction	transaction;
		protected MySqlTransaction  MySqlTransaction;
		protected OleDbTransaction	oleTransaction;


		public TableWriter()
		{
			db = Database.SB32Database();
		}

		/// <summary>
		/// Retries up to 20 times on error numbers 1205, 17 and 11, sleeping 15 seconds each time. A
		/// write can therefore wait about 300 seconds before giving up.
		/// </summary>
		private void WriteItSqlClient( string sql )
		{
			// Counts retryable failures. After three of them it is 3; a commit then sets
			// int.MaxValue, which ends the loop and makes the final check pass without throwing.
			int numberOfTries = 0;

			do
			{
				try
				{
					// A fresh Database and connection are fetched on every attempt, because the
					// previous attempt's finally block has already closed the old connection.
					db = Database.SB32Database();
					connection = db.Connection();
					connection.Open();

					transaction = connection.BeginTransaction();
					Writer.ExecuteQuery( sql, connection, transaction );
					transaction.Commit();

					numberOfTries = int.MaxValue;

				}
				catch ( SqlException se )
				{
					// No rollback is issued on this branch. The finally block closes the
					// connection before the loop opens a new one.
					if ( se.Number == 1205 /* deadlock */   ||
						 se.Number == 17 /* deadlock */     ||
						 se.Number == 11 /* access denied */    )
					{
						numberOfTries++;
						MyTrace.WriteLineError( se.Message );
						System.Threading.Thread.Sleep( 15000 );
					}
					else
						if ( se.Number == 170 /* close provider before releasing object */    )
					{
						throw se;
					}
					else
					{
						MyTrace.WriteLineError( se.Message );
                        // Any other SQL error is logged and rethrown to the caller.
                        throw se;
					}
				}
				catch ( ApplicationException ae )
				{
					// Writer.ExecuteQuery turns a duplicate-key error into an
					// ApplicationException, which leaves the loop at once without a retry; the
					// finally block still closes the connection.
					throw ae;			// don't rollback for AppExceptions.
				}

				catch ( Exception e )
				{
					// Any other exception ends the loop: the transaction held in the field is
					// rolled back and the exception goes to the caller.
					if( transaction != null )
					{
						transaction.Rollback();
					}

					numberOfTries = int.MaxValue;
					throw e;
				}

				finally
				{
					if ( connection != null )
					{
						connection.Close();
					}
				}
			}
			while ( numberOfTries < 20 );

			// didn't write because of time out or some other condition.
			if ( numberOfTries == 20 )
            {
                // Reached only after the 20th retryable failure, since a success leaves
                // int.MaxValue and every other path has already thrown.
                MyTrace.WriteLineError( "Failed to establish connection with database. " );
                throw new Exception( "Failed to establish connection with database. " );
			}
		}

		/// <summary>
		/// Same retry pattern as WriteItSqlClient over the MySQL client, with 1213 retried
		/// alongside 1205, 17 and 11.
		/// </summary>
		private void WriteItMySqlClient( string sql )
		{
			int numberOfTries = 0;

			do
			{
				try
				{
					db = Database.SB32Database();
					MySqlConnection = db.MySql_Connection();
					MySqlConnection.Open();

					MySqlTransaction = MySqlConnection.BeginTransaction();
					Writer.ExecuteQuery( sql, MySqlConnection, MySqlTransaction);
					MySqlTransaction.Commit();

					numberOfTries = int.MaxValue;

				}
				catch ( MySqlException me )
				{
					if ( me.Number == 1213 /* deadlock */   ||
						 me.Number == 1205 /* lock wait timeout */ ||
						 me.Number == 17 /* deadlock */     ||
						 me.Number == 11 /* access denied */    )
					{
						numberOfTries++;
						MyTrace.WriteLineError( me.Message );
						System.Threading.Thread.Sleep( 15000 );
					}
					else
						if ( me.Number == 170 /* close provider before releasing object */    )
					{
						throw me;
					}
					else
					{
						MyTrace.WriteLineError( me.Message );
                        throw me;
					}
				}
				catch ( ApplicationException ae )
				{
					throw ae;			// don't rollback for AppExceptions.
				}

				catch ( Exception e )
				{
					if( MySqlTransaction != null )
					{
						MySqlTransaction.Rollback();
					}

					numberOfTries = int.MaxValue;
					throw e;
				}

				finally
				{
					if ( MySqlConnection != null )
					{
						MySqlConnection.Close();
					}
				}
			}
			while ( numberOfTries < 20 );

			// didn't write because of time out or some other condition.
			if ( numberOfTries == 20 )
            {
                MyTrace.WriteLineError( "Failed to establish connection with database. " );
                throw new Exception( "Failed to establish connection with database. " );
			}
		}

		/// <summary>
		/// Same retry pattern over OleDb, deciding on the NativeError of the first entry in the
		/// exception's Errors collection; only 17 and 11 are retried, and every error in the
		/// collection is logged before the sleep.
		/// </summary>
		private void WriteItOleDb( string sql )
		{
			int numberOfTries = 0;
			string temp;

            // Remove the Square Brackets on table names unless the dbms is Jet
            if( Database.DatabaseProduct != DbmsName.Access )
            {
                // For example, "Insert into [UserRole]" becomes "Insert into UserRole";
                // Writer.ExecuteQuery strips again for OleDb, which then changes nothing.
                temp = sql.Replace( "[", String.Empty ).Replace( "]", String.Empty );
                sql = temp;
            }


			do
			{
				try
				{
					db = Database.SB32Database();
					oleConnection = db.OleConnection();
					oleConnection.Open();
					oleTransaction = oleConnection.BeginTransaction();
					Writer.ExecuteQuery( sql, oleConnection, oleTransaction);
					oleTransaction.Commit();

					numberOfTries = int.MaxValue;

				}
				catch ( OleDbException oe )
				{
					if ( oe.Errors[0].NativeError == 17 /* deadlock */     ||
						 oe.Errors[0].NativeError == 11 /* access denied */    )
					{
						numberOfTries++;
						MyTrace.WriteLineError( oe.Message );
						foreach( var item in oe.Errors )
						{
							MyTrace.WriteLineError( ( (OleDbError)( item ) ).Message );
						}
						System.Threading.Thread.Sleep( 15000 );
					}
					else
						if ( oe.Errors[0].NativeError == 170 /* close provider before releasing object */    )
					{
						throw oe;
					}
					else
					{
						MyTrace.WriteLineError( oe.Message );
                        throw oe;
					}
				}
				catch ( ApplicationException ae )
				{
					throw ae;			// don't rollback for AppExceptions.
				}

				catch ( Exception e )
				{
					if( oleTransaction != null )
					{
						oleTransaction.Rollback();
					}

					numberOfTries = int.MaxValue;
					throw e;
				}

				finally
				{
					if ( oleConnection != null )
					{
						oleConnection.Close();
					}
				}
			}
			while ( numberOfTries < 20 );

			// didn't write because of time out or some other condition.
			if ( numberOfTries == 20 )
            {
                MyTrace.WriteLineError( "Failed to establish connection with database. " );
                throw new Exception( "Failed to establish connection with database. " );
			}
		}

		/// <summary>
		/// The provider is read at call time; any value other than SQLServer or MySQL goes to the
		/// OleDb path.
		/// </summary>
		protected void Write( string sql )
		{
			if ( Database.DatabaseProduct == DbmsName.SQLServer )
			{
				WriteItSqlClient( sql );
			}
			else if ( Database.DatabaseProduct == DbmsName.MySQL )
			{
				WriteItMySqlClient( sql );
			}
			else  // otherwise the dbms is JET, GUSS, or IBM, all OleDb
			{
				WriteItOleDb( sql );
			}
		}

		/// <summary>
		/// Runs a statement whose values come as name, value pairs ("@AppName", appName, ...), in
		/// one attempt, as Write(command) does.
		/// </summary>
		protected void Write( string sql, params object[] parameters )
		{
			// Database.AddParameters attaches the pairs to the command, and its return value
			// becomes the command text that the matching Write(command) overload then runs.
			if ( Database.DatabaseProduct == DbmsName.SQLServer )
			{
				SqlCommand command = db.Command();
				command.CommandText = Database.AddParameters( command, sql, parameters );
				Write( command );
			}
			else if ( Database.DatabaseProduct == DbmsName.MySQL )
			{
				MySqlCommand command = db.MySql_Command();
				command.CommandText = Database.AddParameters( command, sql, parameters );
				Write( command );
			}
			else
			{
				OleDbCommand command = db.OleCommand();
				command.CommandText = Database.AddParameters( command, sql, parameters );
				Write( command );
			}
		}

		/// <summary>
		/// Opens a connection from db, which the constructor has set. On any exception the
		/// transaction is rolled back and the exception rethrown, and the connection is closed
		/// either way.
		/// </summary>
		protected void Write( SqlCommand command )
		{
			connection = db.Connection();
			connection.Open();

			transaction = connection.BeginTransaction();
			try
			{
				// Writer.ExecuteQuery prefixes the command text with the database options, so
				// passing the same command in twice would prefix it twice.
				Writer.ExecuteQuery( command, connection, transaction );

				transaction.Commit();

			}
			catch ( Exception e )
			{
				transaction.Rollback();
				throw e;
			}
			finally
			{
				connection.Close();
			}
		}
		protected void Write( MySqlCommand command )
		{
			MySqlConnection = db.MySql_Connection();
			MySqlConnection.Open();

			MySqlTransaction = MySqlConnection.BeginTransaction();
			try
			{
				Writer.ExecuteQuery( command, MySqlConnection, MySqlTransaction);
				MySqlTransaction.Commit();

			}
			catch ( Exception e )
			{
				MySqlTransaction.Rollback();
				throw e;
			}
			finally
			{
				MySqlConnection.Close();
			}
		}

		protected void Write( OleDbCommand command )
		{
			oleConnection = db.OleConnection();
			oleConnection.Open();
			oleTransaction = oleConnection.BeginTransaction();
			try
			{
                // Remove the Square Brackets on table names unless the dbms is Jet
                if( Database.DatabaseProduct != DbmsName.Access )
                {
                    command.CommandText = command.CommandText.Replace( "[", String.Empty ).Replace( "]", String.Empty );
                }

				Writer.ExecuteQuery( command, oleConnection, oleTransaction);
				oleTransaction.Commit();

			}
			catch ( Exception e )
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
