/*
 * Checks the path from an event to delivered mail. The Server fixture runs the Executive Server,
 * which starts the notification server, and the Mail fixture receives what is sent. The
 * constructor registers the client remoting channel and, through Mail.AlertList, gives the group
 * an alert list with two recipients: one reads text mail, the other HTML. Each test triggers a
 * notification in a different way, then checks both recipients' mail and the lines the
 * notification server writes to its log.
 */
using System;
using System.IO;
using System.Text;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.ExecutiveServer;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.Notify
{
	/// <summary>
	/// Notifications go from the Executive Server to the notification server that it starts, which
	/// mails them to the alert list's operators and lists them in its window (and its log).
	/// </summary>
	[Collection("Database")]
	public class NotificationServerTests : IClassFixture<Server>, IClassFixture<Mail>
	{
		private readonly Server server;
		private readonly Mail mail;
		private readonly string appName = Db.Unique("Ns");

		public NotificationServerTests(Server server, Mail mail)
		{
			this.server = server;
			this.mail = mail;
			SmartBatch.Tests.Facade.RemotingTests.RegisterClientChannel();
			Mail.AlertList(server, appName);
		}

		/// <summary>
		/// The window's lines are written to its log as they are listed.
		/// </summary>
		private static void Listed(string line)
		{
			// Polls the notification server's log for up to 30 seconds until the line appears.
			Server.WaitUntil(() => Server.Read(Path.Combine(Tool.OutDir, "NotificationServerLogs", "NS.log")).Contains(line), 30, "the window to list " + line);
		}

		[Fact]
		public void AFailedOperationIsMailedWithItsLogToTheAlertListAndListedInTheWindow()
		{
			string log = Path.Combine(Tool.TempDir(), "fails.log");
			// The command writes "disk full" to its output log and exits with 3. Since only exit
			// code 0 matches, the run fails, and the log is attached to the failure mail.
			OperationData od = new OperationData { AppName = appName, Name = "fails", Description = "fails", OperationText = "/bin/sh -c \"echo disk full > " + log + "; exit 3\"",
				OutputLogFile = log, ExitCodeExpression = "^0$", ExitCodeMatchCount = 1, NotifyOn = NotifyOption.NotifyOnFailure, AlertNameFailure = "oncall", AttachLogFileFailure = true };
			IOperations operations = server.Facade<IOperations>("Operations");
			((IFacade)operations).Add(od);
			operations.Execute(od, false);

			string text = mail.To(Mail.Address(appName, "ann"));
			string html = mail.To(Mail.Address(appName, "bob"));
			foreach (string received in new string[] { text, html })
			{
				Assert.Contains("Subject: NS MSG Failed Operation fails", received);
				Assert.Contains("filename=fails.log", received);
				// echo adds a newline, so the attachment's base64 is taken over "disk full\n".
				Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("disk full\n")), received);
			}
			Assert.Contains("Exit code (3)", text);
			Assert.Contains("content-type: text/html", html);
			Assert.Contains("<p>Operation: fails</p>", html);
			Listed("-> E-mail sent to " + Mail.Address(appName, "ann"));
		}

		[Fact]
		public void SmartNotifyDeliversItsMessageToTheAlertList()
		{
			string output;
			// SmartNotify.exe sends straight to the alert list and must exit with 0.
			Assert.Equal(0, Tool.Run("SmartNotify.exe", "AppName=" + appName + " AlertList=oncall \"Message=disk almost full\"", out output));

			Assert.Contains("Subject: NS MSG: disk almost full", mail.To(Mail.Address(appName, "ann")));
			Listed("-> E-mail sent to " + Mail.Address(appName, "bob"));
		}

		[Fact]
		public void AMessageWithNoHtmlTemplateReachesHtmlReadersAsText()
		{
			// A Test notification added through the Notifications facade, with no operation behind
			// it.
			server.Facade<INotifications>("Notifications").Add(new NotifyData { AppName = appName, AlertListName = "oncall", MessageAlpha = "test text", Type = NotificationType.Test, DateTime = DateTime.Now });

			string html = mail.To(Mail.Address(appName, "bob"));
			Assert.Contains("test text", html);
			// The HTML reader still gets the message, but as plain text, with no text/html part.
			Assert.DoesNotContain("content-type: text/html", html);
		}
	}
}
