using System.ServiceProcess;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.RemoteAgent
{
	/// <summary>
	/// Service that starts a Remote Agent process.
	/// </summary>
	public class RemoteAgentService : System.ServiceProcess.ServiceBase
	{
		private RAManager raManager = null;
		private System.Threading.Thread processThread = null;

		public RemoteAgentService()
		{
			this.ServiceName = AppSettings.RAServiceNameDefault;
		}

		private static void Main()
		{
			System.ServiceProcess.ServiceBase.Run(new RemoteAgentService());
		}

		/// <summary>
		/// Process runs on its own thread so OnStart returns to the service control manager at once.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			raManager = new RAManager();
			processThread = new System.Threading.Thread(new System.Threading.ThreadStart(raManager.Process));
			processThread.Name = "ProcessThread";
			processThread.Start();
		}

		protected override void OnStop()
		{
			raManager.Stop();
		}
	}
}
