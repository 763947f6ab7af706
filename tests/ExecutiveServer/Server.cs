using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.ExecutiveServer
{
	/// <summary>
	/// Starts the Executive Server as the README does (mono-service in the install folder) and
	/// stops it again; the tests are its clients, through the facades it serves.
	/// </summary>
	public sealed class Server : IDisposable
	{
		private readonly string lockFile = Path.Combine(Tool.OutDir, "esservice.lock");
		private readonly string log = Path.Combine(Tool.OutDir, "ExecutiveSeverLogs", "Executive.log");
		public readonly int EsPort;
		public readonly int NsPort;

		public Server()
		{
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(Tool.OutDir, "esservice.exe.config"));
			EsPort = Setting(config, "EsPort");
			NsPort = Setting(config, "NsPort");
			if (File.Exists(log))
				File.Delete(log);
			// A server that ended itself leaves its lock file, and mono-service then starts none.
			File.Delete(lockFile);
			ProcessStartInfo info = new ProcessStartInfo("mono-service", "-d:" + Tool.OutDir + " -l:" + lockFile + " -m:esservice.exe esservice.exe");
			info.WorkingDirectory = Tool.OutDir;
			info.UseShellExecute = false;
			Directory.CreateDirectory(Path.Combine(Tool.OutDir, "EventLog"));
			info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(Tool.OutDir, "EventLog");
			Process.Start(info).WaitForExit();
			WaitUntil(() => File.Exists(log) && Read(log).Contains("Executive Server started."), 60, "the server to start");
		}

		private static int Setting(XmlDocument config, string key)
		{
			return Convert.ToInt32(config.SelectSingleNode("//appSettings/add[@key='" + key + "']/@value").Value);
		}

		public static string Read(string file)
		{
			using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				return reader.ReadToEnd();
			}
		}

		public T Facade<T>(string name)
		{
			return (T)Activator.GetObject(typeof(T), "tcp://127.0.0.1:" + EsPort + "/" + name + ".tcp");
		}

		public static void WaitUntil(Func<bool> condition, int seconds, string what)
		{
			DateTime until = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < until, "Timed out waiting for " + what);
				Thread.Sleep(200);
			}
		}

		/// <summary>
		/// SIGTERM, as the README's kill: mono-service calls the service's OnStop.
		/// </summary>
		public void Dispose()
		{
			int pid = Convert.ToInt32(File.ReadAllText(lockFile).Trim());
			Process.Start("kill", pid.ToString()).WaitForExit();
			WaitUntil(() => !Directory.Exists("/proc/" + pid), 60, "the server to stop");
		}
	}
}
