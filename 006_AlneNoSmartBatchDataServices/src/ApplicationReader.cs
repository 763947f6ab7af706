/*
 * Reads the Application table into ApplicationData objects, either one row at a time or all rows
 * into an ApplicationListManager's list, and counts its rows. A single static database handle,
 * taken when the type is first used, serves every query.
 */
using System;
using System.Data;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.DataServices
{
    /// <summary>
    /// This class wraps the reading of Application(s) from the database.
    /// </summary>
    public class ApplicationReader
    {
        private static Database db = Database.SB32Database();
		
        private static string GetSQLCount()
        {
            return "select count(*) from Application";
        }

        private static string GetSqlReadAll()
        {
            return "Select * from Application " +
                   "Order By Name";
        }

        /// <summary>
        /// Rows arrive ordered by Name; each becomes a new ApplicationData that is added to the
        /// manager's list only when its name is not already there.
        /// </summary>
        public static void ReadAllApplications(ApplicationListManager appListMgr, string appName)
        {
            DataSet ds = db.GetDataSet(GetSqlReadAll());

            if (ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    Populate(appListMgr, new ApplicationData(), dr);
                }
            }
        }

        public static ApplicationData Read(DataRow dr)
        {
            ApplicationData appData = new ApplicationData();
            Populate(appData, dr);
            return appData;
        }

        public static ApplicationData Read(string name)
        {
            return new ApplicationData();
        }

        /// <summary>
        /// Returns -1 when the query yields no table; otherwise the single count value, since
        /// count(*) always returns one row.
        /// </summary>
        public static int ApplicationGroupCount()
        {
            DataSet ds = db.GetDataSet(GetSQLCount());
            
            if (ds.Tables.Count == 0)
            {
                return -1;
            }
            
            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);           
        }

        private static void Populate(ApplicationListManager appListMgr, ApplicationData appData, DataRow dr)
        {
            Populate(appData, dr);

            if (!appListMgr.ApplicationList.Contains(appData.AppName))
            {
                appListMgr.ApplicationList.Add(appData.AppName, appData);
            }

        }

        /// <summary>
        /// Columns are read by name; a DBNull in a string column becomes an empty string, while
        /// Convert.ToInt64 and the DateTime cast throw on DBNull.
        /// </summary>
        private static void Populate(ApplicationData appData, DataRow dr)
        {
            appData.AppName = dr["Name"].ToString();
            appData.Description = dr["Description"].ToString();
            appData.ArchiveLocation = dr["ArchiveLocation"].ToString();
            appData.CustomOptions = Convert.ToInt64(dr["CustomOptions"]);
            appData.ModUser = dr["ModUser"].ToString();
            appData.ModDate = (System.DateTime)dr["ModDate"];
        }
    }
}
