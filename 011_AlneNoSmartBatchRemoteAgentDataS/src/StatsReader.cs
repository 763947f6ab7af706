/*
 * Loads every row of the Stats table into RAServerData objects keyed by the Computer column. The
 * list and the database are static, so each Read clears and refills the same SortedList instance
 * that earlier callers already hold. A duplicate Computer value makes SortedList.Add throw.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;



namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	public class StatsReader: Reader
	{
		private static SortedList list = new SortedList();
        private static Database db = Database.SBDatabase();


		private static string GetSqlRead()
		{
			return "Select * from Stats" ;
		}


		public static SortedList Read()
		{

			list.Clear();
			
			DataSet ds = db.GetDataSet(GetSqlRead());

			if (ds.Tables != null && ds.Tables.Count > 0)
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					RAServerData rasd = new RAServerData();
					Populate(rasd, dr);
					list.Add(dr["Computer"], rasd);
				}
			}
			return list;
		}

		private static void Populate(RAServerData rasd, DataRow dr)
		{
			rasd.Computer = SetField(rasd.Computer, dr["Computer"]);
			rasd.NumProcessors = SetField(rasd.NumProcessors, dr["Processors"]);
			rasd.ProcessorLevel	=SetField(rasd.ProcessorLevel, dr["ProcessorLevel"]);
			// CPU is converted directly rather than through SetField, so a null CPU value throws
			// InvalidCastException.
			rasd.TotalCpu = Convert.ToDecimal(dr["CPU"]);
			rasd.ModUser = SetField(rasd.ModUser, dr["ModUser"]);
			rasd.ModDate = SetField(rasd.ModDate, dr["ModDate"]);		
		}

	}
}
