/*
 * Database helper for the migration tool. An instance builds a SQL Server connection string in its
 * constructor from a base string plus user and password. It can also hold a DbName, which
 * NewConnection sets as the initial catalog. Execute and ExecuteReader open a fresh connection per
 * call and wrap SQL errors in plain Exceptions with formatted messages. OleDbExecute and
 * MySQLExecute use the connection string as-is, each inside a transaction. Static GetConfig
 * members read service settings from esservice.xml. CheckResults and TestConnection report
 * failures through message boxes rather than exceptions.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using System.Windows.Forms;
using System.Text;
using System.Data.OleDb;
using AlneNo.SmartBatch.DataServices;
using MySql.Data.MySqlClient;
 
using Telerik.WinControls.UI;
namespace AlneNo.SmartBatch.DatabaseMigration
{
	/// <summary>
	/// Summary description for SqlUtil.
	/// </summary>
	/// 
	public class SqlUtil
	{
		private const string DEFAULT_SQL_SERVER = "localhost";
		/// <summary>
		/// Command timeout, in seconds, for Execute and ExecuteReader. The static constructor
		/// replaces it with the DbTimeout app setting, falling back to 1200.
		/// </summary>
		private static int dbTimeout = 1200;
		
		private int size=10;
		private string name;	
		private string sqlServer=DEFAULT_SQL_SERVER;
		private string connect=string.Empty;
		private string dbName;
		private string fileName;

		/// <summary>
		/// These hold the last values read by GetConfigConnect, GetConfigPassword and
		/// GetConfigIntegratedSecurity.
		/// </summary>
		internal static string configUser=null;
		internal static string configPassword=null;
		internal static string configConnect=null;
		internal static string configDatabaseType=null;
		internal static string configIntegratedSecurity=null;

		static SqlUtil()
		{	
			dbTimeout = AlneNo.SmartBatch.Util.Configuration.GetIntAppSetting("DbTimeout", dbTimeout);
		}

		public SqlUtil(string connect, string user, string password)
		{
			// One trailing semicolon is dropped before parts are appended, so "Server=x;" with
			// user u and password p becomes "Server=x;User Id=u; pwd=p".
			if (connect.EndsWith(";"))
				connect = connect.Substring(0, connect.Length - 1);

			// If the string already contains "user id" in any case, only the password is appended
			// and the user argument is ignored.
			if (connect.ToLower().Contains("user id"))
				this.connect = connect + "; pwd=" + password;
			else 
			{
				this.connect = connect + ";User Id=" + user + "; pwd=" + password;
			}
			}

		public bool IsSmartBatchDb()
		{
			string sql = "Select * from ESDateTimeNow";

			SqlDataReader dr = null;
			try
			{
				dr = this.ExecuteReader("Query", sql);
				return true;
			}
			catch (SqlException ex)
			{
				if (ex.Errors[0].Number != 208) //208==Invalid object name '<tablename>'; aka no table so not-SB
					return false;
			}
			catch (Exception ex) // Cope with both Sql and MySql etc errors 
			{
				// ExecuteReader rethrows SqlExceptions wrapped inside a plain Exception, so the
				// SQL error is looked for in InnerException.
				SqlException sqlEx = ex.InnerException as SqlException;
				if (sqlEx == null || sqlEx.Errors.Count == 0 || sqlEx.Errors[0].Number != 208)
					return false;
			}
				


			// Reached only after a SqlException numbered 208 (direct or wrapped) from the first
			// probe. The Version table then decides the result.
			sql = "Select count(*) from Version";
			
			// Any failure reading Version gives false, including a missing table. Success gives
			// true without reading the count.
			try
			{
				dr = this.ExecuteReader("Query", sql);
			}
			catch (Exception ex) // Cope with both Sql and MySql etc errors 
			{
				return false;
			}
			finally 
			{
				if (dr != null) dr.Close();
			}

			return true;
		}


		public string GetVersion()
		{
			string sql = "Select * from Version";

			SqlDataReader dr = this.ExecuteReader("Query", sql);
			// With an empty Version table, Read returns false and the column access below throws.
			dr.Read();

			return dr["Version"].ToString();
		}

		public void CreateDatabase(string dbName, int size, string fileName)
		{
			this.Name=dbName;
			this.Size=this.Size;
	
			string sql ="";
 
            // The file path is double-quoted with embedded quotes doubled, and the name is
            // bracketed. Example: name a]b, size 10, file C:\d.mdf gives CREATE DATABASE [a]]b] on
            // PRIMARY (name=[a]]b], filename="C:\d.mdf", Size = 10).
            fileName = "\"" + (fileName ?? string.Empty).Replace("\"", "\"\"") + "\"";
            sql = "CREATE DATABASE " + QuoteIdentifier(dbName) + " on PRIMARY " +
                  "(name=" + QuoteIdentifier(dbName) + ", filename=" + fileName + ", Size = " + size + ")";

            Execute("Create Database",sql);
		}

		public void DropDatabase(string dbName)
		{
			string sql ="drop database " + QuoteIdentifier(dbName);

			string current = this.dbName;
			// A database can't be dropped while connected to it, so the drop runs with master as
			// the catalog and the previous DbName is restored afterwards. If Execute throws, the
			// restore is skipped and dbName stays master.
			this.dbName="master";
			Execute("Drop Database",sql);
			this.dbName = current;
		}

		public void RenameDb(string oldName, string newName)
		{
			// sp_renamedb takes the names as string parameters, so they are N'' literals rather
			// than bracketed identifiers.
			string sql="sp_renamedb @dbname=" + QuoteLiteral(oldName) + ",@newname = " + QuoteLiteral(newName);
				
			Execute("Rename database", sql);
		}

		private static string QuoteIdentifier(string identifier)
		{
			// Null becomes []. Each ] is doubled so it cannot close the bracket early: a]b gives
			// [a]]b].
			return "[" + (identifier ?? string.Empty).Replace("]", "]]") + "]";
		}

		private static string QuoteLiteral(string value)
		{
			// Null becomes N''. Each quote is doubled: it's gives N'it''s'.
			return "N'" + (value ?? string.Empty).Replace("'", "''") + "'";
		}

		public string GetDatabaseName()
		{
				
			bool found=false;
			// The list comes from sp_helpdb run through Database.SB32Database(), not through this
			// instance's connection string.
			DataSet ds = Database.SB32Database().GetDataSet("exec sp_helpdb");

			// The result is empty when no result set came back, after CheckResults has shown its
			// error box.
			if (!CheckResults(ds))  return string.Empty;
				  
			DataTable dt = ds.Tables[0];



			string tryDbName = this.Name;

			// Candidates are Name, then Name_1 through Name_97, which is 98 in all, each compared
			// exactly and case-sensitively. Example: with MyDb and MyDb_1 present it returns
			// MyDb_2. If all 98 are taken, it returns null.
			for (int i = 1; i < 99; i++)
			{
				for (int r = 0; r < dt.Rows.Count; r++)
				{
					if (dt.Rows[r]["name"].ToString() == tryDbName)
						found = true;
				}

				if (!found)
					return tryDbName;

				tryDbName = this.Name + "_" + i;
				found=false;
			}

			return null;
		}

		/// <summary>
		/// A connection on connect, to the database DbName names when it is set.
		/// </summary>
		private SqlConnection NewConnection()
		{
			// The builder parses connect here, outside the caller's try, so a malformed string
			// throws ArgumentException directly.
			SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(connect);
			if (dbName != null) csb.InitialCatalog = dbName;
			return new SqlConnection(csb.ConnectionString);
		}

		/// <summary>
		/// Opens, uses and disposes its own connection on every call.
		/// </summary>
		public void Execute(string action, string sql) 
		{
			SqlConnection conn = NewConnection();
			
			SqlCommand   cmd;

			try
			{		
				conn.Open();
				cmd = new SqlCommand();
				cmd.CommandTimeout = dbTimeout ;
				cmd.Connection = conn;
				cmd.CommandText = sql;
				cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				// SqlExceptions become Exceptions listing every SQL error, with the original as
				// InnerException. Error 5170 gets an extra note about deleting the file by hand.
				if (ex.Number == 5170) // Handle file delete failure more gracefully
					throw new Exception(FormatSqlErrors("connect to database",ex) +  " The file indicated must be manually deleted through File Exlporer or other file management tool.", ex);
				else
					throw new Exception(FormatSqlErrors("connect to database",ex), ex);
			}
			catch (Exception ex)
			{
				// Other failures are rethrown carrying only the text of ex.ToString(), with no
				// inner exception.
				throw new Exception(ex.ToString());
			}
			finally
			{
				if (conn != null)
				{
					conn.Close();
					conn.Dispose();
				}
			}	// end try

		}

        /// <summary>
        /// Runs sql through Writer.ExecuteQuery on a new OleDb connection that uses connect
        /// unchanged. It commits on success and rolls back, then rethrows, on any failure. Open and
        /// BeginTransaction come before the try, so their errors propagate directly.
        /// </summary>
        public void OleDbExecute(string action, string sql, bool AccessDb)
        {
            OleDbConnection conn = new OleDbConnection(connect);
            OleDbCommand cmd = new OleDbCommand(sql);
            conn.Open();
            OleDbTransaction trans = conn.BeginTransaction();

            try
            {
                // Access gets every square bracket removed from the text, so [Name] becomes Name.
                if (AccessDb)
                    cmd.CommandText = cmd.CommandText.Replace("[", string.Empty).Replace("]", string.Empty);

                cmd.CommandText = cmd.CommandText;

                Writer.ExecuteQuery(cmd,conn, trans);
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
            finally
            {
                conn.Close();
            }

        }

        /// <summary>
        /// Same transaction pattern as OleDbExecute, on a MySQL connection and without bracket
        /// stripping.
        /// </summary>
        public void MySQLExecute(string action, string sql)
        {
            MySqlConnection conn = new MySqlConnection(connect);
            MySqlCommand cmd = new MySqlCommand(sql);
            conn.Open();
            MySqlTransaction trans = conn.BeginTransaction();

            try
            {
                cmd.CommandText = cmd.CommandText;

                Writer.ExecuteQuery(cmd, conn, trans);
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
            finally
            {
                conn.Close();
            }

        }

        /// <summary>
        /// Returns an open reader that the caller owns. CommandBehavior.CloseConnection closes the
        /// connection when the reader is closed. Errors are wrapped as in Execute.
        /// </summary>
        public SqlDataReader ExecuteReader(string action, string sql)
		{
			SqlConnection conn = NewConnection();
			SqlCommand   cmd;

			try
			{		
				conn.Open();
				cmd = new SqlCommand();
				cmd.CommandTimeout = dbTimeout ;
				cmd.Connection = conn;
				cmd.CommandText = sql;
			
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (SqlException ex)
			{
				if (ex.Number == 5170) // Handle file delete failure more gracefully
					throw new Exception(FormatSqlErrors("connect to database",ex) + " The file indicated must be manually deleted through File Exlporer or other file management tool.", ex);
				else
					throw new Exception(FormatSqlErrors("connect to database",ex), ex);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.ToString());
			}
		}

		internal static Boolean CheckResults(DataSet ds) 
		{
			// A null DataSet, or one with no tables, counts as an access failure. The message box
			// uses the ProductName app setting as its caption.
			if (ds == null || ds.Tables.Count == 0) 
			{
				System.Windows.Forms.MessageBox.Show("Unable to access database.  Make sure the database is running and the User ID and Password are correct.",ConfigurationSettings.AppSettings["ProductName"],System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		public void GetDatabases(RadDropDownList cb, string sqlServer, string uid, string pwd) 
		{
				  
			DataSet ds = Database.SB32Database().GetDataSet("exec sp_helpdb");

			if (!CheckResults(ds)) return;
						
			DataTable dt = ds.Tables[0];

			// Names are appended without clearing the list first, so repeat calls add them again.
			// tempdb is skipped in any case.
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (dt.Rows[i]["name"].ToString().ToLower() != "tempdb")
					cb.Items.Add(dt.Rows[i]["name"].ToString());
			}
		}

		public DataSet GetDataSet(string sql, string database)
		{
			// The query runs through Database.SB32Database(), not through this instance's connect
			// string.
			return Database.SB32Database().GetDataSet(sql);
		}

		public static string GetMasterDBPath(string connect)
		{
			SqlDataAdapter da = new SqlDataAdapter();
			SqlCommand cmd = new SqlCommand("exec sp_helpdb master");
			da.SelectCommand = cmd;
			da.SelectCommand.Connection = new SqlConnection(connect);
			
			DataSet ds = new DataSet();
	
			// Fill opens and closes the connection itself.
			da.Fill(ds);

			if (!CheckResults(ds)) return "";
						
			// sp_helpdb for one database returns two result sets, database information and then
			// its files. Row 0 of the second set is master's first file.
			string path = ds.Tables[1].Rows[0]["filename"].ToString();

			// Keeps the folder: C:\Data\master.mdf gives C:\Data.
			return path.Substring(0, path.LastIndexOf("\\"));
		}

		public int Size
		{
			get {return this.size;}
			set 
			{
				// Accepts 2 through 4096. 1, 0 and negative values throw.
				if (value <= 1 || value > 4096)
					throw new ArgumentOutOfRangeException("Size","Size must be between 2 and 4096 (mb).");
				this.size = value;
			}
			
		}
		public string Name
		{
			get 
			{
				if (this.name == null || this.name.Length == 0)
				{
					// An unset or empty name defaults to the first word of the ProductName app
					// setting and is cached, so "A B C" gives "A".
					string[] s = ConfigurationSettings.AppSettings["ProductName"].Split(' ');
					this.name = s[0];
					return this.name;
				}
				else
					return this.name;
				
			}
			
			set 
			{
				this.name = value;
			}
		}

		public string Connect
		{
			get {return this.connect;}
			set {this.connect=value;}
		}

		public string FileName
		{
			get {return this.fileName;}
			set 
			{
				if (value == null || value.Length == 0)
					throw new ArgumentNullException("FileName must be specified.");
				this.fileName = value;
			}
		}

		public string DbName
		{
			get {return this.dbName;}
			set 
			{
				// Null and empty are rejected, so once set, DbName can't be cleared through this
				// setter. Only DropDatabase writes the field directly.
				if (value == null || value.Length == 0)
					throw new ArgumentNullException("DbName must be specified.");
				this.dbName = value;
			}
		}
		
		public string SqlServer
		{
			get {return this.sqlServer;} 
			set 
			{
				// Null, empty, and LOCAL in any case with surrounding spaces all map to localhost.
				// Other values are stored untrimmed.
				if (value == null || value.Length == 0)
				{
					this.sqlServer = DEFAULT_SQL_SERVER;
					return;
				}
				if (value.Trim().ToUpper() == "LOCAL")
				{
					this.sqlServer=DEFAULT_SQL_SERVER;
					return;
				}
				this.sqlServer = value;
			}
		}

		public string FormatSqlErrors(string action, SqlException sqlException)
		{
			// Builds one header line naming the action, then each SqlError's ToString on its own
			// line.
			StringBuilder sb = new StringBuilder("An error occurred attempting to " + action + ":\n");
			
			for (int i = 0; i < sqlException.Errors.Count; i++)
			{
				sb.Append(sqlException.Errors[i].ToString() + "\n");
			}
		
			return sb.ToString();
		}

        public string FormatOleDbErrors(string action, OleDbException oleDbException)
        {
            StringBuilder sb = new StringBuilder("An error occurred attempting to " + action + ":\n");
        
            for (int i = 0; i < oleDbException.Errors.Count; i++)
            {
                // Unlike FormatSqlErrors, only each error's Message is listed.
                sb.Append(oleDbException.Errors[i].Message.ToString() + "\n");
            }

            return sb.ToString();
        }

		internal static string GetScriptBaseLocation()
		{
			string scriptName = ConfigurationSettings.AppSettings[FrmDCP.MIGRATION_SCRIPT_KEY].ToString();

			// should be under installation
			string path = Path.Combine(System.Windows.Forms.Application.ExecutablePath.Substring(0,System.Windows.Forms.Application.ExecutablePath.LastIndexOf(@"\")),scriptName);
			
			if (Directory.Exists(path))
				return path;

			for (int i = 0; i < 2; i++)
			{
				 path = Path.Combine(System.Windows.Forms.Application.ExecutablePath.Substring(0,System.Windows.Forms.Application.ExecutablePath.LastIndexOf(@"\")),scriptName);
				if (Directory.Exists(path))
					return path;
			}

			// The combined path is returned whether or not the directory exists.
			return path;

		}

		static string GetConfigFileName()
		{

			// The service configuration is read from esservice.xml beside the executable (and its
			// configuration file), where the server reads it too.
			return Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile),"esservice.xml");
		}

		internal static string GetConfigConnect()
		{
			configConnect = Crypto.GetAttribute(GetConfigFileName(), "Connect");
			return configConnect;
		}

		internal static DbmsName GetConfigDatabaseType()
		{
			string type = Crypto.GetAttribute(GetConfigFileName(), "DatabaseType");
			// A missing or empty DatabaseType gives Access.
			if (type == null || type.Length == 0)
				return DbmsName.Access;

			DbmsName dbms =  DbmsName.Access; 
			
			if (type.ToLower() == "sql server"  || type.ToLower() == "sqlserver" )
				dbms = DbmsName.SQLServer;
			else 
			{
				try
				{
					// Case-insensitive, so "mysql" gives MySQL. Any text that fails to parse
					// leaves Access.
					dbms = (DbmsName)Enum.Parse(typeof(DbmsName), type, true);
				}
				catch (Exception)
				{}
			}

			return dbms;
		}
		internal static string GetConfigPassword()
		{
			configPassword = Crypto.GetAttribute(GetConfigFileName(), "DatabasePassword");
            // A missing value, or one starting with @, gives an empty password. Anything else goes
            // through Crypto.Decrypt.
            if (configPassword == null || configPassword.StartsWith("@"))
                configPassword = "";
            else
                configPassword = Crypto.Decrypt(configPassword);

			return configPassword;
		}
		internal static string GetConfigUser()
		{
			return Crypto.GetAttribute(GetConfigFileName(), "DatabaseUser");
		}
		internal static bool GetConfigIntegratedSecurity()
		{
			 configIntegratedSecurity = Crypto.GetAttribute(GetConfigFileName(), "IntegratedSecurity");
			if (configIntegratedSecurity == null || configIntegratedSecurity == string.Empty)
				return false;
			else
				return Convert.ToBoolean(configIntegratedSecurity);
		}
		/// <summary>
		/// Builds a trial connection string, opens it and runs a probe query for the chosen DBMS.
		/// The outcome is shown in a message box, and every failure in the try is reported rather
		/// than thrown. DbmsName values not handled below open nothing and still show success.
		/// </summary>
		public void TestConnection(string connect, string user, string pwd, DbmsName dbmsName)
		{
			
			try
			{
				connect = connect.Trim();
				string tryConnect = string.Empty;
				// With an empty password the string is used unchanged, so user is ignored too.
				// Otherwise "Server=x" with u and p gives "Server=x;User ID=u;password=p".
				if (pwd.Length == 0)
				{
					tryConnect = connect;
				}
				else if (connect.EndsWith(";"))
				{
					tryConnect = connect + "User ID=" + user + ";password=" + pwd;
				}
				else
				{
					tryConnect = connect + ";User ID=" + user + ";password=" + pwd;
				}

				if (dbmsName == DbmsName.SQLServer)
				{			
					SqlConnection conn = new SqlConnection();
					conn.ConnectionString = tryConnect;
					conn.Open();


					// SQL Server is probed with sp_help. The OleDb and MySQL paths query the
					// Application table, so they also fail when that table is missing.
					SqlDataAdapter da = new SqlDataAdapter("sp_help", conn);
					DataSet ds = new DataSet();
					da.Fill(ds);
				}
				else if (dbmsName == DbmsName.Access || dbmsName == DbmsName.Oracle || dbmsName == DbmsName.Db2 ) 
				{			
					OleDbConnection conn = new OleDbConnection();
					conn.ConnectionString = tryConnect;
					conn.Open();

					string prefix = string.Empty;
					if (dbmsName == DbmsName.Db2)
					{
						// For Db2, the schema is set in the same command text, just before the
						// probe query.
						prefix = "set schema smartbatch;";
					}

		            OleDbDataAdapter da = new OleDbDataAdapter(prefix + "select * from Application", conn);
		            DataSet ds = new DataSet();
		            da.Fill(ds);
				}
                else if (dbmsName == DbmsName.MySQL)
                {
                    MySqlConnection conn = new MySqlConnection();
                    conn.ConnectionString = tryConnect;
                    conn.Open();

                    MySqlDataAdapter da = new MySqlDataAdapter("select * from Application", conn);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                }
			}
			catch (Exception ex)
			{
                System.Windows.Forms.MessageBox.Show("Unable to connect to database.  " + ex.Message, Application.ProductName,System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

            System.Windows.Forms.MessageBox.Show("Connection successful!",Application.ProductName,System.Windows.Forms.MessageBoxButtons.OK , System.Windows.Forms.MessageBoxIcon.Information);
		}
	}
}
