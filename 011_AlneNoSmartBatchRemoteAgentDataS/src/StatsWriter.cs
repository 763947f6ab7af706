/*
 * Inserts or updates the Stats row that holds one computer's processor figures, using SqlClient,
 * MySQL or OleDb commands chosen by Database.DatabaseProduct. Write stores the RAServerData in
 * rasd and stamps ModUser with the process account. GetSql then queries Stats to choose between
 * insert and update and records the choice in the add field. AddParameters reads rasd, and its
 * OleDb overload reads add, so GetSql must run before it; the finished command goes to the
 * inherited Write.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	public class StatsWriter : TableWriter
	{
		private RAServerData rasd;

		private static string user = null;
		private static string domain = null;
		private static string domainUser  = null;

        /// <summary>
        /// True when GetSql chose the insert; it decides where the OleDb overload places the
        /// Computer value.
        /// </summary>
        private  bool add = false;

        public StatsWriter()
        {
         }

		/// <summary>
		/// Sets the inherited db, runs a parameterised select on rasd.Computer, and reports whether
		/// at least one row came back.
		/// </summary>
		private bool StatsExists()
		{
            db = Database.SBDatabase(); 

            string sqlTSql;
            DataSet ds = null;

            if (Database.DatabaseProduct == DbmsName.SQLServer)
            {
                sqlTSql = "Select Computer From Stats Where Computer = @Computer";

                SqlDataAdapter sqlda = new SqlDataAdapter();
                sqlda.SelectCommand = new SqlCommand();
                sqlda.SelectCommand.Parameters.Add("@Computer", SqlDbType.VarChar, 32).Value = this.rasd.Computer;
                ds = db.GetDataSet(sqlda, sqlTSql);
            }
            else if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                sqlTSql = "Select Computer From Stats Where Computer = @Computer";

                MySqlDataAdapter myda = new MySqlDataAdapter();
                myda.SelectCommand = new MySqlCommand();
                myda.SelectCommand.Parameters.Add("@Computer", MySqlDbType.VarChar, 32).Value = this.rasd.Computer;
                ds = db.GetDataSet(myda, sqlTSql);
            }
            else
            {
                sqlTSql = "Select Computer From Stats Where Computer = ?";

                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = new OleDbCommand();
                da.SelectCommand.Parameters.Add("@Computer", OleDbType.VarChar, 32).Value = this.rasd.Computer;
                ds = db.GetDataSet(da, sqlTSql);
            }
			DataTable	dt = ds.Tables[0];

			if (dt == null) 
				return false;

			return (dt.Rows.Count > 0) ? true : false;
		}

		
		public bool IsNewStats()
		{
			return (!StatsExists()); 
		}
		
		/// <summary>
		/// Any exception from the existence check is traced and produces an empty string, which
		/// makes Write return without writing. In that case add keeps its earlier value.
		/// </summary>
		private string GetSql()
		{
			string sql = string.Empty;
			
			try
			{
				 if (IsNewStats())
				{	
					sql = GetInsertSql();
					add = true;
				}
				else
				{	
					sql =  GetUpdateSql();		
					add = false;
				}
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
			return sql;
		}

        private string GetInsertSql()
        {
            string insert = string.Empty;

            if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
                insert = "Insert Into Stats(Computer, CPU, Processors, ProcessorLevel,ModUser, ModDate) " +
                         "Values (@Computer,@CPU,@Processors,@ProcessorLevel,@ModUser,@ModDate)";
            else
                insert = "Insert Into Stats(Computer, CPU, Processors, ProcessorLevel ,ModUser, ModDate) " +
                         "Values (?,?,?,?,?,?)";

            return insert;
        }

        private string GetUpdateSql()
		{
            string update = string.Empty;

            if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
                update = "Update Stats set CPU = @Cpu, Processors = @Processors, ProcessorLevel = @ProcessorLevel, ModUser = @ModUser, ModDate= @ModDate " +
                         "Where Computer= @Computer";
            else
                update = "Update Stats set CPU = ?, Processors = ?, ProcessorLevel = ?, ModUser = ?, ModDate= ? " +
                         "Where Computer= ?";

            return update;
		}

  
        /// <summary>
        /// Markers are matched by name here, so the order of these lines does not matter. ModDate
        /// takes the UTC time of the call.
        /// </summary>
        private void AddParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add("@Computer", SqlDbType.VarChar, 32).Value = rasd.Computer;
            cmd.Parameters.Add("@CPU", SqlDbType.Real).Value = rasd.TotalCpu;
            cmd.Parameters.Add("@Processors", SqlDbType.Int).Value = rasd.NumProcessors;
            cmd.Parameters.Add("@ProcessorLevel", SqlDbType.Int).Value = rasd.ProcessorLevel;
            cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = rasd.ModUser;
            cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.UtcNow;

        }

        private void AddParameters(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@Computer", MySqlDbType.VarChar, 32).Value = rasd.Computer;
            cmd.Parameters.Add("@CPU", MySqlDbType.Decimal).Value = rasd.TotalCpu;
            cmd.Parameters.Add("@Processors", MySqlDbType.Int32).Value = rasd.NumProcessors;
            cmd.Parameters.Add("@ProcessorLevel", MySqlDbType.Int32).Value = rasd.ProcessorLevel;
            cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = rasd.ModUser;
            cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.UtcNow;

        }

        /// <summary>
        /// OleDb fills ? markers by position, so Computer goes first for the insert and last for
        /// the update. For an insert the markers take Computer, CPU, Processors, ProcessorLevel,
        /// ModUser, ModDate. For an update they take CPU, Processors, ProcessorLevel, ModUser,
        /// ModDate, Computer, to match Where Computer= ?.
        /// </summary>
        private void AddParameters(OleDbCommand cmd, bool add)
        {
			if (add)
				cmd.Parameters.Add("@Computer", OleDbType.VarChar, 32).Value = rasd.Computer;
			
			cmd.Parameters.Add("@CPU", OleDbType.Decimal).Value = rasd.TotalCpu;
			cmd.Parameters.Add("@Processors", OleDbType.Integer).Value = rasd.NumProcessors;
			cmd.Parameters.Add("@ProcessorLevel", OleDbType.Integer).Value = rasd.ProcessorLevel;
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = rasd.ModUser;
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.UtcNow;

            if (!add)
                cmd.Parameters.Add("@Computer", OleDbType.VarChar, 32).Value = rasd.Computer;


        }

		private string GetDeleteSql()
		{
			return "delete from Stats ";
		}

		/*** PUBLIC METHODS ***/

		public void Write(RAServerData rasd)
		{
			this.rasd = rasd;

            // The cache is filled on the first call only; later calls reuse it.
            if (domain == null || user == null || domainUser == null)
            {
		        domain = System.Environment.UserDomainName;
				user = System.Environment.UserName;				    
                domainUser = domain + "\\" + user;
            }

			// The caller's object is changed in place, so it keeps this ModUser after the call.
			rasd.ModUser = domainUser;								  	

			string sql = GetSql();

			// An empty string means the existence check threw.
			if (sql.Length == 0 )
					return;

            if (Database.DatabaseProduct == DbmsName.SQLServer)
            {
				SqlCommand cmd = new SqlCommand(sql);

                AddParameters(cmd);

                Write(cmd);

            }
            else if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                MySqlCommand cmd = new MySqlCommand(sql);

                AddParameters(cmd);

                Write(cmd);

            }
            else
            {
                OleDbCommand cmd = new OleDbCommand(sql);
				AddParameters(cmd, add);

                Write(cmd);


            }
		}

		/// <summary>
		/// Clears every Stats row with an unfiltered delete, then writes the current rasd again. It
		/// relies on rasd from an earlier Write on this instance. Because the table has just been
		/// emptied, the existence check normally finds no row and GetSql picks the insert.
		/// </summary>
		public void Delete()
		{
            base.Write(GetDeleteSql());


			string sql = GetSql();

            if (Database.DatabaseProduct == DbmsName.SQLServer)
            {
                SqlCommand cmd = new SqlCommand(sql);
                AddParameters(cmd);
                base.Write(cmd);

            }
            else if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                MySqlCommand cmd = new MySqlCommand(sql);
                AddParameters(cmd);
                base.Write(cmd);

            }
            else
            {
                OleDbCommand cmd = new OleDbCommand(sql);
                AddParameters(cmd, add);
                base.Write(cmd);

            }


		}
	}
}
