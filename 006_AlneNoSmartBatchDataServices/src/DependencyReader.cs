/*
 * Reads rows of the Depend table and turns each into a DependencyData object. Each public read
 * checks Database.DatabaseProduct to pick a SQL Server, MySQL or OleDb adapter, and the matching
 * GetSql overload puts typed parameters on a new select command and returns the query text. The
 * adapter and that text go to the shared db.GetDataSet. The Populate overloads then copy each row
 * into a DependencyData and either return it or add it, keyed by AppName followed by Name, to a
 * caller's SortedList or to DependencyListManager.DependencyList.
 * DependencyListManager.LoadDependsFromDb clears that list under a lock before calling
 * ReadAllDepends, so the Add calls there start from an empty list.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Summary description for DependencyReader.
	/// </summary>
	public class DependencyReader : Reader
	{
		/// <summary>
		/// Static and shared by every read in the class. It is created from Database.SB32Database()
		/// when the class is initialized, not on each call.
		/// </summary>
		private static Database db = Database.SB32Database();

		#region Sql methods

		private static string GetSqlReadAll(SqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			return "Select * from Depend where AppName = @AppName order by AppName, Name";
		}

		/// <summary>
		/// Same as the SQL Server overload, but with MySQL parameter types; the parameter name and
		/// query text are unchanged.
		/// </summary>
		private static string GetSqlReadAll(MySqlDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			return "Select * from Depend where AppName = @AppName order by AppName, Name";
		}

		private static string GetSqlReadAll(OleDbDataAdapter adapter, string appName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			// OleDb uses positional "?" markers, so values bind in the order the parameters are
			// added, and the "@AppName" name is only a label.
			return "Select * from Depend where AppName = ? order by AppName, Name";
		}

		private static string GetSqlReadRow(SqlDataAdapter adapter, string appName, string dependencyName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			// Together with @AppName this picks a single dependency, which ReadDependencyRow
			// expects to return exactly one row.
			adapter.SelectCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = dependencyName;
			return "Select * from Depend where AppName = @AppName And Name = @Name order by AppName, Name";
		}

		private static string GetSqlReadRow(MySqlDataAdapter adapter, string appName, string dependencyName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = dependencyName;
			return "Select * from Depend where AppName = @AppName And Name = @Name order by AppName, Name";
		}

		private static string GetSqlReadRow(OleDbDataAdapter adapter, string appName, string dependencyName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = dependencyName;
			// The two markers take AppName and then Name, in the order the parameters were added
			// above.
			return "Select * from Depend where AppName = ? And Name = ? order by AppName, Name";
		}

		private static string GetSqlReadObjectList(SqlDataAdapter adapter, string appName, string objectType, string objectName)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", SqlDbType.VarChar, 32).Value = objectType;
			adapter.SelectCommand.Parameters.Add("@ObjectName", SqlDbType.VarChar, 32).Value = objectName;
			// Three columns are matched, but the result is keyed in ReadObjectList by AppName plus
			// Name, so rows for one object that share a Name cannot both be stored.
			return "Select * from Depend where AppName = @AppName And ObjectType = @ObjectType And ObjectName = @ObjectName order by AppName, ObjectType, ObjectName";
		}

		private static string GetSqlReadObjectList(MySqlDataAdapter adapter, string appName, string objectType, string objectName)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", MySqlDbType.VarChar, 32).Value = objectType;
			adapter.SelectCommand.Parameters.Add("@ObjectName", MySqlDbType.VarChar, 32).Value = objectName;
			return "Select * from Depend where AppName = @AppName And ObjectType = @ObjectType And ObjectName = @ObjectName order by AppName, ObjectType, ObjectName";
		}

		private static string GetSqlReadObjectList(OleDbDataAdapter adapter, string appName, string objectType, string objectName)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", OleDbType.VarChar, 32).Value = objectType;
			adapter.SelectCommand.Parameters.Add("@ObjectName", OleDbType.VarChar, 32).Value = objectName;
			// The markers are, in order, AppName, ObjectType and ObjectName, the same order as the
			// Add calls above.
			return "Select * from Depend where AppName = ? And ObjectType = ? And ObjectName = ? order by AppName, ObjectType, ObjectName";
		}

		private static string GetSqlReadObjectToObject(SqlDataAdapter adapter, DependencyData dd)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = dd.AppName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", SqlDbType.VarChar, 32).Value = dd.ObjectType;
			adapter.SelectCommand.Parameters.Add("@ObjectName", SqlDbType.VarChar, 32).Value = dd.ObjectName;
			// The DependencyTypes value is sent as its integer value because DependType is matched
			// as an Int column.
			adapter.SelectCommand.Parameters.Add("@DependType", SqlDbType.Int).Value = (int)dd.DependencyType;
			return "select * from Depend where AppName = @AppName and ObjectName = @ObjectName and ObjectType = @ObjectType and DependType = @DependType";
		}

		private static string GetSqlReadObjectToObject(MySqlDataAdapter adapter, DependencyData dd)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = dd.AppName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", MySqlDbType.VarChar, 32).Value = dd.ObjectType;
			adapter.SelectCommand.Parameters.Add("@ObjectName", MySqlDbType.VarChar, 32).Value = dd.ObjectName;
			adapter.SelectCommand.Parameters.Add("@DependType", MySqlDbType.Int32).Value = (int)dd.DependencyType;
			return "select * from Depend where AppName = @AppName and ObjectName = @ObjectName and ObjectType = @ObjectType and DependType = @DependType";
		}

		private static string GetSqlReadObjectToObject(OleDbDataAdapter adapter, DependencyData dd)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = dd.AppName;
			// ObjectName is added before ObjectType here, unlike the named overloads, because the
			// positional text below compares ObjectName first. Swapping these lines would bind
			// each value to the wrong column.
			adapter.SelectCommand.Parameters.Add("@ObjectName", OleDbType.VarChar, 32).Value = dd.ObjectName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", OleDbType.VarChar, 32).Value = dd.ObjectType;
			// Only the position of this parameter counts; its label differs from the "@DependType"
			// name used in the other overloads.
			adapter.SelectCommand.Parameters.Add("@DependencyType", OleDbType.Integer).Value = (int)dd.DependencyType;
			return "select * from Depend where AppName = ? and ObjectName = ? and ObjectType = ? and DependType = ?";
		}

		private static string GetSqlReadByType(SqlDataAdapter adapter, string appName, DependencyTypes dependencyType, string objectType)
		{
			adapter.SelectCommand = new SqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", SqlDbType.VarChar, 32).Value = objectType;
			adapter.SelectCommand.Parameters.Add("@DependType", SqlDbType.Int).Value = (int)dependencyType;
			return "Select * from Depend where AppName = @AppName And DependType = @DependType and ObjectType = @ObjectType";
		}

		private static string GetSqlReadByType(MySqlDataAdapter adapter, string appName, DependencyTypes dependencyType, string objectType)
		{
			adapter.SelectCommand = new MySqlCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = appName;
			adapter.SelectCommand.Parameters.Add("@ObjectType", MySqlDbType.VarChar, 32).Value = objectType;
			adapter.SelectCommand.Parameters.Add("@DependType", MySqlDbType.Int32).Value = (int)dependencyType;
			return "Select * from Depend where AppName = @AppName And DependType = @DependType and ObjectType = @ObjectType";
		}

		private static string GetSqlReadByType(OleDbDataAdapter adapter, string appName,
			DependencyTypes dependencyType, string objectType)
		{
			adapter.SelectCommand = new OleDbCommand();
			adapter.SelectCommand.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = appName;
			// DependType is added second to match the second "?" in the text, whereas the named
			// overloads add ObjectType second.
			adapter.SelectCommand.Parameters.Add("@DependType", OleDbType.Integer).Value = (int)dependencyType;
			adapter.SelectCommand.Parameters.Add("@ObjectType", OleDbType.VarChar, 32).Value = objectType;
			return "Select * from Depend where AppName = ? And DependType = ? and ObjectType = ?";
		}

		#endregion

		/// <summary>
		/// A null name becomes String.Empty before binding, so the query looks for a blank Name
		/// rather than passing a null.
		/// </summary>
		public static DependencyData ReadDependencyRow(string appName, string dependencyName)
		{
			if (dependencyName == null)
				dependencyName = String.Empty;

			// The object is created before the query, so the caller always gets a DependencyData,
			// even when no row matched.
			DependencyData dependencyData = new DependencyData();
			DataTable dependencies = null;
			DataSet ds;

			// Any product other than SQLServer or MySQL uses the OleDb path.
			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string readString = GetSqlReadRow(adapter, appName, dependencyName);
				ds = db.GetDataSet(adapter, readString);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string readString = GetSqlReadRow(adapter, appName, dependencyName);
				ds = db.GetDataSet(adapter, readString);
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string readString = GetSqlReadRow(adapter, appName, dependencyName);
				ds = db.GetDataSet(adapter, readString);
			}

			// If GetDataSet returns no tables, the method returns the unpopulated object without
			// logging.
			if (ds.Tables.Count > 0)
			{
				dependencies = ds.Tables[0];
				// Both zero rows and more than one row count as failure here. The error is logged,
				// and the defaults of a new DependencyData are returned instead of throwing.
				if (dependencies.Rows.Count == 1)
				{
					Populate(dependencyData, dependencies.Rows[0]);
				}
				else
				{
					MyTrace.WriteLineError("Unable to obtain dependency data for " + 
						appName + " " + dependencyName + " count returned: " + dependencies.Rows.Count);
				}
			}

			return dependencyData;
		}

		/// <summary>
		/// Fills the caller's list in place with each matching row. Unlike ReadDependencyRow, this
		/// reads ds.Tables[0] without checking the table count, so it needs GetDataSet to return at
		/// least one table.
		/// </summary>
		public static void ReadObjectList(SortedList dependsObjectList, string appName, 
			string objectType, string objectName)
		{
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string readString = GetSqlReadObjectList(adapter, appName, objectType, objectName);
				ds = db.GetDataSet(adapter, readString);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string readString = GetSqlReadObjectList(adapter, appName, objectType, objectName);
				ds = db.GetDataSet(adapter, readString);
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string readString = GetSqlReadObjectList(adapter, appName, objectType, objectName);
				ds = db.GetDataSet(adapter, readString);
			}

			// Each row gets its own new DependencyData. SortedList.Add throws ArgumentException if
			// the key is already in the list, whether it was there before the call or came from an
			// earlier row.
			foreach (DataRow dr in ds.Tables[0].Rows)
				Populate(dependsObjectList, new DependencyData(), dr);
		}

		/// <summary>
		/// Loads every dependency of one application into the manager's DependencyList. The caller
		/// must clear the list first, because a key already present makes Add throw.
		/// </summary>
		public static void ReadAllDepends(DependencyListManager dlm, string appName)
		{
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string readString = GetSqlReadAll(adapter, appName);
				ds = db.GetDataSet(adapter, readString);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string readString = GetSqlReadAll(adapter, appName);
				ds = db.GetDataSet(adapter, readString);
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string readString = GetSqlReadAll(adapter, appName);
				ds = db.GetDataSet(adapter, readString);
			}

			// The query orders rows by AppName and Name, but the SortedList orders its keys
			// itself, so that order does not decide where entries end up.
			foreach (DataRow dr in ds.Tables[0].Rows)
				Populate(dlm, new DependencyData(), dr);
		}

		/// <summary>
		/// Matches on application, dependency type and object type. The DependencyTypes value
		/// reaches the database as an integer.
		/// </summary>
		public static void ReadByType(SortedList dependsByTypeList, string appName, 
			DependencyTypes dependencyType, string objectType)
		{
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string readString = GetSqlReadByType(adapter, appName, dependencyType, objectType);
				ds = db.GetDataSet(adapter, readString);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string readString = GetSqlReadByType(adapter, appName, dependencyType, objectType);
				ds = db.GetDataSet(adapter, readString);
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string readString = GetSqlReadByType(adapter, appName, dependencyType, objectType);
				ds = db.GetDataSet(adapter, readString);
			}

			foreach (DataRow dr in ds.Tables[0].Rows)
				Populate(dependsByTypeList, new DependencyData(), dr);
		}

		/// <summary>
		/// Uses the AppName, ObjectType, ObjectName and DependencyType of dd to find the matching
		/// rows. dd itself is not changed or added to the list.
		/// </summary>
		public static void ReadByObjectToObject(SortedList dependsByObjectToObjectList, DependencyData dd)
		{
			DataSet ds;

			if (Database.DatabaseProduct == DbmsName.SQLServer)
			{
				SqlDataAdapter adapter = new SqlDataAdapter();
				string readString = GetSqlReadObjectToObject(adapter, dd);
				ds = db.GetDataSet(adapter, readString);
			}
			else if (Database.DatabaseProduct == DbmsName.MySQL)
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				string readString = GetSqlReadObjectToObject(adapter, dd);
				ds = db.GetDataSet(adapter, readString);
			}
			else
			{
				OleDbDataAdapter adapter = new OleDbDataAdapter();
				string readString = GetSqlReadObjectToObject(adapter, dd);
				ds = db.GetDataSet(adapter, readString);
			}

			foreach (DataRow dr in ds.Tables[0].Rows)
				Populate(dependsByObjectToObjectList, new DependencyData(), dr);
		}

		/// <summary>
		/// Key example: AppName "Pay" and Name "Step1" give the key "PayStep1". The list sorts by
		/// that joined string.
		/// </summary>
		private static void Populate(SortedList dependsObjectList, DependencyData dependencyData, DataRow dr)
		{
			Populate(dependencyData, dr);
			dependsObjectList.Add(dependencyData.AppName + dependencyData.Name, dependencyData);
		}

		/// <summary>
		/// Same as the SortedList overload, but adds straight to the manager's list, which
		/// LoadDependsFromDb guards with a lock on its SyncRoot.
		/// </summary>
		private static void Populate(DependencyListManager dlm, DependencyData dependencyData, DataRow dr)
		{
			Populate(dependencyData, dr);
			dlm.DependencyList.Add(dependencyData.AppName + dependencyData.Name, dependencyData);
		}

		#region read individual objects

		/// <summary>
		/// Read the data into a dependency data object.
		/// </summary>
		public static DependencyData Read(DataRow dr)
		{
			// Reads a row without adding it to any list, so duplicate keys do not matter here.
			DependencyData dependencyData = new DependencyData();
			Populate(dependencyData, dr);

			return dependencyData;
		}

		/// <summary>
		/// Copies every column into dd. Indexing a missing column throws, so the rows, which come
		/// from "Select *", must contain each column named here. Text columns go through ToString
		/// first, and DBNull.ToString gives an empty string. The other fields pass the raw column
		/// object to SetField together with the field's current value.
		/// </summary>
		private static void Populate(DependencyData dd, DataRow dr)
		{
			dd.AppName = SetField(dd.AppName, dr["AppName"].ToString());
			dd.Name = SetField(dd.Name, dr["Name"].ToString());
			dd.ObjectName = SetField(dd.ObjectName, dr["ObjectName"].ToString());
			dd.ObjectType = SetField(dd.ObjectType, dr["ObjectType"].ToString());

			// DependType is parsed only when it is not null. Otherwise the value dd already holds
			// is kept. Enum.Parse accepts either a member name or a number; "2" gives the member
			// whose value is 2.
			if (dr["DependType"] != System.DBNull.Value)
				dd.DependencyType = (DependencyTypes)Enum.Parse(typeof(DependencyTypes), dr["DependType"].ToString());

			dd.Description = SetField(dd.Description, dr["Description"].ToString());
			dd.CompObjectName = SetField(dd.CompObjectName, dr["CompObjectName"].ToString());
			dd.CompObjectType = SetField(dd.CompObjectType, dr["CompObjectType"].ToString());
			dd.FileName = SetField(dd.FileName, dr["FileName"].ToString());
			dd.FileString = SetField(dd.FileString, dr["FileString"].ToString());
			// SearchSpec gets the raw column object rather than its ToString result, so SetField
			// gets it in the same form as the flag and number fields below.
			dd.SearchSpec = SetField(dd.SearchSpec, dr["SearchSpec"]);

			// FileAttribute and FileExistCondition have the same null check as DependType, and
			// each keeps its current value when its column is null.
			if (dr["FileAttribute"] != System.DBNull.Value)
				dd.FileAttribute = (FileSetting)Enum.Parse(typeof(FileSetting), dr["FileAttribute"].ToString());

			if (dr["FileExistCondition"] != System.DBNull.Value)
				dd.Condition = (DependencyFileCondition)Enum.Parse(typeof(DependencyFileCondition), dr["FileExistCondition"].ToString());

			// There is no null check for DirFilter, so the column needs a value: a null becomes an
			// empty string, which Enum.Parse rejects. NotifyFilters is a flags enum, so "3" parses
			// to FileName | DirectoryName (1 + 2), and "FileName, Size" also parses.
			dd.DirFilter = (NotifyFilters)Enum.Parse(typeof(NotifyFilters), dr["DirFilter"].ToString());
			dd.ParamName = SetField(dd.ParamName, dr["ParamName"].ToString());
			// From here on the flags, counts and minute values are passed as raw column objects,
			// and SetField works with each field's current value.
			dd.Enabled = SetField(dd.Enabled, dr["Enabled"]);
			dd.DirName = SetField(dd.DirName, dr["DirName"].ToString());
			dd.DotNetAssembly = SetField(dd.DotNetAssembly, dr["DotNetAssembly"].ToString());
			dd.DotNetMethod = SetField(dd.DotNetMethod, dr["DotNetMethod"].ToString());
			dd.DotNetType = SetField(dd.DotNetType, dr["DotNetType"].ToString());
			dd.CheckSubDirs = SetField(dd.CheckSubDirs, dr["CheckSubDirs"]);
			dd.ContinueAfterTimeout = SetField(dd.ContinueAfterTimeout, dr["ContinueAfterTimeout"]);
			dd.TimeoutMinutes = SetField(dd.TimeoutMinutes, dr["TimeoutMinutes"]);
			dd.WaitBefore = SetField(dd.WaitBefore, dr["WaitBefore"]);
			dd.WaitAfter = SetField(dd.WaitAfter, dr["WaitAfter"]);
			dd.FileCreated = SetField(dd.FileCreated, dr["FileCreated"]);
			dd.FileDeleted = SetField(dd.FileDeleted, dr["FileDeleted"]);
			dd.FileRenamed = SetField(dd.FileRenamed, dr["FileRenamed"]);
			dd.FileChanged = SetField(dd.FileChanged, dr["FileChanged"]);
			dd.ObjectToObjectCompMinutes = SetField(dd.ObjectToObjectCompMinutes, dr["ObjectToObjectCompMinutes"]);
			dd.FileUseRegEx = SetField(dd.FileUseRegEx, dr["FileUseRegEx"]);

			dd.ModUser = SetField(dd.ModUser, dr["ModUser"].ToString());
			// ModDate is passed as the raw column object, like the other non-text fields.
			dd.ModDate = SetField(dd.ModDate, dr["ModDate"]);
		}

		#endregion

	}
}
