/*
 * Gives the remote agent one data-access object over SQL Server, MySQL and OLE DB/ODBC, chosen by
 * a DatabaseType read once from RemoteAgentConfig.exe.dbConfig. SBDatabase must run first: it
 * fills the static connection string, credentials and dbmsName that every instance shares. Only
 * after that is GetDatabaseOptions meant to run, because it caches its first answer for the whole
 * process. Reads go through GetDataSet, which picks a client by product and, under one
 * process-wide lock, tries a fill up to three times. Writes go through the Write overloads, which
 * open a fresh connection per call. Both prepend the option text to the SQL, and the OLE DB paths
 * strip square brackets unless the product is Odbc.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.IO;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using MySql.Data.MySqlClient;

namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
    /// <summary>
    /// This class is used to read and write from the database.  Database.SBDatabase() is used to
    /// create a new object from this class.
    /// </summary>
    public class Database
    {
        /* Thread lock management */
        public static int DefaultLockObjectTimeout = 30000;
        /// <summary>
        /// Static, so the lock taken by every GetDataSet path is shared by all Database instances
        /// in the process and reads run one at a time; SyncLockOn receives it together with
        /// DefaultLockObjectTimeout.
        /// </summary>
        private static object typeLockObject = new Object();
        /* Thread lock management */

        protected static string sqlDatabase = null;
        /// <summary>
        /// Full connection string for every connection the class creates. SBDatabase fills it once
        /// and, when a password was decrypted, appends User ID and Password to it. Null or empty
        /// means the settings have not been read yet.
        /// </summary>
        protected static string connect = null;
        protected static string user = null;
        protected static string password = null;
        protected static string mode = null;
        protected static string source = null;
        protected static string userIdOriginal = null;
        protected static string passwordOriginal = null;
        /// <summary>
        /// Starts at 30. SBDatabase replaces it with the SQLTimeout app setting, or 60 when that
        /// setting is absent. A non-numeric setting throws in Convert.ToInt32, and SBDatabase then
        /// returns null.
        /// </summary>
        protected static int timeout = 30;
        /// <summary>
        /// Created on the first SBDatabase call and reused for the rest of the process.
        /// </summary>
        private static ConfigFileManager cfm = null;
        /// <summary>
        /// Stays Odbc until SBDatabase reads DatabaseType. It decides which client every method
        /// uses, and Odbc is the only value that leaves square brackets in SQL on the OLE DB paths.
        /// </summary>
        protected static DbmsName dbmsName = DbmsName.Odbc;

        /// <summary>
        /// Adapter sets this so the read loop's finally block can close the connection it created
        /// and reset the field to null.
        /// </summary>
        protected SqlConnection adapterConnection = null;
        protected SqlDataAdapter adapter = null;

        /* MySql stuff */
        protected MySql.Data.MySqlClient.MySqlConnection mySqlAdapterConnection = null;
        /// <summary>
        /// MySqlAdapter sets this together with mySqlAdapterConnection.
        /// </summary>
        protected MySql.Data.MySqlClient.MySqlDataAdapter mySqlAdapter = null;
        /* MySql stuff */

        protected OleDbConnection oleDbAdapterConnection = null;
        /// <summary>
        /// OleAdapter sets this and also stores its connection in oleDbAdapterConnection, which
        /// GetDataSetOleDb closes after each attempt.
        /// </summary>
        protected OleDbDataAdapter oleDbAdapter = null;

        /// <summary>
        /// Cache for GetDatabaseOptions. Null means not yet computed; any other value, including an
        /// empty string, is returned unchanged for the rest of the process.
        /// </summary>
        private static string sqlOptions = null;

        /// <summary>
        /// Loads and returns the SQLOptions configuration value.  If the configuration entry
        /// is blank, SQL Server gets a date format derived from the current culture.
        /// </summary>
        /// <returns>SQL Options required to run process successfully.</returns>
        internal static string GetDatabaseOptions()
        {
            // Load from memory
            if (sqlOptions != null)
                return sqlOptions;

            // Every branch below stores its result in sqlOptions before returning. A later change
            // of DatabaseProduct therefore does not recompute the options.
            try
            {
                // Attempt to load database options from the configuration file.  If it is specified
                // and not empty, then use it.
                sqlOptions = Configuration.GetStringAppSetting("SQLOptions", string.Empty);
                // An explicit SQLOptions value wins for every product and is used verbatim. Write
                // joins it to the command text with nothing in between, so any statement
                // terminator must be part of the setting itself.
                if (sqlOptions.Trim().Length > 0)
                    return sqlOptions; // User Defined.

                // With no setting, only SQL Server gets a derived Set DateFormat.
                if (dbmsName != DbmsName.SQLServer)
                    return sqlOptions;

                // Attempt to get the culture information.
                string currentShortDatePattern = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;

                // No known separator.  Take what ever we have been specified and go with it.
                if (currentShortDatePattern.IndexOf("/") <= 0 &&
                    currentShortDatePattern.IndexOf("-") <= 0 &&
                    currentShortDatePattern.IndexOf("-") <= 0)
                {
                    // Reached when neither separator appears after the first character, for
                    // example a pattern like dd.MM.yyyy. The setting is read again, which yields
                    // the same blank or whitespace value seen above, so no DateFormat statement is
                    // produced.
                    sqlOptions = Configuration.GetStringAppSetting("SQLOptions", string.Empty);
                    MyTrace.WriteLineError("SQLOptions Defined separator not found.  Using (" + sqlOptions + ").");
                    MyTrace.WriteLineInfo("Current culture: " + CultureInfo.CurrentCulture.EnglishName);
                    
                    return sqlOptions;
                }
                
                // Template for the SQL Server statement; its three letters come from the culture's
                // short date pattern below.
                string setDateFormat = "Set DateFormat {0};";
                /*
                 MDY 01/01/98 ;
                 DMY 01/01/98 ;
                 YMD 98/01/01 ;
                 */
                string[] dateParts = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern.Split('/', '-');
                // Takes the lowercased first letter of each separated part. For example,
                // dd/MM/yyyy splits into dd, MM and yyyy and gives dmy, while yyyy-MM-dd gives
                // ymd. A pattern with fewer than three parts throws on dateParts[2] and lands in
                // the catch.
                currentShortDatePattern = dateParts[0].Substring(0,1).ToLower();
                currentShortDatePattern += dateParts[1].Substring(0, 1).ToLower();
                currentShortDatePattern += dateParts[2].Substring(0, 1).ToLower();

                // For mdy, for example M/d/yyyy, the options stay empty and no DateFormat
                // statement is prefixed.
                if (currentShortDatePattern == "mdy")
                {
                    sqlOptions = string.Empty;
                }
                else
                {
                    // For example, dmy becomes Set DateFormat dmy; and that text is then placed
                    // before every statement this class sends.
                    sqlOptions = string.Format(setDateFormat, currentShortDatePattern);
                    MyTrace.WriteLineInfo("Date Format has been set to: " + sqlOptions);
                }

                MyTrace.WriteLineInfo("Current culture: " + CultureInfo.CurrentCulture.EnglishName);
                return sqlOptions;
            }
            catch (Exception e)
            {
                // Any failure, such as a two-part date pattern, caches an empty string. Later
                // calls then return empty without trying or logging again.
                sqlOptions = string.Empty;
                MyTrace.WriteLineErrorEx("Unable to set SQL Options for date format.  Using default. " + e.Message, e);
            }

            // Reached only from the catch block.
            return string.Empty;
        }


        /// <summary>
        /// get database objects.  Reads the necessary security and location information from the
        /// RemoteAgentConfig.exe.dbConfig file.
        /// </summary>
        /// <returns>Database.</returns>
        public static Database SBDatabase()
        {
            // Declared outside the try so the error message can name the folder being read. It
            // stays empty when cfm already existed.
            string path = string.Empty;
            try
            {
                // The configuration manager is built once per process; later calls reuse it.
                if (cfm == null)
                {
                    MyTrace.WriteLineError("Obtaining configuration file location.");
                    // The dbConfig file is looked for in the same folder as the application's own
                    // configuration file.
                    path = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    path = Path.GetDirectoryName(path);

                    // new kind of database configuration, using *.dbConfig
                    cfm = new ConfigFileManager(System.IO.Path.Combine(path, "RemoteAgentConfig.exe.dbConfig"), true);
                }

                // Settings are read only while connect is null or empty. After one successful
                // read, every call just returns a new Database that shares the static values.
                if (connect == null || connect.Length == 0)
                {
                    MyTrace.WriteLineError("Obtaining connect configuration information.");
                    // By using the connect string, we now have a multiple database type system.
                    connect = cfm.GetConfigValue("DatabaseConfiguration", "Connect");

                    // The values as read are kept in the Original fields; user starts as a copy of
                    // UserID.
                    userIdOriginal = cfm.GetConfigValue("DatabaseConfiguration", "UserID");
                    user = userIdOriginal;
                    passwordOriginal = cfm.GetConfigValue("DatabaseConfiguration", "Password");

                    // Read the timeout from the configuration and default to 60 seconds if there is nothing else.
                    timeout = Convert.ToInt32(Configuration.GetStringAppSetting("SQLTimeout", "60"));

                    // The stored password is decrypted only when a UserID is configured. With no
                    // UserID, password stays null and no credentials are added to the connection
                    // string.
                    if (user.Length > 0)
                    {
                        passwordOriginal = Crypto.Decrypt(passwordOriginal);
                        password = passwordOriginal;
                    }

                    // Discover the application type.
                    string dbmsNameSource = cfm.GetConfigValue("DatabaseConfiguration", "DatabaseType");
                    // Both spellings of SQL Server are mapped by hand. Any other value is parsed
                    // case-insensitively against DbmsName, and an unknown name throws, which the
                    // catch turns into a null result.
                    switch (dbmsNameSource.ToLower())
                    {
                        case "sql server":
                        case "sqlserver":
                            dbmsName = DbmsName.SQLServer;
                            break;
                        default:
                            dbmsName = (DbmsName)Enum.Parse(typeof(DbmsName), dbmsNameSource, true);
                            break;
                    }

                    // Credentials go at the end of the configured string. For example,
                    // Server=x;Database=y becomes Server=x;Database=y;User ID=u;Password=p;.
                    if (!string.IsNullOrEmpty(password))
                        connect = connect + ";User ID=" + user + ";Password=" + password + ";";
                }

                // Each call returns a new instance, but the connection settings are static and
                // shared by all instances.
                return new Database();
            }
            catch (Exception e)
            {
                // Any failure, including a missing file, a bad timeout or an unknown DatabaseType,
                // is logged and gives null, so callers must check the result.
                MyTrace.WriteErrorEx(string.Format("Unable to read database settings from application configuration file {0}. ", path) + e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Get single table from the database.
        /// </summary>
        /// <param name="Sql">SQL statement for getting the required data.</param>
        /// <returns>Table, if exists.</returns>
        public DataTable GetTable(string Sql)
        {
            try
            {
                // Goes through the product-specific GetDataSet. A DataSet with no tables, as three
                // failed attempts can leave, makes Tables[0] throw; that exception and any other
                // one become a null result.
                return GetDataSet(Sql).Tables[0];
            }
            catch
            {
                return null;
            }
        }//GetTable

        /// <summary>
        /// Get a table given an adapter and a sql statement.
        /// </summary>
        /// <param name="adapter">OleDbDataAdapter used to obtain the data.</param>
        /// <param name="sql">Sql Statement</param>
        /// <returns>Table, if exists.</returns>
        public DataTable GetTable(OleDbDataAdapter adapter, string sql)
        {
            // Replace brackets if you are not a sql server.
            if (dbmsName != DbmsName.Odbc)
            {
                // no braces around table names.
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            // Brackets are already stripped above for non-Odbc products.
            // GetDataSet(OleDbDataAdapter, ...) strips them again, which changes nothing further.
            try
            {
                MyTrace.WriteLineVerbose(sql);
                // A failed fill or a result with no table gives null instead of an exception.
                return GetDataSet(adapter, sql).Tables[0];
            }
            catch
            {
                return null;
            }
        }//GetTable

        /// <summary>
        /// Get a table given an adapter and a sql statement.
        /// </summary>
        /// <param name="adapter">MySqlDataAdapter used to obtain the data.</param>
        /// <param name="sql">Sql Statement</param>
        /// <returns>Table, if exists.</returns>
        public DataTable GetTable(MySql.Data.MySqlClient.MySqlDataAdapter adapter, string sql)
        {
            try
            {
                MyTrace.WriteLineVerbose(sql);
                // The MySQL path does no bracket stripping. Any failure, or a result with no
                // tables, gives null.
                return GetDataSet(adapter, sql).Tables[0];
            }
            catch
            {
                return null;
            }
        }//GetTable

        /// <summary>
        /// Write something to the database that is done using command.  This is not a select statement.
        /// Now uses the connection string to execute commands from the database.
        /// </summary>
        /// <param name="command">SqlCommand to execute.</param>
        public void Write(SqlCommand command)
        {
            // Opens a new connection for each call and binds the caller's command to it, replacing
            // any connection the command already had.
            using (SqlConnection cnn = new SqlConnection(GetConnectionString()))
            {
                cnn.Open();
                try
                {
                    command.Connection = cnn;
                    // The options are joined with no separator, for example Set DateFormat
                    // dmy;update .... This modifies the caller's command, so passing the same
                    // command to Write twice prefixes the options twice.
                    command.CommandText = GetDatabaseOptions() + command.CommandText;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    cnn.Close();
                    cnn.Dispose();
                }
            }
        }//Write

        /// <summary>
        /// Write something to the database that is done using command.  This is not a select statement.
        /// </summary>
        /// <param name="command">MySqlCommand to execute.</param>
        public void Write(MySql.Data.MySqlClient.MySqlCommand command)
        {
            // Same sequence as the SqlCommand overload. The using block closes the connection even
            // when the command throws.
            using (MySqlConnection cnn = new MySqlConnection(GetConnectionString()))
            {
                cnn.Open();
                command.Connection = cnn;
                command.CommandText = GetDatabaseOptions() + command.CommandText;
                command.ExecuteNonQuery();
            }
        }//Write

        /// <summary>
        /// Executes a command, useing the connection string.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        public void Write(OleDbCommand command)
        {
            // Replace brackets if you are not a sql server.
            if (dbmsName != DbmsName.Odbc)
            {
                // no braces around table names.
                command.CommandText = command.CommandText.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            // Opens its own connection, so whatever connection the command carried is replaced.
            // The using block closes it on failure.
            using (OleDbConnection cnn = new OleDbConnection(GetConnectionString()))
            {
                cnn.Open();
                command.Connection = cnn;
                // Get the database dependent options. .Eample: Date Format.
                command.CommandText = GetDatabaseOptions() + command.CommandText;
                command.ExecuteNonQuery();
            }
        }//Write

        /// <summary>
        /// Write something to the database.  This is not a select statement.
        /// </summary>
        /// <param name="sql">The SQL to execute.</param>
        public void Write(string sql)
        {
            // Branching for OleDb implimentation specific code that is still used in the SQL Server ADO.NET.
            if (DatabaseProduct == DbmsName.SQLServer)
            {
                // The SQL Server branch builds its own connection and command for this one
                // statement. The finally block closes the connection even when execution throws,
                // and the exception still reaches the caller.
                SqlConnection cnn = new SqlConnection(GetConnectionString());
                SqlCommand command = new SqlCommand(GetDatabaseOptions() + sql, cnn);

                cnn.Open();
                try
                {
                    MyTrace.WriteLineVerbose(sql);
                    command.ExecuteNonQuery();
                }
                finally
                {
                    cnn.Close();
                    cnn.Dispose();
                }
                
                // Returning here keeps SQL Server statements out of the bracket stripping below.
                return;
            }


            // MySQL also skips bracket stripping, so bracketed names reach it unchanged.
            if (DatabaseProduct == DbmsName.MySQL)
            {
                using (MySqlConnection cnn = new MySqlConnection(GetConnectionString()))
                {
                    using (MySqlCommand command = new MySqlCommand(GetDatabaseOptions() + sql, cnn))
                    {

                        // The verbose trace logs the statement without the option prefix.
                        cnn.Open();
                        MyTrace.WriteLineVerbose(sql);
                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        finally
                        {
                            cnn.Close();
                            cnn.Dispose();
                        }
                    }
                }
                return;
            }

            // Replace brackets if you are not a sql server.
            if (dbmsName != DbmsName.Odbc)
            {
                // no braces around table names.
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            // If we did not make it into the sql server branch of code, it is either OleDB or ODBC
            // Does not distinguish between either.
            using (OleDbConnection cnn = new OleDbConnection(GetConnectionString()))
            {
                // Every other product, including Odbc, runs through OLE DB. The option text is
                // prepended after the brackets were stripped.
                using (OleDbCommand command = new OleDbCommand(GetDatabaseOptions() + sql, cnn))
                {
                    cnn.Open();
                    MyTrace.WriteLineVerbose(sql);
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        cnn.Close();
                        cnn.Dispose();
                    }
                }
            }
        }//Write

        /// <summary>
        /// Get the data from the database based upon a select SQL statement.
        /// </summary>
        /// <param name="sql">Sql statement to get the date we need.</param>
        /// <returns>DataSet of information.</returns>
        private DataSet GetDataSetSqlClient(string sql)
        {
            // Options and SQL are joined with a space here, unlike in Write; for example Set
            // DateFormat dmy; select ....
            string sqlFormat = "{0} {1}";
            // The static lock covers the sleeps between retries too. A read whose three attempts
            // all fail therefore holds up every other read for at least 15 seconds.
            using (new SyncLockOn(typeLockObject, "DatabaseObject", DefaultLockObjectTimeout).Lock())
            {
                DataSet ds = null;
                // retries counts failures. Success sets it to Int32.MaxValue to end the loop, and
                // three failures end it as well, so there are at most three attempts with a
                // 5-second pause after each failure.
                int retries = 0;

                do
                {
                    try
                    {
                        MyTrace.WriteLineVerbose(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        // Adapter stores the new connection in adapterConnection so the finally
                        // block can close it. Fill opens a closed connection itself and closes it
                        // again.
                        adapter = Adapter(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        ds = new DataSet();
                        adapter.Fill(ds);
                        retries = Int32.MaxValue;
                    }
                    catch (Exception e)
                    {
                        MyTrace.WriteLineError(e.ToString());
                        Thread.Sleep(5000);
                        retries++;
                    }
                    finally
                    {
                        // Runs after every attempt, successful or not, so each retry starts with a
                        // fresh adapter and connection.
                        if (adapter != null)
                        {
                            adapter.Dispose();
                        }

                        if (adapterConnection != null)
                        {
                            adapterConnection.Close();
                            adapterConnection = null;
                        }
                    }
                }while (retries < 3);

                // After three failures, ds is returned as the last attempt left it, typically an
                // empty DataSet, instead of the error being thrown.
                return ds;
            }
        }

        /// <summary>
        /// MySQL counterpart of GetDataSetSqlClient, with the same lock, three-attempt loop and
        /// 5-second pause. MySqlAdapter records its connection in mySqlAdapterConnection.
        /// </summary>
        private DataSet GetDataSetMySqlClient(string sql)
        {
            string sqlFormat = "{0} {1}";
            using (new SyncLockOn(typeLockObject, "DatabaseObject", DefaultLockObjectTimeout).Lock())
            {
                DataSet ds = null;
                int retries = 0;

                do
                {
                    try
                    {
                        MyTrace.WriteLineVerbose(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        mySqlAdapter = MySqlAdapter(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        ds = new DataSet();
                        mySqlAdapter.Fill(ds);
                        retries = Int32.MaxValue;
                    }
                    catch (Exception e)
                    {
                        MyTrace.WriteLineError(e.ToString());
                        Thread.Sleep(5000);
                        retries++;
                    }
                    finally
                    {
                        if (adapter != null)
                        {
                            adapter.Dispose();
                        }

                        if (adapterConnection != null)
                        {
                            adapterConnection.Close();
                            adapterConnection = null;
                        }
                    }
                } while (retries < 3);

                return ds;
            }
        }

        /// <summary>
        /// Read path for every product other than SQL Server and MySQL. Unless the product is Odbc,
        /// every bracket character is removed first, including any inside string literals; for
        /// example select * from [Jobs] becomes select * from Jobs.
        /// </summary>
        private DataSet GetDataSetOleDb(string sql)
        {
            string sqlFormat = "{0} {1}";
            // Replace brackets if you are not a sql server.
            if (dbmsName != DbmsName.Odbc)
            {
                // no braces around table names.
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            using (new SyncLockOn(typeLockObject, "DatabaseObject", DefaultLockObjectTimeout).Lock())
            {
                DataSet ds = null;
                int retries = 0;

                do
                {
                    try
                    {
                        MyTrace.WriteLineVerbose(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        // OleAdapter stores its connection in oleDbAdapterConnection, which the
                        // finally block closes and clears after each attempt.
                        oleDbAdapter = OleAdapter(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        ds = new DataSet();
                        oleDbAdapter.Fill(ds);
                        retries = Int32.MaxValue;
                    }
                    catch (Exception e)
                    {
                        MyTrace.WriteLineError(e.ToString());
                        Thread.Sleep(5000);
                        retries++;
                    }
                    finally
                    {
                        if (oleDbAdapter != null)
                        {
                            oleDbAdapter.Dispose();
                        }

                        if (oleDbAdapterConnection != null)
                        {
                            oleDbAdapterConnection.Close();
                            oleDbAdapterConnection = null;
                        }
                    }
                } while (retries < 3);


                // Same result rule as the other read paths: after three failures, the DataSet is
                // unfilled or empty.
                return ds;
            }
        }


        /// <summary>
        /// Get a data set given an SQL statment to use in retrieving from the schema.
        /// </summary>
        /// <param name="sql">SQL Statement to execute against the schema.</param>
        /// <returns>DataSet.</returns>
        public DataSet GetDataSet(string sql)
        {
            // Determine the type of SQL Server.
            if (DatabaseProduct == DbmsName.SQLServer)
            {
                // The branch order matches Write(string): SQL Server, then MySQL, then OLE DB for
                // everything else.
                return GetDataSetSqlClient(sql);
            }

            if (DatabaseProduct == DbmsName.MySQL)
            {
                return GetDataSetMySqlClient(sql);
            }

            // All other database types go through OLE DB.
            return GetDataSetOleDb(sql);
        }

        /// <summary>
        /// Get a single data set using the adapter to fill the data set.
        /// </summary>
        /// <param name="adapter">SqlDataAdapter used to obtain the data set requested.  Requires a valid SelectCommand.</param>
        /// <param name="sql">SQL Statement to execute against the schema.</param>
        /// <returns>DataSet.</returns>
        public DataSet GetDataSet(SqlDataAdapter adapter, string sql)
        {
            // Uses the caller's adapter but replaces its SelectCommand text and connection, so the
            // adapter only needs an existing SelectCommand. The sql argument is not
            // bracket-stripped here.
            string sqlFormat = "{0} {1}";
            using (new SyncLockOn(typeLockObject, "DatabaseObject", DefaultLockObjectTimeout).Lock())
            {
                DataSet ds = null;
                int retries = 0;

                do
                {
                    try
                    {
                        MyTrace.WriteLineVerbose(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        adapter.SelectCommand.CommandText = string.Format(sqlFormat, GetDatabaseOptions(), sql);
                        // A new SqlConnection is created for each attempt, and Fill opens and
                        // closes it.
                        adapter.SelectCommand.Connection = Connection();
                        ds = new DataSet();
                        adapter.Fill(ds);
                        retries = Int32.MaxValue;
                    }
                    catch (Exception e)
                    {
                        MyTrace.WriteLineError(e.ToString());
                        Thread.Sleep(5000);
                        retries++;
                    }
                    finally
                    {
                        // The caller's adapter is disposed after every attempt, so it should not
                        // be used again after this call returns.
                        if (adapter != null)
                        {
                            adapter.Dispose();
                        }

                        if (adapterConnection != null)
                        {
                            adapterConnection.Close();
                            adapterConnection = null;
                        }
                    }
                }
                while (retries < 3);
                // After three failures, ds is returned as the last attempt left it rather than the
                // error being thrown.
                return ds;
            }
        }//GetDataSet

        /// <summary>
        /// Get a single data set using the adapter to fill the data set.
        /// </summary>
        /// <param name="adapter">MySqlDataAdapter used to obtain the data set requested.  Requires a valid SelectCommand.</param>
        /// <param name="sql">SQL Statement to execute against the schema.</param>
        /// <returns>DataSet.</returns>
        public DataSet GetDataSet(MySqlDataAdapter adapter, string sql)
        {
            // The SelectCommand is cast to MySqlCommand before its text and connection are set,
            // and MySql_Connection supplies a fresh connection for each attempt.
            string sqlFormat = "{0} {1}";
            using (new SyncLockOn(typeLockObject, "DatabaseObject", DefaultLockObjectTimeout).Lock())
            {
                DataSet ds = null;
                int retries = 0;

                do
                {
                    try
                    {
                        MyTrace.WriteLineVerbose(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        ((MySqlCommand)adapter.SelectCommand).CommandText = string.Format(sqlFormat, GetDatabaseOptions(), sql);
                        ((MySqlCommand)adapter.SelectCommand).Connection = MySql_Connection();
                        ds = new DataSet();
                        adapter.Fill(ds);
                        retries = Int32.MaxValue;
                    }
                    catch (Exception e)
                    {
                        MyTrace.WriteLineError(e.ToString());
                        Thread.Sleep(5000);
                        retries++;
                    }
                    finally
                    {
                        // Disposes the caller's adapter, as the SqlDataAdapter overload does.
                        if (adapter != null)
                        {
                            adapter.Dispose();
                        }

                        if (mySqlAdapterConnection != null)
                        {
                            mySqlAdapterConnection.Close();
                            mySqlAdapterConnection = null;
                        }
                    }
                }
                while (retries < 3);
                return ds;
            }
        }//GetDataSet

        /// <summary>
        /// Get a single data set using the adapter to fill the data set.
        /// </summary>
        /// <param name="adapter">OleDbDataAdapter used to obtain the data set requested.  Requires a valid SelectCommand.</param>
        /// <param name="sql">SQL Statement to execute against the schema.</param>
        /// <returns>DataSet.</returns>
        public DataSet GetDataSet(OleDbDataAdapter adapter, string sql)
        {
            // Replace brackets if you are not a sql server.
            if (dbmsName != DbmsName.Odbc)
            {
                // no braces around table names.
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            // sql was stripped of brackets above for non-Odbc products; the options are then
            // prepended with a space.
            string sqlFormat = "{0} {1}";
            using (new SyncLockOn(typeLockObject, "DatabaseObject", DefaultLockObjectTimeout).Lock())
            {
                DataSet ds = null;
                int retries = 0;

                do
                {
                    try
                    {
                        MyTrace.WriteLineVerbose(string.Format(sqlFormat, GetDatabaseOptions(), sql));
                        adapter.SelectCommand.CommandText = string.Format(sqlFormat, GetDatabaseOptions(), sql);
                        // Each attempt binds a new OleDbConnection, which Fill opens and closes.
                        adapter.SelectCommand.Connection = OleConnection();
                        ds = new DataSet();
                        adapter.Fill(ds);
                        retries = Int32.MaxValue;
                    }
                    catch (Exception e)
                    {
                        MyTrace.WriteLineError(e.ToString());
                        Thread.Sleep(5000);
                        retries++;
                    }
                    finally
                    {
                        if (adapter != null)
                        {
                            adapter.Dispose();
                        }

                        if (adapterConnection != null)
                        {
                            adapterConnection.Close();
                            adapterConnection = null;
                        }
                    }
                }
                while (retries < 3);
                return ds;
            }
        }//GetDataSet

        /// <summary>
        /// Check that the database connection is open.  Used for configuration management.
        /// </summary>
        /// <param name="message">Receives the error message when the connection fails.</param>
        /// <returns>True if open, False otherwize.</returns>
        public bool CheckAccess(ref string message)
        {
            // Access is judged only by whether opening a SqlConnection from the current connection
            // string throws.
            try
            {
                Connection().Open();
                Connection().Close();
                return true;
            }
            catch (Exception e)
            {
                MyTrace.WriteLineErrorEx(e.Message, e);
                // A SqlException supplies its own Message; any other exception supplies its
                // generic Message. Either one ends up in the ref parameter for the caller.
                if (e is SqlException)
                {
                    message = ((SqlException)e).Message;
                }
                else
                {
                    message = e.Message;
                }
            }
            finally
            {
                if (Connection().State != ConnectionState.Closed)
                {
                    Connection().Close();
                }
            }

            // Reached only after an exception, so message has been set whenever false is returned.
            return false;
        }//CheckAccess

        /// <summary>
        /// Get the SQL Connection - careful that you close the connection.  Must be done manually.
        /// </summary>
        /// <returns>SQL Connection.</returns>
        public SqlConnection Connection()
        {
            // Returns a new, unopened connection each time. The caller owns it and must close and
            // dispose it.
            return new SqlConnection(GetConnectionString());
        }//Connection

        /// <summary>
        /// MySQL counterpart of Connection, with the same ownership rule.
        /// </summary>
        public MySqlConnection MySql_Connection()
        {
            return new MySqlConnection(GetConnectionString());
        }

        /// <summary>
        /// Get the SQL Data Adapter.
        /// </summary>
        /// <param name="sql">Select statement for the adapter.</param>
        /// <returns>Sql Data Adapter.</returns>
        public SqlDataAdapter Adapter(string sql)
        {
            // The connection is kept in adapterConnection so the read loop can close it after the
            // fill.
            adapterConnection = Connection();
            return new SqlDataAdapter(sql, adapterConnection);
        }//Adapter

        /// <summary>
        /// Get the MySQL Data Adapter.
        /// </summary>
        /// <param name="sql">Select statement for the adapter.</param>
        /// <returns>MySql Data Adapter.</returns>
        public MySqlDataAdapter MySqlAdapter(string sql)
        {
            // Kept in mySqlAdapterConnection for the same reason.
            mySqlAdapterConnection = MySql_Connection();
            return new MySqlDataAdapter(sql, mySqlAdapterConnection);
        }

        /// <summary>
        /// Get the SQL Command for SQL Server.
        /// </summary>
        /// <param name="Sql">SQL.</param>
        /// <returns>SQL Command.</returns>
        public SqlCommand Command(string Sql)
        {
            // The command carries a fresh, unopened connection that the caller must open and
            // close.
            return new SqlCommand(Sql, Connection());
        }//Command

        /// <summary>
        /// Get the SQL Command for MySQL.
        /// </summary>
        /// <param name="Sql">SQL.</param>
        /// <returns>SQL Command.</returns>
        public MySqlCommand MySql_Command(string Sql)
        {
            return new MySqlCommand(Sql, MySql_Connection());
        }

        /// <summary>
        /// OLE DB connection built from the same connection string; used for every product other
        /// than SQL Server and MySQL.
        /// </summary>
        public OleDbConnection OleConnection()
        {
            return new OleDbConnection(GetConnectionString());
        }//OleConnection

        /// <summary>
        /// Records the connection in oleDbAdapterConnection for GetDataSetOleDb's cleanup.
        /// </summary>
        public OleDbDataAdapter OleAdapter(string sql)
        {
            oleDbAdapterConnection = OleConnection();
            return new OleDbDataAdapter(sql, oleDbAdapterConnection);
        }//OleAdapter

        /// <summary>
        /// Command with its own unopened connection; Write(OleDbCommand) replaces that connection
        /// with a new one of its own.
        /// </summary>
        public OleDbCommand OleCommand(string Sql)
        {
            return new OleDbCommand(Sql, OleConnection());
        }//OleCommand

        /// <summary>
        /// Empty-text command for callers that set the text and parameters later; the Write
        /// overloads rebind its connection.
        /// </summary>
        public SqlCommand Command()
        {
            return new SqlCommand(string.Empty, Connection());
        }

        public OleDbCommand OleCommand()
        {
            return new OleDbCommand(string.Empty, OleConnection());
        }

        public MySqlCommand MySql_Command()
        {
            return new MySqlCommand(string.Empty, MySql_Connection());
        }

        public string SqlDatabase
        {
            get
            {
                return sqlDatabase;
            }
        }//SqlDatabase

        /// <summary>
        /// The UserID value SBDatabase read from the dbConfig file.
        /// </summary>
        public string User
        {
            get
            {
                return user;
            }
        }//User

        /// <summary>
        /// The decrypted password, set only when a UserID was configured; otherwise null.
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
        }//Password

        public string Mode
        {
            get
            {
                return mode;
            }
        }//Mode

        public string Source
        {
            get
            {
                return source;
            }
        }//Source

        /// <summary>
        /// Static setting shared by all instances. Setting it switches which client every later
        /// call uses, but GetDatabaseOptions keeps whatever it cached first.
        /// </summary>
        public static DbmsName DatabaseProduct
        {
            get
            {
                return dbmsName;
            }
            set
            {
                dbmsName = value;
            }
        }

        /// <summary>
        /// Get the connection string read from the database configuration file.
        /// </summary>
        /// <returns>Connection String</returns>
        public string GetConnectionString()
        {
            // Already includes User ID and Password when SBDatabase appended them. It is null
            // before SBDatabase has succeeded.
            return connect;
        }//GetConnectionString
    }//Database
}//AlneNo.SmartBatch.RemoteAgentDataServices
