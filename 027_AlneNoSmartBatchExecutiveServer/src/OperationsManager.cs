/*
 * Keeps the executive server's table of live operation entries, currentOps, in step with remote
 * changes and with replies from remote agents. The private constructor of the single Instance
 * subscribes to remote events for operations, schedules, dependencies and computer groups, and
 * their handlers add, rebuild or drop entries, mostly under the lock named OperationObject.
 * GetQueueEntries starts a listener thread and then drains the reply queue; each reply is matched
 * to an entry directly or through StepsManager and JobsManager, then passed on. ProcessOutOfDate,
 * ProcessFileWatchOperations and ProcessScheduledOperations fill the table from stored
 * definitions. Computer selection for round robin and application grid groups uses group caches
 * loaded on first use, with per-computer counters that replies and removals lower again.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Security.Principal;
using System.Diagnostics;

using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using StatsWriter = AlneNo.SmartBatch.RemoteAgentDataServices.StatsWriter;

namespace AlneNo.SmartBatch.ExecutiveServer {
    /// <summary>
    /// Derives from MarshalByRefObject, so under .NET Remoting the handlers it subscribes to remote
    /// facade events are called back on this object by reference and not on a serialized copy.
    /// </summary>
    internal sealed class OperationsManager : MarshalByRefObject {

        /// <summary>
        /// Remote application group facade. GetAppGroups fetches it again whenever reloadAppGroups
        /// is set.
        /// </summary>
        private IFacade apps = null;
        /// <summary>
        /// Operations and computer group readers, each created once on first use by GetOperations
        /// and GetComputerGroups and then reused.
        /// </summary>
        private ComputerGroups cg = null;
        private Operations operation = null;
        private ComputerGroupData computerGroupData = null;
        private ComputerGroupComputerData computerGroupComputerData = null;
        /// <summary>
        /// serverInfo is a remote proxy fetched again for each remote computer whose stats are
        /// read; myServerInfo is an in-process reader for this machine, created once.
        /// </summary>
        private RemoteAgentFacade.IServerInfo serverInfo = null;
        private RemoteAgentFacade.IServerInfo myServerInfo = null;

        /// <summary>
        /// Created when the type is first used, so the event subscriptions in the private
        /// constructor happen at that point; no other instance can be made.
        /// </summary>
        internal static readonly OperationsManager Instance = new OperationsManager();
        /// <summary>
        /// Serializes UsingScheduleCount and the stats refresh plus selection loop in
        /// GetNextAppGridComputer.
        /// </summary>
        static object typeLockObject = new Object();
        internal static Thread listenThread = null;
        /// <summary>
        /// Settings cached on first read: null ports and a send timeout of -1 mean the value has
        /// not been read yet.
        /// </summary>
        static string raPort = null;
        static string raUpPort = null;
        static int sendTimeout = -1;
        static bool raUpCheck;
        /// <summary>
        /// Live entries by key. A plain entry uses app group plus operation name, for example
        /// "PayNightly"; a file-watch entry adds the dependency name, for example "PayNightlyDrop".
        /// </summary>
        internal static Hashtable currentOps = new Hashtable();
        /// <summary>
        /// Given to Listen.autoEvent in GetQueueEntries, so the listener can wake the queue loop
        /// before its timeout runs out.
        /// </summary>
        static AutoResetEvent sqlQueueEvent = new AutoResetEvent(false);
        /// <summary>
        /// One buffer shared by every pass of GetQueuedItems; it is cleared before each read.
        /// </summary>
        static ArrayList qitems = new ArrayList();
        /// <summary>
        /// Set by GetNextComputer when an application grid group is resolved; until then
        /// GetQueuedItems writes no local stats.
        /// </summary>
        internal static bool appGridExists = false;
        static PerformanceCounter perf = null;
        /// <summary>
        /// Seconds between local stats writes. It starts at 120, and GetQueuedItems reads the
        /// StatsUpdateTime setting only when this field is 0.
        /// </summary>
        static int StatsUpdateTime = 120;
        /// <summary>
        /// Maximum age, in seconds, of an agent's stats for IsAvailable to count it; 0 means the
        /// RemoteAgentNoResponse setting (default 180) is not read yet.
        /// </summary>
        static int RALastUpdate = 0;
        /// <summary>
        /// Agent stats keyed by upper-case computer name, reloaded by each application grid pick.
        /// </summary>
        static SortedList computerList = null;
        static ServerSettings ss = null;

        /// <summary>
        /// Checked once per pass by GetQueuedItems and once per round by ProcessSQL and
        /// GetQueueEntries to end the queue loops.
        /// </summary>
        static bool shutdownThread = false;
        internal static bool ShutdownThread {
            get { return shutdownThread; }
            set { shutdownThread = value; }
        }

        private SortedList appGroupList = null;
        /// <summary>
        /// Set when an operation is added, so the next GetAppGroups call fetches a new facade
        /// proxy.
        /// </summary>
        private bool reloadAppGroups = false;

        /// <summary>
        /// Caches of ComputerGroup objects keyed by the lower-cased app group plus the lower-cased
        /// group name, each created on the first pick for its group type.
        /// </summary>
        internal Hashtable appGrid = null;
        private Hashtable roundRobin = null;
        /// <summary>
        /// Computers that share the top score in the current application grid pick.
        /// </summary>
        private ArrayList highest = null;

        /// <summary>
        /// Wait used by GetQueuedItems when a read finds nothing, taken from MQTimeoutSeconds.
        /// </summary>
        static TimeSpan tsWaitTime;

        /// <summary>
        /// With seed left at 0, GetRandom builds a new generator before each draw.
        /// </summary>
        private int seed = 0;
        private Random random = null;

        private OperationsManager() {
            try {
                // MQTimeoutSeconds defaults to "5", giving a five-second wait. A value that is not
                // a number throws here, so none of the subscriptions below are made.
                tsWaitTime = new TimeSpan(0, 0, 0,
                    Convert.ToInt32(
                        Configuration.GetStringAppSetting(
                        "MQTimeoutSeconds", "5")));

                raUpCheck = Convert.ToBoolean(
                    Configuration.GetStringAppSetting("RAUpCheck", "false"));

                // Each facade is a remoting proxy from Activator.GetObject, and adding a handler
                // registers this object for its events. If one step fails, the catch logs it and
                // the later subscriptions are skipped.
                IOperations operations = (IOperations)Activator.GetObject(
                    typeof(IOperations), Remote.Url("Operations"));
                operations.operationAction +=
                    new OperationActionEventHandler(operation_OperationAction);
                operations.changedOperation +=
                    new OperationChangedEventHandler(operation_changedOperation);

                ISchedules schedules = (ISchedules)Activator.GetObject(
                    typeof(ISchedules), Remote.Url("Schedules"));
                schedules.changedSchedule +=
                    new ScheduleChangedEventHandler(schedule_changedSchedule);

                IDependency dependency = (IDependency)Activator.GetObject(
                    typeof(IDependency), Remote.Url("Dependency"));
                dependency.changedDependency +=
                    new DependencyChangedEventHandler(dependency_changedDependency);

                IComputerGroups cgs = (IComputerGroups)Activator.GetObject(
                    typeof(IComputerGroups), Remote.Url("ComputerGroups"));
                cgs.changedComputerGroup +=
                    new ComputerGroupChangedEventHandler(computerGroup_changed);
            } catch (Exception e) {
                // The error goes to the event log and the trace; construction still completes, so
                // Instance exists even when some subscriptions failed.
                MyTrace.WriteEventLog(MyTrace.ESEventLogSource, e.Message);
                MyTrace.WriteLineErrorEx("Failed during startup.  " + e.Message, e);
            }
        }

        /// <summary>
        /// Copies the agent's reported server data onto each computer in the group whose name
        /// matches the reply's computer, ignoring case. Holds the same list lock that
        /// GetNextAppGridComputer holds while it scores computers.
        /// </summary>
        internal void UpdateStats(ComputerGroup cg, ResponseData rd) {

            using (LockTokenOn lot = new SyncLockOn(
                cg.computerInfo.SyncRoot, "OperationsManager",
                EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (ComputerInfo ci in cg.computerInfo) {
                    if (ci.name.ToLower() == rd.Computer.ToLower()) {
                        ci.raServerData = rd.RAServerData;
                    }
                } 
            }
        }

        /// <summary>
        /// Fallback for step replies whose step has no current operation. It scans
        /// StepsManager.currentSteps for the step named in the reply within the reply's app group
        /// and returns that step's current operation, or null when nothing matches.
        /// </summary>
        private OperationObject GetFileWatchDependsStep(ResponseData rd) {
            using (LockTokenOn lot = new SyncLockOn(currentOps.SyncRoot,
                "OperationsManager", EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (DictionaryEntry de in StepsManager.currentSteps) {
                    StepObject so = (StepObject)de.Value;
                    if (so.Step.Name == rd.StepName && 
                        so.Step.AppName == rd.AppName) {
                        return so.CurrentOperationObject;
                    }
                } 
            }
            return null;
        }

        /// <summary>
        /// Fallback for job replies: finds the job by name and app group in JobsManager.currentJobs
        /// and returns the current operation of its current step, or null when no job matches.
        /// </summary>
        private OperationObject GetFileWatchDependsJob(ResponseData rd) {
            using (LockTokenOn lot = new SyncLockOn(currentOps.SyncRoot,
                "OperationsManager", EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (DictionaryEntry de in JobsManager.currentJobs) {
                    JobObject jo = (JobObject)de.Value;
                    if (jo.Job.Name == rd.JobName && 
                        jo.Job.AppName == rd.AppName) {
                        return jo.CurrentStepObject.CurrentOperationObject;
                    }
                } 
            }
            return null;
        }

        /// <summary>
        /// Routes one agent reply. It finds the entry the reply belongs to (standalone operation,
        /// then step, then job), applies the status to it, and then updates the group's stats or
        /// round robin count. Any exception is logged and the reply is dropped, because
        /// GetQueuedItems deletes it from the queue after this returns.
        /// </summary>
        private void ProcessReceived(ResponseData rd) {
            try {
                if (rd.OperationData != null) {
                    MyTrace.WriteLineError("Received: " + rd.OperationData.Name + " " + 
                        rd.Status.ToString());
                } else {
                    MyTrace.WriteLineError("Received: " + rd.Computer + " " + rd.Message);
                }
                // Online and offline notices from an agent carry no operation; they clear that
                // computer's round robin counts and end processing here.
                if (rd.Message.ToLower() == "raonline") {
                    ResetRoundRobinMaxCounter(rd.Computer);
                    return;
                }

                if (rd.Message.ToLower() == "raoffline") {
                    ResetRoundRobinMaxCounter(rd.Computer);
                    return;
                }

                // Standalone operations come first: a reply with no job and no step name is looked
                // up directly in currentOps.
                OperationObject oo = null;
                if (rd.JobName == null || rd.JobName == string.Empty) {
                    if (rd.StepName == null || rd.StepName == string.Empty) {
                        // A null DependencyName uses the plain key; otherwise the dependency name
                        // is appended. For app "Pay" and operation "Nightly", the dependency
                        // "Drop" gives "PayNightlyDrop", while an empty DependencyName gives
                        // "PayNightly".
                        if (rd.DependencyName == null) {
                            oo = (OperationObject)currentOps[GetKey(
                                rd.OperationData)];
                        } else {
                            oo = (OperationObject)currentOps[
                            rd.AppName + rd.OperationData.Name + rd.DependencyName];
                        }
                    }
                }
                // Step replies with no job: the step is found in StepsManager under app group plus
                // step name.
                if (oo == null) {
                    if (rd.JobName == null || rd.JobName == string.Empty) {
                        if (rd.StepName != null && rd.StepName != string.Empty) {
                            StepObject so = (StepObject)StepsManager.
                                currentSteps[rd.AppName + rd.StepName];
                            // In parallel mode each run is held in the step's parallel list under
                            // a key built from app, operation name and sequence number, so replies
                            // for runs of the same operation in one step stay apart.
                            if (so != null && so.StepData.ParallelMode) {
                                oo = ((Parallel)so.parallelList[
                                    so.GetParallelListKey(rd.AppName,
                                    rd.OperationData.Name, rd.OperationSeqNbr)]).Operation;
                            } else {
                                // A step not in parallel mode has one current operation. When it
                                // has none, the step scan is tried as a file-watch fallback.
                                oo = ((StepObject)StepsManager.currentSteps[
                                    rd.AppName + rd.StepName])
                                    .CurrentOperationObject;
                                if (oo == null) {
                                    oo = GetFileWatchDependsStep(rd);
                                }
                            }
                        }
                    }
                }
                // Job replies are matched only when they carry no dependency name; with a
                // dependency name they are only traced, and the reply ends up unmatched.
                if (oo == null) {
                    if (rd.JobName != null && rd.JobName != string.Empty) {
                        if (rd.DependencyName == null ||
                            rd.DependencyName == string.Empty) {
                            JobObject jo = (JobObject)JobsManager.currentJobs[
                                rd.AppName + rd.JobName];
                            // The parallel test looks at the job's current step, so the reply is
                            // resolved against whichever step is running now.
                            if (jo != null && jo.CurrentStepObject.StepData.ParallelMode) {
                                StepObject so = (StepObject)jo.CurrentStepObject;
                                oo = ((Parallel)so.parallelList[
                                    so.GetParallelListKey(rd.AppName,
                                    rd.OperationData.Name, rd.OperationSeqNbr)]).Operation;
                                MyTrace.WriteLineInfo("Parallel Step.");
                            } else {
                                MyTrace.WriteLineInfo("1. rd.AppName, rd.JobName" +
                                    rd.AppName + " " + rd.JobName);
                                JobObject tmp = (JobObject)JobsManager.currentJobs[
                                    rd.AppName + rd.JobName];
                                if (jo != null) {
                                    oo = tmp.CurrentStepObject.CurrentOperationObject;
                                }
                            }
                            if (oo == null) {
                                oo = GetFileWatchDependsJob(rd);
                            }
                        } else {
                            MyTrace.WriteLineInfo("2. rd.AppName, rd.JobName" +
                                rd.AppName + " " + rd.JobName);
                        }
                    }
                }

                // The unmatched reply is logged with its app group, operation, step and job. The
                // stats update below still runs for it.
                if (oo == null) {
                    MyTrace.WriteLineError("A message was received from (" + rd.Computer +
                        ") that is not currently in the Status.  App Group (" +
                        rd.AppName + ").  Operation (" +
                        rd.OperationData.Name + ").");
                    if (rd.StepName != null && rd.StepName != string.Empty) {
                        MyTrace.WriteLineError("Step (" + rd.StepName + ").");
                    }
                    if (rd.JobName != null && rd.JobName != string.Empty) {
                        MyTrace.WriteLineError("Job (" + rd.JobName + ").");
                    }
                }
                if (oo != null) {
                    // Running and Incomplete are interim reports that only update the entry; any
                    // other status is handed over as the end of the remote run.
                    if (rd.Status == StatusCodeValue.Running ||
                        rd.Status == StatusCodeValue.Incomplete) {
                        MyTrace.WriteLineInfo("UpdateStatusFromRA " +
                            rd.Status + " " + rd.OperationData.Name);
                        oo.UpdateStatusFromRA(rd.Status, rd.Message, rd.Computer);
                    } else {
                        oo.ProcessEndOfRemoteOperation(rd);
                    }
                }
                // Stats follow the reply's computer group: an application grid group takes the new
                // server data. A round robin group instead frees a slot on the reporting computer
                // and then takes the server data.
                if (rd != null) {
                    if (appGrid != null && appGrid.Contains(rd.AppName.ToLower() +
                        rd.ComputerGroupName.ToLower())) {
                        UpdateStats((ComputerGroup)appGrid[rd.AppName.ToLower() +
                            rd.ComputerGroupName.ToLower()], rd);
                    } else {
                        // Both tables are keyed lower-case, as LoadComputerGroup fills them.
                        if (roundRobin != null && roundRobin.Contains(rd.AppName.ToLower() +
                            rd.ComputerGroupName.ToLower())) {
                            // A Running reply leaves the count unchanged, since
                            // GetNextRoundRobinComputer counted the run when it was sent out. Any
                            // other status lowers the count by one, and a count of 0 stays 0. For
                            // example, a count of 2 drops to 1.
                            if (rd.Status != StatusCodeValue.Running) {
                                ComputerGroup cg;
                                cg = (ComputerGroup)roundRobin[
                                    rd.AppName.ToLower() + rd.ComputerGroupName.ToLower()];
                                if (cg != null) {
                                    for (int i = 0; i < cg.computerInfo.Count; i++) {
                                        ComputerInfo tmpCi = (ComputerInfo)cg.computerInfo[i];
                                        if (tmpCi.name.ToLower() == rd.Computer.ToLower()) {
                                            if (tmpCi.currentOperations > 0) {
                                                tmpCi.currentOperations--;
                                            }
                                        }
                                    }
                                }
                                UpdateStats((ComputerGroup)roundRobin[
                                    rd.AppName.ToLower() +
                                    rd.ComputerGroupName.ToLower()], rd);
                            }
                        }
                    }
                }
            } catch(Exception e) {
                MyTrace.WriteLineErrorEx("Error in processing receive queue: " +
                    e.Message, e);
            }
        }

        /// <summary>
        /// Reads total processor time across all processors from a read-only counter created on
        /// first use. A PerformanceCounter gives 0 on its first NextValue call, so the first
        /// reading is 0. Any failure is logged and returns -1.
        /// </summary>
        static decimal GetCpu() {
            try {
                if (perf == null) {
                    perf = new PerformanceCounter(
                        "Processor", "% Processor Time", "_Total", true);
                }
                return Convert.ToDecimal(perf.NextValue());
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx(e.Message, e);
                return -1;
            }
        }

        /// <summary>
        /// Drains the reply queue in passes until shutdownThread is set. Between passes it writes
        /// this server's CPU stats on a timer and waits on sqlQueueEvent when a read found nothing.
        /// </summary>
        private void GetQueuedItems() {
            try {
                int idx = 0;
                DateTime lastStats = DateTime.MinValue;

                StatsWriter sw = new StatsWriter();

                if (StatsUpdateTime == 0) {
                    StatsUpdateTime = 
                        Configuration.GetIntAppSetting("StatsUpdateTime", 120);
                }

                // Built once per call. Convert turns a missing environment variable (null) into 0,
                // so NumProcessors or ProcessorLevel can be 0.
                RAServerData rd = new RAServerData();
                rd.NumProcessors =
                    Convert.ToInt32(
                    System.Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS"));
                rd.ProcessorLevel = (int)Convert.ToInt16(
                    System.Environment.GetEnvironmentVariable("PROCESSOR_LEVEL"));
                rd.Computer = System.Environment.MachineName;

                for (; ; ) {
                    // lastStats starts at DateTime.MinValue, so once appGridExists is true the
                    // first pass writes stats at once; after that, writes are spaced
                    // StatsUpdateTime seconds apart, measured in UTC.
                    TimeSpan ts = System.DateTime.UtcNow.Subtract(lastStats);

                    if (ts.TotalSeconds > StatsUpdateTime) {
                        if (appGridExists) {
                            rd.TotalCpu = GetCpu();
                            sw.Write(rd);
                            lastStats = System.DateTime.UtcNow;
                        }
                    }
                    // The whole queue is read into qitems, then handled in two passes over the
                    // same batch.
                    qitems.Clear();
                    QueueReader.ReadAllQueue(qitems);
                    for (idx = 0; idx < qitems.Count; idx++) {
                        QueueData q = (QueueData)qitems[idx];
                        ResponseData m = (ResponseData)q.Data;
                        // Running reports go first and are marked Deleted in memory after their
                        // queue item is deleted, so the second pass skips them. Within one batch,
                        // a run's Running update is therefore applied before its final status.
                        if (m.Status == StatusCodeValue.Running) {
                            ProcessReceived(m);
                            QueueWriter.Delete(q);
                            m.Status = StatusCodeValue.Deleted;
                        }
                    }
                    for (idx = 0; idx < qitems.Count; idx++) {
                        QueueData q = (QueueData)qitems[idx];
                        ResponseData m = (ResponseData)q.Data;
                        if (m.Status != StatusCodeValue.Deleted) {
                            ProcessReceived(m);
                            QueueWriter.Delete(q);
                        }
                    }
                    // The loop waits only when the read returned nothing; the listener setting the
                    // event ends the wait early.
                    if (qitems.Count == 0) {
                        if (tsWaitTime.Seconds == -1) {
                            sqlQueueEvent.WaitOne(-1,false);
                        } else {
                            sqlQueueEvent.WaitOne(tsWaitTime, false);
                        }
                    }
                    // Clears a signal that came in while items were processed; the next pass reads
                    // the whole queue anyway.
                    sqlQueueEvent.Reset();
                    if (shutdownThread == true) {
                        break;
                    }
                }
            } catch (ThreadAbortException te) {
                MyTrace.WriteLineWarning(te.Message);
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx("Error in reading receive queue: " +
                    e.Message, e);
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Calls GetQueuedItems again each time it returns, until shutdownThread is set. An
        /// exception that escapes it causes a 20-second pause and a return to GetQueueEntries,
        /// which starts a new listener before draining again.
        /// </summary>
        private void ProcessSQL() {
            do {
                try {
                    GetQueuedItems();
                } catch (ThreadAbortException te) {
                    MyTrace.WriteLineWarning(te.Message);
                } catch (Exception e) {
                    MyTrace.WriteLineErrorEx("Unable to process SQL Queue." +
                        e.Message, e);
                    Thread.Sleep(20000);
                    break;
                }
            } while (!shutdownThread);
        }

        /// <summary>
        /// Runs on the caller's thread until shutdownThread is set. Each round hands sqlQueueEvent
        /// to Listen and starts a new ListenThread before draining, so the listener can signal the
        /// drain loop.
        /// </summary>
        internal void GetQueueEntries() {
            try {
                for (; ; ) {
                    if (shutdownThread == true) {
                        break;
                    }

                    Listen.autoEvent = sqlQueueEvent;
                    listenThread = new Thread(
                        new ThreadStart(Listen.StartListening));
                    listenThread.Name = "ListenThread";
                    listenThread.Start();

                    ProcessSQL();
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx(e.Message, e);
            }
        }

        /// <summary>
        /// Counts live entries whose operation uses the given schedule in the same app group;
        /// file-watch entries count too. For example, with three entries of which two use the
        /// schedule, the result is 2. It takes typeLockObject first, then the currentOps lock.
        /// </summary>
        internal static int UsingScheduleCount(ScheduleData sd) {
            lock (typeLockObject) {
                int c = 0;
                using (LockTokenOn lot = new SyncLockOn(
                    currentOps.SyncRoot, "OperationsManager",
                    EsManager.DefaultLockObjectTimeout).Lock()) {
                    foreach (DictionaryEntry de in currentOps) {
                        OperationObject oo = (OperationObject)de.Value;
                        if (oo.Operation.SchedName == sd.SchedName && 
                            oo.Operation.AppName == sd.AppName) {
                            c++;
                        }
                    } 
                }
                return c;
            }
        }

        /// <summary>
        /// The key gets the dependency name only when the stored dependency is a file-watch
        /// dependency; any other type, or no stored dependency, gives the plain app group plus
        /// operation key. The dependency definition is read on every call.
        /// </summary>
        private string GetKey(OperationActionEventArgs e) {
            if (e.DependencyName != null && e.DependencyName.Length > 0) {
                DependencyData dd = (DependencyData)(
                    new Dependency()).Item(e.AppName, e.DependencyName);
                if (dd != null && dd.DependencyType == 
                    DependencyTypes.FileWatch) {
                    return e.AppName + e.OperationName + e.DependencyName;
                } else {
                    return e.AppName + e.OperationName;
                }
            } else {
                return e.AppName + e.OperationName;
            }
        }

        /// <summary>
        /// App group plus the dependency's object name, which is the plain key of the dependent
        /// operation.
        /// </summary>
        private string GetKey(DependencyChangedEventArgs e) {
            return e.DependencyData.AppName + e.DependencyData.ObjectName;
        }

        /// <summary>
        /// Returns the dependency data of a live file-watch entry for the operation, or null. If
        /// several such entries exist for one operation, which one is returned depends on Hashtable
        /// enumeration order.
        /// </summary>
        private DependencyData CheckFileWatchDependency(string appName, string operationName) {
            using (LockTokenOn lot = new SyncLockOn(currentOps.SyncRoot,
                "currentOps", EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (OperationObject oo in currentOps.Values) {
                    if (oo.DependencyData != null && oo.DependencyData.DependencyType ==
                        DependencyTypes.FileWatch) {
                        if (appName == oo.Operation.AppName && 
                            operationName == oo.Operation.Name) {
                            return oo.DependencyData;
                        }
                    }
                } 
            }

            return null;
        }

        /// <summary>
        /// A file-watch entry for the operation takes priority and is run through its watcher path.
        /// Otherwise an existing entry is run with the requested dependency handling. When there is
        /// no entry, a new entry is added, and its constructor runs it.
        /// </summary>
        private void ExecuteOnDemand(OperationActionEventArgs e, OperationObject oo) {
            string key = GetKey(e);
            DependencyData dd = CheckFileWatchDependency(e.AppName, e.OperationName);
            if (dd != null) {
                // The entry is found by its own file-watch key, app group plus operation plus
                // dependency name, and not by the key computed from e.
                oo = (OperationObject)currentOps[GetKeyDepends(dd)];
                oo.ExecuteOnDemandFsw(e.User);
                return;
            }

            if (currentOps.ContainsKey(key)) {
                oo = (OperationObject)currentOps[key];
                // The override flag is set again on every request, so a plain Execute after an
                // override runs with dependencies checked once more.
                if (e.Action == ObjectAction.ExecuteOverrideDependenies) {
                    oo.IgnoreDependencies = true;
                } else {
                    oo.IgnoreDependencies = false;
                }
                oo.ExecuteOnDemand(e.User);
                return;
            } else {
                OperationData od = (OperationData)(new Operations()).Item(
                    e.AppName, e.OperationName);
                // The reader gives an empty operation for a name it does not hold.
                if (od.Name.Length == 0) {
                    throw new ApplicationException("Operation (" + e.OperationName + ") of application group (" + e.AppName + ") does not exist.");
                }
                // The new entry is stored under app group plus name from the stored definition.
                // Hashtable.Add throws if that key is already taken, and
                // operation_OperationAction's catch logs the error.
                oo = new OperationObject(null, od,
                    StatusCodeValue.Waiting, e.User);
                currentOps.Add(GetKey(od), oo);
            }
        }

        /// <summary>
        /// Holds only a live entry; a missing key throws, and the dispatcher logs the error.
        /// </summary>
        private void PlaceOnHold(OperationActionEventArgs e, OperationObject oo) {
            string key = GetKey(e);
            if (currentOps.ContainsKey(key)) {
                oo = (OperationObject)currentOps[key];
                oo.PlaceOnHold(e.User);
                return;
            } else {
                throw new ApplicationException("Object (" + e.OperationName + ") type (" +
                    "Operation" + "). Key (" + key + ").  Was not found in the Status.");
            }
        }

        /// <summary>
        /// Resumes only a live entry; a missing key throws in the same way as PlaceOnHold.
        /// </summary>
        private void ResumeFromHold(OperationActionEventArgs e, OperationObject oo) {
            string key = GetKey(e);
            if (currentOps.ContainsKey(key)) {
                oo = (OperationObject)currentOps[key];
                oo.ResumeFromHold(e.User);
                return;
            } else {
                throw new ApplicationException("Object (" + e.OperationName + ") type (" +
                    "Operation" + "). Key (" + key + ").  Was not found in the Status.");
            }
        }

        /// <summary>
        /// Dispatches a user action under the OperationObject lock. Both execute actions go to
        /// ExecuteOnDemand, which reads e.Action to choose the dependency handling. Actions not
        /// listed do nothing, and failures are only traced, not returned to the sender.
        /// </summary>
        public void operation_OperationAction(object sender, OperationActionEventArgs e) {
            using (LockToken lt = new SyncLock("OperationObject",
                EsManager.DefaultLockObjectTimeout).Lock()) {
                OperationObject oo = null;
                try {
                    switch (e.Action) {
                        case ObjectAction.Execute:
                            ExecuteOnDemand(e, oo);
                            break;
                        case ObjectAction.ExecuteOverrideDependenies:
                            ExecuteOnDemand(e, oo);
                            break;
                        case ObjectAction.Remove:
                            Remove(e, oo);
                            break;
                        case ObjectAction.Hold:
                            PlaceOnHold(e, oo);
                            break;
                        case ObjectAction.ResumeFromHold:
                            ResumeFromHold(e, oo);
                            break;
                    }
                } catch (Exception ex) {
                    MyTrace.WriteLineError("Unexpected error. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Applies a stored operation change to the live table while holding the OperationObject
        /// lock and the currentOps lock for the whole update.
        /// </summary>
        public void operation_changedOperation(object sender, OperationChangedEventArgs e) {
            using (LockToken lt = new SyncLock("OperationObject",
                EsManager.DefaultLockObjectTimeout).Lock())
            using (LockTokenOn lot = new SyncLockOn(currentOps.SyncRoot,
                "OperationsManager", EsManager.DefaultLockObjectTimeout).Lock()) {
                OperationData od = e.OperationData;
                OperationObject oo = null;
                // A deleted operation loses its plain entry, which is disposed and removed in the
                // user's name; a file-watch entry for it is not touched here.
                if (e.EventChangedType == EventChangedTypes.Delete) {
                    if (currentOps.ContainsKey(GetKey(od))) {
                        oo = (OperationObject)currentOps[GetKey(od)];
                        if (oo != null) {
                            oo.Dispose();
                            oo.Remove(e.OperationData.ModUser);
                            currentOps.Remove(GetKey(od));
                        }
                    }
                    return;
                }
                // A newly added operation makes this manager, JobsManager and StepsManager fetch
                // app groups again on their next read.
                if (e.EventChangedType == EventChangedTypes.Add) {
                    reloadAppGroups = true;
                    JobsManager.Instance.reloadAppGroups = true;
                    StepsManager.Instance.reloadAppGroups = true;
                }
                if (!od.Enabled || od.SchedName == null ||
                    od.SchedName.Length == 0 || od.SchedName == "<none>") {
                    DependencyData dd = CheckFileWatchDependency(od.AppName, od.Name);
                    if (dd != null &&
                        dd.DependencyType == DependencyTypes.FileWatch) {
                        oo = (OperationObject)currentOps[GetKeyDepends(dd)];
                        if (oo != null) {
                            oo.Dispose();
                            oo.Remove();
                            currentOps.Remove(GetKeyDepends(dd));
                        }
                    }
                    return;
                }
                // Only schedules whose next run date is today go further; any other date leaves
                // the table unchanged.
                ScheduleData sd = (ScheduleData)(
                    new Schedules()).Item(od.AppName, od.SchedName);
                DateTime newDate = sd.NextRunDate;
                newDate = newDate.Date;
                DateTime sysDate = System.DateTime.Now;
                if (newDate.CompareTo(sysDate.Date) != 0) {
                    return;
                }
                newDate = sd.NextRunDate;
                newDate = newDate.Date;
                sysDate = System.DateTime.Now;
                // True when the next run is today and the start time has not yet passed.
                bool startsLaterToday = newDate.CompareTo(sysDate.Date) == 0 &&
                    sd.StartTime.TimeOfDay.CompareTo(System.DateTime.Now.TimeOfDay) >= 0;
                // Once today's start has passed and the schedule repeats within the day, an
                // existing entry only takes the new data. A RunBetweenTimes schedule whose end
                // time is still ahead gets a new entry. For example, with a window of 08:00 to
                // 18:00 and a change at 10:00, an entry is created; after 18:00 nothing is added.
                if (!startsLaterToday) {
                    newDate = sd.NextRunDate;
                    newDate = newDate.Date;
                    if (newDate.CompareTo(System.DateTime.Now.Date) == 0 &&
                        sd.RunBetween != ScheduleRecurringOptions.RunAllTime) {
                        if (currentOps.ContainsKey(GetKey(od))) {
                            oo = (OperationObject)currentOps[GetKey(od)];
                            oo.Operation = od;
                            return;
                        }
                        if (sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes) {
                            if (sd.EndTime.TimeOfDay.CompareTo(System.DateTime.Now.TimeOfDay) > 0) {
                                bool addToList = true;
                                // The constructor can clear addToList through the ref argument,
                                // which keeps the object out of currentOps.
                                oo = new OperationObject(null, od, true, ref addToList);
                                if (addToList) {
                                    currentOps.Add(GetKey(od), oo);
                                }
                            }
                        }
                        return;
                    }
                }
                // An added operation gets an entry only if its key is free; a failure is logged
                // with the app group and operation name.
                if (e.EventChangedType == EventChangedTypes.Add) {
                    try {
                        bool addToList = true;
                        if (!currentOps.Contains(GetKey(od))) {
                            oo = new OperationObject(null, od, true, ref addToList);
                            if (addToList) {
                                currentOps.Add(GetKey(od), oo);
                            }
                        }
                    } catch (Exception ex) {
                        MyTrace.WriteLineErrorEx(String.Format(
                         "Unable to add operation to current list.  AppGroup {0}, Operation Name {1}.  ",
                             od.AppName, od.Name) + ex.Message, ex);
                    }
                    return;
                }
                // An update disposes and drops the old entry before building a new one, so the new
                // object replaces it under the same key.
                if (e.EventChangedType == EventChangedTypes.Update) {
                    bool addToList = true;
                    if (currentOps.ContainsKey(GetKey(od))) {
                        oo = (OperationObject)currentOps[GetKey(od)];
                        oo.Dispose();
                        currentOps.Remove(GetKey(od));
                        oo = null;
                        oo = new OperationObject(null, od, true, ref addToList);
                    } else {
                        oo = new OperationObject(null, od, true, ref addToList);
                    }
                    if (addToList) {
                        currentOps.Add(GetKey(od), oo);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Applies a schedule change to the live entries that use it. Entries whose schedule no
        /// longer runs today are collected and removed after the lock is released, and
        /// ProcessScheduledOperations then adds operations that became due.
        /// </summary>
        public void schedule_changedSchedule(object sender, ScheduleChangedEventArgs e) {
            OperationObject oo = null;
            ArrayList toRemove = new ArrayList();
            using (LockTokenOn lot = new SyncLockOn(
                currentOps.SyncRoot, "OperationsManager",
                EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (DictionaryEntry de in currentOps) {
                    try {
                        oo = (OperationObject)de.Value;
                        if (oo.Operation.SchedName == e.ScheduleData.SchedName &&
                            oo.Operation.AppName == e.ScheduleData.AppName) {
                            // If the start is still ahead today, or the schedule has specific
                            // times, the entry's schedule is reset unless it is running now.
                            if (e.ScheduleData.StartTime.TimeOfDay.CompareTo(
                                System.DateTime.Now.TimeOfDay) >= 0 ||
                                e.ScheduleData.SpecificTimes.Count > 0) {
                                if (oo.statusData.StatusCode != StatusCodeValue.Running) {
                                    oo.ScheduleReset(e.ScheduleData, false);
                                }
                            } else {
                                if (EsManager.ScheduleRunsLaterToday(e.ScheduleData) == false) {
                                    if (oo.Operation.Enabled == true) {
                                        // Remove changes currentOps, so matching operations are
                                        // collected here and removed after the loop finishes.
                                        toRemove.Add(oo.Operation);
                                    }
                                    continue;
                                }
                            }
                            // Entries kept in the table take the new schedule data, including a
                            // running entry whose reset was skipped.
                            oo.sd = e.ScheduleData;
                        }
                    } catch (Exception ex) {
                        MyTrace.WriteErrorEx("Unexpected error in schedule_changedSchedule: " +
                            ex.Message, ex);
                    }
                } 
            }
            // Remove takes the OperationObject lock and deletes run-once definitions, and
            // RemoveOperation clears the status entry. Both run outside the currentOps lock held
            // above.
            foreach (OperationData rod in toRemove) {
                Remove(rod.AppName, rod.Name);
                RemoveOperation(rod.AppName, rod.Name);
            }
            ProcessScheduledOperations();
        }

        /// <summary>
        /// Applies a dependency change to the live table; only dependencies on operations are
        /// handled. A file-watch dependency owns its own entry under GetKeyDepends, while other
        /// types only change the dependency data on the operation's plain entry.
        /// </summary>
        public void dependency_changedDependency(
            object sender, DependencyChangedEventArgs e) {
            DependencyData dd = e.DependencyData;
            if (dd.ObjectType != ObjectTypes.Operation.ToString()) {
                return;
            }
            OperationObject oo = null;
            // A deleted file-watch dependency removes its entry; for other types the plain entry
            // keeps running without dependency data.
            if (e.EventChangedType == EventChangedTypes.Delete) {
                if (currentOps.ContainsKey(GetKeyDepends(dd)) &&
                    dd.DependencyType == DependencyTypes.FileWatch) {
                    oo = (OperationObject)currentOps[GetKeyDepends(dd)];
                    oo.Dispose();
                    oo.Remove();
                    currentOps.Remove(GetKeyDepends(dd));
                    return;
                } else {
                    if (currentOps.ContainsKey(GetKey(e))) {
                        oo = (OperationObject)currentOps[GetKey(e)];
                        oo.DependencyData = null;
                        return;
                    }
                }
            }
            OperationData od = null;
            // An updated file-watch dependency rebuilds its entry from the stored operation, or
            // drops it when the dependency is disabled.
            if (e.EventChangedType == EventChangedTypes.Update) {
                if (dd.DependencyType == DependencyTypes.FileWatch) {
                    od = (OperationData)GetOperations().Item(dd.AppName, dd.ObjectName);
                    if (currentOps.ContainsKey(GetKeyDepends(dd))) {
                        oo = (OperationObject)currentOps[GetKeyDepends(dd)];
                        oo.Remove();
                        oo.Dispose();
                        currentOps.Remove(GetKeyDepends(dd));
                        oo = null;
                        if (dd.Enabled) {
                            oo = new OperationObject(null, od, dd);
                            currentOps.Add(GetKeyDepends(dd), oo);
                        }
                    } else {
                        if (dd.Enabled) {
                            oo = new OperationObject(null, od, dd);
                            currentOps.Add(GetKeyDepends(dd), oo);
                        }
                    }
                    return;
                }
                // Other dependency types swap in the new data on the operation's plain entry, if
                // one is live.
                if (currentOps.ContainsKey(GetKey(e))) {
                    oo = (OperationObject)currentOps[GetKey(e)];
                    oo.DependencyData = dd;
                    return;
                }
            }
            // An added file-watch dependency gets a new entry at once. Hashtable.Add throws if the
            // key is already present.
            if (e.EventChangedType == EventChangedTypes.Add) {
                if (dd.DependencyType == DependencyTypes.FileWatch) {
                    od = (OperationData)GetOperations().Item(dd.AppName, dd.ObjectName);
                    oo = new OperationObject(null, od, dd);
                    currentOps.Add(GetKeyDepends(dd), oo);
                    return;
                } else {
                    // For other types the lookup uses the dependency key, app group plus operation
                    // plus dependency name; a match takes the dependency and has its override flag
                    // cleared.
                    if (currentOps.ContainsKey(GetKeyDepends(dd))) {
                        oo = (OperationObject)currentOps[GetKeyDepends(dd)];
                        oo.DependencyData = dd;
                        oo.IgnoreDependencies = false;
                    }
                }
            }
            // A reset applies only to enabled file-watch dependencies. The old entry is removed in
            // the user's name, and a new one is built from the stored operation.
            if (e.EventChangedType == EventChangedTypes.Reset) {
                if (dd.Enabled == false) {
                    return;
                }
                if (dd.DependencyType != DependencyTypes.FileWatch) {
                    string errMsg = "A reset can only be preformed on File System watch dependencies.";
                    MyTrace.WriteLineError(errMsg);
                    throw new ApplicationException(errMsg);
                }
                if (currentOps.ContainsKey(GetKeyDepends(dd))) {
                    oo = (OperationObject)currentOps[GetKeyDepends(dd)];
                    oo.Remove(e.User);
                    oo.Dispose();
                    currentOps.Remove(GetKeyDepends(dd));
                }
                od = (OperationData)GetOperations().Item(dd.AppName, dd.ObjectName);
                oo = new OperationObject(null, od, dd);
                currentOps.Add(GetKeyDepends(dd), oo);
            }
        }

        /// <summary>
        /// Deletes the status record of an operation by app group, name and object type; the live
        /// table is not touched.
        /// </summary>
        private void RemoveOperation(string appName, string name) {
            Status st = new Status();
            StatusData statusData = new StatusData();
            statusData.ObjectName = name;
            statusData.ObjectType = ObjectTypes.Operation.ToString();
            statusData.AppName = appName;
            st.RemoveStatusEntry(statusData);
        }

        /// <summary>
        /// Takes the OperationObject lock again inside the handler, then drops the entry, removes
        /// it in the user's name and disposes it. A run-once operation's definition is then
        /// deleted.
        /// </summary>
        private void Remove(OperationActionEventArgs e, OperationObject oo) {
            using (LockToken lt = new SyncLock("OperationObject", EsManager.DefaultLockObjectTimeout).Lock()) {
                string key = GetKey(e);
                if (currentOps.ContainsKey(key)) {
                    oo = (OperationObject)currentOps[key];
                }
                if (oo != null) {
                    currentOps.Remove(key);
                    oo.Remove(e.User);
                    oo.Dispose();
                    if (oo.Operation.RunOnce) {
                        DeleteOperation(oo);
                    }
                } else {
                    // With no live entry, only a warning and the status record removal remain.
                    MyTrace.WriteLineWarning("No current Operation on remove request for Operation " +
                        e.AppName + " " + e.OperationName);
                    RemoveOperation(e.AppName, e.OperationName);
                }
            }
        }

        private static void DeleteOperation(OperationObject oo) {
            if (oo != null && oo.Operation != null) {
                MyTrace.WriteLineInfo(string.Format(
                    "Deleting run once Operation {0} {1} run once {2}.",
                    oo.Operation.AppName, oo.Operation.Name, 
                    oo.Operation.RunOnce.ToString()));
            }
            IFacade operations = (IFacade)Activator.GetObject(
                typeof(IOperations), Remote.Url("Operations"));
            operations.Delete(oo.Operation);
            // The facade matches the end user's record by the caller; the copy is gone, so every
            // user's record of it goes.
            EsManager.DeleteUserObjectObject(oo.Operation.AppName, ObjectTypes.Operation, oo.Operation.Name, "");

            if (!string.IsNullOrEmpty(oo.Operation.SchedName) &&
                oo.Operation.SchedName != "<none>") {
                EsManager.DeleteSchedule(oo.sd);
            }
        }

        internal static void CheckRoundRobin(OperationObject oo) {
            if (oo == null) {
                return;
            }
            if (oo.Operation.ComputerGroup == null ||
                oo.Operation.ComputerGroup.Trim().Length == 0 ||
                oo.Operation.ComputerGroup == "<none>" || 
                oo.Operation.SpecificComputer) {
                return;
            }
            if (oo != null && oo.Operation != null && oo.Operation.ComputerGroup != null &&
                OperationsManager.Instance.roundRobin != null) {
                ComputerGroup cg;
                cg = (ComputerGroup)OperationsManager.Instance.roundRobin[
                    oo.Operation.AppName.ToLower() + oo.Operation.ComputerGroup.ToLower()];
                if (cg != null) {
                    for (int i = 0; i < cg.computerInfo.Count; i++) {
                        ComputerInfo tmp = (ComputerInfo)cg.computerInfo[i];
                        if (tmp.name.ToLower()
                            == System.Environment.MachineName.ToLower()) {
                            if (tmp.currentOperations > 0) {
                                tmp.currentOperations--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the plain key only, so file-watch entries are not touched. A run-once definition is
        /// deleted before disposal, and CheckRoundRobin receives null when nothing matched, in
        /// which case it returns at once.
        /// </summary>
        internal static void Remove(string appName, string name) {
            using (LockToken lt = new SyncLock("OperationObject", EsManager.DefaultLockObjectTimeout).Lock()) {
                OperationObject oo = null;
                if (currentOps.ContainsKey(appName + name)) {
                    oo = (OperationObject)currentOps[appName + name];
                    if (oo.Operation.RunOnce) {
                        DeleteOperation(oo);
                    }
                    oo.Dispose();
                    currentOps.Remove(appName + name);
                }
                CheckRoundRobin(oo);
            }
        }

        /// <summary>
        /// Returns the shared Operations reader, creating it on first use.
        /// </summary>
        internal Operations GetOperations() {
            if (operation == null) {
                operation = new Operations();
            }
            return operation;
        }

        /// <summary>
        /// Reads the app groups up to three times while the result is empty; for example, two empty
        /// reads followed by a full one return the full list. After three empty reads, the error is
        /// logged and the empty list is returned.
        /// </summary>
        private SortedList GetAppGroups() {
            if (apps == null || reloadAppGroups == true) {
                apps = (IFacade)Activator.GetObject(
                    typeof(IFacade), Remote.Url(
                    FacadeUrl.ApplicationGroups.ToString()));
            }
            // This result is not stored in appGroupList.
            int attempts = 0;
            SortedList appGroups = null;
            do {
                appGroups = apps.Items("");
                attempts++;
            } while (appGroups.Count == 0 && attempts < 3);
            if (appGroups.Count == 0) {
                MyTrace.WriteLineError("Unable to enumerate the Application Groups in OperationsManager.");
            }
            return appGroups;
        }

        /// <summary>
        /// Handles operations dated today whose start time has already passed, by their startup
        /// option and recurrence. Some are marked in error, some are queued or rescheduled, and
        /// some are removed from the status with their schedule updated. It runs under the
        /// OperationObject lock.
        /// </summary>
        internal void ProcessOutOfDate() {
            using (LockToken lt = new SyncLock("OperationObject", 
                EsManager.DefaultLockObjectTimeout).Lock()) {
                DateTime testDate = AlneNo.SmartBatch.Data.ScheduleData.LowDate;
                OperationData od = null;
                ScheduleData sd = null;
                Schedules schedules = new Schedules();
                SortedList operations = GetOperations().ScheduledByDate(System.DateTime.Now);
                DateTime sysNow = System.DateTime.Now;

                using (LockTokenOn lto = new SyncLockOn(
                    operations.SyncRoot, "OperationsManager",
                    EsManager.DefaultLockObjectTimeout).Lock()) {
                    foreach (DictionaryEntry deOps in operations) {
                        od = (OperationData)deOps.Value;
                        if (od.Enabled && od.SchedName != null && od.SchedName.Trim().Length != 0) {
                            sd = null;
                            sd = (AlneNo.SmartBatch.Data.ScheduleData)schedules.Item(od.AppName, od.SchedName);
                            if (sd != null && sd.Enabled) {
                                DateTime schDate = sd.NextRunDate;
                                schDate = schDate.Date;
                                if (schDate.CompareTo(sysNow.Date) == 0) {
                                    if (sd.StartTime.TimeOfDay.CompareTo(sysNow.TimeOfDay) < 0) {
                                        bool endTimePassed = false;
                                        // Under "leave in pending", a RunBetweenTimes schedule
                                        // counts as missed once its end time is at or before now.
                                        if (sd.ScheduleStartup == ScheduleStartupOptions.ProcessLeaveInPending && 
                                            sd.RunBetween != ScheduleRecurringOptions.RunAllTime && 
                                            sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes) {
                                            if (sd.EndTime.TimeOfDay.CompareTo(sysNow.TimeOfDay) <= 0) {
                                                endTimePassed = true;
                                            }
                                        }
                                        // A missed window or a pending run-once operation gets an
                                        // entry created with false and an Error status explaining
                                        // the skipped run.
                                        if (endTimePassed ||
                                            (sd.ScheduleStartup == ScheduleStartupOptions.ProcessLeaveInPending && 
                                            sd.RunBetween == ScheduleRecurringOptions.RunOnce)) {
                                            bool addToList = true;
                                            OperationObject oo = new OperationObject(null, od, false, ref addToList);
                                            if (addToList) {
                                                currentOps.Add(GetKey(od), oo);
                                            }
                                            CurrentObject.UpdateStatus("", od, null, null, StatusCodeValue.Error,
                                                "The schedule date/time passed or the Executive Server was restarted when the Operation may have been running.", new StatusData());
                                            continue;
                                        }
                                        // "Start now", or any schedule that runs all day, is
                                        // started according to its recurrence.
                                        if (sd.ScheduleStartup == ScheduleStartupOptions.ProcessStartNow ||
                                            sd.RunBetween == ScheduleRecurringOptions.RunAllTime) {
                                            // A run-once operation is queued as Waiting in the
                                            // name of the process's Windows identity.
                                            if (sd.RunBetween == ScheduleRecurringOptions.RunOnce) {
                                                OperationObject oo = new OperationObject(null, od, StatusCodeValue.Waiting,
                                                    System.Security.Principal.WindowsIdentity.GetCurrent().Name);
                                                currentOps.Add(GetKey(od), oo);
                                            } else if (sd.RunBetween == ScheduleRecurringOptions.RunAllTime) {
                                                try {
                                                    testDate = schedules.UpdateNextRunDate(sd, true);
                                                } catch (ApplicationException ae) {
                                                    AlneNo.SmartBatch.Util.MyTrace.WriteLineError(ae.Message);
                                                }
                                                schDate = testDate.Date;
                                                if (schDate.CompareTo(System.DateTime.Now.Date) == 0) {
                                                    bool addToList = true;
                                                    OperationObject oo = new OperationObject(null, od, true, ref addToList);
                                                    if (addToList) {
                                                        currentOps.Add(GetKey(od), oo);
                                                    }
                                                }
                                            } else if (sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes) {
                                                if (System.DateTime.Now.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) <= 0) {
                                                    bool addToList = true;
                                                    OperationObject oo = new OperationObject(null, od, true, ref addToList);
                                                    if (addToList) {
                                                        currentOps.Add(GetKey(od), oo);
                                                    }
                                                } else {
                                                    try {
                                                        schedules.UpdateNextRunDate(sd, true);
                                                    } catch (ApplicationException ae) {
                                                        AlneNo.SmartBatch.Util.MyTrace.WriteLineError(ae.Message);
                                                    }
                                                }
                                            }
                                        } else {
                                            // "Remove and reschedule" marks the status Deleted and
                                            // saves the schedule; any other startup option leaves
                                            // the operation alone.
                                            if (sd.ScheduleStartup == ScheduleStartupOptions.ProcessRemoveAndReschedule) {
                                                CurrentObject.UpdateStatus("", od, null, null, StatusCodeValue.Deleted,
                                                    "Removed from status on restart and determination of expired schedule.  The schedule has been updated.", new StatusData());
                                                schedules.Update(sd);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Creates an entry for each enabled file-watch dependency on an enabled operation, across
        /// all app groups, under GetKeyDepends. Hashtable.Add throws if an entry already has that
        /// key, and this method has no catch of its own.
        /// </summary>
        internal void ProcessFileWatchOperations() {
            using (LockToken lt = new SyncLock("OperationObject",
                EsManager.DefaultLockObjectTimeout).Lock()) {
                appGroupList = GetAppGroups();
                if (appGroupList.Count == 0) { return; }

                using (LockTokenOn lto = new SyncLockOn(
                    appGroupList.SyncRoot, "OperationsManager",
                    EsManager.DefaultLockObjectTimeout).Lock()) {
                    foreach (DictionaryEntry deAg in appGroupList) {
                        ApplicationData ap = (ApplicationData)deAg.Value;
                        SortedList dependencys = new Dependency().DependencyByType(
                            ap.AppName, DependencyTypes.FileWatch, 
                            ObjectTypes.Operation.ToString());
                        using (LockTokenOn lt2 = new SyncLockOn(
                        dependencys.SyncRoot, "OperationsManager",
                        EsManager.DefaultLockObjectTimeout).Lock()) {
                            foreach (DictionaryEntry deOp in dependencys) {
                                DependencyData dd = (DependencyData)deOp.Value;
                                if (dd.Enabled && dd.DependencyType ==
                                    DependencyTypes.FileWatch) {
                                    OperationData od = (OperationData)GetOperations().Item(
                                        dd.AppName, dd.ObjectName);
                                    if (od.Enabled) {
                                        OperationObject oo = new OperationObject(null, od, dd);
                                        currentOps.Add(GetKeyDepends(dd), oo);
                                    }
                                }
                            } 
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Adds an entry for each of today's enabled, scheduled operations in every app group that
        /// has no live plain entry. Errors are logged, and entries added before the error stay in
        /// the table.
        /// </summary>
        internal void ProcessScheduledOperations() {
            using (LockToken lt = new SyncLock("OperationObject", 
                EsManager.DefaultLockObjectTimeout).Lock()) {
                try {
                    appGroupList = GetAppGroups();
                    if (appGroupList.Count == 0) { return; }

                    using (LockTokenOn lto = new SyncLockOn(
                        appGroupList.SyncRoot, "AppGroupList",
                        EsManager.DefaultLockObjectTimeout).Lock()) {
                        foreach (DictionaryEntry deAg in appGroupList) {
                            ApplicationData ap = (ApplicationData)deAg.Value;
                            SortedList operations = GetOperations().TodayItems(
                                ap.AppName);
                            using (LockTokenOn lto2 = new SyncLockOn(
                                operations.SyncRoot, "OperationsManager",
                                EsManager.DefaultLockObjectTimeout).Lock()) {
                                foreach (DictionaryEntry deOp in operations) {
                                    OperationData od = (OperationData)deOp.Value;
                                    if (od.Enabled && od.SchedName != null &&
                                        od.SchedName.Trim().Length != 0 &&
                                        od.ScheduleEnabled == true &&
                                        !currentOps.ContainsKey(od.AppName + od.Name)) {
                                        bool addToList = true;
                                        OperationObject oo = new OperationObject(null, od, true, ref addToList);
                                        if (addToList) {
                                            currentOps.Add(GetKey(od), oo);
                                        }
                                    }
                                } 
                            }
                        } 
                    }
                } catch (Exception e) {
                    MyTrace.WriteLineErrorEx("ProcessScheduledOperations: " +
                        e.Message, e);
                }
            }
        }

        /// <summary>
        /// Plain entry key: app group plus operation name, with no separator, for example "Pay" and
        /// "Nightly" give "PayNightly".
        /// </summary>
        private string GetKey(OperationData od) {
            return od.AppName + od.Name;
        }

        /// <summary>
        /// File-watch entry key: app group, operation name and dependency name joined with no
        /// separator.
        /// </summary>
        private string GetKeyDepends(DependencyData dd) {
            return dd.AppName + dd.ObjectName + dd.Name;
        }

        /// <summary>
        /// Resets the schedule of every scheduled entry, passing true, after a clock change. An
        /// exception ends the pass over the remaining entries and is logged with the name of the
        /// entry that failed.
        /// </summary>
        internal static void TimeHasChanged() {
            OperationObject oo = null;
            try {
                ISchedules schedules = new Schedules();
                using (LockTokenOn lot = new SyncLockOn(
                    currentOps.SyncRoot, "OperationsManager",
                    EsManager.DefaultLockObjectTimeout).Lock()) {
                    try {
                        foreach (DictionaryEntry de in currentOps) {
                            oo = (OperationObject)de.Value;
                            if (oo.Operation.SchedName != null && oo.Operation.SchedName.Trim().Length != 0) {
                                oo.ScheduleReset((ScheduleData)((IFacade)schedules).Item(
                                    oo.Operation.AppName, oo.Operation.SchedName),
                                    true);
                            }
                        }
                    } catch (Exception e) {
                        MyTrace.WriteLineErrorEx("Unable to process time change for Operation (" +
                            (oo == null || oo.Operation == null ?
                            string.Empty : oo.Operation.Name) +
                            ").", e);
                    }
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx("Unable to process time change for Operation (" +
                    (oo == null || oo.Operation == null ? string.Empty :
                    oo.Operation.Name) + ").", e);
            }
        }

        /// <summary>
        /// Keeps the appGrid and roundRobin caches in line with stored groups. A delete drops the
        /// cached group, an add loads it only if that cache exists and lacks it, and an update
        /// reloads a cached group from the store.
        /// </summary>
        public void computerGroup_changed(
            object sender, ComputerGroupChangedEventArgs e) {
            using (LockToken lt = new SyncLock("OperationObject", 
                EsManager.DefaultLockObjectTimeout).Lock()) {
                ComputerGroupData cgd = e.ComputerGroupData;
                if (e.EventChangedType == EventChangedTypes.Delete) {
                    if (cgd.Type == ComputerGroupType.ApplicationGrid) {
                        if (appGrid != null && appGrid.Contains(GetKeyComputerGroup(cgd))) {
                            appGrid.Remove(GetKeyComputerGroup(cgd));
                        }
                    }
                    if (cgd.Type == ComputerGroupType.RoundRobin) {
                        if (roundRobin != null && roundRobin.Contains(GetKeyComputerGroup(cgd))) {
                            roundRobin.Remove(GetKeyComputerGroup(cgd));
                        }
                    }
                } else {
                    if (e.EventChangedType == EventChangedTypes.Add) {
                        if (cgd.Type == ComputerGroupType.ApplicationGrid) {
                            if (appGrid != null && !appGrid.Contains(GetKeyComputerGroup(cgd))) {
                                // The group is loaded under the lower-cased group key, the same
                                // way groups loaded on first use are stored.
                                LoadComputerGroup(GetComputerGroupData(cgd.AppName, cgd.Name), appGrid);
                            }
                        }
                        if (cgd.Type == ComputerGroupType.RoundRobin) {
                            if (roundRobin != null && !roundRobin.Contains(GetKeyComputerGroup(cgd))) {
                                LoadComputerGroup(GetComputerGroupData(cgd.AppName, cgd.Name), roundRobin);
                            }
                        }
                    } else {
                        if (e.EventChangedType == EventChangedTypes.Update) {
                            if (cgd.Type == ComputerGroupType.ApplicationGrid) {
                                if (appGrid != null && appGrid.Contains(GetKeyComputerGroup(cgd))) {
                                    appGrid.Remove(GetKeyComputerGroup(cgd));
                                    // The stored group is read again, so the reload uses the
                                    // updated computers.
                                    cgd = (ComputerGroupData)GetComputerGroups().Item(
                                        cgd.AppName, cgd.Name);
                                    LoadComputerGroup(cgd, appGrid);
                                }
                            }
                            if (cgd.Type == ComputerGroupType.RoundRobin) {
                                if (roundRobin != null && roundRobin.Contains(GetKeyComputerGroup(cgd))) {
                                    roundRobin.Remove(GetKeyComputerGroup(cgd));
                                    cgd = (ComputerGroupData)GetComputerGroups().Item(
                                        cgd.AppName, cgd.Name);
                                    LoadComputerGroup(cgd, roundRobin);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lower-cased app group plus group name; "Pay" and "Grid1" give "paygrid1".
        /// </summary>
        internal string GetKeyComputerGroup(ComputerGroupData cgd) {
            return cgd.AppName.ToLower() + cgd.Name.ToLower();
        }

        /// <summary>
        /// The RaPort setting, default "3232", cached after the first read.
        /// </summary>
        private string GetRaPort() {
            if (raPort == null) {
                raPort = Configuration.GetStringAppSetting("RaPort", "3232");
            }
            return raPort;
        }

        /// <summary>
        /// The RAUpPort setting, default "3233", used for the quick connect checks and cached after
        /// the first read.
        /// </summary>
        private string GetRaUpPort() {
            if (raUpPort == null) {
                raUpPort = Configuration.GetStringAppSetting("RAUpPort",
                    "3233");
            }

            return raUpPort;
        }

        /// <summary>
        /// The SocketSendTimeout setting, default "2000". A non-numeric value is logged and 2000 is
        /// returned without caching, so the read is tried again on the next call.
        /// </summary>
        private int GetSendTimeout() {
            try {
                if (sendTimeout == -1) {
                    sendTimeout = Convert.ToInt32(
                        Configuration.GetStringAppSetting("SocketSendTimeout",
                        "2000"));
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx(e.Message, e);
                return 2000;
            }

            return sendTimeout;
        }

        /// <summary>
        /// Traces a computer's processor count, level and total CPU.
        /// </summary>
        private void WriteSd(ComputerInfo ci, RAServerData sd) {
            MyTrace.WriteLineInfo(new StringBuilder()
                .Append("Stats data for computer (").Append(ci.name).Append(").")
                .Append(System.Environment.NewLine)
                .Append("CPUs:  ").Append(sd.NumProcessors).Append(System.Environment.NewLine)
                .Append("CPU Level:  ").Append(sd.ProcessorLevel).Append(System.Environment.NewLine)
                .Append("Total CPU:  ").Append(sd.TotalCpu.ToString()).ToString());
        }

        /// <summary>
        /// Fills a computer's server data for an application grid. The local machine is read in
        /// process; any other computer is read through the agent's ServerInfo at the RA port. A
        /// failure zeroes the data and marks the computer Error.
        /// </summary>
        private void GetComputerStatus(ComputerInfo ci) {
            RAServerData sd = null;
            try {
                // With no server data yet, an empty object is stored and the method returns before
                // any agent is asked.
                if (ci.raServerData == null) {
                    ci.raServerData = new RAServerData();
                    sd = new RAServerData();
                    sd.NumProcessors = 0;
                    sd.ProcessorLevel = 0;
                    sd.TotalCpu = System.Decimal.Zero;
                    return;
                }
                if (ci.name.ToLower() == System.Environment.MachineName.ToLower()) {
                    if (myServerInfo == null) {
                        myServerInfo = new RemoteAgentFacade.ServerInfo();
                    }
                    sd = myServerInfo.Item();
                    WriteSd(ci, sd);
                } else {
                    serverInfo = (RemoteAgentFacade.IServerInfo)Activator.GetObject(
                        typeof(RemoteAgentFacade.IServerInfo), Remote.Url(
                        AlneNo.SmartBatch.Facade.FacadeUrl.RemoteAgentServerInfo.ToString(),
                        ci.name, GetRaPort()));
                    sd = serverInfo.Item();
                    WriteSd(ci, sd);
                }
            } catch (Exception e) {
                sd = new RAServerData();
                sd.NumProcessors = 0;
                sd.ProcessorLevel = 0;
                sd.TotalCpu = System.Decimal.Zero;
                ci.status = ComputerStatus.Error;
                MyTrace.WriteLineErrorEx(e.Message, e);
            }
            ci.raServerData = sd;
        }

        /// <summary>
        /// Builds a ComputerGroup from the enabled computers only, starting rotation at the first
        /// one. Each computer keeps its maximum from the store and a count of 0. Only application
        /// grid groups read agent stats at load, and Hashtable.Add throws if the group is already
        /// cached.
        /// </summary>
        private void LoadComputerGroup(ComputerGroupData cgd, Hashtable ht) {
            ComputerGroup cg = null;
            cg = new ComputerGroup();
            cg.appName = cgd.AppName;
            cg.name = cgd.Name;
            cg.lastSelection = 0;
            ComputerInfo ci = new ComputerInfo();
            using (LockTokenOn lot = new SyncLockOn(
                cgd.Computers.SyncRoot, "OperationsManager",
                EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (ComputerGroupComputerData cgcd
                    in cgd.Computers) {
                    if (cgcd.Enabled) {
                        ci = new ComputerInfo();
                        ci.AppName = cgd.AppName;
                        ci.name = cgcd.ComputerName;
                        ci.last = false;
                        if (cgd.Type == ComputerGroupType.ApplicationGrid) {
                            GetComputerStatus(ci);
                        }
                        cg.computerInfo.Add(ci);
                        ci.maxOperations = cgcd.MaxOperations;
                        ci.currentOperations = 0;
                    }
                } 
            }
            ht.Add(GetKeyComputerGroup(cgd), cg);
        }

        /// <summary>
        /// Reads one stored group and keeps it in computerGroupData, which the next call replaces.
        /// </summary>
        internal ComputerGroupData GetComputerGroupData(string appName, string name) {
            computerGroupData = (ComputerGroupData)(GetComputerGroups()).Item(appName, name);
            return computerGroupData;
        }

        /// <summary>
        /// Returns a number from 0 to max - 1, and 1 when max is 0.
        /// </summary>
        private int GetRandom(int max) {
            if (max == 0) {
                return 1;
            }
            if (seed == 0) {
                random = new Random(
                    System.DateTime.Now.Millisecond);
            }
            return random.Next(max);
        }

        /// <summary>
        /// One ComputerGroupComputerData object, created once and reused for every status write.
        /// </summary>
        private ComputerGroupComputerData GetCompGroupCompData() {
            if (computerGroupComputerData == null) {
                computerGroupComputerData = new ComputerGroupComputerData();
            }
            return computerGroupComputerData;
        }

        /// <summary>
        /// Saves the status only when the computer already has status text and it differs from msg.
        /// Convert.ToInt32 rounds the decimal CPU to the nearest integer, with halves going to the
        /// even number, so 42.5 is stored as 42.
        /// </summary>
        private void UpdateComputerStatus(ComputerInfo ci, string msg) {
            if (ci.statusText != null && ci.statusText != msg) {
                ComputerGroupComputerData cgcd = GetCompGroupCompData();
                cgcd.AppName = ci.AppName;
                cgcd.ComputerName = ci.name;
                cgcd.Status = msg;
                cgcd.Cpu = Convert.ToInt32(ci.raServerData.TotalCpu);
                cgcd.CpuLevel = ci.raServerData.ProcessorLevel;
                cgcd.CpuNum = ci.raServerData.NumProcessors;
                GetComputerGroups().UpdateComputerStatus(cgcd);
            }
        }

        /// <summary>
        /// A computer is available when its stats, found by upper-case name, were updated less than
        /// RALastUpdate seconds ago. It then returns its total CPU; otherwise cpu is set to 101 and
        /// false is returned. The stats found, or null, are stored on the computer either way.
        /// </summary>
        private bool IsAvailable(ComputerInfo ci, ref double cpu) {
            RAServerData rd = (RAServerData)computerList[ci.name.ToUpper()];
            ci.raServerData = rd;
            if (rd != null) {
                TimeSpan currentDate = System.DateTime.UtcNow.Subtract(rd.ModDate);
                if (currentDate.TotalSeconds < RALastUpdate) {
                    cpu = Convert.ToDouble(rd.TotalCpu);
                    return true;
                }
            }
            cpu = 101;
            return false;
        }

        /// <summary>
        /// Picks a computer in an application grid group from fresh agent stats. Each available
        /// computer scores processors × level × (1 − CPU fraction), and the top scorers are kept in
        /// highest. The chosen computer is then checked with a quick connect, and the pick is
        /// repeated up to once per computer until one counts as good.
        /// </summary>
        internal string GetNextAppGridComputer(string appName, string name) {
            if (RALastUpdate == 0) {
                RALastUpdate = Configuration.GetIntAppSetting(
                    "RemoteAgentNoResponse", 180);
            }

            if (highest == null) {
                highest = new ArrayList();
            } else {
                highest.Clear();
            }
            if (appGrid == null) {
                appGrid = new Hashtable();
            }
            // appGrid is checked with the key lower-cased, matching how LoadComputerGroup
            // stores it.
            if (!appGrid.Contains(appName.ToLower() + name.ToLower())) {
                LoadComputerGroup(GetComputerGroupData(appName, name), appGrid);
            }
            ComputerGroup cg;
            cg = (ComputerGroup)appGrid[appName.ToLower() + name.ToLower()];
            double cpu = 0;
            double compare = 0;
            double topAdjusted = 0;
            bool belowThreshold = true;
            // CPU percentage above which a computer is busy, default 50. If any available computer
            // is above it, the pick goes by score and not by rotation.
            double appGridThreshold = Convert.ToDouble(
                Configuration.GetIntAppSetting("AppGridCpuThreshold", 50));
            String computer = null;
            int goodComputers = 0;
            String status = null;
            int idx = 0;
            try {
                lock (typeLockObject) {
                    if (computerList != null) {
                        computerList.Clear();
                    }
                    if (ss == null) {
                        ss = new ServerSettings();
                    }
                    computerList = ss.GetStats();
                    do {
                        int idx2;
                        using (LockTokenOn lot = new SyncLockOn(
                            cg.computerInfo.SyncRoot, "OperationsManager",
                            EsManager.DefaultLockObjectTimeout).Lock()) {
                            foreach (ComputerInfo ci
                                in cg.computerInfo) {
                                if (IsAvailable(ci, ref cpu)) {
                                    if (cpu > appGridThreshold) {
                                        belowThreshold = false;
                                    }
                                    // Example: 4 processors at level 6 and 25% CPU score 4 × 6 ×
                                    // 0.75 = 18; 2 processors at level 6 and 10% CPU score 10.8. A
                                    // computer reporting 0 processors scores Int32.MaxValue and
                                    // wins.
                                    cpu = cpu / 100;
                                    if (ci.raServerData.NumProcessors == 0) {
                                        compare = Int32.MaxValue;
                                    } else {
                                        compare = (
                                            ci.raServerData.NumProcessors *
                                            ci.raServerData.ProcessorLevel *
                                            (1 - cpu));
                                    }
                                    if (compare > topAdjusted) {
                                        highest.Clear();
                                        highest.Add(ci);
                                        topAdjusted = compare;
                                    } else {
                                        if ((compare == topAdjusted) &&
                                            (topAdjusted != 0) &&
                                            !highest.Contains(cg.name +
                                            ci.name)) {
                                            highest.Add(ci);
                                        }
                                    }
                                }
                            } 
                        }
                        idx2 = 0;
                        // A single top scorer is taken when some computer is over the threshold.
                        // In the example above, if the first computer were at 60%, it would score
                        // 9.6, so the second, at 10.8, would be chosen.
                        if (highest.Count == 1 && belowThreshold == false) {
                            idx2 = 0;
                            computer = ((ComputerInfo)highest[idx2]).name;
                        } else {
                            // When all computers tie, none is over the threshold, or none is
                            // available, selection rotates through the group by lastSelection and
                            // wraps to the first computer at the end.
                            if (highest.Count == cg.computerInfo.Count ||
                                belowThreshold == true ||
                                highest.Count == 0) {
                                if (cg.lastSelection >= cg.computerInfo.Count) {
                                    cg.lastSelection = 0;
                                }
                                computer = ((ComputerInfo)cg.computerInfo[
                                    cg.lastSelection]).name;
                                cg.lastSelection++;
                            } else {
                                // Otherwise one of the tied top scorers is picked at random.
                                idx2 = GetRandom(highest.Count);
                                computer = ((ComputerInfo)highest[idx2]).name;
                            }
                        }
                        idx++;
                        // A computer that fails the check is replaced on the next round. On the
                        // round that reaches the group's size, the last pick counts as good even
                        // if its check failed, so it is returned.
                        if (SendToClient.QuickConnectCheck(computer,
                            Convert.ToInt32(GetRaUpPort()),
                            GetSendTimeout(), raUpCheck, ref status)) {
                            goodComputers++;
                        } else {
                            if (idx == cg.computerInfo.Count) {
                                goodComputers++;
                            }
                        }
                        // The status text from the check is saved on the computer at index idx2 in
                        // highest.
                        if (highest.Count != 0)
                            UpdateComputerStatus(
                                (ComputerInfo)highest[idx2], status);
                    } while (goodComputers == 0 && idx < cg.computerInfo.Count);
                }
            } catch (Exception e) {
                throw e;
            }
            // An empty string means no computer could be chosen.
            if (goodComputers == 0 || computer == null) {
                computer = String.Empty;
            }
            return computer; 
        }

        /// <summary>
        /// Clears the in-flight count when an agent goes online or offline. The count is reset on
        /// the named computer in each round robin group of each app group.
        /// </summary>
        internal void ResetRoundRobinMaxCounter(string computer) {
            if (roundRobin == null || computer == null || 
                computer.Length == 0) {
                return;
            }

            // App groups are read from the store, and each cached round robin group is matched to
            // them by app name, ignoring case.
            SortedList appGroups = GetAppGroups();
            foreach (DictionaryEntry de in appGroups) {
                ApplicationData ap = (ApplicationData)de.Value;
                foreach (ComputerGroup cg in roundRobin.Values) {
                    if (cg.appName.ToLower() == ap.AppName.ToLower()) {
                        foreach (ComputerInfo ci in cg.computerInfo) {
                            if (ci.name.ToLower() == computer.ToLower()) {
                                ci.currentOperations = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rotates through a round robin group and returns the first computer below its maximum
        /// that passes the quick connect check; a maximum of 0 means no limit. Each computer is
        /// tried at most once per call, and an empty string is returned when none qualifies.
        /// </summary>
        internal string GetNextRoundRobinComputer(string appName, string name) {
            string computer = null;
            if (roundRobin == null) {
                roundRobin = new Hashtable();
            }
            try {
                if (!roundRobin.Contains(appName.ToLower() + name.ToLower())) {
                    LoadComputerGroup(GetComputerGroupData(appName, name),
                        roundRobin);
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx(e.Message, e);
            }
            computer = null;
            try {
                ComputerGroup cg;
                cg = (ComputerGroup)roundRobin[appName.ToLower() +
                    name.ToLower()];
                int goodComputers = 0;
                string status = null;
                int idx = 0;
                do {
                    if (cg.lastSelection >= cg.computerInfo.Count) {
                        cg.lastSelection = 0;
                    }
                    computer = ((ComputerInfo)cg.computerInfo[cg.lastSelection]).name;
                    ComputerInfo ci = (ComputerInfo)cg.computerInfo[cg.lastSelection];
                    cg.lastSelection++;
                    idx++;
                    // A single-computer group skips the connect check. For example, with a maximum
                    // of 2 and a count of 1, the count goes to 2 and the computer is returned; at
                    // 2 an empty string is returned.
                    if (cg.computerInfo.Count == 1) {
                        if (ci.currentOperations < ci.maxOperations ||
                            ci.maxOperations == 0) {
                            ci.currentOperations++;
                            return computer;
                        } else {
                            if (ci.currentOperations < ci.maxOperations) {
                                ci.currentOperations++;
                            }
                            return string.Empty;
                        }
                    } else {
                        // A computer at its maximum is passed over. This machine counts as
                        // reachable without a check; any other computer must pass the quick
                        // connect check before its count goes up.
                        if (ci.currentOperations < ci.maxOperations ||
                            ci.maxOperations == 0) {
                            if (computer.ToLower() == Environment.MachineName.ToLower() || 
                                SendToClient.QuickConnectCheck(computer,
                                Convert.ToInt32(GetRaUpPort()),
                                GetSendTimeout(), raUpCheck, ref status)) {
                                goodComputers++;
                                ci.currentOperations++;
                            }
                            // Saves the check's status text on the computer just tried, at
                            // lastSelection − 1.
                            UpdateComputerStatus(
                                (ComputerInfo)cg.computerInfo[
                                cg.lastSelection - 1], status);
                        }
                    }
                } while (goodComputers == 0 && idx < cg.computerInfo.Count);
                if (goodComputers == 0 || computer == null) {
                    computer = string.Empty;
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx(e.Message, e);
            }
            return computer;
        }

        private ComputerGroups GetComputerGroups() {
            if (cg == null) {
                cg = new ComputerGroups();
            }
            return cg;
        }

        /// <summary>
        /// Dispatches on the stored group type under the OperationObject lock. Resolving an
        /// application grid group also turns on the local stats writes in GetQueuedItems. Any other
        /// type, or an error, gives an empty string.
        /// </summary>
        internal string GetNextComputer(string appName, string name) {
            try {
                using (LockToken lt = new SyncLock("OperationObject", 
                    EsManager.DefaultLockObjectTimeout).Lock()) {
                    ComputerGroups cge = new ComputerGroups();
                    switch (((ComputerGroupData)
                        (GetComputerGroups()).Item(appName, name)).Type) {
                        case ComputerGroupType.RoundRobin:
                            return GetNextRoundRobinComputer(appName, name);
                        case ComputerGroupType.ApplicationGrid:
                            appGridExists = true;
                            return GetNextAppGridComputer(appName, name);
                    }
                }
            } catch (Exception e) {
                MyTrace.WriteLineErrorEx(e.Message, e);
            }
            return "";
        }

        /// <summary>
        /// Looks up only by the plain key, so file-watch entries are not found here.
        /// </summary>
        internal OperationObject CurrentListItem(string appName, string name) {
            if (currentOps.Contains(appName + name)) {
                return (OperationObject)currentOps[appName + name];
            } else {
                return null;
            }
        }

        /// <summary>
        /// Stops the timers of every live entry under the currentOps lock, then aborts the listener
        /// thread; the entries stay in the table.
        /// </summary>
        internal static void Stop() {
            using (LockTokenOn lot = new SyncLockOn(currentOps.SyncRoot, "OperationsManager",
                EsManager.DefaultLockObjectTimeout).Lock()) {
                foreach (DictionaryEntry de in currentOps) {
                    ((OperationObject)de.Value).DisableTimers();
                } 
            }
            EsManager.AbortThread(listenThread);
        }
    }
}
