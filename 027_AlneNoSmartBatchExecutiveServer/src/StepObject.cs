/*
 * Runs one batch step as a timed, schedule-driven unit. A constructor loads the step, schedule and
 * status records, then either arms myTimer, starts a file watch, or sets the step up as part of a
 * job that reports back through a StepCompleted callback. When the timer fires, myTimer_Elapsed
 * applies throttling and dependency checks and calls ExecuteNextOperation. That method walks
 * stepData.RestartOperationSeqNbr through the step's operations one OperationObject at a time, or
 * in parallel mode starts them together through ExecuteInParallel. Each OperationObject reports to
 * OperationComplete, which continues, stops, reschedules through CalcNextTime or removes the step
 * from StepsManager. Hold, resume, on-demand and removal requests from outside change the same
 * shared flags and timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using StatusCodeValue = AlneNo.SmartBatch.Data.StatusCodeValue;

namespace AlneNo.SmartBatch.ExecutiveServer
{
    /// <summary>
    /// Holds the run state of one step: which operation is current, whether the step runs inside a
    /// job, parallel progress, and the timers that start the step. Timer and file system callbacks
    /// can arrive on pool threads, so several members guard against overlapping work with
    /// Interlocked flags or the "StepObject" SyncLock.
    /// </summary>
    public class StepObject : CurrentObject, IDisposable
    {

        #region Variables

        /// <summary>
        /// Callback signature an OperationObject uses to report its result. OperationComplete is
        /// the target wired up by DoNextOperationInStep and ExecuteInParallel.
        /// </summary>
        internal delegate void OperationCompleted(OperationData od, StepOperationData sod, StatusCodeValue status, string eventText, OnExit onExitAction);

        /// <summary>
        /// The operation now running in sequential mode. In parallel mode it holds the last one
        /// created. It is cleared at the start of OperationComplete so hold, resume and remove
        /// calls see that nothing is running between operations.
        /// </summary>
        private OperationObject currentOperationObject;
        /// <summary>
        /// Data-access helper for step definitions. GetStepData recreates it if it is null.
        /// </summary>
        private Steps step = new Steps();
        /// <summary>
        /// Callback into the owning JobObject. It is set only by the job constructor and invoked
        /// when the step finishes, fails with a stopping action, or is skipped because it is
        /// disabled.
        /// </summary>
        private JobObject.StepCompleted stepComplete;
        /// <summary>
        /// True when the step belongs to a job. The job then decides what runs next, so end-of-step
        /// handling calls stepComplete instead of rescheduling or removing the step itself.
        /// Operator log entries are also skipped in that case.
        /// </summary>
        private bool runInJob;
        private JobStepData jobStepData;
        private Schedules schedules;
        /// <summary>
        /// Number of steps in the owning job, captured when the job constructor runs.
        /// </summary>
        private int totalSteps;
        /// <summary>
        /// Time the last timer-driven run began. myTimer_Elapsed rejects a new start within 30
        /// seconds of this. SetTimeToRun(TimeSpan) and the zero-frequency paths of CalcNextTime
        /// reset it to the minimum value so the next firing is not throttled.
        /// </summary>
        private DateTime lastTime = DateTimeValue.DateTimeMinValue;
        /// <summary>
        /// Set when ExecuteNextOperation is reached while the step is on hold. ResumeFromHold then
        /// continues through DoNextOperationInStep instead of resuming an operation object.
        /// </summary>
        private bool processNextStep;

        //In parallel mode, track the number of completed steps per run
        internal int stepsCompleted;
        //In parallel mode, set to true when a parallel list is created and tasks are started.
        private bool parallelModeStarted;
        /// <summary>
        /// Parallel entries keyed by GetParallelListKey. A new list is built at the start of each
        /// parallel run, so entries from a previous run are not reused.
        /// </summary>
        internal SortedList parallelList;
        /// <summary>
        /// One status line per parallel operation, in the form: date, time, computer, operation
        /// name and status text, ending with a newline so the lines can be joined into one status
        /// message.
        /// </summary>
        static string parallelStatusText = @"{0} {1} Computer: {2}, Operation: {3}. Status: {4}" + Environment.NewLine;
        /// <summary>
        /// Key format: app name, operation name and a zero-padded sequence number placed directly
        /// after one another.
        /// </summary>
        static string parallelListKey = "{0}{1}{2}";
        /// <summary>
        /// Combined result of a parallel run reported to the job. It starts as Completed and is
        /// overwritten with Error, together with that operation's OnExit action, whenever any
        /// parallel operation fails.
        /// </summary>
        private StatusCodeValue saveParallelStatus = StatusCodeValue.Completed;
        private OnExit saveParallelOnExit;
        /// <summary>
        /// 0 when idle and 1 while myTimer_Elapsed is working. It is changed with Interlocked so
        /// two overlapping timer events do not both start the step.
        /// </summary>
        private int isBusy;
        /// <summary>
        /// 1 while ExecuteInParallel is building the parallel list. OperationComplete waits on it
        /// so that a fast-finishing operation does not look up a list entry that has not been added
        /// yet.
        /// </summary>
        private int isBusyParallel;
        //Used in drop folder steps and allow for the JobObject to be set
        private JobObject jobObject;
        //Used in parallel steps.  Only want the operation to change after the TimerEvent has completed once.
        //If the step has multiple parallel tasks, each one completes before stepsCompleted is incremented. To protect
        //us from changing the sequence to soon, we just set the flag here when KeetSequence = true
        private bool keepSequence;
        /// <summary>
        /// Timer for the file watch wait-before and wait-after delays. Its interval is set in
        /// minutes by SetFileWatchTimer.
        /// </summary>
        protected System.Timers.Timer fileWatchTimer;
        #endregion

        #region Public Interface

        #region Constructors

        /// <summary>
        /// StepObject
        /// </summary>
        /// <param name="jobObject">JobObject</param>
        /// <param name="stepData">StepData</param>
        /// <param name="setToRun">bool:  if true sets the current thread to wait until it is time to run</param>
        internal StepObject(JobObject jobObject, StepData stepData, bool setToRun)
        {
            // Constructor for a scheduled step outside a job. Any failure, including a missing
            // schedule record, is passed to UnexpectedError rather than thrown to the caller.
            try
            {
                //If this is a drop folder step, we need to set it.
                if (jobObject != null)
                {
                    //If this Step is in a Job, set the JobObject, since this is needed in the UpdateStatus method.
                    this.jobObject = jobObject;
                    //Set OnDemand before we start,
                    //new StepObject might be created, but the original step was OnDemand, we want to know about this
                    //for Single Instance Plus.
                    base.onDemand = jobObject.onDemand;
                }

                base.stepData = stepData;

                // Loads the schedule named by the step. The ScheduleData is needed later by
                // SetTimeToRun, CalcNextTime and RemoveStep.
                sd = (ScheduleData)new Schedules().Item(stepData.AppName, stepData.SchedName);

                //Load Status Information
                statusData = (StatusData)new Status().Item(stepData.ComputerGroup, stepData.AppName, ObjectTypes.Step.ToString(), stepData.Name) ?? new StatusData();

                base.onHold = false;

                //Load Dependent List
                dependList = (SortedList)new Dependency().ObjectList(stepData.AppName, stepData.Name, ObjectTypes.Step.ToString());

                // Seeds the status record's next run time from the step definition. SetTimeToRun
                // may overwrite it with the computed start time.
                statusData.NextDateTime = stepData.NextRunDate;

                if (setToRun)
                {
                    // Arms the timer only when the caller asks. Otherwise the object exists but
                    // waits for a later SetTimeToRun or an on-demand request.
                    SetTimeToRun();
                }
            }
            catch (Exception e)
            {
                UnexpectedError(e, true, true, "StepObject.StepObject1");
            }
        }

        /// <summary>
        /// StepObject
        /// </summary>
        /// <param name="jobObject">JobObject</param>
        /// <param name="stepData">StepData</param>
        /// <param name="dd">DependencyData</param>
        internal StepObject(JobObject jobObject, StepData stepData, DependencyData dd)
        {
            // Constructor for a step started by a file watch dependency. No schedule is loaded
            // here: dd drives the step, and CalcNextTime returns -1 for file watch steps, so runs
            // come only from file system events or on-demand requests.
            try
            {
                //If this is a drop folder step, we need to set it.
                if (jobObject != null)
                {
                    //If this Step is in a Job, set the JobObject, since this is needed in the UpdateStatus method.
                    this.jobObject = jobObject;
                    //Set OnDemand before we start,
                    //new StepObject might be created, but the original step was OnDemand, we want to know about this
                    //for Single Instance Plus.
                    base.onDemand = jobObject.onDemand;
                }

                base.stepData = stepData;
                this.dd = dd;

                //Load Status Information
                statusData = (StatusData)new Status().Item(stepData.ComputerGroup, stepData.AppName, ObjectTypes.Step.ToString(), stepData.Name) ?? new StatusData();

                base.onHold = false;

                statusData.NextDateTime = stepData.NextRunDate;

                // Selects the operation to restart from. A restart number of -1 means nothing has
                // run yet, so index 0 is used.
                StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex((stepData.RestartOperationSeqNbr == -1) ? 0 : stepData.RestartOperationSeqNbr);

                // Publishes that the step is waiting on the watched path, built from the
                // dependency's directory and file name.
                CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.WaitingOnDependency, "File watch on " + Path.Combine(dd.DirName , dd.FileName), new StatusData());

                // Starts watching the file system. Events then arrive in the FileSystemWatcher_*
                // overrides of this class.
                SetFileWatch();
            }
            catch (Exception e)
            {
                UnexpectedError(e, true, true, "StepObject.StepObject2");
            }
        }

        /// <summary>
        /// StepObject(used for OnDemand Step)
        /// </summary>
        /// <param name="jobObject">JobObject</param>
        /// <param name="stepData">StepData</param>
        /// <param name="status">StatusCodeValue</param>
        /// <param name="user">string</param>
        internal StepObject(JobObject jobObject, StepData stepData, StatusCodeValue status, string user)
        {

            // Constructor for an on-demand request. Any status other than OnDemand throws an
            // ArgumentException, which the catch block below hands to UnexpectedError, so the
            // object is left without a timer.
            try
            {
                //If this is a drop folder step, we need to set it.
                if (jobObject != null)
                {
                    //If this Step is in a Job, set the JobObject, since this is needed in the UpdateStatus method.
                    this.jobObject = jobObject;
                    //Set OnDemand before we start,
                    //new StepObject might be created, but the original step was OnDemand, we want to know about this
                    //for Single Instance Plus.
                    base.onDemand = jobObject.onDemand;
                }

                if (!(status == StatusCodeValue.OnDemand))
                {
                    throw new ArgumentException("StatusCodeValue must be OnDemand.");
                }
                
                base.stepData = stepData;

                sd = (ScheduleData)new Schedules().Item(stepData.AppName, stepData.SchedName);

                //Load Status Information
                statusData = (StatusData)new Status().Item(stepData.ComputerGroup, stepData.AppName, ObjectTypes.Step.ToString(), stepData.Name) ?? new StatusData();

                base.onHold = false;

                OperationData od = new OperationData();
                od.Logging = LogOption.LogOnInfo;
                od.LogTo = LogLocation.SmartBatchLog;

                // Marks the next run as now, then starts the step 100 ms later. The false argument
                // leaves the onDemand parameter of SetTimeToRun unset.
                statusData.NextDateTime = System.DateTime.Now;
                SetTimeToRun(new TimeSpan(0, 0, 0, 0, 100), false);
            }
            catch (Exception e)
            {
                UnexpectedError(e, true, true, "StepObject.StepObject3");
            }

        }

        internal StepObject(JobObject jobObject, JobData jobData, JobStepData jobStepData, JobObject.StepCompleted stepComplete, StatusData statusData, ref bool updateStatus, Guid objectId)
        {

            // Constructor for a step that runs as part of a job. The caller's updateStatus flag
            // comes back false when a dependency blocks the step, so the caller can tell that the
            // step did not start.
            try
            {
                //If this is a drop folder step, we need to set it.
                if (jobObject != null)
                {
                    //If this Step is in a Job, set the JobObject, since this is needed in the UpdateStatus method.
                    this.jobObject = jobObject;
                    //Set OnDemand before we start,
                    //new StepObject might be created, but the original step was OnDemand, we want to know about this
                    //for Single Instance Plus.
                    base.onDemand = jobObject.onDemand;
                }

                // Defaults to true. It is turned off below only on the dependency path.
                updateStatus = true;
                this.statusData = statusData;
                this.objectId = objectId;
                statusData.StepName = jobStepData.StepName;
                string dependsOnName = null;

                runInJob = true;
                base.onHold = false;

                this.stepComplete = stepComplete;
                // Records how many steps the job has, for use while this step runs.
                totalSteps = jobData.JobSteps.Count;

                if (stepData == null)
                {
                    stepData = new StepData();
                }

                stepData.Name = jobStepData.StepName;
                // Replaces the placeholder with the stored definition for this step, then copies
                // the job's restart point onto it so a restarted job resumes at the same
                // operation.
                stepData = GetStepData(jobData.AppName, jobStepData.StepName);
                stepData.RestartOperationSeqNbr = jobData.RestartOperationSeqNbr;

                this.jobStepData = jobStepData;
                base.stepData = stepData;
                base.jobData = jobData;

                if (stepData == null)
                {
                    string s = "Unable to obtain the StepData for Step Name (" + jobStepData.StepName + ") Application Group (" + jobStepData.AppName + ").";
                    
                    MyTrace.WriteLineError(s);
                    StepUpdateStatus(StatusCodeValue.Error, s);

                    return;
                }

                // A disabled step is not run. It is logged and reported to the job as Completed
                // with NextStep, so the job moves on as if the step had succeeded.
                if (!stepData.Enabled)
                {
                    LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Skipping Step since it is not enabled", HistoryEvents.OperatorAction, 0, objectId);
                    stepComplete(StatusCodeValue.Completed, "", OnExit.NextStep);
                    return;
                }

                // Checks whether another object must finish first. dependsOnName receives the
                // blocking object's name for the status text.
                if (IsDependent(stepData.AppName, ObjectTypes.Step.ToString(), jobStepData.StepName, stepData.ParamList, true, runInJob, ref dependsOnName))
                {

                    // When waiting is allowed, the start is retried after the DependencyDelay
                    // setting in minutes (1 if unset) and the wait is shown in the status. Inside
                    // a job, a dependency that may not be waited for ends the step as Error with
                    // Stop.
                    if (dependsContinue)
                    {
                        SetTimeToRun(new TimeSpan(0, 0, Configuration.GetIntAppSetting("DependencyDelay", 1), 0, 0));
                        StepUpdateStatus(StatusCodeValue.WaitingOnDependency, "Waiting on dependency (" + dependsOnName + ").");
                    }
                    else if (runInJob)
                    {

                        stepComplete(StatusCodeValue.Error, String.Empty, OnExit.Stop);

                    }

                    updateStatus = false;
                    return;
                }

                // No dependency is blocking, so the step starts in 100 ms.
                SetTimeToRun(new TimeSpan(0, 0, 0, 0, 100), false);


            }
            catch (Exception e)
            {
                UnexpectedError(e, true, true, "StepObject.StepObject4");
            }
        }

        #endregion

        /// <summary>
        /// Reads the current definition of this step from the data layer, looking it up by the app
        /// name and step name already held in stepData.
        /// </summary>
        private StepData GetStepData()
        {
            if (step == null)
            {
                step = new Steps();
            }

            return (StepData)step.Item(stepData.AppName, stepData.Name);
        }

        /// <summary>
        /// Same lookup as the overload above, but for any app and step name, as the job constructor
        /// needs before stepData is set.
        /// </summary>
        private StepData GetStepData(string appName, string name)
        {
            if (step == null)
            {
                step = new Steps();
            }

            return (StepData)step.Item(appName, name);
        }

        /// <summary>
        /// Disposes through the protected overload, which stops and releases the timers and calls
        /// the base Dispose. It then stops the file system watcher so no more events reach this
        /// object.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);

            //Stop file watch timer 
            if (fsw != null)
            {
                fsw.EnableRaisingEvents = false;
                fsw.Dispose();
            }

            if (myTimer != null)
            {
                // Builds a trace suffix from whichever of the operation, step and job names are
                // known, for example " Operation (A) - Step (B) -".
                string s = string.Empty;
                if (od != null)
                {
                    s = " Operation (" + od.Name + ") -";
                }
                if (stepData != null)
                {
                    s = s + " Step (" + stepData.Name + ") -";
                }
                if (jobData != null)
                {
                    s = s + " Job (" + jobData.Name + ") -";
                }

                MyTrace.WriteLineInfo("Timer set to false:  CurrentObject.Dispose." + s);
                myTimer.Enabled = false;
                myTimer.Dispose();
            }
        }

        /// <summary>
        /// Stops both timers and drops the references. After this call EnabledTimers finds both
        /// fields null and has nothing to re-enable, so new timers must be created through
        /// SetFileWatchTimer or SetTimer.
        /// </summary>
        internal void DisableTimers()
        {
            if (fileWatchTimer != null)
            {
                fileWatchTimer.Enabled = false;
                fileWatchTimer = null;
            }
            if (myTimer != null)
            {
                myTimer.Enabled = false;
                myTimer = null;
            }
        }

        /// <summary>
        /// Re-enables whichever timers still exist, without changing their intervals.
        /// </summary>
        internal void EnabledTimers()
        {
            if (fileWatchTimer != null)
            {
                fileWatchTimer.Enabled = true;
            }
            if (myTimer != null)
            {
                myTimer.Enabled = true;
            }
        }

        /// <summary>
        /// The disposing flag decides whether the timers are shut down. The base Dispose runs in
        /// either case.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisableTimers();
            }

            base.Dispose();
        }


        /// <summary>
        /// Remove the step from the manager and clear it's timers.
        /// Since this is called from the schedule, we must check to see if there is another schedule that
        /// will need to run the step.
        /// </summary>
        internal void RemoveStep()
        {
            if (sd != null && sd.SchedName != null && sd.SchedName != "<none>" )
            {
                if (schedules == null)
                {
                    schedules = new Schedules();
                }

                try
                {
                    // A failure to update the next run date is only traced. The check continues
                    // with whatever schedule is stored.
                    if (sd != null && sd.SchedName.Length > 0)
                    {
                        schedules.UpdateNextRunDate(sd, true);
                    }

                }
                catch (ApplicationException a)
                {
                    MyTrace.WriteLineError(a.Message);
                }

                // Re-reads the schedule so the date just written by UpdateNextRunDate is the one
                // tested below.
                ScheduleData savedSchedData = (ScheduleData)schedules.Item(sd.AppName, sd.SchedName);

                if (savedSchedData != null)
                {
                    //Take next scheduled, might still be in a timer.
                    if ((savedSchedData.NextRunDate.Date == DateTime.Now.Date) && (TimeSpan)savedSchedData.StartTime.TimeOfDay >= DateTime.Now.TimeOfDay && stepData.Enabled)
                    {
                        sd = savedSchedData;
                        stepData.RestartOperationSeqNbr = -1;
                        SetTimeToRun();
                        return;
                    }
                }
            }

            // No further run today. The timer is stopped, the status is set to Deleted, the
            // schedule is updated and the step is taken out of StepsManager under the shared
            // "StepObject" lock.
            if (myTimer != null)
            {
                myTimer.Enabled = false;
            }

            CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.Deleted, "", statusData);
            UpdateSchedule(false);

            using (LockToken st = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
            {
                StepsManager.Remove(stepData.AppName, stepData.Name);
            }
        }

        /// <summary>
        /// Executes the Operation as soon as possible
        /// </summary>
        /// <param name="user">Logged in user who executes the command.</param>
        internal void ExecuteOnDemand(string user)
        {
            // A request is rejected while the step is running, before any state is changed.
            if (statusData.StatusCode == StatusCodeValue.Running)
            {
                // A running step rejects an on-demand request before any flag is changed, so the
                // current run is left untouched.
                throw new InvalidOperationException("The step " + stepData.Name + " in app group " + sd.AppName + " cannot be executed on demand. It is currently in the running status.");
            }

            //If OnDemmand is true, always go to setTimer and don't wait for the schedule to run through
            //the countdown process like a step that is part of a job.
            onDemand = true;

            // Stops any scheduled firing. The 100 ms timer set below then triggers the on-demand
            // run.
            if (myTimer != null)
            {
                //Stop the timer until operation is complete
                myTimer.Enabled = false;
            }

            // Clears the hold and restores dependency waiting, so the on-demand run goes through
            // the normal dependency check in myTimer_Elapsed.
            onHold = false;
            dependsContinue = true;
            dependencyTime = DateTimeValue.DateTimeMinValue;
            this.stepData.StatusCode = (int)StatusCodeValue.OnDemand;
            LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Executed on demand by user (" + user + ")", HistoryEvents.OperatorAction, 0, objectId);

            // Passing true as onDemand keeps the current RestartOperationSeqNbr instead of
            // resetting it to -1 when the timer fires, because myTimer_Elapsed skips that reset
            // while onDemand is set.
            SetTimeToRun(new TimeSpan(0, 0, 0, 0, 100), true);
            ignoreDependencies = false;
        }

        /// <summary>
        /// On-demand run for a file watch step. The watcher is paused so a file event cannot start
        /// a second run at the same time, and the run starts at once through
        /// ProcessFileWatchDependency instead of through a timer.
        /// </summary>
        internal void ExecuteOnDemandFsw(string user)
        {
            fsw.EnableRaisingEvents = false;
            onDemand = true;
            onHold = false;
            dependsContinue = true;
            ignoreDependencies = false;
            dependencyTime = DateTimeValue.DateTimeMinValue;

            string sf = "Executed on demand request";

            // true keeps the existing RestartOperationSeqNbr, unlike a file event, which starts
            // again from the first operation.
            ProcessFileWatchDependency(sf, true);
        }

        /// <summary>
        /// Builds the combined parallel status text handed to the job when a parallel run ends.
        /// Each line names the operation's computer, or this machine's name when that computer is
        /// an empty string.
        /// </summary>
        private string GetParallelText()
        {
            StringBuilder stb = new StringBuilder();
            foreach (DictionaryEntry dish in parallelList)
            {
                Parallel par = (Parallel)dish.Value;
                stb.Append(string.Format(parallelStatusText, DateTime.Now.ToShortDateString()
                                                            , DateTime.Now.ToShortTimeString()
                                                            , (par.Operation.currentComputer == string.Empty) ? Environment.MachineName : par.Operation.currentComputer
                                                            , par.Operation.Operation.Name
                                                            , par.StatusText));
            }

            return stb.ToString();
        }

        /// <summary>
        /// Places the Operation hold.
        /// </summary>
        internal void PlaceOnHold(string user)
        {
            // Remembers whether myTimer was running so ResumeFromHold can turn it back on.
            if (myTimer.Enabled)
            {
                myTimer.Enabled = false;
                //Set flag so we know to reset myTimer when resuming
                holdTimerEnabled = true;
            }

            onHold = true;
            // In sequential mode, the one running operation is put on hold and the step's own
            // status becomes Hold.
            if (stepData.ParallelMode == false)
            {
                if (currentOperationObject != null)
                {
                    currentOperationObject.PlaceOnHold(user);
                }

                stepData.StatusCode = (int)StatusCodeValue.Hold;
                // Index rule as elsewhere: -1 means no operation has started, so index 0 is read.
                StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex((stepData.RestartOperationSeqNbr == -1) ? 0 : stepData.RestartOperationSeqNbr);
                string statusMsg = String.Format(CurrentObject.OnHoldObjMsg, user);

                if (!runInJob)
                {
                    LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, statusMsg, HistoryEvents.OperatorAction, 0, objectId);
                }

                CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.Hold, statusMsg, statusData);
            }
            else
            {

                // In parallel mode, only entries that are neither completed nor already held are
                // placed on hold. A log line is still written for each unfinished entry when the
                // step is outside a job.
                foreach (DictionaryEntry dish in parallelList)
                {
                    Parallel par = (Parallel)dish.Value;
                    if (par.Completed == false)
                    {
                        if (par.StatusCode == StatusCodeValue.Running)
                        {
                            par.Operation.PlaceOnHold(user);
                            par.StatusText = String.Format(OnHoldStatusInfo, par.Operation.Operation.Name, user);
                            par.StatusCode = StatusCodeValue.Hold;
                        }

                        if (!runInJob)
                        {
                            LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, par.StatusText, HistoryEvents.OperatorAction, 0, objectId);
                        }
                    }
                }

                // Publishes the combined parallel status lines under the Hold code.
                UpdateParallelStatus(StatusCodeValue.Hold, string.Empty);
            }
        }

        /// <summary>
        /// Format strings for hold and resume messages. Argument 0 is the operation name and
        /// argument 1 is the user.
        /// </summary>
        private string OnHoldStatusInfo { get { return "Placed Operation ({0}) on hold by user {1}"; } }
        private string OnHoldResumeInfo { get { return "Resumed Operation ({0}) from hold by user {1}"; } }

        /// <summary>
        /// Resumes only the parallel entries currently in Hold, marks them Running, and publishes
        /// the combined status. The timer is re-enabled only if PlaceOnHold had stopped it.
        /// </summary>
        private void ResumeFromHoldParallelMode(string user)
        {
            onHold = false;

            foreach (DictionaryEntry dish in parallelList)
            {
                Parallel par = (Parallel)dish.Value;
                if (par.StatusCode == StatusCodeValue.Hold)
                {
                    par.Operation.ResumeFromHold(user);

                    par.StatusText = String.Format(OnHoldResumeInfo, par.Operation.Operation.Name, user);
                    par.StatusCode = StatusCodeValue.Running;
                    if (!runInJob)
                    {
                        LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, String.Format(OnHoldResumeInfo, par.Operation.Operation.Name, user), HistoryEvents.OperatorAction, 0, objectId);
                    }
                }
            }

            UpdateParallelStatus(StatusCodeValue.Running, string.Empty);

            if (holdTimerEnabled)
            {
                holdTimerEnabled = false;
                myTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Resumes the Operation from hold.
        /// </summary>
        internal void ResumeFromHold(string user)
        {
            // Takes the shared "StepObject" lock so a resume does not overlap ExecuteInParallel or
            // step removal, which use the same lock.
            using (LockToken st = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
            {

                if (stepData.ParallelMode)
                {
                    ResumeFromHoldParallelMode(user);
                    return;
                }

                onHold = false;
                stepData.StatusCode = (int)StatusCodeValue.Hold;
                StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex((stepData.RestartOperationSeqNbr == -1) ? 0 : stepData.RestartOperationSeqNbr);
                if (!runInJob)
                {
                    LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, String.Format(CurrentObject.ResumeFromHoldMsg, user), HistoryEvents.OperatorAction, 0, objectId);
                }
                // An operation had finished while the step was on hold, so the step continues with
                // the operation at the current index.
                if (processNextStep)
                {
                    processNextStep = false;
                    DoNextOperationInStep();
                }
                else
                {

                    // Otherwise the running operation is resumed. If none is running, the step is
                    // re-armed: at its scheduled time if the schedule runs again later today, or
                    // else in 1 second as an on-demand start.
                    if (currentOperationObject != null)
                    {
                        currentOperationObject.ResumeFromHold(user);
                    }
                    else
                    {
                        if (EsManager.ScheduleRunsLaterToday(sd))
                        {
                            SetTimeToRun();
                        }
                        else
                        {
                            SetTimeToRun(new TimeSpan(0, 0, 0, 1, 0), true);
                        }

                        // Returns before the Running status and timer restore below, because
                        // SetTimeToRun has already set the status and the timer.
                        return;
                    }
                }

                CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.Running, "", statusData);

                // Restores the timer that PlaceOnHold disabled, and only then.
                if (holdTimerEnabled)
                {
                    holdTimerEnabled = false;
                    myTimer.Enabled = true;
                }
            }
        }

        #region Scheduling

        /// <summary>
        /// Schedules the when step should run.
        /// </summary>
        internal void SetTimeToRun(TimeSpan ts, bool onDemand = false)
        {
            // Returns without arming the timer when dependencies are being checked and the step
            // has a dependency record that is not a file watch. A file watch step, or a step with
            // no dependency record, goes on to SetTimer.
            if (ignoreDependencies == false && (dd != null && dd.DependencyType != DependencyTypes.FileWatch))
            {
                //Don't set timer for FW until no dependency exists.
                return;
            }

            // Clears the 30-second throttle so this requested start is not refused as a repeat in
            // myTimer_Elapsed.
            lastTime = DateTime.MinValue;

            SetTimer((long)ts.TotalMilliseconds, onDemand);
        }
   
        /// <summary>
        /// Applies a changed schedule unless the step is running. If ResetSchedule accepts the
        /// change, the specific-time marker is cleared and the timer re-armed. Otherwise a
        /// specific-times schedule has no valid time left and the step is removed.
        /// </summary>
        internal void ScheduleReset(ScheduleData scheduleData, bool timeChanged)
        {
            if (statusData.StatusCode == StatusCodeValue.Running)
            {
                return;
            }
            
            if (ResetSchedule(scheduleData, timeChanged))
            {
                lastSpecificTime = DateTime.MinValue;
                SetTimeToRun();
            }
            else
            {
                if (sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
                {
                    Remove();
                }
            }
        }

        /// <summary>
        /// Computes the delay until the next scheduled start and arms the timer. It does nothing
        /// while the step is on hold.
        /// </summary>
        internal void SetTimeToRun()
        {

            if (onHold)
            {
                return;
            }

            TimeSpan ts;
            StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex(0);

            // For RunAllTime this is false, so those schedules take the first branch. For other
            // schedules it is true once today's start time has been reached.
            bool startTimePassed = sd.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) <= 0 && sd.RunBetween != ScheduleRecurringOptions.RunAllTime;

            // The first branch is taken when the start time is still ahead, or when a run-between
            // window is still open.
            if (!startTimePassed || (sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes && sd.EndTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) >= 0))
            {
                // Run-between schedules that count from their start time get their next slot from
                // NextStartTime. The shown next run time is that slot's hour and minute on the
                // schedule's next run date.
                if (sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes && sd.FromTime == ScheduleRecurringTime.StartTime)
                {
                    //Building time for next start time
                    ts = NextStartTime(DateTime.Now);
                    DateTime nt = DateTime.Now.Add(ts);
                    statusData.NextDateTime = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day, nt.Hour, nt.Minute, 0, 0);
                }
                else
                {
                    //Figure out time to start
                    TimeSpan t = new TimeSpan(sd.StartTime.TimeOfDay.Hours, sd.StartTime.Minute, 0);
                    TimeSpan n = new TimeSpan(DateTime.Now.TimeOfDay.Hours, DateTime.Now.TimeOfDay.Minutes, DateTime.Now.TimeOfDay.Seconds);
                    ts = t.Subtract(n);
                    statusData.NextDateTime = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day, sd.StartTime.Hour, sd.StartTime.Minute, 0, 0);
                }

                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.Waiting, "Waiting for scheduled time.", statusData);
                SetTimer((long)ts.TotalMilliseconds);
            }
            else
            {
                // Start time passed: specific-time schedules use the next listed time from
                // GetSpecificTime. Other schedule types are reported as an Error, with
                // TimePassedMsg, only if the step was still showing Waiting.
                if (sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
                {
                    TimeSpan tsSpec = GetSpecificTime();
                    SetTimer((long)tsSpec.TotalMilliseconds);
                }
                else
                {
                    if (statusData.StatusCode == StatusCodeValue.Waiting)
                    {
                        string s = String.Format(TimePassedMsg, stepData.AppName, ObjectTypes.Step.ToString(), stepData.Name);
                        MyTrace.WriteLineError(s);
                        CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.Error, s, statusData);
                    }
                }
            }

        }

        /// <summary>
        /// Gives callers read and write access to the step definition. StepData below reads and
        /// writes the same field.
        /// </summary>
        internal StepData Step
        {
            get { return stepData; }
            set { stepData = value; }
        }

        #endregion

        /// <summary>
        /// Timer callback that starts a run. It stops the timer first, so a run cannot be
        /// re-triggered while it is in progress. The following code arms the timer again explicitly
        /// where a retry is needed.
        /// </summary>
        protected override void myTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                myTimer.Stop();

                // Sets isBusy from 0 to 1 in one atomic step. If it was already 1, another event
                // is handling the step and this one is skipped.
                if (Interlocked.CompareExchange(ref this.isBusy, 1, 0) != 0)
                {
                    MyTrace.WriteLineError("Skipping reentrant timer event: " + stepData.Name);
                    return;
                }

                // When the timer fired before the scheduled time, it is re-armed instead of
                // starting the step.
                if (CheckEarly())
                {
                    SetTimeToRun();
                    return;
                }

                // A repeat start within 30 seconds of lastTime is refused. Example: the last run
                // began at 10:00:00 and the timer fires at 10:00:20, so timeSpan.TotalSeconds is
                // 20, which is less than 30, and nothing runs.
                if (lastTime.CompareTo(DateTimeValue.DateTimeMinValue) != 0)
                {
                    //Check for OnDemand requests
                    TimeSpan timeSpan = DateTime.Now.Subtract(lastTime);

                    if (timeSpan.TotalSeconds < 30)
                    {
                        MyTrace.WriteLineError(String.Format("StepObject.MyTimter_Elapsed:  Could not process request since the Step {0} {1} was processed in the last 30 seconds.", stepData.AppName, stepData.Name));

                        if (statusData.StatusCode == StatusCodeValue.Running)
                        {
                            return;
                        }

                        // A Waiting step that is refused gets a recomputed next time, raised to at
                        // least 1 minute. For example, 12,000 ms becomes 60,000 ms. If no next
                        // time exists (-1), a failure notice is sent and the step stays Waiting
                        // without a timer.
                        if (statusData.StatusCode == StatusCodeValue.Waiting)
                        {
                            //There is a chance that this could be a timer restart after a design change
                            //Correct the time here.
                            Int64 nextTime = CalcNextTime(DateTime.Now);
                            if (nextTime == -1)
                            {
                                CurrentObject.NotifyFailure(od, stepData, jobData, false, false, "Could not start Step.  It will remain in the waiting status. " + od.MsgFailure, currentComputer);
                                MyTrace.WriteLineError(String.Format("Could not start Step.  It will remain in the waiting status. AppName ({0}), Step Name ({1}).", stepData.AppName, stepData.Name));
                            }
                            else
                            {
                                if (nextTime < 60000)
                                {
                                    nextTime = 60000; //wait 1 minute for the next time
                                }
                                SetTimer(nextTime);
                            }
                        }

                        return;
                    }
                }

                // Stamps this run's start for both the throttle check and the started time.
                lastTime = DateTime.Now;
                startTime = DateTime.Now;

                string dependsOnName = "";

                // A blocked dependency retries after DependencyDelay minutes (1 if unset), but
                // only if waiting is allowed. Otherwise the step stays idle until something else
                // re-arms it.
                if (IsDependent(stepData.AppName, ObjectTypes.Step.ToString(), stepData.Name, stepData.ParamList, true, runInJob, ref dependsOnName))
                {
                    if (dependsContinue)
                    {
                        SetTimeToRun(new TimeSpan(0, 0, Configuration.GetIntAppSetting("DependencyDelay", 1), 0, 0));
                    }

                    return;
                }

                MyTrace.WriteLineInfo("Starting Step: " + stepData.Name + ".  For App Group: " + stepData.AppName);

                CurrentObject.UpdateStartedTime(stepData.AppName, null, stepData.Name, null);

                //KeepSequence is used in parallel steps
                //Only want to set Restart seq to -1 if OnDemand false
                if (!keepSequence && !onDemand)
                {
                    stepData.RestartOperationSeqNbr = -1;
                }

                // keepSequence only applies to this one firing.
                keepSequence = false;

                //For historical tracking
                ExecuteNextOperation(null, null, StatusCodeValue.Pending, "", OnExit.NextStep);
            }
            catch (Exception er)
            {
                UnexpectedError(er, true, true, "StepObject.myTimer_Elapsed");
            }
            finally
            {
                // The busy flag is cleared in the finally block so that an exception or early
                // return does not leave later timer events skipped.
                Interlocked.Exchange(ref this.isBusy, 0);
            }

        }

        /// <summary>
        /// Publishes one status line per parallel entry under newStatus. An entry with no operation
        /// object, such as one whose creation failed, is listed under the given operationName with
        /// an empty computer.
        /// </summary>
        internal void UpdateParallelStatus(StatusCodeValue newStatus, string operationName)
        {
            StringBuilder stb = new StringBuilder();
            foreach (DictionaryEntry dish in parallelList)
            {
                Parallel par = (Parallel)dish.Value;
                if (par.Operation != null)
                {
                    stb.Append(string.Format(parallelStatusText, DateTime.Now.ToShortDateString()
                                                                , DateTime.Now.ToShortTimeString()
                                                                , (par.Operation.currentComputer == string.Empty) ? Environment.MachineName : par.Operation.currentComputer
                                                                , par.Operation.Operation.Name
                                                                , par.StatusText));
                }
                else
                {
                    stb.Append(string.Format(parallelStatusText, DateTime.Now.ToShortDateString()
                                                                , DateTime.Now.ToShortTimeString()
                                                                , string.Empty
                                                                , operationName
                                                                , par.StatusText));
                }
            }

            CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, newStatus, stb.ToString(),statusData);
        }

        /// <summary>
        /// Starts the operation at index RestartOperationSeqNbr in sequential mode. Parallel steps
        /// are ignored here because ExecuteInParallel starts their operations. The caller must
        /// already have moved the index to a valid position below StepOperations.Count.
        /// </summary>
        internal void DoNextOperationInStep()
        {
            if (stepData.ParallelMode == true)
            {
                return;
            }

            OperationData operationData = null;
            StepOperationData sod = null;

            sod = (StepOperationData)stepData.StepOperations.GetByIndex(stepData.RestartOperationSeqNbr);
            // OperationComplete is passed in as the callback, so the end of this operation leads
            // back into the step's sequencing.
            OperationCompleted onCompleted = new OperationCompleted(OperationComplete);
            bool updateStatus = true;
            // A step inside a job passes the JobData to the operation. A standalone step uses the
            // overload without it.
            if (jobData != null)
            {
                currentOperationObject = new OperationObject(this, jobData, stepData, (StepOperationData)stepData.StepOperations.GetByIndex(stepData.RestartOperationSeqNbr), stepData.RestartOperationSeqNbr, stepData.StepOperations.Count, onCompleted, statusData, ref updateStatus, objectId);
            }
            else
            {
                currentOperationObject = new OperationObject(this, stepData, (StepOperationData)stepData.StepOperations.GetByIndex(stepData.RestartOperationSeqNbr), stepData.RestartOperationSeqNbr, stepData.StepOperations.Count, onCompleted, statusData, ref updateStatus, objectId);
                
            }

            if (currentOperationObject == null)
            {
                MyTrace.WriteLineInfo(string.Format("DoNextOperationInStep currentOperationObject is null. {0} {1}", stepData.Name, sod.OperationName));
            }

            // The OperationObject constructor can clear updateStatus, for example when it has
            // already written its own status, so the step's Running status is only published when
            // it is still true.
            if (updateStatus)
            {
                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.Running, "", statusData);
            }
        }

        /// <summary>
        /// Example: app "App", operation "Op", sequence 5 gives "AppOp000000005". Zero padding
        /// keeps a SortedList in numeric order, so sequence 9 sorts before 10.
        /// </summary>
        internal string GetParallelListKey(string appName, string operationName, int seqNbr)
        {
            return String.Format(parallelListKey, appName, operationName, seqNbr.ToString("000000000"));
        }

        /// <summary>
        /// Handles both the start of a parallel run and each completion within it, under the
        /// "StepObject" lock. The first call (parallelModeStarted false) builds the list and starts
        /// every operation. Later calls, which arrive through OperationComplete and
        /// ExecuteNextOperation, count finished operations until all are done.
        /// </summary>
        internal void ExecuteInParallel(OperationData od, StepOperationData sod, string operationText)
        {
            using (LockToken st = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
            {

                Parallel par = null;
                if (parallelModeStarted)
                {
                    // stepsCompleted also includes disabled operations, which the start-up loop
                    // below counts as finished immediately.
                    stepsCompleted++;

                    MyTrace.WriteLineInfo(String.Format("StepCompleted : {0}", stepsCompleted.ToString()));

                    //The changes StepCompleted could be greater that NbrOfTasks, if this step is run again before
                    //the previous parallel execution ends.

                    if (stepsCompleted == stepData.StepOperations.Count)
                    {

                        // Every operation is finished. The restart index is set to the last
                        // operation, the counters are reset for the next run, and the entry for
                        // the operation that just finished is marked completed.
                        stepData.RestartOperationSeqNbr = (stepData.StepOperations.Count - 1);
                        parallelModeStarted = false;
                        stepsCompleted = 0;

                        par = (Parallel)this.parallelList[GetParallelListKey(sod.AppName, sod.OperationName, sod.SeqNbr)];
                        par.Completed = true;

                        //Status is complete at this point, since all operations are complete

                        if (runInJob)
                        {
                            stepComplete(saveParallelStatus, GetParallelText(), saveParallelOnExit);
                        }
                        else
                        {
                            // A file watch step is removed if its dependency or the step has been
                            // disabled in the meantime. Otherwise the step shows Completed, waits
                            // on the watched path again, and re-enables the watcher.
                            if ((dd != null && dd.DependencyType == DependencyTypes.FileWatch))
                            {
                                if (!dd.Enabled || !this.stepData.Enabled)
                                {
                                    Remove();
                                    return;
                                }

                                string result = "Completed";

                                CurrentObject.UpdateStatus(currentComputer
                                    , od
                                    , stepData, jobData, StatusCodeValue.WaitingOnDependency
                                    , result + ".  File watch on " + Path.Combine(dd.DirName,dd.FileName), new StatusData());
                                fsw.EnableRaisingEvents = true; //start it again.

                                return;
                            }

                            // Checks whether any parallel entry ended in Error.
                            bool stepIsRunOnce = false;
                            foreach (DictionaryEntry dish in parallelList)
                            {
                                Parallel op = (Parallel)dish.Value;

                                if (op.StatusCode == StatusCodeValue.Error)
                                {
                                    stepIsRunOnce = true;
                                    break;
                                }
                            }

                            // If an entry failed and the step's OnExit action is Stop, the
                            // schedule is pushed to tomorrow and the step shows Error instead of
                            // running again today.
                            if (od != null && od.OnExitAction == OnExit.Stop && stepIsRunOnce)
                            {
                                EsManager.UpdateSchedule(sd, true, DateTime.Today.Date.AddDays(1));
                                UpdateParallelStatus(StatusCodeValue.Error, string.Empty);
                                return;
                            }

                            // Works out the next run like the sequential path. With no further run
                            // time, the step is re-armed if its schedule runs later today.
                            // Otherwise it is marked Deleted and removed from StepsManager, and
                            // the schedule is updated for steps that were not started on demand.
                            long nextTime = CalcNextTime(DateTime.Now);

                            if (nextTime < 0)
                            {
                                //no futher schedules, ready for cleanup

                                if (EsManager.ScheduleRunsLaterToday(sd))
                                {
                                    SetTimeToRun();
                                    return;
                                }

                                if (onDemand == false)
                                {
                                    UpdateSchedule(false);
                                }

                                CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.Deleted, "", statusData);

                                StepsManager.Remove(stepData.AppName, stepData.Name);

                                CheckRunOnceSchedule();
                            }
                            else
                            {
                                //setup for next run
                                SetupNextRunOfStep(nextTime);
                            }
                        }

                        return;
                    }

                    //There are still operations to complete
                    par = (Parallel)this.parallelList[GetParallelListKey(sod.AppName, sod.OperationName, sod.SeqNbr)];

                    if (operationText == string.Empty)
                    {
                        par.StatusText = "Completed";
                    }
                    else
                    {
                        par.StatusText = operationText;
                    }

                    MyTrace.WriteLineInfo("Update status to running. " + od.Name);
                    UpdateParallelStatus(StatusCodeValue.Running, string.Empty);

                    return;
                }

                // First call of a run: a new list replaces any previous run's entries.
                parallelModeStarted = true;
                parallelList = new SortedList();

                OperationCompleted onCompleted = new OperationCompleted(OperationComplete);

                try
                {
                    bool updateStatus = false;

                    UpdateParallelStatus(StatusCodeValue.Pending, string.Empty);

                    // Holds the StepOperations collection's lock while creating the operation
                    // objects, and sets isBusyParallel so that OperationComplete waits until the
                    // list is fully built.
                    using (LockTokenOn stOn = new SyncLockOn(stepData.StepOperations.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
                    {
                        Interlocked.Exchange(ref this.isBusyParallel, 1);

                        //Restart sequence is set to -1 starting, so we with process operation 1
                        for (int i = (stepData.RestartOperationSeqNbr + 1); i < stepData.StepOperations.Count; i++)
                        {
                            updateStatus = true;
                            par = new Parallel();
                            parallelList.Add(GetParallelListKey(stepData.AppName, ((StepOperationData)stepData.StepOperations.GetByIndex(i)).OperationName, ((StepOperationData)stepData.StepOperations.GetByIndex(i)).SeqNbr),par);

                            if (jobData != null)
                            {
                                currentOperationObject = new OperationObject(this, jobData, stepData, (StepOperationData)stepData.StepOperations.GetByIndex(i)
                                    , i, stepData.StepOperations.Count, onCompleted, statusData, ref updateStatus, objectId);
                            }
                            else
                            {
                                currentOperationObject = new OperationObject(this, stepData, (StepOperationData)stepData.StepOperations.GetByIndex(i)
                                    , i, stepData.StepOperations.Count, onCompleted, statusData, ref updateStatus, objectId);
                            }

                            if (currentOperationObject != null)
                            {
                                par.Operation = currentOperationObject;

                                //Skip execution if the operation is not enabled.
                                if (!par.Operation.Operation.Enabled)
                                {
                                    par.StatusText = StatusCodeValue.Incomplete.ToString() + "  The Operation is not enabled.";
                                    par.StatusCode = StatusCodeValue.Incomplete;

                                    stepsCompleted++;
                                    continue;
                                }

                                // Entries not already marked Running or Error by this point are
                                // shown as Pending.
                                if (par.StatusCode != StatusCodeValue.Running && par.StatusCode != StatusCodeValue.Error)
                                {
                                    par.StatusText = StatusCodeValue.Pending.ToString();
                                    par.StatusCode = StatusCodeValue.Pending;
                                }
                            }

                        }
                    }

                    if (updateStatus)
                    {
                        UpdateParallelStatus(StatusCodeValue.Running, string.Empty);
                    }

                }
                catch (Exception e)
                {
                    // A failure while starting the run is only traced. isBusyParallel is still
                    // cleared in finally, so waiting completions are released.
                    MyTrace.WriteLineErrorEx(string.Format("Unable to process parallel step in app name {0}, step {1}",stepData.AppName, stepData.Name), e);
                }
                finally
                {
                    Interlocked.Exchange(ref this.isBusyParallel, 0);
                }
            }
        }

        /// <summary>
        /// Arms the next run of a step that is not in a job. The restart index is 0 while the
        /// Waiting status and completion time are written, then -1, so the next start's increment
        /// lands on the first operation.
        /// </summary>
        private void SetupNextRunOfStep(long nextTime)
        {
            stepData.RestartOperationSeqNbr = 0;

            // Example: nextTime 900,000 ms at 10:00 gives a waiting message for 10:15.
            CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.Waiting, GetTimeMsg(DateTime.Now.AddMilliseconds(nextTime)), statusData);
            CurrentObject.UpdateCompletedTime(stepData.AppName, null, stepData.Name, null);

            stepData.RestartOperationSeqNbr = -1;

            SetTimer(nextTime);
        }

        /// <summary>
        /// Moves the step forward after an operation finishes, or starts it when called with a null
        /// operation. A call made during a hold only records processNextStep, and ResumeFromHold
        /// picks it up.
        /// </summary>
        internal void ExecuteNextOperation(OperationData od, StepOperationData sod, StatusCodeValue status, string eventText, OnExit onExitAction)
        {

            try
            {
                if (onHold)
                {
                    processNextStep = true;
                    return;
                }

                //New Logic for ParallelMode
                if (stepData.ParallelMode == true)
                {
                    //No text entered in parallel mode.
                    if (status == StatusCodeValue.Completed)
                    {
                        //empty out text so Success is not dup in UpdateParallelStatus method
                        eventText = string.Empty;
                    }

                    if (sod != null)
                    {
                        Parallel par = (Parallel)parallelList[GetParallelListKey(sod.AppName,sod.OperationName,sod.SeqNbr)];
                        par.StatusCode = status;
                    }
                    ExecuteInParallel(od, sod, eventText);
                    return;
                }

                // Sequential mode: advance to the next operation. Example with 3 operations: -1
                // becomes 0 and op 0 runs, then 1, then 2. At 3 (equal to Count) the step is
                // complete and the next-run logic below applies.
                stepData.RestartOperationSeqNbr++;

                if (stepData.RestartOperationSeqNbr < stepData.StepOperations.Count)
                {
                    DoNextOperationInStep();
                }
                else
                {
                    long nextTime = CalcNextTime(DateTime.Now);

                    //Notify complete, restart operations seq nbr
                    this.stepData.RestartOperationSeqNbr = -1;

                    if (nextTime < 0)
                    {
                        // The completion time is written for a successful run and for a run that
                        // moves on to the next step despite an error.
                        if (status == StatusCodeValue.Completed || onExitAction == OnExit.NextStep)
                        {
                            CurrentObject.UpdateCompletedTime(stepData.AppName, null, stepData.Name, null);
                        }

                        // A file watch step goes back to waiting on its path and re-enables the
                        // watcher. Its next run comes from the next file event.
                        if (dd != null && dd.DependencyType == DependencyTypes.FileWatch)
                        {
                            if (status == StatusCodeValue.Completed)
                            {
                                eventText = "Completed Successfully";
                            }

                            CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.WaitingOnDependency, eventText + ".  File watch on " + Path.Combine(dd.DirName, dd.FileName), new StatusData());

                            fsw.EnableRaisingEvents = true; //start it again.

                            return;
                        }

                        if (runInJob)
                        {
                            //Jobs manager will handle starting for next run
                            stepComplete(status, eventText, onExitAction);
                            return;
                        }

                        // An on-demand run whose schedule still starts later today is re-armed for
                        // that start.
                        if (onDemand && sd != null && sd.NextRunDate.Date == DateTime.Now.Date && sd.StartTime.TimeOfDay > DateTime.Now.TimeOfDay && stepData.Enabled)
                        {
                            SetTimeToRun();
                        }
                        else if (!onDemand && sd != null && sd.NextRunDate.Date == DateTime.Now.Date && sd.RunBetween == ScheduleRecurringOptions.RunOnce && sd.StartTime.TimeOfDay > DateTime.Now.TimeOfDay)
                        {
                            EsManager.UpdateSchedule(sd, true, DateTime.Today.Date.AddDays(1));
                            CurrentObject.UpdateStatus("", od, stepData, jobData, StatusCodeValue.Deleted, "", statusData);
                            StepsManager.Remove(stepData.AppName, stepData.Name);
                            CheckRunOnceSchedule();
                        }
                        else
                        {
                            // In all other cases RemoveStep decides between re-arming for a later
                            // run today and removing the step.
                            RemoveStep();
                            CheckRunOnceSchedule();
                        }
                    }
                    else
                    {
                        SetupNextRunOfStep(nextTime);
                    }
                }
            }
            catch (Exception e)
            {
                UnexpectedError(e, true, true, "StepObject.ExecuteNextOperation");
            }
        }

        //Calc Next Time to start
        protected override Int64 CalcNextTime(DateTime now)
        {
            Int64 nextTime = -1;

            //FW will govern the timer from now on
            if (dd != null && dd.DependencyType == DependencyTypes.FileWatch)
            {
                return nextTime;
            }

            if (sd != null && (sd.RunBetween == ScheduleRecurringOptions.RunOnce || sd.RunBetween == ScheduleRecurringOptions.RunUserDefinedOnce))
            {
                return nextTime;
            }

            // Starts from the base class's delay. The schedule types below adjust or replace it.
            nextTime = base.CalcNextTime(now);

            DateTime calcTime = now.AddMilliseconds(nextTime);

            // RunAllTime: if the stored next run date is not today, the date is moved forward. The
            // base delay is kept only when the new date is today, otherwise -1. A frequency of 0
            // minutes means back-to-back runs: 100 ms, with the 30-second throttle cleared.
            if (sd != null && sd.RunBetween == ScheduleRecurringOptions.RunAllTime)
            {
                if (sd.NextRunDate.Date != DateTime.Now.Date)
                {
                    new Schedules().UpdateNextRunDate(sd);

                    if (sd.NextRunDate.Date == DateTime.Now.Date)
                    {
                        return nextTime;
                    }

                    return -1;
                }

                if (sd.FreqMinutes == 0)
                {
                    lastTime = DateTimeValue.DateTimeMinValue;
                    return (Int64)100;
                }
            }

            // RunBetweenTimes: no next run once the end time has passed, when the next run would
            // fall at or after the end time, before the start time, when the base delay is -1, or
            // when it would cross midnight. Example: end 18:00, now 17:50 and a 15-minute delay
            // gives 18:05, which is at or after 18:00, so the result is -1.
            if (sd != null && sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes)
            {
                if (now.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) >= 0)
                {
                    //Beyond End time
                    StepsManager.Remove(stepData.AppName, stepData.Name);
                    return (long)-1;
                }
                if (calcTime.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) >= 0 || DateTime.Now.TimeOfDay.CompareTo(sd.StartTime.TimeOfDay) < 0 || nextTime == -1)
                {
                    //Next run is beyond End time
                    StepsManager.Remove(stepData.AppName, stepData.Name);
                    return (long)-1;
                } 

                if (DateTime.Now.AddMilliseconds(nextTime).Date > DateTime.Now.Date)
                {
                    //Goes to the next day
                    StepsManager.Remove(stepData.AppName, stepData.Name);
                    return (long)-1;
                }
                if (sd.FreqMinutes == 0)
                {
                    lastTime = DateTimeValue.DateTimeMinValue;
                    return (Int64)100;
                }
            }

            //--------------------------SPECIFIC RUN TIMES-------------------
            if (sd != null && sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
            {
                nextTime = GetNextSpecificTime();

                if (nextTime == -1)
                {
                    StepsManager.Remove(stepData.AppName, stepData.Name);
                }
            }

            return nextTime;
        }

        /// <summary>
        /// Target of OperationCompleted, called by each OperationObject when it finishes. It routes
        /// the result by status and OnExit action to continue, stop, reschedule or remove.
        /// </summary>
        internal void OperationComplete(OperationData od, StepOperationData sod, StatusCodeValue status, string statusText, OnExit onExitAction)
        {
            currentOperationObject = null;

            // On hold, the step shows Hold and goes no further. keepSequence makes the next timer
            // start keep the restart index instead of resetting it.
            if (onHold)
            {
                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.Hold, "On hold", statusData);

                keepSequence = true;
                return;
            }

            // Parallel mode waits for ExecuteInParallel to finish building the list. It checks
            // isBusyParallel once a second and gives up after 11 sleeps (loops reaches 11, which
            // is more than 10), about 11 seconds.
            if (stepData.ParallelMode)
            {
                //Just make 10 attempts to wait
                int loops = 0;
                while (true)
                {
                    if (!object.Equals(this.isBusyParallel, 0))
                    {
                        MyTrace.WriteLineInfo("Sleeping " + loops.ToString());
                        Thread.Sleep(1000);
                        loops++;
                        if (loops > 10)
                        {
                            break;
                        }
                        continue;
                    }
                    break;
                }

                // Keeps the last failure's status and OnExit action for the job report when the
                // parallel run ends.
                if (status == StatusCodeValue.Error)
                {
                    saveParallelStatus = status;
                    saveParallelOnExit = onExitAction;
                }

                MyTrace.WriteLineInfo(string.Format("OperationComplete : {0} Status {1}", od.Name, status.ToString()));
                ExecuteNextOperation(od, sod, status, statusText, onExitAction);
                return;
            }

            // Error with Continue or StopAndReschedule: a step inside a job reports to the job.
            // StopAndReschedule also removes the step, except for an on-demand run whose scheduled
            // start today has not yet come.
            if (status == StatusCodeValue.Error)
            {
                if (onExitAction == OnExit.Continue || onExitAction == OnExit.StopAndReschedule)
                {
                    if (runInJob)
                    {
                        //Will go to JobObject.StepCompleted and try to exit job.  
                        stepComplete(status, statusText, onExitAction);
                    }

                    if (onExitAction == OnExit.StopAndReschedule)
                    {
                        if (onDemand && sd != null && sd.NextRunDate.Date == DateTime.Now.Date && sd.StartTime.TimeOfDay <= DateTime.Now.TimeOfDay)
                        {
                            RemoveStep();
                        }
                        else if (!onDemand)
                        {
                            RemoveStep();
                        }
                    }

                    // A step of its own ends as a failed operation does: in the failure's status,
                    // waiting for its next run when Continue finds one today, else out of the list.
                    if (!runInJob)
                    {
                        CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, status, statusText, statusData);
                        // A standalone step with Continue that was not started on demand looks for
                        // its next run time. If one exists it waits for it. Otherwise, with
                        // Continue, the step leaves StepsManager. StopAndReschedule has already
                        // been handled by RemoveStep.
                        long nextTime = (onExitAction == OnExit.Continue && !onDemand) ? CalcNextTime(DateTime.Now) : -1;
                        if (nextTime >= 0)
                        {
                            SetupNextRunOfStep(nextTime);
                        }
                        else if (onExitAction == OnExit.Continue)
                        {
                            StepsManager.Remove(stepData.AppName, stepData.Name);
                        }
                    }

                    CurrentObject.UpdateCompletedTime(stepData.AppName, null, stepData.Name, null);

                    return;
                }
                else if (onExitAction == OnExit.NextStep)
                {
                    ExecuteNextOperation(od, sod, status, statusText, onExitAction);
                    return;
                }
                else if (onExitAction == OnExit.Stop)
                {
                    if (runInJob)
                    {
                        //Will go to JobObject.StepCompleted and try to exit job.  
                        stepComplete(status, statusText, onExitAction);
                        return;
                    }

                    CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, status, "Unable to continue processing in current status. " + statusText, statusData);
                    return;
                }
            }
            else if (status == StatusCodeValue.Completed)
            {
                ExecuteNextOperation(od, sod, status, statusText, onExitAction);
                return;
            }
            else if (status != StatusCodeValue.Incomplete)
            {
                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, status, "Unable to continue processing in current status", statusData);
            }

            return;
        }


        #endregion

        #region Dependency methods

        /// <summary>
        /// Starts a file-watch-triggered run once dependencies allow it. A blocked dependency
        /// retries after DependencyDelay minutes when waiting is allowed. The first operation is
        /// used unless useExistingSequence is true, as with an on-demand request.
        /// </summary>
        private void ProcessFileWatchDependency(string detail, bool useExistingSequence)
        {
            string dependsOnName = null;

            if (IsDependent(stepData.AppName, ObjectTypes.Step.ToString(), stepData.Name, stepData.ParamList, true, runInJob, ref dependsOnName))
            {
                if (dependsContinue)
                {
                    //will resubmit OnDemand step set on ExecuteOnDemand
                    SetTimeToRun(new TimeSpan(0, 0, Configuration.GetIntAppSetting("DependencyDelay", 1), 0, 0));
                }

                return;
            }

            if (!useExistingSequence)
            {
                this.stepData.RestartOperationSeqNbr = -1;
            }

            CurrentObject.UpdateStartedTime(stepData.AppName, null, stepData.Name, null);
            // Starts the run with Running status and the event detail as its text.
            // ExecuteNextOperation then advances to the next operation.
            ExecuteNextOperation(null, null, StatusCodeValue.Running, detail, OnExit.NextStep);

        }

        /// <summary>
        /// File watch
        /// </summary>
        protected void SetFileWatchTimer(int minutes)
        {
            try
            {
                if (fileWatchTimer == null)
                {
                    fileWatchTimer = new System.Timers.Timer();
                    //Connect to elapsed event
                    fileWatchTimer.Elapsed += new ElapsedEventHandler(FileWatchWaitTime_Elapsed);
                }

                fileWatchTimer.Interval = Convert.ToDouble(minutes * 60 * 1000);
                fileWatchTimer.Enabled = true;
            }
            catch (Exception e)
            {
                UnexpectedError(e, true, true, "StepObject.SetFileWatchTimer");
            }
        }

        /// <summary>
        /// Fires once per delay because it disables itself. After a wait-after delay (afterDelay
        /// true) it only re-enables the watcher. After a wait-before delay it processes the file
        /// event that was deferred.
        /// </summary>
        private void FileWatchWaitTime_Elapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                fileWatchTimer.Enabled = false;

                if (afterDelay)
                {

                    fsw.EnableRaisingEvents = true;
                }
                else
                {
                    //The timer here is for the BeforeDelay timer/option.  Process delayed event normally.
                    ProcessFileWatchDependency("Started processing after delay time of (" + dd.WaitBefore.ToString(), false);
                }

            }
            catch (Exception er)
            {
                UnexpectedError(er, true, true, "StepObject.FileWatchWaitTime");
            }
        }

        /// <summary>
        /// Checks for an active wait time before processing dependency
        /// </summary>
        /// <returns></returns>
        private bool CheckBeforeDelay(string detail)
        {
            MyTrace.WriteLineInfo(detail);
            this.stepData.RestartOperationSeqNbr = -1;

            if (dd.WaitBefore > 0)
            {
                afterDelay = false;
                SetFileWatchTimer(dd.WaitBefore);
                return true;
            }

            return false;
        }

        #region File Watch Dependency Target Events
        /// <summary>
        /// Each file system handler first disables the watcher so repeated events for the same file
        /// cannot start overlapping runs. The end of a run or a wait-after delay turns the watcher
        /// back on.
        /// </summary>
        protected override void FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                fsw.EnableRaisingEvents = false;
                string sf = Msg.GetMsg(144, "Created", dd.Name, dd.DirName + "\\" + dd.FileName, dd.WaitBefore.ToString());

                // Passes the event details to UpdateFileWatchParameter for this step before the
                // run starts.
                UpdateFileWatchParameter(stepData.AppName, stepData.Name, e);

                // Runs the step now unless a wait-before delay was started.
                if (!CheckBeforeDelay(sf))
                {
                    ProcessFileWatchDependency(sf, false);
                }

            }
            catch (Exception er)
            {
                UnexpectedError(er, true, true, "StepObject.FileSystemWatcher_Created");
            }
        }

        /// <summary>
        /// Same flow as the Created handler, with "Deleted" as the event name in the message.
        /// </summary>
        protected override void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                fsw.EnableRaisingEvents = false;
                string sf = Msg.GetMsg(144, "Deleted", dd.Name, dd.DirName + "\\" + dd.FileName, dd.WaitBefore.ToString());

                UpdateFileWatchParameter(stepData.AppName, stepData.Name, e);

                if (!CheckBeforeDelay(sf))
                {
                    ProcessFileWatchDependency(sf, false);
                }

            }
            catch (Exception er)
            {
                UnexpectedError(er, true, true, "StepObject.FileSystemWatcher_Deleted");
            }

        }

        /// <summary>
        /// Same flow as the Created handler for a rename. The event arguments carry both the old
        /// and new names.
        /// </summary>
        protected override void FileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                fsw.EnableRaisingEvents = false;
                string sf = Msg.GetMsg(144, "Renamed", dd.Name, dd.DirName + "\\" + dd.FileName, dd.WaitBefore.ToString());

                UpdateFileWatchParameter(stepData.AppName, stepData.Name, e);

                if (!CheckBeforeDelay(sf))
                {
                    ProcessFileWatchDependency(sf, false);
                }

            }
            catch (Exception er)
            {
                UnexpectedError(er, true, true, "FileSystemWatcher_Renamed");
            }
        }

        /// <summary>
        /// Same flow as the Created handler for a change to the watched file.
        /// </summary>
        protected override void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                fsw.EnableRaisingEvents = false;
                string sf = Msg.GetMsg(144, "Changed", dd.Name, dd.DirName + "\\" + dd.FileName, dd.WaitBefore.ToString());

                UpdateFileWatchParameter(stepData.AppName, stepData.Name, e);

                if (!CheckBeforeDelay(sf))
                {
                    ProcessFileWatchDependency(sf, false);
                }

            }
            catch (Exception er)
            {
                UnexpectedError(er, true, true, "StepObject.FileSystemWatcher_Changed");
            }



        }
        #endregion

        #endregion

        /// <summary>
        /// Removes the Step and all dependent objects.
        /// </summary>
        internal void Remove(string user)
        {
            // Removal requested by a user. Timers are stopped first so no new run starts while the
            // running operations are being removed.
            DisableTimers();

            OperationData od = new OperationData();
            od.Logging = LogOption.LogOnInfo;
            od.LogTo = LogLocation.SmartBatchLog;

            // Sequential mode: log the user's request when the step is standalone, remove the one
            // running operation, then remove the step itself.
            if (stepData.ParallelMode == false)
            {
                if (!runInJob)
                {
                    LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Removed by user (" + user + ")", HistoryEvents.OperatorAction, 0, objectId);
                }

                if (currentOperationObject != null)
                {
                    currentOperationObject.Remove(user);
                }

                Remove();

                return;
            }

            //parallel mode
            if (parallelList != null)
            {
                foreach(DictionaryEntry dish in parallelList)
                {
                    Parallel par = (Parallel)dish.Value;
                    if (!par.Completed)
                    {
                        if (!runInJob)
                        {
                            OperationData param = par.Operation.Operation;
                            LogIt(ref param, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Removed by user (" + user + ")", HistoryEvents.OperatorAction, 0, objectId);
                        }

                        par.Operation.Remove(user);
                    }
                }
            }

            if (parallelList != null)
            {
               parallelList.Clear();
            }

            Remove();
        }

        /// <summary>
        /// Removes this object
        /// </summary>
        internal void Remove()
        {
            // Stops the timers, marks the step Deleted and updates the schedule. If an operation
            // is still current, it is also taken out of OperationsManager.
            DisableTimers();

            //Adjust so last operation is completed and still runnable on next restart

            if (stepData.RestartOperationSeqNbr == stepData.StepOperations.Count)
            {
                stepData.RestartOperationSeqNbr--;
            }

            StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex((stepData.RestartOperationSeqNbr == -1) ? 0 : stepData.RestartOperationSeqNbr);
            CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.Deleted, "Deleted", statusData);

            UpdateSchedule(true);

            if (currentOperationObject != null)
            {
                OperationsManager.Remove(currentOperationObject.Operation.AppName, currentOperationObject.Operation.Name);
            }
        }

        /// <summary>
        /// Dependency check used throughout the step. When dependencies are ignored it logs that
        /// fact and reports no dependency. Any exception counts as a dependency, so the step does
        /// not start.
        /// </summary>
        protected override bool IsDependent(string appName, string objectType, string stepName, string paramGroup, bool runInStep, bool runInJob, ref string dependsName)
        {
            try
            {
                if (ignoreDependencies == true)
                {
                    OperationData deps = new OperationData();
                    deps.Logging = LogOption.LogOnInfo;
                    deps.LogTo = LogLocation.SmartBatchLog;
                    CurrentObject.LogIt(ref deps, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Dependencies are being ignored", HistoryEvents.DependencyIgnored, 0, objectId);
                    return false;
                }

                //In some instances, the OperationData is null.
                if (od == null)
                {
                    od = new OperationData();
                    if (stepData.OperationName == null)
                    {
                        StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex(0);
                        od.Name = sod.OperationName;
                    }
                    else
                    {
                        od.Name = stepData.Name;
                    }
                }

                // Always checks under this step's own name with runInStep true, whatever stepName
                // and runInStep the caller passed.
                bool b = base.IsDependent(appName, objectType, stepData.Name, paramGroup, true, runInJob, ref dependsName);

                // Waiting on a dependency is allowed unless the step is in Error. A step in Error
                // keeps its previous dependsContinue value.
                if (statusData.StatusCode != StatusCodeValue.Error)
                {
                    dependsContinue = true;
                }

                return b;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Writes a step status under the operation at the restart index (index 0 when the index is
        /// -1), and creates an operation record named after that operation if none exists.
        /// </summary>
        private void StepUpdateStatus(StatusCodeValue statusCodeValue, string msg)
        {
            StepOperationData sod = (StepOperationData)stepData.StepOperations.GetByIndex((stepData.RestartOperationSeqNbr == -1) ? 0 : stepData.RestartOperationSeqNbr);
            if (od == null)
            {
                od = new OperationData();
                od.Name = sod.OperationName;
            }

            if (runInJob)
            {
                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, statusCodeValue, msg, statusData);
            }
            else
            {
                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, statusCodeValue, msg, statusData);
            }
        }

        /// <summary>
        /// Same accessor as Step, under a second name.
        /// </summary>
        internal StepData StepData
        {
            get { return stepData; }
            set { stepData = value; }
        }

        /// <summary>
        /// Read-write access to the running operation, for example so the managers can reach it.
        /// </summary>
        internal OperationObject CurrentOperationObject
        {
            get { return currentOperationObject; }
            set { currentOperationObject = value; }
        }

        /// <summary>
        /// The job this step belongs to. It is null for steps that are not in a job.
        /// </summary>
        internal JobObject CurrentJobObject
        {
            get { return jobObject; }
        }





    }
}
