/*
 * Runs a remote agent that executes operation requests taken from a shared SQL-backed queue.
 * Process first runs Init, which sets up logging, checks the license and reads settings, then
 * loads the remoting configuration, starts a queue thread and a listener thread, and posts an
 * online message. The queue thread repeatedly reads queued RequestData for this computer and
 * starts, holds, resumes or stops OperationObject instances kept in a static table keyed by
 * GetKey. The listener shares an AutoResetEvent with the queue loop so it can wake it early. Stop
 * sets the shared shutdown flag, disables operation timers, posts an offline message and aborts
 * both threads.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.RemoteAgentFacade;
using AlneNo.SmartBatch.RemoteAgentDataServices;
using System.Collections.Generic;


namespace AlneNo.SmartBatch.RemoteAgent
{
  public class RAManager
  {
    /// <summary>
    /// Shared with Listen (assigned in Process) so an incoming notification can end the queue
    /// loop's timed wait early.
    /// </summary>
    static AutoResetEvent sqlQueueEvent = new AutoResetEvent(false);
    /// <summary>
    /// Maps the string built by GetKey to the live OperationObject for that request; entries are
    /// added by Start requests and dropped through Remove.
    /// </summary>
    static Hashtable currentObjects = new Hashtable();
    static ManualResetEvent signal = new ManualResetEvent(false);
    static Hashtable asyncResults = new Hashtable();
    /// <summary>
    /// Reused buffer that ReadAllQueue fills on every pass of the queue loop; it is cleared first
    /// so old items are never handled twice.
    /// </summary>
    static ArrayList qitems = new ArrayList();
    static string contact = null;
    /// <summary>
    /// Set only by Stop; both queue loops check it after each pass and exit.
    /// </summary>
    static bool shutdown = false;
    internal static bool isLocalSystem = false;
    internal static int CreateProcessRetryTimes = 3;
    internal static int CreateProcessRetryDelay = 5000;
    /// <summary>
    /// Zero means an item was handled since the last stats write, which forces the next write at
    /// once; it is set to Int32.MaxValue after each write.
    /// </summary>
    static int recentActivityCount = 0;
    internal static string raComputerName = String.Empty;

    private Thread mainProcess;
    private Thread listenThread;

    static TimeSpan StatsUpdateTime;
    const int MaxLogFileSize = 1048576 * 16;
    // Declare the SetProcessWorkingSetSize API function
    [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
    public static extern int SetProcessWorkingSetSize(IntPtr hWnd, int min, int max);

    /// <summary>
    /// Longest wait between empty queue polls, from MQTimeoutSeconds (default 60).
    /// </summary>
    static TimeSpan tsWaitTime;

    public RAManager()
    {
    }


    private Boolean LicenseOk(string fileName)
    {
      // The license is looked up in the folder passed in, with the file name from the LicenseFile
      // setting.
      fileName = fileName + "\\" + Configuration.GetStringAppSetting("LicenseFile", "license.xml");
      if (!File.Exists(fileName))
      {
        MyTrace.WriteLineError("Could not find license file (" + fileName + ").");
        MyTrace.Flush();
        // Each failed check logs, flushes the trace and kills the process, so callers only ever
        // see the method return true.
        System.Diagnostics.Process.GetCurrentProcess().Kill();
      }
      if (!Crypto.XmlSignatureVerify(fileName))
      {
        MyTrace.WriteLineError("The license file is invalid.  It could not be verified.  Contact " + contact + " or your local reseller.");
        MyTrace.Flush();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
      }

      DateTime dt = Crypto.GetExpireDate(fileName);
      if (dt.CompareTo(DateTime.Now) <= 0)
      {
        MyTrace.WriteLineError("The license file is invalid or the license expiration date of (" + dt.ToLongDateString() + ") has expired.  Contact " + contact + " or your local reseller.");
        MyTrace.Flush();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
      }


      string p = Crypto.GetAttribute(fileName, "ProductName").ToLower();

      Attribute[] attrs = Attribute.GetCustomAttributes(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute), false);
      // Builds product name plus full version, then cuts off the last version part; for example
      // "agent.1.2.3.4" becomes "agent.1.2.3", and the licensed ProductName must occur inside that
      // string.
      string pn = ((AssemblyProductAttribute) attrs[0]).Product.ToString().ToLower() + "." + Assembly.GetExecutingAssembly().GetName().Version.ToString();
      pn = pn.Substring(0, pn.LastIndexOf("."));
      if (pn.ToLower().IndexOf(p.ToLower()) < 0)
      {
        MyTrace.WriteLineError("The license file is invalid for the Remote Agent.  Product (" + p + ").  Current version (" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + ").  Contact " + contact + " or your local reseller.");
        MyTrace.Flush();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
      }

      string c = Crypto.GetAttribute(fileName, "Computer");
      // A Computer value of "*" accepts any machine; otherwise the name must match the machine
      // name, ignoring case.
      if (c != "*")
      {
        if (c.ToLower() != System.Environment.MachineName.ToLower())
        {
          MyTrace.WriteLineError("The license file is invalid for this computer (" + System.Environment.MachineName + ") compared to computer (" + c + ").  Contact " + contact + " or your local reseller.");
          MyTrace.Flush();
          System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
      }

      short cpu = System.Convert.ToInt16(Crypto.GetAttribute(fileName, "CPUs"));
      int cpus = System.Convert.ToInt32(Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS"));

      // A CPU count that differs from the license is only logged and does not stop the agent.
      if (cpus != cpu)
        MyTrace.WriteLineError("Number of processors (" + cpus.ToString() + ") on computer (" + System.Environment.MachineName + ").");

      return true;
    }

    internal bool Init()
    {
      string fileName = Assembly.GetEntryAssembly().Location;

      // For an entry assembly at "C:\RA\Agent.exe" this gives a log folder of
      // "C:\RA\RemoteAgentLogs" and, after the replace below, a log file named "Agent.log".
      string logPath = fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) + "RemoteAgentLogs";
      string logFileName = fileName.Substring(fileName.LastIndexOf(Path.DirectorySeparatorChar) + 1, fileName.Length - fileName.LastIndexOf(Path.DirectorySeparatorChar) - 1);

      int maxLogFileSize = System.Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize", MaxLogFileSize.ToString()));

      MyTrace.SetDefaultListner(logPath, logFileName.Replace(".exe", ".log"), maxLogFileSize, "RemoteAgentLogs");

      string product = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
      string version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;

      // The contact text is built before LicenseOk runs because every license error message
      // includes it.
      contact = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).CompanyName;
      contact = contact + " at " + Configuration.GetStringAppSetting("CompanyUrl", "http://www.alneno.com");
      MyTrace.WriteLineInfo(product + " - V" + version + " started.");
      MyTrace.WriteLineInfo(System.Environment.OSVersion.ToString() + " - " + System.Environment.OSVersion.Platform.ToString());

      if (!LicenseOk(fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar))))
        return false;

      tsWaitTime = new TimeSpan(0, 0, 0, System.Convert.ToInt32(Configuration.GetStringAppSetting("MQTimeoutSeconds", "60")));
      raComputerName = Configuration.GetStringAppSetting("RAComputerName", Environment.MachineName);
      // An empty RAComputerName setting falls back to the machine name, since this value selects
      // which queue rows the agent reads.
      if (raComputerName == String.Empty)
        raComputerName = Environment.MachineName;

      // A negative count means the database could not be reached; startup goes on and the queue
      // loop keeps retrying.
      if (QueueReader.GetCount() < 0)
      {
        MyTrace.WriteLineError("Unable to obtain access to the SQL Server at startup.  Make sure the SQL Server setup is correct and the SQL Server is running using the RASQLManager (RemoteAgentConfig.exe) program.");
        MyTrace.WriteLineError("The Remote Agent will continue to retry.  If you change settings using RemoteAgentConfig.exe, you must stop and restart the Remote Agent.");
      }

      string name = String.Empty;
      string[] uname = Thread.CurrentPrincipal.Identity.Name.Split(new char[] { '\\' });
      if (uname.Length < 2)
      {
        name = Environment.MachineName;
      }
      else
      {
        name = uname[1];
      }

      CreateProcessRetryTimes = System.Convert.ToInt32(Configuration.GetStringAppSetting("CreateProcessRetryTimes", "3"));
      CreateProcessRetryDelay = System.Convert.ToInt32(Configuration.GetStringAppSetting("CreateProcessRetryDelay", "5000"));

      if (DirectoryUtil.IsLocalSystem(name))
      {
        MyTrace.WriteLineInfo("RA is running as Local System.");
        isLocalSystem = true;
      }
      else
        isLocalSystem = System.Convert.ToBoolean(Configuration.GetStringAppSetting("LocalSystem", "false"));


      return true;
    }

    internal bool SetupRemoting()
    {
      try
      {
        // Remoting settings come from the application's own config file; a failure is written to
        // the event log and Process stops before any thread starts.
        RemotingConfiguration.Configure(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, false);
      }
      catch (Exception ex)
      {
        MyTrace.WriteLineErrorEx(ex.Message, ex);
        EventLog.WriteEntry(MyTrace.RAEventLogSource, ex.Message + " Stopping Remote Agent Service.");
        return false;
      }
      return true;
    }
    public void Process()
    {
      if (!Init())
        return;
      if (!SetupRemoting())
        return;

      mainProcess = new Thread(new ThreadStart(this.ProcessQueue));
      mainProcess.Name = "MainProcessThread";
      mainProcess.Start();

      // The event must be handed to Listen before its thread starts, so that both threads use the
      // same event from the first notification on.
      Listen.autoEvent = sqlQueueEvent;

      listenThread = new Thread(new ThreadStart(Listen.StartListening));
      listenThread.Name = "ListenThread";
      listenThread.Start();

      WriteMessageToES("raonline");
    }

    private void ProcessRequestedAction(RequestData rd)
    {
      OperationObject oper = null;

      // A Start is accepted only when no object with the same key exists; the other actions need
      // an existing key.
      if (rd.Action == ActionType.Start && !currentObjects.ContainsKey(GetKey(rd)))
      {
        oper = new OperationObject(rd);
        if (oper != null)
        {
          currentObjects.Add(GetKey(rd), oper);
          oper.Start();
          return;
        }
      }
      else if (rd.Action == ActionType.Hold && currentObjects.ContainsKey(GetKey(rd)))
      {
        oper = (OperationObject)currentObjects[GetKey(rd)];
        if (oper != null)
        {
          oper.PlaceOnHold();
          return;
        }
      }
      else if (rd.Action == ActionType.Resume && currentObjects.ContainsKey(GetKey(rd)))
      {
        oper = (OperationObject)currentObjects[GetKey(rd)];
        if (oper != null)
        {
          oper.ResumeFromHold();
          return;
        }
      }
      else if (rd.Action == ActionType.Stop && currentObjects.ContainsKey(GetKey(rd)))
      {
        oper = (OperationObject)currentObjects[GetKey(rd)];
        if (oper != null)
          oper.Remove();
        // Stop always drops the table entry, even when the stored object is null.
        Remove(rd);
        return;
      }
      else
      {
        // Reached for a repeated Start, for Hold, Resume or Stop with no matching key, or for an
        // unknown action; the Hashtable indexer returns null for a missing key.
        oper = (OperationObject)currentObjects[GetKey(rd)];
        if (oper != null && oper.RAStatusData.StatusCode != StatusCodeValue.Running)
        {
          // An existing object that is not Running is removed and replaced by a new one that is
          // started for the same key.
          MyTrace.WriteLineInfo("Request received for Operation (" + rd.OperationData.Name + ") Step (" + rd.StepName + ") Job (" + rd.JobName + ").  The object is already in the current objects list but not in the running status so it will be processed. (" + rd.Action.ToString() + ") is unknown.");
          oper.Remove();
          Remove(rd);
          oper = new OperationObject(rd);
          currentObjects.Add(GetKey(rd), oper);
          oper.Start();
        }
        else if (oper == null)
          MyTrace.WriteLineError("Request for Operation (" + rd.OperationData.Name + ") Step (" + rd.StepName + ") Job (" + rd.JobName + ").  was not found. (" + rd.Action.ToString() + ")");
        else
          MyTrace.WriteLineError("Request received for Operation (" + rd.OperationData.Name + ") Step (" + rd.StepName + ") Job (" + rd.JobName + ").  The object is already in the current objects list and cannot be processed again or the ActionType (" + rd.Action.ToString() + ") is unknown.");
      }
    }


    private void GetQueuedItems()
    {
      int index = 0;
      DateTime lastTime = DateTime.MinValue;
      TimeSpan ts = tsWaitTime;
      TimeSpan sleepTS = new TimeSpan(0, 0, 0, 5);
      StatsWriter sw = new StatsWriter();

      // Stats are written when StatsUpdateTime (default 120 seconds) has passed, or right after
      // any queue activity.
      StatsUpdateTime = new TimeSpan(0, 0, Configuration.GetIntAppSetting("StatsUpdateTime", 120));

      RAServerData rd = ServerStats.Instance(new RAServerData());

      try
      {
        while (true)
        {
          TimeSpan elapsedTime = DateTime.Now.Subtract(lastTime);
          // recentActivityCount starts at zero, so the first pass always writes stats.
          if (elapsedTime.TotalSeconds > StatsUpdateTime.TotalSeconds || recentActivityCount == 0)
          {
            recentActivityCount = Int32.MaxValue;
            rd = ServerStats.Instance(rd);
            sw.Write(rd);
            lastTime = DateTime.Now;
          }

          qitems.Clear();
          QueueReader.ReadAllQueue(qitems, raComputerName);
          for (index = 0; index < qitems.Count; index++)
          {
            recentActivityCount = 0;
            QueueData q = (QueueData)qitems[index];
            RequestData r = (RequestData)q.Data;
            ProcessRequestedAction(r);
            // Each item is deleted from the queue only after ProcessRequestedAction returns; an
            // exception leaves it queued and ends this method.
            QueueWriter.Delete(q);
            // After any work, the next empty poll waits only 5 seconds before the full wait time
            // is used again.
            ts = sleepTS;
          }
          if (qitems.Count == 0)
          {
            sqlQueueEvent.WaitOne(ts, false);
            ts = tsWaitTime;
          }
          // Clears any signal raised while items were being handled; a pass that found items does
          // not wait and reads the queue again.
          sqlQueueEvent.Reset();
          if (shutdown)
            break;
        }
      }
      catch (System.Exception ex)
      {
        MyTrace.WriteLineErrorEx(ex.Message, ex);
        // Rethrown so ProcessSQLQueue can log it, pause and start a new pass.
        throw;
      }
    }

    private void ProcessSQLQueue()
    {
      do
      {
        try
        {
          // Passing -1 for both sizes asks Windows to trim the working set before each pass of the
          // queue loop; other systems have no such call.
          if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
          GetQueuedItems();
        }
        catch (System.Threading.ThreadAbortException t_abort)
        {
          // The runtime raises a ThreadAbortException again at the end of this catch block, so an
          // abort from Stop ends the loop.
          MyTrace.WriteLineErrorEx("Unable to process SQL Queue.  " + t_abort.Message, t_abort);
        }
        catch (System.Exception ex)
        {
          MyTrace.WriteLineErrorEx("Unable to process SQL Queue.  " + ex.Message, ex);
          // Pauses 20 seconds after a failure, such as the database being unreachable, before the
          // loop calls GetQueuedItems again.
          System.Threading.Thread.Sleep(20 * 1000);
        }
        if (shutdown)
          break;
      } while (true);
    }

    private void ProcessQueue()
    {
      ProcessSQLQueue();
    }

    internal static string GetKey(RequestData rd)
    {
      // Key building takes a lock on the RAManager type, so concurrent callers build keys one at a
      // time.
      lock (typeof(RAManager))
      {
        // With AppName "A", JobName "J", StepSeqNbr 7, StepName "S", OperationSeqNbr 2 and Name
        // "Op" the key is "AJ000000007S000000002Op"; a null JobName or StepName leaves out that
        // part and its number.
        StringBuilder sb = new StringBuilder();
        if (rd.JobName != null)
        {
          sb.Append(rd.OperationData.AppName).Append(rd.JobName);
          sb.Append(rd.StepSeqNbr.ToString("000000000"));
        }
        if (rd.StepName != null)
        {
          sb.Append(rd.StepName);
          sb.Append(rd.OperationSeqNbr.ToString("000000000"));
        }

        return sb.Append(rd.OperationData.Name).ToString();
      }
    }

    internal static void Remove(RequestData rd)
    {
      try
      {
        // Removing a key that is absent does nothing in Hashtable; errors are only logged, and a
        // null operation name is shown as "Unknown".
        currentObjects.Remove(GetKey(rd));
        MyTrace.WriteLineInfo(String.Format("Remove Operation from current objects list ({0}).", rd.OperationData.Name));
      }
      catch (Exception ex)
      {
        string operName = "Unknown";
        if (rd.OperationData != null && rd.OperationData.Name != null)
          operName = rd.OperationData.Name;
        MyTrace.WriteLineErrorEx(String.Format("Unable to remove object from current object list ({0}). {1}", operName, ex.Message), ex);
      }
    }

    private void AbortThread(Thread thread)
    {
      if (thread == null)
        return;

      // Checks up to three times, sleeping 5 seconds between checks, and aborts only once the
      // thread is waiting or sleeping.
      int k = 0;
      do
      {
        if (thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
        {
          thread.Abort();
          MyTrace.WriteLineInfo(thread.Name + " has been stopped.");
          thread = null;
        }
        else
        {
          Thread.Sleep(5 * 1000);
        }
        k++;
      } while (thread != null && k < 3);
      // If the thread never reached a wait state within those tries it is aborted anyway, unless
      // it has already stopped.
      if (thread != null && thread.ThreadState != System.Threading.ThreadState.Stopped)
      {
        thread.Abort();
        MyTrace.WriteLineError(thread.Name + " thread was aborted.");
      }
    }

    private void WriteMessageToES(string message)
    {
      // The ResponseData is serialized with BinaryFormatter into memory, and that stream is
      // written to the queue along with QueueData header fields.
      MemoryStream ms = new MemoryStream();
      BinaryFormatter serializer = new BinaryFormatter();
      ResponseData rrd = new ResponseData();
      rrd.AppName = String.Empty;
      rrd.Computer = System.Environment.MachineName.ToLower();
      rrd.Message = message;
      serializer.Serialize(ms, rrd);
      MyTrace.WriteLineInfo("Writing message to ESQueue. " + message);
      QueueData qd = new QueueData();
      qd.AppName = String.Empty;
      qd.ComputerName = System.Environment.MachineName.ToLower();
      qd.CreateDate = System.DateTime.Now;
      qd.ModUser = WindowsIdentity.GetCurrent().Name;
      // An empty account name is recorded as "system".
      if (qd.ModUser.Length == 0)
        qd.ModUser = "system";

      QueueWriter.Write(qd, ms);
    }

    public void Stop()
    {
      shutdown = true;
      Listen.ContinueProcessing = false;
      // Running operations are not ended; their timers are turned off and each one is listed in
      // the log.
      if (currentObjects.Count == 0)
        MyTrace.WriteLineInfo("There are no current objects to be processed.");
      else
      {
        MyTrace.WriteLineInfo("The following Operations will be disconnected from processing due to shutdown.");
        foreach (OperationObject operObj in currentObjects.Values)
        {
          if (operObj.myTimer != null)
            operObj.myTimer.Enabled = false;

          MyTrace.WriteLineInfo("Operation Name (" + operObj.operationData.Name + 
            ") Step Name (" + (operObj.GetRequestData.StepName == null ? "" : operObj.GetRequestData.StepName) + 
            ") Job Name (" + (operObj.GetRequestData.JobName == null ? "" : operObj.GetRequestData.JobName) + ").");
        }
      }

      WriteMessageToES("raoffline");

      MyTrace.WriteLineInfo("Close threads.");

      // The listener is stopped before the queue thread so that it raises no new wake-ups during
      // shutdown.
      AbortThread(listenThread);
      AbortThread(mainProcess);
    }
  }

  public enum RAMessageCode { SBNT, ReceiveEvent }

}
