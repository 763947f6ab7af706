/*
 * Restores a SQL Server database from a backup device named after the database plus
 * "BackupDevice", driven by Name=value command-line arguments. Process sets up tracing beside the
 * executable and reads the server, credentials, database name and action. For listonly or restore
 * it then reads the device's backup headers through ExecuteReader while connected to master. A
 * listonly run prints those headers and stops, while a restore run picks a backup position and
 * issues RESTORE DATABASE through Execute. The connection fields must be filled by Process before
 * either helper builds its connection string.
 */
using System;
using System.Reflection;
using System.Text;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;

using AlneNo.SmartBatch.Util;

namespace SmartRestore
{
	internal class SmartRestore
	{
		/// <summary>
		/// Default trace log size limit in bytes (16 MiB), used when the MaxLogFileSize app setting
		/// is absent.
		/// </summary>
		private const int MaxLogFileSize = 16777216;
		private int backupNum = -1;
		/// <summary>
		/// Command timeout in seconds, applied to every command built by Execute and ExecuteReader.
		/// </summary>
		private int dbTimeout = 60;
		private string sql = null;
		private string sqlServer = null;
		private string uid = null;
		private string pwd = null;
		private string dbName = null;
		/// <summary>
		/// Set by ExecuteReader and left open so the caller can read rows, then close it after the
		/// reader.
		/// </summary>
		private SqlConnection sqlConnection = null;
		/// <summary>
		/// When true, GetDbName makes the helpers connect to master instead of the target database.
		/// </summary>
		private bool useMaster = false;
		private SqlDataReader sqlReader = null;

		private const string SQL_HELP_DEVICE = "sp_helpdevice '{0}'";
		private const string SQL_RESTORE_LISTONLY = "RESTORE HeaderONLY FROM {0}";
		private const string SQL_RESTORE = "RESTORE DATABASE {0} FROM {1} With File = {2}";

		private void Usage(String[] args)
		{
			string usage = "usage: [path]SmartRestore.exe SqlServer=<sqlServerName>, DatabaseName=<dataBaseName>, User=<userName, Password=<password>, Action=<listOnly|restore>, RestoreNumber=<num>";
			Console.WriteLine(usage);
			Console.WriteLine("Arguments:");
			MyTrace.WriteLineInfo("Arguments:");
			for (int i = 0; i < args.Length; i++)
			{
				Console.WriteLine(i + ". " + args[i]);
				// Arguments starting with "Password=" in any letter case are written to the trace
				// log as "Password=****".
				string loggedArg = args[i] != null && args[i].StartsWith("Password=", StringComparison.OrdinalIgnoreCase) ? "Password=****" : args[i];
				MyTrace.WriteLineInfo(i + ". " + loggedArg);
			}
			MyTrace.WriteLineInfo(usage);
		}

		private static string QuoteName(string name)
		{
			// Brackets the name and doubles any closing bracket, so "a]b" becomes "[a]]b]".
			return "[" + name.Replace("]", "]]") + "]";
		}

		private string FormatSqlErrors(string action, SqlException sqlException)
		{
			StringBuilder message = new StringBuilder("An error occurred attempting to " + action + ":\n");
			// Each SqlError in the exception goes on its own line under the header.
			for(int i=0; i< sqlException.Errors.Count; i++)
			{
				message.Append("" + sqlException.Errors[i].ToString() + "\n");
			}
			return message.ToString();
		}

		/// <summary>
		/// Exceptions will be thrown if errors occur.
		/// </summary>
		private string Execute(string action, string sql)
		{
			// Opens a fresh connection per call and closes it in finally, unlike ExecuteReader,
			// which keeps its connection in a field.
			SqlConnection sqlConnection = new SqlConnection("server="+sqlServer+";uid="+uid+";pwd="+pwd+";database="+GetDbName()+";");
			SqlCommand command = new SqlCommand();
			try
			{
				sqlConnection.Open();
				command.CommandTimeout = dbTimeout;
				command.Connection = sqlConnection;
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
			catch(SqlException sqlException)
			{
				// Error 5170 gets extra guidance about deleting the indicated file; other SQL
				// errors keep only the formatted list.
				if( sqlException.Number==5170 )
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlException) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", sqlException);
				}
				else
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlException), sqlException);
				}
			}
			catch(Exception exception)
			{
				// Reached only for non-SQL failures; an exception thrown from the SqlException
				// handler above is not caught here.
				throw new Exception(exception.ToString());
			}
			finally
			{
				if( sqlConnection!=null )
				{
					sqlConnection.Close();
					sqlConnection.Dispose();
				}
			}
			// Returns an empty string on every successful run; failures surface only as
			// exceptions.
			return "";
		}

		private string GetDbName()
		{
			if (useMaster)
				return "master";
			else
				return dbName;
		}

		/// <summary>
		/// Exceptions will be thrown if errors occur.
		/// </summary>
		private SqlDataReader ExecuteReader(string action, string sql)
		{
			// Pooling is off, so closing sqlConnection after reading releases the server
			// connection.
			sqlConnection = new SqlConnection("server="+sqlServer+";uid="+uid+";pwd="+pwd+";database="+GetDbName()+";pooling=false");
			SqlCommand command = new SqlCommand();
			try
			{
				sqlConnection.Open();
				command.CommandTimeout = dbTimeout;
				command.Connection = sqlConnection;
				command.CommandText = sql;
				return command.ExecuteReader();
			}
			catch(SqlException sqlException)
			{
				if( sqlException.Number==5170 )
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlException) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", sqlException);
				}
				else
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlException), sqlException);
				}
			}
			catch(Exception exception)
			{
				throw new Exception(exception.ToString());
			}
		}
				
		/// <summary>
		/// Returns exit code of 0 normally, 1 for usage errors or a listing only, 2 for any other errors.
		/// </summary>
		internal int Process(String[] args)
		{
			string processPath = "";
			string processFileName = "";
			try
			{
				processPath = Assembly.GetEntryAssembly().Location;
				// For an executable at C:\Tools\SmartRestore.exe this gives
				// C:\Tools\SmartRestoreLogs\ and a file name of SmartRestore.exe, which becomes
				// SmartRestore.log below.
				string logPath = processPath.Substring(0, processPath.LastIndexOf(Path.DirectorySeparatorChar)+1) + "SmartRestoreLogs" + Path.DirectorySeparatorChar;
				processFileName = processPath.Substring(processPath.LastIndexOf(Path.DirectorySeparatorChar)+1, processPath.Length-processPath.LastIndexOf(Path.DirectorySeparatorChar)-1);

				int maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize", MaxLogFileSize.ToString()));

				MyTrace.SetDefaultListner(logPath, processFileName.Replace(".exe", ".log"), maxLogFileSize, "SmartRestoreLogs");
				string fileDescription = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
				string fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
				MyTrace.WriteLineInfo(fileDescription + " - V" + fileVersion + " started.");
				
				// Fewer than four arguments prints usage and exits with 1 before any parsing.
				if (args.Length < 4)
				{
					Usage(args);
					return 1;
				}

				sqlServer = ParameterParser.GetPostfixText("SqlServer=", args);
				uid = ParameterParser.GetPostfixText("User=", args);
				pwd = ParameterParser.GetPostfixText("Password=", args);
				dbName = ParameterParser.GetPostfixText("DatabaseName=", args);
				if (dbName == null || dbName.Trim().Length == 0)
				{
					Usage(args);
					return 1;
				}
				if (sqlServer == null)
				{
					Usage(args);
					return 1;
				}
				// Missing credentials become empty strings so the connection string still has uid=
				// and pwd= entries.
				if (pwd == null)
					pwd = "";
				if (uid == null)
					uid = "";
				string action = ParameterParser.GetPostfixText("Action=", args).ToLower();

				string backupPath = Path.Combine(processPath.Substring(0, processPath.LastIndexOf(Path.DirectorySeparatorChar)+1), "Backup");
				
				// All later connections go to master rather than the database being listed or
				// restored.
				useMaster = true;

				int lastBackupNum = 0;
				if( action=="listonly" || action=="restore" )
				{
					sql = string.Format(SQL_RESTORE_LISTONLY, QuoteName(dbName +"BackupDevice"));
					sql = sql.Replace("Restore", "Backup");
					sqlReader = ExecuteReader("Query", sql);

					MyTrace.WriteLineInfo("ListOnly:  " + sql);
					Console.WriteLine("Number\tBackup Expiration Date\tBackup Date          \tBackup Size");
					Console.WriteLine("------\t----------------------\t---------------------\t-----------");
					while( sqlReader.Read() )
					{
						// Tracks the highest Position on the device so a restore can fall back to
						// the latest backup.
						if( Convert.ToInt32(sqlReader["Position"])>lastBackupNum )
							lastBackupNum = Convert.ToInt32(sqlReader["Position"]);
						Console.WriteLine(sqlReader["Position"] + "\t" + sqlReader["ExpirationDate"] + "\t" + sqlReader["BackupFinishDate"] + "\t" + sqlReader["BackupSize"]);
					}
					if( action=="listonly" )
					{
						Console.WriteLine("");
						Console.Write("Press the <Enter> key to exit.");
						Console.Read();
						// Waits for the Enter key before returning 1, so a listing never reaches
						// the restore step.
						return 1;
					}
					sqlReader.Close();
					sqlConnection.Close();
				}
				// Any action other than listonly or restore prints usage and exits with 1.
				if( action!="restore" )
				{
					Usage(args);
					return 1;
				}

				try
				{
					backupNum = Convert.ToInt32(ParameterParser.GetPostfixText("RestoreNumber=", args));
				}
				catch(Exception exception)
				{
					// An unparsable value such as "abc" makes the restore use the highest Position
					// found, for example 5 if the headers listed positions 1 to 5.
					MyTrace.WriteLineError("Could not obtain RestoreNumber argument.  Using last backup number (" + lastBackupNum + ").  " + exception.Message);
					backupNum = lastBackupNum;
				}
				if( !Directory.Exists(backupPath) )
				{
					Directory.CreateDirectory(backupPath);
				}
				// With dbName "Sales" and backupNum 3 this gives RESTORE DATABASE [Sales] FROM
				// [SalesBackupDevice] With File = 3.
				sql = string.Format(SQL_RESTORE, QuoteName(dbName), QuoteName(dbName +"BackupDevice"), backupNum);
				MyTrace.WriteLineInfo("Restore:  " + sql);
				string results = this.Execute("Restore", sql);
				MyTrace.WriteLineInfo("Completed.");
				Console.WriteLine("Completed.");
			}
			catch(Exception e)
			{
				// Every exception escaping the steps above is logged and printed, and the program
				// exits with 2.
				MyTrace.WriteLineErrorEx(e.Message, e);
				Console.WriteLine(e.Message);
				return 2;
			}
			finally
			{
				// Runs on every return path, including the usage and listing exits, so the trace
				// log is flushed and closed.
				MyTrace.Flush();
				MyTrace.Close();
			}
			return 0;
		}
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			SmartRestore smartRestore = new SmartRestore();
			// The exit code from Process becomes the process exit code.
			return smartRestore.Process(args);
		}
	}
}
