using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using MySql.Data.MySqlClient;
using MySql.Data.Types;


namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	/// <summary>
	/// Class that reads queue entries from the RAQueue table.
	/// </summary>
	public class QueueReader : Reader
    {
        /// <summary>
        /// Created when the type is first used. SBDatabase returns null when the settings can't be
        /// read, and GetCount tries again in that case.
        /// </summary>
        static Database db = Database.SBDatabase();

        /// <summary>
        /// Counts every entry in the table, not just those for one computer.
        /// </summary>
        private static string GetSqLReadCount()
        {
            return "select count(*) from RAQueue";
        }

 
        /// <summary>
        /// Creates the SelectCommand that GetDataSet later fills with text and a connection. The
        /// parameter must be attached here because GetDataSet keeps existing parameters. C#
        /// evaluates this argument before GetDataSet runs, so the command exists in time.
        /// </summary>
        private static string GetSqlReadAll(SqlDataAdapter adapter, string computerName)
        {
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@ComputerName", System.Data.SqlDbType.VarChar, 32).Value = computerName;
            return "Select * from RAQueue where ComputerName = @ComputerName order by ID ASC";
        }
        private static string GetSqlReadAll(MySqlDataAdapter adapter, string computerName)
        {
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@ComputerName", MySqlDbType.VarChar, 32).Value = computerName;
            // The format string has no placeholder, so computerName reaches the query only as the
            // parameter value.
            return string.Format("Select * from RAQueue where ComputerName = @ComputerName order by ID ASC", computerName);
        }

        private static string GetSqlReadAll(OleDbDataAdapter adapter, string computerName)
        {
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@ComputerName", System.Data.OleDb.OleDbType.VarChar, 32).Value = computerName;
            // OLE DB binds parameters by position to the ?, so the parameter name is not used and
            // only its order matters.
            return string.Format("Select * from RAQueue where ComputerName = ? order by ID ASC", computerName);
        }


        /// <summary>
        /// Queue Count.
        /// </summary>
        /// <returns>Number of queue entries, or -1 if nothing could be read.</returns>
        public static int GetCount()
        {
            if (db == null)
            {
                db = Database.SBDatabase();
            }
            
            // Get the data from the database.
            DataSet ds = db.GetDataSet(GetSqLReadCount());
            // After three failed attempts, GetDataSet returns a DataSet without tables, which is
            // reported as -1. count(*) always returns one row.
            if (ds.Tables.Count == 0)
            {
                return -1;
            }

            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }//GetCount
        
        /// <summary>
        /// read all the queue entries for a computer from the RAQueue table.
        /// </summary>
        /// <param name="qitems">List that receives the queue entries.</param>
        /// <param name="computerName">Computer whose entries are read.</param>
        public static void ReadAllQueue(ArrayList qitems, string computerName)
        {
            // Get the data from the database.
            DataSet ds;

            // Each branch must match the configured product, because each GetDataSet overload
            // opens a connection of its own provider type. Rows come back ordered by ID ascending
            // and are added in that order.
            if (Database.DatabaseProduct == DbmsName.SQLServer)
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, computerName));
            }
            else if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                MySqlDataAdapter madapter = new MySqlDataAdapter();
                ds = db.GetDataSet(madapter, GetSqlReadAll(madapter, computerName));
            }
            else
            {
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                ds = db.GetDataSet(adapter, GetSqlReadAll(adapter, computerName));
            }

            // Determine whether we have any data.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Populate the data
                QueueReader.Populate(qitems, new QueueData(), dr);
            }
        }//ReadAll

        /// <summary>
        /// Read the next queue that we need.
        /// </summary>
        /// <param name="dr">Row holding the queue entry.</param>
        /// <returns>The populated queue entry.</returns>
        public static QueueData Read(DataRow dr)
        {
            // return data.
            QueueData queueData = new QueueData();
            QueueReader.Populate(queueData, dr);
            return queueData;
        }//Read

        /// <summary>
        /// Populates a queue entry from a row and adds it to the list.
        /// </summary>
        /// <param name="qitems">List that receives the queue entry.</param>
        /// <param name="queueData">Queue entry to populate.</param>
        /// <param name="dr">Row holding the queue entry.</param>
        private static void Populate(ArrayList qitems, QueueData queueData, DataRow dr)
        {
            // Populate
            Populate(queueData, dr);
            // The entry is added only after Populate finishes, so a row that fails to deserialize
            // is not added. Rows before it stay in the list.
            qitems.Add(queueData);
        }//Populate        

        /// <summary>
        /// Populates a queue entry from a row.
        /// </summary>
        /// <param name="queueData">Queue entry to populate.</param>
        /// <param name="dr">Row holding the queue entry.</param>
        private static void Populate(QueueData queueData, DataRow dr)
        {
            // Set all the appropriate fields.
            queueData.AppName = Reader.SetField(queueData.AppName, dr["AppName"]);   // Both are inserted into the object. (Admin Things)
            queueData.CreateDate = Reader.SetField(queueData.CreateDate, dr["CreateDate"]);

            queueData.ComputerName = Reader.SetField(queueData.ComputerName, dr["ComputerName"]);  // Secondary index for the fields (Querying from this client's perspective)

            // Populate the object.
            BinaryFormatter formatter = new BinaryFormatter();
            // Object must hold bytes written by BinaryFormatter for a type implementing IData. A
            // DBNull fails the byte[] cast, and any other payload fails in Deserialize or in the
            // IData cast.
            MemoryStream stream = new MemoryStream((byte[])dr["Object"]);
            queueData.Data = (IData)formatter.Deserialize(stream);

            // Duplicate what came before.  Just incase there is a problem with dataRow not being populated.  Garenteed to get the data.
            queueData.ComputerName = Reader.SetField(queueData.ComputerName, dr["ComputerName"]);  // Secondary index for the fields (Querying from this client's perspective)
            queueData.CreateDate = Reader.SetField(queueData.CreateDate, dr["CreateDate"]);

            // Set the Automatic fields that are generated from the out side.
            queueData.Id = Reader.SetField(queueData.Id, dr["ID"]);

            // These are the automatically generated fields.
            queueData.AppName = Reader.SetField(queueData.AppName, dr["AppName"]);
            queueData.ModUser = Reader.SetField(queueData.ModUser, dr["ModUser"]);
            queueData.ModDate = Reader.SetField(queueData.ModDate, dr["ModDate"]);
        }//Populate
    }
}
