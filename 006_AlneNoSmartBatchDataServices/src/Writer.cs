/*
 * Executes one write on an open connection and transaction for each of three providers, from raw
 * SQL text or a prepared command, and reports each outcome to MyTrace. Every overload prepends
 * Database.GetDatabaseOptions() to the text before running it. Commit, rollback and closing are
 * left to the caller, which passes in the transaction it began. The SqlClient and MySQL string
 * overloads turn a duplicate-key error into an ApplicationException. The OleDb overloads drop
 * square brackets unless the product is Access, and the OleDb command overload can run several
 * statements split at semicolons.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;

using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	public class Writer
	{

		/// <summary>
		/// Joins the database options and the command text for the verbose trace in the SqlClient
		/// command overload.
		/// </summary>
		static string sFormat = "{0} {1}";

		/// <summary>
		/// If tracing the success itself throws, the failure is logged instead, and WriteFailure
		/// swallows any further trace error, so tracing never reaches the caller.
		/// </summary>
		private static void WriteSuccess( string sql )
		{
			try
			{
				MyTrace.WriteLineVerbose( string.Format( "Writer.Write({0}), succeeded",
													sql ) );
			}
			catch (Exception ep)
			{
				WriteFailure( sql, ep );
			}
		}

		private static void WriteFailure( string sql, Exception e )
		{
				try
				{
					MyTrace.WriteLineError( string.Format( "Writer.Writer({0}), failed and threw exception {1}",
															sql, e.Message ) );
				}
				catch (Exception)
				{
					// The trace sink itself failed; nothing more can be reported.
				}
		}

		/// <summary>
		/// Splits at each ';' outside single quotes. Every apostrophe flips the quoted state, so a
		/// doubled '' leaves it unchanged. Example: "X='a;b';Y;" gives "X='a;b'", "Y" and "". The
		/// result has at least one element, and text with no ';' comes back whole.
		/// </summary>
		private static string[] SplitStatements( string text )
		{
			var pieces = new List<string>();
			var inQuote = false;
			var start = 0;
			for ( var i = 0; i < text.Length; i++ )
			{
				if ( text[i] == '\'' )
				{
					inQuote = !inQuote;
				}
				else if ( text[i] == ';' && !inQuote )
				{
					pieces.Add( text.Substring( start, i - start ) );
					start = i + 1;
				}
			}
			// Adds the tail after the last separator, which is empty when the text ends with ';'.
			pieces.Add( text.Substring( start ) );
			return pieces.ToArray();
		}

		public static void ExecuteQuery( string sql, SqlConnection connection, SqlTransaction transaction )
		{
			try
			{
				// The options go in front of the statement text, but the success and failure logs
				// show the text without them.
				new SqlCommand( Database.GetDatabaseOptions() + sql, connection )
				{
					Transaction = transaction

				}
				.ExecuteNonQuery();

				Writer.WriteSuccess( sql );
			}
			catch ( SqlException se )
			{
                if ( se.Number == 2627 )//Violation of Unique Index
                {
                    // A duplicate key is not logged here. The ApplicationException goes up to
                    // WriteItSqlClient, which rethrows it without rollback or retry.
                    throw new ApplicationException( "The record already exists." );
                }
				Writer.WriteFailure( sql, se );
				throw se;
			}
			catch ( Exception e )
			{
				Writer.WriteFailure( sql, e );
				throw e;
			}
		}

		

		public static void ExecuteQuery( string sql, MySqlConnection connection, MySqlTransaction transaction )
		{
			try
			{
				new MySqlCommand( Database.GetDatabaseOptions() + sql, connection )
				{
					Transaction = transaction

				}
				.ExecuteNonQuery();

				Writer.WriteSuccess( sql );
			}
			catch ( MySqlException se )
			{
                if ( se.Number == 1062 )//Violation of Unique Index
                {
                    throw new ApplicationException( "The record already exists." );
                }
				Writer.WriteFailure( sql, se );
				throw se;
			}
			catch ( Exception e )
			{
				Writer.WriteFailure( sql, e );
				throw e;
			}
		}

		public static void ExecuteQuery( string sql, OleDbConnection connection, OleDbTransaction transaction )
		{
			string temp;

			try
			{
                // Remove the Square Brackets on table names unless the dbms is Jet
                if( Database.DatabaseProduct != DbmsName.Access )
                {
                    temp = sql.Replace( "[", String.Empty ).Replace( "]", String.Empty );
                    sql = temp;
                }

				new OleDbCommand( Database.GetDatabaseOptions() + sql, connection )
				{
					Transaction = transaction

				}
				.ExecuteNonQuery();

				Writer.WriteSuccess( sql );
			}
			catch ( OleDbException se )
			{

                if ( se.ErrorCode == 2627 )	//SQL Server: Violation of Unique Index
                {
                    throw new ApplicationException( "The record already exists." );
                }
				Writer.WriteFailure( sql, se );
				throw se;
			}
			catch ( Exception e )
			{
				Writer.WriteFailure( sql, e );
				throw e;
			}
		}

		public static void ExecuteQuery( SqlCommand command, SqlConnection connection, SqlTransaction transaction )
		{
			try
			{
				// The passed command is changed in place: its text gains the options prefix, and
				// its connection and transaction are replaced with the ones given.
				command.CommandText = Database.GetDatabaseOptions() + command.CommandText;
				command.Transaction = transaction;
				command.Connection  = connection;
				command.ExecuteNonQuery();

				Writer.WriteSuccess( command.CommandText );
				MyTrace.WriteLineVerbose( string.Format( sFormat, Database.GetDatabaseOptions(), command.CommandText ));

				if( command != null && command.Parameters != null )
				{
					MyTrace.WriteLineVerbose( "Parameters:" );
					for( var i=0; i < command.Parameters.Count; i++ )
					{
						SqlParameter parameter = command.Parameters[i];
						MyTrace.WriteLineVerbose( string.Format( "Parameter Name: {0}, Paramter Value {1}.",
																parameter.ParameterName,
																parameter.Value.ToString()) );
					}
				}
			}
			catch ( Exception e )
			{
				Writer.WriteFailure( command.CommandText, e );
				throw e;
			}
		}

		public static void ExecuteQuery( MySqlCommand command, MySqlConnection connection, MySqlTransaction transaction )
		{
			try
			{
				command.CommandText = Database.GetDatabaseOptions() + command.CommandText;
				command.Transaction = transaction;
				command.Connection  = connection;
				command.ExecuteNonQuery();

				Writer.WriteSuccess( command.CommandText );
			}
			catch ( Exception e )
			{
				Writer.WriteFailure( command.CommandText, e );
				throw e;
			}
		}

		public static void ExecuteQuery( OleDbCommand command, OleDbConnection connection, OleDbTransaction transaction )
		{

			try
			{
                // Remove the Square Brackets on table names unless the dbms is Jet
                if( Database.DatabaseProduct != DbmsName.Access )
                {
                    command.CommandText = command.CommandText.Replace( "[", String.Empty ).Replace( "]", String.Empty );
                }
				// The options are prepended before any splitting, so they run together with the
				// first piece unless they contain a ';' themselves.
				command.CommandText = Database.GetDatabaseOptions() + command.CommandText;
				command.Transaction = transaction;
				command.Connection  = connection;

                // Text containing ";" is split at each ";" outside quoted literals and each piece runs on the same command and
                // transaction. Pieces that are blank, such as the tail after a trailing ";", are
                // skipped. For example, "A;B;" runs A then B.
                if(!command.CommandText.Contains(";"))
                {
                    // single command
                    command.ExecuteNonQuery();
                    Writer.WriteSuccess( command.CommandText );
                }
                else
                {
                    // multiple commands
                    string[] commands = SplitStatements( command.CommandText );
                    for ( var i = 0; i < commands.Length; i++ )
                    {
                        // The same command object is reused for each piece, so every piece runs in
                        // the caller's transaction.
                        command.CommandText = commands[i];

                        if( command.CommandText.Trim().Length > 0 )
                        {
                            command.ExecuteNonQuery();
                            Writer.WriteSuccess( command.CommandText );
                        }
                    }
                }
			}
            catch ( OleDbException e )
            {
                // Each provider error in the collection is logged before the summary line.
                foreach( var item in e.Errors )
                {
                    MyTrace.WriteLineError( ( (OleDbError)( item ) ).Message );
                }

				// CommandText holds the piece that was running when the error came, so the log
				// names that piece rather than the whole text.
				Writer.WriteFailure( command.CommandText, e );
				throw e;
			}
			catch ( Exception e )
			{
				Writer.WriteFailure( command.CommandText, e );
				throw e;
			}
		}
	}
}
