/*
 * Exercises the queue between the server and remote agent data services, remote agent statistics,
 * the server settings and the dashboard counts. In the queue test the server writer enqueues a
 * serialized request for one computer and the agent reader picks it up by that computer name; the
 * agent then enqueues a response and the server reader, which reads the whole queue, finds it by
 * application name. The settings test restores the service name in a finally block so the shared
 * settings are left as they were. The dashboard test works on differences between counts taken
 * before and after its inserts, since the shared database may already hold rows.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;
using RA = AlneNo.SmartBatch.RemoteAgentDataServices;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class QueueStatsSettingsTests
	{
		/// <summary>
		/// Binary-serializes a request or response into a new memory stream, the payload form the
		/// queue writers take alongside the entry.
		/// </summary>
		static MemoryStream Serialize(IData data)
		{
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, data);
			return stream;
		}

		static QueueData Entry(string appName, string computer)
		{
			QueueData entry = new QueueData();
			entry.AppName = appName;
			entry.ComputerName = computer;
			entry.ModUser = "tester";
			return entry;
		}

		[Fact]
		public void RequestsReachTheAgentAndResponsesReachTheServer()
		{
			string appName = Db.Unique("App");
			// A unique computer name means the agent reader, which selects by computer, sees only
			// this test's request.
			string computer = Db.Unique("pc");
			RequestData request = new RequestData();
			request.OperationData = new OperationData();
			request.OperationData.Name = "Backup";
			request.Action = ActionType.Start;
			QueueWriter.Write(Entry(appName, computer), Serialize(request));

			ArrayList requests = new ArrayList();
			RA.QueueReader.ReadAllQueue(requests, computer);
			// The entry's Data comes back deserialized, so it can be cast to RequestData again.
			QueueData received = (QueueData)Assert.Single(requests);
			Assert.Equal("Backup", ((RequestData)received.Data).OperationData.Name);
			RA.QueueWriter.Delete(received);
			requests.Clear();
			// A second read for the same computer must come back empty, showing the delete removed
			// the entry.
			RA.QueueReader.ReadAllQueue(requests, computer);
			Assert.Empty(requests);

			ResponseData response = new ResponseData();
			response.AppName = appName;
			response.Status = StatusCodeValue.Completed;
			response.ExitCode = 3;
			RA.QueueWriter.Write(Entry(appName, computer), Serialize(response));

			ArrayList responses = new ArrayList();
			// The server reader takes no filter and may return entries from other tests, so the
			// loop keeps an entry carrying this test's application name.
			QueueReader.ReadAllQueue(responses);
			QueueData answer = null;
			foreach (QueueData entry in responses)
			{
				if (entry.AppName == appName)
				{
					answer = entry;
				}
			}
			Assert.Equal(3, ((ResponseData)answer.Data).ExitCode);
			QueueWriter.Delete(answer);
			Assert.Equal(0, Db.Count("ESQueue", appName));
		}

		[Fact]
		public void ServerStatisticsAreWrittenUpdatedAndRead()
		{
			RAServerData stats = new RAServerData();
			stats.Computer = Db.Unique("pc");
			stats.NumProcessors = 4;
			stats.TotalCpu = 12.5m;
			// Stats rows are keyed by computer: the second Write updates that row, and
			// StatsReader.Read returns the rows indexed by computer name.
			new RA.StatsWriter().Write(stats);
			Assert.Equal(12.5m, ((RAServerData)RA.StatsReader.Read()[stats.Computer]).TotalCpu);

			stats.TotalCpu = 80m;
			new RA.StatsWriter().Write(stats);
			RAServerData read = (RAServerData)RA.StatsReader.Read()[stats.Computer];
			Assert.Equal(80m, read.TotalCpu);
			Assert.Equal(4, read.NumProcessors);
			// The writer stamps ModUser itself from the current environment as domain, backslash,
			// user name.
			Assert.Equal(Environment.UserDomainName + "\\" + Environment.UserName, read.ModUser);
			Db.Run("Delete From Stats Where Computer = @P0", stats.Computer);
		}

		[Fact]
		public void ServerSettingsAreLoadedAndSaved()
		{
			ServerSettingsHandler handler = ServerSettingsHandler.Instance();
			ServerData settings = handler.LoadServerSettings();
			// The settings describe a MySQL database, and the password is stored encrypted, so it
			// is decrypted before comparing.
			Assert.Equal(DbmsName.MySQL, Database.DatabaseProduct);
			Assert.Equal("MySQL", settings.DatabaseType);
			Assert.Equal("smartbatch", AlneNo.SmartBatch.Util.Crypto.Decrypt(settings.DatabasePassword));
			// The original name is kept so the finally block can restore it even when an assert
			// fails.
			string original = settings.ESServiceName;
			try
			{
				settings.ESServiceName = "SbTestServer";
				handler.SaveServerSettings(settings);
				Assert.Equal("SbTestServer", handler.LoadServerSettings().ESServiceName);
				// Saving must leave the connection setting as it was.
				Assert.Equal(settings.Connect, handler.LoadServerSettings().Connect);
			}
			finally
			{
				settings.ESServiceName = original;
				handler.SaveServerSettings(settings);
			}
		}

		/// <summary>
		/// Each row gets a new Guid as InstanceId and an entry date of now, so it falls inside
		/// today's range and the current month.
		/// </summary>
		static void AddHistory(string appName, string objectType, HistoryEvents code)
		{
			Db.Run("Insert Into History(InstanceId, EntryDate, AppName, ObjectName, ObjectType, LogEventCd) Values (@P0, Now(), @P1, 'x', @P2, @P3)",
				Guid.NewGuid().ToString(), appName, objectType, (int)code);
		}

		[Fact]
		public void DashboardCountsHistoryAuditAndStatusRows()
		{
			DateTime start = DateTime.Today;
			DateTime end = DateTime.Today.AddDays(1);
			// Monthly counts are keyed by the first day of the month as a DateTime.
			DateTime month = new DateTime(start.Year, start.Month, 1);
			ServerSettingsHandler handler = ServerSettingsHandler.Instance();
			DashboardData before = handler.LoadDashboardData(start, end);
			SortedList historyBefore = handler.HistoryCountsByMonth();
			SortedList auditBefore = handler.AuditInfoCountsByMonth();

			string appName = Db.Unique("App");
			AddHistory(appName, "Operation", HistoryEvents.CompletedOperation);
			AddHistory(appName, "Operation", HistoryEvents.Error);
			AddHistory(appName, "Job", HistoryEvents.StartedJob);
			AddHistory(appName, "AuditInfo", HistoryEvents.AuditAdd);
			// A Step waiting on a dependency adds one to the general waiting count and one to the
			// step count.
			Db.Run("Insert Into Status(AppName, ObjectName, ObjectType, StatusCode) Values (@P0, 'x', 'Step', @P1)", appName, (int)StatusCodeValue.WaitingOnDependency);

			DashboardData after = handler.LoadDashboardData(start, end);
			// Four history rows are inserted but HistoryCount grows by 3: the AuditInfo row is
			// counted in AuditAddCount; of the two operation rows, the Error one also counts once
			// in HistoryErrorCountOperations.
			Assert.Equal(3, after.HistoryCount - before.HistoryCount);
			Assert.Equal(2, after.HistoryCountOperations - before.HistoryCountOperations);
			Assert.Equal(1, after.HistoryErrorCountOperations - before.HistoryErrorCountOperations);
			Assert.Equal(1, after.HistoryCountJobs - before.HistoryCountJobs);
			Assert.Equal(1, after.AuditAddCount - before.AuditAddCount);
			Assert.Equal(1, after.StatusWaitingOnDependsCount - before.StatusWaitingOnDependsCount);
			Assert.Equal(1, after.StatusWaitDependsStepCount - before.StatusWaitDependsStepCount);
			Assert.Equal(3, (int)handler.HistoryCountsByMonth()[month] - Count(historyBefore, month));
			Assert.Equal(1, (int)handler.AuditInfoCountsByMonth()[month] - Count(auditBefore, month));
		}

		/// <summary>
		/// A month with no rows yet is absent from the list, so it counts as 0.
		/// </summary>
		static int Count(SortedList counts, DateTime month)
		{
			return counts.ContainsKey(month) ? (int)counts[month] : 0;
		}
	}
}
