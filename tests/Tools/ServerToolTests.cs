/*
 * Runs the command-line tools against the real Executive Server, which the Server class fixture
 * starts once for the whole class and stops when the class ends. Facade proxies come from
 * server.Facade over the tcp channel registered in the constructor. The operations run a shell
 * touch of a per-instance file, so the appearance of that file shows that the server really ran
 * the operation. Each test instance gets its own application name from Db.Unique and its own
 * temporary folder.
 */
using System;
using System.IO;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.ExecutiveServer;
using Xunit;

namespace SmartBatch.Tests.Tools
{
	/// <summary>
	/// The tools that call the Executive Server, run as a user runs them against the running server.
	/// </summary>
	[Collection("Database")]
	public class ServerToolTests : IClassFixture<Server>
	{
		private readonly Server server;
		private readonly string appName = Db.Unique("Tool");
		private readonly string ran = Path.Combine(Tool.TempDir(), "ran");

		public ServerToolTests(Server server)
		{
			this.server = server;
			// Registers the client channel; the facade proxies and callbacks need it, and a second
			// call does nothing.
			SmartBatch.Tests.Facade.RemotingTests.RegisterClientChannel();
		}

		private IFacade Operations()
		{
			return server.Facade<IFacade>("Operations");
		}

		private OperationData Touch(string appName, string name)
		{
			// Touching the file is the only sign the test waits on to see that the operation ran.
			return new OperationData { AppName = appName, Name = name, Description = name, OperationText = "/bin/sh -c \"touch " + ran + "\"" };
		}

		[Fact]
		public void ExampleCSharpExecutesOperationTestOfDefault()
		{
			OperationData test = (OperationData)Operations().Item("Default", "test");
			// The Default group's test operation may already exist; a result with an empty Name
			// means it does not, so it is added, and otherwise its command is rewritten.
			if (test.Name.Length == 0)
				Operations().Add(Touch("Default", "test"));
			else
			{
				test.OperationText = Touch("Default", "test").OperationText;
				Operations().Update(test);
			}
			string output;
			// Exit code 0 only means the tool ran; the file appearing proves the server executed
			// the operation.
			Assert.Equal(0, Tool.Run("ExampleCSharp.exe", "", out output));
			Server.WaitUntil(() => File.Exists(ran), 60, "operation test to run");
		}

		[Fact]
		public void SmartStartStartsTheOperation()
		{
			server.Facade<IFacade>("ApplicationGroups").Add(new ApplicationData { AppName = appName, Description = "tools" });
			Operations().Add(Touch(appName, "touch"));
			string output;
			Assert.Equal(0, Tool.Run("SmartStart.exe", "objectName=touch objectType=operation Action=execute AppGroup=" + appName, out output));
			Server.WaitUntil(() => File.Exists(ran), 60, "operation touch to run");
		}

		[Fact]
		public void SmartDeleteLogDeletesTheHistoryBetweenStartAndEndDate()
		{
			foreach (DateTime entered in new DateTime[] { new DateTime(2020, 1, 15), new DateTime(2020, 3, 15), DateTime.Now })
				HistoryWriter.Write(new HistoryData(Guid.NewGuid()) { AppName = appName, ObjectName = "copy", ObjectType = "Operation", EntryDate = entered });
			string output;
			Tool.Run("SmartDeleteLog.exe", "AppName=" + appName + " StartDate=01/01/2020 EndDate=02/01/2020 Computer=local", out output);
			// The date range must remove exactly one of the three entries, the one dated inside
			// it.
			Assert.Equal(2, Db.Count("History", appName));
			Tool.Run("SmartDeleteLog.exe", "AppName=" + appName + " DateOffSet=1", out output);
			// The second call gives only an offset and must remove one more, leaving one entry.
			Assert.Equal(1, Db.Count("History", appName));
		}

		[Fact]
		public void SmartSetParameterSetsTheValueOrTheFilesText()
		{
			IFacade parameters = server.Facade<IFacade>("Parameters");
			parameters.Add(new ParamData { AppName = appName, Name = "Target", Description = "target", ParamValue = "/old" });
			string output;
			Assert.Equal(0, Tool.Run("SmartSetParameter.exe", "AppName=" + appName + " Name=Target Value=/srv/new", out output));
			Assert.Equal("/srv/new", ((ParamData)parameters.Item(appName, "Target")).ParamValue);
			string file = Path.Combine(Tool.TempDir(), "value.txt");
			File.WriteAllText(file, "from a file");
			// The exit code of this second run is not checked; the stored value is what shows the
			// file's text replaced the earlier one.
			Tool.Run("SmartSetParameter.exe", "AppName=" + appName + " FileName=" + file + " Name=Target", out output);
			Assert.Equal("from a file", ((ParamData)parameters.Item(appName, "Target")).ParamValue);
		}
	}
}
