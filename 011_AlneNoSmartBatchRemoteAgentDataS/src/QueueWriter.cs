/*
 * Stores and removes queue rows in the SmartBatch database, choosing SqlClient, MySQL or OleDb
 * commands from Database.DatabaseProduct. Write turns a QueueData and the bytes of a MemoryStream
 * into one ESQueue row. Delete removes one RAQueue row by Id, and DeleteQueuedEntries removes
 * RAQueue rows by computer name. Each public method locks the QueueWriter type, builds a private
 * instance to carry the data, gets a database from Database.SBDatabase and hands the finished
 * command to the inherited Write.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	//-----------------------------------------------------------------------------------
	//
	// Class Name: QueueWriter
	// Namespace:  SmartBatch.RemoteAgentDataServices
	//
	// QueueWriter writes QueueData to queue.
	//
    //-----------------------------------------------------------------------------------
    public class QueueWriter : TableWriter
    {
        /// <summary>
        /// Supplies AppName, ComputerName and ModUser for the insert, and Id for the single-row
        /// delete.
        /// </summary>
        private QueueData queueData;
        /// <summary>
        /// Payload for the Object column; both delete paths pass null here and never read it.
        /// </summary>
        private MemoryStream msResponseData;

        private QueueWriter(QueueData queueData, MemoryStream msResponseData)
        {
            this.queueData = queueData;
            this.msResponseData = msResponseData;
        }

        /// <summary>
        /// SQL Server and MySQL get named @ markers, which are matched by name. Oracle fills ID
        /// from the esqueue_seq sequence. Every other product gets six positional ? markers, filled
        /// in the order AddParameters adds them. The OleDb overload of Writer.ExecuteQuery removes
        /// brackets such as [Object] for every product except Access.
        /// </summary>
        private string GetInsertSql()
        {
            string sql;

            if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)
                sql = "Insert Into ESQueue(CreateDate, AppName, ComputerName, Object, ModUser, ModDate) " +
                      "Values (@CreateDate, @AppName,@ComputerName, @Object, @ModUser, @ModDate)";

            else if (Database.DatabaseProduct == DbmsName.Oracle)
                sql = "Insert Into ESQueue(ID, CreateDate, AppName, ComputerName, [Object], ModUser, ModDate) " +
                      "Values (esqueue_seq.nextval, ?, ?, ?, ?, ?, ?)";
            else
                sql = "Insert Into ESQueue(CreateDate, AppName, ComputerName, [Object], ModUser, ModDate) " +
                      "Values (?, ?, ?, ?, ?, ?)";

            return sql;
        }

        private string GetDeleteSql(SqlCommand cmd, int id)
        {
            cmd.Parameters.Add("@Id", SqlDbType.Int).Value = id;
            return "Delete From RAQueue Where Id = @Id";
        }
        private string GetDeleteSql(MySqlCommand cmd, int id)
        {
            cmd.Parameters.Add("@Id", MySqlDbType.Int32).Value = id;
            return "Delete From RAQueue Where Id = @Id";
        }
        private string GetDeleteSql(OleDbCommand cmd, int id)
        {
            cmd.Parameters.Add("@Id", OleDbType.Integer).Value = id;
            return "Delete From RAQueue Where Id = ?";
        }

        /// <summary>
        /// Same pattern keyed on the computer name, sent as a VarChar of size 32; every RAQueue row
        /// for that computer matches.
        /// </summary>
        private string GetDeleteSqlRA(SqlCommand cmd, string computerName)
        {
            cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar, 32).Value = computerName;
            return "Delete From RAQueue Where ComputerName = @ComputerName";
        }
        private string GetDeleteSqlRA(MySqlCommand cmd, string computerName)
        {
            cmd.Parameters.Add("@ComputerName", MySqlDbType.VarChar, 32).Value = computerName;
            return "Delete From RAQueue Where ComputerName = @ComputerName";
        }
        private string GetDeleteSqlRA(OleDbCommand cmd, string computerName)
        {
            cmd.Parameters.Add("@ComputerName", OleDbType.VarChar, 32).Value = computerName;
            return "Delete From RAQueue Where ComputerName = ?";
        }

		/// <summary>
		/// CreateDate and ModDate both take the local time of the call. The Object size is the
		/// stream length, so a 1,500-byte stream gives a VarBinary of size 1500 holding all of its
		/// bytes, whatever the stream position. Convert.ToInt32 throws OverflowException for a
		/// length above int.MaxValue.
		/// </summary>
		private void AddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add("@CreateDate", SqlDbType.DateTime).Value = DateTime.Now;			
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value =  queueData.AppName;
			cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar, 32).Value =  queueData.ComputerName;
			cmd.Parameters.Add("@Object", SqlDbType.VarBinary, Convert.ToInt32(msResponseData.Length)).Value = msResponseData.ToArray();
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value =  queueData.ModUser;
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;								

		}

        private void AddParameters(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@CreateDate", MySqlDbType.DateTime).Value = DateTime.Now;
            cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = queueData.AppName;
            cmd.Parameters.Add("@ComputerName", MySqlDbType.VarChar, 32).Value = queueData.ComputerName;
            cmd.Parameters.Add("@Object", MySqlDbType.VarBinary, Convert.ToInt32(msResponseData.Length)).Value = msResponseData.ToArray();
            cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = queueData.ModUser;
            cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.Now;

        }

 
		/// <summary>
		/// Parameters are added in the order CreateDate, AppName, ComputerName, Object, ModUser,
		/// ModDate, which is the column order of both positional inserts; reordering these lines
		/// would put values into the wrong columns.
		/// </summary>
		private void AddParameters(OleDbCommand cmd )
		{
            // The ID is automatic (Oracle's from the sequence), so no marker takes it.
			cmd.Parameters.Add("@CreateDate", OleDbType.Date).Value = DateTime.Now;			
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value =  queueData.AppName;
			cmd.Parameters.Add("@ComputerName", OleDbType.VarChar, 32).Value =  queueData.ComputerName;
			cmd.Parameters.Add("@Object", OleDbType.VarBinary, Convert.ToInt32(msResponseData.Length)).Value = msResponseData.ToArray();
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value =  queueData.ModUser;
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;										
		}

		/// <summary>
		/// The lock on the type serialises Write, Delete and DeleteQueuedEntries within the
		/// process, so only one of them builds and runs a command at a time. The SQL text is given
		/// when the command is created, and the parameters are added afterwards.
		/// </summary>
		public static void Write(QueueData queueData, MemoryStream msResponseData)
		{
			lock(typeof(QueueWriter))
			{
				QueueWriter tableWriter = new QueueWriter(queueData, msResponseData);
				tableWriter.db = Database.SBDatabase();

                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlCommand cmd = null;

                    cmd = tableWriter.db.Command(tableWriter.GetInsertSql());
                    tableWriter.AddParameters(cmd);
                    tableWriter.Write(cmd);
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = null;

                    cmd = tableWriter.db.MySql_Command(tableWriter.GetInsertSql());
                    tableWriter.AddParameters(cmd);
                    tableWriter.Write(cmd);
                }
                else
                {
                    OleDbCommand cmd = null;

                    cmd = tableWriter.db.OleCommand(tableWriter.GetInsertSql());
                    tableWriter.AddParameters(cmd);
                    tableWriter.Write(cmd);
                }
            }
        }

        /// <summary>
        /// Only queueData.Id is read, and the stream is null because no insert parameters are
        /// built. Unlike in Write, the command is created empty, and its text comes from
        /// GetDeleteSql, which also adds the parameter.
        /// </summary>
        public static void Delete(QueueData queueData)
        {
            lock (typeof(QueueWriter))
            {
                QueueWriter tableWriter = new QueueWriter(queueData, null);
                tableWriter.db = Database.SBDatabase();

                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlCommand cmd = tableWriter.db.Command();
                    cmd.CommandText = tableWriter.GetDeleteSql(cmd, queueData.Id);
                    tableWriter.Write(cmd);
 
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = tableWriter.db.MySql_Command();
                    cmd.CommandText = tableWriter.GetDeleteSql(cmd, queueData.Id);
                    tableWriter.Write(cmd);
                }
                else
                {
                    OleDbCommand cmd = tableWriter.db.OleCommand();
                    cmd.CommandText = tableWriter.GetDeleteSql(cmd, queueData.Id);
                    tableWriter.Write(cmd);
                }
            }
        }
        /// <summary>
        /// A fresh QueueData is passed only so the instance has one; rows are chosen by the
        /// computer argument alone.
        /// </summary>
        public static void DeleteQueuedEntries(string computer)
        {
            lock (typeof(QueueWriter))
            {
                QueueWriter tableWriter = new QueueWriter(new QueueData(), null);
                tableWriter.db = Database.SBDatabase();

                // Delete any Responses for the specified Remote Agent name
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlCommand cmd = tableWriter.db.Command();
                    cmd.CommandText = tableWriter.GetDeleteSqlRA(cmd, computer);
                    tableWriter.Write(cmd);

                    cmd = tableWriter.db.Command();
                    cmd.CommandText = tableWriter.GetDeleteSqlRA(cmd, computer);
                    tableWriter.Write(cmd);
 
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = tableWriter.db.MySql_Command();
                    cmd.CommandText = tableWriter.GetDeleteSqlRA(cmd, computer);
                    tableWriter.Write(cmd);

                    cmd = tableWriter.db.MySql_Command();
                    cmd.CommandText = tableWriter.GetDeleteSqlRA(cmd, computer);
                    tableWriter.Write(cmd);


                }
                else
                {
                    OleDbCommand cmd = tableWriter.db.OleCommand();
                    cmd.CommandText = tableWriter.GetDeleteSqlRA(cmd, computer);
                    tableWriter.Write(cmd);

                    cmd = tableWriter.db.OleCommand();
                    cmd.CommandText = tableWriter.GetDeleteSqlRA(cmd, computer);
                    tableWriter.Write(cmd);
                }
            }
        }


	}
}
