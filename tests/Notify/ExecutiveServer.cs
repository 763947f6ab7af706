using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.Notify
{
	/// <summary>
	/// The Executive Server started from the install folder under mono-service as the README starts
	/// it, with an SMTP receiver on 127.0.0.1:2525 for the mail settings the tests write. The server
	/// starts the notification server when a notification arrives; both stop at the end.
	/// </summary>
	public class ExecutiveServer : IDisposable
	{
		public readonly string Maildir = Path.Combine(Tool.TempDir(), "maildir");
		readonly Process smtp;

		public ExecutiveServer()
		{
			foreach (int port in new int[] { 2525, 3230, 3231, 3234 })
				Assert.False(Listening(port), "Port " + port + " is taken; the tests start their own servers there.");
			smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + Maildir) { UseShellExecute = false });
			ProcessStartInfo es = new ProcessStartInfo("mono-service", "-d:" + Tool.OutDir + " -l:" + Lock + " -m:esservice.exe esservice.exe") { UseShellExecute = false, WorkingDirectory = Tool.OutDir };
			es.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(Tool.OutDir, "EventLog");
			Process.Start(es).WaitForExit();
			WaitUntil(() => Listening(3230) && Listening(2525), 60);
			SmartBatch.Tests.Facade.RemotingTests.RegisterClientChannel();
		}

		static string Lock { get { return Path.Combine(Tool.OutDir, "esservice.lock"); } }

		public void Dispose()
		{
			// The notification server ends on "NSStop" at its port, as the server's NotifyStop sends it.
			Send(3231, "NSStop");
			Process.Start("kill", File.ReadAllText(Lock).Trim()).WaitForExit();
			WaitUntil(() => !Listening(3230) && !Listening(3231), 30);
			smtp.Kill();
		}

		public static bool Listening(int port)
		{
			return Send(port, null);
		}

		static bool Send(int port, string text)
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

		public static void WaitUntil(Func<bool> done, int seconds)
		{
			for (int i = 0; i < seconds * 10 && !done(); i++)
				Thread.Sleep(100);
			Assert.True(done());
		}

		public static T Facade<T>(FacadeUrl name)
		{
			return (T)Activator.GetObject(typeof(T), "tcp://127.0.0.1:3230/" + name + ".tcp");
		}

		/// <summary>
		/// The mails received so far for the address, waiting for the first.
		/// </summary>
		public string[] MailsTo(string address, int count)
		{
			ArrayList mails = new ArrayList();
			WaitUntil(() =>
			{
				mails.Clear();
				if (Directory.Exists(Path.Combine(Maildir, "new")))
					foreach (string file in Directory.GetFiles(Path.Combine(Maildir, "new")))
					{
						string mail = File.ReadAllText(file);
						if (mail.Contains("To: " + address))
							mails.Add(mail);
					}
				return mails.Count >= count;
			}, 60);
			return (string[])mails.ToArray(typeof(string));
		}

		/// <summary>
		/// An application group with the alert list "oncall" of two operators available all week:
		/// ann takes text mails, bob HTML mails; the group's mail setting names the receiver.
		/// </summary>
		public static void AlertList(string appName)
		{
			Facade<ApplicationGroups>(FacadeUrl.ApplicationGroups).Add(new ApplicationData { AppName = appName, Description = "notify" });
			AlertData oncall = new AlertData { AppName = appName, Name = "oncall", Description = "on call", AlertOperators = new SortedList() };
			foreach (string name in new string[] { "ann", "bob" })
			{
				DateTime from = new DateTime(2000, 1, 1, 0, 0, 0), to = new DateTime(2000, 1, 1, 23, 59, 0);
				Facade<Operators>(FacadeUrl.Operators).Add(new OperatorData
				{
					AppName = appName, Name = name, Enabled = true, NotifyByEmail = true, EmailAddress = Address(appName, name),
					EmailFormat = name == "bob" ? EmailMessageFormat.Html : EmailMessageFormat.Text, DaysAvailable = 127,
					NotifySunBTime = from, NotifySunETime = to, NotifyMonBTime = from, NotifyMonETime = to, NotifyTueBTime = from, NotifyTueETime = to,
					NotifyWedBTime = from, NotifyWedETime = to, NotifyThuBTime = from, NotifyThuETime = to, NotifyFriBTime = from, NotifyFriETime = to,
					NotifySatBTime = from, NotifySatETime = to
				});
				oncall.AlertOperators.Add(name, new AlertOperatorData { AppName = appName, AlertListName = "oncall", OperatorName = name });
			}
			Facade<Alerts>(FacadeUrl.Alerts).Add(oncall);
			new NotifyConfigWriter(new NotifyConfigData { AppName = appName, SmtpMailServerName = "127.0.0.1", SmtpMailServerPort = "2525", SmtpSendFromAddr = "batch@example.org" }).Write();
		}

		public static string Address(string appName, string name)
		{
			return name + "." + appName.ToLower() + "@example.org";
		}

		/// <summary>
		/// An operation of the group that runs the shell command on this computer.
		/// </summary>
		public static OperationData Operation(string appName, string name, string command)
		{
			OperationData od = new OperationData { AppName = appName, Name = name, Description = name, OperationText = "/bin/sh -c \"" + command + "\"", ExitCodeExpression = "^0$", ExitCodeMatchCount = 1 };
			return od;
		}
	}

	[CollectionDefinition("Executive Server")]
	public class ExecutiveServerCollection : ICollectionFixture<ExecutiveServer>
	{
	}
}
