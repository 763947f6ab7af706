/*
 * Writes rows of the ParamGroupParam table, which links a param group to its params within an
 * application, on SQL Server, MySQL or any other product reached through OLE DB. Each public
 * static method takes the class-wide lock and builds a writer around one ParamGroupParamData. It
 * then takes SQL matching Database.DatabaseProduct, binds parameters of the matching provider type
 * and hands the command to the inherited Write. SQL Server and MySQL get named @ placeholders,
 * while OLE DB gets ? marks, so there the order in which parameters are added must follow the
 * order of the marks.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.OleDb;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices {
	public class ParamGroupParamWriter : TableWriter	{

		/// <summary>
		/// Static, so Write, Delete and Rename never run at the same time within one process, even
		/// on different writer instances.
		/// </summary>
		private static Object typeLockObject = new Object();
		/// <summary>
		/// The row this writer inserts; Delete fills only AppName and Name, and Rename leaves it
		/// empty.
		/// </summary>
		ParamGroupParamData paramGroupParamData;

		private ParamGroupParamWriter(ParamGroupParamData paramGroupParamData) : 
			base() {
			this.paramGroupParamData = paramGroupParamData;
		}

		private void AddParameters(SqlCommand cmd) { 
			cmd.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = paramGroupParamData.AppName;
			cmd.Parameters.Add("@ParamGroupName", SqlDbType.VarChar, 32).Value = paramGroupParamData.Name;
			cmd.Parameters.Add("@ParamName", SqlDbType.VarChar, 32).Value = paramGroupParamData.ParamName;
			cmd.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = paramGroupParamData.ModUser;
			cmd.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;
		}

		private void AddParameters(MySqlCommand cmd) { 
			cmd.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = paramGroupParamData.AppName;
			cmd.Parameters.Add("@ParamGroupName", MySqlDbType.VarChar, 32).Value = paramGroupParamData.Name;
			cmd.Parameters.Add("@ParamName", MySqlDbType.VarChar, 32).Value = paramGroupParamData.ParamName;
			cmd.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = paramGroupParamData.ModUser;
			cmd.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.Now;
		}

		/// <summary>
		/// Added in the same order as the insert's columns, since OLE DB fills the ? marks by
		/// position and ignores the names.
		/// </summary>
		private void AddParameters(OleDbCommand cmd) { 
			cmd.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = paramGroupParamData.AppName;
			cmd.Parameters.Add("@ParamGroupName", OleDbType.VarChar, 32).Value = paramGroupParamData.Name;
			cmd.Parameters.Add("@ParamName", OleDbType.VarChar, 32).Value = paramGroupParamData.ParamName;
			cmd.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = paramGroupParamData.ModUser;
			cmd.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;
		}

		/// <summary>
		/// The placeholder style follows the provider: named for SQL Server and MySQL, positional
		/// for every other product.
		/// </summary>
		private string GetInsertSql() { 
			string s;
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL)	{
				s = "Insert into ParamGroupParam(AppName, ParamGroupName, ParamName, ModUser, ModDate)\tValues (@AppName, @ParamGroupName, @ParamName, @ModUser, @ModDate)";
			} else {
				s = "Insert into ParamGroupParam(AppName, ParamGroupName, ParamName, ModUser, ModDate)\tValues (?, ?, ?, ?, ?)";
			}

			return s;
		}

		/// <summary>
		/// ParamName is not in the filter, so a group holding three params loses all three rows in
		/// one statement.
		/// </summary>
		private string GetDeleteSql() { 
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL) {
				return "Delete From ParamGroupParam Where AppName = @AppName and ParamGroupName = @ParamGroupName";
			} else {
				return "Delete From ParamGroupParam Where AppName = ? and ParamGroupName = ?";
			}
		}

		private string GetRenameSql() { 
			if (Database.DatabaseProduct == DbmsName.SQLServer || Database.DatabaseProduct == DbmsName.MySQL) {
				return "Update ParamGroupParam set ParamGroupName = @NewName, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName And ParamGroupName = @Name";
			} else {
				return "Update ParamGroupParam set ParamGroupName = ?, ModUser = ?, ModDate = ? Where AppName = ? And ParamGroupName = ?";
			}
		}
		/// <summary>
		/// Inserts one row per list entry in the SortedList's key order; keys are ignored and each
		/// value must be a ParamGroupParamData, or the cast throws. An empty list writes nothing.
		/// Each entry gets its own writer and command, and an exception on one entry ends the loop
		/// before later entries are tried.
		/// </summary>
		public static void Write(SortedList paramGroupParamData) {
			lock (typeLockObject) { 
				if (Database.DatabaseProduct == DbmsName.SQLServer) { 
					SqlCommand command = null;
					foreach (DictionaryEntry items in paramGroupParamData) { 
						ParamGroupParamWriter tw = new ParamGroupParamWriter((ParamGroupParamData) items.Value);
						command = new SqlCommand(tw.GetInsertSql());
						tw.AddParameters(command);
						tw.Write(command);
					}
				} else if (Database.DatabaseProduct == DbmsName.MySQL) { 
					MySqlCommand command = null;
					foreach (DictionaryEntry items in paramGroupParamData) { 
						ParamGroupParamWriter tw = new ParamGroupParamWriter((ParamGroupParamData) items.Value);
						command = new MySqlCommand(tw.GetInsertSql());
						tw.AddParameters(command);
						tw.Write(command);
					}
				} else { 
					OleDbCommand command = null;
					foreach (DictionaryEntry items in paramGroupParamData) { 
						ParamGroupParamWriter tw = new ParamGroupParamWriter((ParamGroupParamData) items.Value);
						command = new OleDbCommand(tw.GetInsertSql());
						tw.AddParameters(command);
						tw.Write(command);
					}
				}
			}
		}

		/// <summary>
		/// Removes all rows of the given group by AppName and group name; the two parameters are
		/// bound straight from paramGroup, not from the writer's data object.
		/// </summary>
		public static void Delete(ParamGroupData paramGroup) { 
			lock (typeLockObject) { 
				ParamGroupParamData paramGroupParamData = new ParamGroupParamData();
				paramGroupParamData.AppName = paramGroup.AppName;
				paramGroupParamData.Name = paramGroup.Name;

				ParamGroupParamWriter tw = new ParamGroupParamWriter(paramGroupParamData);
				if (Database.DatabaseProduct == DbmsName.SQLServer) { 
					SqlCommand command = tw.db.Command();
					command.CommandText = tw.GetDeleteSql();
					tw = new ParamGroupParamWriter(paramGroupParamData);
					command.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = paramGroup.AppName;
					command.Parameters.Add("@ParamGroupName", SqlDbType.VarChar, 32).Value = paramGroup.Name;
					tw.Write(command);
				} else if (Database.DatabaseProduct == DbmsName.MySQL) { 
					MySqlCommand command = tw.db.MySql_Command();
					command.CommandText = tw.GetDeleteSql();
					tw = new ParamGroupParamWriter(paramGroupParamData);
					command.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = paramGroup.AppName;
					command.Parameters.Add("@ParamGroupName", MySqlDbType.VarChar, 32).Value = paramGroup.Name;
					tw.Write(command);
				} else {
					// AppName must stay ahead of ParamGroupName here to match the two ? marks.
					OleDbCommand command = tw.db.OleCommand();
					command.CommandText = tw.GetDeleteSql();
					tw = new ParamGroupParamWriter(paramGroupParamData);
					command.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = paramGroup.AppName;
					command.Parameters.Add("@ParamGroupName", OleDbType.VarChar, 32).Value = paramGroup.Name;
					tw.Write(command);
				}
			}
		}

		
		/// <summary>
		/// Renames a group in the link table from paramGroup.Name to paramGroup.NewName and
		/// restamps ModUser and ModDate on each moved row. The writer wraps an empty data object
		/// because every value is bound here from paramGroup.
		/// </summary>
		public static void Rename(ParamGroupData paramGroup) { 
			lock (typeLockObject) { 
				ParamGroupParamWriter tw = new ParamGroupParamWriter(new ParamGroupParamData());
				if (Database.DatabaseProduct == DbmsName.SQLServer) { 
					SqlCommand command = tw.db.Command();
					command.CommandText = tw.GetRenameSql();
					command.Parameters.Add("@AppName", SqlDbType.VarChar, 32).Value = paramGroup.AppName;
					command.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = paramGroup.Name;
					command.Parameters.Add("@NewName", SqlDbType.VarChar, 32).Value = paramGroup.NewName;
					command.Parameters.Add("@ModUser", SqlDbType.VarChar, 32).Value = paramGroup.ModUser;
					command.Parameters.Add("@ModDate", SqlDbType.DateTime).Value = DateTime.Now;
					tw.Write(command);
				} else if (Database.DatabaseProduct == DbmsName.MySQL) { 
					MySqlCommand command = tw.db.MySql_Command();
					command.CommandText = tw.GetRenameSql();
					command.Parameters.Add("@AppName", MySqlDbType.VarChar, 32).Value = paramGroup.AppName;
					command.Parameters.Add("@Name", MySqlDbType.VarChar, 32).Value = paramGroup.Name;
					command.Parameters.Add("@NewName", MySqlDbType.VarChar, 32).Value = paramGroup.NewName;
					command.Parameters.Add("@ModUser", MySqlDbType.VarChar, 32).Value = paramGroup.ModUser;
					command.Parameters.Add("@ModDate", MySqlDbType.DateTime).Value = DateTime.Now;
					tw.Write(command);
				} else {
					OleDbCommand command = tw.db.OleCommand();
					command.CommandText = tw.GetRenameSql();
					// This order differs from the named branches because OLE DB fills ? marks by
					// position, and the update lists NewName, ModUser and ModDate, then AppName
					// and Name in its Where clause.
					command.Parameters.Add("@NewName", OleDbType.VarChar, 32).Value = paramGroup.NewName;
					command.Parameters.Add("@ModUser", OleDbType.VarChar, 32).Value = paramGroup.ModUser;
					command.Parameters.Add("@ModDate", OleDbType.Date).Value = DateTime.Now;
					command.Parameters.Add("@AppName", OleDbType.VarChar, 32).Value = paramGroup.AppName;
					command.Parameters.Add("@Name", OleDbType.VarChar, 32).Value = paramGroup.Name;
					tw.Write(command);
				}
			}
		}
	}
}
