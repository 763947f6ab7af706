/*
 * Tests a Remote Agent on its own by standing in for the Executive Server. Send serializes a
 * RequestData onto RAQueue under this test's computer name and pokes the agent's port, and Next
 * polls ESQueue for the matching ResponseData and deletes the row it takes. Responses that do not
 * match stay queued for later Next calls. Each test starts its own agent under a unique computer
 * name, and Dispose stops it and removes the online and offline notices written since the test
 * began.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.RemoteAgentFacade;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using SmartBatch.Tests.Tools;
using Xunit;

namespace SmartBatch.Tests.Agent
{
	/// <summary>
	/// A Remote Agent with its install settings (RAQueue waits of 60 s, wakeups on RAUpPort, ServerInfo
	/// on RaPort) and a test in the Executive Server's place: it writes requests to RAQueue and reads
	/// the responses from ESQueue with the server's data services.
	/// </summary>
	[Collection("Database")]
	public class AgentTests : IDisposable
	{
		private static readonly string Machine = Environment.MachineName;
		/// <summary>
		/// A unique computer name means the agent reads only the RAQueue rows this instance writes,
		/// even with other agents on the same database.
		/// </summary>
		private readonly string computer = Db.Unique("ra");
		private readonly string app = Db.Unique("App");
		private readonly string dir = Tool.TempDir();
		/// <summary>
		/// One second early, so rows and stats stamped at start-up with coarse time still count as
		/// this run's.
		/// </summary>
		private readonly DateTime started = DateTime.Now.AddSeconds(-1);
		private AgentHost agent;

		public AgentTests()
		{
			agent = AgentHost.Create<AgentHost>(AppDomain.CurrentDomain.BaseDirectory,
				Path.Combine(Tool.OutDir, "AlneNo.SmartBatch.RemoteAgent.exe.config"));
			agent.Start(computer);
		}

		/// <summary>
		/// Stops the agent and takes its online and offline notices off ESQueue. Its AppDomain stays:
		/// Mono can crash unloading a domain that ran sockets and processes.
		/// </summary>
		public void Dispose()
		{
			if (agent != null)
				agent.Stop();
			// Notices carry an empty AppName and the host's lower-case name, so this filter leaves
			// other runs' notices and all operation responses untouched.
			Db.Run("Delete From ESQueue Where AppName = '' And ComputerName = @P0 And CreateDate >= @P1", Machine.ToLower(), started);
		}

		[Fact]
		public void ComesOnlineRunsTheCommandReportsItsExitCodeAndGoesOffline()
		{
			Next(r => r.Message == "raonline" && r.Computer == Machine.ToLower());

			RequestData rd = Request(ActionType.Start, "/bin/sh -c \"sleep 1; exit 3\"");
			// Only exit code 0 passes this expression, so the exit code 3 below must give Error
			// with SuccessExitCode false.
			rd.OperationData.ExitCodeExpression = "^0$";
			rd.OperationData.ExitCodeMatchCount = 1;
			Send(rd);
			Assert.Equal(StatusCodeValue.Running, Next().Status);
			ResponseData end = Next();
			Assert.Equal(StatusCodeValue.Error, end.Status);
			Assert.Equal(3, end.ExitCode);
			Assert.False(end.SuccessExitCode);
			Assert.Equal(computer, end.Computer);

			// The agent is nulled so that Dispose does not stop it a second time.
			agent.Stop();
			agent = null;
			Next(r => r.Message == "raoffline" && r.Computer == Machine.ToLower());
		}

		[Fact]
		public void HoldStopsTheProcessResumeContinuesItAndStopEndsIt()
		{
			string pid = Path.Combine(dir, "pid");
			// exec replaces the shell with sleep, so the written PID is the process that Hold,
			// Resume and Stop act on.
			Send(Request(ActionType.Start, "/bin/sh -c \"echo $$ > " + pid + "; exec sleep 60\""));
			Assert.Equal(StatusCodeValue.Running, Next().Status);
			string stat = "/proc/" + File.ReadAllText(pid).Trim() + "/stat";

			// Hold, Resume and Stop carry no command and target the running operation by its
			// application and the name "op".
			Send(Request(ActionType.Hold, null));
			Assert.Equal(StatusCodeValue.Hold, Next().Status);
			// The third field of /proc/<pid>/stat is the state: T is stopped, S is sleeping, and
			// the file vanishes when the process ends.
			Assert.Equal("T", File.ReadAllText(stat).Split(' ')[2]);

			Send(Request(ActionType.Resume, null));
			Assert.Equal(StatusCodeValue.Running, Next().Status);
			Assert.Equal("S", File.ReadAllText(stat).Split(' ')[2]);

			Send(Request(ActionType.Stop, null));
			Assert.Equal(StatusCodeValue.Completed, Next().Status);
			Assert.False(File.Exists(stat));
		}

		[Fact]
		public void RunThresholdAndLogKeywordsTurnARunIntoAnError()
		{
			RequestData slow = Request(ActionType.Start, "sleep 60");
			slow.OperationData.Name = "slow";
			// A MoreThan of 1 with Terminate set makes the agent kill the run after one second and
			// report Error with the threshold message below.
			slow.OperationData.MoreThan = 1;
			slow.OperationData.Terminate = true;
			Send(slow);
			string log = Path.Combine(dir, "op.log");
			RequestData logged = Request(ActionType.Start, "/bin/sh -c \"echo Error: disk full > " + log + "; sleep 1\"");
			logged.OperationData.OutputLogFile = log;
			// The log line holds one match for "error", and the message below shows an expected
			// count of 0. The run therefore ends in Error even though its exit code succeeds.
			logged.OperationData.KeywordExpression = "error";
			Send(logged);

			// Both operations run at once, so their responses can interleave. The slow one's are
			// taken by name first, and the rest on the queue then belong to "op".
			Assert.Equal(StatusCodeValue.Running, Next(r => r.AppName == app && r.OperationData.Name == "slow").Status);
			ResponseData end = Next(r => r.AppName == app && r.OperationData.Name == "slow");
			Assert.Equal(StatusCodeValue.Error, end.Status);
			Assert.Equal("The Operation has exceeded its run threshold time of 1 Seconds. Operation was terminated successfully", end.Message);
			Assert.Equal(StatusCodeValue.Running, Next().Status);
			end = Next();
			Assert.Equal(StatusCodeValue.Error, end.Status);
			Assert.True(end.SuccessExitCode);
			Assert.False(end.SuccessKeyword);
			Assert.Equal("Keyword expression (error) did not match.  Match count=1.  Expected match count=0", end.Message);
		}

		[Fact]
		public void WritesItsStatsAndServesServerInfo()
		{
			RAServerData stats = null;
			// The agent may not have written its stats yet, so this polls up to 100 times, 100 ms
			// apart, until a row for the upper-case host name is newer than the test start.
			for (int i = 0; i < 100 && (stats == null || stats.ModDate < started.ToUniversalTime()); i++, Thread.Sleep(100))
				stats = (RAServerData)AlneNo.SmartBatch.RemoteAgentDataServices.StatsReader.Read()[Machine.ToUpper()];
			Assert.True(stats.ModDate >= started.ToUniversalTime());

			// .NET Remoting proxy to the agent's ServerInfo object on local port 3232.
			IServerInfo info = (IServerInfo)Activator.GetObject(typeof(IServerInfo), "tcp://localhost:3232/RemoteAgentServerInfo.tcp");
			Assert.Equal("SBRA", new string(info.Ping()));
			RAServerData item = info.Item();
			Assert.Equal(Machine.ToUpper(), item.Computer);
			Assert.InRange(item.TotalCpu, 0, 100);
		}

		private RequestData Request(ActionType action, string command)
		{
			RequestData rd = new RequestData();
			rd.Action = action;
			// The server's host name is put on the request as the one the agent answers.
			rd.EsComputer = Machine;
			rd.OperationData = new OperationData();
			rd.OperationData.AppName = app;
			rd.OperationData.Name = "op";
			if (command != null)
				rd.OperationData.OperationText = command;
			return rd;
		}

		/// <summary>
		/// Queues the request for the agent and wakes it on RAUpPort, as the server does.
		/// </summary>
		private void Send(RequestData rd)
		{
			MemoryStream ms = new MemoryStream();
			new BinaryFormatter().Serialize(ms, rd);
			QueueData qd = new QueueData();
			qd.AppName = app;
			// Matches the name the agent was started with, so only this test's agent picks the row
			// up.
			qd.ComputerName = computer;
			qd.CreateDate = DateTime.Now;
			qd.ModUser = "tester";
			QueueWriter.Write(qd, ms);
			string msg = string.Empty;
			// The connection check to local port 3233 wakes the agent at once instead of leaving
			// it waiting for its next queue read. Its message becomes the assertion text on
			// failure.
			Assert.True(SendToClient.QuickConnectCheck("localhost", 3233, 2000, true, ref msg), msg);
		}

		private ResponseData Next()
		{
			return Next(r => r.AppName == app);
		}

		/// <summary>
		/// Takes the first response that matches off ESQueue, waiting up to 20 s for it. (An Executive
		/// Server running against the same database takes every row there.)
		/// </summary>
		private static ResponseData Next(Predicate<ResponseData> match)
		{
			for (int i = 0; i < 200; i++)
			{
				ArrayList items = new ArrayList();
				QueueReader.ReadAllQueue(items);
				foreach (QueueData q in items)
				{
					if (match((ResponseData)q.Data))
					{
						// Deleting by ID removes only the taken response, so the next call sees
						// the following one.
						Db.Run("Delete From ESQueue Where ID = @P0", q.Id);
						return (ResponseData)q.Data;
					}
				}
				Thread.Sleep(100);
			}
			throw new TimeoutException("No such response on ESQueue");
		}
	}
}
