using System;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// List of possible databases names
	/// </summary>
	[Serializable]
	public enum DbmsName : int
	{
		/// <summary>
		/// Explicit values, so the members can be reordered without changing stored numbers.
		/// </summary>
		SQLServer = 0,
		Access = 1,
		Oracle = 2,
		Db2 = 3,
		MySQL = 4,
		Postgres = 5,
		Odbc = 6
	}
}
