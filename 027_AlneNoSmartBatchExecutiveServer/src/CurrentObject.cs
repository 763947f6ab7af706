using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Timers;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Security.Principal;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.RemoteAgentFacade;
using AlneNo.SmartBatch.CommonFacade;
using AlneNo.SmartBatch.CustomHistory;
using HistoryWriter = AlneNo.SmartBatch.CustomHistory.HistoryWriter;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	public abstract class CurrentObject : IDisposable
	{
        protected Guid objectId = Guid.NewGuid();
		protected string dependsActualFilename = String.Empty;
        protected bool dependsContinue = true;
		protected DateTime startTime = DateTime.MinValue;
        protected DateTime startDate = System.DateTime.Now;
        protected DateTime dependencyTime = DateTimeValue.DateTimeMinValue;
		internal string currentComputer = "";
		internal DateTime lastCompletedTime = DateTime.MinValue;
        private DateTime lastTimerTime = DateTime.MinValue;
        protected DateTime lastSpecificTime = DateTime.MinValue;
        private static object typeLockObject = new object();

        private static IStatus status = null;

		protected DependencyData currentDepends = null;
		protected bool dependencyNotifyTimeout = false;

        protected OperationData od = null;
        protected StepData stepData = null;
        protected JobData jobData = null;
        internal ScheduleData sd = null;
        protected SortedList dependList = null;
        internal DependencyData dd = null;
        internal StatusData statusData = null;

        private static INotifications notify = null;

        internal FileSystemWatcher fsw = null;

        protected bool onHold = false;
        internal bool onDemand = false;
        protected bool holdTimerEnabled = false;
        protected bool afterDelay = false;
        protected bool ignoreDependencies = false;

        private static int minDelay = 2;        //seconds in which to delay before retrying start

        protected static bool allComputerGroup = false;

        private static HistoryWriter customHistory = null;
        private static String quote = '"'.ToString();
        private static String ParamDetailFormat = "@@{0}Detail";
        private static Params parameters = null;

        private static bool logOperationText = false;

        protected static string TimePassedMsg = "The object (AppGroup: {0}, Object Type: {1}, Object Name: {2}) could not be scheduled to run as its scheduled time has already passed.";
        protected static string TimePassedLateMsg = "The object (AppGroup: {0}, Object Type: {1}, Object Name: {2}) has been processed after its start time.";
        internal static string OnHoldObjMsg = "Placed on hold by user {0}";
        internal static string ResumeFromHoldMsg = "Resumed from hold by user {0}";

        protected int stepSequence = 0;

        protected System.Timers.Timer myTimer = null;

        internal CurrentObject()
        {
        }

        static CurrentObject() 
		{
            try { logOperationText = Convert.ToBoolean(AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("AddOperationTextHS", "false")); }
            catch (Exception ex)
            {
                MyTrace.WriteErrorEx(ex.Message, ex);
            }
		}

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public virtual void Dispose()
        {
            // Dispose of the unmanaged resources and optionally the managed resources.
            Dispose(true);

            // Take this object off the finalization queue.
            // Since we have done the cleanup already, we dont want
            // the GC to waste cycles and call Destructor.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
        protected void Dispose(bool disposing) 
		{
			if(disposing)
			{
				if(myTimer != null)
				{
                    string extraMsg = String.Empty;
                    if (od != null)
                    {
                        extraMsg = " Operation (" + od.Name + ") -";
                    }
                    if (stepData != null)
                    {
                        extraMsg = extraMsg + " Step (" + stepData.Name + ") -";
                    }
                    if (jobData != null)
                    {
                        extraMsg = extraMsg + " Job (" + jobData.Name + ") -";
                    }

                    MyTrace.WriteLineInfo("Timer set to false:  CurrentObject.Dispose." + extraMsg);
					myTimer.Enabled = false;
					myTimer = null;
				}
                if (fsw != null)
                {
                    fsw.EnableRaisingEvents = false;
                    fsw = null;
                }
			}
		}

        #region Timer Event Handler [Abstract]
        /// <summary>
        /// My Timer Event Handler.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="e">Event args of the message.</param>
        protected abstract void myTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e);
        #endregion

        #region FileSystemWatch Event Handler [Abstract] ---------------------
        protected abstract void FileSystemWatcher_Created(object sender, System.IO.FileSystemEventArgs e);
        protected abstract void FileSystemWatcher_Deleted(object sender, System.IO.FileSystemEventArgs e);
        protected abstract void FileSystemWatcher_Renamed(object sender, System.IO.RenamedEventArgs e);
        protected abstract void FileSystemWatcher_Changed(object sender, System.IO.FileSystemEventArgs e);
        #endregion ----------------------------------------------------------

        #region UnexpectedError Handler --------------------------------------
        protected void UnexpectedError(Exception ex, bool updateStatus, bool logIt, string caller)
		{
			string format = "Executive Server exception -- check configuration: {0}, {1}";
			MyTrace.WriteLineError("Unexpected error occurred in CurrentObject.");
            if (od != null)
            {
                MyTrace.WriteLineError("Operation: " + od.Name);
            }
            if (stepData != null)
            {
                MyTrace.WriteLineError("Step: " + stepData.Name);
            }
            if (jobData != null)
            {
                MyTrace.WriteLineError("Job: " + jobData.Name);
            }
			
            string message = String.Empty;
			if(ex is Validate)
			{
				Validate validationEx = (Validate)ex;
				StringBuilder errors = new StringBuilder();
				foreach(string error in validationEx.Errors)
				{
					errors.Append(error + "\n");
				}
				message = String.Format(format, errors.ToString(), caller);
			}
			else
			{
				message = String.Format(format, ex.Message, caller);
			}
			MyTrace.WriteLineErrorEx(message, ex);

			MyTrace.WriteStackTrace(new StackTrace(ex));

			if(updateStatus)
			{
                if (stepData != null && stepData.ParallelMode)
                {
                    CurrentObject.UpdateParallel(od, stepData, jobData, StatusCodeValue.Error, statusData.StatusDetail, this.stepSequence);
                }
                else
                {
                    CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, StatusCodeValue.Error, message, statusData);
                }
			}
			if(logIt)
			{
				LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnFailure, message, HistoryEvents.Error, 0, objectId);
			}

			NotifySystemLists(message, od, stepData, jobData, (jobData != null), (stepData != null));
		}
		#endregion --------------------------------------

        /// <summary>
        /// Sets the Timer.
        /// </summary>
        /// <param name="interval">The interval to reset the Timer.</param>
        protected void SetTimer(long interval, bool onDemand = false)
        {
            try
            {
                if (myTimer == null)
                {
                    myTimer = new System.Timers.Timer();
                    myTimer.Elapsed += new ElapsedEventHandler(myTimer_Elapsed);
                }

                lastTimerTime = System.DateTime.Now.AddMilliseconds(interval);
                if (interval < 500)
                    interval = 500;
                myTimer.Interval = interval;
                if (onDemand)
                {
                    myTimer.Start();
                }
                else if (statusData.StatusCode == StatusCodeValue.Waiting ||
                    (int)statusData.StatusCode == -99 ||
                    statusData.StatusCode == StatusCodeValue.WaitingOnDependency ||
                    statusData.StatusCode == StatusCodeValue.Hold ||
                    statusData.StatusCode == StatusCodeValue.Retry ||
                    (statusData.StatusCode == StatusCodeValue.Running && statusData.ObjectType.ToLower() == ObjectTypes.Step.ToString().ToLower()))
                {
                    myTimer.Start();
                }
                else if (statusData.ObjectType.ToLower() == "job")
                {
                    myTimer.Start();
                }
            }
            catch (Exception ex)
            {
                this.UnexpectedError(ex, true, true, "CurrentObject.SetTimer");
            }
        }

        /// <summary>
        /// Checks for run early.
        /// </summary>
        /// <returns></returns>
        protected bool CheckEarly()
        {
            bool returnValue = false;
            try
            {
                if (sd == null)
                {
                    returnValue = false;
                }
                else if (statusData.StatusCode == StatusCodeValue.WaitingOnDependency)
                {
                    returnValue = false;
                }
                else if (onDemand)
                {
                    returnValue = false;
                }
                else if (sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes)
                {
                    DateTime present = System.DateTime.Now;
                    TimeSpan time = present.TimeOfDay;
                    returnValue = time.CompareTo(sd.StartTime.TimeOfDay) < 0;
                }
                else if (sd.RunBetween == ScheduleRecurringOptions.RunAllTime && sd.FromTime == ScheduleRecurringTime.StartTime)
                {
                    DateTime present = System.DateTime.Now;
                    if (present.CompareTo(statusData.NextDateTime) < 0 && 
                        (present.Hour != statusData.NextDateTime.Hour || present.Minute != statusData.NextDateTime.Minute))
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                else if (sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
                {
                    foreach (DictionaryEntry de in sd.SpecificTimes)
                    {
                        SpecificTimeData std = (SpecificTimeData)de.Value;
                        if (System.DateTime.Now.Hour == std.SpecificTime.Hour && System.DateTime.Now.Minute == std.SpecificTime.Minute)
                        {
                            break;
                        }
                        if (lastTimerTime.CompareTo(DateTime.MinValue) == 0 || lastTimerTime.CompareTo(std.SpecificTime) < 0)
                        {
                            DateTime present = System.DateTime.Now;
                            TimeSpan time = present.TimeOfDay;
                            returnValue = time.CompareTo(std.SpecificTime.TimeOfDay) < 0;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyTrace.WriteErrorEx("Exception occurred in CheckEarly: " + ex.Message, ex);
                return false;
            }
            return returnValue;
        }

        /// <summary>
        /// Sets events for SetFileWatch method.
        /// </summary>
        private void SetEvents()
        {
            try
            {
                if (dd.FileChanged)
                {
                    fsw.NotifyFilter = dd.DirFilter;
                }
                if (dd.FileChanged)
                {
                    fsw.Changed += new FileSystemEventHandler(FileSystemWatcher_Changed);
                }
                if (dd.FileCreated)
                {
                    fsw.Created += new FileSystemEventHandler(FileSystemWatcher_Created);
                }
                if (dd.FileDeleted)
                {
                    fsw.Deleted += new FileSystemEventHandler(FileSystemWatcher_Deleted);
                }
                if (dd.FileRenamed)
                {
                    fsw.Renamed += new RenamedEventHandler(FileSystemWatcher_Renamed);
                }
            }
            catch (Exception ex)
            {
                this.UnexpectedError(ex, true, true, "CurrentObject.SetEvents");
            }
        }

        /// <summary>
        /// Sets the File watches set on the op from the OperationData.
        /// </summary>
        protected void SetFileWatch()
        {
            try
            {
				string path = EsManager.ApplyParameters(od, stepData, jobData, dd.DirName);
                string filter = EsManager.ApplyParameters(od, stepData, jobData, dd.FileName);
                if (path.Trim().Length == 0 && filter.Trim().Length == 0)
                {
                    MyTrace.WriteLineError("The folder and filename for a file watch cannot both be 0 length.");
                    return;
                }

                if (fsw == null)
                {
                    fsw = new FileSystemWatcher(path, filter);
                }
                fsw.IncludeSubdirectories = dd.CheckSubDirs;
                if (Enum.IsDefined(typeof(NotifyFilters), dd.DirFilter))
                {
                    fsw.NotifyFilter = dd.DirFilter;
                }

                SetEvents();

                fsw.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                this.UnexpectedError(ex, true, true, "CurrentObject.SetFileWatch");
            }
        }

        /// <summary>
        /// Reset schedule.
        /// </summary>
        /// <param name="scheduleData">The new ScheduleData object.</param>
        /// <param name="timeChanged">Whether the time was changed or not.</param>
        /// <returns></returns>
        internal bool ResetSchedule(ScheduleData scheduleData, bool timeChanged)
        {
            if (sd.Status == 1) //If schedule is inactive...
            {
                return false;   //Schedule will not be updated.
            }

            if (scheduleData.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
            {
                sd = scheduleData;
                lastSpecificTime = DateTime.MinValue;
                TimeSpan temp = GetSpecificTime();
                if (temp.TotalMilliseconds > 0)
                {
                    return true;
                }
                return false;
            }

            if ((scheduleData.NextRunDate.Date.CompareTo(DateTime.Now.Date) == 0 &&
                (scheduleData.StartTime.TimeOfDay.CompareTo(sd.StartTime.TimeOfDay) != 0 ||
                scheduleData.EndTime.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) != 0 ||
                scheduleData.FreqMinutes != sd.FreqMinutes)) ||
                timeChanged)
            {
                sd = scheduleData;
                if ((sd.FromTime == ScheduleRecurringTime.StartTime && sd.RunBetween == ScheduleRecurringOptions.RunAllTime) ||
                    sd.RunBetween == ScheduleRecurringOptions.RunUserDefinedOnce)
                {
                    return true;
                }

                if (sd.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) < 0 && myTimer != null && myTimer.Enabled == true)
                {
                    return false;
                }

                if (myTimer != null)
                {
                    MyTrace.WriteLineInfo("Timer set to false:  ResetSchedule.");
                    myTimer.Enabled = false;
                }
                sd = scheduleData;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the parallel operation status based on what current operation is executing in it.
        /// </summary>
        /// <param name="od">The operation data for the current operation.</param>
        /// <param name="stepData">The step data for the current step.</param>
        /// <param name="jobData">The job data for the current job.</param>
        /// <param name="status">The status code.</param>
        /// <param name="statusText">The status text.</param>
        /// <param name="stepSequence">The step sequence for the operation.</param>
        protected static void UpdateParallel(OperationData od, StepData stepData, JobData jobData, StatusCodeValue status, string statusText, int stepSequence)
        {
            if ((stepData == null || !stepData.ParallelMode) || stepData == null)
            {
                return;
            }
            StepObject so = null;
            if (jobData != null)
            {
                JobObject jo = (JobObject)JobsManager.currentJobs[jobData.AppName + jobData.Name];
                if (jo != null)
                {
                    so = jo.CurrentStepObject;
                }
            }
            else
            {
                so = (StepObject)StepsManager.currentSteps[stepData.AppName + stepData.Name];
            }
            if (so != null)
            {
                Parallel thisParallel = (Parallel)so.parallelList[so.GetParallelListKey(stepData.AppName, od.Name, stepSequence)];
                if (thisParallel != null)
                {
                    if ((int)status == -99)
                    {
                        thisParallel.StatusCode = (StatusCodeValue)(-99);
                    }
                    else
                    {
                        thisParallel.StatusCode = status;
                    }
                    thisParallel.StatusText = statusText.Length == 0 ? status.ToString() : statusText;
                    so.UpdateParallelStatus(status, od.Name);

                }
            }
        }

        /// <summary>
        /// Updates status including retry/restart.
        /// </summary>
        /// <param name="currentComputer">The current computer name.</param>
        /// <param name="od">The operation data for the operation.</param>
        /// <param name="sd">The step data for the step.</param>
        /// <param name="jd">The job data for the job.</param>
        /// <param name="statusCodeValue">The status code for the current object.</param>
        /// <param name="statusText">The status text.</param>
        /// <param name="statusData">The status data.</param>
        /// <param name="stepSequence">The step sequence.</param>
        internal static void UpdateStatusEx(string currentComputer, OperationData od, StepData sd, JobData jd, StatusCodeValue statusCodeValue, string statusText, StatusData statusData, int stepSequence)
        {
            int retryTry = 0;
            do
            {
                try
                {
                    if (sd != null && sd.ParallelMode)
                    {
                        CurrentObject.UpdateParallel(od, sd, jd, statusCodeValue, statusText, stepSequence);
                    }
                    else
                    {
                        CurrentObject.UpdateStatus(currentComputer, od, sd, jd, statusCodeValue, statusText, statusData);
                    }
                    return;
                }
                catch (Exception ex)
                {
                    if (retryTry > 4)
                    {
                        MyTrace.WriteLineError(ex.Message);
                        break;
                    }
                }
                retryTry++;
            }
            while (retryTry < 5);
        }

        /// <summary>
        /// Updates status including retry/restart.
        /// </summary>
        /// <param name="currentComputer">The current computer name.</param>
        /// <param name="od">The current OperationData object.</param>
        /// <param name="sd">The current StepData object.</param>
        /// <param name="jd">The current JobData object.</param>
        /// <param name="statusCodeValue">The status code.</param>
        /// <param name="statusText">The status text.</param>
        /// <param name="statusData">The current StatusData object.</param>
        internal static void UpdateStatus(string currentComputer, OperationData od, StepData sd, JobData jd, StatusCodeValue statusCodeValue, string statusText, StatusData statusData)
        {
            using (LockTokenOn lto = new SyncLockOn(typeLockObject, "CurrentObject", EsManager.DefaultLockObjectTimeout).Lock())
            {
                try
                {
                    if (statusData != null)
                    {
                        StepOperationData sod = null;
                        StringBuilder sb = new StringBuilder();

                        if (jd != null && sd != null && od != null)
                        {
                            sb.Append("Step=").Append(sd.Name).Append(", Operation=").Append(od.Name).Append(": ");
                        }
                        else if (sd != null && od != null && !sd.ParallelMode)
                        {
                            sb.Append("Operation=").Append(od.Name).Append(": ");
                        }

                        if (statusText.EndsWith("."))
                        {
                            sb.Append(statusText);
                        }
                        else if (statusText.Trim().Length > 0)
                        {
                            sb.Append(statusText).Append(".");
                        }

                        if (jd != null)
                        {
                            JobStepData jstd = null;
                            if (jd.RestartStepSeqNbr == jd.JobSteps.Count)
                            {
                                jstd = (JobStepData)jd.JobSteps.GetByIndex(jd.RestartStepSeqNbr - 1);
                            }
                            else if (jd.RestartStepSeqNbr > -1)
                            {
                                jstd = (JobStepData)jd.JobSteps.GetByIndex(jd.RestartStepSeqNbr);
                            }

                            string opName = null;
                            if (sd != null)
                            {
                                if (sd.RestartOperationSeqNbr > -1)
                                {
                                    if (sd.RestartOperationSeqNbr == sd.StepOperations.Count)
                                    {
                                        sod = ((StepOperationData)(sd.StepOperations.GetByIndex((sd.RestartOperationSeqNbr - 1))));
                                    }
                                    else
                                    {
                                        sod = ((StepOperationData)(sd.StepOperations.GetByIndex((sd.RestartOperationSeqNbr - 0))));
                                    }
                                }
                                if (sod == null)
                                {
                                    opName = od.Name;
                                }
                                else
                                {
                                    opName = sod.OperationName;
                                }
                            }
                            else
                            {
                                opName = "";
                            }
                            CurrentObject.UpdateStatus(jd.AppName, currentComputer, opName, jd.ComputerGroup, jd.Name, ObjectTypes.Job.ToString(), jd.Name, (jstd == null) ? "" : jstd.StepName, statusCodeValue, sb.ToString(), statusData, CurrentObject.GetComputer(od, currentComputer));
                        }
                        else if (sd != null)
                        {
                            sod = (StepOperationData)(sd.StepOperations.GetByIndex(((sd.RestartOperationSeqNbr == -1) ? 0 : sd.RestartOperationSeqNbr)));
                            CurrentObject.UpdateStatus(sd.AppName, currentComputer, sod.OperationName, sd.ComputerGroup, sd.Name, ObjectTypes.Step.ToString(), "", sd.Name, statusCodeValue, sb.ToString(), statusData, CurrentObject.GetComputer(od, currentComputer));
                        }
                        else if (od != null)
                        {
                            CurrentObject.UpdateStatus(od.AppName, currentComputer, od.Name, od.ComputerGroup, od.Name, ObjectTypes.Operation.ToString(), "", "", statusCodeValue, sb.ToString(), statusData, CurrentObject.GetComputer(od, currentComputer));
                        }
                    }
                    else
                    {
                        MyTrace.WriteLineError("Status data is null.");
                    }
                }
                catch (Exception ex)
                {
                    MyTrace.WriteLineErrorEx("Could not update status: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Gets the Status object.
        /// </summary>
        /// <returns>The available status from the server.</returns>
        internal static IStatus GetStatus()
        {
            if (status == null)
            {
                status = (IStatus)Activator.GetObject(typeof(AlneNo.SmartBatch.Facade.IStatus), AlneNo.SmartBatch.Util.Remote.Url("Status"));
            }
            return status;
        }

        internal static void UpdateStartedTime(string appName, string operationName, string stepName, string jobName)
        {
            if (jobName != null && jobName.Length > 0)
            {
                DataServices.JobWriter.UpdateStartedTime(appName, jobName);
            }
            else if (stepName != null && stepName.Length > 0)
            {
                DataServices.StepWriter.UpdateStartedTime(appName, stepName);
            }
            else if (operationName != null && operationName.Length > 0)
            {
                DataServices.OperationWriter.UpdateStartedTime(appName, operationName);
            }
        }

        internal static void UpdateCompletedTime(string appName, string operationName, string stepName, string jobName)
        {
            if (jobName != null && jobName.Length > 0)
            {
                DataServices.JobWriter.UpdateCompletedTime(appName, jobName);
            }
            else if (stepName != null && stepName.Length > 0)
            {
                DataServices.StepWriter.UpdateCompletedTime(appName, stepName);
            }
            else if (operationName != null && operationName.Length > 0)
            {
                DataServices.OperationWriter.UpdateCompletedTime(appName, operationName);
            }
        }

        /// <summary>
        /// Gets the additional information.
        /// </summary>
        /// <param name="appName">The application group name.</param>
        /// <param name="name">The name.</param>
        /// <param name="text">The default text.</param>
        /// <returns></returns>
        private static string GetAdditionalDetail(String appName, String name, String text)
        {
            if (name == null || name == String.Empty)
            {
                return text;
            }

            if (parameters == null)
            {
                parameters = new Params();
            }
            ParamData pd = (ParamData)parameters.Item(appName, String.Format(ParamDetailFormat, name));
            if (pd != null)
            {
                return pd.ParamValue;
            }
            return text;
        }

        /// <summary>
        /// Updates the status.
        /// </summary>
        /// <param name="appName">The application group name.</param>
        /// <param name="currentComputer">The name of the current computer.</param>
        /// <param name="operationName">The name of the operation running.</param>
        /// <param name="computerGroup">The computer group name.</param>
        /// <param name="objectName">The name of the object running.</param>
        /// <param name="objectType">The type of object running.</param>
        /// <param name="jobName">The job name.</param>
        /// <param name="stepName">The step name.</param>
        /// <param name="statusCodeValue">The status code to set the status to.</param>
        /// <param name="statusText">The status text.</param>
        /// <param name="statusData">The status data.</param>
        /// <param name="computer">The computer to perform the operation on.</param>
        internal static void UpdateStatus(String appName, String currentComputer, String operationName, String computerGroup, String objectName, String objectType, String jobName, String stepName, StatusCodeValue statusCodeValue, String statusText, StatusData statusData, String computer)
        {
            try
            {
                if (statusCodeValue == StatusCodeValue.Completed && statusData.StatusCode == StatusCodeValue.Running)
                {
                    return;
                }

                statusData.AppName = appName;
                statusData.Computer = computer;
                statusData.ObjectName = objectName;
                statusData.ObjectType = objectType;
                statusData.OperationName = operationName;
                statusData.StepName = stepName;
                if (statusCodeValue == StatusCodeValue.Running)
                {
                    statusData.OriginalDateTime = System.DateTime.Now;
                }
                statusData.StatusCode = statusCodeValue;
                statusData.StatusDateTime = System.DateTime.Now;
                statusData.StatusDetail = statusText;
                statusData.StepName = "";

                if ((int)statusCodeValue == -99)
                {
                    CurrentObject.GetStatus().RemoveStatusEntry(statusData);
                }
                else if (statusCodeValue != StatusCodeValue.Waiting)
                {
                    CurrentObject.GetStatus().Update(statusData);
                }
                else
                {
                    CurrentObject.GetStatus().UpdateStatus(statusData);
                }
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx(String.Format("Unexpected error occurred in attempt to write status.  AppGroup ({0}), ObjectName ({1}), ObjectType ({2}), StatusCodeValue ({3}),", statusData.AppName, statusData.OperationName, statusData.ObjectType, statusData.StatusCode.ToString()), ex);
            }
        }

        #region Update Handlers ----------------------------------------------

        /// <summary>
        /// Updates the Schedule.
        /// </summary>
        /// <param name="forceUpdate">Force the update.</param>
        protected void UpdateSchedule(bool forceUpdate)
        {
            if (sd == null || sd.SchedName == null || sd.SchedName.Trim().Length == 0)
            {
                return;
            }
            EsManager.UpdateSchedule(sd, forceUpdate, DateTime.MinValue);
        }

        protected void CheckRunOnceSchedule()
        {
            if (sd.RunBetween == ScheduleRecurringOptions.RunOnce)
            {
                EsManager.DeleteSchedule(sd);
            }
        }
        #endregion Update Handlers -------------------------------------------

        #region History Handlers ---------------------------------------------
        /// <summary>
        /// Records history.
        /// </summary>
        private static void AddHistory(HistoryData hd)
        {
            new History().Add(hd);
        }

        /// <summary>
        /// Logs to Event Log as configured.
        /// </summary>
        /// <param name="od">The current OperationData object.</param>
        /// <param name="sd">The current StepData object.</param>
        /// <param name="jd">The current JobData object.</param>
        /// <param name="logOption">The log option configured.</param>
        /// <param name="historyEvents">The history event.</param>
        /// <param name="eventText">The history event text.</param>
        /// <param name="eventId">The event ID to reference.</param>
        private static void LogToEventLog(Guid eventId, OperationData od, StepData sd, JobData jd, LogOption logOption, HistoryEvents historyEvents, string eventText)
        {
            if ((od.Logging & logOption) == logOption && (od.LogTo & LogLocation.WindowsEventLog) == LogLocation.WindowsEventLog)
            {
                string message = new StringBuilder().Append("History Event ID (").Append(eventId.ToString()).Append(") Operation (").Append(od.Name).Append(") Step (").Append(sd == null ? "<none>" : sd.Name).Append(") Job (").Append(jd == null ? "<none>" : jd.Name).Append(") - History event (").Append(Enum.GetName(typeof(HistoryEvents), historyEvents)).Append(") Message:  ").Append(eventText).ToString();
                AlneNo.SmartBatch.Util.MyTrace.WriteEventLog(AlneNo.SmartBatch.Util.MyTrace.ESEventLogSource, message);
            }
        }

        private static HistoryWriter GetCustomHistory()
        {
            if (customHistory == null)
            {
                customHistory = new HistoryWriter();
            }
            return customHistory;
        }

        /// <summary>
        /// Logs to Custom Log as configured.
        /// </summary>
        /// <param name="od">The current OperationData object.</param>
        /// <param name="sd">The current StepData object.</param>
        /// <param name="jd">The current JobData object.</param>
        /// <param name="logOption">The log option configured.</param>
        /// <param name="historyEvents">The history event.</param>
        /// <param name="eventText">The history event text.</param>
        /// <param name="eventId">The event ID to reference.</param>
        private static void LogToCustomLog(Guid eventId, OperationData od, StepData sd, JobData jd, LogOption logOption, HistoryEvents historyEvents, string eventText)
        {
            if ((od.Logging & logOption) == logOption && (od.LogTo & LogLocation.CustomLog) == LogLocation.CustomLog)
            {
                CurrentObject.GetCustomHistory().Write(eventId, od.Name, sd == null ? "<none>" : sd.Name, jd == null ? "<none>" : jd.Name, historyEvents, eventText);
            }
        }

        private static string GetComputer(OperationData od, String currentComputer)
        {
            string result = null;

            if (od != null && od.ComputerGroup != null && od.ComputerGroup.Trim().Length > 0 && od.ComputerGroup.ToLower() != "<local>" && od.ComputerGroup.ToLower() != "<none>" && od.ComputerGroup.ToLower() != currentComputer.ToLower())
            {
                result = od.ComputerGroup.ToUpper() + "." + currentComputer.ToUpper();
            }
            else if (currentComputer.ToLower() != Environment.MachineName.ToLower() && currentComputer.Length > 0)
            {
                result = Environment.MachineName + "." + currentComputer.ToUpper();
            }
            else
            {
                result = Environment.MachineName;
            }
            if (result.EndsWith("."))
            {
                result = result.Substring(0, result.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// Logs history as configured.
        /// </summary>
        /// <param name="od">The current OperationData object.</param>
        /// <param name="sd">The current StepData object.</param>
        /// <param name="jd">The current JobData object.</param>
        /// <param name="currentComputer">The current computer.</param>
        /// <param name="logOption">The log option configured.</param>
        /// <param name="eventText">The history event text.</param>
        /// <param name="eventCode">The event code.</param>
        /// <param name="exitCode">The exit code.</param>
        /// <param name="objectId">The object ID to reference.</param>
        protected static void LogIt(ref OperationData od, ref StepData sd, JobData jd, string currentComputer, LogOption logOption, string eventText, HistoryEvents eventCode, int exitCode, Guid objectId)
        {
            try
            {
                bool addText = false;
                HistoryData hd = null;

                if (od == null)
                {
                    Operations ops = null;
                    if (sd != null)
                    {
                        StepOperationData sod = (StepOperationData)sd.StepOperations.GetByIndex(0);
                        ops = new Operations();
                        od = (OperationData)ops.Item(sd.AppName, sod.OperationName);
                    }
                    else if (jd != null)
                    {
                        JobStepData jsd = (JobStepData)jd.JobSteps.GetByIndex(0);
                        Steps steps = new Steps();
                        sd = (StepData)steps.Item(jd.AppName, jsd.StepName);
                        ops = new Operations();
                        od = (OperationData)ops.Item(jd.AppName, ((StepOperationData)sd.StepOperations.GetByIndex(0)).OperationName);
                    }
                    else
                    {
                        MyTrace.WriteLineError("Unable to log event to the log since the OperationData object is null.");
                        return;
                    }
                }
                StringBuilder sb = new StringBuilder();
                String message = String.Empty;

                if ((od.Logging & logOption) == logOption && (od.LogTo & LogLocation.SmartBatchLog) == LogLocation.SmartBatchLog)
                {
                    hd = new HistoryData(); 
                    hd.ObjectId = objectId;
                    hd.UserName = od.ModUser;

                    if (od != null && od.AppName != null)
                    {
                        hd.AppName = od.AppName;
                        hd.Computer = CurrentObject.GetComputer(od, currentComputer);
                        hd.ObjectName = od.Name;
                        hd.ObjectType = ObjectTypes.Operation.ToString();
                        hd.OperationName = od.Name;
                        hd.OutputFile = EsManager.ApplyParameters(od, sd, jd, od.OutputLogFile);

                        if (eventCode == HistoryEvents.CompletedOperation)
                        {
                            message = GetAdditionalDetail(od.AppName, od.Name, hd.LogEvent);
                            if (message.Length > 0)
                            {
                                addText = true;
                            }
                        }

                        if (eventCode == HistoryEvents.StartedOperation && logOperationText == true)
                            hd.LogEvent = hd.LogEvent + " " + od.OperationText;
                    }

                    if (sd != null)
                    {
                        hd.AppName = sd.AppName;
                        hd.StepName = sd.Name;
                        hd.ObjectType = ObjectTypes.Step.ToString();
                        hd.ObjectName = sd.Name;
                        if (sd.ModUser.Length > 0)
                        {
                            hd.UserName = sd.ModUser;
                        }
                    }

                    if (jd != null)
                    {
                        hd.AppName = jd.AppName;
                        hd.ObjectName = jd.Name;
                        hd.ObjectType = ObjectTypes.Job.ToString();
                        if (jd.ModUser.Length > 0)
                        {
                            hd.UserName = jd.ModUser;
                        }
                    }

                    sb.Append(eventText);

                    if (jd != null && sd != null && od != null)
                    {
                        sb.Append(": Step Name=").Append(sd.Name).Append(od.Name == null ? "" : " Operation Name=").Append(od.Name);
                    }
                    else if (sd != null && od != null)
                    {
                        sb.Append(od.Name == null ? "" : ": Operation Name=").Append(od.Name);
                    }

                    if (hd.LogEvent == string.Empty)
                    {
                        if (addText == false)
                        {
                            hd.LogEvent = sb.Append(message).ToString();
                        }
                        else
                        {
                            hd.LogEvent = sb.Append(" - ").Append(message).ToString();
                        }
                    }

                    hd.LogEventCd = (int)eventCode;
                    hd.ExitCode = exitCode;

                    AddHistory(hd);
                }

                if (hd != null)
                {
                    LogToEventLog(hd.InstanceId, od, sd, jd, logOption, eventCode, eventText);
                }

                if (hd == null)
                {
                    hd = new HistoryData();
                    hd.ObjectId = objectId;
                }
                LogToCustomLog(hd.InstanceId, od, sd, jd, logOption, eventCode, eventText);
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineError(Msg.GetMsg(128, ex.ToString(), "your software vendor"));
            }
        }
        #endregion History Handlers ------------------------------------------

        protected static uint CreateProcess(OperationData od, StepData stepData, JobData jobData, ref string msg, ref IntPtr hProcess, ref IntPtr hThread, ref WinProcess.PROFILEINFO lpProfileInfo, ref IntPtr logonUserHandle, Guid objectId)
        {
            try
            {
#if !OSX
    WinProcess.StartupInfo sInfo = new WinProcess.StartupInfo(); // structure in which process info will sent to
			  sInfo.cb = Marshal.SizeOf(typeof(WinProcess.StartupInfo));
			  WinProcess.ProcessInfo pInfo = new WinProcess.ProcessInfo(); // structure in which process info will be retrived
			  bool isSuccess = false;
			  
			  // setting up the structure to be sent 


			  int idx = od.OperationText.IndexOf(" ");
			  string module = "" ;
			  string command = "" ;

			  if(od.OperationText.StartsWith(quote))
			  {
				  idx = od.OperationText.IndexOf(quote, 1);

				  if(idx <= 0)
				  {
					  msg = "The Operation text is not properly formed.  If the Operation is enclosed in quotes, make sure both the start and end quote exist.  Use the Preview Operation from the Operations Properties window to check your syntax.";
					  return 0;
				  }

					  idx ++;
			  }

			  if(idx> 0)
			  {
				  module = od.OperationText.Substring(0, idx);
				  command = od.OperationText.Substring(idx, od.OperationText.Length - idx);
			  }
			  else
			  {
				  module = od.OperationText;
			  }

			  if(module.StartsWith(quote))
			  {
				  module = module.Substring(1, module.Length - 1);
			  }

			  if(module.EndsWith(quote))
			  {
				  module = module.Substring(0, module.Length - 1);
			  }

			  module = EsManager.ApplyParameters(od, stepData, jobData, module);
			  command = EsManager.ApplyParameters(od, stepData, jobData, command);

			  string userId = od.UserId;
			  string password = Crypto.Decrypt(od.Password);
			  string workingDir = od.WorkingDir.Trim().Length == 0 ? null : od.WorkingDir.Trim();
			  MyTrace.WriteLineInfo("Operation text: " + module);
			  MyTrace.WriteLineInfo("Operation command text: " + command);
			  MyTrace.WriteLineInfo("User ID: " + userId);
			  MyTrace.WriteLineInfo("Working Dir: " + workingDir);
			  if(od.UserId.Trim().Length > 0)
			  {
                  if (od.Interact == true)
				  {
					  sInfo.desktop = "winsta0\\default";
				  }
				  string domain = ".";
				  if(userId.IndexOf("\\") > 0)
				  {
					  string []idArray = userId.Split('\\');
					  domain = idArray[0];
					  userId = idArray[1];
				  }
                

                   if (Environment.OSVersion.Platform == PlatformID.Win32NT
                    && (Environment.OSVersion.Version.Major == 5 || Environment.OSVersion.Version.Major == 6)
                    && (Environment.OSVersion.Version.Minor == 0 || Environment.OSVersion.Version.Minor == 1 || Environment.OSVersion.Version.Minor == 2))
                   {

                       if (EsManager.isLocalSystem == false)
                       {
                           isSuccess = WinProcess.CreateProcessWithLogonW(userId,
                               domain,
                               password,
                               WinProcess.LogonFlags.WithProfile,
                               module,
                               command,
                               Convert.ToInt32(od.Priority),
                               IntPtr.Zero,
                               workingDir,
                               ref sInfo,
                               out pInfo);
                       }
                       else
                       {
                           isSuccess = WinProcess.LogonUser(
                               userId,
                               domain,
                               password,
                               WinProcess.LogonType.LOGON32_LOGON_INTERACTIVE,
                               WinProcess.LogonProvider.LOGON32_PROVIDER_DEFAULT,  // in winmsft docs says use this.
                               out logonUserHandle);
                           bool loadUserProfileRegistry = Convert.ToBoolean(AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("LoadUserProfile", "false"));
                           if (isSuccess && loadUserProfileRegistry == true)
                           {
                               lpProfileInfo.lpUserName = domain + "\\" + userId;
                               lpProfileInfo.dwSize = 32;
                               isSuccess = WinProcess.LoadUserProfile(logonUserHandle, ref lpProfileInfo);
                               if (!isSuccess)
                               {
                                   int lastErr = Marshal.GetLastWin32Error();
                                   System.ComponentModel.Win32Exception win32Ex = new System.ComponentModel.Win32Exception();
                                   MyTrace.WriteLineError(String.Format("LoadUserProfile failed with error code {0} - {1}.", lastErr.ToString(), win32Ex.Message));
                               }
                               else
                               {
                                   MyTrace.WriteInfo("LoadUserProfile successful.");
                               }
                           }
                           if (isSuccess)
                           {
                               isSuccess = WinProcess.CreateProcessAsUser(logonUserHandle,
                                                   module,
                                                   command,
                                                   IntPtr.Zero,
                                                   IntPtr.Zero,
                                                   0,
                                                   System.Convert.ToInt32(od.Priority),
                                                   IntPtr.Zero,
                                                   null,
                                                   ref sInfo,
                                                   out pInfo);
                           }
                       }
                   }
                   else
                   {
                       isSuccess = WinProcess.LogonUser(
                           userId,
                           domain,
                           password,
                           WinProcess.LogonType.LOGON32_LOGON_INTERACTIVE,
                           WinProcess.LogonProvider.LOGON32_PROVIDER_DEFAULT,  // in winmsft docs says use this.
                           out logonUserHandle);
                       bool loadUserProfileRegistry = Convert.ToBoolean(AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("LoadUserProfile", "false"));
                       if (isSuccess && loadUserProfileRegistry == true)
                       {
                           lpProfileInfo.lpUserName = domain + "\\" + userId;
                           lpProfileInfo.dwSize = 32;
                           isSuccess = WinProcess.LoadUserProfile(logonUserHandle, ref lpProfileInfo);
                           if (!isSuccess)
                           {
                               int lastErr = Marshal.GetLastWin32Error();
                               System.ComponentModel.Win32Exception win32Ex = new System.ComponentModel.Win32Exception();
                               MyTrace.WriteLineError(String.Format("LoadUserProfile failed with error code {0} - {1}.", lastErr.ToString(), win32Ex.Message));
                           }
                           else
                           {
                               MyTrace.WriteInfo("LoadUserProfile successful.");
                           }
                       }
                       if (isSuccess)
                       {
                           isSuccess = WinProcess.CreateProcessAsUser(logonUserHandle,
                                               module,
                                               command,
                                               IntPtr.Zero,
                                               IntPtr.Zero,
                                               0,
                                               System.Convert.ToInt32(od.Priority),
                                               IntPtr.Zero,
                                               null,
                                               ref sInfo,
                                               out pInfo);
                       }
                   }
              }
			  else
			  {
				  isSuccess = WinProcess.CreateProcess(null, 
					  od.OperationText,
					  IntPtr.Zero, 
					  IntPtr.Zero, 
					  0, 
					  System.Convert.ToInt32(od.Priority), 
					  IntPtr.Zero, 
					  workingDir, 
					  ref sInfo, 
					  out pInfo);
			  }
			 
			  if (isSuccess)
			  {
				  hProcess = pInfo.hProcess;
				  hThread = pInfo.hThread;
				  return pInfo.dwProcessId;
			  }

			  int errorCode = Marshal.GetLastWin32Error();            
			  System.ComponentModel.Win32Exception pwEx = new System.ComponentModel.Win32Exception();
			  msg = new StringBuilder().Append("Unable to start operation (").Append(od.Name).Append("). ").Append("CreateProcess failed (").Append(errorCode.ToString()).Append(" - ").Append(pwEx.Message).Append(")").ToString();

			  LogIt(ref od, ref stepData, jobData, System.Environment.MachineName, LogOption.LogOnFailure, msg, HistoryEvents.Error, 0, objectId);
			  MyTrace.WriteLineError(Msg.GetMsg(92, "CreateProcess failed", errorCode.ToString(), pwEx.Message));
#endif
              return 0;
           }
            catch (System.ComponentModel.Win32Exception w32Ex)
            {
                LogIt(ref od, ref stepData, jobData, "", LogOption.LogOnFailure, w32Ex.Message, HistoryEvents.Error, 0, objectId);
                MyTrace.WriteLineError(Msg.GetMsg(92, w32Ex.Message, w32Ex.NativeErrorCode.ToString()));
                msg = new StringBuilder().Append("Unable to start operation (").Append(od.Name).Append("). ").Append(w32Ex.Message).ToString();
            }
			catch(Exception ex)
			{
				LogIt(ref od, ref stepData, jobData, "", LogOption.LogOnFailure, ex.Message, HistoryEvents.Error, 0, objectId);
				MyTrace.WriteLineError(Msg.GetMsg(128, ex.ToString(), "your software vendor"));
				msg = new StringBuilder().Append("Unable to start operation (").Append(od.Name).Append("). ").Append(ex.Message).ToString();
			}
			return 0;
		}
		
		protected static System.Diagnostics.Process Invoke(OperationData od, StepData stepData, JobData jobData, ref string msg, ref IntPtr hProcess, ref IntPtr hThread, ref WinProcess.PROFILEINFO lpProfileInfo, ref IntPtr logonUserHandle, Guid objectId)
		{
			using(LockTokenOn lto = new SyncLockOn(typeLockObject, "CurrentObject", EsManager.DefaultLockObjectTimeout).Lock())
			{
				try
				{
                    uint id = CurrentObject.CreateProcess(od, stepData, jobData, ref msg, ref hProcess, ref hThread, ref lpProfileInfo, ref logonUserHandle, objectId);
                    return (id > 0) ? System.Diagnostics.Process.GetProcessById(Convert.ToInt32(id)) : null;
				}
				catch(Exception ex)
				{
					MyTrace.WriteLineInfo("The process has exited.  " + ex.Message + " Name: " + od.Name);
					return null;
				}
			}
		}

		protected string GetFileAsString(string fileName)
		{
			StreamReader sr = null;
			try
			{
				sr=new StreamReader(fileName);
				String text = sr.ReadToEnd();
				return text;
			}
			catch(Exception ex)
			{
				MyTrace.WriteLineError(new StringBuilder().Append("Unable to read file (").Append(fileName).Append("). ").Append(ex.ToString()).ToString());
			}
			finally
			{  
				if(sr!=null)
					sr.Close();
			}
			return "";
		}
	
        protected bool DepedencyTimeOut()
        {
            if (currentDepends == null)
            {
                MyTrace.WriteLineError("Checking for dependency timeout could not occur since the current dependency is null.");
                return false;
            }
            if (currentDepends.TimeoutMinutes == 0)
            {
                return false;
            }
            if (dependencyTime == DateTimeValue.DateTimeMinValue)
            {
                dependencyTime = System.DateTime.Now;
                return false;
            }
            TimeSpan ts = System.DateTime.Now.Subtract(dependencyTime);
            if (ts.TotalMinutes >= currentDepends.TimeoutMinutes
                && !this.dependencyNotifyTimeout)
            {
                LogIt( ref od, ref stepData, jobData, currentComputer, LogOption.LogOnFailure, new StringBuilder().Append("Dependency (").Append(currentDepends.Name).Append(") timeout").ToString(), HistoryEvents.DependencyTimeout, 0, this.objectId);
                return true;
            }
            return false;
        }

        private SortedList GetDependencyList(string appName, string objectType, string objectName)
        {
            Facade.Dependency dFacade = new Facade.Dependency();
            dependList = dFacade.ObjectList(appName, objectType, objectName);
            return dependList;
        }

        private bool CheckCondition(DependencyData dd, DateTime dt1, DateTime dt2)
        {
            switch(dd.Condition)
            {
                case DependencyFileCondition.Equal: 
                    if(dt1.CompareTo(dt2) == 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.NotEqual: 
                    if(dt1.CompareTo(dt2) != 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.LessThan: 
                    if(dt1.CompareTo(dt2) < 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.GreaterThan: 
                    if(dt1.CompareTo(dt2) > 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.LessOrEqual: 
                    if(dt1.CompareTo(dt2) <= 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.GreaterOrEqual: 
                    if(dt1.CompareTo(dt2) >= 0)
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        private bool CheckCondition(DependencyData dd, int value1, int value2)
        {
            switch(dd.Condition)
            {
                case DependencyFileCondition.Equal: 
                    if(value1 == value2)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.NotEqual: 
                    if(value1 != value2)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.LessThan: 
                    if(value1 < value2)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.GreaterThan: 
                    if(value1 > value2)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.LessOrEqual: 
                    if(value1 <= value2)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.GreaterOrEqual: 
                    if(value1 >= value2)
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        private bool CheckCondition(DependencyData dd, System.String value1, String value2)
        {
            switch(dd.Condition)
            {
                case DependencyFileCondition.Equal: 
                    if(value1.CompareTo(value2) == 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.NotEqual:
                    if(value1.CompareTo(value2) != 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.LessThan: 
                    if(value1.CompareTo(value2) < 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.GreaterThan: 
                    if(value1.CompareTo(value2) > 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.LessOrEqual: 
                    if(value1.CompareTo(value2) <= 0)
                    {
                        return true;
                    }
                    break;
                case DependencyFileCondition.GreaterOrEqual: 
                    if(value1.CompareTo(value2) >= 0)
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }

        protected int MyMatch(String text, String expression, RegexOptions options)
		{
			Regex re = new Regex(expression, options);
			
			return re.Matches(text).Count;
		}

        private bool FileExists(DependencyData dd, ref string fileName)
        {
            if (dependsActualFilename.Length > 0)
            {
                dependsActualFilename = String.Empty;
            }
            if (!dd.FileUseRegEx)
            {
                if (new System.IO.FileInfo(fileName).Exists)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            int dirSlashLoc = fileName.LastIndexOf("\\");

            if (dirSlashLoc < 0)
            {
                dirSlashLoc = 0;
            }
            string dir = fileName.Substring(0,dirSlashLoc);
            string thisFileName = fileName.Substring(fileName.LastIndexOf("\\") + 1);

            string[] fileNames = System.IO.Directory.GetFiles(dir);

            for(int counter = 0; counter < fileNames.Length; counter++)
            {
                if(System.Convert.ToBoolean(MyMatch(fileNames[counter].Substring(fileNames[counter].LastIndexOf("\\") + 1), thisFileName, RegexOptions.IgnoreCase)))
                {
                    fileName = fileNames[counter];
                    dependsActualFilename = fileNames[counter];
                    return true;
                }
            }
            return false;
        }

        private bool CompareDependsDate(DateTime dt, int minutes)
        {
            if(Math.Abs(dt.Subtract(System.DateTime.Now).TotalMinutes) <= minutes)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool IsObjectToObjectDependent(DependencyData dd)
        {
            try
            {
                if (dd.CompObjectType == ObjectTypes.Operation.ToString())
                {
                    AlneNo.SmartBatch.Facade.Operations o = new AlneNo.SmartBatch.Facade.Operations();
                    OperationData dependsOnOp = (OperationData)o.Item(dd.AppName, dd.CompObjectName);
                    return CompareDependsDate(dependsOnOp.CompletedDateTime, dd.ObjectToObjectCompMinutes);
                }
                else if (dd.CompObjectType == ObjectTypes.Step.ToString())
                {
                    Steps s = new Steps();
                    StepData dependsOnStep = (StepData)s.Item(dd.AppName, dd.CompObjectName);
                    return CompareDependsDate(dependsOnStep.CompletedDateTime, dd.ObjectToObjectCompMinutes);
                }
                else if (dd.CompObjectType == ObjectTypes.Job.ToString())
                {
                    Facade.Jobs j = new Facade.Jobs();
                    JobData dependsOnJob = (JobData)j.Item(dd.AppName, dd.CompObjectName);
                    if (dependsOnJob == null)
                    {
                        MyTrace.WriteLineError("dependsOnJob is null");
                    }
                    return CompareDependsDate(dependsOnJob.CompletedDateTime, dd.ObjectToObjectCompMinutes);
                }
                StringBuilder sb = new StringBuilder().Append("The dependency data for AppGroup (").Append(dd.AppName).Append(") and dependency name (").Append(dd.Name).Append(") does not contain complection on information.");
                MyTrace.WriteLineError(sb.ToString());
                statusData.StatusDetail = sb.ToString();
                return true;
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
            return true;
        }

        private bool IsFileDependent(DependencyData dd)
        {
            bool bModified = false;
            string fileName = EsManager.ApplyParameters(od, stepData, jobData, dd.FileName);
            string paramName = EsManager.ApplyParameters(od, stepData, jobData, dd.ParamName);
            if (FileExists(dd, ref fileName))
            {
                if (dd.FileAttribute == FileSetting.SizeEof)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
                    bModified = CheckCondition(dd, System.Convert.ToInt32(fi.Length), System.Convert.ToInt32(paramName));
                }
                else if (dd.FileAttribute == FileSetting.DateTime)
                {
                    DateTime dtLastAccessTime = System.IO.File.GetLastWriteTime(fileName);
                    DateTime ddAccessDate = System.Convert.ToDateTime(EsManager.ApplyParameters(od, stepData, jobData, paramName));
                    bModified = CheckCondition(dd, dtLastAccessTime, ddAccessDate);
                }
            }
            else
            {
                if (dd.Condition == DependencyFileCondition.LessThan &&
                    dd.FileAttribute == FileSetting.SizeEof &&
                    EsManager.ApplyParameters(od, stepData, jobData, paramName).Trim() == "0")
                {
                    return false;
                }
            }

            if (!bModified)
            {
                return true;
            }

            if (dd.FileString == null || dd.FileString.Length == 0)
            {
                return false;
            }

            string sFileContents = GetFileAsString(fileName);
            if (sFileContents == null || sFileContents.Length == 0)
            {
                return true;
            }

            int match = 0;
            string matchToString = EsManager.ApplyParameters(od, stepData, jobData, dd.FileString);

            if (dd.SearchSpec)
            {
                match = MyMatch(sFileContents, matchToString, RegexOptions.None);
            }
            else
            {
                match = MyMatch(sFileContents, matchToString, RegexOptions.IgnoreCase);
            }

            if (match == 0)
            {
                return true;
            }
            return false;
        }

        private bool IsCustomDependent(DependencyData dd)
        {
            return false;
        }

        protected void UpdateStatusForDepends(string currentComputer, OperationData od, StepData stepData, JobData jobData, StatusCodeValue statusCode, string msg, StatusData statusData)
        {
            if (stepData != null && stepData.ParallelMode)
            {
                CurrentObject.UpdateParallel(od, stepData, jobData, statusCode, msg, this.stepSequence);
                statusData.StatusDetail = String.Empty;
            }
            else
            {
                UpdateStatus(currentComputer, od, stepData, jobData, statusCode, msg, statusData);
            }
        }

        protected virtual bool IsDependent(String appName, String objectType, String objectName, String paramGroup, Boolean runInStep, Boolean runInJob, ref String dependsName)
        {
            bool isDependent = false;
            string waitDependencyText = String.Empty;
            try
            {
                SortedList depList = GetDependencyList(appName, objectType, objectName);

                if (dependList == null || dependList.Count == 0)
                {
                    return false;
                }

                using (LockTokenOn lto = new SyncLockOn(dependList.SyncRoot, "CurrentObject", Database.DefaultLockObjectTimeout).Lock())
                {
                    foreach (DictionaryEntry de in dependList)
                    {
                        currentDepends = (DependencyData)de.Value;
                        if (currentDepends.Enabled == true && currentDepends.DependencyType != DependencyTypes.FileWatch)
                        {
                            dependsName = currentDepends.Name;
                            if (currentDepends.DependencyType == DependencyTypes.ObjectToObject && IsObjectToObjectDependent(currentDepends))
                            {
                                isDependent = true;
                                break;
                            }
                            else if (isDependent != true && currentDepends.DependencyType == DependencyTypes.FileExistence && currentDepends.FileName != null && currentDepends.FileName.Length > 0 && IsFileDependent(currentDepends))
                            {
                                isDependent = true;
                                break;
                            }
                            else if (isDependent != true && currentDepends.DependencyType == DependencyTypes.Custom && currentDepends.DotNetAssembly != null && currentDepends.DotNetAssembly.Length > 0 && IsCustomDependent(currentDepends))
                            {
                                isDependent = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.UnexpectedError(ex, false, false, "CurrentObject.IsDependent");
                waitDependencyText = ex.Message;
                isDependent = true;
            }

            try
            {
                if (isDependent)
                {
                    if (od == null || String.IsNullOrEmpty(od.Name))
                    {
                        if (stepData == null || String.IsNullOrEmpty(stepData.Name))
                        {
                            JobStepData jobStep = (JobStepData)jobData.JobSteps.GetByIndex(0);
                            Steps steps = new Steps();
                            stepData = (StepData)steps.Item(jobData.AppName, jobStep.StepName);
                            StepOperationData stepOp = (StepOperationData)stepData.StepOperations.GetByIndex(0);
                            Operations ops = new Operations();
                            od = (OperationData)ops.Item(jobData.AppName, stepOp.OperationName);
                        }
                        else
                        {
                            StepOperationData stepOp = (StepOperationData)stepData.StepOperations.GetByIndex(0);
                            Operations ops = new Operations();
                            od = (OperationData)ops.Item(stepData.AppName, stepOp.OperationName);
                        }
                    }

                    if (DepedencyTimeOut())
                    {
                        String msg = null;
                        if (currentDepends.ContinueAfterTimeout)
                        {
                            this.dependsContinue = true;
                            msg = "Dependency timeout occurred on dependency (" + currentDepends.Name + ").  Continuing to wait for dependency. " + waitDependencyText;
                            statusData.DependencyName = currentDepends.Name;
                            UpdateStatusForDepends(currentComputer, od, stepData, jobData, StatusCodeValue.WaitingOnDependency, msg, statusData);
                        }
                        else
                        {
                            this.dependsContinue = false;
                            msg = "Dependency timeout occurred on dependency (" + currentDepends.Name + "). " + waitDependencyText;
                            UpdateStatusForDepends(currentComputer, od, stepData, jobData, StatusCodeValue.Error, msg, statusData);
                        }
                        if (this.dependencyNotifyTimeout == false)
                        {
                            LogIt( ref od, ref stepData, jobData, currentComputer, LogOption.LogOnFailure, msg, HistoryEvents.DependencyTimeout, 0, objectId);
                            NotifyFailure(od, stepData, jobData, runInStep, runInJob, msg, currentComputer);
                        }
                        this.dependencyNotifyTimeout = true;
                    }
                    else
                    {
                        this.statusData.DependencyName = currentDepends.Name;
                        UpdateStatusForDepends(currentComputer, od, stepData, jobData, StatusCodeValue.WaitingOnDependency, new StringBuilder().Append("Waiting on dependency (").Append(currentDepends.Name).Append("). ").Append(waitDependencyText).ToString(), statusData);
                    }
                }
                return isDependent;
            }
            catch (Exception ex)
            {
                this.UnexpectedError(ex, false, false, "CurrentObject.IsDependent");
                return
                    true;
            }
        }
        /// <summary>
        /// Notifies the Notification system alert component.
        /// </summary>
        /// <param name="msg">The message to send.</param>
        /// <param name="od">An OperationData object that represents the Operation being executed.</param>
        /// <param name="sd">A StepData object that represents the Step being executed.</param>
        /// <param name="jd">A JobData object that represents the Job being executed.</param>
        /// <param name="runInJob">A bool indicating whether the step was run in a Job.</param>
        /// <param name="runInStep">A bool indicating whether the operation was run in a step.</param>
        internal static void NotifySystemLists(string msg, OperationData od, StepData sd, JobData jd, bool runInJob, bool runInStep)
        {
            Alerts alerts = new Alerts();
            SortedList al = alerts.Items(od != null ? od.AppName : (sd != null ? sd.AppName : jd.AppName));
            if (al == null || al.Count == 0)
            {
                MyTrace.WriteLineInfo("No System Alert List is configured.");
                return;
            }
            using (LockTokenOn lto = new SyncLockOn(al.SyncRoot, "CurrentObject", Database.DefaultLockObjectTimeout).Lock())
            {
                foreach (DictionaryEntry de in al)
                {
                    AlertData ad = (AlertData)de.Value;
                    if (ad.SystemList)
                    {
                        NotifyData nd = new NotifyData();
                        if (od != null)
                        {
                            nd.AppName = od.AppName;
                            nd.OperationName = od.Name;
                        }
                        else
                        {
                            nd.AppName = ad.AppName;
                            nd.OperationName = "Unknown";
                        }
                        nd.DateTime = System.DateTime.Now;
                        nd.AlertListName = ad.Name;
                        if (sd != null && (runInStep || runInJob))
                        {
                            nd.StepName = sd.Name;
                        }
                        if (runInJob)
                        {
                            nd.JobName = jd.Name;
                        }

                        if (nd == null)
                        {
                            return;
                        }
                        nd.Type = NotificationType.Failed;
                        msg = msg.Replace("'", "");
                        if (msg.Length > 1024)
                        {
                            msg = msg.Substring(0, 1024);
                        }
                        nd.MessageAlpha = Msg.GetMsg(176, msg);
                        GetNotify().Add(nd);
                    }
                }
            } //end lock the alert name array list when enumerating
        }

        private static void PopulateNotifyData(NotifyData nd, OperationData od, StepData stepData, JobData jobData, Boolean runInStep, Boolean runInJob)
        {
            nd.AppName = od.AppName;
            nd.DateTime = System.DateTime.Now;
            nd.OperationName = od.Name;

            if (runInStep || runInJob)
            {
                nd.StepName = stepData.Name;
            }
            if (runInJob)
            {
                nd.JobName = jobData.Name;
            }
        }

        private static NotifyData NotifySetup(OperationData od, StepData stepData, JobData jobData, Boolean runInStep, Boolean runInJob)
        {
            if (od.NotifyOn == 0)
            {
                return null;
            }

            NotifyData _nd = new NotifyData();

            PopulateNotifyData(_nd, od, stepData, jobData, runInStep, runInJob);

            return _nd;
        }

        internal static INotifications GetNotify()
        {
            if (notify == null)
            {
                notify = (INotifications)System.Activator.GetObject(typeof(AlneNo.SmartBatch.Facade.INotifications), AlneNo.SmartBatch.Util.Remote.Url("Notifications"));
            }
            return notify;
        }

        internal static void NotifyStart(OperationData od, StepData stepData, JobData jobData, Boolean runInStep, Boolean runInJob, String computer)
        {
            if (od.NotifyOn == 0)
            {
                return;
            }

            if (od.AlertNameStart.Length == 0 || od.AlertNameStart == "<none>")
            {
                return;
            }

            if ((od.NotifyOn & NotifyOption.NotifyOnStart) != NotifyOption.NotifyOnStart)
            {
                return;
            }

            using (LockTokenOn lto = new SyncLockOn(typeLockObject, "CurrentObject", EsManager.DefaultLockObjectTimeout).Lock())
            {
                NotifyData _nd = CurrentObject.NotifySetup(od, stepData, jobData, runInStep, runInJob);
                if (_nd == null)
                {
                    return;
                }

                _nd.AlertListName = od.AlertNameStart;
                                              
                _nd.Type = NotificationType.Started;

                if (od.AttachLogFileStart)
                {
                    _nd.FileName = od.OutputLogFile;
                }
                else
                {
                    _nd.FileName = String.Empty;
                }

                _nd.AttachFileName = od.AttachFileStart;
                _nd.ComputerName = computer;

                if (od.AlertNameStart != null && od.AlertNameStart != "<none>" && (od.NotifyOn & NotifyOption.NotifyOnStart) == NotifyOption.NotifyOnStart)
                {
                    Notifications notifications = new Notifications();
                    _nd.MessageAlpha = Msg.GetMsg(113, System.DateTime.Now.ToString("G"), CurrentObject.GetComputer(od, computer));

                    if (od.MsgStart != null)
                    {
                        _nd.Additional = EsManager.ApplyParameters(od, stepData, jobData, od.MsgStart);
                    }
                    GetNotify().Add(_nd);
                }
            }
        }

        internal static void NotifySuccess(OperationData od, StepData stepData, JobData jobData, Boolean runInStep, Boolean runInJob, String computer)
        {
            if (od.NotifyOn == 0)
            {
                return;
            }

            if (od.AlertNameSuccess.Length == 0 || od.AlertNameSuccess == "<none>")
            {
                return;
            }

            if ((od.NotifyOn & NotifyOption.NotifyOnSuccess) != NotifyOption.NotifyOnSuccess)
            {
                return;
            }

            using (LockTokenOn lto = new SyncLockOn(typeLockObject, "CurrentObject", EsManager.DefaultLockObjectTimeout).Lock())
            {
                NotifyData _nd = CurrentObject.NotifySetup(od, stepData, jobData, runInStep, runInJob);
                if (_nd == null)
                {
                    return;
                }

                _nd.AlertListName = od.AlertNameSuccess;

                _nd.Type = NotificationType.Completed;

                if (od.AttachLogFileSuccess)
                {
                    _nd.FileName = od.OutputLogFile;
                }
                else
                {
                    _nd.FileName = String.Empty;
                }

                _nd.AttachFileName = od.AttachFileSuccess;
                _nd.ComputerName = computer;

                if (od.AlertNameSuccess != null && od.AlertNameSuccess != "<none>" && (od.NotifyOn & NotifyOption.NotifyOnSuccess) == NotifyOption.NotifyOnSuccess)
                {
                    Notifications notifications = new Notifications();
                    _nd.MessageAlpha = Msg.GetMsg(77, System.DateTime.Now.ToString("G"), CurrentObject.GetComputer(od, computer));
                    if (od.MsgSuccess != null)
                    {
                        _nd.Additional = EsManager.ApplyParameters(od, stepData, jobData, od.MsgSuccess);
                    }
                    GetNotify().Add(_nd);
                }
            }
        }

        internal static void NotifyFailure(OperationData od, StepData stepData, JobData jobData, Boolean runInStep, Boolean runInJob, string failureReason, String computer)
        {
            if (od.NotifyOn == 0)
            {
                return;
            }

            if (od.AlertNameFailure.Length == 0 || od.AlertNameFailure == "<none>")
            {
                return;
            }

            if ((od.NotifyOn & NotifyOption.NotifyOnFailure) != NotifyOption.NotifyOnFailure)
            {
                return;
            }
            using (LockTokenOn lto = new SyncLockOn(typeLockObject, "CurrentObject", EsManager.DefaultLockObjectTimeout).Lock())
            {
                NotifyData _nd = CurrentObject.NotifySetup(od, stepData, jobData, runInStep, runInJob);
                if (_nd == null)
                {
                    return;
                }

                 _nd.AlertListName = od.AlertNameFailure;

                _nd.Type = NotificationType.Failed;

                if (od.AttachLogFileFailure)
                {
                    _nd.FileName = od.OutputLogFile;
                }
                else
                {
                    _nd.FileName = String.Empty;
                }

                _nd.AttachFileName = od.AttachFileFailure;
                _nd.ComputerName = computer;
 
                if (od.AlertNameFailure != null && od.AlertNameFailure.Length != 0 && od.AlertNameFailure != "<none>" && (od.NotifyOn & NotifyOption.NotifyOnFailure) == NotifyOption.NotifyOnFailure)
                {
                    _nd.MessageAlpha = Msg.GetMsg(78, System.DateTime.Now.ToString("G"), failureReason, CurrentObject.GetComputer(od, computer));
                    if (od.MsgFailure != null)
                    {
                        _nd.Additional = EsManager.ApplyParameters(od, stepData, jobData, od.MsgFailure);
                    }
                    GetNotify().Add(_nd);
                }
            }
        }

        protected TimeSpan NextStartTime(DateTime now)
		{
            TimeSpan ts = System.TimeSpan.MinValue;
            
            try
            {
                int delayFrequency = 0;
                DateTime dtBest;
                Int32 howMuchMin = (sd.FreqInterval == 0) ? 1 : sd.FreqMinutes;
                if (howMuchMin == 0)
                {
                    delayFrequency = minDelay;
                }

                if (sd.StartTime.TimeOfDay.CompareTo(System.DateTime.Now.TimeOfDay) < 0)
                {
                    if (sd.RunBetween == ScheduleRecurringOptions.RunAllTime &&
                        sd.FromTime == ScheduleRecurringTime.StartTime)
                    {
                        dtBest = (startTime.CompareTo(DateTime.MinValue) == 0) ? GetDateTimeNowNoSeconds(System.DateTime.Now) : GetDateTimeNowNoSeconds(startTime);
                    }
                    else
                    {
                        dtBest = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day, sd.StartTime.Hour, sd.StartTime.Minute, 0, 0);
                    }
                }
                else
                {
                    dtBest = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day, sd.StartTime.Hour, sd.StartTime.Minute, 0, 0);
                }

                do
                {
                    dtBest = dtBest.Add(new TimeSpan(0, 0, howMuchMin, delayFrequency, 0));
                }
                while (dtBest.CompareTo(now) <= 0);
                ts = dtBest.Subtract(now);

                statusData.NextDateTime = dtBest;
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineError(ex.Message);
            }

            return ts;
        }

        internal DateTime GetDateTimeNowNoSeconds(DateTime now)
        {
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
        }

        /// <summary>
        /// Calculate next time for running a timed wait.
        /// </summary>
        /// <param name="now">Current time.</param>
        /// <returns>Next time millisecond time interval.</returns>
        protected virtual Int64 CalcNextTime(DateTime now)
		{
			Int64 ret = -1;

            if (sd == null)
            {
                return ret;
            }

            TimeSpan tsReturn = new System.TimeSpan(0, 0, sd.FreqMinutes, 0, 0);
            Int32 delayMin = 0;
            if (sd.FromTime == ScheduleRecurringTime.CompletionTime)
            {
                if (sd.FreqMinutes != 0)
                {
                    this.statusData.NextDateTime = now.AddMinutes(sd.FreqMinutes);
                }
                else
                {
                    this.statusData.NextDateTime = now.AddSeconds(minDelay);
                }
                ret = (Int64)tsReturn.TotalMilliseconds;
            }
            if (sd.FromTime == ScheduleRecurringTime.StartTime)
            {
                DateTime end;
                Int32 howMuchMin = (sd.FreqInterval == 0) ? 1 : sd.FreqMinutes;
                if (howMuchMin == 0)
                {
                    delayMin = minDelay;
                }

                if (sd.StartTime.TimeOfDay.CompareTo(System.DateTime.Now.TimeOfDay) < 0)
                {
                    end = (startTime.CompareTo(DateTime.MinValue) == 0) ? GetDateTimeNowNoSeconds(System.DateTime.Now) : GetDateTimeNowNoSeconds(startTime);
                }
                else
                {
                    end = sd.StartTime;
                }

                do
                {
                    end = end.Add(new TimeSpan(0, 0, howMuchMin, delayMin, 0));
                } while (end.CompareTo(now) <= 0);


                tsReturn = end.Subtract(now);
                this.statusData.NextDateTime = end;

                ret = (Int64)tsReturn.TotalMilliseconds;
            }

			return ret;
		}

        internal Int64 GetNextSpecificTime()
        {
            Int64 TsReturn = -1;
            foreach (DictionaryEntry step in sd.SpecificTimes)
            {
                SpecificTimeData std = (SpecificTimeData)step.Value;
                if (lastSpecificTime.CompareTo(DateTime.MinValue) >= 0 &&
                    lastSpecificTime.TimeOfDay > System.DateTime.Now.TimeOfDay &&
                    std.DayOfWeek == (int)System.DateTime.Now.DayOfWeek)
                {
                    lastSpecificTime = std.SpecificTime;
                    DateTime dT = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, 0);
                    TsReturn = Convert.ToInt64(std.SpecificTime.TimeOfDay.TotalMilliseconds - dT.TimeOfDay.TotalMilliseconds);
                    continue;
                }
                else if (std.SpecificTime.TimeOfDay > lastSpecificTime.TimeOfDay &&
                    std.SpecificTime.TimeOfDay > System.DateTime.Now.TimeOfDay &&
                    std.DayOfWeek == (int)System.DateTime.Now.DayOfWeek)
                {
                    lastSpecificTime = std.SpecificTime;
                    DateTime dT = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, 0);
                    TsReturn = Convert.ToInt64(std.SpecificTime.TimeOfDay.TotalMilliseconds - dT.TimeOfDay.TotalMilliseconds);
                    break;
                }
            }
            return TsReturn;
        }

        internal TimeSpan GetSpecificTime()
        {
            TimeSpan tsNext, tsNow;
            long returnTime = this.GetNextSpecificTime();
            DateTime dtNext = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, 0);
            dtNext = dtNext.AddMilliseconds(returnTime);
            dtNext = new DateTime(dtNext.Year, dtNext.Month, dtNext.Day, dtNext.Hour, dtNext.Minute, 0);
            tsNext = new TimeSpan(dtNext.TimeOfDay.Hours, dtNext.TimeOfDay.Minutes, 0);
            tsNow = new TimeSpan(System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
            TimeSpan ts = tsNext.Subtract(tsNow);
            statusData.NextDateTime = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day, dtNext.Hour, dtNext.Minute, 0, 0);
            String message = "Waiting for scheduled time.";
            if (stepData != null && stepData.ParallelMode)
            {
                CurrentObject.UpdateParallel(od, stepData, jobData, (StatusCodeValue)StatusCodeValue.Waiting, message, this.stepSequence);
            }
            else
            {
                CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, (StatusCodeValue)StatusCodeValue.Waiting, message, statusData);
            }
            return ts;
        }

        internal string GetTimeMsg(DateTime dtNext)
        {
            if (sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
            {
                statusData.NextDateTime = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, dtNext.Hour, dtNext.Minute, 0);
                return "Waiting for next time.";
            }
            return "Waiting for next recurring time.";
        }

        internal DependencyData DependencyData
        {
            get { return dd; }
            set { dd = value; }
        }

        internal bool IgnoreDependencies
        {
            get { return ignoreDependencies; }
            set { ignoreDependencies = value; }
        }

        protected void UpdateFileWatchParameter(string appName, string name, FileSystemEventArgs e)
        {
            string pName = new StringBuilder().Append("@@").Append(name).Append("FWFileName").ToString();
            Params p = new Params();
            ParamData pd = (ParamData)(p.Item(appName, pName));
            if (pd != null)
            {
                pd.ParamValue = e.FullPath;
                p.Update(pd);
            }
        }

    }
}
