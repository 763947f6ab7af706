/*
 * Starts an aiosmtpd receiver that writes to a maildir and runs SmartSendMail.exe once for a text
 * mail and once for an HTML mail, each with the same attachment. It then finds each message in
 * maildir/new by subject and checks its content type, body, recipient and attachment. A second
 * test checks that too few arguments print the count and the usage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace SmartBatch.Tests.Tools
{
	public class SmartSendMailTests
	{
		// System.Web.Mail always speaks to port 25 of the Server= host; aiosmtpd receives there into
		// a maildir.
		static Process StartReceiver(string maildir)
		{
			ProcessStartInfo info = new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + maildir);
			info.UseShellExecute = false;
			Process receiver = Process.Start(info);
			// Polls up to 100 times at 100 ms, about ten seconds, until the port accepts.
			// Otherwise it ends the process and throws.
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", 25).Close(); return receiver; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			receiver.Kill();
			throw new InvalidOperationException("aiosmtpd did not start on 127.0.0.1:25");
		}

		[Fact]
		public void DeliversATextAndAnHtmlMailWithTheAttachment()
		{
			string dir = Tool.TempDir();
			string maildir = Path.Combine(dir, "maildir");
			File.WriteAllText(Path.Combine(dir, "body.txt"), "plain body");
			File.WriteAllText(Path.Combine(dir, "body.html"), "<b>html body</b>");
			File.WriteAllText(Path.Combine(dir, "report.txt"), "attached report");
			string common = "To=ops@example.com From=sb@example.com FileName1=" + Path.Combine(dir, "report.txt") + " Server=127.0.0.1 ";
			Process receiver = StartReceiver(maildir);
			try
			{
				string output;
				Tool.Run("SmartSendMail.exe", common + "Subject=TextMail BodyFileName=" + Path.Combine(dir, "body.txt") + " Type=text", out output);
				Tool.Run("SmartSendMail.exe", common + "Subject=HtmlMail BodyFileName=" + Path.Combine(dir, "body.html") + " Type=html", out output);
			}
			finally
			{
				// The receiver is ended even if a run throws; mails already delivered stay in the
				// maildir.
				receiver.Kill();
			}
			string text = null, html = null;
			foreach (string file in Directory.GetFiles(Path.Combine(maildir, "new")))
			{
				string message = File.ReadAllText(file);
				if (message.Contains("Subject: TextMail")) text = message;
				if (message.Contains("Subject: HtmlMail")) html = message;
			}
			// The attachment is sent base64-encoded, so the encoded form of its text is searched
			// for.
			string attachment = Convert.ToBase64String(Encoding.UTF8.GetBytes("attached report"));
			Assert.Contains("Content-Type: text/plain", text);
			Assert.Contains("plain body", text);
			Assert.Contains("Content-Type: text/html", html);
			Assert.Contains("<b>html body</b>", html);
			foreach (string message in new string[] { text, html })
			{
				Assert.Contains("To: <ops@example.com>", message);
				Assert.Contains("filename=\"report.txt\"", message);
				Assert.Contains(attachment, message);
			}
		}

		[Fact]
		public void TooFewArgumentsPrintTheUsage()
		{
			string output;
			// The run returns 0 even when it has too few arguments.
			Assert.Equal(0, Tool.Run("SmartSendMail.exe", "To=ops@example.com From=sb@example.com", out output));
			Assert.Contains("Invalid number of arguments (2).", output);
			Assert.Contains("usage: SmartSendMail.exe To=<To>", output);
		}
	}
}
