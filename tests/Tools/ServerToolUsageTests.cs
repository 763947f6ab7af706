/*
 * Runs each server tool with one required argument left out and checks, through Tool.Run's
 * returned code and its captured output, that the tool ends with the expected exit code and prints
 * its usage line.
 */
using Xunit;

namespace SmartBatch.Tests.Tools
{
	public class ServerToolUsageTests
	{
		// SmartSetParameter ends a wrong call with 1; the others' Main returns nothing, so it gives 0.
		[Theory]
		[InlineData("SmartNotify.exe", "AppName=Default Message=hello", "usage: [path]SmartNotify.exe AppName=<appName> AlertList=<alertListName>", 0)]
		[InlineData("SmartStart.exe", "objectName=test objectType=operation", "usage: [path]SmartStart.exe objectName=<objectName> objectType=<objectType>", 0)]
		[InlineData("SmartDeleteLog.exe", "AppName=Default", "usage: [path]SmartDeleteLog.exe AppName=<appName or * for all> StartDate=<date>", 0)]
		[InlineData("SmartDeleteLog.exe", "AppName=Default DateOffSet=3 StartDate=01/01/2020", "usage: [path]SmartDeleteLog.exe", 0)]
		[InlineData("SmartSetParameter.exe", "Value=1", "usage: [path]SmartSetParameter.exe AppName=Default Name=<name> Value=<value>", 1)]
		public void AMissingArgumentPrintsTheUsage(string exe, string args, string usage, int exitCode)
		{
			string output;
			Assert.Equal(exitCode, Tool.Run(exe, args, out output));
			// Contains lets the usage line sit among other output; for the second SmartDeleteLog
			// case only the line's first part is matched.
			Assert.Contains(usage, output);
		}
	}
}
