using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SmartBatch.Tests.Tools
{
	public class ExampleCopyFileTests
	{
		[Fact]
		public void CopiesTheFileOverAnExistingOne()
		{
			string dir = Tool.TempDir();
			string from = Path.Combine(dir, "from.txt"), to = Path.Combine(dir, "to.txt");
			File.WriteAllText(from, "payload");
			File.WriteAllText(to, "old");
			string output;
			Assert.Equal(0, Tool.Run("ExampleCopyFile.exe", from + " " + to, out output));
			Assert.Equal("payload", File.ReadAllText(to));
		}

		[Fact]
		public void MissingSourceGivesOneAndWrongArgumentsMinusOne()
		{
			string dir = Tool.TempDir();
			string output;
			Assert.Equal(1, Tool.Run("ExampleCopyFile.exe", Path.Combine(dir, "none") + " " + Path.Combine(dir, "to"), out output));
			// The failed copy must not create the destination file.
			Assert.False(File.Exists(Path.Combine(dir, "to")));
			// A Main result of -1 shows as exit code 255, since a Unix exit status keeps only its
			// low byte.
			Assert.Equal(255, Tool.Run("ExampleCopyFile.exe", "onlyone", out output));
			Assert.Contains("Usage:  ExampleCopyFile copyFromFileName copyToFileName", output);
		}
	}

	public class EventLogManageTests
	{
		[Fact]
		public void CreatesTheLogWithItsSourcesAndDeletesIt()
		{
			string store = Tool.TempDir();
			string output;
			// With MONO_EVENTLOG_TYPE=local:<folder>, Mono's EventLog keeps each log as a folder
			// with one subfolder per source, so the test can check the log on disk.
			Tool.Run("EventLogManage.exe", "create SmartBatchTest", out output, "MONO_EVENTLOG_TYPE", "local:" + store);
			string log = Path.Combine(store, "SmartBatchTest");
			foreach (string source in new string[] { "Administrator", "Executive Server", "Notification Server", "Remote Agent" })
				Assert.True(Directory.Exists(Path.Combine(log, source)), source);
			Assert.Contains("Log created or previously existed.", File.ReadAllText(Directory.GetFiles(log, "*.log")[0]));

			Tool.Run("EventLogManage.exe", "delete SmartBatchTest", out output, "MONO_EVENTLOG_TYPE", "local:" + store);
			Assert.False(Directory.Exists(log));
		}

		[Fact]
		public void WrongArgumentsPrintTheUsage()
		{
			string output;
			// Too few arguments still exit with 0; only the printed usage shows the failure.
			Assert.Equal(0, Tool.Run("EventLogManage.exe", "create", out output));
			Assert.Contains("Usage: EventLogManage.exe create|delete <name>", output);
		}
	}

	public class SmartReplaceTests
	{
		[Fact]
		public void ReplacesEachPairInTurn()
		{
			string file = Path.Combine(Tool.TempDir(), "settings.ini");
			File.WriteAllText(file, "server=OLDHOST;db=OLDDB;");
			string output;
			// Find and Replace are numbered pairs, and each pair is applied, so OLDHOST and OLDDB
			// become NEWHOST and NEWDB.
			Tool.Run("SmartReplace.exe", "FileName=" + file + " Find1=OLDHOST Replace1=NEWHOST Find2=OLDDB Replace2=NEWDB", out output);
			Assert.Equal("server=NEWHOST;db=NEWDB;", File.ReadAllText(file));
		}

		[Fact]
		public void MissingFileOrPairPrintsTheUsageAndLeavesTheFile()
		{
			string file = Path.Combine(Tool.TempDir(), "settings.ini");
			File.WriteAllText(file, "server=OLDHOST;");
			string output;
			// The appended x names a file that does not exist; the tool prints its usage and exits
			// with 0.
			Assert.Equal(0, Tool.Run("SmartReplace.exe", "FileName=" + file + "x Find1=OLDHOST Replace1=NEWHOST", out output));
			Assert.Contains("usage: [path]SmartReplace.exe FileName=", output);
			// A Find without its Replace is rejected too, and neither run changes the real file.
			Tool.Run("SmartReplace.exe", "FileName=" + file + " Find1=OLDHOST", out output);
			Assert.Contains("usage: [path]SmartReplace.exe FileName=", output);
			Assert.Equal("server=OLDHOST;", File.ReadAllText(file));
		}
	}

	public class SmartWaitTests
	{
		[Fact]
		public void WaitsTheGivenSeconds()
		{
			string output;
			Stopwatch watch = Stopwatch.StartNew();
			Assert.Equal(0, Tool.Run("SmartWait.exe", "WaitTime=2", out output));
			// The time is checked only from below, because starting mono adds time of its own.
			Assert.True(watch.Elapsed.TotalSeconds >= 2);
			Assert.DoesNotContain("usage", output);
		}

		[Fact]
		public void MissingOrZeroWaitTimePrintsTheUsage()
		{
			string output;
			Assert.Equal(0, Tool.Run("SmartWait.exe", "", out output));
			Assert.Contains("usage: [path]SmartWait.exe WaitTime=<seconds>", output);
			// WaitTime=0 is treated like a missing wait time.
			Tool.Run("SmartWait.exe", "WaitTime=0", out output);
			Assert.Contains("usage: [path]SmartWait.exe WaitTime=<seconds>", output);
		}
	}

	// SQL Server cannot run here: these try the usage path and a server that does not answer.
	public class SmartRestoreTests
	{
		[Fact]
		public void TooFewArgumentsGiveOneAndAnUnreachableServerTwo()
		{
			string output;
			// Without User, Password and Action the tool exits with 1; with all of them it reaches
			// the connection and exits with 2.
			Assert.Equal(1, Tool.Run("SmartRestore.exe", "SqlServer=127.0.0.1 DatabaseName=SmartBatch", out output));
			Assert.Contains("usage: [path]SmartRestore.exe SqlServer=", output);
			Assert.Equal(2, Tool.Run("SmartRestore.exe", "SqlServer=127.0.0.1 DatabaseName=SmartBatch User=sa Password=x Action=restore", out output));
			Assert.Contains("An error occurred attempting to connect to database", output);
		}
	}

	public class SmartBackupTests
	{
		[Fact]
		public void TooFewArgumentsAndAnUnreachableServerGiveOne()
		{
			string output;
			Assert.Equal(1, Tool.Run("SmartBackup.exe", "", out output));
			Assert.Contains("usage: [path]SmartBackup.exe SqlServer=", output);

			string log = Path.Combine(Tool.OutDir, "SmartBackupLogs", "SmartBackup.log");
			// The length before the run lets the check read only what this run appends to a log
			// that earlier runs may already have filled.
			long before = File.Exists(log) ? new FileInfo(log).Length : 0;
			Assert.Equal(1, Tool.Run("SmartBackup.exe", "SqlServer=127.0.0.1 User=sa Password=x RetainDays=3", out output));
			Assert.DoesNotContain("usage", output);
			// FileShare.ReadWrite lets the log be opened even while another handle has it open for
			// writing.
			using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				stream.Position = before;
				Assert.Contains("An error occurred attempting to connect to database", new StreamReader(stream).ReadToEnd());
			}
		}
	}
}
