/*
 * Runs the built programs of out/ under mono for the tests and makes fresh temporary folders for
 * them. Run closes the child's input, reads all of its standard output and returns its exit code.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace SmartBatch.Tests.Tools
{
	/// <summary>
	/// Starts a program of the install folder (out/) under mono, as a user starts it.
	/// </summary>
	static class Tool
	{
		public static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));

		public static int Run(string exe, string args, out string output, string envName = null, string envValue = null)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(OutDir, exe) + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardInput = true;
			if (envName != null)
				info.EnvironmentVariables[envName] = envValue;
			using (Process p = Process.Start(info))
			{
				// Closing input first gives a program that reads the console an end of input
				// instead of a wait. Output is read to the end before WaitForExit, so a full pipe
				// cannot hold the child.
				p.StandardInput.Close();
				output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return p.ExitCode;
			}
		}

		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "sbtool-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
