/*
 * Tests the application group and alert list data services against the database. The writers
 * insert or update rows, and the list managers and readers read them back. Each test uses a unique
 * application name, so its rows and the static lists do not mix with other runs.
 */
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class ApplicationAlertTests
	{
		[Fact]
		public void ApplicationGroupIsAddedUpdatedListedAndDeletedWithItsRows()
		{
			ApplicationData app = new ApplicationData();
			app.AppName = Db.Unique("App");
			app.Description = "first";
			app.ModUser = "tester";
			// The same Write call first inserts the group and, when repeated below, updates its
			// description.
			ApplicationWriter.Write(app);
			Assert.Equal("first", ApplicationListManager.Instance().Item(app.AppName).Description);

			app.Description = "second";
			ApplicationWriter.Write(app);
			Assert.Equal("second", ApplicationListManager.Instance().Item(app.AppName).Description);
			Assert.True(ApplicationReader.ApplicationGroupCount() >= 1);

			AlertData alert = new AlertData();
			alert.AppName = app.AppName;
			alert.Name = "alert";
			AlertWriter.Write(alert, true);
			// Deleting the group also removes its alerts, as the zero count below checks.
			ApplicationWriter.Delete(app);
			Assert.Null(ApplicationListManager.Instance().Item(app.AppName));
			Assert.Equal(0, Db.Count("Alert", app.AppName));
		}

		[Fact]
		public void AlertListKeepsItsOperators()
		{
			string appName = Db.Unique("App");
			AlertData alert = new AlertData();
			alert.AppName = appName;
			alert.Name = "Night";
			alert.OriginalName = alert.Name;
			alert.Description = "night shift";
			alert.AlertOperators = Operators(appName, "Night", "ann", "bob");
			AlertWriter.Write(alert, true);
			// Operators are stored apart from the alert. Deleting them and then writing the new
			// set replaces the list, which is why bob is gone after the second round.
			AlertOperatorWriter.Delete(alert.AppName, alert.Name);
			AlertOperatorWriter.Write(alert.AlertOperators);

			AlertData read = AlertListManager.Instance(appName).Item(appName, "Night");
			Assert.Equal("night shift", read.Description);
			Assert.Equal(2, read.AlertOperators.Count);
			// Gives the name of the alert list that holds the operator, or null when none does.
			Assert.Equal("Night", AlertReader.ReadOperatorInAlertList(appName, "bob"));

			alert.Description = "late shift";
			alert.AlertOperators = Operators(appName, "Night", "cid");
			AlertWriter.Write(alert, false);
			AlertOperatorWriter.Delete(alert.AppName, alert.Name);
			AlertOperatorWriter.Write(alert.AlertOperators);
			read = AlertListManager.Instance(appName).Item(appName, "Night");
			Assert.Equal("late shift", read.Description);
			Assert.Single(read.AlertOperators);
			Assert.Null(AlertReader.ReadOperatorInAlertList(appName, "bob"));

			AlertWriter.Delete(alert);
			AlertOperatorWriter.Delete(alert.AppName, alert.Name);
			Assert.Null(AlertListManager.Instance(appName).Item(appName, "Night"));
			Assert.Equal(0, Db.Count("AlertOperList", appName));
		}

		/// <summary>
		/// The list is keyed by operator name, so a name passed twice makes SortedList.Add throw.
		/// </summary>
		static SortedList Operators(string appName, string alertName, params string[] names)
		{
			SortedList list = new SortedList();
			foreach (string name in names)
			{
				AlertOperatorData op = new AlertOperatorData();
				op.AppName = appName;
				op.AlertListName = alertName;
				op.OperatorName = name;
				list.Add(name, op);
			}
			return list;
		}
	}
}
