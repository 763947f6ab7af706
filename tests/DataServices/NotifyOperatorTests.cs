/*
 * Tests operators, their alert-list membership, queued notifications and the per-application
 * notification settings against the database. Membership rows are inserted with plain SQL, and the
 * operator list manager then filters by alert list. Notifications are written, read back in order,
 * and deleted one at a time or per application.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class NotifyOperatorTests
	{
		[Fact]
		public void OperatorOnAnAlertListIsListedByTheList()
		{
			string appName = Db.Unique("App");
			OperatorData ann = new OperatorData { AppName = appName, Name = "ann", NotifyByEmail = true, EmailAddress = "ann@example.org", EmailFormat = EmailMessageFormat.Html, NotifyMonBTime = new DateTime(2000, 1, 1, 8, 0, 0) };
			OperatorWriter.Write(ann, true);
			OperatorWriter.Write(new OperatorData { AppName = appName, Name = "bob" }, true);
			Assert.Throws<ApplicationException>(() => OperatorWriter.Write(ann, true));
			// Links ann to the alert list "night" directly, since the operator writer does not
			// write this table.
			Db.Run("Insert Into AlertOperList (AppName, AlertListName, OperatorName) Values (@P0, 'night', 'ann')", appName);

			Assert.Equal(2, OperatorListManager.Instance(appName).OperatorList.Count);
			// With an alert list name, only the operators on that list are returned, keyed by
			// application name plus operator name.
			SortedList night = OperatorListManager.Instance(appName, "night").OperatorList;
			OperatorData read = (OperatorData)night[appName + "ann"];
			Assert.Single(night);
			Assert.Equal(EmailMessageFormat.Html, read.EmailFormat);
			// Only the time of day is checked, so the date part of NotifyMonBTime does not matter
			// here.
			Assert.Equal(8, read.NotifyMonBTime.Hour);

			ann.EmailAddress = "ann@example.com";
			OperatorWriter.Write(ann, false);
			Assert.Equal("ann@example.com", OperatorListManager.Instance().Item(appName, "ann").EmailAddress);
			OperatorWriter.Delete(ann);
			Assert.Null(OperatorListManager.Instance().Item(appName, "ann"));
		}

		[Fact]
		public void NotificationWaitsInOrderUntilDeletedAndConfigIsKeptPerApplication()
		{
			string appName = Db.Unique("App");
			new NotifyWriter(new NotifyData { AppName = appName, AlertListName = "night", MessageAlpha = "first", Type = NotificationType.Failed, DateTime = DateTime.Now }).Write();
			new NotifyWriter(new NotifyData { AppName = appName, AlertListName = "night", MessageAlpha = "second", DateTime = DateTime.Now }).Write();
			ArrayList mine = new ArrayList();
			// The shared list holds every application's notifications, so only this test's are
			// kept, in the list's order.
			foreach (NotifyData nd in NotifyListManager.Instance().NotifyList.Values)
				if (nd.AppName == appName)
					mine.Add(nd);
			Assert.Equal("first", ((NotifyData)mine[0]).MessageAlpha);
			Assert.Equal(NotificationType.Failed, ((NotifyData)mine[0]).Type);
			new NotifyWriter((NotifyData)mine[0]).Delete();
			Assert.Equal(1, Db.Count("Notification", appName));
			// Everything for the application passed in is removed, and the empty NotifyData given
			// to the writer plays no part.
			new NotifyWriter(new NotifyData()).DeleteAll(appName);
			Assert.Equal(0, Db.Count("Notification", appName));

			Assert.Null(NotifyConfigReader.ReadConfigData(appName));
			NotifyConfigData ncd = new NotifyConfigData { AppName = appName, SmtpMailServerName = "127.0.0.1", SmtpMailServerPort = "2525" };
			new NotifyConfigWriter(ncd).Write();
			ncd.SmtpSendFromAddr = "batch@example.org";
			// The second Write updates the existing settings row, as the sender address read back
			// shows.
			new NotifyConfigWriter(ncd).Write();
			NotifyConfigData read = NotifyConfigReader.ReadConfigData(appName);
			Assert.Equal("2525", read.SmtpMailServerPort);
			Assert.Equal("batch@example.org", read.SmtpSendFromAddr);
			new NotifyConfigWriter(ncd).Delete();
			Assert.Null(NotifyConfigReader.ReadConfigData(appName));
		}
	}
}
