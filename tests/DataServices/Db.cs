using System;
using AlneNo.SmartBatch.DataServices;
using MySql.Data.MySqlClient;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	/// <summary>
	/// The database tests share the list managers' static lists, so they run one at a time.
	/// </summary>
	[CollectionDefinition("Database")]
	public class DatabaseCollection
	{
	}

	static class Db
	{
		public static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		/// <summary>
		/// Runs SQL for rows whose writers the data services do not hold, on the connection the
		/// data services use; values are @P0, @P1, ...
		/// </summary>
		public static object Run(string sql, params object[] values)
		{
			using (MySqlConnection connection = Database.SB32Database().MySql_Connection())
			{
				connection.Open();
				MySqlCommand command = new MySqlCommand(sql, connection);
				for (int i = 0; i < values.Length; i++)
				{
					command.Parameters.AddWithValue("@P" + i, values[i]);
				}
				return command.ExecuteScalar();
			}
		}

		public static int Count(string table, string appName)
		{
			return Convert.ToInt32(Run("Select count(*) From " + table + " Where AppName = @P0", appName));
		}
	}
}
