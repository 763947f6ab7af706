using System;
using System.IO;
using System.Text;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.Notify
{
	[Collection("Executive Server")]
	public class NotificationServerTests
	{
		readonly ExecutiveServer es;

		public NotificationServerTests(ExecutiveServer es)
		{
			this.es = es;
		}

		static string Window()
		{
			return File.ReadAllText(Path.Combine(Tool.OutDir, "NotificationServerLogs", "NS.log"));
		}

		[Fact]
		public void AFailedOperationIsMailedWithItsLogToTheAlertListAndListedInTheWindow()
		{
			string appName = Db.Unique("Ns");
			ExecutiveServer.AlertList(appName);
			string log = Path.Combine(Tool.TempDir(), "fails.log");
			OperationData od = ExecutiveServer.Operation(appName, "fails", "echo disk full > " + log + "; exit 3");
			od.OutputLogFile = log;
			od.NotifyOn = NotifyOption.NotifyOnFailure;
			od.AlertNameFailure = "oncall";
			od.AttachLogFileFailure = true;
			Operations operations = ExecutiveServer.Facade<Operations>(FacadeUrl.Operations);
			operations.Add(od);
			operations.Execute((OperationData)operations.Item(appName, "fails"), false);

			string text = es.MailsTo(ExecutiveServer.Address(appName, "ann"), 1)[0];
			string html = es.MailsTo(ExecutiveServer.Address(appName, "bob"), 1)[0];
			foreach (string mail in new string[] { text, html })
			{
				Assert.Contains("Subject: NS MSG Failed Operation fails", mail);
				Assert.Contains("filename=fails.log", mail);
				Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("disk full\n")), mail);
			}
			Assert.Contains("Exit code (3)", text);
			Assert.Contains("content-type: text/html", html);
			Assert.Contains("<p>Operation: fails</p>", html);
			Assert.Contains("-> E-mail sent to " + ExecutiveServer.Address(appName, "ann"), Window());
		}

		[Fact]
		public void SmartNotifyDeliversItsMessageToTheAlertList()
		{
			string appName = Db.Unique("Ns");
			ExecutiveServer.AlertList(appName);
			string output;
			Assert.Equal(0, Tool.Run("SmartNotify.exe", "AppName=" + appName + " AlertList=oncall \"Message=disk almost full\" Computer=127.0.0.1", out output));

			string mail = es.MailsTo(ExecutiveServer.Address(appName, "ann"), 1)[0];
			Assert.Contains("Subject: NS MSG: disk almost full", mail);
			Assert.Contains("-> E-mail sent to " + ExecutiveServer.Address(appName, "ann"), Window());
		}
	}
}
