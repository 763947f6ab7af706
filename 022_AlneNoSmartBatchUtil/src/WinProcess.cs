using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// Starts, waits for, suspends, resumes and ends the processes of operations, with the
	/// Win32 call shapes that the callers use, on System.Diagnostics.Process. A handle is a
	/// number that stands for a started process until CloseHandle.
	/// Logging on as another user is a sign-in service that is not had here: LogonUser and
	/// LoadUserProfile only succeed, and a process "as a user" runs under this program's account.
	/// </summary>
	public class WinProcess
	{
		private const int StillActive = 259;
		private const uint WaitObject0 = 0;
		private const uint WaitTimeout = 258;

		private static Hashtable processes = Hashtable.Synchronized(new Hashtable());
		private static int lastHandle = 0;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct StartupInfo
		{
			public int cb;
			public string reserved;
			public string desktop;
			public string title;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct ProcessInfo
		{
			public IntPtr hProcess;
			public IntPtr hThread;
			public uint dwProcessId;
			public uint dwThreadId;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PROFILEINFO
		{
			public int dwSize;
			public int dwFlags;
			public string lpUserName;
		}

		public enum LogonFlags
		{
			WithProfile = 1
		}

		public enum LogonType
		{
			LOGON32_LOGON_INTERACTIVE = 2
		}

		public enum LogonProvider
		{
			LOGON32_PROVIDER_DEFAULT = 0
		}

		/// <summary>
		/// Starts appName with commandLine as its arguments; with no appName the first word (or
		/// quoted text) of commandLine is the program. The creation flags (the priority) are not
		/// applied.
		/// </summary>
		public static bool CreateProcess(string appName, string commandLine, IntPtr processAttributes,
			IntPtr threadAttributes, int inheritHandles, int creationFlags, IntPtr environment,
			string currentDirectory, ref StartupInfo startupInfo, out ProcessInfo processInfo)
		{
			processInfo = new ProcessInfo();
			string file = appName;
			string arguments = commandLine ?? string.Empty;
			if (file == null)
			{
				arguments = arguments.Trim();
				int end = arguments.StartsWith("\"") ? arguments.IndexOf('"', 1) : arguments.IndexOf(' ');
				if (end < 0)
					end = arguments.Length;
				file = arguments.Substring(0, end).Trim('"');
				arguments = end < arguments.Length ? arguments.Substring(end + 1).Trim() : string.Empty;
			}
			ProcessStartInfo psi = new ProcessStartInfo(file.Trim(), arguments);
			psi.UseShellExecute = false;
			if (currentDirectory != null)
				psi.WorkingDirectory = currentDirectory;
			try
			{
				Process process = Process.Start(psi);
				IntPtr handle = new IntPtr(Interlocked.Increment(ref lastHandle));
				processes[handle] = process;
				processInfo.hProcess = handle;
				processInfo.hThread = handle;
				processInfo.dwProcessId = (uint)process.Id;
				processInfo.dwThreadId = (uint)process.Id;
				return true;
			}
			catch (Exception ex)
			{
				MyTrace.WriteLineError("Unable to start (" + file + "): " + ex.Message);
				return false;
			}
		}

		public static bool CreateProcessAsUser(IntPtr token, string appName, string commandLine,
			IntPtr processAttributes, IntPtr threadAttributes, int inheritHandles, int creationFlags,
			IntPtr environment, string currentDirectory, ref StartupInfo startupInfo, out ProcessInfo processInfo)
		{
			return CreateProcess(appName, commandLine, processAttributes, threadAttributes, inheritHandles,
				creationFlags, environment, currentDirectory, ref startupInfo, out processInfo);
		}

		public static bool CreateProcessWithLogonW(string userName, string domain, string password,
			LogonFlags logonFlags, string appName, string commandLine, int creationFlags, IntPtr environment,
			string currentDirectory, ref StartupInfo startupInfo, out ProcessInfo processInfo)
		{
			return CreateProcess(appName, commandLine, IntPtr.Zero, IntPtr.Zero, 0, creationFlags,
				environment, currentDirectory, ref startupInfo, out processInfo);
		}

		public static bool LogonUser(string userName, string domain, string password, LogonType logonType,
			LogonProvider logonProvider, out IntPtr token)
		{
			token = new IntPtr(-1);
			return true;
		}

		public static bool LoadUserProfile(IntPtr token, ref PROFILEINFO profileInfo)
		{
			return true;
		}

		public static bool CloseHandle(IntPtr handle)
		{
			Process process = (Process)processes[handle];
			processes.Remove(handle);
			if (process != null)
				process.Dispose();
			return process != null;
		}

		/// <summary>
		/// Gives 259 (still active) while the process runs, then its exit code.
		/// </summary>
		public static bool GetExitCodeProcess(IntPtr handle, ref IntPtr exitCode)
		{
			Process process = (Process)processes[handle];
			if (process == null)
				return false;
			exitCode = new IntPtr(process.HasExited ? process.ExitCode : StillActive);
			return true;
		}

		public static bool TerminateProcess(IntPtr handle, ref IntPtr exitCode)
		{
			Process process = (Process)processes[handle];
			if (process == null)
				return false;
			if (!process.HasExited)
				process.Kill();
			return true;
		}

		/// <summary>
		/// Stops the process (SIGSTOP) until ResumeThread.
		/// </summary>
		public static int SuspendThread(IntPtr thread)
		{
			return Signal(thread, "STOP");
		}

		public static int ResumeThread(IntPtr thread)
		{
			return Signal(thread, "CONT");
		}

		/// <summary>
		/// Waits up to milliseconds for the processes (all of them, or any when waitAll is
		/// false) to end: 0 when they ended, 258 on a timeout.
		/// </summary>
		public static uint MsgWaitForMultipleObjects(uint count, IntPtr[] handles, bool waitAll,
			uint milliseconds, uint wakeMask)
		{
			DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				int ended = 0;
				for (int i = 0; i < count; i++)
				{
					Process process = (Process)processes[handles[i]];
					if (process == null || process.HasExited)
						ended++;
				}
				if (ended == count || (!waitAll && ended > 0))
					return WaitObject0;
				Thread.Sleep(10);
			} while (DateTime.Now < until);
			return WaitTimeout;
		}

		private static int Signal(IntPtr handle, string signal)
		{
			Process process = (Process)processes[handle];
			if (process == null || process.HasExited)
				return -1;
			using (Process kill = Process.Start(new ProcessStartInfo("kill", "-" + signal + " " + process.Id) { UseShellExecute = false }))
			{
				kill.WaitForExit();
				return kill.ExitCode == 0 ? 0 : -1;
			}
		}
	}
}
