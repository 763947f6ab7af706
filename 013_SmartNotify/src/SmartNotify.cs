/*
 * Sends one operator-message notification to a remote notifications service from the command line.
 * Main creates an instance and calls DoProcess, which initializes remoting and then parses the
 * arguments; parsing also opens the log file. Only when an alert list and a message are present
 * does it build a NotifyData and add it through a remote proxy. The argument fields are filled by
 * ProcessArgs and read by ProcessNotifyEvent, so parsing must come first.
 */
using System;
using System.Reflection;
using System.Diagnostics;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Facade;

namespace SmartNotify
{
	class SmartNotify
	{
		/// <summary>
		/// Default cap of 16777216 (16 × 1024 × 1024), used when the MaxLogFileSize app setting is
		/// missing.
		/// </summary>
		const int MaxLogFileSize = 16777216;
		private INotifications notify;
		private string AlertList;
		private string Message;
		private string Computer;
		private string AppName;

		/// <summary>
		/// Echoes each received argument with its index, e.g. "0. message=hi", to both console and
		/// trace.
		/// </summary>
		void Usage(string[] args)
		{
			string msg = "usage: [path]SmartNotify.exe AppName=<appName> AlertList=<alertListName> Message=<\"message\"> Computer=<ESComputer>";
			Console.WriteLine(msg);
			Console.WriteLine("Arguments:");
			MyTrace.WriteLineInfo("Arguments:");
			for (int i = 0; i < args.Length; i++)
			{
				Console.WriteLine(i.ToString() + ". " + args[i]);
				MyTrace.WriteLineInfo(i.ToString() + ". " + (string)args[i]);
			}
			MyTrace.WriteLineInfo(msg);
		}

		#region Remoting Config
		internal void SetupRemoting()
		{
			Remote.Initialize("0");
		}
		#endregion

		/// <summary>
		/// Job, step and operation names are left empty because this event is a standalone operator
		/// message.
		/// </summary>
		private void ProcessNotifyEvent()
		{
			MyTrace.WriteLineInfo("Creating Notification Event for Alert List (" + AlertList + ") Message (" + Message + ").");
			NotifyData notifyData = new NotifyData();
			notifyData.AlertListName = AlertList;
			notifyData.AppName = AppName;
			notifyData.MessageAlpha = Message;
			notifyData.JobName = "";
			notifyData.StepName = "";
			notifyData.OperationName = "";
			notifyData.Type = NotificationType.OperatorMessage;

			// GetNotify builds a new remote proxy on every call.
			GetNotify().Add(notifyData);
		}


		private bool ProcessArgs(string[] args)
		{

			#region Handle Logging
            // For an executable at dir/SmartNotify.exe, logs go to
            // dir/SmartNotifyLogs/SmartNotify.log.
            string exeFullPath = Assembly.GetEntryAssembly().Location; // Contains drive + path + file name
            string logPath = exeFullPath.Substring(0, exeFullPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + "SmartNotifyLogs" + System.IO.Path.DirectorySeparatorChar; // substring 0 to last "\" + 1
			string logFile = exeFullPath.Substring(exeFullPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1, exeFullPath.Length - exeFullPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar) - 1); // file name after last "\"
			// A non-numeric setting makes Convert.ToInt32 throw, which DoProcess catches, so no
			// notification is sent.
			int maxLogSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize", MaxLogFileSize.ToString()));
			MyTrace.SetDefaultListner(logPath, logFile.Replace(".exe", ".log"), maxLogSize, "SmartNotify");

			string prod = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
            string vers = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
			MyTrace.WriteLineInfo(prod + " - V" + vers + " started.");
			#endregion

			#region Handle AppName
			AppName = ParameterParser.GetPostfixText("appName=", args);
			// A missing or whitespace-only app name falls back to "Default" rather than failing.
			if( AppName == null || AppName.Trim().Length==0 ){
				AppName = "Default";
            }
            #endregion
			#region Handle AlertList
			AlertList = ParameterParser.GetPostfixText("alertList=", args);		
			if(AlertList == null || AlertList.Trim().Length==0){
				MyTrace.WriteLineInfo( "AlertList parameter is required." );
				Usage( args );
				return false;
			}
			#endregion

			#region Handle Message
			Message = ParameterParser.GetPostfixText("message=", args);		
			if(Message == null || Message.Trim().Length==0){
				MyTrace.WriteLineInfo( "Message parameter is required." );
				Usage( args );
				return false;
			}
			#endregion

			#region Handle Computer
			Computer = ParameterParser.GetPostfixText("computer=", args);
			// A missing or blank value, or "local" or "localhost" in any case, resolves to this
			// machine's name.
			if (Computer == null || Computer.Trim().Length == 0 || Computer.ToLower() == "local" || Computer.ToLower() == "localhost")
			{
				Computer = Environment.MachineName;		// Get Environment setting for computer name
			}
			// Must be set before GetNotify, which builds the proxy URL through Remote.
			Remote.EsComputer = Computer;
			MyTrace.WriteLineInfo("Computer: " + Computer );
			#endregion

			return true;
		}

		private Notifications GetNotify( )
		{
			// Activator.GetObject only creates a proxy for the URL; the server is first contacted
			// when a method such as Add is called.
			notify = (INotifications)Activator.GetObject(
				typeof(INotifications),
				Remote.Url("Notifications"));
			
			return (Notifications)notify;
		}
		#region RemotingTest
		internal void DoProcess(string[] args)
		{    
			// Exceptions are logged, and the finally block flushes and closes the trace on both
			// the success and the error path.
			try
			{
				SetupRemoting();

				// only notify if arguments are valid
				if( ProcessArgs( args ) ){
					ProcessNotifyEvent();
				}

				MyTrace.WriteLineInfo("Completed." );
			
			}
			catch(Exception e) 
			{
				MyTrace.WriteLineErrorEx("Complete in error.", e);
			}
            finally
            {
                MyTrace.Flush();
                MyTrace.Close();
            }
        }
		#endregion
		[STAThread]
		static void Main(string[] args)
		{
			SmartNotify x = new SmartNotify();
			x.DoProcess( args );
		}
	}
}
