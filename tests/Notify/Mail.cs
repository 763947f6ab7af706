using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.Tools;
using Xunit;
using Server = SmartBatch.Tests.ExecutiveServer.Server;

namespace SmartBatch.Tests.Notify
{
	/// <summary>
	/// An SMTP receiver on 127.0.0.1:2525 for the mail setting the tests write. The notification
	/// server that the Executive Server starts is ended at the end with "NSStop" on its port, as
	/// the server's NotifyStop ends it.
	/// </summary>
	public sealed class Mail : IDisposable
	{
		public readonly string Maildir = Path.Combine(Tool.TempDir(), "maildir");
		private readonly Process smtp;

		public Mail()
		{
			smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + Maildir) { UseShellExecute = false });
			Server.WaitUntil(() => Send(2525, null), 30, "the SMTP receiver");
		}

		public void Dispose()
		{
			if (Send(3231, "NSStop"))
				Server.WaitUntil(() => !Send(3231, null), 30, "the notification server to stop");
			smtp.Kill();
		}

		private static bool Send(int port, string text)
		{
			try
			{
				using (TcpClient client = new TcpClient("127.0.0.1", port))
				{
					if (text != null)
						client.GetStream().Write(System.Text.Encoding.ASCII.GetBytes(text), 0, text.Length);
				}
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		/// <summary>
		/// The first mail received for the address, waited for.
		/// </summary>
		public string To(string address)
		{
			string found = null;
			Server.WaitUntil(() =>
			{
				if (Directory.Exists(Path.Combine(Maildir, "new")))
					foreach (string file in Directory.GetFiles(Path.Combine(Maildir, "new")))
						if (File.ReadAllText(file).Contains("To: " + address))
							found = File.ReadAllText(file);
				return found != null;
			}, 60, "a mail to " + address);
			return found;
		}

		public static string Address(string appName, string name)
		{
			return name + "." + appName.ToLower() + "@example.org";
		}

		/// <summary>
		/// The alert list "oncall" of two operators available all week, ann for text mails and bob
		/// for HTML mails, and the group's mail setting naming the receiver.
		/// </summary>
		public static void AlertList(Server server, string appName)
		{
			server.Facade<IFacade>("ApplicationGroups").Add(new ApplicationData { AppName = appName, Description = "notify" });
			AlertData oncall = new AlertData { AppName = appName, Name = "oncall", Description = "on call", AlertOperators = new SortedList() };
			DateTime from = new DateTime(2000, 1, 1, 0, 0, 0), to = new DateTime(2000, 1, 1, 23, 59, 0);
			foreach (string name in new string[] { "ann", "bob" })
			{
				server.Facade<IFacade>("Operators").Add(new OperatorData
				{
					AppName = appName, Name = name, Enabled = true, NotifyByEmail = true, EmailAddress = Address(appName, name),
					EmailFormat = name == "bob" ? EmailMessageFormat.Html : EmailMessageFormat.Text, DaysAvailable = 127,
					NotifySunBTime = from, NotifySunETime = to, NotifyMonBTime = from, NotifyMonETime = to, NotifyTueBTime = from, NotifyTueETime = to,
					NotifyWedBTime = from, NotifyWedETime = to, NotifyThuBTime = from, NotifyThuETime = to, NotifyFriBTime = from, NotifyFriETime = to,
					NotifySatBTime = from, NotifySatETime = to
				});
				oncall.AlertOperators.Add(name, new AlertOperatorData { AppName = appName, AlertListName = "oncall", OperatorName = name });
			}
			server.Facade<IFacade>("Alerts").Add(oncall);
			new NotifyConfigWriter(new NotifyConfigData { AppName = appName, SmtpMailServerName = "127.0.0.1", SmtpMailServerPort = "2525", SmtpSendFromAddr = "batch@example.org" }).Write();
		}
	}
}
