using System;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Threading;
using AlneNo.SmartBatch.RemoteAgent;
using AlneNo.SmartBatch.RemoteAgentDataServices;
using AlneNo.SmartBatch.Util;

namespace SmartBatch.Tests.Agent
{
	/// <summary>
	/// Runs a Remote Agent in an AppDomain of its own, with the agent's .config from the install
	/// folder. RAManager.Process starts with Init, whose licence check ends the process without a
	/// licence file, so Start does what Process does after that check.
	/// </summary>
	public class AgentHost : MarshalByRefObject
	{
		private RAManager manager = new RAManager();

		/// <summary>
		/// Makes a T in a new AppDomain whose folder (where 011 finds its settings file) is baseDir.
		/// </summary>
		public static T Create<T>(string baseDir, string configFile)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = baseDir;
			setup.ConfigurationFile = configFile;
			AppDomain domain = AppDomain.CreateDomain(typeof(T).Name, null, setup);
			return (T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
		}

		/// <summary>
		/// Init's steps after the licence check (the agent takes RAQueue rows for computer; the
		/// database probe that first reads 011's settings), then the rest of Process.
		/// </summary>
		public void Start(string computer)
		{
			Field("tsWaitTime").SetValue(null, new TimeSpan(0, 0, Configuration.GetIntAppSetting("MQTimeoutSeconds", 60)));
			Field("raComputerName").SetValue(null, computer);
			QueueReader.GetCount();
			if (!(bool)Call("SetupRemoting"))
				throw new InvalidOperationException("SetupRemoting failed");

			Thread main = new Thread((ThreadStart)Delegate.CreateDelegate(typeof(ThreadStart), manager, Method("ProcessQueue")));
			Field("mainProcess").SetValue(manager, main);
			main.Start();
			Listen.autoEvent = (AutoResetEvent)Field("sqlQueueEvent").GetValue(null);
			Thread listen = new Thread(new ThreadStart(Listen.StartListening));
			Field("listenThread").SetValue(manager, listen);
			listen.Start();
			Call("WriteMessageToES", "raonline");
		}

		/// <summary>
		/// The agent's Stop, then the remoting channel is closed so that the next agent can open it.
		/// </summary>
		public void Stop()
		{
			manager.Stop();
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
				ChannelServices.UnregisterChannel(channel);
		}

		private static FieldInfo Field(string name)
		{
			return typeof(RAManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
		}

		private static MethodInfo Method(string name)
		{
			return typeof(RAManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		private object Call(string name, params object[] args)
		{
			return Method(name).Invoke(manager, args);
		}
	}
}
