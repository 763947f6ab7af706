/*
 * Runs reads and writes against one of several database products picked at startup: SQL Server
 * goes through SqlClient, MySQL through its own client library, and any other product through OLE
 * DB. The static constructor reads server settings once to fix the product and build one
 * connection string shared by every instance. Reads go through a GetDataSet overload, which puts
 * the options text from GetDatabaseOptions before the statement, fills a DataSet and makes up to
 * three attempts with a five second pause after each failure. Writes run one non-query on a
 * connection that is disposed when the call ends. On the OLE DB path square brackets are removed
 * from the statement text unless the product is Postgres.
 */
namespace AlneNo.SmartBatch.DataServices {
    using MySql.Data.MySqlClient;
    using AlneNo.SmartBatch.Data;
    using AlneNo.SmartBatch.Util;
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Static members hold the product, the connection string and the cached options prefix, and
    /// every instance shares them. Instance fields hold the adapter and connection that the fill
    /// methods assign and then close.
    /// </summary>
    public class Database {
        /// <summary>
        /// Joins the options prefix and the statement with one space. The OLE DB adapter overload
        /// of GetDataSet uses this field, while the other fill methods use a local copy of the same
        /// pattern.
        /// </summary>
        private static string sFormat = "{0} {1}";
        public static int DefaultLockObjectTimeout = 30000;
        public static int DefaultCollObjectTimeout = 180000;
        private static object typeLockObject = new object();
        protected static string password = string.Empty;
        /// <summary>
        /// Built once by the static constructor and handed out by GetConnectionString to every
        /// connection factory below. It stays empty if the settings cannot be loaded.
        /// </summary>
        protected static string connect = string.Empty;
        protected static int timeout = 30;
        /// <summary>
        /// Selects the client library on every call. It starts as Postgres, so if the static
        /// constructor throws before parsing the settings, reads and writes take the OLE DB path.
        /// </summary>
        protected static DbmsName dbmsName = DbmsName.Postgres;
        /// <summary>
        /// SqlClient connection and adapter pair. Adapter sets the connection, and the finally
        /// blocks in the fill methods close it and reset it to null after each attempt.
        /// </summary>
        protected SqlConnection adapterConnection;
        protected SqlDataAdapter adapter;

        /// <summary>
        /// MySQL pair: MySQLAdapter sets both, and the MySQL adapter overload of GetDataSet closes
        /// and clears the connection.
        /// </summary>
        protected MySqlConnection MySqlAdapterConnection;
        protected MySqlDataAdapter MySqlAdapter;

        /// <summary>
        /// OLE DB pair: OleAdapter sets both, and GetDataSetOleDb disposes the adapter and closes
        /// and clears the connection after each attempt.
        /// </summary>
        protected OleDbConnection oleDbAdapterConnection;
        protected OleDbDataAdapter oleDbAdapter;
        private const string oleDbConnect = "Provider=SQLOLEDB;{0}{1}{2}{3}";
        /// <summary>
        /// Cache for GetDatabaseOptions. Null means it has not been computed yet. Once it holds a
        /// non-null value, including an empty one, that value is returned from then on.
        /// </summary>
        private static string sqlOptions = null;

        /// <summary>
        /// Runs once, before the type is first used. It loads and logs the server settings, parses
        /// the product name into DbmsName ignoring case, decrypts the stored password, and adds
        /// user and password to the connect text only when a user name is set. Any exception is
        /// logged and not rethrown, so the type still loads with whatever values were set before
        /// the throw.
        /// </summary>
        static Database() {
            try {
                ServerData sd = ServerSettingsHandler.Instance().LoadServerSettings();
                if (sd != null) {
                    MyTrace.WriteLineInfo("Connect:" + sd.Connect);
                    MyTrace.WriteLineInfo("DbmsName: " + sd.DatabaseType);
                } else {
                    MyTrace.WriteLineError("Unable to obtain ServerSettings in type Database construction.");
                }
                dbmsName = (DbmsName)Enum.Parse(typeof(DbmsName), sd.DatabaseType, true);
                string password = Crypto.Decrypt(sd.DatabasePassword);
                string user = sd.DatabaseUser;
                if (user.Length > 0) {
                    // Example: Connect "Server=s;Database=d" with user "u" gives
                    // "Server=s;Database=d;User ID=u;Password=" followed by the decrypted
                    // password.
                    connect = sd.Connect + ";User ID=" + user + ";Password=" + password;
                } else {
                    connect = sd.Connect;
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx("Exception occurred on startup in type Database static constructor. " + e.Message, e);
            }
        }

		/// <summary>
		/// Returns a new instance. All instances share the static product and connection string, so
		/// they differ only in their own adapter fields.
		/// </summary>
		public static Database SB32Database() {
			Database db = new Database();
			return db;
		}

		/// <summary>
		/// Returns the text placed before every statement. A non-blank SQLOptions app setting wins.
		/// If it is blank, SQL Server gets a Set DateFormat command built from the current
		/// culture's short date pattern, and other products get an empty string. The result is
		/// cached in sqlOptions, so a change of culture after the first call has no effect.
		/// </summary>
		internal static string GetDatabaseOptions() {
            // Assumes MM/dd/yyyy 
            if (sqlOptions != null) {
                return sqlOptions;
            }

            try {
                sqlOptions = Configuration.GetStringAppSetting("SQLOptions", string.Empty);
                // A blank setting on any product other than SQL Server means no prefix. The blank
                // value is already cached by the assignment above.
                if (sqlOptions.Trim().Length == 0 && dbmsName != DbmsName.SQLServer) {
                    return string.Empty;
                }

                if (sqlOptions.Trim().Length != 0) {
                    return sqlOptions;
                }

                string dateFormat1 = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                // IndexOf returns zero or less when there is no slash or hyphen after the first
                // character. Such a pattern cannot be split into day, month and year, so the
                // configured value, which is blank here, is used instead.
                if (dateFormat1.IndexOf("/") <= 0 && dateFormat1.IndexOf("-") <= 0 && dateFormat1.IndexOf("-") <= 0) {
                    sqlOptions = Configuration.GetStringAppSetting("SQLOptions", string.Empty);
                    MyTrace.WriteLineError("SQLOptions Defined separator not found.  Using (" + sqlOptions + ").");
                    MyTrace.WriteLineInfo("Current culture: " + CultureInfo.CurrentCulture.EnglishName);
                    return sqlOptions;
                }

                string command = "Set DateFormat {0};";
                // Example: dd/MM/yyyy splits into dd, MM and yyyy. Their lowercased first letters
                // give dmy, so the prefix becomes "Set DateFormat dmy;". yyyy-MM-dd gives ymd.
                // M/d/yyyy gives mdy, which gets no prefix.
                string[] Sections = DateTimeFormatInfo.CurrentInfo.ShortDatePattern.Split('/', '-');
                // A pattern with fewer than three sections makes the index below throw, and the
                // catch then caches an empty prefix.
                dateFormat1 = Sections[0].Substring(0, 1).ToLower();
                dateFormat1 += Sections[1].Substring(0, 1).ToLower();
                dateFormat1 += Sections[2].Substring(0, 1).ToLower();

                if (dateFormat1 == "mdy") {
                    sqlOptions = string.Empty;
                } else {
                    sqlOptions = string.Format(command, dateFormat1);
                    MyTrace.WriteLineInfo("Date Format has been set to: " + sqlOptions);
                }
                MyTrace.WriteLineInfo("Current culture: " + CultureInfo.CurrentCulture.EnglishName);
                return sqlOptions;
            } catch (Exception ex) {
                // Any failure caches an empty prefix, so later calls return it at once and do not
                // parse the culture again.
                sqlOptions = string.Empty;
                MyTrace.WriteLineErrorEx("Unable to set SQL Options for date format.  Using default. " + ex.Message, ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs a query whose values come as name, value pairs ("@AppName", appName, ...).
        /// </summary>
        public DataTable Read(string sql, params object[] parameters) {
            DataSet ds;
            if (DatabaseProduct == DbmsName.SQLServer) {
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = new SqlCommand();
                ds = GetDataSet(adapter, AddParameters(adapter.SelectCommand, sql, parameters));
            } else if (DatabaseProduct == DbmsName.MySQL) {
                MySqlDataAdapter adapter = new MySqlDataAdapter();
                adapter.SelectCommand = new MySqlCommand();
                ds = GetDataSet(adapter, AddParameters(adapter.SelectCommand, sql, parameters));
            } else {
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                adapter.SelectCommand = new OleDbCommand();
                ds = GetDataSet(adapter, AddParameters(adapter.SelectCommand, sql, parameters));
            }
            return ds.Tables[0];
        }

        /// <summary>
        /// Adds the name, value pairs to the command and returns the text to run. OLE DB binds by
        /// position, so there each name in the text becomes "?" and takes its value in that order.
        /// Enums go as numbers, yes/no as 1 or 0, Guids as text and null as DBNull.
        /// </summary>
        internal static string AddParameters(IDbCommand command, string sql, object[] parameters) {
            // Names sit at even indexes and each value at the index after its name, so the array
            // needs an even length. Example: ("@Id", 5, "@On", true) stores @Id as 5 and @On as 1.
            Hashtable values = new Hashtable();
            for (int i = 0; i < parameters.Length; i += 2) {
                object value = parameters[i + 1];
                if (value is Enum) {
                    value = Convert.ToInt32(value);
                } else if (value is bool) {
                    value = (bool)value ? 1 : 0;
                } else if (value is Guid) {
                    value = value.ToString();
                }
                // A name given twice keeps the value given last, because the Hashtable entry is
                // overwritten.
                values[parameters[i]] = value == null ? DBNull.Value : value;
            }
            bool positional = command is OleDbCommand;
            // Visits each @name in the text in order. SqlClient and MySQL add a name only once,
            // even if it appears several times. OLE DB adds one parameter per appearance because
            // it binds by position. A name with no pair reads null from the Hashtable. Example for
            // OLE DB: "a=@X OR b=@X" yields two parameters that both carry X's value, and the text
            // becomes "a=? OR b=?".
            foreach (Match name in Regex.Matches(sql, @"@\w+")) {
                if (positional || !command.Parameters.Contains(name.Value)) {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = name.Value;
                    parameter.Value = values[name.Value];
                    command.Parameters.Add(parameter);
                }
            }
            return positional ? Regex.Replace(sql, @"@\w+", "?") : sql;
        }

        public string Password {
            get {
                return password;
            }
        }

        /// <summary>
        /// Static and shared. Setting it switches the client library for every instance from the
        /// next call on, while GetDatabaseOptions keeps the prefix it has already cached.
        /// </summary>
        public static DbmsName DatabaseProduct {
            get { return dbmsName; }
            set { dbmsName = value; }
        }

        public string GetConnectionString() {
            return connect;
        }

        /// <summary>
        /// Returns null instead of throwing when anything fails after GetDataSet has done its own
        /// retries, such as a result with no table.
        /// </summary>
        public DataTable GetTable(SqlDataAdapter adapter, string sql) {
            try {
                MyTrace.WriteLineVerbose(sql);
                return GetDataSet(adapter, sql).Tables[0];
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Brackets are removed here and again inside GetDataSet, and the second pass has nothing
        /// left to remove. Failures return null as in the SqlClient overload.
        /// </summary>
        public DataTable GetTable(OleDbDataAdapter adapter, string sql) {
            if (dbmsName != DbmsName.Postgres) {
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }
            try {
                MyTrace.WriteLineVerbose(sql);
                return GetDataSet(adapter, sql).Tables[0];
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Same pattern for MySQL: the statement is traced, filled through GetDataSet, and any
        /// exception becomes null.
        /// </summary>
        public DataTable GetTable(MySqlDataAdapter adapter, string sql) {
            try {
                MyTrace.WriteLineVerbose(sql);
                return GetDataSet(adapter, sql).Tables[0];
            } catch {
                return null;
            }
        }

        /// <summary>
        /// The options prefix is written into the caller's command text before it runs. The
        /// caller's command is run on conn, which is opened here and attached to it.
        /// </summary>
        public void Write(SqlCommand command) {
            using (SqlConnection conn = new SqlConnection(GetConnectionString())) {
                conn.Open();
                command.Connection = conn;
                command.CommandText = GetDatabaseOptions() + command.CommandText;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// MySQL version of the method above, with the same prefix handling and the same connection
        /// lifetime.
        /// </summary>
        public void Write(MySqlCommand command) {
            using (MySqlConnection conn = new MySqlConnection(GetConnectionString())) {
                conn.Open();
                command.Connection = conn;
                command.CommandText = GetDatabaseOptions() + command.CommandText;
                command.ExecuteNonQuery();
            }
        }

        public void Write(OleDbCommand command) {
            // Brackets are removed before the prefix is added, so only the caller's text is
            // changed.
            if (dbmsName != DbmsName.Postgres) {
                command.CommandText = command.CommandText.Replace("[", string.Empty).Replace("]", string.Empty);
            }
            using (OleDbConnection conn = new OleDbConnection(GetConnectionString())) {
                conn.Open();
                command.Connection = conn;
                command.CommandText = GetDatabaseOptions() + command.CommandText;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Picks the client by DatabaseProduct and runs the text once with the options prefix in
        /// front. The trace line shows the text without the prefix. Command and connection are
        /// disposed at the end of each branch.
        /// </summary>
        public void Write(string sql) {
            if (DatabaseProduct == DbmsName.SQLServer) {
                using (SqlConnection conn = new SqlConnection(GetConnectionString())) {
                    using (SqlCommand comm = new SqlCommand(GetDatabaseOptions() + sql, conn)) {
                        conn.Open();
                        MyTrace.WriteLineVerbose(sql);
                        comm.ExecuteNonQuery();
                    }
                }
            } else if (DatabaseProduct == DbmsName.MySQL) {
                using (MySqlConnection conn = new MySqlConnection(GetConnectionString())) {
                    using (MySqlCommand comm = new MySqlCommand(GetDatabaseOptions() + sql, conn)) {
                        conn.Open();
                        MyTrace.WriteLineVerbose(sql);
                        comm.ExecuteNonQuery();
                    }
                }
            } else {
                // Square brackets are removed for every OLE DB product except Postgres, as on the
                // other OLE DB paths.
                if (dbmsName != DbmsName.Postgres) {
                    sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
                }
                using (OleDbConnection conn = new OleDbConnection(GetConnectionString())) {
                    using (OleDbCommand comm = new OleDbCommand(GetDatabaseOptions() + sql, conn)) {
                        conn.Open();
                        MyTrace.WriteLineVerbose(sql);
                        comm.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Fills from plain text through a new adapter from Adapter, which also stores its
        /// connection in adapterConnection. A success sets x to int.MaxValue to leave the loop.
        /// Each failure is logged, waits five seconds and counts as one of at most three attempts.
        /// The finally disposes the adapter and closes the connection after every attempt.
        /// </summary>
        private DataSet GetDataSetSqlClient(string sql) {
            string sqlquery = "{0} {1}";
            DataSet ds = null;
            int x = 0;
            do {
                try {
                    MyTrace.WriteLineVerbose(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    if (adapter != null && adapter.SelectCommand != null && adapter.SelectCommand.Parameters != null) {
                        MyTrace.WriteLineVerbose("Parameters:");
                        for (int idx = 0; idx < adapter.SelectCommand.Parameters.Count; idx++) {
                            SqlParameter param = adapter.SelectCommand.Parameters[idx];
                            MyTrace.WriteLineVerbose(string.Format("Parameter Name: {0}, Paramter Value {1}.", param.ParameterName, param.Value.ToString()));
                        }
                    }
                    adapter = Adapter(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    ds = new DataSet();
                    adapter.Fill(ds);
                    // int.MaxValue is above the limit of three, so the loop ends after the first
                    // success.
                    x = int.MaxValue;
                } catch (Exception e) {
                    MyTrace.WriteLineError(e.ToString());
                    // Example: two failures and then a success spend about ten seconds asleep.
                    // After three failures the method returns whatever ds held after the last
                    // attempt, which is null only if no attempt reached the line that creates it.
                    Thread.Sleep(5000);
                    x++;
                } finally {
                    if (adapter != null) {
                        adapter.Dispose();
                    }

                    if (adapterConnection != null) {
                        adapterConnection.Close();
                        adapterConnection = null;
                    }
                }
            } while (x < 3);

            return ds;
        }

        /// <summary>
        /// Same retry pattern as the SqlClient path. The adapter comes from MySQLAdapter and is
        /// stored in MySqlAdapter.
        /// </summary>
        private DataSet GetDataSetMySqlClient(string sql) {
            string sqlquery = "{0} {1}";
            DataSet ds = null;
            int x = 0;
            do {
                try {
                    MyTrace.WriteLineVerbose(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    if (adapter != null && adapter.SelectCommand != null && adapter.SelectCommand.Parameters != null) {
                        MyTrace.WriteLineVerbose("Parameters:");
                        for (int idx = 0; idx < adapter.SelectCommand.Parameters.Count; idx++) {
                            SqlParameter param = adapter.SelectCommand.Parameters[idx];
                            MyTrace.WriteLineVerbose(string.Format("Parameter Name: {0}, Paramter Value {1}.", param.ParameterName, param.Value.ToString()));
                        }
                    }
                    MySqlAdapter = MySQLAdapter(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    ds = new DataSet();
                    MySqlAdapter.Fill(ds);
                    x = int.MaxValue;
                } catch (Exception e) {
                    MyTrace.WriteLineError(e.ToString());
                    Thread.Sleep(5000);
                    x++;
                } finally {
                    if (adapter != null) {
                        adapter.Dispose();
                    }

                    if (adapterConnection != null) {
                        adapterConnection.Close();
                        adapterConnection = null;
                    }
                }
            } while (x < 3);

            return ds;
        }

        /// <summary>
        /// Brackets are removed once, before the loop, and the retries follow the SqlClient path.
        /// The finally disposes oleDbAdapter and closes and clears oleDbAdapterConnection.
        /// </summary>
        private DataSet GetDataSetOleDb(string sql) {
            string sqlquery = "{0} {1}";
            if (dbmsName != DbmsName.Postgres) {
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }
            DataSet ds = null;
            int x = 0;
            do {
                try {
                    MyTrace.WriteLineVerbose(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    if (adapter != null && adapter.SelectCommand != null && adapter.SelectCommand.Parameters != null) {
                        MyTrace.WriteLineVerbose("Parameters:");
                        for (int idx = 0; idx < adapter.SelectCommand.Parameters.Count; idx++) {
                            SqlParameter param = adapter.SelectCommand.Parameters[idx];
                            MyTrace.WriteLineVerbose(string.Format("Parameter Name: {0}, Paramter Value {1}.", param.ParameterName, param.Value.ToString()));
                        }
                    }
                    oleDbAdapter = OleAdapter(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    ds = new DataSet();
                    oleDbAdapter.Fill(ds);
                    x = int.MaxValue;
                } catch (Exception e) {
                    MyTrace.WriteLineError(e.ToString());
                    Thread.Sleep(5000);
                    x++;
                } finally {
                    if (oleDbAdapter != null) {
                        oleDbAdapter.Dispose();
                    }

                    if (oleDbAdapterConnection != null) {
                        oleDbAdapterConnection.Close();
                        oleDbAdapterConnection = null;
                    }
                }
            } while (x < 3);

            return ds;
        }

        /// <summary>
        /// Sends plain text to the fill method for the current product.
        /// </summary>
        public DataSet GetDataSet(string sql) {
            if (DatabaseProduct == DbmsName.SQLServer) {
                return GetDataSetSqlClient(sql);
            } else if (DatabaseProduct == DbmsName.MySQL) {
                return GetDataSetMySqlClient(sql);
            } else {
                return GetDataSetOleDb(sql);
            }
        }

        /// <summary>
        /// Uses the caller's adapter and its bound parameters. Each attempt rewrites the command
        /// text and attaches a new connection from Connection, which Fill opens and closes. The
        /// finally disposes the caller's adapter, so it cannot be reused after this call.
        /// </summary>
        public DataSet GetDataSet(SqlDataAdapter adapter, string sql) {
            const string sqlquery = "{0} {1}";
            DataSet ds = null;
            int x = 0;
            do {
                try {
                    MyTrace.WriteLineVerbose(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    if (adapter != null && adapter.SelectCommand != null && adapter.SelectCommand.Parameters != null) {
                        MyTrace.WriteLineVerbose("Parameters:");
                        for (int idx = 0; idx < adapter.SelectCommand.Parameters.Count; idx++) {
                            SqlParameter param = adapter.SelectCommand.Parameters[idx];
                            MyTrace.WriteLineVerbose(string.Format("Parameter Name: {0}, Paramter Value {1}.", param.ParameterName, param.Value.ToString()));
                        }
                    }
                    // The text is rebuilt from sql on each attempt, so a retry does not stack the
                    // prefix twice.
                    adapter.SelectCommand.CommandText = string.Format(sqlquery, GetDatabaseOptions(), sql);
                    adapter.SelectCommand.Connection = Connection();
                    ds = new DataSet();
                    adapter.Fill(ds);
                    x = int.MaxValue;
                } catch (Exception e) {
                    MyTrace.WriteLineError(e.ToString());
                    Thread.Sleep(5000);
                    x++;
                } finally {
                    if (adapter != null) {
                        adapter.Dispose();
                    }

                    if (adapterConnection != null) {
                        adapterConnection.Close();
                        adapterConnection = null;
                    }
                }
            } while (x < 3);

            return ds;
        }

        /// <summary>
        /// Works like the SqlClient overload but takes its connection from MySql_Connection. The
        /// finally closes and clears MySqlAdapterConnection.
        /// </summary>
        public DataSet GetDataSet(MySqlDataAdapter adapter, string sql) {
            const string sqlquery = "{0} {1}";
            DataSet ds = null;
            int x = 0;
            do {
                try {
                    MyTrace.WriteLineVerbose(string.Format(sqlquery, GetDatabaseOptions(), sql));
                    if (adapter != null && adapter.SelectCommand != null && adapter.SelectCommand.Parameters != null) {
                        MyTrace.WriteLineVerbose("Parameters:");
                        for (int idx = 0; idx < adapter.SelectCommand.Parameters.Count; idx++) {
                            MySqlParameter param = adapter.SelectCommand.Parameters[idx];
                            MyTrace.WriteLineVerbose(string.Format("Parameter Name: {0}, Paramter Value {1}.", param.ParameterName, param.Value.ToString()));
                        }
                    }
                    adapter.SelectCommand.CommandText = string.Format(sqlquery, GetDatabaseOptions(), sql);
                    adapter.SelectCommand.Connection = MySql_Connection();
                    ds = new DataSet();
                    adapter.Fill(ds);
                    x = int.MaxValue;
                } catch (Exception e) {
                    MyTrace.WriteLineError(e.ToString());
                    Thread.Sleep(5000);
                    x++;
                } finally {
                    if (adapter != null) {
                        adapter.Dispose();
                    }

                    if (MySqlAdapterConnection != null) {
                        MySqlAdapterConnection.Close();
                        MySqlAdapterConnection = null;
                    }
                }
            } while (x < 3);

            return ds;
        }

        /// <summary>
        /// Brackets are removed once before the loop. The text should already use ? markers, as
        /// AddParameters gives for OLE DB, because each attempt only puts the sFormat prefix in
        /// front of it.
        /// </summary>
        public DataSet GetDataSet(OleDbDataAdapter adapter, string sql) {
            if (dbmsName != DbmsName.Postgres) {
                sql = sql.Replace("[", string.Empty).Replace("]", string.Empty);
            }

            DataSet ds = null;
            int x = 0;
            do {
                try {
                    MyTrace.WriteLineVerbose(string.Format(sFormat, GetDatabaseOptions(), sql));
                    if (adapter != null && adapter.SelectCommand != null && adapter.SelectCommand.Parameters != null) {
                        MyTrace.WriteLineVerbose("Parameters:");
                        for (int idx = 0; idx < adapter.SelectCommand.Parameters.Count; idx++) {
                            OleDbParameter param = adapter.SelectCommand.Parameters[idx];
                            MyTrace.WriteLineVerbose(string.Format("Parameter Name: {0}, Paramter Value {1}.", param.ParameterName, param.Value.ToString()));
                        }
                    }
                    adapter.SelectCommand.CommandText = string.Format(sFormat, GetDatabaseOptions(), sql);
                    adapter.SelectCommand.Connection = OleConnection();
                    ds = new DataSet();
                    adapter.Fill(ds);
                    x = int.MaxValue;
                } catch (Exception e) {
                    MyTrace.WriteLineError(e.ToString());
                    Thread.Sleep(5000);
                    x++;
                } finally {
                    if (adapter != null) {
                        adapter.Dispose();
                    }

                    if (adapterConnection != null) {
                        adapterConnection.Close();
                        adapterConnection = null;
                    }
                }
            } while (x < 3);

            return ds;
        }

        /// <summary>
        /// Tests whether a connection for the current product can be opened. Returns true on
        /// success and leaves message unchanged. On failure it logs the exception, puts the
        /// exception's message into message and returns false.
        /// </summary>
        public bool CheckAccess(ref string message) {
            if (DatabaseProduct == DbmsName.SQLServer) {
                try {
                    Connection().Open();
                    Connection().Close();
                    return true;
                } catch (Exception ex) {
                    MyTrace.WriteLineError(ex.ToString());
                    if (ex is SqlException) {
                        message = ((SqlException)ex).Message;
                    } else {
                        message = ex.Message;
                    }
                } finally {
                    if (Connection().State != ConnectionState.Closed) {
                        Connection().Close();
                    }
                }
            } else if (DatabaseProduct == DbmsName.MySQL) {
                try {
                    MySql_Connection().Open();
                    MySql_Connection().Close();
                    return true;
                } catch (Exception ex) {
                    MyTrace.WriteLineError(ex.ToString());
                    if (ex is MySqlException) {
                        message = ((MySqlException)ex).Message;
                    } else {
                        message = ex.Message;
                    }
                } finally {
                    if (MySql_Connection().State != ConnectionState.Closed) {
                        MySql_Connection().Close();
                    }
                }
            } else {
                try {
                    OleConnection().Open();
                    OleConnection().Close();
                    return true;
                } catch (Exception ex) {
                    MyTrace.WriteLineError(ex.ToString());
                    if (ex is OleDbException) {
                        message = ((OleDbException)ex).Message;
                    } else {
                        message = ex.Message;
                    }
                } finally {
                    if (OleConnection().State != ConnectionState.Closed) {
                        OleConnection().Close();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each call returns a new, unopened connection built from the shared connection string,
        /// and the caller owns it.
        /// </summary>
        public SqlConnection Connection() {
            return new SqlConnection(GetConnectionString());
        }
        public MySqlConnection MySql_Connection() {
            return new MySqlConnection(GetConnectionString());
        }

        /// <summary>
        /// Stores the new connection in adapterConnection so the caller's finally can close it. A
        /// second call replaces the stored reference.
        /// </summary>
        public SqlDataAdapter Adapter(string sql) {
            adapterConnection = Connection();
            return new SqlDataAdapter(sql, adapterConnection);
        }

        /// <summary>
        /// Stores the new connection in MySqlAdapterConnection in the same way, replacing any
        /// earlier reference.
        /// </summary>
        public MySqlDataAdapter MySQLAdapter(string sql) {
            MySqlAdapterConnection = MySql_Connection();
            return new MySqlDataAdapter(sql, MySqlAdapterConnection);
        }

        /// <summary>
        /// Returns a command bound to a new, unopened connection. The caller opens it and owns both
        /// objects.
        /// </summary>
        public SqlCommand Command(string Sql) {
            return new SqlCommand(Sql, Connection());
        }

        public SqlCommand Command() {
            return new SqlCommand(string.Empty, Connection());
        }

        /// <summary>
        /// MySQL version: the command comes with a new, unopened connection that the caller owns.
        /// </summary>
        public MySqlCommand MySql_Command(string Sql) {
            return new MySqlCommand(Sql, MySql_Connection());
        }

        public MySqlCommand MySql_Command() {
            return new MySqlCommand(string.Empty, MySql_Connection());
        }

        /// <summary>
        /// The shared connection string is passed to OLE DB unchanged, so for OLE DB products it
        /// has to name a provider.
        /// </summary>
        public OleDbConnection OleConnection() {
            return new OleDbConnection(GetConnectionString());
        }

        /// <summary>
        /// Stores the new connection in oleDbAdapterConnection so GetDataSetOleDb's finally can
        /// close it and reset it to null.
        /// </summary>
        public OleDbDataAdapter OleAdapter(string sql) {
            oleDbAdapterConnection = OleConnection();
            return new OleDbDataAdapter(sql, oleDbAdapterConnection);
        }

        /// <summary>
        /// Returns a command on a new, unopened OLE DB connection. The text is used as given, with
        /// no bracket removal or prefix.
        /// </summary>
        public OleDbCommand OleCommand(string Sql) {
            return new OleDbCommand(Sql, OleConnection());
        }

        public OleDbCommand OleCommand() {
            return new OleDbCommand(string.Empty, OleConnection());
        }
    }
}
