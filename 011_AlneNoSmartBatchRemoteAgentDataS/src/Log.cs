/*
 * Writes messages to a Windows event log whose source and log name come from the ESEventLogSource
 * and EventLogName app settings. GetEventLog creates the log on first use through CreateLog and
 * caches it in the static eventLog field. WriteEntry writes only when the ESSqlLog setting read by
 * Logging is true and a log exists, and it swallows every failure, so logging never throws to its
 * callers.
 */
using System;
using System.Diagnostics;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.RemoteAgentDataServices
{
	public class Log
	{
		private static EventLog eventLog;	
		private static bool logging = false;

		private Log()
		{}

		/// <summary>
		/// Registers the source under the configured log when it is missing, and re-registers it
		/// there when it is currently under the Application log. It then writes one success-audit
		/// entry and returns the new log; on any exception it returns null, so eventLog stays null
		/// and the next GetEventLog call tries again.
		/// </summary>
		private static EventLog CreateLog()
		{
			string source;
			string logname;
			try
			{
				// Create the source, if it does not already exist.
				source = Configuration.GetStringAppSetting("ESEventLogSource", "ESEventLogSource".ToString());
				logname = Configuration.GetStringAppSetting("EventLogName", "EventLogName".ToString());

				if (!EventLog.SourceExists(source, "."))
				{
					 EventLog.CreateEventSource( new EventSourceCreationData(source, logname) { MachineName = "." });
				}
				else
				{
					if (System.Diagnostics.EventLog.LogNameFromSourceName(source, ".") == "Application")
					{
						System.Diagnostics.EventLog.DeleteEventSource(source, ".");
						System.Diagnostics.EventLog.CreateEventSource(new System.Diagnostics.EventSourceCreationData(source, logname){MachineName = "."} );
					}
				}

									
				// Create an EventLog instance and assign its source.
				eventLog = new EventLog();
				eventLog.Source = source ;
				eventLog.Log = logname;		
				eventLog.WriteEntry(Msg.GetMsg(1004), EventLogEntryType.SuccessAudit);

				return (eventLog);
			}
			catch (Exception){}
			return (null);
		}
		/// <summary>
		/// The setting is read only while eventLog is null; once a log exists, the last value read
		/// is kept.
		/// </summary>
		private static bool Logging
		{
			get 
			{
				//Check if query logging is on
				if (eventLog == null)
					logging = Convert.ToBoolean(Configuration.GetStringAppSetting("ESSqlLog", "ESSqlLog".ToString()));
				return logging;
			}
		}

		public static void WriteEntry(string message, EventLogEntryType type)
		{
			try
			{
				// Logging is read before GetEventLog assigns eventLog, so the setting is loaded on
				// the first call; in the other order logging would stay false.
				bool enabled = Log.Logging;
				eventLog = Log.GetEventLog;
				if (eventLog != null)
				{
					if (enabled)
						Log.GetEventLog.WriteEntry(message, type);
				}
			}
			catch (System.ComponentModel.Win32Exception){} //ignore, no log added
			catch (Exception){}										//ignore, no log added
		}

        /// <summary>
        /// Calls to these three methods are removed at compile time unless the calling code is
        /// built with DEBUG defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteError(string message)
        {
            WriteEntry(message, EventLogEntryType.Error);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteWarning(string message)
        {
            WriteEntry(message, EventLogEntryType.Warning);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void WriteSuccess(string message)
        {
            WriteEntry(message, EventLogEntryType.Information);
        }


        public static EventLog GetEventLog
        {
            get
            {
                if (eventLog != null)
                    return eventLog;
                else
                {
                    return CreateLog();
                }
            }
        }

    }
}
