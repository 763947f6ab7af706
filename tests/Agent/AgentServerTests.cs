using System;
using System.IO;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.ExecutiveServer;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.Agent
{
	/// <summary>
	/// The Executive Server (started as the README says) and a Remote Agent named 127.0.0.1 (its
	/// RAComputerName): the server sends the operations of that computer to the agent through
	/// RAQueue and wakes it on RAUpPort, and shows the agent's answers in its status and history.
	/// </summary>
	[Collection("Database")]
	public class AgentServerTests : IClassFixture<Server>, IDisposable
	{
		/// <summary>
		/// This is also the operations' ComputerGroup with SpecificComputer set, so the server
		/// routes every operation built by Operation to this agent.
		/// </summary>
		private const string Computer = "127.0.0.1";
		private readonly string appName = Db.Unique("Ra");
		private readonly string dir = Tool.TempDir();
		private readonly IOperations operations;
		private readonly AgentHost agent;

		public AgentServerTests(Server server)
		{
			server.Facade<IFacade>("ApplicationGroups").Add(new ApplicationData { AppName = appName, Description = "agent tests" });
			operations = server.Facade<IOperations>("Operations");
			// Without this, requests left on RAQueue for this computer by earlier runs would reach
			// the new agent as soon as it starts.
			Db.Run("Delete From RAQueue Where ComputerName = @P0", Computer);
			agent = AgentHost.Create<AgentHost>(AppDomain.CurrentDomain.BaseDirectory,
				Path.Combine(Tool.OutDir, "AlneNo.SmartBatch.RemoteAgent.exe.config"));
			agent.Start(Computer);
		}

		public void Dispose()
		{
			agent.Stop();
		}

		private OperationData Operation(string name, string command)
		{
			return new OperationData { AppName = appName, Name = name, Description = name, Enabled = true,
				ComputerGroup = Computer, SpecificComputer = true, OperationText = command,
				Logging = LogOption.LogOnStart | LogOption.LogOnSuccess | LogOption.LogOnFailure, LogTo = LogLocation.SmartBatchLog };
		}

		/// <summary>
		/// Counts rows, so it turns true once any Status row for the object carries the code,
		/// whatever other codes it has had.
		/// </summary>
		private bool HasStatus(string name, StatusCodeValue code)
		{
			return Convert.ToInt32(Db.Run("Select count(*) From Status Where AppName = @P0 And ObjectName = @P1 And StatusCode = @P2", appName, name, (int)code)) > 0;
		}

		private void WaitForStatus(string name, StatusCodeValue code)
		{
			Server.WaitUntil(() => HasStatus(name, code), 30, name + " " + code);
		}

		[Fact]
		public void AnOperationRunsOnTheAgentWithItsStatusAndExitCodeInTheHistory()
		{
			// The eight-second sleep gives the status poll time to see Running before the run
			// ends. With ^3$ and one required match, exit code 3 counts as success.
			OperationData od = Operation("Remote", "/bin/sh -c \"sleep 8; exit 3\"");
			od.ExitCodeExpression = "^3$";
			od.ExitCodeMatchCount = 1;
			operations.Add(od);
			operations.Execute(od);
			WaitForStatus("Remote", StatusCodeValue.Running);
			// ExecuteScalar gives null until a completed-operation History row exists, so this
			// waits for the agent's end report before the exit code is read.
			Server.WaitUntil(() => Db.Run("Select ExitCode From History Where AppName = @P0 And LogEventCd = @P1", appName, (int)HistoryEvents.CompletedOperation) != null, 30, "the run's end");
			Assert.Equal(3, Convert.ToInt32(Db.Run("Select ExitCode From History Where AppName = @P0 And LogEventCd = @P1", appName, (int)HistoryEvents.CompletedOperation)));
		}

		[Fact]
		public void AnOperationOnTheAgentIsHeldResumedAndRemoved()
		{
			string pid = Path.Combine(dir, "pid");
			// exec makes sleep take over the shell's process, so the PID that echo $$ writes is
			// the sleeping process that Hold, Resume and Remove act on.
			OperationData od = Operation("Slow", "/bin/sh -c \"echo $$ > " + pid + "; exec sleep 60\"");
			operations.Add(od);
			operations.Execute(od);
			WaitForStatus("Slow", StatusCodeValue.Running);
			string stat = "/proc/" + File.ReadAllText(pid).Trim() + "/stat";

			operations.Hold(od);
			WaitForStatus("Slow", StatusCodeValue.Hold);
			// The third space-separated field of /proc/<pid>/stat is the process state: T is
			// stopped and S is sleeping.
			Server.WaitUntil(() => File.ReadAllText(stat).Split(' ')[2] == "T", 30, "the process to stop");
			operations.Resume(od);
			Server.WaitUntil(() => File.ReadAllText(stat).Split(' ')[2] == "S", 30, "the process to go on");

			operations.Remove(od, null);
			Server.WaitUntil(() => !File.Exists(stat), 30, "the process to end");
			// After Remove the Status row is gone, and ExecuteScalar then returns null.
			Server.WaitUntil(() => Db.Run("Select StatusCode From Status Where AppName = @P0 And ObjectName = @P1", appName, "Slow") == null, 30, "the status entry to go");
		}
	}
}
