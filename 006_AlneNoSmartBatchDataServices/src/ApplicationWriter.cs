/*
 * Inserts, updates and deletes rows of the Application table, and on delete also clears every
 * listed table keyed by the application name. Write takes a static lock and checks whether the
 * name already exists. It then sends either the insert or the update text with values bound for
 * SQL Server, MySQL or, positionally, OLE DB. Delete builds one batch of delete statements and
 * binds the name once for the named dialects or once per marker for OLE DB. Each private writer
 * wraps one ApplicationData, and the existence check also sets the inherited db handle that Write
 * then builds its command from.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using System.Text;

namespace AlneNo.SmartBatch.DataServices
{
    public class ApplicationWriter : TableWriter
    {
        private ApplicationData appData;		
        /// <summary>
        /// Static lock object shared by every Write and Delete, so application writes within one
        /// process run one at a time.
        /// </summary>
        private static object typeLockObject = new Object();
		
        /// <summary>
        /// The only constructor, so writers are created only inside the static Write and Delete.
        /// </summary>
        private ApplicationWriter(ApplicationData appData)
        {
            this.appData = appData;
        }

        /// <summary>
        /// Six markers in column order; the OLE DB form relies on AddParametersOle adding values in
        /// exactly that order, and a tab separates the column list from the VALUES clause.
        /// </summary>
        private string GetInsertSql()
        {
            string sql;

            if (Database.DatabaseProduct == DbmsName.SQLServer ||
                Database.DatabaseProduct == DbmsName.MySQL)
            {
                sql = "Insert into Application(Name, Description, ArchiveLocation, CustomOptions, ModUser, ModDate)\t" +
                      "Values (@Name, @Description, @ArchiveLocation, @CustomOptions, @ModUser, @ModDate)";
            }
            else
            {
                sql = "Insert into Application(Name, Description, ArchiveLocation, CustomOptions, ModUser, ModDate)\t" +
                      "Values (?, ?, ?, ?, ?, ?)";
            }
            
            return sql;
        }

        private void AddParameters(SqlCommand cmd)
        {
            cmd.Parameters.Add("@Name",SqlDbType.VarChar, 32).Value = appData.AppName;
            cmd.Parameters.Add("@Description",SqlDbType.VarChar, 64).Value = appData.Description;
            cmd.Parameters.Add("@ArchiveLocation",SqlDbType.VarChar, 255).Value = appData.ArchiveLocation;
            cmd.Parameters.Add("@CustomOptions", SqlDbType.BigInt).Value = appData.CustomOptions;
            cmd.Parameters.Add("@ModUser",SqlDbType.VarChar, 32).Value = appData.ModUser;
            cmd.Parameters.Add("@ModDate",SqlDbType.DateTime).Value = DateTime.Now;
        }

        private void AddParameters(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@Name",MySqlDbType.VarChar, 32).Value = appData.AppName;
            cmd.Parameters.Add("@Description",MySqlDbType.VarChar, 64).Value = appData.Description;
            cmd.Parameters.Add("@ArchiveLocation",MySqlDbType.VarChar, 255).Value = appData.ArchiveLocation;
            cmd.Parameters.Add("@CustomOptions", MySqlDbType.Int32).Value = appData.CustomOptions;
            cmd.Parameters.Add("@ModUser",MySqlDbType.VarChar, 32).Value = appData.ModUser;
            cmd.Parameters.Add("@ModDate",MySqlDbType.DateTime).Value = DateTime.Now;
        }

        /// <summary>
        /// Adds six values in column order, which fills the insert completely but leaves the
        /// update's final WHERE marker for the caller to add.
        /// </summary>
        private void AddParametersOle(OleDbCommand cmd)
        {
            cmd.Parameters.Add("@Name",OleDbType.VarChar, 32).Value = appData.AppName;
            cmd.Parameters.Add("@Description",OleDbType.VarChar, 64).Value = appData.Description;
            cmd.Parameters.Add("@ArchiveLocation",OleDbType.VarChar, 255).Value = appData.ArchiveLocation;
            cmd.Parameters.Add("@CustomOptions", OleDbType.BigInt).Value = appData.CustomOptions;
            cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = appData.ModUser;
            cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;
        }

        /// <summary>
        /// Builds one batch of 24 delete statements, one per table, each filtered on the same
        /// application name, starting with the Application row itself.
        /// </summary>
        private string DeleteSql()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("Delete From Application Where Name = @AppName;");
            sql.Append("Delete From Alert Where AppName = @AppName;");
            sql.Append("Delete From AlertOperList Where AppName = @AppName;");
            sql.Append("Delete From Calendar Where AppName = @AppName;");
            sql.Append("Delete From ComputerGroup Where AppName = @AppName;");
            sql.Append("Delete From Depend Where AppName = @AppName;");
            sql.Append("Delete From Job Where AppName = @AppName;");
            sql.Append("Delete From JobStep Where AppName = @AppName;");
            sql.Append("Delete From Operation Where AppName = @AppName;");
            sql.Append("Delete From Operator Where AppName = @AppName;");
            sql.Append("Delete From Param Where AppName = @AppName;");
            sql.Append("Delete From ParamGroup Where AppName = @AppName;");
            sql.Append("Delete From ParamGroupParam Where AppName = @AppName;");
            sql.Append("Delete From Runbook Where AppName = @AppName;");
            sql.Append("Delete From SchedSpecificDates Where AppName = @AppName;");
            sql.Append("Delete From SchedSpecificTime Where AppName = @AppName;");
            sql.Append("Delete From Schedule Where AppName = @AppName;");
            sql.Append("Delete From Step Where AppName = @AppName;");
            sql.Append("Delete From StepOper Where AppName = @AppName;");
            sql.Append("Delete From UserObjectAccess Where AppName = @AppName;");
            sql.Append("Delete From ESQueue Where AppName = @AppName;");
            sql.Append("Delete From RAQueue Where AppName = @AppName;");
            sql.Append("Delete From History Where AppName = @AppName;");
            sql.Append("Delete From Notification Where AppName = @AppName;");

            if (Database.DatabaseProduct == DbmsName.SQLServer ||
                Database.DatabaseProduct == DbmsName.MySQL)
            {
                return sql.ToString();
            }
            else
            {
                // For OLE DB each of the many markers binds positionally, so the batch needs
                // one value per marker, which GetDeleteSql adds.
                return sql.ToString().Replace("@AppName", "?");
            }
        }

        private string GetDeleteSql(SqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName",SqlDbType.VarChar, 32).Value = appData.AppName;
            return DeleteSql();
        
        }

        private string GetDeleteSql(MySqlCommand cmd)
        {
            cmd.Parameters.Add("@AppName",MySqlDbType.VarChar, 32).Value = appData.AppName;
            return DeleteSql();
        }
        
        /// <summary>
        /// Adds one value per ? character found in the batch, so 24 statements give 24 identical
        /// parameters; any other ? in the text would also be counted, so the text may hold none
        /// besides markers.
        /// </summary>
        private string GetDeleteSql(OleDbCommand cmd)
        {
            string sql = DeleteSql();
            foreach (char c in sql)
            {
                if (c == '?')
                {
                    cmd.Parameters.Add("@AppName",OleDbType.VarChar, 32).Value = appData.AppName;
                }
            }
            return sql;
        }

        private string GetUpdateSql()
        {
            string sql;

            if (Database.DatabaseProduct == DbmsName.SQLServer ||
                Database.DatabaseProduct == DbmsName.MySQL)
            {
                sql = "Update Application set Name = @Name," +
                      "Description = @Description," +
                      "ArchiveLocation = @ArchiveLocation," +
                      "CustomOptions = @CustomOptions," +
                      "ModUser = @ModUser," +
                      "ModDate = @ModDate " +
                      "Where Name = @Name";
            }
            else
            {
                sql = "Update Application set Name = ?," + 
                      "Description = ?," + 
                      "ArchiveLocation = ?," +
                      "CustomOptions = ?," +
                      "ModUser = ?," +
                      "ModDate = ? " +
                      "Where Name = ?";	
            }

            return sql;
        }		


        /// <summary>
        /// Checks for an existing row by name using an adapter of the product's type; a result
        /// without tables counts as not found.
        /// </summary>
        private bool AppExists()
        {
            if (Database.DatabaseProduct == DbmsName.SQLServer)
            {
                // Write calls IsNewApplication before creating its command, so the command is
                // built from the db assigned here.
                db = Database.SB32Database();
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = new SqlCommand();
                da.SelectCommand.Parameters.Add("@AppName",
                    SqlDbType.VarChar, 32).Value = appData.AppName;
                DataSet ds = db.GetDataSet(da, "Select Name From Application Where Name = @AppName");

                if (ds.Tables.Count == 0)
                {
                    return false;
                }

                return ds.Tables[0].Rows.Count > 0;
            }
            else if (Database.DatabaseProduct == DbmsName.MySQL)
            {
                db = Database.SB32Database();
                MySqlDataAdapter da = new MySqlDataAdapter();
                da.SelectCommand = new MySqlCommand();
                da.SelectCommand.Parameters.Add("@AppName",
                    MySqlDbType.VarChar, 32).Value = appData.AppName;
                DataSet ds = db.GetDataSet(da, "Select Name From Application Where Name = @AppName");

                if (ds.Tables.Count == 0)
                {
                    return false;
                }

                return ds.Tables[0].Rows.Count > 0;
            }
            else
            {
                db = Database.SB32Database();
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = new OleDbCommand();
                da.SelectCommand.Parameters.Add("@AppName",
                    OleDbType.VarChar, 32).Value = appData.AppName;
                System.Data.DataSet dataSet = db.GetDataSet(da, "Select Name From Application Where Name = ?");

                if (dataSet.Tables.Count == 0)
                {
                    return false;
                }

                return dataSet.Tables[0].Rows.Count > 0;
            }
        }
        
        public bool IsNewApplication()
        {
            if (AppExists())
            {
                return false;
            }
            
            return true;
        }
		
        /// <summary>
        /// Insert for a new name, update otherwise, at the cost of one existence query per call.
        /// </summary>
        private string GetSql()
        {
            if (IsNewApplication())
            {
                return GetInsertSql();
            }
            else
            {
                return GetUpdateSql();
            }
        }
        
        /// <summary>
        /// Adds or updates one application; the existence check and the write are two separate
        /// round trips, both inside the same lock.
        /// </summary>
        public static void Write(ApplicationData appData)
        {
            lock(typeLockObject)
            {
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlCommand cmd = null;
                    ApplicationWriter appWriter = new ApplicationWriter(appData);

                    if (appWriter.IsNewApplication())
                    {
                        cmd = appWriter.db.Command(appWriter.GetInsertSql());
                        appWriter.AddParameters(cmd);
                        appWriter.Write(cmd);
                    }
                    else
                    {
                        cmd = appWriter.db.Command(appWriter.GetUpdateSql());
                        appWriter.AddParameters(cmd);
                        appWriter.Write(cmd);
                    }
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = null;
                    ApplicationWriter appWriter = new ApplicationWriter(appData);

                    if (appWriter.IsNewApplication())
                    {
                        cmd = appWriter.db.MySql_Command(appWriter.GetInsertSql());
                        appWriter.AddParameters(cmd);
                        appWriter.Write(cmd);
                    }
                    else
                    {
                        cmd = appWriter.db.MySql_Command(appWriter.GetUpdateSql());
                        appWriter.AddParameters(cmd);
                        appWriter.Write(cmd);
                    }
                }
                else
                {
                    OleDbCommand cmd = null;
                    ApplicationWriter appWriter = new ApplicationWriter(appData);

                    if (appWriter.IsNewApplication())
                    {
                        cmd = appWriter.db.OleCommand(appWriter.GetInsertSql());
                        appWriter.AddParametersOle(cmd);
                        appWriter.Write(cmd);
                    }
                    else
                    {
                        cmd = appWriter.db.OleCommand(appWriter.GetUpdateSql());
                        appWriter.AddParametersOle(cmd);
                        // Supplies the seventh value, for the WHERE clause, since AddParametersOle
                        // covers only the six SET markers.
                        cmd.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = appData.AppName;
                        appWriter.Write(cmd);
                    }
                }
            }
        }
   
        /// <summary>
        /// Removes the application together with its rows in every other listed table in one
        /// command, under the same lock as Write.
        /// </summary>
        public static void Delete(ApplicationData appData)
        {
            lock(typeLockObject)
            {
                ApplicationWriter appWriter = new ApplicationWriter(appData);
                
                if (Database.DatabaseProduct == DbmsName.SQLServer)
                {
                    SqlCommand cmd = appWriter.db.Command();
                    // GetDeleteSql first adds the parameters to this empty command, then returns
                    // the text assigned as CommandText.
                    cmd.CommandText = appWriter.GetDeleteSql(cmd);
                    appWriter.Write(cmd);
                }
                else if (Database.DatabaseProduct == DbmsName.MySQL)
                {
                    MySqlCommand cmd = appWriter.db.MySql_Command();
                    cmd.CommandText = appWriter.GetDeleteSql(cmd);
                    appWriter.Write(cmd);
                }
                else
                {
                    OleDbCommand cmd = appWriter.db.OleCommand();
                    cmd.CommandText = appWriter.GetDeleteSql(cmd);
                    appWriter.Write(cmd);
                }
            }
        }
    }
}
