/*
 * Creates or deletes a Windows event log on the local machine (".") through
 * System.Diagnostics.EventLog. Main picks Create or Remove from the first argument; Create makes
 * the log by registering sources under it, then writes a confirming entry.
 */
namespace EventLogManage
{
	using System;
	using System.Diagnostics;

	class EventLogManage
	{
		public void Create(string logName)
		{
			Console.WriteLine(EventLog.LogNameFromSourceName(logName, "."));
			// When the name is registered as a source under "Application", it is moved to a log of
			// the same name, which creates that log.
			if (EventLog.LogNameFromSourceName(logName,".")=="Application")
			{
				EventLog.DeleteEventSource(logName,".");
				EventLog.CreateEventSource(logName,logName, ".");
			}
			if (!EventLog.SourceExists("Administrator",".")) 
				EventLog.CreateEventSource("Administrator",logName, ".");

			if (!EventLog.SourceExists("Executive Server",".")) 
				EventLog.CreateEventSource("Executive Server",logName, ".");

			if (!EventLog.SourceExists("Notification Server",".")) 
				EventLog.CreateEventSource("Notification Server",logName, ".");

			if (!EventLog.SourceExists("Remote Agent",".")) 
				EventLog.CreateEventSource("Remote Agent",logName, ".");

			// The entry lands in whichever log "Executive Server" is registered under, possibly an
			// older one.
			EventLog.WriteEntry("Executive Server","Log created or previously existed.",EventLogEntryType.Information);
		}

		public void Remove(string logName)
		{
			if (EventLog.Exists(logName))
				EventLog.Delete(logName);
		}

		public void TestWrite(string msg)
		{
			EventLog.WriteEntry("Test Source",msg,EventLogEntryType.Information);
		}

		public void DeleteTestSource()
		{
			EventLog.DeleteEventSource("Test Source");
		}

		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				if (args.Length!=2)
				{
					Console.WriteLine("Usage: EventLogManage.exe create|delete <name>");
					return;
				}
				EventLogManage elm = new EventLogManage();
				// Commands match case-insensitively; any other word does nothing.
				if (args[0].ToLower()=="create")
					elm.Create(args[1]);
				if (args[0].ToLower()=="delete")
					elm.Remove(args[1]);
			}
			catch(Exception e)
			{
				// Failures only print their message.
				Console.WriteLine(e.Message);
			}
		}
	}
}
