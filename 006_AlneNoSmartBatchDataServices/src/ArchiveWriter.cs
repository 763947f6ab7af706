/*
 * Saves or removes one row of the Archive table, choosing SQL Server or MySQL command types from
 * Database.DatabaseProduct. Write wraps the data in a private writer, asks whether a row with that
 * AppName already exists, then runs an insert or an update bound to the same six parameters. Only
 * after an insert does it also add the record to the ArchiveListManager cache. Delete runs a
 * parameterized delete by AppName and does not touch that cache. Both entry points share one
 * static lock, so the existence check and the write of one call never interleave with another
 * Write or Delete from this class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
    public class ArchiveWriter : TableWriter
    {
        private ArchiveData archiveData;
        static readonly object typeLockObject = new object();
        private ArchiveWriter(ArchiveData archiveData)
        {
            this.archiveData = archiveData;
        }

        private static string Quote(object value)
        {
            if (value == null)
                return null;
            return value.ToString().Replace("'", "''");
        }
        private static string ToText(object value)
        {
            // Null becomes an empty string, so null text fields are stored as empty strings, not
            // as database NULL.
            return value == null ? String.Empty : value.ToString();
        }
        private void AddParameters(SqlCommand cmd)
        {
            // AppName is sized explicitly to VarChar(32); the other parameters take their types
            // from the values passed to AddWithValue.
            cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = ToText(archiveData.AppName);
            cmd.Parameters.AddWithValue("@DriveLocation", ToText(archiveData.DriveLocation));
            cmd.Parameters.AddWithValue("@DefaultPath", ToText(archiveData.DefaultPath));
            cmd.Parameters.AddWithValue("@DefaultRetentionDays", archiveData.DefaultRetentionDays);
            cmd.Parameters.AddWithValue("@ModUser", ToText(archiveData.ModUser));
            // ModDate is the local clock time when the parameters are built, not a value carried
            // by the ArchiveData.
            cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;
        }
        private void AddParameters(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = ToText(archiveData.AppName);
            cmd.Parameters.AddWithValue("@DriveLocation", ToText(archiveData.DriveLocation));
            cmd.Parameters.AddWithValue("@DefaultPath", ToText(archiveData.DefaultPath));
            cmd.Parameters.AddWithValue("@DefaultRetentionDays", archiveData.DefaultRetentionDays);
            cmd.Parameters.AddWithValue("@ModUser", ToText(archiveData.ModUser));
            cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.Now;
        }
        private string GetInsertSql()
        {
            // The placeholder names must match the ones AddParameters creates, or the command
            // fails when it runs.
            string sql = @"Insert Into Archive(AppName, DriveLocation, DefaultPath, DefaultRetentionDays, ModUser, ModDate) Values (@AppName, @DriveLocation, @DefaultPath, @DefaultRetentionDays, @ModUser, @ModDate)";
            return sql;
        }
        /// <summary>
        /// Adds the parameter to the given command as well as returning the text, so it must
        /// receive the very command that will run the delete.
        /// </summary>
        private string GetDeleteSql(SqlCommand cmd, string appName)
        {
            cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
            string sql = "Delete From Archive Where AppName = @AppName";
            return sql;
        }
        private string GetDeleteSql(MySqlCommand cmd, string appName)
        {
            cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
            return "Delete From Archive Where AppName = @AppName";
        }
        private string GetUpdateSql()
        {
            string sql = @"Update Archive set DriveLocation = @DriveLocation,DefaultPath = @DefaultPath,DefaultRetentionDays = @DefaultRetentionDays,ModUser = @ModUser,ModDate = @ModDate Where AppName = @AppName";
            return sql;
        }
        /// <summary>
        /// Assigns db from Database.SB32Database() before querying; Write relies on this when it
        /// creates its command afterwards. Returns true only when the first result table has at
        /// least one row, and a result with no tables counts as not existing.
        /// </summary>
        private bool ArchiveExists()
        {
            db = Database.SB32Database();
            DataSet dataset;
            if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                MySqlDataAdapter adapter = new MySqlDataAdapter();
                adapter.SelectCommand = new MySqlCommand();
                adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = archiveData.AppName;
                dataset = db.GetDataSet(adapter, "Select AppName From Archive Where AppName = @AppName");
            }
            else
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = new SqlCommand();
                adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = archiveData.AppName;
                dataset = db.GetDataSet(adapter, "Select AppName From Archive Where AppName = @AppName");
            }
            if (dataset.Tables.Count == 0)
                return false;
            else
                if (dataset.Tables[0].Rows.Count > 0)
                return true;
            return false;
        }

        public bool IsNewArchive()
        {
            if (ArchiveExists())
                return false;
            else
                return true;
        }
        private string GetSql()
        {
            if (!IsNewArchive())
                return GetUpdateSql();
            else
                return GetInsertSql();
        }
        public static void Write(ArchiveData archiveData)
        {
            lock (typeLockObject)
            {
                ArchiveWriter archiveWriter = new ArchiveWriter(archiveData);
                if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    // IsNewArchive runs before the command is created because it is what assigns
                    // db. Its answer is kept in isNew so that the SQL chosen and the cache update
                    // rely on the same check.
                    bool isNew = archiveWriter.IsNewArchive();
                    MySqlCommand cmd = archiveWriter.db.MySql_Command();
                    cmd.CommandText = isNew ? archiveWriter.GetInsertSql() : archiveWriter.GetUpdateSql();
                    archiveWriter.AddParameters(cmd);
                    archiveWriter.Write(cmd);
                    // Instance(appName) first clears the cache and reloads it from the database,
                    // which now returns the newly inserted row; the following AddToList is then
                    // ignored because the key is already present.
                    if (isNew)
                        ArchiveListManager.Instance(archiveData.AppName).AddToList(archiveData);
                }
                else if (archiveWriter.IsNewArchive())
                {
                    // In this branch IsNewArchive, called in the condition above, has already
                    // assigned db.
                    SqlCommand cmd = archiveWriter.db.Command();
                    cmd.CommandText = archiveWriter.GetInsertSql();
                    archiveWriter.AddParameters(cmd);
                    archiveWriter.Write(cmd);
                    ArchiveListManager.Instance(archiveData.AppName).AddToList(archiveData);
                }
                else
                {
                    SqlCommand cmd = archiveWriter.db.Command();
                    cmd.CommandText = archiveWriter.GetUpdateSql();
                    archiveWriter.AddParameters(cmd);
                    // An update leaves the cached ArchiveData untouched, so the cache keeps its
                    // old values until the next Instance(appName) reload.
                    archiveWriter.Write(cmd);
                }
            }
        }
        public static void Delete(ArchiveData archiveData)
        {
            lock (typeLockObject)
            {
                ArchiveWriter archiveWriter = new ArchiveWriter(archiveData);
                if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = archiveWriter.db.MySql_Command();
                    // GetDeleteSql puts @AppName on this same command before the text is set.
                    cmd.CommandText = archiveWriter.GetDeleteSql(cmd, archiveData.AppName);
                    archiveWriter.Write(cmd);
                }
                else
                {
                    SqlCommand cmd = archiveWriter.db.Command();
                    cmd.CommandText = archiveWriter.GetDeleteSql(cmd, archiveData.AppName);
                    archiveWriter.Write(cmd);
                }
            }

        }
    }
}
