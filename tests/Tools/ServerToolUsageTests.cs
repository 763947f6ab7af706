using Xunit;

namespace SmartBatch.Tests.Tools
{
	/// <summary>
	/// Each case gives arguments the tool does not accept; the run must still exit with 0 and print
	/// the usage.
	/// </summary>
	public class ServerToolUsageTests
	{
		// Main returns nothing in each, so a wrong call still gives 0.
		[Theory]
		[InlineData("SmartNotify.exe", "AppName=Default Message=hello", "usage: [path]SmartNotify.exe AppName=<appName> AlertList=<alertListName>")]
		[InlineData("SmartStart.exe", "objectName=test objectType=operation", "usage: [path]SmartStart.exe objectName=<objectName> objectType=<objectType>")]
		[InlineData("SmartDeleteLog.exe", "AppName=Default", "usage: [path]SmartDeleteLog.exe AppName=<appName or * for all> StartDate=<date>")]
		[InlineData("SmartDeleteLog.exe", "AppName=Default DateOffSet=3 StartDate=01/01/2020", "usage: [path]SmartDeleteLog.exe")]
		[InlineData("SmartSetParameter.exe", "Value=1", "usage: [path]SmartSetParameter.exe AppName=Default Name=<name> Value=<value>")]
		public void AMissingArgumentPrintsTheUsage(string exe, string args, string usage)
		{
			string output;
			Assert.Equal(0, Tool.Run(exe, args, out output));
			// Only the start of the usage is matched, so the fourth case passes with any text
			// after the exe name.
			Assert.Contains(usage, output);
		}
	}
}
