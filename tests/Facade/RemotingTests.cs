/*
 * Tests that reach the facades only through tcp proxies. StartServer copies Server.config with a
 * free port in place of the fixed one, creates a second application domain that reads the copy,
 * and has a ServerDomain in that domain configure remoting there. It then registers the client
 * channel that carries calls out and event callbacks back in. A Listener is handed to the server
 * as an event handler and records each action it hears. The static Port both marks the server as
 * started and feeds Get, so StartServer must run before any proxy is made.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using Xunit;

namespace SmartBatch.Tests.Facade
{
	/// <summary>
	/// Configures remoting from its configuration file, as the server does at start.
	/// </summary>
	public class ServerDomain : MarshalByRefObject
	{
		public void Start()
		{
			// This runs inside the new domain, so it reads that domain's configuration file, the
			// per-port copy, not the test's own.
			RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
		}
	}

	/// <summary>
	/// Receives the facades' events over the client's own channel, as a subscribing client does.
	/// </summary>
	public class Listener : MarshalByRefObject
	{
		/// <summary>
		/// Synchronized because the server's callbacks arrive on remoting threads while the test
		/// reads the list.
		/// </summary>
		public ArrayList Heard = ArrayList.Synchronized(new ArrayList());

		public void OnJobAction(object sender, JobActionEventArgs e)
		{
			// Records entries such as "Hold Nightly": the action, a space, then the object name.
			Heard.Add(e.Action + " " + e.JobName);
		}

		public void OnStepAction(object sender, StepActionEventArgs e)
		{
			Heard.Add(e.Action + " " + e.StepName);
		}

		public void OnOperationAction(object sender, OperationActionEventArgs e)
		{
			Heard.Add(e.Action + " " + e.OperationName);
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the listener alive as long as its domain, so the server's
			// reference to it does not expire while the test waits.
			return null;
		}
	}

	[Collection("Database")]
	public class RemotingTests
	{
		/// <summary>
		/// Set last in StartServer, so a start that throws partway leaves it null and the next test
		/// tries again.
		/// </summary>
		internal static string Port;

		/// <summary>
		/// The server runs in an application domain of its own, named as the service runs under
		/// mono-service, so that the facades there are reached only over tcp. Its configuration
		/// takes a port that is free on this machine.
		/// </summary>
		internal static void StartServer()
		{
			if (Port != null)
				return;
			// Binding port 0 lets the system pick a free loopback port; the listener is stopped so
			// the server domain can bind that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string port = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
			free.Stop();
			AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Server" + port + ".config");
			// Each occurrence of the text "3240" in the template becomes the chosen port.
			File.WriteAllText(setup.ConfigurationFile, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Server.config")).Replace("3240", port));
			AppDomain server = AppDomain.CreateDomain("esservice.exe", null, setup);
			((ServerDomain)server.CreateInstanceAndUnwrap(typeof(ServerDomain).Assembly.FullName, typeof(ServerDomain).FullName)).Start();
			RegisterClientChannel();
			Port = port;
		}

		/// <summary>
		/// The client's tcp channel, which also takes the facades' event calls back.
		/// </summary>
		internal static void RegisterClientChannel()
		{
			lock (typeof(ChannelServices))
			{
				// A TcpChannel registers under the name "tcp" by default, so a second call returns
				// here; ServerToolTests uses the same check.
				if (ChannelServices.GetChannel("tcp") != null)
					return;
				Hashtable properties = new Hashtable();
				// Port 0 makes the channel listen on a free port, which the server needs in order
				// to call event handlers back.
				properties["port"] = 0;
				properties["bindTo"] = "127.0.0.1";
				BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
				// Full filtering lets incoming calls carry delegates and object references, which
				// the server's event calls back to the listener need.
				provider.TypeFilterLevel = TypeFilterLevel.Full;
				ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), provider), false);
			}
		}

		static T Get<T>(string name)
		{
			// Port is null until StartServer has run.
			return (T)Activator.GetObject(typeof(T), Remote.Url(name, "127.0.0.1", Port));
		}

		[Fact]
		public void ClientWorksTheServerOverTcpAndHearsTheActionsStatusForwards()
		{
			StartServer();
			Client.SignIn();
			string appName = Db.Unique("App");
			IFacade operations = Get<IOperations>(FacadeUrl.Operations.ToString());
			ISteps steps = Get<ISteps>(FacadeUrl.Steps.ToString());
			IJobs jobs = Get<IJobs>(FacadeUrl.Jobs.ToString());
			IStatus status = Get<IStatus>(FacadeUrl.Status.ToString());
			// Shows that the facade is a proxy and not a local object.
			Assert.True(RemotingServices.IsTransparentProxy(jobs));

			operations.Add(Client.Operation(appName, "Copy"));
			steps.Add(Client.Step(appName, "Load", "Copy"));
			// A job with no steps is refused with a single message.
			Assert.Equal(new[] { Msg.GetMsg(72, "Job", "Job Step") }, Client.Errors(() => jobs.Add(Client.Job(appName, "Nightly"))));
			jobs.Add(Client.Job(appName, "Nightly", "Load"));
			// Jobs come back keyed by the application name followed by the job name.
			Assert.Equal("Load", ((JobStepData)((JobData)jobs.Items(appName)[appName + "Nightly"]).JobSteps.GetByIndex(0)).StepName);

			Listener listener = new Listener();
			// Subscribing sends a delegate to the listener across the channel.
			jobs.jobAction += new JobActionEventHandler(listener.OnJobAction);
			StatusData sd = new StatusData { AppName = appName, Computer = Environment.MachineName, ObjectType = "Job", ObjectName = "Nightly", StatusCode = StatusCodeValue.Waiting };
			status.Update(sd);
			Assert.Equal(StatusCodeValue.Waiting, status.Item(Environment.MachineName, appName, "Job", "Nightly").StatusCode);
			status.Hold(sd);
			status.Resume(sd);
			status.Execute(sd);
			status.Remove(sd);
			// The four events arrive asynchronously and in no fixed order, so the test waits for
			// the count and then compares them sorted.
			Client.WaitFor(listener.Heard, 4);
			Assert.Equal(new object[] { "Execute Nightly", "Hold Nightly", "Remove Nightly", "ResumeFromHold Nightly" }, Sorted(listener.Heard));

			sd.StatusCode = StatusCodeValue.Running;
			status.Update(sd);
			// Once the status is Running, Execute throws instead of raising an event.
			Assert.Throws<ApplicationException>(() => status.Execute(sd));
			status.RemoveStatusEntry(sd);
			Assert.Empty(status.Items(appName));
			// A new delegate to the same target and method removes the earlier subscription.
			jobs.jobAction -= new JobActionEventHandler(listener.OnJobAction);

			// Deletes go in reverse order of the references: job, step, then operation.
			jobs.Delete(new JobData { AppName = appName, Name = "Nightly" });
			steps.Delete(new StepData { AppName = appName, Name = "Load" });
			operations.Delete(operations.Item(appName, "Copy"));
			Assert.Empty(jobs.Items(appName));
		}

		[Fact]
		public void HistoryIsDeletedInARangeOverTcp()
		{
			StartServer();
			string appName = Db.Unique("App");
			IHistory history = Get<IHistory>(FacadeUrl.History.ToString());
			DateTime day = new DateTime(2030, 5, 6);
			foreach (int days in new int[] { 0, 1, 2 })
				history.Add(new HistoryData { AppName = appName, ObjectType = "Job", ObjectName = "Nightly", LogEventCd = (int)HistoryEvents.CompletedJob, EntryDate = day.AddDays(days) });
			// The entries are on day, day + 1 and day + 2; the range ends one hour after day + 1,
			// so it covers the first two and leaves the third.
			history.DeleteAllInRange(appName, day, day.AddDays(1).AddHours(1));
			SortedList left = history.Items(appName, HistoryListType.Job, "", "", "22");
			Assert.Equal(day.AddDays(2), ((HistoryData)left.GetByIndex(0)).EntryDate);
			Assert.Single(left);

			// Only an output file that the group's history names is read.
			string log = Path.GetTempFileName(), other = Path.GetTempFileName();
			File.WriteAllText(log, "run output");
			history.Add(new HistoryData { AppName = appName, ObjectType = "Operation", ObjectName = "Copy", LogEventCd = (int)HistoryEvents.CompletedOperation, EntryDate = day, OutputFile = log });
			Assert.Equal("run output", history.GetApplicationLogFile(new HistoryData { AppName = appName, OutputFile = log }).Contents);
			// other was never named by this group's history, so reading it is refused.
			Assert.Throws<Validation>(() => history.GetApplicationLogFile(new HistoryData { AppName = appName, OutputFile = other }));
		}

		static object[] Sorted(ArrayList list)
		{
			// Sorts a copy, so Heard stays unchanged and a late callback cannot change the list
			// while it is being sorted.
			ArrayList copy = new ArrayList(list);
			copy.Sort();
			return copy.ToArray();
		}
	}
}
