/*
 * Tests the utility helpers and the diff engine directly: trace rollover, settings defaults,
 * encryption, argument parsing, messages, field checks, file I/O, named locks, the config file
 * manager, process control through WinProcess, and account lookup. Tests that write files each get
 * a fresh folder from TempDir. The process and account tests run sh and sleep, read /proc, and
 * expect a root account, so they need a Linux host.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AlneNo.SmartBatch.DiffEngine;
using AlneNo.SmartBatch.Util;
using Xunit;

namespace SmartBatch.Tests.Foundation
{
	public class UtilTests
	{
		static string TempDir()
		{
			// A Guid in the folder name gives every call its own directory, so no test sees
			// another test's files.
			string dir = Path.Combine(Path.GetTempPath(), "sbtest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void TraceWritesToItsFileAndRollsItOverPastTheSize()
		{
			string dir = TempDir();
			// The first 200-character line lands whole in Roll.log, even though it exceeds the
			// size of 100.
			MyTrace.SetDefaultListner(dir, "Roll.log", 100, "4");
			MyTrace.WriteLineError(new string('x', 200));
			MyTrace.Close();
			Assert.Contains(new string('x', 200), File.ReadAllText(Path.Combine(dir, "Roll.log")));

			// Opening the trace again and writing moves the oversized Roll.log to Roll.1, so the
			// x's are found only in Roll.1 and Roll.log starts fresh.
			MyTrace.SetDefaultListner(dir, "Roll.log", 100, "4");
			MyTrace.WriteLineError("second");
			MyTrace.Close();
			Assert.Contains(new string('x', 200), File.ReadAllText(Path.Combine(dir, "Roll.1")));
			Assert.DoesNotContain("xxxx", File.ReadAllText(Path.Combine(dir, "Roll.log")));
		}

		[Fact]
		public void SettingsLookupFallsBackToTheDefault()
		{
			// Neither lookup finds the key, so each one returns the default it was given, for
			// strings and for ints alike.
			Assert.Equal("fallback", Configuration.GetStringAppSetting("NoSuchSetting", "fallback"));
			Assert.Equal(7, Configuration.GetIntAppSetting("NoSuchSetting", 7));
		}

		[Fact]
		public void EncryptionRoundTrips()
		{
			// Encrypt must change the text, and Decrypt must give the original back.
			string secret = Crypto.Encrypt("p@ssw0rd");
			Assert.NotEqual("p@ssw0rd", secret);
			Assert.Equal("p@ssw0rd", Crypto.Decrypt(secret));
		}

		[Fact]
		public void ArgumentsAreParsedByTheirPrefix()
		{
			string[] args = { "FileName=/tmp/a.txt", "Find1= old " };
			// The prefix match ignores case, so "filename=" finds "FileName=". The value is
			// trimmed, so " old " comes back as "old".
			Assert.Equal("/tmp/a.txt", ParameterParser.GetPostfixText("filename=", args));
			Assert.Equal("old", ParameterParser.GetPostfixText("Find1=", args));
			// A prefix found in no argument returns the given default.
			Assert.Equal("none", ParameterParser.GetPostfixText("Replace1=", args, "none"));
			// The string is split on the delimiter, and the value after "=" of the /job part is
			// returned. The /xyz part is skipped.
			Assert.Equal("job1", ParameterParser.GetDelimittedValue("/job", "/xyz=/x /job=job1", " "));
		}

		[Fact]
		public void MessagesTakeTheirArguments()
		{
			// Both arguments must appear in the text. The text must not be a resource-file error,
			// and it must end with a full stop.
			string text = Msg.GetMsg(126, "Name", "50");
			Assert.Contains("Name", text);
			Assert.Contains("50", text);
			Assert.DoesNotContain("resource file", text);
			Assert.EndsWith(".", text);
		}

		[Fact]
		public void FieldValidationGivesItsErrorMessages()
		{
			string msg = null;
			// msg is passed by ref and overwritten by each failing check, so every Contains checks
			// the message from the call just before it.
			Assert.True(ValidateField.CheckSizeAndName("Nightly", 10, "Name", ref msg));
			Assert.False(ValidateField.CheckSizeAndName("  ", 10, "Name", ref msg));
			Assert.Contains("Name", msg);
			Assert.False(ValidateField.CheckSizeAndName("<none>", 10, "Name", ref msg));
			Assert.Contains("<none>", msg);
			// Eleven characters against a limit of 10 fails, and the message gives the limit.
			Assert.False(ValidateField.CheckSizeAndName(new string('a', 11), 10, "Name", ref msg));
			Assert.Contains("10", msg);
			Assert.False(ValidateField.CheckRange(11, 1, 10, "Retries", ref msg));
			Assert.False(ValidateField.CheckNumber("Port", "abc", 100, ref msg));
			// A date before the range from today to tomorrow fails.
			Assert.False(ValidateField.CheckDateValue(new DateTime(2000, 1, 1), DateTime.Today, DateTime.Today.AddDays(1), "Start", ref msg));
		}

		[Fact]
		public void ComparingTwoTextsListsTheChangedLines()
		{
			// Texts are split into lines on "\n".
			DiffList_BasicText before = new DiffList_BasicText("a\nb\nc\nd");
			DiffList_BasicText after = new DiffList_BasicText("a\nB\nc\nd\ne");
			AlneNo.SmartBatch.DiffEngine.DiffEngine engine = new AlneNo.SmartBatch.DiffEngine.DiffEngine();
			engine.ProcessDiff(before, after);
			ArrayList results = new Results().GetResultsList(before, after, engine.DiffReport());
			// b became B and e was appended, giving one Changed and one Added entry. The unchanged
			// lines a, c and d are not listed.
			Assert.Equal(new object[] { "Changed: B", "Added: e" }, results.ToArray());

			// The engine is reused, and DiffReport reflects only the latest ProcessDiff, so just
			// the removal of B is reported.
			engine.ProcessDiff(after, new DiffList_BasicText("a\nc\nd\ne"));
			Assert.Equal(new object[] { "Deleted: B" }, new Results().GetResultsList(after, new DiffList_BasicText("a\nc\nd\ne"), engine.DiffReport()).ToArray());
		}

		[Fact]
		public void FilesAreWrittenAndReadBack()
		{
			string file = Path.Combine(TempDir(), "f.txt");
			FileUtil util = new FileUtil();
			util.WriteStringAsFile(file, "hello");
			Assert.Equal("hello", util.GetFileContents(file));
			// The binary write replaces the text written before it.
			util.WriteBinaryFile(new byte[] { 1, 2, 3 }, file);
			Assert.Equal(new byte[] { 1, 2, 3 }, util.GetBinaryFile(file));
			// A missing file reads as an empty string rather than throwing.
			Assert.Equal("", util.GetFileContents(file + ".missing"));
		}

		[Fact]
		public void NamedLocksTimeOutWhileAnotherThreadHoldsThem()
		{
			// A Guid name keeps this lock from meeting any other test's lock.
			string name = Guid.NewGuid().ToString();
			// Lock returns an IDisposable, so each using block releases the lock when the block
			// ends.
			using (new SyncLock(name, 100).Lock())
			{
				Exception error = null;
				// Another thread asking for the held lock fails with SynchronizationLockException
				// once the wait runs out, instead of blocking.
				Thread other = new Thread(() =>
				{
					try { using (new SyncLock(name, 100).Lock()) { } }
					catch (Exception ex) { error = ex; }
				});
				other.Start();
				// Join comes before the assertion so that error has been set.
				other.Join();
				Assert.IsType<SynchronizationLockException>(error);
				// The same thread may take the lock again.
				using (new SyncLock(name, 100).Lock()) { }
			}
			// SyncLockOn locks a given object. After release, another thread must take it, and
			// Join(5000) returning true shows it did not hang.
			object target = new object();
			using (new SyncLockOn(target, "target", 100).Lock()) { }
			Thread after = new Thread(() => { using (new SyncLockOn(target, "target", 100).Lock()) { } });
			after.Start();
			Assert.True(after.Join(5000));
		}

		[Fact]
		public void ConfigFileIsSavedAndReloaded()
		{
			string file = Path.Combine(TempDir(), "user_Config.xml");
			// With true, the file must already exist. With false, the manager starts from an empty
			// configuration.
			Assert.Throws<FileNotFoundException>(() => new ConfigFileManager(file, true));
			ConfigFileManager cfm = new ConfigFileManager(file, false);
			// A missing value gives the default passed in.
			Assert.Equal("local", cfm.GetConfigValue("AdminConfiguration", "ComputerValue", "local"));
			cfm.SetConfigComments("AdminConfiguration", new StringCollection { "kept by the administrator" });
			cfm.SetConfigSection("AdminConfiguration", "AdminConfiguration");
			cfm.SetConfigValue("AdminConfiguration", "ComputerValue", "server1");
			// Save fails until OutputFilename has been set.
			Assert.Throws<ConfigFileManagerNotConfigurationException>(() => cfm.Save());
			cfm.OutputFilename = file;
			cfm.Save();

			ConfigFileManager reloaded = new ConfigFileManager(file, true);
			Assert.Equal("server1", reloaded.GetConfigValue("AdminConfiguration", "ComputerValue"));
			// An unknown section gives null when no default is passed.
			Assert.Null(reloaded.GetConfigValue("Other", "ComputerValue"));
			// The comments set earlier are written into the saved file.
			Assert.Contains("kept by the administrator", File.ReadAllText(file));
		}

		[Fact]
		public void ProcessesStartAndGiveTheirExitCode()
		{
			WinProcess.StartupInfo si = new WinProcess.StartupInfo();
			WinProcess.ProcessInfo pi;
			// CreateProcess returns true and fills ProcessInfo with the id and the handles, and sh
			// exits with 3.
			Assert.True(WinProcess.CreateProcess(null, "sh -c \"exit 3\"", IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, null, ref si, out pi));
			Process process = Process.GetProcessById((int)pi.dwProcessId);
			// 0 means the process handle was signalled within 5000 ms, that is, the process ended.
			Assert.Equal(0u, WinProcess.MsgWaitForMultipleObjects(1, new[] { pi.hProcess }, true, 5000, 255));
			IntPtr exitCode = IntPtr.Zero;
			Assert.True(WinProcess.GetExitCodeProcess(pi.hProcess, ref exitCode));
			Assert.Equal(3, exitCode.ToInt32());
			Assert.True(WinProcess.CloseHandle(pi.hProcess));

			// A program that does not exist makes CreateProcess return false.
			Assert.False(WinProcess.CreateProcess(null, "/no/such/program", IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, null, ref si, out pi));
		}

		[Fact]
		public void ProcessesAreSuspendedResumedAndTerminated()
		{
			WinProcess.StartupInfo si = new WinProcess.StartupInfo();
			WinProcess.ProcessInfo pi;
			// sleep 30 lives long enough to be suspended, checked and killed.
			Assert.True(WinProcess.CreateProcess(null, "sleep 30", IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, null, ref si, out pi));
			// SuspendThread returns the previous suspend count, which is 0 for a running thread.
			Assert.Equal(0, WinProcess.SuspendThread(pi.hThread));
			string state = null;
			// Polls /proc/<pid>/stat up to 100 times, 20 ms apart. The state letter sits two
			// characters after the last ')', which closes the command name, and T means stopped.
			for (int i = 0; i < 100 && state != "T"; i++, Thread.Sleep(20))
			{
				string stat = File.ReadAllText("/proc/" + pi.dwProcessId + "/stat");
				state = stat.Substring(stat.LastIndexOf(')') + 2, 1);
			}
			Assert.Equal("T", state);
			Assert.Equal(0, WinProcess.ResumeThread(pi.hThread));
			IntPtr exitCode = IntPtr.Zero;
			WinProcess.GetExitCodeProcess(pi.hProcess, ref exitCode);
			// 259 is the exit code reported while the process is still running.
			Assert.Equal(259, exitCode.ToInt32());
			// Terminate the process, then wait for its handle to signal the end.
			Assert.True(WinProcess.TerminateProcess(pi.hProcess, ref exitCode));
			Assert.Equal(0u, WinProcess.MsgWaitForMultipleObjects(1, new[] { pi.hProcess }, true, 5000, 255));
		}

		[Fact]
		public void AccountsAndGroupsAreReadFromTheComputer()
		{
			// "." names this computer. Users and Groups are keyed by name, and root is both a user
			// and a group here.
			Assert.True(DirectoryUtil.Users(".").ContainsKey("root"));
			Assert.True(DirectoryUtil.Groups(".").ContainsKey("root"));
			Assert.True(DirectoryUtil.IsInGroup(".", "root", "root"));
			Assert.False(DirectoryUtil.IsInGroup(".", "nobody", "root"));
			// An empty domain lists computers that include this machine's own name.
			Assert.True(DirectoryUtil.Computers("").ContainsKey(Environment.MachineName));
		}
	}
}
