/*
 * Adds and removes rows of the UserRole table that match a domain, user and role name. Commands
 * are built in the form of the current provider and run through the TableWriter base. The static
 * Write selects for an existing row and inserts when none is found; otherwise it throws or does
 * nothing, depending on the add flag. The static Delete removes matching rows without checking
 * first. Both hold a static lock and build a private instance around the given data. SQL Server
 * and MySQL use named @ parameters, and OleDb uses positional ? markers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

using MySql.Data.MySqlClient;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
    public class UserRoleWriter : TableWriter
    {
        /// <summary>
        /// One lock for the whole type: within this process, one caller's check-then-insert
        /// finishes before another caller's check or delete begins.
        /// </summary>
        private static object typeLockObject = new Object();

        /// <summary>
        /// The row being written or deleted; the parameter builders read all four of its fields,
        /// and the existence check and delete read the three key names.
        /// </summary>
        private UserRoleData userRoleData;

        /// <summary>
        /// Private, so instances come only from the static Write and Delete; the base constructor
        /// has already set db when this body runs.
        /// </summary>
        private UserRoleWriter( UserRoleData userRoleData ) {
            this.userRoleData = userRoleData;
        }




        /// <summary>
        /// The sizes 32, 32, 40 and 32 match those used by the select and delete parameters for the
        /// same columns.
        /// </summary>
        private void AddParameters( SqlCommand cmd )
        {
            cmd.Parameters.Add( "@DomainName",    SqlDbType.VarChar,  32  ).Value = userRoleData.DomainName;
            cmd.Parameters.Add( "@UserName",      SqlDbType.VarChar,  32  ).Value = userRoleData.UserName;
            cmd.Parameters.Add( "@RoleName",      SqlDbType.VarChar,  40  ).Value = userRoleData.RoleName;
            cmd.Parameters.Add( "@ModUser",       SqlDbType.VarChar,  32  ).Value = userRoleData.ModUser;
            // ModDate is the local clock time when the parameters are built, not a value taken
            // from userRoleData.
            cmd.Parameters.Add( "@ModDate",       SqlDbType.DateTime      ).Value = System.DateTime.Now;

       }

        private void AddParameters( MySqlCommand cmd )
        {
            cmd.Parameters.Add( "@DomainName",  MySqlDbType.VarChar,32  ).Value = userRoleData.DomainName;
            cmd.Parameters.Add( "@UserName",    MySqlDbType.VarChar,32  ).Value = userRoleData.UserName;
            cmd.Parameters.Add( "@RoleName",    MySqlDbType.VarChar,40  ).Value = userRoleData.RoleName;
            cmd.Parameters.Add( "@ModUser",     MySqlDbType.VarChar,32  ).Value = userRoleData.ModUser;
            cmd.Parameters.Add( "@ModDate",     MySqlDbType.DateTime    ).Value = System.DateTime.Now;

       }

        private void AddParameters( OleDbCommand cmd )
        {
            // OleDb binds ? markers by position and ignores names, so this order must stay
            // DomainName, UserName, RoleName, ModUser, ModDate to match the column list in
            // GetInsertSql.
            cmd.Parameters.Add( "@DomainName",    OleDbType.VarChar,  32  ).Value = userRoleData.DomainName;
            cmd.Parameters.Add( "@UserName",      OleDbType.VarChar,  32  ).Value = userRoleData.UserName;
            cmd.Parameters.Add( "@RoleName",      OleDbType.VarChar,  40  ).Value = userRoleData.RoleName;
            cmd.Parameters.Add( "@ModUser",       OleDbType.VarChar,  32  ).Value = userRoleData.ModUser;
            cmd.Parameters.Add( "@ModDate",       OleDbType.Date          ).Value = System.DateTime.Now;

       }


        /// <summary>
        /// Builds a select on the three key columns in the provider's form, runs it through
        /// db.GetDataSet and reports whether the first table has a row; one match or several both
        /// count as existing.
        /// </summary>
        private bool UserRoleExists()
        {
            db = Database.SB32Database();
            string sql;
            DataSet ds;

            if ( Database.DatabaseProduct == DbmsName.SQLServer )
            {
                sql = @"Select UserName From UserRole Where DomainName = @DomainName and UserName = @UserName and RoleName = @RoleName";
                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = new SqlCommand();
                da.SelectCommand.Parameters.Add( "@DomainName",    SqlDbType.VarChar,  32  ).Value = userRoleData.DomainName;
                da.SelectCommand.Parameters.Add( "@UserName",      SqlDbType.VarChar,  32  ).Value = userRoleData.UserName;
                da.SelectCommand.Parameters.Add( "@RoleName",      SqlDbType.VarChar,  40  ).Value = userRoleData.RoleName;
                ds = db.GetDataSet( da, sql );
            }
            else if ( Database.DatabaseProduct == DbmsName.MySQL )
            {
                sql = @"Select UserName From UserRole Where DomainName = @DomainName and UserName = @UserName and RoleName = @RoleName";
                MySqlDataAdapter da = new MySqlDataAdapter();
                da.SelectCommand = new MySqlCommand();
                da.SelectCommand.Parameters.Add( "@DomainName",    MySqlDbType.VarChar,  32  ).Value = userRoleData.DomainName;
                da.SelectCommand.Parameters.Add( "@UserName",      MySqlDbType.VarChar,  32  ).Value = userRoleData.UserName;
                da.SelectCommand.Parameters.Add( "@RoleName",      MySqlDbType.VarChar,  40  ).Value = userRoleData.RoleName;
                ds = db.GetDataSet( da, sql );
            }
            else
            {
                // OleDb form: the three ? markers are filled in the order the parameters are added
                // below.
                sql = @"Select UserName From UserRole Where DomainName = ? and UserName = ? and RoleName = ?";
                OleDbDataAdapter da = new OleDbDataAdapter();
                da.SelectCommand = new OleDbCommand();
                da.SelectCommand.Parameters.Add( "@DomainName",    OleDbType.VarChar,  32  ).Value = userRoleData.DomainName;
                da.SelectCommand.Parameters.Add( "@UserName",      OleDbType.VarChar,  32  ).Value = userRoleData.UserName;
                da.SelectCommand.Parameters.Add( "@RoleName",      OleDbType.VarChar,  40  ).Value = userRoleData.RoleName;
                ds = db.GetDataSet( da, sql );
            }


            return (( ds.Tables[0].Rows.Count ) > 0 );

        }

        public bool IsNewUserRole() {
            return !UserRoleExists();
        }

        private string GetSql() 	{
			return GetInsertSql( );
		}

		/// <summary>
		/// SQL Server and MySQL share the @-named text, and every other product gets positional
		/// markers.
		/// </summary>
		private string GetInsertSql()
        {
            if ( Database.DatabaseProduct == DbmsName.SQLServer ||
                 Database.DatabaseProduct == DbmsName.MySQL )
            {
                return ("Insert into UserRole(DomainName, UserName, RoleName, ModUser, ModDate)\tValues (@DomainName, @UserName, @RoleName, @ModUser, @ModDate)" );
            }

			return "Insert into UserRole(DomainName, UserName, RoleName, ModUser, ModDate)\tValues (?, ?, ?, ?, ?)";
		}

        /// <summary>
        /// Adds the three key parameters to cmd and returns the text for the caller to assign to
        /// CommandText. ModUser and ModDate take no part, so every row with the same domain, user
        /// and role is removed.
        /// </summary>
        private string GetDeleteSql( SqlCommand cmd, UserRoleData userRoleData )
        {
            cmd.Parameters.Add( "@DomainName",    SqlDbType.VarChar,  32  ).Value = userRoleData.DomainName;
            cmd.Parameters.Add( "@UserName",      SqlDbType.VarChar,  32  ).Value = userRoleData.UserName;
            cmd.Parameters.Add( "@RoleName",      SqlDbType.VarChar,  40  ).Value = userRoleData.RoleName;

            return "Delete From UserRole Where DomainName = @DomainName and UserName = @UserName and RoleName = @RoleName";
        }

        private string GetDeleteSql( MySqlCommand cmd, UserRoleData userRoleData )
        {
            cmd.Parameters.Add( "@DomainName",          MySqlDbType.VarChar,32  ).Value = userRoleData.DomainName;
            cmd.Parameters.Add( "@UserName",            MySqlDbType.VarChar,32  ).Value = userRoleData.UserName;
            cmd.Parameters.Add( "@RoleName",            MySqlDbType.VarChar,40  ).Value = userRoleData.RoleName;

            return "Delete From UserRole Where DomainName = @DomainName and UserName = @UserName and RoleName = @RoleName";

        }

        private string GetDeleteSql( OleDbCommand cmd, UserRoleData userRoleData )
        {
            cmd.Parameters.Add( "@DomainName",    OleDbType.VarChar,  32  ).Value = userRoleData.DomainName;
            cmd.Parameters.Add( "@UserName",      OleDbType.VarChar,  32  ).Value = userRoleData.UserName;
            cmd.Parameters.Add( "@RoleName",      OleDbType.VarChar,  40  ).Value = userRoleData.RoleName;

            return "Delete From UserRole Where DomainName = ? and UserName = ? and RoleName = ?";
        }


        /// <summary>
        /// If no row exists, one is inserted whatever add is. If a row exists and add is true, an
        /// ApplicationException carrying Msg.GetMsg(21, UserName) is thrown. If a row exists and
        /// add is false, the call returns without writing.
        /// </summary>
        public static void Write( UserRoleData userRoleData, bool add )
        {
            lock ( typeLockObject )
            {
		        UserRoleWriter writer = new UserRoleWriter( userRoleData );


                // The existence check and the insert run on separate connections; only the type
                // lock keeps other calls in this process from running between them.
                if ( writer.IsNewUserRole() )
                {
                    if ( Database.DatabaseProduct == DbmsName.SQLServer )
                    {
                        SqlCommand cmd = writer.db.Command( writer.GetInsertSql() );
                        writer.AddParameters( cmd );
                        // Goes through TableWriter.Write(SqlCommand): a single attempt in its own
                        // transaction, rolled back on any exception, with no retry.
                        writer.Write(cmd);
                    }
                    else if ( Database.DatabaseProduct == DbmsName.MySQL )
                    {
                        MySqlCommand cmd = writer.db.MySql_Command( writer.GetInsertSql() );
                        writer.AddParameters( cmd );
                        writer.Write(cmd);
                    }
                    else
                    {
                        OleDbCommand cmd = writer.db.OleCommand( writer.GetInsertSql() );
                        writer.AddParameters( cmd );
                        writer.Write(cmd);
                    }
                }
                else if ( add )
                {
                    throw new ApplicationException(Msg.GetMsg(21,  userRoleData.UserName) );
                }

            }
        }

        /// <summary>
        /// No existence check is made; deleting a row that is not there simply affects no rows.
        /// </summary>
        public static void Delete( UserRoleData userRoleData )
        {
            lock ( typeLockObject )
            {
		        UserRoleWriter writer = new UserRoleWriter( userRoleData );

                if ( Database.DatabaseProduct == DbmsName.SQLServer )
                {
                    SqlCommand cmd = writer.db.Command();
                    // GetDeleteSql fills the parameters on cmd, and its returned text becomes the
                    // command text; the command is then written once.
                    cmd.CommandText = writer.GetDeleteSql( cmd, userRoleData );
                    writer.Write(cmd);

                }
                else if ( Database.DatabaseProduct == DbmsName.MySQL )
                {
                    MySqlCommand cmd = writer.db.MySql_Command();
                    cmd.CommandText = writer.GetDeleteSql( cmd, userRoleData );
                    writer.Write(cmd);

                }
                else
                {
                    OleDbCommand cmd = writer.db.OleCommand();
                    cmd.CommandText = writer.GetDeleteSql( cmd, userRoleData );
                    writer.Write(cmd);
                }

            }
        }

    }
}
