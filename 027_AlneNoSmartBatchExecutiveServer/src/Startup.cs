/*
 * Starts the executive server process: Run builds a log folder beside the entry assembly, sets up
 * tracing, loads remoting settings from the entry assembly's .config file, then hands control to
 * EsManager.Process. Any process named ns is killed before remoting is configured, and again if
 * that fails. A failed remoting setup asks the service named by ExecutiveServerName to stop. Any
 * exception escaping Run is logged and the whole process is killed. The Shutdown flag is only
 * stored and read here.
 */
using System;
using System.Threading;
using System.Runtime.Remoting;
using System.Configuration;
using System.Diagnostics;
using System.ServiceProcess;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.RemoteAgentFacade;
using Configuration = AlneNo.SmartBatch.Util.Configuration;

namespace AlneNo.SmartBatch.ExecutiveServer {    
public class Startup {
    private bool shutdown;

    // Given the situation that a notification server may be left running
    // and after seeing occurrences of a failed notification server. The ES
    //  will attempt to stop the process on start up.
    private void StopAnyNotificationServer()
    {
        try
        {
            Process[] processes = Process.GetProcessesByName("ns");
            for (int i = 0; i < processes.Length; i++) {
                MyTrace.WriteLineError("ns.exe was running at start of Executive Server. Attempt to stop.");
                processes[i].Kill();
                // Pauses two seconds after each kill, so three matches delay startup by six
                // seconds.
                Thread.Sleep(2000);
            }
        } catch (Exception exc) {
            // Failures are logged and swallowed, so remoting setup still goes ahead.
            MyTrace.WriteErrorEx(exc.Message, exc);        
        }
    }

    private bool SetupRemoting() {
        string fileName = System.Reflection.Assembly.GetEntryAssembly().Location;
        try {
            StopAnyNotificationServer();
            // The path is the entry assembly path plus ".config", and false turns ensureSecurity
            // off.
            RemotingConfiguration.Configure(fileName + ".config", false);
        } catch (RemotingException e) {
            StopAnyNotificationServer();
            MyTrace.WriteLineError("Try starting the Executive Server again.");
            string s = "The configuration for remoting could not be initialized.  " + e.Message;
            System.Diagnostics.EventLog.WriteEntry(MyTrace.ESEventLogSource, s);
            MyTrace.WriteLineErrorEx(s, e);
            return false;
        } catch (Exception e) {
            // Other failures go only to the event log, not to the trace file.
            System.Diagnostics.EventLog.WriteEntry(MyTrace.ESEventLogSource,
                                e.Message + " Stopping Executive Server.");
            return false;
        }
        return true;
    }

    private static void DoShutdown() {
        // Starts empty so the catch message still works when reading the setting throws.
        string esName = "";
        try {
            esName = Configuration.GetStringAppSetting("ExecutiveServerName",
                                        "SmartBatchExecutiveServer");
            ServiceController sc = new ServiceController(esName);
            sc.Stop();
        } catch (Exception ex) {
            MyTrace.WriteLineError("Unable to stop the service " + esName + ". " +ex.ToString());
        }
    }

    public void Run() {
        try {
            EsManager.esFile = System.Reflection.Assembly.GetEntryAssembly().Location;
            // For an entry assembly at C:\es\es.exe this yields C:\es\ExecutiveSeverLogs\, keeping
            // the trailing separator.
            string folder = EsManager.esFile.Substring(0,
                EsManager.esFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + "ExecutiveSeverLogs" + System.IO.Path.DirectorySeparatorChar;
            string logFilename = Configuration.GetStringAppSetting("EsLogFile", "Executive.log");
            // The default is 16777216 bytes; a non-numeric setting makes Convert.ToInt32 throw,
            // which the catch below turns into a process kill.
            int maxFileLength = Convert.ToInt32(Configuration.GetStringAppSetting(
				"MaxLogFileSize", (16 * 1024 * 1024).ToString()));
            MyTrace.SetDefaultListnerES(folder, logFilename, maxFileLength, "Executive Server");
            if (! SetupRemoting()) {
                DoShutdown();
                // Abort raises ThreadAbortException, which the catch below receives, so this path
                // also logs a startup error and kills the process.
                Thread.CurrentThread.Abort();
            }
            EsManager.Process();
        } catch (Exception e) {
            MyTrace.WriteLineErrorEx("A startup processing error occurred: " + e.Message, e);
            MyTrace.WriteLineError("Stopping Executive Server Service");
            Process.GetCurrentProcess().Kill();
        }
    }

    public bool Shutdown {
        get {return shutdown;}
        set {shutdown = value;}
    }

    public void SystemTimeChange() {}

    public void SystemShutDown() {}

}	// end of Startup class
}
