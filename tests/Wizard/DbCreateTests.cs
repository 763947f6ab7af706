/*
 * Drives the database settings form on the Ui thread. It fills the form for SQL Server, saves it,
 * and checks what the server settings handler reads back and what a new form shows; it also checks
 * the messages of the connection test. The save test overwrites esservice.xml next to the test
 * configuration file and restores its text in finally.
 */
using System.IO;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DatabaseMigration;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;
using Telerik.WinControls.UI;
using Xunit;

namespace SmartBatch.Tests.Wizard
{
	/// <summary>
	/// The database tests read the server's settings file that these tests write, so they share
	/// the collection and the file is put back afterwards.
	/// </summary>
	[Collection("Database")]
	public class DbCreateTests
	{
		/// <summary>
		/// Shows the form so that its controls are live, then chooses index 1, which the tests
		/// treat as SQL Server, and fills in the fields.
		/// </summary>
		static FrmDbCreate SqlServer(string instance, string database, string user, string password)
		{
			FrmDbCreate form = new FrmDbCreate(false);
			form.Show();
			Ui.Field<RadDropDownList>(form, "cbDbType").SelectedIndex = 1;
			Ui.Field<RadTextBox>(form, "txtInstanceName").Text = instance;
			Ui.Field<RadTextBox>(form, "txtDatabaseName").Text = database;
			Ui.Field<RadTextBox>(form, "txtUserId").Text = user;
			Ui.Field<RadTextBox>(form, "txtPassword").Text = password;
			return form;
		}

		[Fact]
		public void SavedSettingsAreWhatTheServerReadsAndWhatTheFormShowsAgain()
		{
			// The product must be MySQL before the save, so reading SQL Server afterwards can only
			// come from this save.
			Assert.Equal(DbmsName.MySQL, Database.DatabaseProduct);
			string file = Path.Combine(Path.GetDirectoryName(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), "esservice.xml");
			string saved = File.ReadAllText(file);
			try
			{
				Ui.Run(() =>
				{
					// Saving shows two message boxes, and both are answered OK; the second one
					// holds the success message.
					using (Dialogs dialogs = new Dialogs(DialogResult.OK))
					using (FrmDbCreate form = SqlServer("127.0.0.1", "SbWizard", "sa", "secret7"))
					{
						Ui.Click(Ui.Field<Button>(form, "btnSave"));
						Assert.Equal("Database configuration settings have been saved successfully.", dialogs.Texts[1]);
					}
				});

				ServerData sd = ServerSettingsHandler.Instance().LoadServerSettings();
				Assert.Equal(DbmsName.SQLServer, (DbmsName)System.Enum.Parse(typeof(DbmsName), sd.DatabaseType, true));
				// The connection string holds no user or password; those are stored apart, and the
				// password is encrypted.
				Assert.Equal("initial catalog=SbWizard;data source=127.0.0.1;Connect Timeout=30", sd.Connect);
				Assert.Equal("sa", sd.DatabaseUser);
				Assert.Equal("secret7", Crypto.Decrypt(sd.DatabasePassword));

				Ui.Run(() =>
				{
					using (FrmDbCreate form = new FrmDbCreate(false))
					{
						Assert.Equal("SQL Server", Ui.Field<RadDropDownList>(form, "cbDbType").Text);
						Assert.Equal("127.0.0.1", Ui.Field<RadTextBox>(form, "txtInstanceName").Text);
						Assert.Equal("SbWizard", Ui.Field<RadTextBox>(form, "txtDatabaseName").Text);
						Assert.Equal("sa", Ui.Field<RadTextBox>(form, "txtUserId").Text);
						Assert.Equal("secret7", Ui.Field<RadTextBox>(form, "txtPassword").Text);
					}
				});
			}
			finally
			{
				File.WriteAllText(file, saved);
			}
		}

		[Fact]
		public void TestConnectionReportsMissingFieldsAndTheFailedConnection()
		{
			Ui.Run(() =>
			{
				using (Dialogs dialogs = new Dialogs())
				{
					using (FrmDbCreate form = SqlServer("127.0.0.1", "", "sa", "secret7"))
					{
						Ui.Click(Ui.Field<Button>(form, "btnTest"));
						Ui.Field<RadTextBox>(form, "txtDatabaseName").Text = "SbWizard";
						Ui.Click(Ui.Field<Button>(form, "btnTest"));
						Ui.Field<RadDropDownList>(form, "cbDbType").SelectedIndex = 0;
						Ui.Click(Ui.Field<Button>(form, "btnTest"));
					}
					Assert.Equal("You must enter a Database Name.", dialogs.Texts[0]);
					Assert.StartsWith("Unable to connect to database.  ", dialogs.Texts[1]);
					Assert.Equal("The file name was either not provided or the file () does not exist.", dialogs.Texts[2]);
				}
			});
		}
	}
}
