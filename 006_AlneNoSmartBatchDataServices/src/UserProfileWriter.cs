/*
 * Persists one UserProfile row, keyed by AppName, DomainName, Account and Type, to SQL Server, to
 * MySQL or, for any other product, through OLE DB. Write and Delete are the static entry points.
 * Each builds a private writer around the data and picks the provider from
 * Database.DatabaseProduct. It then builds SQL text and a matching command, binds the profile's
 * fields and hands the command to the inherited Write. Write first runs an existence query to
 * choose between insert and update. Both entry points hold one static lock, so within a process
 * only one profile write or delete runs at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// UserProfileWriter manages UserProfile data persistence.
	/// </summary>
	public class UserProfileWriter : TableWriter
	{
		/// <summary>
		/// Profile whose fields every AddParameters overload and query method binds; the
		/// constructor sets it once.
		/// </summary>
		private Data.UserProfileData userProfileData;

		/// <summary>
		/// Shared by Write and Delete, so the existence check and the insert or update that follows
		/// it run as one step for all callers in this process; without it two threads could both
		/// find a profile new and both insert it.
		/// </summary>
		private static object typeLockObject = new object(); 

		/// <summary>
		/// The only constructor is private.
		/// Call Write to create and use an object of this type,
		/// for example:
		/// <code>
		/// UserProfileWriter.Write(userProfileData, add);
		/// </code>
		/// </summary>
		private UserProfileWriter(Data.UserProfileData userProfileData)
		{
			this.userProfileData = userProfileData;
		}

		/// <summary>
		/// Binds all eleven columns in the order the insert and update texts list them; AccountType
		/// is an enum cast to int for the SmallInt column.
		/// </summary>
		private void AddParameters(SqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = userProfileData.AppName; 
			cmd.Parameters.Add("@DomainName", SqlDbType.VarChar, 32).Value = userProfileData.DomainName; 
			cmd.Parameters.Add("@Account", SqlDbType.VarChar, 32).Value = userProfileData.Account; 

			cmd.Parameters.Add("@Type", SqlDbType.SmallInt).Value = (int)userProfileData.AccountType; 

			cmd.Parameters.Add("@Password", SqlDbType.VarChar, 64).Value = userProfileData.Password; 
			cmd.Parameters.Add("@UserFlags", SqlDbType.SmallInt).Value = userProfileData.UserFlags; 
			cmd.Parameters.Add("@EditConfirm", SqlDbType.SmallInt).Value = userProfileData.EditConfirm; 
			cmd.Parameters.Add("@ForeColor", SqlDbType.Int).Value = userProfileData.ForeColor; 
			cmd.Parameters.Add("@BackAltColor", SqlDbType.Int).Value = userProfileData.BackAltColor; 
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = userProfileData.ModUser; 
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = userProfileData.ModDate; 
		}


		/// <summary>
		/// Same eleven parameters in the same order as the SQL Server overload, with MySQL types:
		/// Int16 for the small fields and Int32 for the two colour values.
		/// </summary>
		private void AddParameters(MySqlCommand cmd)
		{
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = userProfileData.AppName; 
			cmd.Parameters.Add("@DomainName", MySqlDbType.VarChar, 32).Value = userProfileData.DomainName; 
			cmd.Parameters.Add("@Account", MySqlDbType.VarChar, 32).Value = userProfileData.Account; 

			cmd.Parameters.Add("@Type", MySqlDbType.Int16).Value = (int)userProfileData.AccountType; 

			cmd.Parameters.Add("@Password", MySqlDbType.VarChar, 64).Value = userProfileData.Password; 
			cmd.Parameters.Add("@UserFlags", MySqlDbType.Int16).Value = userProfileData.UserFlags; 
			cmd.Parameters.Add("@EditConfirm", MySqlDbType.Int16).Value = userProfileData.EditConfirm; 
			cmd.Parameters.Add("@ForeColor", MySqlDbType.Int32).Value = userProfileData.ForeColor; 
			cmd.Parameters.Add("@BackAltColor", MySqlDbType.Int32).Value = userProfileData.BackAltColor; 
			cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = userProfileData.ModUser; 
			cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = userProfileData.ModDate; 
		}

		/// <summary>
		/// OLE DB binds by position rather than by name, so this order must follow the question
		/// marks in GetInsertSql and the first eleven in GetUpdateSql; the names serve only as
		/// labels.
		/// </summary>
		private void AddParameters(OleDbCommand cmd)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = userProfileData.AppName; 
			cmd.Parameters.Add("@DomainName", OleDbType.VarChar, 32).Value = userProfileData.DomainName; 
			cmd.Parameters.Add("@Account", OleDbType.VarChar, 32).Value = userProfileData.Account; 

			cmd.Parameters.Add("@Type", OleDbType.SmallInt).Value = (int)userProfileData.AccountType; 

			cmd.Parameters.Add("@Password", OleDbType.VarChar, 64).Value = userProfileData.Password; 
			cmd.Parameters.Add("@UserFlags", OleDbType.SmallInt).Value = userProfileData.UserFlags; 
			cmd.Parameters.Add("@EditConfirm", OleDbType.SmallInt).Value = userProfileData.EditConfirm; 
			cmd.Parameters.Add("@ForeColor", OleDbType.Integer).Value = userProfileData.ForeColor; 
			cmd.Parameters.Add("@BackAltColor", OleDbType.Integer).Value = userProfileData.BackAltColor; 
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = userProfileData.ModUser; 
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = userProfileData.ModDate; 
		}

		/// <summary>
		/// Returns true when at least one row matches all four key fields. It also assigns the
		/// inherited db from Database.SB32Database, and Write relies on that because it calls
		/// IsNewUserProfile before it uses writer.db to build the insert or update command.
		/// </summary>
		private bool UserProfileExists()
		{
			db = Database.SB32Database();

			String sql;
			DataSet ds;

			if (Database.DatabaseProduct == Data.DbmsName.SQLServer)
			{
				sql = "Select DomainName From UserProfile "
					+ "Where AppName = @AppName and DomainName = @DomainName and Account = @Account and Type = @AccountType";

				// The adapter gets an otherwise empty command that carries only the parameters;
				// GetDataSet receives the SQL text separately.
				SqlDataAdapter adapter = new SqlDataAdapter();

				adapter.SelectCommand = new SqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = userProfileData.AppName; 
				adapter.SelectCommand.Parameters.Add("@DomainName", SqlDbType.VarChar, 32).Value = userProfileData.DomainName; 
				adapter.SelectCommand.Parameters.Add("@Account", SqlDbType.VarChar, 32).Value = userProfileData.Account; 
				adapter.SelectCommand.Parameters.Add("@AccountType", SqlDbType.Int).Value = (int)userProfileData.AccountType; 
				ds = db.GetDataSet(adapter, sql);
			}
			else if(Database.DatabaseProduct == Data.DbmsName.MySQL)
			{
				sql = "Select DomainName From UserProfile "
					+ "Where AppName = @AppName and DomainName = @DomainName and Account = @Account and Type = @AccountType";

				MySqlDataAdapter adapter = new MySqlDataAdapter();

				adapter.SelectCommand = new MySqlCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = userProfileData.AppName; 
				adapter.SelectCommand.Parameters.Add("@DomainName", MySqlDbType.VarChar, 32).Value = userProfileData.DomainName; 
				adapter.SelectCommand.Parameters.Add("@Account", MySqlDbType.VarChar, 32).Value = userProfileData.Account; 
				adapter.SelectCommand.Parameters.Add("@AccountType", MySqlDbType.Int32).Value = (int)userProfileData.AccountType; 
				ds = db.GetDataSet(adapter, sql);
			}
			else
			{
				sql = "Select DomainName From UserProfile "
					+ "Where AppName = @AppName and DomainName = @DomainName and Account = @Account and Type = @AccountType";

				OleDbDataAdapter adapter = new OleDbDataAdapter();

				adapter.SelectCommand = new OleDbCommand();
				adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = userProfileData.AppName; 
				adapter.SelectCommand.Parameters.Add("@DomainName", OleDbType.VarChar, 32).Value = userProfileData.DomainName; 
				adapter.SelectCommand.Parameters.Add("@Account", OleDbType.VarChar, 32).Value = userProfileData.Account; 
				adapter.SelectCommand.Parameters.Add("@AccountType", OleDbType.Integer).Value = (int)userProfileData.AccountType; 
				ds = db.GetDataSet(adapter, sql);
			}

			// Only the row count matters; the selected DomainName value is never read.
			if (ds.Tables[0].Rows.Count > 0) return true;
			return false;
		}

		/// <summary>
		/// Runs a database query on every call, so the answer reflects the table at that moment.
		/// </summary>
		public bool IsNewUserProfile()
		{
			return !UserProfileExists();
		}

		/// <summary>
		/// Picks update text for an existing key and insert text otherwise, at the cost of one
		/// existence query.
		/// </summary>
		private string GetSql()
		{
			if (!IsNewUserProfile()) 
			{
				return GetUpdateSql();
			} 
			else 
			{
				return GetInsertSql();
			}
		}

		/// <summary>
		/// SQL Server and MySQL use named @ parameters; every other product gets eleven positional
		/// markers, filled in AddParameters order.
		/// </summary>
		private string GetInsertSql()
		{
			if (Database.DatabaseProduct == Data.DbmsName.SQLServer 
				|| Database.DatabaseProduct == Data.DbmsName.MySQL)
			{
				return "Insert into UserProfile(AppName, DomainName, Account, Type, Password, UserFlags, EditConfirm, ForeColor, BackAltColor, ModUser, ModDate)"
					+"\tValues (@AppName, @DomainName, @Account, @Type, @Password, @UserFlags, @EditConfirm, @ForeColor, @BackAltColor, @ModUser, @ModDate)";
			} 
			// Default to oledb with question mark parameters
			else 
			{
				return "Insert into UserProfile(AppName, DomainName, Account, Type, Password, UserFlags, EditConfirm, ForeColor, BackAltColor, ModUser, ModDate)"
					+"\tValues (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
			}
		}

		/// <summary>
		/// The Where clause repeats the four key values, so an update touches only the row with
		/// that key, and the key columns are set to the same values they are matched on.
		/// </summary>
		private string GetUpdateSql()
		{
			if (Database.DatabaseProduct == Data.DbmsName.SQLServer 
				|| Database.DatabaseProduct == Data.DbmsName.MySQL )
			{
				return "Update UserProfile set AppName = @AppName,"
					+"DomainName = @DomainName,"
					+"Account = @Account,"
					+"Type = @Type,"
					+"Password = @Password,"
					+"UserFlags = @UserFlags,"
					+"EditConfirm = @EditConfirm,"
					+"ForeColor = @ForeColor,"
					+"BackAltColor = @BackAltColor,"
					+"ModUser = @ModUser,"
					+"ModDate = @ModDate"
					+" Where AppName = @AppName and DomainName = @DomainName and Account = @Account and Type = @Type";
			} 
			// Default to Oledb with positional question mark parameters
			else 
			{
				// Fifteen markers: eleven Set values bound by AddParameters, then four Where
				// values that Write appends for the OLE DB update.
				return "Update UserProfile set AppName = ?,"
					+"DomainName = ?,"
					+"Account = ?,"
					+"Type = ?,"
					+"Password = ?,"
					+"UserFlags = ?,"
					+"EditConfirm = ?,"
					+"ForeColor = ?,"
					+"BackAltColor = ?,"
					+"ModUser = ?,"
					+"ModDate = ?"
					+" Where AppName = ? and DomainName = ? and Account = ? and Type = ?";
			}
		}

		// SqlCommand and the other two Command classes have a different method 
		// of adding parameters, thus we overload the function to keep a clean
		// SQL connection, rather that a conditional check of the database type 
		// passed by reference.
		// Another option would be to pass the command parameters by reference.
		private string GetDeleteSql(SqlCommand cmd, UserProfileData userProfileData)
		{
			// Adds the four key parameters to the caller's command as a side effect, then returns
			// text that uses them; the caller must assign the returned text to that same command.
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar,32).Value = userProfileData.AppName; 
			cmd.Parameters.Add("@DomainName", SqlDbType.VarChar,32).Value = userProfileData.DomainName; 
			cmd.Parameters.Add("@Account", SqlDbType.VarChar,32).Value = userProfileData.Account; 
			cmd.Parameters.Add("@Type", SqlDbType.SmallInt).Value = userProfileData.AccountType;

			return "Delete From UserProfile Where AppName = @AppName and DomainName = @DomainName and Account = @Account and Type = @Type";
		}

		// SqlCommand and the other two Command classes have a different method 
		// of adding parameters, thus we overload the function to keep a clean
		// SQL connection, rather that a conditional check of the database type 
		// passed by reference.
		// Another option would be to pass the command parameters by reference.
		private string GetDeleteSql(MySqlCommand cmd, UserProfileData userProfileData)
		{
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar,32).Value = userProfileData.AppName; 
			cmd.Parameters.Add("@DomainName", MySqlDbType.VarChar,32).Value = userProfileData.DomainName; 
			cmd.Parameters.Add("@Account", MySqlDbType.VarChar,32).Value = userProfileData.Account; 
			cmd.Parameters.Add("@Type", MySqlDbType.Int16).Value = userProfileData.AccountType;

			return "Delete From UserProfile Where AppName = @AppName and DomainName = @DomainName and Account = @Account and Type = @Type";
		}

		// SqlCommand has a different method of adding parameters, thus we overload
		// the function to keep a clean SQL connection, rather that a conditional
		// check of the database type passed by reference.
		// Another option would be to pass the command parameters by reference.
		private string GetDeleteSql(OleDbCommand cmd, UserProfileData userProfileData)
		{
			cmd.Parameters.Add("@AppName", OleDbType.VarChar,32).Value = userProfileData.AppName; 
			cmd.Parameters.Add("@DomainName", OleDbType.VarChar,32).Value = userProfileData.DomainName; 
			cmd.Parameters.Add("@Account", OleDbType.VarChar,32).Value = userProfileData.Account; 
			cmd.Parameters.Add("@Type", OleDbType.SmallInt).Value = userProfileData.AccountType;

			// Placeholders are positional, so the four parameters above fill them in the order
			// they were added.
			return "Delete From UserProfile Where AppName = ? and DomainName = ? and Account = ? and Type = ?";
		}

		/// <summary>
		/// Inserts or updates the user profile.
		/// </summary>
		/// <param name="userProfile">Reference to UserProfile.</param>
		/// <param name="add">Use true when adding or false when updating.</param>
		public static void Write(UserProfileData userProfile, bool add)
		{
			lock (typeLockObject)
			{
				UserProfileWriter writer = new UserProfileWriter(userProfile);
				if (Database.DatabaseProduct == Data.DbmsName.SQLServer)
				{
					// A key not yet in the table is inserted whatever the add flag says.
					if (writer.IsNewUserProfile() )
					{
						SqlCommand cmd = writer.db.Command(writer.GetInsertSql());

						writer.AddParameters(cmd);

						writer.Write(cmd);
					} 
					else
					{
						// Adding over an existing key is refused with message 21 for the account;
						// when add is false the existing row is updated instead.
						if (add)
						{
							throw new ApplicationException(Msg.GetMsg(21, userProfile.Account));
						}

						SqlCommand cmd = writer.db.Command(writer.GetUpdateSql());

						writer.AddParameters(cmd);

						writer.Write(cmd);
					}
				}

				else if (Database.DatabaseProduct == Data.DbmsName.MySQL)
				{
					if (writer.IsNewUserProfile() )
					{
						MySqlCommand cmd = writer.db.MySql_Command(writer.GetInsertSql());

						writer.AddParameters(cmd);

						writer.Write(cmd);
					} 
					else
					{
						if (add)
						{
							throw new ApplicationException(Msg.GetMsg(21, userProfile.Account));
						}

						MySqlCommand cmd = writer.db.MySql_Command(writer.GetUpdateSql());

						writer.AddParameters(cmd);

						writer.Write(cmd);
					}
				}
				else 
				{
					if (writer.IsNewUserProfile() )
					{
						OleDbCommand cmd = writer.db.OleCommand(writer.GetInsertSql());

						writer.AddParameters(cmd);

						writer.Write(cmd);
					} 
					else
					{
						if (add)
						{
							throw new ApplicationException(Msg.GetMsg(21, userProfile.Account));
						}

						OleDbCommand cmd = writer.db.OleCommand(writer.GetUpdateSql());

						writer.AddParameters(cmd);
						// These four fill the Where markers of the OLE DB update and must follow
						// the eleven Set parameters, because OLE DB matches by position; the SQL
						// Server and MySQL branches need no such step since their Where clause
						// reuses the named parameters.
						cmd.Parameters.Add("@WhereAppName", OleDbType.VarChar, 32).Value = userProfile.AppName;
						cmd.Parameters.Add("@WhereDomainName", OleDbType.VarChar, 32).Value = userProfile.DomainName;
						cmd.Parameters.Add("@WhereAccount", OleDbType.VarChar, 32).Value = userProfile.Account;
						cmd.Parameters.Add("@WhereType", OleDbType.SmallInt).Value = (int)userProfile.AccountType;

						writer.Write(cmd);
					}
				}
			}
		}

        /// <summary>
        /// Deletes the row matching the profile's four key fields under the same lock as Write; no
        /// existence check runs first.
        /// </summary>
        public static void Delete(UserProfileData userProfile)
        {
            lock (typeLockObject)
            {
                UserProfileWriter writer = new UserProfileWriter(userProfile);

                if (Database.DatabaseProduct == Data.DbmsName.SQLServer)
                {
                    // The command is created without text; GetDeleteSql adds the key parameters to
                    // it and returns the text assigned on the next line.
                    SqlCommand cmd = writer.db.Command();

                    cmd.CommandText = writer.GetDeleteSql(cmd, userProfile);

                    writer.Write(cmd);
                }
                else if (Database.DatabaseProduct == Data.DbmsName.MySQL)
                {
                    MySqlCommand cmd = writer.db.MySql_Command();

                    cmd.CommandText = writer.GetDeleteSql(cmd, userProfile);

                    writer.Write(cmd);
                }
                else
                {
                    OleDbCommand cmd = writer.db.OleCommand();

                    cmd.CommandText = writer.GetDeleteSql(cmd, userProfile);

                    writer.Write(cmd);
                }
            }
        }

    }
}
