/*
 * Loads queue entries from the database into QueueData objects, deserializing the binary payload
 * of each row and copying the row's metadata columns. Reads go through one static Database
 * instance.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

using  AlneNo.SmartBatch.Util;
using  AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	public class QueueReader:Reader 
	{
		/// <summary>
		/// Created once, when the type initializes, and shared by every static method here.
		/// </summary>
		private static Database db = Database.SB32Database();

		#region Populate the queue item from a data row.
		private static string GetSqLReadCount()
		{
			return "select count(*) from RAQueue";
		}

		private static string GetSqlReadAll()
		{
			// Rows come back in ascending ID order, so items are appended to the caller's list in
			// that order.
			return String.Format("Select * from ESQueue order by ID ASC ");
		}

		public static int GetCount()
		{
			DataSet ds = db.GetDataSet(GetSqLReadCount());
			if (ds.Tables.Count == 0)
			{
				// Returns -1 when the query yields no table at all; a count query that does yield
				// a table always has exactly one row.
				return -1;
			}
			return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
		}

		/// <summary>
		/// Appends to the caller's list without clearing it, so items already in the list are kept.
		/// </summary>
		public static void ReadAllQueue(ArrayList qitems)
		{
			DataSet ds = db.GetDataSet(GetSqlReadAll());
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				Populate(qitems, new QueueData(), dr);
			}
		}

		public static QueueData Read(DataRow dr)
		{
			QueueData queueData = new QueueData();
			Populate(queueData, dr);
			return queueData;
		}

	
		private static void Populate(ArrayList qitems, QueueData queueData, DataRow dr)
		{
			Populate(queueData, dr);
			qitems.Add(queueData);
		}

		public static string FromASCIIByteArray(Byte[] characters)
		{
			ASCIIEncoding encoding = new ASCIIEncoding();
			string constructedString = encoding.GetString(characters);
			return (constructedString);
		}

		public static string FromUnicodeByteArray(Byte[] characters)
		{
			// Decodes the bytes as UTF-16 little-endian.
			UnicodeEncoding encoding = new UnicodeEncoding();
			string constructedString = encoding.GetString(characters);
			return (constructedString);
		}

		private static void Populate(QueueData queueData, DataRow dr)
		{
			// The Object column must hold a byte array that BinaryFormatter can read; the cast to
			// IData throws if the payload is some other type.
			BinaryFormatter deserializer =  new BinaryFormatter();
			System.IO.MemoryStream ms = new System.IO.MemoryStream((byte[])dr["Object"]);

            
			// Simple assembly style lets the payload resolve against a loaded assembly with the
			// same simple name, without requiring an exact version match.
			deserializer.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
			queueData.Data = (IData) deserializer.Deserialize(ms);

			// Each value is passed through the inherited SetField together with the field's
			// current value, and the result is assigned back.
			queueData.AppName			= SetField(queueData.AppName,		dr["AppName"]);
			queueData.ComputerName		= SetField(queueData.ComputerName,	dr["ComputerName"]);
			queueData.Id				= SetField(queueData.Id,			dr["ID"]);
			queueData.CreateDate		= SetField(queueData.CreateDate,	dr["CreateDate"]);
			queueData.ModUser			= SetField(queueData.ModUser,		dr["ModUser"]);
			queueData.ModDate			= SetField(queueData.ModDate,		dr["ModDate"]);
		}
		#endregion
	}
}
