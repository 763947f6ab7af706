/*
 * Runs a command-line SQL Server backup of the SmartBatch database to a named disk dump device.
 * Process sets up a log beside the executable and reads the server, user, password and retention
 * days from the arguments. It then asks the server about the dump device through ExecuteReader
 * while connected to master. If that fails with SQL error 15012, Process creates the device in a
 * Backup folder beside the executable; either way it then runs the backup through Execute. Exit
 * code 0 means success, 1 bad arguments or a device query failing with another SQL error, and 2
 * any other caught exception.
 */
namespace SmartBackup
{
	using System;
	using System.Data.SqlClient;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using AlneNo.SmartBatch.Util;
	
	/// <summary>
	/// Main application class for SmartBackup.
	/// </summary>
	internal class SmartBackup
	{               
		// Use sql 'master' database
		// When creating a database dump device.
		private bool              useMaster                  = false;

		/// <summary>
		/// Default log size limit of 16 * 1024 * 1024 = 16,777,216 bytes, passed as the fallback
		/// when the MaxLogFileSize setting is read.
		/// </summary>
		private const int         MaxLogFileSize             = 16 * 1024 * 1024;

		/// <summary>
		/// No argument sets this, so the device name, backup target and backup set name all derive
		/// from it.
		/// </summary>
		private string            dbName                     = "SmartBatch";
		private int               retainDays                 = 30;
		/// <summary>
		/// Applied as CommandTimeout to both Execute and ExecuteReader.
		/// </summary>
		private int               dbTimeout                  = 60; // seconds.

		/// <summary>
		/// Holds the latest statement text; Process reuses it for each step and for the log
		/// messages.
		/// </summary>
		private string            sql;
		private string            sqlServer;
		
		/// <summary>
		/// Empty strings when User= or Password= is absent from the arguments.
		/// </summary>
		private string            uid;
		private string            pwd;

		/// <summary>
		///  SQL db dump device "help"...
		/// </summary>
		private const string	SQL_HELP_DEVICE				= "sp_helpdevice '{0}'";
		
		/// <summary>
		/// SQL create dump device.
		/// </summary>				
		private const string	SQL_ADD_DUMPDEVICE			= "sp_addumpdevice 'disk', '{0}', '{1}'";
		/// <summary>
		/// Placeholders: database, dump device, backup set name, retain days.
		/// </summary>
		private const string	SQL_BACKUP					= "BACKUP DATABASE {0} TO {1} With Name='{2}', RetainDays = {3}";

		// Methods.
		/// <summary>
		/// Display usage help.
		/// </summary>
		/// <param name="args">command line arguments</param>
		private void Usage(string[] args)
		{			
			String strAppName;			

			// Build display text.
			strAppName = "usage: [path]SmartBackup.exe SqlServer=<sqlServerName>, DatabaseName=<dataBaseName>, User=<userName, Password=<password>, " + 
				"RetainDays=<numDays>";

			// Prints the usage line, then every received argument numbered from 0 (e.g. "0.
			// SqlServer=srv"), to both the console and the trace log.
			Console.WriteLine(strAppName);
			Console.WriteLine("Arguments:");
						
			MyTrace.WriteLineInfo("Arguments:");

			for (int index = 0; index < args.Length; index++)
            {
				Console.WriteLine(index.ToString() + ". " + args[index]);
				MyTrace.WriteLineInfo(index.ToString() + ". " + args[index]);
			}
			
			MyTrace.WriteLineInfo(strAppName);
		}

		/// <summary>
		/// Format sql errors.
		/// </summary>
		/// <param name="action">action that failed</param>
		/// <param name="sqlException">exception holding the sql errors</param>
		/// <returns>formatted error text</returns>
		private string FormatSqlErrors(string action, SqlException sqlException)
		{
			// Produces a header line followed by one line per SQL error in the exception's
			// collection.
			StringBuilder sb = new StringBuilder("An error occurred attempting to " + action + ":\n");

			for(int i=0; i < sqlException.Errors.Count; i++ ) 
			{
				sb.Append(sqlException.Errors[i].ToString() + "\n");
			}

			return sb.ToString();	
		}

		private string Execute(string action, string sql)
		{		
			// Connects to dbName directly, not through GetDbName, so device creation and the
			// backup do not depend on useMaster.
			var builder = new SqlConnectionStringBuilder { DataSource = sqlServer, UserID = uid, Password = pwd, InitialCatalog = dbName };
			using (var sqlConnection = new SqlConnection(builder.ConnectionString))
			using (var sqlCommand = new SqlCommand())
			{
			    try
			    {
			        sqlConnection.Open();
			        sqlCommand.CommandTimeout = dbTimeout;
			        sqlCommand.Connection = sqlConnection;
			        sqlCommand.CommandText = sql;

			        sqlCommand.ExecuteNonQuery();
			    }
			    catch (SqlException sqlException)
			    {
			        // For error 5170, extra text tells the user the indicated file must be deleted
			        // by hand; the original exception stays as InnerException in both branches.
			        if (sqlException.Number == 5170)
			            throw new Exception(FormatSqlErrors("connect to database", sqlException) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", sqlException);
			        else
			            throw new Exception(FormatSqlErrors("connect to database", sqlException), sqlException);
			    }
			    catch (Exception e)
			    {
			        // Non-SQL failures are rewrapped with only their text, so InnerException is
			        // null; Process relies on this to tell them apart.
			        throw new Exception(e.ToString());
			    }
			}

			// The result is always empty; callers ignore it.
			return "";
		}

		private string GetDbName()
		{
			// Account for failure to create dump device...
			if (useMaster)
				return "master";

			return dbName;
		}

		private SqlDataReader ExecuteReader(string action, string sql)
		{
		    // Pooling is off, and the catalog comes from GetDbName, which gives master while
		    // useMaster is true.
		    var builder = new SqlConnectionStringBuilder { DataSource = sqlServer, UserID = uid, Password = pwd, InitialCatalog = GetDbName(), Pooling = false };
		    var sqlConnection = new SqlConnection(builder.ConnectionString);
		    var sqlCommand = new SqlCommand();

		    try
			{
				sqlConnection.Open();
				sqlCommand.CommandTimeout = dbTimeout;
				sqlCommand.Connection = sqlConnection;
				sqlCommand.CommandText = sql;

				// Need raw results back...
				SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();				
				// The open reader is returned to the caller; Process only uses whether this call
				// throws.
				return sqlDataReader;

			}
			catch (SqlException sqlException)
			{
			    if (sqlException.Number == 5170)
			        throw new Exception(FormatSqlErrors("connect to database", sqlException) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", sqlException);
			    else
			        throw new Exception(FormatSqlErrors("connect to database", sqlException), sqlException);
			}
			catch (Exception e)
			{
				throw new Exception(e.ToString());
			}
		}

		/// <summary>
		/// Main processing method.
		/// </summary>
		/// <returns>exit code</returns>
		internal int Process(string[] args)
		{	
			string currentProcessPath, appName;
			int maxLogFileSize;

			try
			{		
				currentProcessPath = Assembly.GetEntryAssembly().Location;

				// The log folder sits beside the executable, taken from the last directory separator of
				// its full path.
				string logPath = currentProcessPath.Substring(0, currentProcessPath.LastIndexOf(Path.DirectorySeparatorChar)+1) + "SmartBackupLogs" + Path.DirectorySeparatorChar;				
				appName = currentProcessPath.Substring(currentProcessPath.LastIndexOf(Path.DirectorySeparatorChar) + 1, 
					currentProcessPath.Length - currentProcessPath.LastIndexOf(Path.DirectorySeparatorChar) - 1);

				string strNumber = "MaxLogFileSize";
				// A non-numeric setting makes Convert.ToInt32 throw, which the outer catch turns
				// into exit code 2.
				maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting(strNumber, MaxLogFileSize.ToString()));
				MyTrace.SetDefaultListner(logPath, appName.Replace(".exe", ".log"), maxLogFileSize, "SmartBackupLogs");
				
				// Build display text.
				string strAppVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
				// strAppVersion holds the product name and strAppName the product version; the
				// product name also names the .dat device file.
				string strAppName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
				
				MyTrace.WriteLineInfo(strAppVersion + " - V" + strAppName + " started.");
				
				// Fewer than two arguments is rejected even though RetainDays is optional.
				if (args.Length < 2)
				{
					Usage(args);
					return 1; // For failure when there are no default values...
				}

				string rd = ParameterParser.GetPostfixText("RetainDays=", args);

				// A missing or empty RetainDays= falls back to 30; non-numeric text throws and
				// exits with 2.
				if (rd == null || rd.Length == 0)
				{
					rd = "30";
				}

				retainDays = Convert.ToInt32(rd);
								
				sqlServer = ParameterParser.GetPostfixText("SqlServer=", args);
			
				uid = ParameterParser.GetPostfixText("User=", args);
				pwd = ParameterParser.GetPostfixText("Password=", args);
			
				// SqlServer= is the one required key; without it the run exits with 1.
				if (sqlServer == null)
				{
					Usage(args);
					return 1; // For failure when there are no default values...
				}

				if (pwd == null)
				{
					pwd = "";
				}
			
				if (uid == null)
				{
					uid = "";
				}
					
				// Ensure proper paths exist.				
				string backupPath = Path.Combine(currentProcessPath.Substring(0, currentProcessPath.LastIndexOf(Path.DirectorySeparatorChar)+1), "Backup");
					
				if (!Directory.Exists(backupPath))
				{
					Directory.CreateDirectory(backupPath);
				}

				// Makes the device query below run against master.
				useMaster = true;
			
				// Query dump device
				sql = string.Format(SQL_HELP_DEVICE, dbName + "BackupDevice");
			
				bool DeviceNotFound = false;

				try
				{
					// The call's result is discarded; only an exception changes the flow.
					ExecuteReader("Query", sql);
				}
				catch (Exception ex)
				{					
				
					// Only a SqlException inside the wrapper reaches this branch; any other
					// failure is neither returned nor flagged, so the run continues to the backup.
					if (ex.InnerException is SqlException)
					{
						int innerError = ((SqlException)ex.InnerException).Number;
						MyTrace.WriteLineErrorEx(ex.Message, ex);
						// Any SQL error other than 15012 ends the run with 1; 15012 is treated as
						// a missing device.
						if (innerError != 15012)
						{
							return 1;
						}
						else
						{
							DeviceNotFound = true;
						}
					}		
				

				}

				if (DeviceNotFound)
				{
					// No devices dump device.
					useMaster = false;
					// Add dump device
					MyTrace.WriteLineInfo("Creating dump device (" + sql + ").");
					// Example: with product name P and executable folder C:\Tools, the device
					// SmartBatchBackupDevice maps to C:\Tools\Backup\P.dat.
					sql = string.Format(SQL_ADD_DUMPDEVICE, dbName + "BackupDevice", Path.Combine(backupPath, strAppVersion) + ".dat");
					Execute("Create Dump Device", sql);		
				}
			
				// Backup database.
				sql = string.Format(SQL_BACKUP, dbName, dbName + "BackupDevice", dbName, retainDays);
				MyTrace.WriteLineInfo("Processing backup (" + sql + ").");
				Execute("Backup", sql);

				MyTrace.WriteLineInfo("Completed.");
			}
			catch (Exception exception)
			{
				MyTrace.WriteLineErrorEx(exception.Message, exception);
				return 2;
			}
			finally
			{
				// Runs on every exit path, including the early returns of 1, so the log is flushed
				// and closed.
				MyTrace.Flush();
				MyTrace.Close();
			}
			
			return 0;
		}
		
		[STAThread]
		private static int Main(string[] args)
		{
			var sn = new SmartBackup();						
			// The value Process returns becomes the process exit code.
			return sn.Process(args);
		}
	}
}
