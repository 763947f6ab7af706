/*
 * Runs SQL text and readers against SQL Server with the server and credentials given to the
 * constructor. It also lists a server's databases into a combo box and tests a connection for each
 * DbmsName kind, reporting the outcome in message boxes. SQL Server errors are rethrown as plain
 * Exceptions whose text comes from FormatSqlErrors. A separate set of static getters reads
 * database settings from esservice.xml beside the executable and falls back to defaults when a
 * setting is absent or begins with "@". They cache each result in a static field for the rest of
 * the process.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Configuration;
using System.IO;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.RemoteAgentConfig
{
    public class SqlUtil
	{
		private const string DEFAULT_SQL_SERVER = "localhost";
		/// <summary>
		/// Command timeout in seconds, applied to every command run by Execute and ExecuteReader.
		/// </summary>
		private int dbTimeout = 1200;
		private string sqlServer = DEFAULT_SQL_SERVER;
		private string uid = "sa";
		private string pwd;
		private string dbName;

        /// <summary>
        /// Caches for the static getters below; null means not yet read, so setting one back to
        /// null makes the next call read the file again.
        /// </summary>
        internal static string configDatabaseName = null;
        internal static string configUserName = null;
        internal static string configPassword = null;
        internal static string configComputer = null;
        internal static string configSqlServerName = null;

		public SqlUtil(string sqlServer, string uid, string pwd)
		{
			// An empty server name keeps the localhost default.
			if (sqlServer.Length > 0)
			{
				this.sqlServer = sqlServer;
			}
			this.uid = uid;
			this.pwd = pwd;
		}

		/// <summary>
		/// Returns an empty string on success; any failure leaves as an exception instead of a
		/// return value.
		/// </summary>
		public string Execute(string action, string sql)
		{
			SqlCommand cmd = new SqlCommand();
			SqlConnection conn = new SqlConnection("server=" + this.sqlServer + ";uid=" + this.uid + ";pwd=" + this.pwd + ";database=" + this.dbName + ";");
			try
			{
				conn.Open();
				cmd.CommandTimeout = dbTimeout;
				cmd.Connection = conn;
				cmd.CommandText = sql;
				cmd.ExecuteNonQuery();
			}
			catch (SqlException sqlEx)
			{
				// For error 5170 the wrapped message also tells the user to delete the file named
				// in the error by hand.
				if (sqlEx.Number == 5170)
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlEx) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", sqlEx);
				}
				else
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlEx), sqlEx);
				}
			}
			catch (Exception ex)
			{
				// Non-SQL failures are rethrown with the original exception's full text as the
				// message, without an inner exception.
				throw new Exception(ex.ToString());
			}
			finally
			{
				// Runs whether or not the command failed, so the connection is released on both
				// paths.
				if (conn != null)
				{
					conn.Close();
                    conn.Dispose();
				}
			}
			return "";
		}

		public SqlDataReader ExecuteReader(string action, string sql)
		{
			SqlCommand cmd = new SqlCommand(); 
			// Pooling is turned off for reader connections, so closing the reader really closes
			// the link to the server.
			SqlConnection conn = new SqlConnection("server=" + this.sqlServer + ";uid=" + this.uid + ";pwd=" + this.pwd + ";database=" + this.dbName + ";pooling=false");
			try
			{
				conn.Open();
				cmd.CommandTimeout = dbTimeout;
				cmd.Connection = conn;				
				cmd.CommandText = sql; 
				// CloseConnection hands ownership of the connection to the caller, whose disposal
				// of the reader closes it; on success this method never closes it itself.
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (SqlException sqlEx)
			{
				if (sqlEx.Number == 5170)
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlEx) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", sqlEx);
				}
				else
				{
					throw new Exception(FormatSqlErrors("connect to database", sqlEx), sqlEx); 
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.ToString());
			}
		}

        internal static bool CheckResults(DataSet ds)
        {
            // A null DataSet or one without tables counts as a failed query and shows an error box
            // titled with the ProductName app setting.
            if (ds == null || ds.Tables.Count == 0)
            {
                MessageBox.Show("Unable to access database.  Make sure the database is running and the User ID and Password are correct.", ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

		public void GetDatabases(ComboBox cb, string sqlServer, string uid, string pwd)
		{
			SqlConnection conn = new SqlConnection();
			string s = string.Empty;
			// Windows integrated security is used only when both user ID and password are empty;
			// otherwise SQL login credentials go in the string.
			if (uid.Length == 0 && pwd.Length == 0)
			{
				s = "data source=" + sqlServer + ";Integrated Security=SSPI;";
			}
			else
			{
                s = "data source=" + sqlServer + ";user id=" + uid + "; password=" + pwd;
			}
			conn.ConnectionString = s;
			conn.Open();
			SqlCommand cmd = new SqlCommand("sp_helpdb");
			SqlDataAdapter da = new SqlDataAdapter("sp_helpdb", conn);
			DataSet ds = new DataSet();
			da.Fill(ds);
			for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
			{
				// The comparison is lowercased, so "TempDB" is skipped as well as "tempdb".
				if (ds.Tables[0].Rows[i]["name"].ToString().ToLower() != "tempdb")
				{
					cb.Items.Add(ds.Tables[0].Rows[i]["name"].ToString());
				}
			}
		}

		public void TestConnection(string connect, string user, string pwd, DbmsName dbmsName)
		{ 
			try
			{
				connect = connect.Trim();
				string s = string.Empty;
				// With no password the given string is used unchanged and the user name is
				// ignored.
				if (pwd.Length == 0)
				{						
					s = connect;
				}
				else if (connect.EndsWith(";"))
				{
					s = connect + "User Id=" + user + ";password=" + pwd;
				}
				else
				{
					s = connect + ";User Id=" + user + ";password=" + pwd;
				}
				if (dbmsName == DbmsName.SqlServer)
				{ 
					SqlConnection conn = new SqlConnection();
					conn.ConnectionString = s;
					conn.Open();
					// Opening alone is not the whole test; a query must also run and fill a
					// DataSet.
					SqlDataAdapter da = new SqlDataAdapter("sp_help", conn);
					DataSet ds = new DataSet();
					da.Fill(ds);
				}
				else if (dbmsName == DbmsName.Access || dbmsName == DbmsName.Oracle || dbmsName == DbmsName.Db2)
				{	
					OleDbConnection conn = new OleDbConnection();
					conn.ConnectionString = s;
					conn.Open();
					string setSchema = string.Empty;
					if (dbmsName == DbmsName.Db2)
					{
						// Db2 needs the schema set first, so it is prefixed to the same query.
						setSchema = "set schema smartbatch;";
					}
					OleDbDataAdapter da = new OleDbDataAdapter(setSchema + "select * from Application", conn);
					DataSet ds = new DataSet();
					da.Fill(ds);
				}
                else if (dbmsName == DbmsName.MySql)
                {
                    MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection();
                    conn.ConnectionString = s;
                    conn.Open();
                    MySql.Data.MySqlClient.MySqlDataAdapter da = new MySql.Data.MySqlClient.MySqlDataAdapter("select * from Application", conn);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                }
			}
			catch (Exception ex)
			{
				// Any exception from building, opening or querying ends up here, and the method
				// returns without the success message.
				System.Windows.Forms.MessageBox.Show("Unable to connect to database.  " + ex.Message, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			System.Windows.Forms.MessageBox.Show("Connection successful!", System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

        public string FormatSqlErrors(string action, SqlException sqlException)
        {
            // For example, action "connect to database" with two errors yields the header line
            // followed by each error's text on its own line.
            StringBuilder sb = new StringBuilder("An error occurred attempting to ");
            sb.Append(action + ":\n");
            for (int i = 0; i < sqlException.Errors.Count; i++)
            {
                sb.Append(sqlException.Errors[i].ToString() + "\n");
            }
            return sb.ToString();
        }

        public string FormatOleDbErrors(string action, OleDbException oleDbException)
        {
            StringBuilder sb = new StringBuilder("An error occurred attempting to ");
            sb.Append(action + ":\n");
            for (int i = 0; i < oleDbException.Errors.Count; i++)
            {
                sb.Append(oleDbException.Errors[i].Message.ToString() + "\n");
            }
            return sb.ToString();
        }

        private static string GetConfigFileName()
        {
            // Keeps the executable's folder up to its last backslash, so "C:\App\x.exe" gives
            // "C:\App\esservice.xml".
            return Path.Combine(Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\")), "esservice.xml");
        }

        internal static string GetConfigDatabaseName()
        {
            if (configDatabaseName == null)
            {
                configDatabaseName = Crypto.GetAttribute(SqlUtil.GetConfigFileName(), "DatabaseName");
                // A value starting with "@" is treated like a missing one, so the default is used.
                if (configDatabaseName == null || configDatabaseName.StartsWith("@"))
                {
                    // The default is the product name's first word, so "Foo Bar" gives "Foo"; a
                    // name without a space, or whose only space is at index zero, is used whole.
                    if (Application.ProductName.IndexOf(" ") > 0) 
                    { 
                        configDatabaseName = Application.ProductName.Substring(0, Application.ProductName.IndexOf(" "));
                    }
                    else
                    {
                        configDatabaseName = Application.ProductName;
                    }
                }
            }
            return configDatabaseName;
        }

        internal static string GetConfigUserName()
        {
            if (configUserName == null)
            {
                configUserName = Crypto.GetAttribute(SqlUtil.GetConfigFileName(), "DatabaseUser");
                if (configUserName == null || configUserName.StartsWith("@"))
                {
                    configUserName = "sa"; 
                }
            }
            return configUserName;
        }

        internal static string GetConfigPassword()
        {
            if (configPassword == null)
            {
                configPassword = Crypto.GetAttribute(SqlUtil.GetConfigFileName(), "DatabasePassword");
                // The default password is empty; only a value actually read from the file is
                // passed to Crypto.Decrypt.
                if (configPassword == null || configPassword.StartsWith("@"))
                {
                    configPassword = ""; 
                }
                else
                {
                    configPassword = Crypto.Decrypt(configPassword);
                }
            }
            return configPassword;
        }

        internal static string GetConfigComputer()
        {
            if (configComputer == null)
            {
                configComputer = Crypto.GetAttribute(SqlUtil.GetConfigFileName(), "DatabaseComputer");
                if (configComputer == null || configComputer.StartsWith("@"))
                {
                    // Defaults to this computer's name.
                    configComputer = Environment.MachineName; 
                }
            }
            return configComputer;
        }

        internal static string GetConfigSqlServerName()
        {
            if (configSqlServerName == null)
            {
                configSqlServerName = Crypto.GetAttribute(SqlUtil.GetConfigFileName(), "SqlServerName");
                if (configSqlServerName == null || configSqlServerName.StartsWith("@"))
                {
                    // Defaults to an instance name of the form machine\first word of the product
                    // name, for example HOST1 and "Foo Bar" give "HOST1\Foo".
                    configSqlServerName = Environment.MachineName + "\\" + (Application.ProductName.IndexOf(" ") > 0 ? Application.ProductName.Substring(0, Application.ProductName.IndexOf(" ")) : Application.ProductName);
                }
            }
            return configSqlServerName;
        }
    }
}
