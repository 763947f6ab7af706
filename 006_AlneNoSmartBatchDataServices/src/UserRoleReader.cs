/*
 * Reads the UserRole table and turns its rows into UserRoleData objects. Read maps a single row,
 * and ReadAllUserRoles loads every row into the manager's UserRoleList. IsInRole builds a
 * parameterized query for whichever database product is configured. It answers whether any row
 * matches. All methods share the static db.
 */
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using System.Security.Principal;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// UserRoleReader reads UserRole data.
	/// </summary>
	public class UserRoleReader : Reader
	{
		private UserRoleData userRoleData;
		/// <summary>
		/// Created once when the type initializes and shared by every static method.
		/// </summary>
		static Database db = Database.SB32Database();
	
		/// <summary>
		/// The only constructor is private.
		/// </summary>
		private UserRoleReader(UserRoleData userRoleData)
		{
			this.userRoleData = userRoleData;
		}
		
		private static string GetSqlReadAll()
		{
			return "Select * from UserRole";
		}

		private static string GetSqlReadIsInRole(SqlDataAdapter adapter, string user, string role)
		{
			adapter.SelectCommand = new SqlCommand();
			// Parameters go on the adapter's SelectCommand, but only the SQL text is returned. The
			// caller must therefore pass this same adapter to GetDataSet.
			adapter.SelectCommand.Parameters.Add("@UserName", SqlDbType.VarChar,32).Value = user; 
			adapter.SelectCommand.Parameters.Add("@RoleName", SqlDbType.VarChar).Value = role; 
			return "Select * from UserRole where UserName = @UserName And RoleName = @RoleName order by UserName, RoleName";
		}

		private static string GetSqlReadIsInRole(MySqlDataAdapter adapter, string user, string role)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@UserName", MySqlDbType.VarChar,32).Value = user; 
			adapter.SelectCommand.Parameters.Add("@RoleName", MySqlDbType.VarChar).Value = role; 
			return "Select * from UserRole where UserName = @UserName And RoleName = @RoleName order by UserName, RoleName";
		}

		private static string GetSqlReadIsInRole(OleDbDataAdapter adapter, string user, string role)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@UserName", OleDbType.VarChar,32).Value = user; 
			adapter.SelectCommand.Parameters.Add("@RoleName", OleDbType.VarChar).Value = role; 
			// OleDb binds the ? markers by position, so UserName must be added before RoleName.
			return "Select * from UserRole where UserName = ? And RoleName = ? order by UserName, RoleName";
		}

		
		public static UserRoleData Read(DataRow dr)
		{
			UserRoleData userRoleData = new UserRoleData();
			
			Populate(userRoleData, dr);
			
			return userRoleData;
		}

		private static void Populate(UserRoleListManager urlm, UserRoleData userRoleData, DataRow dr)
		{
			Populate(userRoleData, dr);

			// The key joins domain, user and role without a separator. For example, domain "D",
			// user "u" and role "r" give "Dur".
			urlm.UserRoleList.Add((userRoleData.DomainName + userRoleData.UserName + userRoleData.RoleName), userRoleData);
		}

		public static void ReadAllUserRoles(UserRoleListManager uplm)
		{
			DataRowCollection drs = db.GetDataSet(GetSqlReadAll()).Tables[0].Rows;
			foreach (DataRow dr in drs)
			{
				UserRoleData userRoleData = new UserRoleData();
				// Each row gets a fresh UserRoleData, so no two list entries share an instance.
				Populate(uplm, userRoleData, dr);
			}
		}

		public static bool IsInRole(string user, string role)
		{
			DataSet ds;

			// Any product other than SQL Server or MySQL falls through to the OleDb branch.
			if (Database.DatabaseProduct == Data.DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadIsInRole(adapter, user, role));
			}
			else if (Database.DatabaseProduct == Data.DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadIsInRole(adapter, user, role));
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				ds = db.GetDataSet(adapter, GetSqlReadIsInRole(adapter, user, role));
			}

			// A null DataSet, a null first table or an empty result all yield false.
			if (ds != null)
			{
				DataTable dt = ds.Tables[0];
				if (dt != null && dt.Rows.Count > 0) return true;
			}
			return false;
		}


		/// <summary>
		/// Copies the DomainName, UserName, RoleName, ModUser and ModDate columns through SetField.
		/// The row must contain all five of these columns.
		/// </summary>
		private static void Populate(UserRoleData userRoleData, DataRow dr)
		{
			userRoleData.DomainName = SetField(userRoleData.UserName, (string)dr["DomainName"].ToString());
			userRoleData.UserName = SetField(userRoleData.UserName, (string)dr["UserName"].ToString());
			userRoleData.RoleName = SetField(userRoleData.RoleName, (string)dr["RoleName"].ToString());
			userRoleData.ModUser = SetField(userRoleData.ModUser, (string)dr["ModUser"].ToString());
			userRoleData.ModDate = SetField(userRoleData.ModDate, dr["ModDate"]);
		}
	}
}
