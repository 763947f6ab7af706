/*
 * Reads ComputerGroup rows for an application and turns them into ComputerGroupData, each with its
 * computers fetched through ComputerGroupComputerReader. Three queries (all groups of an
 * application, one named group, and the name of an operation that uses a group) each have one
 * builder per provider. A builder puts the parameters on a new select command of the adapter and
 * returns the SQL: named parameters for SQL Server and MySQL, positional ? for the OleDb fallback.
 * The public methods pick the adapter from Database.DatabaseProduct, run the query through one
 * shared static Database and are serialized on a static lock. ReadAllComputerGroups writes
 * directly into the caller's ComputerGroupListManager list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
    public class ComputerGroupReader
    {
        static readonly object typeLockObject = new object();
        /// <summary>
        /// Created once when the type is first used and shared by all three queries.
        /// </summary>
        static Database db = Database.SB32Database();

        private static string GetSqlReadAll(SqlDataAdapter adapter, string appName)
        {
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            // The ORDER BY does not decide the final order in the manager, because its SortedList
            // orders entries by their AppName+GroupName key.
            string sql = "Select * from ComputerGroup where AppName = @AppName order by AppName, GroupName";
            return sql;
        }
        private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName)
        {
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            string sql = "Select * from ComputerGroup where AppName = @AppName order by AppName, GroupName";
            return sql;
        }
        private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName)
        {
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
            // Only one positional placeholder here, so only the single AppName parameter is bound.
            string sql = "Select * from ComputerGroup where AppName = ? order by AppName, GroupName";
            return sql;
        }
        private static string GetSqlReadGroup(SqlDataAdapter adapter, string appName, string name)
        {
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@GroupName", SqlDbType.VarChar, 32).Value = name;
            string sql = "Select * from ComputerGroup where AppName = @AppName and GroupName = @GroupName order by AppName, GroupName";
            return sql;
        }
        private static string GetSqlReadGroup(MySqlDataAdapter adapter, string appName, string name)
        {
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@GroupName", MySqlDbType.VarChar, 32).Value = name;
            string sql = "Select * from ComputerGroup where AppName = @AppName and GroupName = @GroupName order by AppName, GroupName";
            return sql;
        }
        private static string GetSqlReadGroup(OleDbDataAdapter adapter, string appName, string name)
        {
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
            adapter.SelectCommand.Parameters.Add("@GroupName", OleDbType.VarChar, 32).Value = name;
            // Order of Add calls must match the ? order: AppName first, then GroupName.
            string sql = "Select * from ComputerGroup where AppName = ? and GroupName = ? order by AppName, GroupName";
            return sql;
        }
        private static string GetSqlComputerGroupInOperation(SqlDataAdapter adapter, ComputerGroupData computerGroupData)
        {
            adapter.SelectCommand = new SqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = computerGroupData.AppName;
            adapter.SelectCommand.Parameters.Add("@ComputerGroup", SqlDbType.VarChar, 32).Value = computerGroupData.Name;
            // Looks in the Operation table for operations whose ComputerGroup column names this
            // group.
            string sql = "Select Name from Operation where AppName = @AppName and ComputerGroup = @ComputerGroup";
            return sql;
        }
        private static string GetSqlComputerGroupInOperation(MySqlDataAdapter adapter, ComputerGroupData computerGroupData)
        {
            adapter.SelectCommand = new MySqlCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = computerGroupData.AppName;
            adapter.SelectCommand.Parameters.Add("@ComputerGroup", MySqlDbType.VarChar, 32).Value = computerGroupData.Name;
            string sql = "Select Name from Operation where AppName = @AppName and ComputerGroup = @ComputerGroup";
            return sql;
        }
        private static string GetSqlComputerGroupInOperation(OleDbDataAdapter adapter, ComputerGroupData computerGroupData)
        {
            adapter.SelectCommand = new OleDbCommand();
            adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = computerGroupData.AppName;
            adapter.SelectCommand.Parameters.Add("@ComputerGroup", OleDbType.VarChar, 32).Value = computerGroupData.Name;
            // Positional binding: AppName must be added before ComputerGroup.
            string sql = "Select Name from Operation where AppName = ? and ComputerGroup = ?";
            return sql;
        }
        /// <summary>
        /// Returns null when no row matches; only the first row is used.
        /// </summary>
        public static ComputerGroupData ReadRow(string appName, string name)
        {
            lock (typeLockObject)
            {
                DataSet dataSet;
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlDataAdapter adapter = new SqlDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlReadGroup(adapter, appName, name));
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlDataAdapter adapter = new MySqlDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlReadGroup(adapter, appName, name));
                }
                else
                {
                    OleDbDataAdapter adapter = new OleDbDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlReadGroup(adapter, appName, name));
                }

                ComputerGroupData computerGroupData = null;
                // Both checks are needed: a result can have no tables, or a table with no rows.
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    DataTable dataTable = dataSet.Tables[0];
                    computerGroupData = new ComputerGroupData();
                    Populate(computerGroupData, dataTable.Rows[0]);
                }
                return computerGroupData;
            }
        }
        /// <summary>
        /// Throws if the manager's list already holds one of the keys, since SortedList.Add rejects
        /// duplicates and nothing here catches it; the manager clears the list before calling.
        /// Database errors also propagate from here, unlike ComputerGroupComputerReader.
        /// </summary>
        public static void ReadAllComputerGroups(ComputerGroupListManager cglm, string appName)
        {
            lock (typeLockObject)
            {
                DataSet dataSet;
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlDataAdapter adapter = new SqlDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlDataAdapter adapter = new MySqlDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
                }
                else
                {
                    OleDbDataAdapter adapter = new OleDbDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlReadAll(adapter, appName));
                }
                if (dataSet.Tables.Count > 0)
                {
                    // Each row goes through Populate, which also runs a computer query per group
                    // while this lock is still held.
                    foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                    {
                        Populate(cglm, new ComputerGroupData(), dataRow);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the name of one operation that uses the group, or null when none does. The query
        /// has no ORDER BY, so when several operations match, which name comes back is not fixed.
        /// </summary>
        public static string ReadComputerGroupsInOperations(ComputerGroupData computerGroupData)
        {
            lock (typeLockObject)
            {
                DataSet dataSet;
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlDataAdapter adapter = new SqlDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlComputerGroupInOperation(adapter, computerGroupData));
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlDataAdapter adapter = new MySqlDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlComputerGroupInOperation(adapter, computerGroupData));
                }
                else
                {
                    OleDbDataAdapter adapter = new OleDbDataAdapter();
                    dataSet = db.GetDataSet(adapter, GetSqlComputerGroupInOperation(adapter, computerGroupData));
                }
                if (dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0].Rows.Count >= 1)
                    {
                        // DBNull in Name would give an empty string here rather than null.
                        return dataSet.Tables[0].Rows[0]["Name"].ToString();
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a group from a row supplied by the caller; like every Populate it also queries
        /// that group's computers.
        /// </summary>
        public static ComputerGroupData Read(DataRow dr)
        {
            ComputerGroupData data = new ComputerGroupData();
            Populate(data, dr);
            return data;
        }
        private static void Populate(ComputerGroupListManager jr, ComputerGroupData computerGroupData, DataRow dr)
        {
            Populate(computerGroupData, dr);
            // Key is AppName joined to Name with no separator; a duplicate key throws
            // ArgumentException.
            jr.ComputerGroupList.Add(computerGroupData.AppName + computerGroupData.Name, computerGroupData);
        }
        private static void Populate(ComputerGroupData computerGroupData, DataRow dr)
        {
            // ToString on a DBNull column gives an empty string, so null text columns become empty
            // strings.
            computerGroupData.AppName = dr["AppName"].ToString();
            computerGroupData.Name = dr["GroupName"].ToString();
            computerGroupData.Description = dr["Description"].ToString();
            // Enum.Parse is case-sensitive here and accepts a member name or a numeric string; any
            // other text, including an empty one from DBNull, throws ArgumentException.
            computerGroupData.Type = (ComputerGroupType)Enum.Parse(typeof(ComputerGroupType), dr["Type"].ToString());
            computerGroupData.ModUser = dr["ModUser"].ToString();
            // Convert.ToDateTime throws InvalidCastException when ModDate is DBNull.
            computerGroupData.ModDate = Convert.ToDateTime(dr["ModDate"]);
            // That reader swallows its own errors, so a failed lookup gives the group an empty
            // list rather than an exception.
            computerGroupData.Computers = ComputerGroupComputerReader.ReadAllComputerGroupComputers(computerGroupData.AppName, computerGroupData.Name);
        }
    }
}
