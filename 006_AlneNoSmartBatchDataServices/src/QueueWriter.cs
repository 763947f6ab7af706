/**************************************************************/
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.IO;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

/**************************************************************/
namespace AlneNo.SmartBatch.DataServices {
/**************************************************************/
public class QueueWriter : TableWriter {

   /// <summary>
   /// Row values (AppName, ComputerName, ModUser, Id) read by the SQL builders and parameter
   /// methods; the constructor sets it once.
   /// </summary>
   QueueData queueData;
   /// <summary>
   /// Payload stored in the Object column; every delete path passes null here, and those paths
   /// never call AddParameters.
   /// </summary>
   MemoryStream msResponseData;

   /// <summary>
   /// Static, so all instances share it: only Write and Delete lock on it, so at most one of those
   /// two runs at a time in the process, while DeleteRAEntries and the two DeleteAll methods run
   /// without it.
   /// </summary>
   static object typeLockObject = new Object();

   #region Constructor

    /**************************************************************/
    private QueueWriter(QueueData queueData, MemoryStream msResponseData) {

       //
       // Constructor - Initialize object.
       //
       this.queueData = queueData;
       this.msResponseData = msResponseData;
   }

   #endregion

   #region Insert SQL Generator

    /**************************************************************/
    private string GetInsertSql() {

       string sql;

       // SQL Server and MySQL bind parameters by name, so both use @ placeholders; the other
       // branches use positional ? markers, which OleDb fills in the order AddParameters adds
       // them.
       if ((Database.DatabaseProduct == DbmsName.SQLServer) || (Database.DatabaseProduct == DbmsName.MySQL)) {

         sql = "Insert Into RAQueue(CreateDate, AppName, ComputerName, Object, ModUser, ModDate) " +
         "Values (@CreateDate, @AppName,@ComputerName, @Object, @ModUser, @ModDate)";

      } else if (Database.DatabaseProduct == DbmsName.Oracle) {

         // Oracle takes ID from raqueue_seq.nextval inside the statement, so six markers still
         // match the six parameters AddParameters adds.
         sql = "Insert Into RAQueue(ID, CreateDate, AppName, ComputerName, [Object], ModUser, ModDate) " +
         "Values (raqueue_seq.nextval, ?, ?, ?, ?, ?, ?)";

      } else { // access.

         // Any product other than SQL Server, MySQL and Oracle lands here, and ID is left out of
         // the column list.
         sql = "Insert Into RAQueue(CreateDate, AppName, ComputerName, [Object], ModUser, ModDate) " +
         "Values (?, ?, ?, ?, ?, ?)";

      }

       return sql;
   }

   #endregion

   #region Delete SQL Generator

    /**************************************************************/
    private string GetDeleteSql(SqlCommand cmd, int id) {

       // The parameter goes onto the passed-in command and only the text is returned; the caller
       // assigns that text to the same command's CommandText before executing it.
       cmd.Parameters.Add("@Id", SqlDbType.Int).Value = id;
       string sql = "Delete From ESQueue Where Id = @Id";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSql(MySqlCommand cmd, int id) {

       cmd.Parameters.Add("@Id", MySqlDbType.Int32).Value = id;
       string sql = "Delete From ESQueue Where Id = @Id";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSql(OleDbCommand cmd, int id) {

       // OleDb binds the ? marker by position, so the name @Id is only a label.
       cmd.Parameters.Add("@Id", OleDbType.Integer).Value = id;
       string sql = "Delete From ESQueue Where Id = ?";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlRA(SqlCommand cmd, string appName, string computerName) {

       // Both values are taken from the queueData field set in the constructor.
       cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar, 32).Value = queueData.ComputerName;
       // Removes every RAQueue row for this application and computer pair.
       string sql = "Delete From RAQueue Where AppName = @AppName and ComputerName = @ComputerName";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlRA(MySqlCommand cmd, string appName, string computerName) {

       cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", MySqlDbType.VarChar, 32).Value = queueData.ComputerName;
       string sql = "Delete From RAQueue Where AppName = @AppName and ComputerName = @ComputerName";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlRA(OleDbCommand cmd, string appName, string computerName) {

       // Add order AppName then ComputerName matches the order of the two ? markers.
       cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", OleDbType.VarChar, 32).Value = queueData.ComputerName;
       string sql = "Delete From RAQueue Where AppName = ? and ComputerName = ?";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlES(SqlCommand cmd, string appName, string computerName) {

       cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar, 32).Value = queueData.ComputerName;
       // Same filter as the RAQueue delete, applied to ESQueue.
       string sql = "Delete From ESQueue Where AppName = @AppName and ComputerName = @ComputerName";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlES(MySqlCommand cmd, string appName, string computerName) {

       cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", MySqlDbType.VarChar, 32).Value = queueData.ComputerName;
       string sql = "Delete From ESQueue Where AppName = @AppName and ComputerName = @ComputerName";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlES(OleDbCommand cmd, string appName, string computerName) {

       cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", OleDbType.VarChar, 32).Value = queueData.ComputerName;
       string sql = "Delete From ESQueue Where AppName = ? and ComputerName = ?";

       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlESAll() {

       // No WHERE clause: this empties the whole table, so no parameters are needed.
       string sql = "Delete From ESQueue";
       return sql;
   }

    /**************************************************************/
    private string GetDeleteSqlRAAll() {

       string sql = "Delete From RAQueue";
       return sql;
   }

   #endregion

   #region Add Parameters

    /**************************************************************/
    private void AddParameters(SqlCommand cmd) {

       // CreateDate and ModDate each call DateTime.Now separately, so the two stored times can
       // differ by a few ticks; the string parameters are declared with size 32.
       cmd.Parameters.Add("@CreateDate", SqlDbType.DateTime).Value = DateTime.Now;
       cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", SqlDbType.VarChar, 32).Value = queueData.ComputerName;
       // Size is the stream length, and Convert.ToInt32 throws OverflowException past int.MaxValue
       // bytes; ToArray copies the whole buffer regardless of Position, so a 1500-byte stream
       // stores 1500 bytes.
       cmd.Parameters.Add("@Object", SqlDbType.VarBinary, Convert.ToInt32(msResponseData.Length)).Value = msResponseData.ToArray();
       cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = queueData.ModUser;
       cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;
   }

    /**************************************************************/
    private void AddParameters(MySqlCommand cmd) {

       cmd.Parameters.Add("@CreateDate", MySqlDbType.DateTime).Value = DateTime.Now;
       cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", MySqlDbType.VarChar, 32).Value = queueData.ComputerName;
       // Same values and order as the SQL Server version, using MySQL types.
       cmd.Parameters.Add("@Object", MySqlDbType.VarBinary, Convert.ToInt32(msResponseData.Length)).Value = msResponseData.ToArray();
       cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = queueData.ModUser;
       cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.Now;
   }

    /**************************************************************/
    private void AddParameters(OleDbCommand cmd) {

       // The ID is automatic (Oracle's from the sequence), so no marker takes it.
       cmd.Parameters.Add("@CreateDate", OleDbType.Date).Value = DateTime.Now;
       // The add order here is the binding order for the ? markers in GetInsertSql: CreateDate,
       // AppName, ComputerName, Object, ModUser, ModDate; reordering these lines shifts values
       // into the wrong columns.
       cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = queueData.AppName;
       cmd.Parameters.Add("@ComputerName", OleDbType.VarChar, 32).Value = queueData.ComputerName;
       cmd.Parameters.Add("@Object", OleDbType.VarBinary, Convert.ToInt32(msResponseData.Length)).Value = msResponseData.ToArray();
       cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = queueData.ModUser;
       cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;
   }

   #endregion

   #region Write RAQueue

    /**************************************************************/
    public static void Write(QueueData queueData, MemoryStream msResponseData) {

        // Building, parameterizing and executing all happen inside the lock, so concurrent Write
        // calls from different threads insert one at a time.
        lock (typeLockObject) {

            QueueWriter qw = new QueueWriter(queueData, msResponseData);

            // db must be assigned before the command factories below, which are called on it.
            qw.db = Database.SB32Database();

            // This check mirrors GetInsertSql: Oracle and Access both take the OleDb branch, each
            // with its own statement text.
            if (Database.DatabaseProduct == DbmsName.SQLServer) {

                SqlCommand cmd = null;
                // The command is created with the insert text, parameters are attached, and it is
                // then passed to the inherited Write.
                cmd = qw.db.Command(qw.GetInsertSql());
                qw.AddParameters(cmd);
                qw.Write(cmd);

            } else if (Database.DatabaseProduct == DbmsName.MySQL) {

                MySqlCommand cmd = null;
                cmd = qw.db.MySql_Command(qw.GetInsertSql());
                qw.AddParameters(cmd);
                qw.Write(cmd);

            } else {

                OleDbCommand cmd = null;
                cmd = qw.db.OleCommand(qw.GetInsertSql());
                qw.AddParameters(cmd);
                qw.Write(cmd);

            }
        }
   }

   #endregion

   #region Dele ESQueue

    /**************************************************************/
    public static void Delete(QueueData queueData) {

        lock (typeLockObject) {

            // A delete needs no payload, so the stream is null.
            QueueWriter qw = new QueueWriter(queueData, null);

            if (Database.DatabaseProduct == DbmsName.SQLServer) {

                // The command starts without text; GetDeleteSql adds @Id and returns the text,
                // which is then assigned.
                SqlCommand cmd = qw.db.Command();
                // Removes the ESQueue row whose Id equals queueData.Id.
                cmd.CommandText = qw.GetDeleteSql(cmd, queueData.Id);
                qw.Write(cmd);

            } else if (Database.DatabaseProduct == DbmsName.MySQL) {

                MySqlCommand cmd = qw.db.MySql_Command();
                cmd.CommandText = qw.GetDeleteSql(cmd, queueData.Id);
                qw.Write(cmd);

            } else {

                OleDbCommand cmd = qw.db.OleCommand();
                cmd.CommandText = qw.GetDeleteSql(cmd, queueData.Id);
                qw.Write(cmd);
            }
        }
   }
    /**************************************************************/
    public static void DeleteESEntriesAll() {

       // A blank QueueData satisfies the constructor; the unparameterized statement reads nothing
       // from it.
       QueueData queueData = new QueueData();
       QueueWriter qw = new QueueWriter(queueData, null);

       qw.db = Database.SB32Database();
       // This Write overload takes the SQL text itself, with no command or parameters.
       qw.Write(qw.GetDeleteSqlESAll());
   }

    /**************************************************************/
    public static void DeleteRAEntriesAll() {

       QueueData queueData = new QueueData();
       QueueWriter qw = new QueueWriter(queueData, null);

       qw.db = Database.SB32Database();
       // Same pattern as DeleteESEntriesAll, but every RAQueue row is removed.
       qw.Write(qw.GetDeleteSqlRAAll());
   }

   #endregion

   #region Delete RAEntries

    /**************************************************************/
    public static void DeleteRAEntries(QueueData queueData) {

       // Clears both queues for one application and computer: RAQueue first, then ESQueue, as two
       // separate Write calls.
       QueueWriter qw = new QueueWriter(queueData, null);

       qw.db = Database.SB32Database();

       if (Database.DatabaseProduct == DbmsName.SQLServer) {

          SqlCommand cmd = qw.db.Command();
          cmd.CommandText = qw.GetDeleteSqlRA(cmd, queueData.AppName, queueData.ComputerName);
          qw.Write(cmd);

          // Now the ESQueue.

          cmd = qw.db.Command();
          // A fresh command is used because the first one already holds @AppName and
          // @ComputerName, and the ES builder adds both again.
          cmd.CommandText = qw.GetDeleteSqlES(cmd, queueData.AppName, queueData.ComputerName);
          qw.Write(cmd);

       } else if (Database.DatabaseProduct == DbmsName.MySQL) {

          MySqlCommand cmd = qw.db.MySql_Command();
          cmd.CommandText = qw.GetDeleteSqlRA(cmd, queueData.AppName, queueData.ComputerName);
          qw.Write(cmd);

          // Now the ESQueue.

          cmd = qw.db.MySql_Command();
          cmd.CommandText = qw.GetDeleteSqlES(cmd, queueData.AppName, queueData.ComputerName);
          qw.Write(cmd);

       } else {

          OleDbCommand cmd = qw.db.OleCommand();
          cmd.CommandText = qw.GetDeleteSqlRA(cmd, queueData.AppName, queueData.ComputerName);
          qw.Write(cmd);

          // Now the ESQueue.

          cmd = qw.db.OleCommand();
          // Same two-step order on the OleDb path, with positional markers.
          cmd.CommandText = qw.GetDeleteSqlES(cmd, queueData.AppName, queueData.ComputerName);
          qw.Write(cmd);
      }
   }

   #endregion
}
}
