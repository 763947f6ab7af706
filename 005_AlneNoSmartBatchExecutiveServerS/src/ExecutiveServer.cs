using System;
using System.ServiceProcess;
using System.ComponentModel;
using System.Configuration.Install;
using AlneNo.SmartBatch.ExecutiveServer;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.ExecutiveServerService
{
	/// <summary>
	/// Service that starts an Executive Server process.
	/// </summary>
	public class ExecutiveServer : System.ServiceProcess.ServiceBase
	{
		/// <summary>
		/// The core of a ExecutiveServer.
		/// </summary>
		private Startup esApp = null;
		private System.Threading.Thread processThread = null;
		private System.ComponentModel.Container components = null;

		/// <summary></summary>
		public ExecutiveServer()
		{
			// Subscribed before InitializeComponent, so any exception left unhandled in this
			// AppDomain from here on is traced and written to the event log.
			System.AppDomain.CurrentDomain.UnhandledException +=new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = (Exception)e.ExceptionObject;
			try
			{
				MyTrace.WriteLineErrorEx( ex.Message , ex );
			}
			catch{}
			// This entry is written even when the trace call above failed, because that failure is
			// swallowed.
			System.Diagnostics.EventLog.WriteEntry(MyTrace.ESEventLogSource,
				"Service startup failure: " + ex.ToString());
		}

		private static void Main()
		{
			System.ServiceProcess.ServiceBase.Run(new ExecutiveServer());
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ExecutiveServer
			// 
			this.CanHandlePowerEvent = true;
			this.CanPauseAndContinue = true;
			this.CanShutdown = true;
			this.ServiceName = "Executive Server";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Starts the server.
		/// </summary>
		/// <param name="args">Winservice standard arguments.</param>
		protected override void OnStart(string[] args)
		{
			try
			{
				// The principal carries the account name of the process, and its role list is
				// null, so role checks against it find no roles.
				System.Threading.Thread.CurrentPrincipal = new System.Security.Principal.GenericPrincipal(
					new System.Security.Principal.GenericIdentity(System.Security.Principal.WindowsIdentity.GetCurrent().Name),
					null);

				esApp = new Startup();
				// Run executes on its own thread so OnStart returns to the service control manager
				// without waiting for the server.
				processThread = new System.Threading.Thread(new System.Threading.ThreadStart(esApp.Run));
				processThread.Name = "ProcessThread";
				// Start processing
				processThread.Start();
			}
			catch(System.Threading.ThreadAbortException )
			{
				System.Threading.Thread.CurrentThread.Abort();
			}
			catch( Exception ex )
			{
				// The error is only logged and OnStart returns normally, so the service is
				// reported as started.
				System.Diagnostics.EventLog.WriteEntry(MyTrace.ESEventLogSource,
					"Service startup failure: " + ex.ToString());
			}
		}


		/// <summary>
		/// May be called to stop the service.
		/// </summary>
		protected override void OnStop()
		{
			try
			{
				MyTrace.WriteLineError("Stopping service request received.");
				EsManager.Stop();
				base.OnStop();
				base.Dispose();
				MyTrace.WriteLineInfo("Stopping service.");
				int maxWorkerThreads = 0, maxIocp=0;
				System.Threading.ThreadPool.GetMaxThreads(out maxWorkerThreads, out maxIocp);
				System.Threading.ThreadPool.GetAvailableThreads(out maxWorkerThreads, out maxIocp);
			}
			catch(System.Threading.ThreadAbortException)
			{
				MyTrace.WriteLineError("Process thread has stopped.");
				return;
			}
			catch( Exception ex)
			{
				MyTrace.WriteLineErrorEx("Error occurred stopping service.  " + ex.Message, ex);
			}
			finally
			{
				try
				{
					// Runs on every path out of OnStop, including after a failed Stop, and
					// swallows errors so OnStop does not throw from here.
					EsManager.AbortThread(processThread);
				}
				catch(Exception){}
			}
		}
	
		/// <summary>
		/// Override from winservice.
		/// </summary>
		protected override void OnContinue()
		{
			MyTrace.WriteLineError("Continue service.");
			base.OnContinue();
		}

		/// <summary>
		/// Override from winservice.
		/// </summary>
		protected override void OnPause()
		{
			// Only traced; nothing here signals the process thread, so the server keeps running
			// while paused.
			MyTrace.WriteLineError("Pause service.");
			base.OnPause();
		}
  }
}
