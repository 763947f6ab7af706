/*
 * Copies every row of a fixed list of 23 tables from a source database into a target database,
 * where the two can be different kinds of database. Each drop-down handler records the chosen kind
 * and fills in an example connect string. The Copy button checks the input, asks for confirmation,
 * sets the target connection string and calls the Process method for the target's provider. That
 * method calls a ProcessTable method once per table. Each call empties the target table, reads the
 * whole source table through GetFromDataSet, and inserts the rows one at a time with an insert
 * built from the source columns. All six connection fields stay open from table to table, and
 * btnCopy_Click closes them together when the copy finishes.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using AlneNo.SmartBatch.Data;

using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
	/// <summary>
	/// Summary description for FrmCopyNewDb.
	/// </summary>
	public partial class FrmCopyNewDb : RadForm
	{
		#region Form Data Members

		/// <summary>
		/// Picks the branch in GetFromDataSet. It starts as Access, and the source drop-down
		/// handler sets it back to Access whenever the placeholder item is chosen.
		/// </summary>
		private DbmsName sourceDbms = DbmsName.Access;
		/// <summary>
		/// Only the target Test Connection button reads this value. btnCopy_Click chooses the
		/// target provider from the drop-down text instead.
		/// </summary>
		private DbmsName targetDbms;

		/// <summary>
		/// Used only to test the connections entered in the form.
		/// </summary>
		private SqlUtil sqlUtil = new SqlUtil(string.Empty, string.Empty, string.Empty);

		// OleDB connections
		private System.Data.OleDb.OleDbConnection connFromOleDb = NewOleDbConnection();
		/// <summary>
		/// The "From" OLE DB connection is read by GetFromDataSet for Access, Db2 and Oracle
		/// sources. The "To" connection is written by ProcessTableOleDb.
		/// </summary>
		private System.Data.OleDb.OleDbConnection connToOleDb = NewOleDbConnection();

		// Sql Server connections
		private System.Data.SqlClient.SqlConnection connFromSql = new System.Data.SqlClient.SqlConnection();
		/// <summary>
		/// SQL Server pair: the "From" connection is opened on demand in GetFromDataSet, and the
		/// "To" connection gets its connection string in btnCopy_Click.
		/// </summary>
		private System.Data.SqlClient.SqlConnection connToSql = new System.Data.SqlClient.SqlConnection();

		// MySQL connections
		private MySql.Data.MySqlClient.MySqlConnection connFromMySql = new MySql.Data.MySqlClient.MySqlConnection();
		/// <summary>
		/// MySQL pair, used the same way as the other two pairs. btnCopy_Click closes all six
		/// connections in its finally block.
		/// </summary>
		private MySql.Data.MySqlClient.MySqlConnection connToMySql = new MySql.Data.MySqlClient.MySqlConnection();

		#endregion

		#region Form controls

		/// <summary>
		/// Banner across the top of the form that shows the title and instructions.
		/// </summary>
		private ReflectionIT.Common.Windows.Forms.WizardHeader wizardHeader1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the tooltips of the two copy-example buttons.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip1;

		#endregion

		#region Class Methods

		#region Constructor

		public FrmCopyNewDb()
		{
			// The controls must exist before the lines below can set their properties.
			InitializeComponent();

			// Initialize form
			this.lblTableName.Text = string.Empty;

			// Index 0 is the "<select database type>" item. Both lists therefore start on the
			// placeholder, which btnCopy_Click rejects because it starts with "<".
			this.cbDbTypeSource.SelectedIndex = 0;
			this.cbDbTypeTarget.SelectedIndex  = 0;
		}

		#endregion

		#region AddParameter

		/// <summary>
		/// Adds one OLE DB parameter for a source column, picking the type from the column's .NET
		/// type. The value comes in as the text from DataRow.ToString, so a DBNull cell arrives as
		/// "". For number and date columns, "" becomes DBNull, so a missing Int32 is inserted as
		/// NULL. A string column keeps "", so a NULL string is inserted as an empty string. Callers
		/// add the parameters in column order so their positions match the placeholders. Any other
		/// column type shows an error box, and no parameter is added for that column.
		/// </summary>
		private void AddParamter(OleDbCommand cmd, DataColumn c, string dataValue)
		{
			if (c.DataType == typeof(System.String))
			{
				cmd.Parameters.Add(c.ColumnName, OleDbType.VarChar).Value = dataValue;
			}
			else if (c.DataType == typeof(System.Int16))
			{
				cmd.Parameters.Add(c.ColumnName, OleDbType.SmallInt).Value = dataValue.Length == 0 ? (object)DBNull.Value : dataValue;
			}
			else if (c.DataType == typeof(System.Int32))
			{
				cmd.Parameters.Add(c.ColumnName, OleDbType.Integer).Value = dataValue.Length == 0 ? (object)DBNull.Value : dataValue;
			}
			else if (c.DataType == typeof(System.DateTime))
			{
				cmd.Parameters.Add(c.ColumnName, OleDbType.Date).Value = dataValue.Length == 0 ? (object)DBNull.Value : dataValue;
			}
			else
			{
				MessageBox.Show("Unexpected error: " + c.DataType.ToString(),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Same type mapping as the OLE DB overload, but for SqlClient. Byte columns are also sent
		/// as SqlDbType.Int, and empty text becomes DBNull for every type except string.
		/// </summary>
		private void AddParamter(SqlCommand cmd, DataColumn c, string dataValue)
		{
			if (c.DataType == typeof(System.String))
			{
				cmd.Parameters.Add(c.ColumnName, SqlDbType.VarChar).Value = dataValue;
			}
			else if (c.DataType == typeof(System.Int16))
			{
				cmd.Parameters.Add(c.ColumnName, SqlDbType.SmallInt).Value = dataValue.Length == 0 ? (object)DBNull.Value : dataValue;
			}
			else if ((c.DataType == typeof(System.Int32)) ||
				(c.DataType == typeof(System.Byte)))
			{
				cmd.Parameters.Add(c.ColumnName, SqlDbType.Int).Value = dataValue.Length == 0 ? (object)DBNull.Value : dataValue;
			}
			else if (c.DataType == typeof(System.DateTime))
			{
				cmd.Parameters.Add(c.ColumnName, SqlDbType.DateTime).Value = dataValue.Length == 0 ? (object)DBNull.Value : dataValue;
			}
			else
			{
				MessageBox.Show("Unexpected error: " + c.DataType.ToString(),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Type mapping for MySQL. Unlike the other two overloads, this one passes the text as is
		/// for every type, including empty text.
		/// </summary>
		private void AddParamter(MySqlCommand cmd, DataColumn c, string dataValue)
		{
			if (c.DataType == typeof(System.String))
			{
				cmd.Parameters.Add(c.ColumnName, MySqlDbType.VarChar).Value = dataValue;
			}
			else if (c.DataType == typeof(System.Int16))
			{
				cmd.Parameters.Add(c.ColumnName, MySqlDbType.Int16).Value = dataValue;
			}
			else if (c.DataType == typeof(System.Int32))
			{
				cmd.Parameters.Add(c.ColumnName, MySqlDbType.Int32).Value = dataValue;
			}
			else if (c.DataType == typeof(System.DateTime))
			{
				cmd.Parameters.Add(c.ColumnName, MySqlDbType.DateTime).Value = dataValue;
			}
			else
			{
				MessageBox.Show("Unexpected error: " + c.DataType.ToString(),
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		/// <summary>
		/// Loads a whole source table into a new DataSet, and callers use that DataSet's first
		/// table. Each source connection is opened only while it is closed, so it is opened once
		/// and then reused for every later table. The OLE DB connect string is used exactly as
		/// typed. The SQL Server and MySQL connect strings get the user ID and password added by
		/// FormatConnectString. Returns null for any other source kind, and the callers turn that
		/// into an exception.
		/// </summary>
		private System.Data.DataSet GetFromDataSet(string tableName)
		{
			System.Data.DataSet dsFrom;

			if ((sourceDbms == DbmsName.Access) ||
				(sourceDbms == DbmsName.Db2) ||
				(sourceDbms == DbmsName.Oracle))
			{
				if (connFromOleDb.State == System.Data.ConnectionState.Closed)
				{
					connFromOleDb.ConnectionString = this.txtConnect.Text;
					connFromOleDb.Open();
				}

				// The optional source SQL prefix is placed in front of the select only on this OLE
				// DB path.
				OleDbDataAdapter da = new OleDbDataAdapter(this.txtSqlPrefix.Text +   "select * from " + tableName, connFromOleDb);
				dsFrom = new DataSet();
				da.Fill(dsFrom);
			}
			else if (sourceDbms == DbmsName.SQLServer)
			{
				if (connFromSql.State == System.Data.ConnectionState.Closed)
				{
					connFromSql.ConnectionString = FormatConnectString(this.txtConnect.Text,
						 this.txtPassword.Text, this.txtUserId.Text);
					connFromSql.Open();
				}

				SqlDataAdapter da = new SqlDataAdapter("select * from " + tableName, connFromSql);
				dsFrom = new DataSet();
				da.Fill(dsFrom);
			}
			else if (sourceDbms == DbmsName.MySQL)
			{
				if (connFromSql.State == System.Data.ConnectionState.Closed)
				{
					connFromMySql.ConnectionString = FormatConnectString(this.txtConnect.Text,
						this.txtPassword.Text, this.txtUserId.Text);
					connFromMySql.Open();
				}

				MySqlDataAdapter da = new MySqlDataAdapter("select * from " + tableName, connFromMySql);
				dsFrom = new DataSet();
				da.Fill(dsFrom);
			}
			else
			{
				return null;
			}

			return dsFrom;
		}

		/// <summary>
		/// Replaces the contents of one target table through OLE DB. The steps are: open the
		/// target, update the progress labels, read the source, delete the target rows, then insert
		/// each source row. Every failure either ends this table or is confirmed by the user. No
		/// exception reaches ProcessOleDb, so the next table is always tried.
		/// </summary>
		private void ProcessTableOleDb(string tableName)
		{
			try
			{
				if (this.connToOleDb.State == System.Data.ConnectionState.Closed)
					this.connToOleDb.Open();

				this.lblTableName.Text = tableName;
				// The label text is parsed as an integer and incremented, so the label must always
				// hold a number. btnCopy_Click resets it to "0".
				this.lblTotalTables.Text = (System.Convert.ToInt32(this.lblTotalTables.Text) + 1).ToString();
				// A new command has no connection, so this test always assigns connToOleDb.
				OleDbCommand cmd = new OleDbCommand();
				if (cmd.Connection == null || cmd.Connection.State == System.Data.ConnectionState.Closed)
					cmd.Connection = connToOleDb;

				DataSet dsFrom = GetFromDataSet(tableName);
				if (dsFrom == null)
					throw new System.ApplicationException("The from database could not be found or could not be opened.");

				try
				{
					// If the delete fails, OK carries on and inserts on top of the existing rows.
					// Cancel returns, which skips only this table.
					cmd.CommandText = this.txtSqlPrefixTarget.Text + "delete from " + tableName;
					cmd.ExecuteNonQuery();
				}
				catch (System.Exception ex)
				{
					if (DialogResult.Cancel == MessageBox.Show("Unable to delete existing records from " + tableName + "." + System.Environment.NewLine +
						System.Environment.NewLine + "Details" +
						System.Environment.NewLine + System.Environment.NewLine + ex.Message,
						Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Error))
						return;
				}

				this.lblRecordCount.Text = "0";
				// Lets the form repaint its labels during the long loop, which runs on the UI
				// thread.
				System.Windows.Forms.Application.DoEvents();
				for (int k=0; k<dsFrom.Tables[0].Rows.Count; k++)
				{
					this.lblRecordCount.Text = (System.Convert.ToInt32(this.lblRecordCount.Text) + 1).ToString();
					System.Windows.Forms.Application.DoEvents();

					System.Data.DataRow dr = dsFrom.Tables[0].Rows[k];

					// The command is reused for every row, so the previous row's parameters must
					// be removed first.
					cmd.Parameters.Clear();
					string columnName = string.Empty;
					// For columns Id and Name, the loop and the two Removes produce "insert into
					// Alert (Id, Name)  Values (@Id, @Name)". Each Remove cuts the trailing ", ".
					string cmdPrefix = "insert into " + tableName + " (";
					StringBuilder cmdText = new StringBuilder();
					cmdText.Append(cmdPrefix);

					StringBuilder valuesText = new StringBuilder();
					valuesText.Append(" Values (");

					int i=0;
					foreach (DataColumn c in dsFrom.Tables[0].Columns)
					{
						columnName = c.ColumnName;
						cmdText.Append(c.ColumnName).Append(", ");
						valuesText.Append("@").Append(c.ColumnName).Append(", ");
						// The index i follows the column order, so the value, the column name and
						// the placeholder stay in step. DateTime values are turned into text in
						// the current culture before they are sent.
						AddParamter(cmd, c, dr[i].ToString());
						i++;
					}

					cmdText.Remove(cmdText.Length -2, 2);
					cmdText.Append(") ");

					valuesText.Remove(valuesText.Length -2, 2);
					valuesText.Append(")");
					cmdText.Append(valuesText);
					cmdPrefix = cmdText.ToString();

					cmd.CommandText = this.txtSqlPrefixTarget.Text + cmdPrefix;

					cmd.CommandType = System.Data.CommandType.Text;
					try
					{
						// From here on, a non-duplicate insert error is reported against
						// "TableIndex" rather than the last column from the loop.
						columnName = "TableIndex";
						cmd.ExecuteNonQuery();
					}
					catch (System.Exception ex)
					{
						string msg = string.Empty;
						// Detects a key clash by a case-sensitive search for "duplicate" in the
						// provider's message text.
						if (ex.Message.Contains("duplicate"))
						{
							msg = "Record already exists." + System.Environment.NewLine + System.Environment.NewLine +
								"Details:" + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
						}
						else
						{
							// With table Job and a provider message, this reads "An error occured
							// processing table (Job) on (TableIndex)." followed by a blank line,
							// "Details:", another blank line and then the message.
							msg = string.Format(recordError, tableName, columnName, System.Environment.NewLine, ex.Message);
						}

						// Cancel stops the remaining rows of this table only. OK moves on to the
						// next row.
						if (DialogResult.Cancel == MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Error))
							return;
					}
				}
			}
			catch (System.Exception ex)
			{
				// Any other failure, such as the source read or the null-DataSet exception, ends
				// this table after showing the message.
				MessageBox.Show("Unexpected error: " + ex.Message,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Follows the same steps as ProcessTableOleDb against connToSql. Insert errors are caught
		/// per row only when they are SqlExceptions. Any other exception goes to the outer catch
		/// and ends the table.
		/// </summary>
		private void ProcessTableSqlServer(string tableName)
		{
			try
			{
				if (this.connToSql.State == System.Data.ConnectionState.Closed)
					this.connToSql.Open();

				this.lblTableName.Text = tableName;
				this.lblTotalTables.Text = (System.Convert.ToInt32(this.lblTotalTables.Text) + 1).ToString();
				// Repaints the table name and count before the source read, which can be slow.
				System.Windows.Forms.Application.DoEvents();

				SqlCommand cmd = new SqlCommand();
				cmd.Connection = connToSql;
				if (cmd.Connection.State == System.Data.ConnectionState.Closed)
					cmd.Connection = connToSql;

				DataSet dsFrom = GetFromDataSet(tableName);
				if (dsFrom == null)
					throw new System.ApplicationException("The from database could not be found or could not be opened.");

				try
				{
					cmd.CommandText = this.txtSqlPrefix.Text + "delete from " + tableName;
					cmd.ExecuteNonQuery();
				}
				catch (System.Exception ex)
				{
					if (DialogResult.Cancel == MessageBox.Show("Unable to delete existing records from " + tableName + "." + System.Environment.NewLine +
						System.Environment.NewLine + "Details" +
						System.Environment.NewLine + System.Environment.NewLine + ex.Message,
						Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Error))
						return;
				}

				this.lblRecordCount.Text = "0";
				System.Windows.Forms.Application.DoEvents();
				for (int k=0; k<dsFrom.Tables[0].Rows.Count; k++)
				{
					this.lblRecordCount.Text = (System.Convert.ToInt32(this.lblRecordCount.Text) + 1).ToString();
					System.Windows.Forms.Application.DoEvents();

					System.Data.DataRow dr = dsFrom.Tables[0].Rows[k];

					cmd.Parameters.Clear();
					string columnName = string.Empty;
					string cmdPrefix = "insert into " + tableName + " (";
					StringBuilder cmdText = new StringBuilder();
					cmdText.Append(cmdPrefix);

					StringBuilder valuesText = new StringBuilder();
					valuesText.Append(" Values (");

					int i=0;
					foreach (DataColumn c in dsFrom.Tables[0].Columns)
					{
						columnName = c.ColumnName;
						cmdText.Append(c.ColumnName).Append(", ");
						valuesText.Append("@").Append(c.ColumnName).Append(", ");
						AddParamter(cmd, c, dr[i].ToString());
						i++;
					}

					cmdText.Remove(cmdText.Length -2, 2);
					cmdText.Append(") ");

					valuesText.Remove(valuesText.Length -2, 2);
					valuesText.Append(")");
					cmdText.Append(valuesText);
					cmdPrefix = cmdText.ToString();

					cmd.CommandText = this.txtSqlPrefixTarget.Text + cmdPrefix;

					cmd.CommandType = System.Data.CommandType.Text;
					try
					{
						columnName = "TableIndex";
						cmd.ExecuteNonQuery();
					}
					catch (System.Data.SqlClient.SqlException ex)
					{
						string msg = string.Empty;
						if (ex.Message.Contains("duplicate"))
						{
							msg = "Record already exists." + System.Environment.NewLine + System.Environment.NewLine +
								"Details:" + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
						}
						else
						{
							msg = string.Format(recordError, tableName, columnName, System.Environment.NewLine, ex.Message);
						}

						if (DialogResult.Cancel == MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Error))
							return;
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("Unexpected error: " + ex.Message,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Follows the same delete-then-insert steps as ProcessTableOleDb, against connToMySql.
		/// </summary>
		private void ProcessTableMySql(string tableName)
		{
			try
			{
				this.connToMySql.Open();

				this.lblTableName.Text = tableName;
				System.Windows.Forms.Application.DoEvents();
				this.lblTotalTables.Text = (System.Convert.ToInt32(this.lblTotalTables.Text) + 1).ToString();
				MySqlCommand cmd = new MySqlCommand();

				if (cmd.Connection.State == System.Data.ConnectionState.Closed)
					cmd.Connection = connToMySql;

				DataSet dsFrom = GetFromDataSet(tableName);
				if (dsFrom == null)
					throw new System.ApplicationException("The from database could not be found or could not be opened.");

				try
				{
					cmd.CommandText = this.txtSqlPrefix.Text + "delete from " + tableName;
					cmd.ExecuteNonQuery();
				}
				catch (System.Exception ex)
				{
					if (DialogResult.Cancel == MessageBox.Show("Unable to delete existing records from " + tableName + "." + System.Environment.NewLine +
						System.Environment.NewLine + "Details" +
						System.Environment.NewLine + System.Environment.NewLine + ex.Message,
						Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Error))
						return;
				}

				this.lblRecordCount.Text = "0";
				System.Windows.Forms.Application.DoEvents();
				for (int k=0; k<dsFrom.Tables[0].Rows.Count; k++)
				{
					this.lblRecordCount.Text = (System.Convert.ToInt32(this.lblRecordCount.Text) + 1).ToString();
					System.Windows.Forms.Application.DoEvents();

					System.Data.DataRow dr = dsFrom.Tables[0].Rows[k];

					cmd.Parameters.Clear();
					string columnName = string.Empty;
					string cmdPrefix = "insert into " + tableName + " (";
					StringBuilder cmdText = new StringBuilder();
					cmdText.Append(cmdPrefix);

					StringBuilder valuesText = new StringBuilder();
					valuesText.Append(" Values (");

					int i=0;
					foreach (DataColumn c in dsFrom.Tables[0].Columns)
					{
						columnName = c.ColumnName;
						cmdText.Append(c.ColumnName).Append(", ");
						valuesText.Append("@").Append(c.ColumnName).Append(", ");
						AddParamter(cmd, c, dr[i].ToString());
						i++;
					}

					cmdText.Remove(cmdText.Length -2, 2);
					cmdText.Append(") ");

					valuesText.Remove(valuesText.Length -2, 2);
					valuesText.Append(")");
					cmdText.Append(valuesText);
					cmdPrefix = cmdText.ToString();

					cmd.CommandText = this.txtSqlPrefixTarget.Text + cmdPrefix;

					cmd.CommandType = System.Data.CommandType.Text;
					try
					{
						columnName = "TableIndex";
						cmd.ExecuteNonQuery();
					}
					catch (System.Data.SqlClient.SqlException ex)
					{
						string msg = string.Empty;
						if (ex.Message.Contains("duplicate"))
						{
							msg = "Record already exists." + System.Environment.NewLine + System.Environment.NewLine +
								"Details:" + System.Environment.NewLine + System.Environment.NewLine + ex.Message;
						}
						else
						{
							msg = string.Format(recordError, tableName, columnName, System.Environment.NewLine, ex.Message);
						}

						if (DialogResult.Cancel == MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Error))
							return;
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("Unexpected error: " + ex.Message,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Copies the 23 tables in this fixed order. Each call handles its own errors, so a failure
		/// or a Cancel in one table still lets the later tables run.
		/// </summary>
		private void ProcessOleDb()
		{
			ProcessTableOleDb("Alert");
			ProcessTableOleDb("AlertOperList");
			ProcessTableOleDb("Application");
			ProcessTableOleDb("ComputerGroup");
			ProcessTableOleDb("ComputerGroupComputer");
			ProcessTableOleDb("Depend");
			ProcessTableOleDb("Job");
			ProcessTableOleDb("JobStep");
			ProcessTableOleDb("NotifyConfig");
			ProcessTableOleDb("Operation");
			ProcessTableOleDb("Operator");
			ProcessTableOleDb("Param");
			ProcessTableOleDb("ParamGroup");
			ProcessTableOleDb("ParamgroupParam");
			ProcessTableOleDb("Runbook");
			ProcessTableOleDb("SchedSpecificDates");
			ProcessTableOleDb("SchedSpecificTime");
			ProcessTableOleDb("Schedule");
			ProcessTableOleDb("Step");
			ProcessTableOleDb("StepOper");
			ProcessTableOleDb("UserObjectAccess");
			ProcessTableOleDb("UserProfile");
			ProcessTableOleDb("UserRole");
		}

		/// <summary>
		/// Same table list and order as ProcessOleDb, written through SqlClient.
		/// </summary>
		private void ProcessSqlServer()
		{
			ProcessTableSqlServer("Alert");
			ProcessTableSqlServer("AlertOperList");
			ProcessTableSqlServer("Application");
			ProcessTableSqlServer("ComputerGroup");
			ProcessTableSqlServer("ComputerGroupComputer");
			ProcessTableSqlServer("Depend");
			ProcessTableSqlServer("Job");
			ProcessTableSqlServer("JobStep");
			ProcessTableSqlServer("NotifyConfig");
			ProcessTableSqlServer("Operation");
			ProcessTableSqlServer("Operator");
			ProcessTableSqlServer("Param");
			ProcessTableSqlServer("ParamGroup");
			ProcessTableSqlServer("ParamgroupParam");
			ProcessTableSqlServer("Runbook");
			ProcessTableSqlServer("SchedSpecificDates");
			ProcessTableSqlServer("SchedSpecificTime");
			ProcessTableSqlServer("Schedule");
			ProcessTableSqlServer("Step");
			ProcessTableSqlServer("StepOper");
			ProcessTableSqlServer("UserObjectAccess");
			ProcessTableSqlServer("UserProfile");
			ProcessTableSqlServer("UserRole");
		}

		/// <summary>
		/// Same table list and order as ProcessOleDb, written through the MySQL provider.
		/// </summary>
		private void ProcessMySql()
		{
			ProcessTableMySql("Alert");
			ProcessTableMySql("AlertOperList");
			ProcessTableMySql("Application");
			ProcessTableMySql("ComputerGroup");
			ProcessTableMySql("ComputerGroupComputer");
			ProcessTableMySql("Depend");
			ProcessTableMySql("Job");
			ProcessTableMySql("JobStep");
			ProcessTableMySql("NotifyConfig");
			ProcessTableMySql("Operation");
			ProcessTableMySql("Operator");
			ProcessTableMySql("Param");
			ProcessTableMySql("ParamGroup");
			ProcessTableMySql("ParamgroupParam");
			ProcessTableMySql("Runbook");
			ProcessTableMySql("SchedSpecificDates");
			ProcessTableMySql("SchedSpecificTime");
			ProcessTableMySql("Schedule");
			ProcessTableMySql("Step");
			ProcessTableMySql("StepOper");
			ProcessTableMySql("UserObjectAccess");
			ProcessTableMySql("UserProfile");
			ProcessTableMySql("UserRole");
		}
		#endregion

		#region Form event handlers

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Tests the source connection using the kind stored by the source drop-down handler. The
		/// finally block restores the cursor even if the test throws.
		/// </summary>
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				sqlUtil.TestConnection(txtConnect.Text, txtUserId.Text, txtPassword.Text, sourceDbms);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Target counterpart of btnTest_Click, using targetDbms and the target text boxes.
		/// </summary>
		private void btnTestTarget_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				sqlUtil.TestConnection(txtConnectTarget.Text, txtUserIdTarget.Text, txtPasswordTarget.Text, targetDbms);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}

		}

		/// <summary>
		/// Shows the example connect string for the chosen database type. Text that matches no case
		/// leaves the example box unchanged. The example is copied into the entry box only when
		/// that box is blank or whitespace. So after switching from Access to SQL Server, an Access
		/// string the user already typed is kept.
		/// </summary>
		private void ShowDatabaseExample(RadDropDownList cbDbType, RadTextBox tb, RadTextBox tbEnter)
		{
			switch(cbDbType.Text)
			{
				case "Access":
					tb.Text = FrmDbCreate.AccessExample;		
					break;

				case "Db2": // DB2
					tb.Text = FrmDbCreate.Db2Example1;		
					break;

				case "MySQL": // MySQL
					tb.Text = FrmDbCreate.MySqlExample;
					break;

				case "Oracle": // Oracle
					tb.Text = FrmDbCreate.OracleExample;		
					break;

				case "SQL Server": // Sql Server
					tb.Text = FrmDbCreate.SqlServerExample;		
					break;
			}

			if (tbEnter.Text.Trim().Length == 0)
				tbEnter.Text = tb.Text;
		}

		private void btnCopyExample_Click(object sender, System.EventArgs e)
		{
			// The example box stays empty until a database type with an example has been chosen.
			if (this.txtExample.Text.Length == 0)
			{
				MessageBox.Show("You must select a Database Type.", Application.ProductName, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
            }

			this.txtConnect.Text = this.txtExample.Text;
		}

		private void btnCopyExampleTarget_Click(object sender, System.EventArgs e)
		{
			if (this.txtExampleTarget.Text.Length == 0)
			{
				MessageBox.Show("You must select a Database Type.", Application.ProductName, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
            }

			this.txtConnectTarget.Text = this.txtExampleTarget.Text;
		}

		#endregion

		/// <summary>
		/// Adds the credentials to a connect string. Both "Server=x;" and "Server=x" become
		/// "Server=x;password=p;uid=u". An empty password still adds "password=;".
		/// </summary>
		private string FormatConnectString(string conn, string pwd, string userId)
		{
			if (conn.EndsWith(";"))
				conn = conn + "password=" + pwd + ";uid=" + userId;
			else
				conn = conn + ";password=" + pwd + ";uid=" + userId;

			return conn;
		}

		/// <summary>
		/// Runs the whole copy. It resets the counters, then rejects placeholder selections,
		/// identical connect strings and an unconfirmed overwrite. It then routes to one Process
		/// method by the target drop-down text. Errors thrown outside the per-table handlers are
		/// shown here, and every connection is closed afterwards.
		/// </summary>
		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			this.lblRecordCount.Text = "0";
			this.lblTotalRecords.Text = "0";
			this.lblTableName.Text = string.Empty;
			this.lblTotalTables.Text = "0";

			if (this.cbDbTypeTarget.Text.StartsWith("<") ||
				this.cbDbTypeSource.Text.StartsWith("<"))
			{
				MessageBox.Show("You must select a source and target database type.",
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Only identical text is caught, after lowercasing and trimming. "Data Source=X" and
			// "data source=x " count as the same, but two differently written strings for one
			// database do not.
			if (this.txtConnectTarget.Text.ToLower().Trim() == this.txtConnect.Text.ToLower().Trim())
			{
				MessageBox.Show("The source and target database cannot be the same.",
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (MessageBox.Show("All existing data in the target database is removed.  Click OK to continue or" +
                " Cancel to abort the copy.",
				Application.ProductName,MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
			{
				return;
			}

			try
			{
				// Access or DB2 or Oracle
				if ((this.cbDbTypeTarget.Text == DbmsName.Access.ToString()) ||
					(this.cbDbTypeTarget.Text == DbmsName.Db2.ToString()) ||
					(this.cbDbTypeTarget.Text == DbmsName.Oracle.ToString()))
				{
					this.connToOleDb.ConnectionString = FormatConnectString(this.txtConnectTarget.Text,
						this.txtPasswordTarget.Text, this.txtUserIdTarget.Text);
					ProcessOleDb();
				}
					// Sql Server
				else if (this.cbDbTypeTarget.Text.Contains("Server"))
				{
					this.connToSql.ConnectionString = FormatConnectString(this.txtConnectTarget.Text,
						this.txtPasswordTarget.Text, this.txtUserIdTarget.Text);
					ProcessSqlServer();
				}
					// MySQL
				else if (this.cbDbTypeTarget.Text == DbmsName.MySQL.ToString())
				{
					this.connToMySql.ConnectionString = FormatConnectString(this.txtConnectTarget.Text,
						this.txtPasswordTarget.Text, this.txtUserId.Text);
					ProcessMySql();
				}

				// This message is shown after any branch, and also when no branch matched and
				// nothing was copied.
				MessageBox.Show("Processing of copy has completed.",
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch(System.Exception ex)
			{
				MessageBox.Show("Unexpected error:  " + ex.Message,
					Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Each connection is closed only if it is open, so connections that this copy
				// never used are skipped.
				if (connFromOleDb != null && connFromOleDb.State == System.Data.ConnectionState.Open)
					connFromOleDb.Close();

				if (connFromSql.State == System.Data.ConnectionState.Open)
					connFromSql.Close();

				if (connFromMySql.State == System.Data.ConnectionState.Open)
					this.connFromMySql.Close();

				if (connToOleDb != null && connToOleDb.State == System.Data.ConnectionState.Open)
					connToOleDb.Close();

				if (connToSql.State == System.Data.ConnectionState.Open)
					connToSql.Close();

				if (connToMySql.State == System.Data.ConnectionState.Open)
					this.connToMySql.Close();
			}

			this.lblTableName.Text = string.Empty;
			// Lets the cleared label repaint before the handler returns.
			System.Windows.Forms.Application.DoEvents();
		}

		private void radLabel8_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Turns the source drop-down text into a DbmsName. "SQL Server" is handled by name because
		/// the enum member SQLServer has no space. Other text is parsed without regard to case, so
		/// "Access" gives DbmsName.Access, and text that matches no member makes Enum.Parse throw.
		/// </summary>
		private void cbDbTypeSource_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
		{
			// For the placeholder, the example box is left unchanged and the kind goes back to the
			// Access default.
			if (this.cbDbTypeSource.Text == "<select database type>")
			{
				this.sourceDbms = DbmsName.Access;
				return;
			}

			ShowDatabaseExample(this.cbDbTypeSource, this.txtExample, this.txtConnect);
			if (this.cbDbTypeSource.Text == "SQL Server")
				this.sourceDbms = DbmsName.SQLServer;
			else
				this.sourceDbms = (DbmsName) Enum.Parse(typeof(DbmsName), this.cbDbTypeSource.Text, true);
		}

		/// <summary>
		/// Target counterpart of the source handler. It sets targetDbms, which only the target Test
		/// Connection reads.
		/// </summary>
		private void cbDbTypeTarget_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
		{
			if (this.cbDbTypeTarget.Text == "<select database type>")
			{
				targetDbms = DbmsName.Access;
				return;
			}

			ShowDatabaseExample(this.cbDbTypeTarget, this.txtExampleTarget, this.txtConnectTarget);
			if (this.cbDbTypeTarget.Text == "SQL Server")
				this.targetDbms = DbmsName.SQLServer;
			else
				this.targetDbms = (DbmsName) Enum.Parse(typeof(DbmsName), this.cbDbTypeTarget.Text, true);
		}

		private void FrmCopyNewDb_Load(object sender, System.EventArgs e)
		{
			SetButtonFlat(this.btnCopyExample);
			SetButtonFlat(this.btnCopyExampleTarget);
		}

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container owns toolTip1, which InitializeComponent created with it.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCopyNewDb));
			Telerik.WinControls.UI.RadListDataItem radListDataItem1 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem2 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem3 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem4 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem5 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem6 = new Telerik.WinControls.UI.RadListDataItem();
			this.btnCopyExample = new Telerik.WinControls.UI.RadButton();
			this.btnCopyExampleTarget = new Telerik.WinControls.UI.RadButton();
			this.wizardHeader1 = new ReflectionIT.Common.Windows.Forms.WizardHeader();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
			this.btnTest = new Telerik.WinControls.UI.RadButton();
			this.cbDbTypeSource = new Telerik.WinControls.UI.RadDropDownList();
			this.txtPassword = new Telerik.WinControls.UI.RadTextBox();
			this.txtUserId = new Telerik.WinControls.UI.RadTextBox();
			this.txtSqlPrefix = new Telerik.WinControls.UI.RadTextBox();
			this.txtConnect = new Telerik.WinControls.UI.RadTextBox();
			this.txtExample = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.radGroupBox3 = new Telerik.WinControls.UI.RadGroupBox();
			this.lblTotalRecords = new Telerik.WinControls.UI.RadLabel();
			this.lblRecordCount = new Telerik.WinControls.UI.RadLabel();
			this.radLabel18 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel17 = new Telerik.WinControls.UI.RadLabel();
			this.lblTotalTables = new Telerik.WinControls.UI.RadLabel();
			this.lblTableName = new Telerik.WinControls.UI.RadLabel();
			this.radLabel14 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel9 = new Telerik.WinControls.UI.RadLabel();
			this.btnHelp = new Telerik.WinControls.UI.RadButton();
			this.btnDone = new Telerik.WinControls.UI.RadButton();
			this.btnCopy = new Telerik.WinControls.UI.RadButton();
			this.cbDbTypeTarget = new Telerik.WinControls.UI.RadDropDownList();
			this.radLabel10 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel11 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel12 = new Telerik.WinControls.UI.RadLabel();
			this.btnTestTarget = new Telerik.WinControls.UI.RadButton();
			this.radLabel13 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel8 = new Telerik.WinControls.UI.RadLabel();
			this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
			this.txtPasswordTarget = new Telerik.WinControls.UI.RadTextBox();
			this.txtUserIdTarget = new Telerik.WinControls.UI.RadTextBox();
			this.txtSqlPrefixTarget = new Telerik.WinControls.UI.RadTextBox();
			this.txtConnectTarget = new Telerik.WinControls.UI.RadTextBox();
			this.txtExampleTarget = new Telerik.WinControls.UI.RadTextBox();
			this.radLabel7 = new Telerik.WinControls.UI.RadLabel();
			((System.ComponentModel.ISupportInitialize)(this.btnCopyExample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopyExampleTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).BeginInit();
			this.radGroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnTest)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDbTypeSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserId)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlPrefix)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtConnect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtExample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox3)).BeginInit();
			this.radGroupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblTotalRecords)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblRecordCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel18)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel17)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblTotalTables)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblTableName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel14)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnDone)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDbTypeTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel12)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnTestTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel13)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).BeginInit();
			this.radGroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtPasswordTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserIdTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlPrefixTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtConnectTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtExampleTarget)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCopyExample
			// 
			this.btnCopyExample.DisplayStyle = Telerik.WinControls.DisplayStyle.Image;
			this.btnCopyExample.Image = global::AlneNo.SmartBatch.DatabaseMigration.Properties.Resources.CopyHS;
			this.btnCopyExample.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCopyExample.Location = new System.Drawing.Point(105, 86);
			this.btnCopyExample.Name = "btnCopyExample";
			this.btnCopyExample.Size = new System.Drawing.Size(22, 22);
			this.btnCopyExample.TabIndex = 2;
			this.toolTip1.SetToolTip(this.btnCopyExample, "Copy example connect string.");
			this.btnCopyExample.Click += new System.EventHandler(this.btnCopyExample_Click);
			// 
			// btnCopyExampleTarget
			// 
			this.btnCopyExampleTarget.Image = global::AlneNo.SmartBatch.DatabaseMigration.Properties.Resources.CopyHS;
			this.btnCopyExampleTarget.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCopyExampleTarget.Location = new System.Drawing.Point(105, 86);
			this.btnCopyExampleTarget.Name = "btnCopyExampleTarget";
			this.btnCopyExampleTarget.Size = new System.Drawing.Size(22, 22);
			this.btnCopyExampleTarget.TabIndex = 2;
			this.toolTip1.SetToolTip(this.btnCopyExampleTarget, "Copy example connect string.");
			this.btnCopyExampleTarget.Click += new System.EventHandler(this.btnCopyExampleTarget_Click);
			// 
			// wizardHeader1
			// 
			this.wizardHeader1.BackColor = System.Drawing.Color.White;
			this.wizardHeader1.Description = "Enter source and target information for copy.  For more info click on Help.";
			this.wizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
			this.wizardHeader1.Image = ((System.Drawing.Image)(resources.GetObject("wizardHeader1.Image")));
			this.wizardHeader1.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader1.Name = "wizardHeader1";
			this.wizardHeader1.Size = new System.Drawing.Size(472, 60);
			this.wizardHeader1.TabIndex = 84;
			this.wizardHeader1.Text = "Copy data to a new database";
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.radGroupBox1.Controls.Add(this.btnTest);
			this.radGroupBox1.Controls.Add(this.cbDbTypeSource);
			this.radGroupBox1.Controls.Add(this.txtPassword);
			this.radGroupBox1.Controls.Add(this.txtUserId);
			this.radGroupBox1.Controls.Add(this.txtSqlPrefix);
			this.radGroupBox1.Controls.Add(this.txtConnect);
			this.radGroupBox1.Controls.Add(this.txtExample);
			this.radGroupBox1.Controls.Add(this.btnCopyExample);
			this.radGroupBox1.Controls.Add(this.radLabel6);
			this.radGroupBox1.Controls.Add(this.radLabel5);
			this.radGroupBox1.Controls.Add(this.radLabel4);
			this.radGroupBox1.Controls.Add(this.radLabel3);
			this.radGroupBox1.Controls.Add(this.radLabel2);
			this.radGroupBox1.Controls.Add(this.radLabel1);
			this.radGroupBox1.HeaderText = "Source Database Connect Info";
			this.radGroupBox1.Location = new System.Drawing.Point(12, 66);
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Size = new System.Drawing.Size(448, 201);
			this.radGroupBox1.TabIndex = 0;
			this.radGroupBox1.Text = "Source Database Connect Info";
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(343, 174);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(100, 24);
			this.btnTest.TabIndex = 7;
			this.btnTest.Text = "Test Connection";
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// cbDbTypeSource
			// 
			this.cbDbTypeSource.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
			radListDataItem1.Text = "<select database type>";
			radListDataItem2.Text = "Access";
			radListDataItem3.Text = "SQL Server";
			this.cbDbTypeSource.Items.Add(radListDataItem1);
			this.cbDbTypeSource.Items.Add(radListDataItem2);
			this.cbDbTypeSource.Items.Add(radListDataItem3);
			this.cbDbTypeSource.Location = new System.Drawing.Point(146, 17);
			this.cbDbTypeSource.Name = "cbDbTypeSource";
			this.cbDbTypeSource.Size = new System.Drawing.Size(297, 20);
			this.cbDbTypeSource.TabIndex = 0;
			this.cbDbTypeSource.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.cbDbTypeSource_SelectedIndexChanged);
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(248, 119);
			this.txtPassword.MaxLength = 32;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(95, 20);
			this.txtPassword.TabIndex = 5;
			// 
			// txtUserId
			// 
			this.txtUserId.Location = new System.Drawing.Point(57, 119);
			this.txtUserId.MaxLength = 32;
			this.txtUserId.Name = "txtUserId";
			this.txtUserId.Size = new System.Drawing.Size(116, 20);
			this.txtUserId.TabIndex = 4;
			// 
			// txtSqlPrefix
			// 
			this.txtSqlPrefix.Location = new System.Drawing.Point(146, 152);
			this.txtSqlPrefix.MaxLength = 1000;
			this.txtSqlPrefix.Name = "txtSqlPrefix";
			this.txtSqlPrefix.Size = new System.Drawing.Size(297, 20);
			this.txtSqlPrefix.TabIndex = 6;
			// 
			// txtConnect
			// 
			this.txtConnect.Location = new System.Drawing.Point(146, 86);
			this.txtConnect.MaxLength = 1000;
			this.txtConnect.Name = "txtConnect";
			this.txtConnect.Size = new System.Drawing.Size(297, 20);
			this.txtConnect.TabIndex = 3;
			// 
			// txtExample
			// 
			this.txtExample.Location = new System.Drawing.Point(146, 53);
			this.txtExample.MaxLength = 1000;
			this.txtExample.Name = "txtExample";
			this.txtExample.ReadOnly = true;
			this.txtExample.Size = new System.Drawing.Size(297, 20);
			this.txtExample.TabIndex = 1;
			// 
			// radLabel6
			// 
			this.radLabel6.Location = new System.Drawing.Point(6, 152);
			this.radLabel6.Name = "radLabel6";
			this.radLabel6.Size = new System.Drawing.Size(111, 18);
			this.radLabel6.TabIndex = 3;
			this.radLabel6.Text = "SQL Prefix (optional):";
			// 
			// radLabel5
			// 
			this.radLabel5.Location = new System.Drawing.Point(186, 119);
			this.radLabel5.Name = "radLabel5";
			this.radLabel5.Size = new System.Drawing.Size(56, 18);
			this.radLabel5.TabIndex = 1;
			this.radLabel5.Text = "Password:";
			// 
			// radLabel4
			// 
			this.radLabel4.Location = new System.Drawing.Point(6, 119);
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Size = new System.Drawing.Size(45, 18);
			this.radLabel4.TabIndex = 1;
			this.radLabel4.Text = "User ID:";
			// 
			// radLabel3
			// 
			this.radLabel3.Location = new System.Drawing.Point(6, 86);
			this.radLabel3.Name = "radLabel3";
			this.radLabel3.Size = new System.Drawing.Size(74, 18);
			this.radLabel3.TabIndex = 2;
			this.radLabel3.Text = "Connect with:";
			// 
			// radLabel2
			// 
			this.radLabel2.Location = new System.Drawing.Point(6, 53);
			this.radLabel2.Name = "radLabel2";
			this.radLabel2.Size = new System.Drawing.Size(128, 18);
			this.radLabel2.TabIndex = 1;
			this.radLabel2.Text = "Example Connect String:";
			// 
			// radLabel1
			// 
			this.radLabel1.Location = new System.Drawing.Point(6, 20);
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Size = new System.Drawing.Size(82, 18);
			this.radLabel1.TabIndex = 0;
			this.radLabel1.Text = "Database Type:";
			// 
			// radGroupBox3
			// 
			this.radGroupBox3.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.radGroupBox3.Controls.Add(this.lblTotalRecords);
			this.radGroupBox3.Controls.Add(this.lblRecordCount);
			this.radGroupBox3.Controls.Add(this.radLabel18);
			this.radGroupBox3.Controls.Add(this.radLabel17);
			this.radGroupBox3.Controls.Add(this.lblTotalTables);
			this.radGroupBox3.Controls.Add(this.lblTableName);
			this.radGroupBox3.Controls.Add(this.radLabel14);
			this.radGroupBox3.Controls.Add(this.radLabel9);
			this.radGroupBox3.HeaderText = "Status";
			this.radGroupBox3.Location = new System.Drawing.Point(12, 477);
			this.radGroupBox3.Name = "radGroupBox3";
			this.radGroupBox3.Size = new System.Drawing.Size(448, 73);
			this.radGroupBox3.TabIndex = 91;
			this.radGroupBox3.Text = "Status";
			// 
			// lblTotalRecords
			// 
			this.lblTotalRecords.Location = new System.Drawing.Point(369, 43);
			this.lblTotalRecords.Name = "lblTotalRecords";
			this.lblTotalRecords.Size = new System.Drawing.Size(12, 18);
			this.lblTotalRecords.TabIndex = 7;
			this.lblTotalRecords.Text = "0";
			// 
			// lblRecordCount
			// 
			this.lblRecordCount.Location = new System.Drawing.Point(369, 23);
			this.lblRecordCount.Name = "lblRecordCount";
			this.lblRecordCount.Size = new System.Drawing.Size(12, 18);
			this.lblRecordCount.TabIndex = 6;
			this.lblRecordCount.Text = "0";
			// 
			// radLabel18
			// 
			this.radLabel18.Location = new System.Drawing.Point(285, 43);
			this.radLabel18.Name = "radLabel18";
			this.radLabel18.Size = new System.Drawing.Size(77, 18);
			this.radLabel18.TabIndex = 5;
			this.radLabel18.Text = "Record Count:";
			// 
			// radLabel17
			// 
			this.radLabel17.Location = new System.Drawing.Point(285, 23);
			this.radLabel17.Name = "radLabel17";
			this.radLabel17.Size = new System.Drawing.Size(77, 18);
			this.radLabel17.TabIndex = 4;
			this.radLabel17.Text = "Record Count:";
			// 
			// lblTotalTables
			// 
			this.lblTotalTables.Location = new System.Drawing.Point(106, 43);
			this.lblTotalTables.Name = "lblTotalTables";
			this.lblTotalTables.Size = new System.Drawing.Size(12, 18);
			this.lblTotalTables.TabIndex = 3;
			this.lblTotalTables.Text = "0";
			// 
			// lblTableName
			// 
			this.lblTableName.Location = new System.Drawing.Point(106, 21);
			this.lblTableName.Name = "lblTableName";
			this.lblTableName.Size = new System.Drawing.Size(75, 18);
			this.lblTableName.TabIndex = 2;
			this.lblTableName.Text = "lblTableName";
			// 
			// radLabel14
			// 
			this.radLabel14.Location = new System.Drawing.Point(6, 43);
			this.radLabel14.Name = "radLabel14";
			this.radLabel14.Size = new System.Drawing.Size(94, 18);
			this.radLabel14.TabIndex = 1;
			this.radLabel14.Text = "Tables Processed:";
			// 
			// radLabel9
			// 
			this.radLabel9.Location = new System.Drawing.Point(6, 22);
			this.radLabel9.Name = "radLabel9";
			this.radLabel9.Size = new System.Drawing.Size(69, 18);
			this.radLabel9.TabIndex = 0;
			this.radLabel9.Text = "Table Name:";
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(12, 556);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 24);
			this.btnHelp.TabIndex = 1;
			this.btnHelp.Text = "Help";
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(309, 556);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(75, 24);
			this.btnDone.TabIndex = 2;
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.Location = new System.Drawing.Point(385, 556);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(75, 24);
			this.btnCopy.TabIndex = 3;
			this.btnCopy.Text = "Copy";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// cbDbTypeTarget
			// 
			this.cbDbTypeTarget.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
			radListDataItem4.Text = "<select database type>";
			radListDataItem5.Text = "Access";
			radListDataItem6.Text = "SQL Server";
			this.cbDbTypeTarget.Items.Add(radListDataItem4);
			this.cbDbTypeTarget.Items.Add(radListDataItem5);
			this.cbDbTypeTarget.Items.Add(radListDataItem6);
			this.cbDbTypeTarget.Location = new System.Drawing.Point(146, 17);
			this.cbDbTypeTarget.Name = "cbDbTypeTarget";
			this.cbDbTypeTarget.Size = new System.Drawing.Size(297, 20);
			this.cbDbTypeTarget.TabIndex = 0;
			this.cbDbTypeTarget.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.cbDbTypeTarget_SelectedIndexChanged);
			// 
			// radLabel10
			// 
			this.radLabel10.Location = new System.Drawing.Point(6, 119);
			this.radLabel10.Name = "radLabel10";
			this.radLabel10.Size = new System.Drawing.Size(45, 18);
			this.radLabel10.TabIndex = 14;
			this.radLabel10.Text = "User ID:";
			// 
			// radLabel11
			// 
			this.radLabel11.Location = new System.Drawing.Point(186, 119);
			this.radLabel11.Name = "radLabel11";
			this.radLabel11.Size = new System.Drawing.Size(56, 18);
			this.radLabel11.TabIndex = 15;
			this.radLabel11.Text = "Password:";
			// 
			// radLabel12
			// 
			this.radLabel12.Location = new System.Drawing.Point(6, 152);
			this.radLabel12.Name = "radLabel12";
			this.radLabel12.Size = new System.Drawing.Size(111, 18);
			this.radLabel12.TabIndex = 16;
			this.radLabel12.Text = "SQL Prefix (optional):";
			// 
			// btnTestTarget
			// 
			this.btnTestTarget.Location = new System.Drawing.Point(343, 174);
			this.btnTestTarget.Name = "btnTestTarget";
			this.btnTestTarget.Size = new System.Drawing.Size(100, 24);
			this.btnTestTarget.TabIndex = 7;
			this.btnTestTarget.Text = "Test Connection";
			this.btnTestTarget.Click += new System.EventHandler(this.btnTestTarget_Click);
			// 
			// radLabel13
			// 
			this.radLabel13.Location = new System.Drawing.Point(6, 53);
			this.radLabel13.Name = "radLabel13";
			this.radLabel13.Size = new System.Drawing.Size(128, 18);
			this.radLabel13.TabIndex = 2;
			this.radLabel13.Text = "Example Connect String:";
			// 
			// radLabel8
			// 
			this.radLabel8.Location = new System.Drawing.Point(6, 86);
			this.radLabel8.Name = "radLabel8";
			this.radLabel8.Size = new System.Drawing.Size(74, 18);
			this.radLabel8.TabIndex = 18;
			this.radLabel8.Text = "Connect with:";
			this.radLabel8.Click += new System.EventHandler(this.radLabel8_Click);
			// 
			// radGroupBox2
			// 
			this.radGroupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.radGroupBox2.Controls.Add(this.txtPasswordTarget);
			this.radGroupBox2.Controls.Add(this.txtUserIdTarget);
			this.radGroupBox2.Controls.Add(this.txtSqlPrefixTarget);
			this.radGroupBox2.Controls.Add(this.btnCopyExampleTarget);
			this.radGroupBox2.Controls.Add(this.txtConnectTarget);
			this.radGroupBox2.Controls.Add(this.txtExampleTarget);
			this.radGroupBox2.Controls.Add(this.radLabel7);
			this.radGroupBox2.Controls.Add(this.radLabel8);
			this.radGroupBox2.Controls.Add(this.radLabel13);
			this.radGroupBox2.Controls.Add(this.btnTestTarget);
			this.radGroupBox2.Controls.Add(this.radLabel12);
			this.radGroupBox2.Controls.Add(this.radLabel11);
			this.radGroupBox2.Controls.Add(this.radLabel10);
			this.radGroupBox2.Controls.Add(this.cbDbTypeTarget);
			this.radGroupBox2.HeaderText = "Target Database Connect Info";
			this.radGroupBox2.Location = new System.Drawing.Point(12, 271);
			this.radGroupBox2.Name = "radGroupBox2";
			this.radGroupBox2.Size = new System.Drawing.Size(448, 201);
			this.radGroupBox2.TabIndex = 90;
			this.radGroupBox2.Text = "Target Database Connect Info";
			// 
			// txtPasswordTarget
			// 
			this.txtPasswordTarget.Location = new System.Drawing.Point(248, 119);
			this.txtPasswordTarget.MaxLength = 32;
			this.txtPasswordTarget.Name = "txtPasswordTarget";
			this.txtPasswordTarget.PasswordChar = '*';
			this.txtPasswordTarget.Size = new System.Drawing.Size(95, 20);
			this.txtPasswordTarget.TabIndex = 5;
			// 
			// txtUserIdTarget
			// 
			this.txtUserIdTarget.Location = new System.Drawing.Point(57, 119);
			this.txtUserIdTarget.MaxLength = 32;
			this.txtUserIdTarget.Name = "txtUserIdTarget";
			this.txtUserIdTarget.Size = new System.Drawing.Size(116, 20);
			this.txtUserIdTarget.TabIndex = 4;
			// 
			// txtSqlPrefixTarget
			// 
			this.txtSqlPrefixTarget.Location = new System.Drawing.Point(146, 152);
			this.txtSqlPrefixTarget.MaxLength = 1000;
			this.txtSqlPrefixTarget.Name = "txtSqlPrefixTarget";
			this.txtSqlPrefixTarget.Size = new System.Drawing.Size(297, 20);
			this.txtSqlPrefixTarget.TabIndex = 6;
			// 
			// txtConnectTarget
			// 
			this.txtConnectTarget.Location = new System.Drawing.Point(146, 86);
			this.txtConnectTarget.MaxLength = 1000;
			this.txtConnectTarget.Name = "txtConnectTarget";
			this.txtConnectTarget.Size = new System.Drawing.Size(297, 20);
			this.txtConnectTarget.TabIndex = 3;
			// 
			// txtExampleTarget
			// 
			this.txtExampleTarget.Location = new System.Drawing.Point(146, 53);
			this.txtExampleTarget.MaxLength = 1000;
			this.txtExampleTarget.Name = "txtExampleTarget";
			this.txtExampleTarget.ReadOnly = true;
			this.txtExampleTarget.Size = new System.Drawing.Size(297, 20);
			this.txtExampleTarget.TabIndex = 1;
			// 
			// radLabel7
			// 
			this.radLabel7.Location = new System.Drawing.Point(6, 20);
			this.radLabel7.Name = "radLabel7";
			this.radLabel7.Size = new System.Drawing.Size(82, 18);
			this.radLabel7.TabIndex = 19;
			this.radLabel7.Text = "Database Type:";
			// 
			// FrmCopyNewDb
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(472, 585);
			this.Controls.Add(this.btnCopy);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.radGroupBox3);
			this.Controls.Add(this.radGroupBox2);
			this.Controls.Add(this.radGroupBox1);
			this.Controls.Add(this.wizardHeader1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmCopyNewDb";
			this.RootElement.ApplyShapeToControl = true;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Copy to new database";
			this.Load += new System.EventHandler(this.FrmCopyNewDb_Load);
			((System.ComponentModel.ISupportInitialize)(this.btnCopyExample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopyExampleTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).EndInit();
			this.radGroupBox1.ResumeLayout(false);
			this.radGroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.btnTest)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDbTypeSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserId)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlPrefix)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtConnect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtExample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox3)).EndInit();
			this.radGroupBox3.ResumeLayout(false);
			this.radGroupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblTotalRecords)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblRecordCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel18)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel17)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblTotalTables)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblTableName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel14)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnDone)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbDbTypeTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel12)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnTestTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel13)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).EndInit();
			this.radGroupBox2.ResumeLayout(false);
			this.radGroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtPasswordTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserIdTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtSqlPrefixTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtConnectTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtExampleTarget)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Private members

		/// <summary>
		/// recordError placeholders: {0} is the table, {1} is the column label, {2} is a newline
		/// and {3} is the provider message. The three ProcessTable methods share this text.
		/// </summary>
		private static string recordError = "An error occured processing table ({0}) on ({1}).{2}" +
			"{2}Details:{2}{2}{3}";

		/// <summary>
		/// The control fields below are created and laid out in InitializeComponent.
		/// </summary>
		private Telerik.WinControls.UI.RadButton btnCopyExample;
		private Telerik.WinControls.UI.RadButton btnCopyExampleTarget;
		private Telerik.WinControls.UI.RadLabel radLabel7;
		private Telerik.WinControls.UI.RadLabel radLabel6;
		private Telerik.WinControls.UI.RadLabel radLabel5;
		private Telerik.WinControls.UI.RadLabel radLabel4;
		private Telerik.WinControls.UI.RadLabel radLabel3;
		private Telerik.WinControls.UI.RadLabel radLabel2;
		private Telerik.WinControls.UI.RadLabel radLabel1;
		private Telerik.WinControls.UI.RadGroupBox radGroupBox1;
		private Telerik.WinControls.UI.RadTextBox txtPassword;
		private Telerik.WinControls.UI.RadTextBox txtUserId;
		private Telerik.WinControls.UI.RadTextBox txtSqlPrefix;
		private Telerik.WinControls.UI.RadTextBox txtConnect;
		private Telerik.WinControls.UI.RadTextBox txtExample;
		private Telerik.WinControls.UI.RadDropDownList cbDbTypeSource;
		private Telerik.WinControls.UI.RadDropDownList cbDbTypeTarget;
		private Telerik.WinControls.UI.RadButton btnTest;
		private Telerik.WinControls.UI.RadLabel radLabel10;
		private Telerik.WinControls.UI.RadLabel radLabel11;
		private Telerik.WinControls.UI.RadLabel radLabel12;
		private Telerik.WinControls.UI.RadButton btnTestTarget;
		private Telerik.WinControls.UI.RadLabel radLabel13;
		private Telerik.WinControls.UI.RadLabel radLabel8;
		private Telerik.WinControls.UI.RadGroupBox radGroupBox2;
		private Telerik.WinControls.UI.RadTextBox txtPasswordTarget;
		private Telerik.WinControls.UI.RadTextBox txtUserIdTarget;
		private Telerik.WinControls.UI.RadTextBox txtSqlPrefixTarget;
		private Telerik.WinControls.UI.RadTextBox txtConnectTarget;
		private Telerik.WinControls.UI.RadTextBox txtExampleTarget;
		private Telerik.WinControls.UI.RadGroupBox radGroupBox3;
		private Telerik.WinControls.UI.RadLabel lblTotalRecords;
		/// <summary>
		/// Counts the rows of the current table. It is reset to "0" for each table and incremented
		/// by parsing its own text.
		/// </summary>
		private Telerik.WinControls.UI.RadLabel lblRecordCount;
		private Telerik.WinControls.UI.RadLabel radLabel18;
		private Telerik.WinControls.UI.RadLabel radLabel17;
		/// <summary>
		/// Counts the tables started so far. Each ProcessTable method parses and increments it, so
		/// it must only ever hold a number.
		/// </summary>
		private Telerik.WinControls.UI.RadLabel lblTotalTables;
		private Telerik.WinControls.UI.RadLabel lblTableName;
		private Telerik.WinControls.UI.RadLabel radLabel14;
		private Telerik.WinControls.UI.RadLabel radLabel9;
		private Telerik.WinControls.UI.RadButton btnHelp;
		private Telerik.WinControls.UI.RadButton btnDone;
		private Telerik.WinControls.UI.RadButton btnCopy;
		#endregion
	}
}
