using System;
using System.IO;
using System.Collections;
using System.Threading;

using Util               = AlneNo.SmartBatch.Util;
using Data               = AlneNo.SmartBatch.Data;
using Facade             = AlneNo.SmartBatch.Facade;
using DataServices       = AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	//=====================================
	// 
	//  C L A S S   J O B   O B J E C T
	// 
	//=====================================
	internal class JobObject : CurrentObject, IDisposable
	{

		//********************************
		//  I N I T I A L I Z E D  (JOB)
		//********************************
		internal JobObject(Data.JobData jobData, bool setToRun)
		{

			try
			{
				this.jobData = jobData;
				Data.ScheduleData schedData = (Data.ScheduleData)new Facade.Schedules().Item(jobData.AppName, jobData.SchedName);
				sd = schedData;

				Data.StatusData statData = (Data.StatusData)new Facade.Status().Item(jobData.ComputerGroup, jobData.AppName, Data.ObjectTypes.Job.ToString(), jobData.Name) ?? new Data.StatusData();

				statusData = statData;
				SortedList depends = new Facade.Dependency().ObjectList(jobData.AppName, jobData.Name, Data.ObjectTypes.Job.ToString());
				dependList = depends;

				statusData.NextDateTime = jobData.NextRunDate;

				if (setToRun)
				{
					SetTimeToRun();
				}

			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.JobObject1");
			}
		}

		internal JobObject(Data.JobData jobData, Data.DependencyData dd, int stepSeqNbr)
		{
			
			try
			{
				this.jobData = jobData;
				this.dd = dd;
				Data.StatusData statData = (Data.StatusData)new Facade.Status().Item(jobData.ComputerGroup, jobData.AppName, Data.ObjectTypes.Job.ToString(), jobData.Name) ?? new Data.StatusData();
				statusData = statData;

				statusData.NextDateTime = jobData.NextRunDate;
				Data.JobStepData jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(jobData.RestartStepSeqNbr);

				UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.WaitingOnDependency, "File watch on " + Path.Combine(dd.DirName, dd.FileName), statusData);
				// The restart index is moved back one place, because ExecuteNextStep increments it
				// before picking the step.
				jobData.RestartStepSeqNbr--;
				SetFileWatch();

			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.JobObject2");
			}
		}


		internal JobObject(Data.JobData jobData, Data.StatusCodeValue status, String user)
		{

			try
			{
				// we will only accept job for execute
				if (status != Data.StatusCodeValue.OnDemand)
				{
					throw new ArgumentException("StatusCodeValue must be OnDemand.");
				}

				this.jobData = jobData;
				Data.ScheduleData schedData = (Data.ScheduleData)new Facade.Schedules().Item(jobData.AppName, jobData.SchedName);
				sd = schedData;

				Facade.Status statusFacade = new Facade.Status();

				// provide a dummy to satisify compiler
				statusData = new Data.StatusData();

				statusData.AppName = jobData.AppName;
				statusData.ObjectName = jobData.Name;
				statusData.ObjectType = Data.ObjectTypes.Job.ToString();


				// Both restart indexes are decremented, presumably from 0, so that ExecuteNextStep
				// starts at step -1 + 1 = 0.
				jobData.RestartStepSeqNbr--;
				jobData.RestartOperationSeqNbr--;

				Data.OperationData operationData = new Data.OperationData();
				operationData.Logging = Data.LogOption.LogOnInfo;
				operationData.LogTo = Data.LogLocation.SmartBatchLog;

				LogIt(ref operationData, ref this.stepData, jobData, currentComputer, Data.LogOption.LogOnInfo,
					  "Execute on demand by user (" + user + ")",
					  Data.HistoryEvents.OperatorAction, 0, this.objectId);


				statusData.NextDateTime = DateTime.Now;
				onDemand = true;
				// A 100 ms delay makes the job start almost at once, on the timer thread.
				SetTimeToRun(new TimeSpan(0, 0, 0, 0, 100));

			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.JobObject3");
			}
		}

		//******************************
		//  D I S P O S E   M E T H O D S
		//******************************
		public override void Dispose()
		{
			Dispose(true);

			if (fsw != null)
			{
				fsw.EnableRaisingEvents = false;
				fsw.Dispose();
			}

			if (myTimer != null)
			{
				myTimer.Enabled = false;
				myTimer.Dispose();
			}

		}
		internal void DisableTimers()
		{
			if (fileWatchTimer != null)
			{
				fileWatchTimer.Enabled = false;
				fileWatchTimer = null;

			}

			if (myTimer != null)
			{

				string from = String.Empty;

				if (od != null)
				{
					from = " Operation (" + od.Name + ") -";
				}
				if (stepData != null)
				{
					from = from + " Step (" + stepData.Name + ") -";
				}
				if (jobData != null)
				{
					from = from + " Job (" + jobData.Name + ") -";
				}
				Util.MyTrace.WriteLineInfo(@"Timer set to false:  Job.DisableTimers.Dispose." + from);

				myTimer.Enabled = false;
				myTimer = null;
			}

		}
	
		internal new void EnableTimers()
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
		/// This disposes the base object after disabling the timers. The public Dispose then also
		/// disposes fsw and myTimer, but myTimer is always null by then because DisableTimers
		/// cleared it.
		/// </summary>
		protected void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				DisableTimers();
			}
			base.Dispose();
		}

		//**********************
		//  P R I V A T E   D A T A
		//**********************
		private StepObject currentStepObject = null;
		private bool processNextStep = false;
		private bool jobRemoved = false;
		private Facade.Dependency depends = null;
		private Facade.Schedules schedules = null;

		protected System.Timers.Timer fileWatchTimer = null;
		private DateTime lastTime = Data.DateTimeValue.DateTimeMinValue;

		//*************************
		//  P U B L I C   O B J E C T
		//*************************
		internal void RemoveJob()
		{
			// it is possible that we will have a job that will execute then be removed
			// from the schedule immediately.  Because of this timing problem, remove the schedule
			// as needed here.
			if (this.sd != null)
			{
				if (this.sd.SchedName != null)
				{
					if (this.sd.SchedName != @"<none>")
					{
						if (schedules == null)
						{
							schedules = new Facade.Schedules();
						}

						try
						{
							schedules.UpdateNextRunDate(this.sd, true);
						}
						catch (ApplicationException ae)
						{
							Util.MyTrace.WriteLineError(ae.Message);
						}

						// get updated data
						Data.ScheduleData updatedSchedData = (Data.ScheduleData)schedules.Item(this.sd.AppName, this.sd.SchedName);
						if (updatedSchedData != null)
						{
							// only schedules that run on a day
							if (updatedSchedData.Enabled)
							{
								// The job is kept alive, and not removed, only when its schedule
								// is enabled, its next run is today, the start time is still
								// ahead, and the job itself is enabled.
								if (updatedSchedData.NextRunDate.Date == System.DateTime.Now.Date)
								{
									TimeSpan tsStartTime = updatedSchedData.StartTime.TimeOfDay;
									if (tsStartTime.CompareTo(System.DateTime.Now.TimeOfDay) > 0)
									{
										if (jobData.Enabled)
										{
											sd = updatedSchedData;
											jobData.RestartStepSeqNbr = -1;

											this.SetTimeToRun();
											return;
										}
									}
								}
							}
						}
					}
				}
			}

			if (myTimer != null)
			{
				myTimer.Enabled = false;
			}

			UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Deleted, "", statusData);

			// The schedule is updated only on the first removal, so a repeated RemoveJob does not
			// write it again.
			if (!jobRemoved)
			{
				UpdateSchedule(false);
			}
		
			JobsManager.Remove(jobData.AppName, jobData.Name);
			jobRemoved = true;

		}

		internal void ExecuteOnDemand(int restartStepSeqNbr, int restartOperationSeqNbr, String user)
		{

			// A request is rejected while the job is running, before any state is changed.
			if (statusData.StatusCode == Data.StatusCodeValue.Running)
			{
				throw new InvalidOperationException("The job (" + jobData.Name + ") in app group (" + jobData.AppName + ") cannot be executed on demand. It is currently in the running status."); 
			}

			this.onDemand = true;
			if (myTimer != null)
			{
				myTimer.Enabled = false;
			}

			jobData.RestartOperationSeqNbr = restartOperationSeqNbr;
			jobData.RestartStepSeqNbr      = restartStepSeqNbr;

			this.onHold = false;
			this.dependsContinue = true;
			this.dependencyTime = Data.DateTimeValue.DateTimeMinValue;

			jobData.StatusCode = (int)Data.StatusCodeValue.OnDemand;
			LogIt(ref od, ref stepData, jobData, currentComputer, Data.LogOption.LogOnInfo,
				  "Executed on demand by user (" + user + ")",
				  Data.HistoryEvents.OperatorAction, 0, objectId);

			this.SetTimeToRun(new TimeSpan(0, 0, 0, 0, 100));
		
		}
		internal void ExecuteOnDemandFsw(int restartStepSeqNbr, int restartOperationSeqNbr, String user)
		{
			fsw.EnableRaisingEvents = false;

			this.onHold = false;
			this.onDemand = true;
			this.dependsContinue = true;	// job has on dependencies - so set to true
			this.ignoreDependencies = false;
			this.dependencyTime = Data.DateTimeValue.DateTimeMinValue;

			string detail = "Executed on demand request";

			LogIt(ref od, ref stepData, jobData, currentComputer, Data.LogOption.LogOnInfo,
				  "Execute File Watch Dependency on demand by user (" + user + ")",
				  Data.HistoryEvents.OperatorAction, 0, objectId);

			jobData.RestartOperationSeqNbr = restartOperationSeqNbr;
			jobData.RestartStepSeqNbr      = restartStepSeqNbr;

			ProcessFileWatchDependency(detail, true);

		}

		internal void PlaceOnHold(String user)
		{

			// myTimer.Enabled = true but hasn't elapsed - set flag to turn timer back on
			if (myTimer.Enabled)
			{
				myTimer.Enabled = false;
				holdTimerEnabled = true;
			}

			Data.StepData stepDataPassed;
			Data.OperationData operationData;

			if (currentStepObject == null)
			{

				Data.JobStepData jsd = (Data.JobStepData)jobData.JobSteps.GetByIndex(0);
				Facade.Steps stepFacade = new Facade.Steps();
				stepDataPassed          = (Data.StepData)stepFacade.Item(jsd.AppName, jsd.StepName);

				operationData      = new Data.OperationData();
				operationData.Name = String.Empty;
			}
			else
			{
				stepDataPassed = currentStepObject.StepData;
				operationData  = currentStepObject.CurrentOperationObject.Operation;
			}

			LogIt(ref operationData, ref stepDataPassed, jobData, currentComputer, Data.LogOption.LogOnInfo,
				  "Placed on hold by user (" + user + ")",
				  Data.HistoryEvents.OperatorAction, 0, objectId);
			onHold = true;

			if (currentStepObject != null)
			{
				currentStepObject.PlaceOnHold(user);
			}

			jobData.StatusCode = (int)Data.StatusCodeValue.Hold;
			Data.JobStepData jobStepData;

			// A RestartStepSeqNbr of -1 means no step has started yet, so step 0 is used.
			if (jobData.RestartStepSeqNbr == -1)
			{
				jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(0);
			}
			else
			{
				jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(jobData.RestartStepSeqNbr);
			}

			UpdateStatus(currentComputer, operationData, stepDataPassed, jobData, Data.StatusCodeValue.Hold, "Placed on hold by user " + user, statusData);
		}

		internal void ResumeFromHold(String user)
		{

			// create a sync object to lock on and serialize objects
			Util.SyncLock objectSyncLock = new Util.SyncLock("JobObject", EsManager.DefaultLockObjectTimeout);
			using (Util.LockToken lt = objectSyncLock.Lock())
			{
				this.onHold = false;
				bool updateStatus = true;

				jobData.StatusCode = (int)Data.StatusCodeValue.Hold;
				Data.JobStepData jobStepData;

				if (jobData.RestartStepSeqNbr == -1)
				{
					jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(0);
				}
				else
				{
					jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(jobData.RestartStepSeqNbr);
				}

				LogIt(ref od, ref stepData, jobData, currentComputer, Data.LogOption.LogOnInfo,
					  "Resumed from hold by user (" + user + ")",
					  Data.HistoryEvents.OperatorAction, 0, objectId);

				// ExecuteNextStep set this flag when a step finished during the hold. The job now
				// moves on to the next step instead of rearming its timer.
				if (processNextStep)
				{
					processNextStep = false;
					ExecuteNextStep(Data.StatusCodeValue.Warning, "");
					updateStatus = false;
				}
				else if (currentStepObject != null)
				{
					currentStepObject.ResumeFromHold(user);
					updateStatus = false;
				}
				else
				{
                    // if job was paused and it has any schedules indicating it should run today - as in a day has passed
					// we need to set it to run today
					if (EsManager.ScheduleRunsLaterToday(sd))
					{
						SetTimeToRun();
						return;
					}
					else
					{
						SetTimeToRun(new TimeSpan(0, 0, 0, 1, 0));
						return;
					}
				}

				if (updateStatus)
				{
					DateTime sdNextRunDateDt = sd.NextRunDate;
					DateTime now             = System.DateTime.Now;

					// The job counts as Running when NextRunDate is later than now plus the start
					// time of day. Otherwise it counts as Waiting.
					if (sdNextRunDateDt.CompareTo(now.Add(sd.StartTime.TimeOfDay)) > 0)
					{
						UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Running, "", statusData);
					}
					else
					{
						UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Waiting, "", statusData);
					}
				}

				if (holdTimerEnabled)
				{
					holdTimerEnabled = false;
					myTimer.Enabled = true;
				}

			}
		}

		internal void SetTimeToRun(TimeSpan ts)
		{

			if (!this.ignoreDependencies)
			{
				if (dd != null)
				{
					// only a file watch dependency is timed here
					if (dd.DependencyType != Data.DependencyTypes.FileWatch)
					{
						return;
					}
				}
			}

			// Clearing lastTime lets the coming firing pass the 30-second re-process guard.
			lastTime = System.DateTime.MinValue;
			SetTimer((long)ts.TotalMilliseconds, false);
		}

		internal void ScheduleReset(Data.ScheduleData scheduleData, bool timeChanged)
		{

			if (statusData.StatusCode == Data.StatusCodeValue.Running)
			{
				// ignore schedule reset when job is running
				return;
			}

			// need to check and find out whether or
			// not to reset timer. No reset will occur when timer is Run Once
			// and time has already elasped
			if (!ResetSchedule(scheduleData, timeChanged))
			{
				if (sd.RunBetween == Data.ScheduleRecurringOptions.RunSpecificTimes)
				{
					// If this was a one time run, remove the object
					// from the dispatcher list and mark it as remove
					Remove();
				}
			}
			else
			{
				lastSpecificTime = DateTime.MinValue;
				SetTimeToRun();
			}

		}

		internal void SetTimeToRun()
		{
			// A job on hold gets no timer. ResumeFromHold calls this method again.
			if (onHold)
			{
				return;
			}

			// can not use the passed start time as the processing start time because we need
			// to use the time of the next run which can be tommorrow instead of Now
			Data.JobStepData jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(0);

			bool classicProcessMode = false;
			// Classic mode applies once today's start time has passed, for schedules other than
			// Every. For Between schedules it applies only when the end time has also passed.
			if ((sd.StartTime.TimeOfDay.CompareTo(System.DateTime.Now.TimeOfDay) <= 0) && sd.RunBetween != Data.ScheduleRecurringOptions.RunAllTime)
			{
				if (sd.RunBetween != Data.ScheduleRecurringOptions.RunBetweenTimes)
				{
					classicProcessMode = true;
				}
				// if between and current time is > end time - go to the classic process mode
				else if (sd.EndTime.TimeOfDay.CompareTo(System.DateTime.Now.TimeOfDay) < 0)
				{
					classicProcessMode = true;
				}
			}

			if (!classicProcessMode)
			{
				// Get time to next run
				TimeSpan ts;
				// For a Between schedule that runs every N minutes, the delay is counted from now.
				// The next date and time take their date from NextRunDate and their hour and
				// minute from now + delay, with the seconds cut to zero.
				if ((sd.RunBetween == Data.ScheduleRecurringOptions.RunBetweenTimes) && (sd.FromTime == Data.ScheduleRecurringTime.StartTime))
				{
					// this time is always based on the time now		
					ts = NextStartTime(System.DateTime.Now);

					// calculate next run time - but we already know the hour and minute
					// based on NextStartTime
					DateTime now          = System.DateTime.Now;
					DateTime ndtlNextTime = now.Add(ts);

					// now we have the hour and minute - next run date and time are == the Hour/Minute now
					statusData.NextDateTime = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day,
						                                   ndtlNextTime.Hour, ndtlNextTime.Minute, 0, 0);
				}
				else
				{
					if (sd.RunBetween == Data.ScheduleRecurringOptions.RunOnce || sd.RunBetween == Data.ScheduleRecurringOptions.RunSpecificTimes)
					{
						if (!sd.Enabled)
						{
							RemoveJob();
							return;
						}
					}
					// this always gets the next run based on all triggers
					// be sure to construct a time based on today to find TS
					TimeSpan tsNextRun = new TimeSpan(sd.StartTime.TimeOfDay.Hours, sd.StartTime.Minute, 0);
					TimeSpan tsToday = new TimeSpan(System.DateTime.Now.TimeOfDay.Hours, System.DateTime.Now.TimeOfDay.Minutes, System.DateTime.Now.TimeOfDay.Seconds);
					ts = tsNextRun.Subtract(tsToday);

					// reset the step's date time to the next run - including hours and minutes
					statusData.NextDateTime = new DateTime(sd.NextRunDate.Year, sd.NextRunDate.Month, sd.NextRunDate.Day,
						                                   sd.StartTime.Hour, sd.StartTime.Minute, 0, 0);
				}

				// Don't change status if the status is running, file watch or abort
				// this will overwrite the last run status but if they are polling - then it should be
				// the latest information
				if (statusData.StatusCode != Data.StatusCodeValue.Running &&
					statusData.StatusCode != Data.StatusCodeValue.WaitingOnDependency &&
					statusData.StatusCode != Data.StatusCodeValue.Error)
				{
					UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Waiting, "Waiting for scheduled time.", statusData);
				}

				// While the job is in FileWatch status, the computed delay is replaced by a
				// one-minute poll.
				if (statusData.StatusCode == Data.StatusCodeValue.WaitingOnDependency)
				{
					// if the job is in a file watch status - check again in a minute
					ts = new TimeSpan(0, 0, 1, 0, 0);
				}

				SetTimer((long)ts.TotalMilliseconds, false);
				return;
			}

			// In classic mode an on-demand job has no more timed runs today, so it is removed.
			if (onDemand)
			{
				RemoveJob();	
				return;
			}

			// specific times
			if (sd.RunBetween == Data.ScheduleRecurringOptions.RunSpecificTimes)
			{
				// no need to process anything but this one time specific time

				TimeSpan ts = GetSpecificTime();

				// Log a waiting status
				SetTimer((long)ts.TotalMilliseconds, false);
				UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Waiting, "Waiting for scheduled time.", statusData);
				return;
			}


			// In classic mode a job still Waiting has missed its start time, so it is marked
			// Overdue and no timer is set.
			if (statusData.StatusCode == Data.StatusCodeValue.Waiting)
			{
				// if timer is expired and we're still waiting - we missed one
				string limitMessage = String.Format(CurrentObject.TimePassedMsg, jobData.AppName, Data.ObjectTypes.Job.ToString(), jobData.Name);
				Util.MyTrace.WriteLineError(limitMessage);
				// Log an overdue status
				UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Error, limitMessage, statusData);
			}
		}

		internal Data.JobData Job
		{
			get
			{
				return jobData;
			}
			set
			{
				jobData = value;
			}
		}

		protected override void myTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				myTimer.Enabled = false;

				// early can happen when the time change is moved forward in time - any job that was set to
				// run around the boundry of the change would be early
				if (CheckEarly())
				{
					SetTimeToRun();
					return;
				}

				//******************************************
				//  R E - P R O C E S S   C H E C K I N G
				//******************************************
				if (lastTime.CompareTo(Data.DateTimeValue.DateTimeMinValue) != 0)
				{
					// ignore reprocess of elapsed time if job was started in the last 30 secs
					TimeSpan ts = System.DateTime.Now.Subtract(lastTime);
					// A second firing within 30 seconds of a start is not allowed to run the job
					// again. Elapsed times are measured from lastTime, which is set below just
					// before dependencies are checked.
					if (ts.TotalSeconds < 30.0)
					{
						Util.MyTrace.WriteLineError("JobObject.MyTimter_Elapsed:  Could not process request since the Job " + jobData.AppName + " " + jobData.Name + " was processed in the last 30 seconds.");

						if (statusData.StatusCode == Data.StatusCodeValue.Running)
						{
							// if by chance the beat thread picks this job up - since it starts immediately while others wait
							// do not reset the timer if the object is set to run
							return;
						}

						if (statusData.StatusCode == Data.StatusCodeValue.Waiting)
						{
							// CalcNextTime returns -1 when there is no further run time. In that
							// case no timer is set, so the job stays Waiting until something else
							// rearms it.
							long tCount = CalcNextTime(System.DateTime.Now);	// time now is when the schedule is to expire
							if (tCount == -1)
							{
								// no previous job found - no job has ever been run 
								CurrentObject.NotifyFailure(od, stepData, jobData, false, false,
									                        "Could not start Job.  It will remain in the waiting status. " + od.MsgFailure, currentComputer);
								Util.MyTrace.WriteLineError("Could not start Job.  It will remain in the waiting status. AppName (" + jobData.AppName + "), Job Name (" + jobData.Name + ")."); 
							}
							else
							{
								// wait at least a minute
								if (tCount < 60000)
								{
									tCount = 60000;
								}
								SetTimer(tCount, false);
							}

						}
						return;
					}
				}
				// lastTime is stamped before the dependency check. A retry after a dependency
				// delay is therefore also subject to the 30-second guard.
				lastTime = System.DateTime.Now;
				startTime = System.DateTime.Now;

				string dependsName = "";
				if (IsDependent(jobData.AppName, Data.ObjectTypes.Job.ToString(), jobData.Name, jobData.ParamList, false, true, ref dependsName))
				{
					if (dependsContinue)
					{
						// re-evaluate every now and then
						TimeSpan ts = new TimeSpan(0, 0, Util.Configuration.GetIntAppSetting(@"DependencyDelay", 1), 0, 0);
						SetTimeToRun(ts);
					}
					return;
				}

				Util.MyTrace.WriteLineInfo("Starting Job: " + jobData.Name + ".  For App Group: " + jobData.AppName);

				CurrentObject.UpdateStartedTime(jobData.AppName, null, null, jobData.Name);

				ExecuteNextStep(Data.StatusCodeValue.Warning, "");


			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.myTimer_Elapsed");
			}
		}

		internal void ProcessNextStep()
		{

			if (onHold)
			{
				CurrentObject.UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Hold, "", statusData);
				return;
			}
			Data.JobStepData jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(jobData.RestartStepSeqNbr);

			// provide a delegate to the functiont that will handle the completed event
			StepCompleted sc = new StepCompleted(stepCompleted);

			// kick off new thread object
			bool statusUpdated = false;
			StepObject stepObj = new StepObject(this, jobData, jobStepData, sc, statusData, ref statusUpdated, this.objectId);
			if (stepObj.StepData.Enabled)
			{
				currentStepObject = stepObj;
			}

			// when the step object is in a dependency mode - it will handle the statusdts', objectdts', job running times and any status updates
			if (!jobRemoved)
			{
				if (statusUpdated)
				{
					UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Running, "", statusData);
				}
			}

		}

		internal void ExecuteNextStep(Data.StatusCodeValue status, string eventText)
		{

			try
			{
				if (onHold)
				{
					processNextStep = true;
					return;
				}

				// RestartStepSeqNbr holds the index of the last step started, and -1 means no step
				// has started yet. Incrementing it here selects the step to run, and once it
				// reaches JobSteps.Count the pass is over.
				jobData.RestartStepSeqNbr++;

				if (jobData.RestartStepSeqNbr < jobData.JobSteps.Count)
				{
					ProcessNextStep();
				}
				else
				{
					this.ignoreDependencies = false;
					// we have completed this pass
					long ms = CalcNextTime(System.DateTime.Now);

					// A negative value means this pass has no next run time. The job then either
					// goes back to file watching, waits for a later run today, or is removed.
					if (ms < 0)
					{
						// -1 means no values were reset
						// update the status and the preciding job time
						if (status == Data.StatusCodeValue.Completed)
						{
							UpdateCompletedTime(jobData.AppName, null, null, jobData.Name);
						}

						if (dd != null)
						{
							if (dd.DependencyType == Data.DependencyTypes.FileWatch)
							{
								// logging message
								if (status == Data.StatusCodeValue.Completed)
								{
									eventText = "Completed Successfully";
								}
								UpdateStatus("", od, stepData, jobData, Data.StatusCodeValue.WaitingOnDependency, eventText + ".  File watch on " + Path.Combine(dd.DirName, dd.FileName), new Data.StatusData());

								if (!dd.Enabled)
								{
									// if dependency data is disabled - remove the job
									Remove();
									return;
								}
								else if (!jobData.Enabled)
								{
									// if job is disabled - remove it since this is a dependency - it will not ever get picked up again
									Remove();
									return;
								}
								else
								{
									// re-capture this dependency object every time
									fsw.EnableRaisingEvents = true;
									return;
								}
							}
						}

						// if this is an on demand exec and the schedule is due for more runs, then check for any more runs scheduled by time today for this job
						if (onDemand)
						{
							if (sd != null)
							{
								if (sd.NextRunDate.Date == DateTime.Now.Date)
								{
									TimeSpan tsStartTime = sd.StartTime.TimeOfDay;
									if (tsStartTime.CompareTo(System.DateTime.Now.TimeOfDay) > 0)
									{
										// if it is later today - then reset and wait - onDemand still remains on
										jobData.RestartStepSeqNbr = -1;
										jobData.RestartOperationSeqNbr = -1;
										SetTimeToRun();
										return;
									}
								}
							}
						}

						// check to see if this was a daily job due later today - if it was - remove it and set the next day's run
						// set day out 24 hours
						if (!onDemand)
						{
							if (sd != null)
							{
								if (sd.NextRunDate.Date == DateTime.Now.Date &&
									sd.RunBetween == Data.ScheduleRecurringOptions.RunOnce)
								{
									TimeSpan tsStartTime = sd.StartTime.TimeOfDay;
									if (tsStartTime.CompareTo(System.DateTime.Now.TimeOfDay) > 0)
									{
										// if it is later today - remove it and move the schedule to tomorrow
										UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Deleted, "", statusData);

										// set the schedule to true
										EsManager.UpdateSchedule(sd, true, System.DateTime.Today.Date.AddDays(1.0));

										JobsManager.Remove(jobData.AppName, jobData.Name);
										jobRemoved = true;
										CheckRunOnceSchedule();
										return;
									}
								}
							}
						}

						if (status == Data.StatusCodeValue.Completed)
						{
							UpdateCompletedTime(jobData.AppName, null, null, jobData.Name);
						}

						RemoveJob();
						CheckRunOnceSchedule();

						return;
					}

					// The index is reset to -1 so that the next timer firing starts again at step
					// 0.
					jobData.RestartStepSeqNbr = -1;

					// timers have been reset - and a time dependency has been called
					Data.JobStepData jobStepData = (Data.JobStepData)jobData.JobSteps.GetByIndex(0);
					// The status text shows the next start as now plus ms. For example, ms =
					// 900000 shows a time 15 minutes from now.
					UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Waiting, GetTimeMsg(System.DateTime.Now.AddMilliseconds(ms)), statusData);
					UpdateCompletedTime(jobData.AppName, null, null, jobData.Name);

					SetTimer(ms, false);
				}
			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.ExecuteNextStep");
			}
		}

		override protected long CalcNextTime(DateTime now)
		{
			long ms = -1;

			// if this same job has been put into the new EsManager to rerun by dependency
			// - you must continue to set the next time - otherwise the dependency for the 
			// next time() will not be set by the DependencyCheck

			// but since it is a file watch - the next time is not necessary - so leave it
			if (dd != null)
			{
				if (dd.DependencyType == Data.DependencyTypes.FileWatch)
				{
					// A job started by a file watch dependency never gets a timed next run. It
					// only runs again when the watcher raises another event.
					return -1;		// dependency file watches - can't have a next run time
				}
			}

			// Daily and Through schedules return before base.CalcNextTime is called, so they have
			// at most one timed run per pass.
			if (sd.RunBetween == Data.ScheduleRecurringOptions.RunOnce || sd.RunBetween == Data.ScheduleRecurringOptions.RunUserDefinedOnce)
			{
				// for daily/through times - never process next time - there is not another one
				return -1;
			}

			ms = base.CalcNextTime(now);
			DateTime newNextTime = now.AddMilliseconds(ms);

			// every processing
			if (sd != null && sd.RunBetween == Data.ScheduleRecurringOptions.RunAllTime)
			{
				// next run date is not today - recalculate it
				if (sd.NextRunDate.Date != System.DateTime.Now.Date)
				{
					new Facade.Schedules().UpdateNextRunDate(sd);

					if (sd.NextRunDate.Date == System.DateTime.Now.Date)
					{
						// For an Every schedule whose stored date is not today, the date is
						// recalculated first. If the recalculated date is still today, ms is kept.
						// Otherwise -1 is returned so the job does not roll past midnight.
						return ms;		// the new NextRunDate is not beyond today
					}
					else
					{
						return -1;	// do not roll past midnight into tommorrow
					}
				}
				else
				{
					// still today - keep checking this object

					// if we would run again quickly - stop it
					if (sd.FreqMinutes == 0)
					{
						// include this or you'll never get back in - since the fsw is disabled and timing will be off
						lastTime = Data.DateTimeValue.DateTimeMinValue;
						return 100;
					}
				}
			}
			// until processing
			if (sd != null && sd.RunBetween == Data.ScheduleRecurringOptions.RunBetweenTimes)
			{
				// look for a stop period regardless of processing mode: end time has been exceeded or equal to

				if ((now.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) < 0) &&
					(newNextTime.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) < 0) &&
					(System.DateTime.Now.TimeOfDay.CompareTo(sd.StartTime.TimeOfDay) >= 0) &&
					(ms != -1))
				{
					// continue until processing

					// check for cross day boundry
					DateTime dtNewNextTime = System.DateTime.Now.AddMilliseconds(ms);
					// A next run that would fall on tomorrow's date ends the job for today. It is
					// not carried over midnight.
					if (dtNewNextTime.Date > System.DateTime.Now.Date)
					{
						JobsManager.Remove(jobData.AppName, jobData.Name);
						return -1;
					}

					// if we would run again quickly - stop it
					if (sd.FreqMinutes == 0)
					{
						// include this or you'll never get back in - since the fsw is disabled and timing will be off
						lastTime = Data.DateTimeValue.DateTimeMinValue;
						return 100;
					}
				}
				else
				{
					// set the status and remove the job - the job won't remove itself
					JobsManager.Remove(jobData.AppName, jobData.Name);
					return -1;
				}
			}

			// specific time - never set for another run - but we need an initial time
			if (sd != null && sd.RunBetween == Data.ScheduleRecurringOptions.RunSpecificTimes)
			{
				// if the regular time check thinks this is okay - then by happenstance the date is correct
				ms = GetNextSpecificTime();
				if (ms == -1)
				{
					JobsManager.Remove(jobData.AppName, jobData.Name);
				}

				// this specific run occurs today - again by accident
				return ms;
			}

			return ms;
		}

		internal void ProcessForNextRun()
		{

			if (onDemand)
			{
				if (sd != null)
				{
					if (sd.NextRunDate.Date == System.DateTime.Now.Date)
					{
						TimeSpan tsStartTime = sd.StartTime.TimeOfDay;
						if (tsStartTime.CompareTo(System.DateTime.Now.TimeOfDay) > 0)
						{
							// if it is later today - then reset and wait - onDemand still remains on
							SetTimeToRun();
							return;
						}
					}
				}
			}

			RemoveJob();
		}

		//***************************
		//  E V E N T   D E L E G A T E
		//***************************
		internal delegate void StepCompleted(Data.StatusCodeValue status, string eventText, Data.OnExit onExitAction);
		internal void stepCompleted(Data.StatusCodeValue status, string statusText, Data.OnExit onExitAction)
		{
			// create a sync object to lock on and serialize objects
			Util.SyncLock objectSyncLock = new Util.SyncLock("JobObject", EsManager.DefaultLockObjectTimeout);
			// The lock is built on a name and not on this instance. Step completions from every
			// job object are therefore serialized together, and the same holds for ResumeFromHold.
			using (Util.LockToken lt = objectSyncLock.Lock())
			{
				// curentStepObject could be set to null where job was removed and threads are still running	
				StepObject completedStepObject = this.currentStepObject;
				this.currentStepObject = null;

				// A status of -1 is not a real status code; it means the step finished but the job
				// keeps going, so the exit action picks what happens next. Only Completed and
				// Warning carry on to the next step; any other real status stops the job in that
				// status.
				if ((int)status == -1)
				{
					// job is still processing
					if (onExitAction == Data.OnExit.Continue || onExitAction == Data.OnExit.NextStep)
					{
						jobData.RestartOperationSeqNbr = -1;
						ExecuteNextStep(status, statusText);
					}
					else if (onExitAction == Data.OnExit.StopAndReschedule || onExitAction == Data.OnExit.Continue)
					{
						ProcessForNextRun();
						UpdateCompletedTime(jobData.AppName, null, null, jobData.Name);
					}
					else if (onExitAction == Data.OnExit.Stop)
					{
						if (stepData == null)
						{
							if (completedStepObject == null)
							{
								return;
							}
							else
							{
								if (completedStepObject.StepData != null)
								{
									stepData = completedStepObject.StepData;
								}
							}
						}
						UpdateStatus(currentComputer, od, stepData, jobData, status, "Unable to continue processing in current status. " + statusText, statusData);
					}
				}
				else
				{
					if (status == Data.StatusCodeValue.Completed || status == Data.StatusCodeValue.Warning)
					{
						jobData.RestartOperationSeqNbr = -1;
						ExecuteNextStep(status, statusText);
					}
					else
					{
						UpdateStatus(currentComputer, od, stepData, jobData, status, @"Unable to continue processing in current status", statusData);
					}
				}

			}
		}


		//************************
		//  D E P E N D E N C Y
		//************************
		private void ProcessFileWatchDependency(String detail, bool useExistingSequence)
		{
			String dependsName = null;
			if (IsDependent(jobData.AppName, Data.ObjectTypes.Job.ToString(), jobData.Name, jobData.ParamList, false, true, ref dependsName))
			{
				if (dependsContinue)
				{
					// re-evaluate every now and then
					TimeSpan ts = new TimeSpan(0, 0, Util.Configuration.GetIntAppSetting(@"DependencyDelay", 1), 0, 0);
					SetTimeToRun(ts);
				}

				return;
			}

			if (!useExistingSequence)
			{
				jobData.RestartStepSeqNbr = -1;
			}
			CurrentObject.UpdateStartedTime(jobData.AppName, null, null, jobData.Name);

			ExecuteNextStep(Data.StatusCodeValue.Running, detail);
		}

		//********************
		// DELAY HANDLERS
		//********************
		protected void SetFileWatchTimer(int minutes)
		{

			if (fileWatchTimer == null)
			{
				fileWatchTimer = new System.Timers.Timer();
				fileWatchTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.FileWatchWaitTime_Elapsed);
			}

			// minutes to milliseconds
			fileWatchTimer.Interval = System.Convert.ToDouble(minutes * 60 * 1000);
			fileWatchTimer.Enabled = true;
		}
		private void FileWatchWaitTime_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			fileWatchTimer.Enabled = false;

			// if afterDelay = true
			// the delay time has passed and it is time to reenable the fsw
			if (afterDelay)
			{
				fsw.EnableRaisingEvents = true;
			}
			else
			{
				// start and log it
				ProcessFileWatchDependency("Started processing after delay time of (" + dd.WaitBefore.ToString(), false);
			}
		}
		private bool CheckBeforeDelay(string detail)
		{

			Util.MyTrace.WriteLineInfo(detail);
			jobData.RestartStepSeqNbr = -1;
			jobData.RestartOperationSeqNbr = -1;

			// if there is a before wait time - process it accordingly
			if (dd.WaitBefore > 0)
			{
				afterDelay = false;

				// wait a few minutes before continueing
				SetFileWatchTimer(dd.WaitBefore);	// passed in the minutes to wait - yes minutes

				return true;	// try the dependency again after the time has occurred
			}
			else
			{
				return false;	// do not try again
			}
		}


		//*********************
		//  F I L E   W A T C H
		//*********************
		protected override void FileSystemWatcher_Created(Object sender, FileSystemEventArgs e)
		{

			try
			{
				// turn off for now - if dependencies are okay - it an restart
				fsw.EnableRaisingEvents = false;

				// e.ChangeType = Created and we know that
				String detail = Util.Msg.GetMsg(144, @"Created", dd.Name, (dd.DirName  + @"\" + dd.FileName), dd.WaitBefore.ToString());

				UpdateFileWatchParameter(jobData.AppName, jobData.Name, e);

				if (!CheckBeforeDelay(detail))
				{
					ProcessFileWatchDependency(detail, false);
				}
			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.FileSystemWatcher_Created");
			}
		}
		protected override void FileSystemWatcher_Deleted(Object sender, FileSystemEventArgs e)
		{
			try
			{
				// turn off for now - if dependencies are okay - it an restart
				fsw.EnableRaisingEvents = false;

				String detail = Util.Msg.GetMsg(144, @"Deleted", dd.Name, (dd.DirName + @"\" + dd.FileName), dd.WaitBefore.ToString());

				UpdateFileWatchParameter(jobData.AppName, jobData.Name, e);

				if (!CheckBeforeDelay(detail))
				{
					ProcessFileWatchDependency(detail, false);
				}
			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.FileSystemWatcher_Deleted");
			}	
		}
		protected override void  FileSystemWatcher_Renamed(Object sender, RenamedEventArgs e)
		{

			try
			{
				// turn off for now - if dependencies are okay - it an restart
				fsw.EnableRaisingEvents = false;

				String detail = Util.Msg.GetMsg(144, @"Renamed", dd.Name, (dd.DirName + @"\" + dd.FileName), dd.WaitBefore.ToString());

				UpdateFileWatchParameter(jobData.AppName, jobData.Name, e);

				if (!CheckBeforeDelay(detail))
				{
					ProcessFileWatchDependency(detail, false);
				}

			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.FileSystemWatcher_Renamed");
			}

		}
		protected override void FileSystemWatcher_Changed(Object sender, FileSystemEventArgs e)
		{
			try
			{
				// turn off for now - if dependencies are okay - it an restart
				fsw.EnableRaisingEvents = false;

				string detail = Util.Msg.GetMsg(144, @"Changed", dd.Name, (dd.DirName + @"\" + dd.FileName), dd.WaitBefore.ToString());

				UpdateFileWatchParameter(jobData.AppName, jobData.Name, e);

				if (!CheckBeforeDelay(detail))
				{
					ProcessFileWatchDependency(detail, false);
				}
			}
			catch (Exception ex)
			{
				// log exception and terminate the EsManager
				UnexpectedError(ex, true, true, "JobObject.FileSystemWatcher_Changed");
			}
		}

		//****************************************
		//  O B J E C T   D E P E N D E N C I E S
		//****************************************
		internal void Remove(string user)
		{
			// Timers are stopped before the running step is removed, so no new timer firing can
			// restart the job while it is being torn down.
			DisableTimers();

			Data.OperationData od = new Data.OperationData();
			od.Logging = Data.LogOption.LogOnInfo;
			od.LogTo   = Data.LogLocation.SmartBatchLog;

			LogIt(ref od, ref stepData, jobData, currentComputer, Data.LogOption.LogOnInfo,
				  "Removed by user (" + user + ")",
				  Data.HistoryEvents.OperatorAction, 0, this.objectId);

			if (currentStepObject != null)
			{
				currentStepObject.Remove(user);
			}

			Remove();
		}

		// current implementation is to always remove and not auto restart
		internal void Remove()
		{
			DisableTimers();

			UpdateStatus(currentComputer, od, stepData, jobData, Data.StatusCodeValue.Deleted, "", statusData);
			UpdateSchedule(true);
		}

		private bool IsJobDependent(Data.DependencyData dd, ref string dependsName)
		{
			if (depends == null)
			{
				depends = new Facade.Dependency();
			}
			dependList = depends.DependencyByObjectToObject(dd);

			if (dependList == null || dependList.Count == 0)
			{
				// 0 count needs to be reset as well because it might have been in the running state
				// when removed from the queue, the count was not changed and need to set back to "0" as well
				return false;
			}

			// create a sync object to lock on - synchronizing access to shared data
			Util.SyncLockOn syncLock = new Util.SyncLockOn(dependList.SyncRoot, "JobObject", DataServices.Database.DefaultLockObjectTimeout);
			using (Util.LockTokenOn lt = syncLock.Lock())
			{
				Facade.Jobs jobFacade                 = null;
				Data.JobData jobData                  = null;
				Data.DependencyData innerDependencyData;
				foreach (DictionaryEntry de in dependList)
				{
					innerDependencyData = (Data.DependencyData)de.Value;
					dependsName = dd.Name;

					if (innerDependencyData.Enabled)
					{
						jobFacade = new Facade.Jobs();

						if (jobFacade != null)
						{
							jobData = (Data.JobData)jobFacade.Item(dd.AppName, innerDependencyData.CompObjectName);

							if (jobData != null)
							{
								long tDiff              = (System.DateTime.Now.Ticks - jobData.CompletedDateTime.Ticks);
								TimeSpan ts             = new TimeSpan(tDiff);

								// A predecessor job counts as satisfied only if it completed
								// within ObjectToObjectCompMinutes. The first enabled predecessor
								// that is older than this, or that has never completed, makes this
								// job dependent.
								if (ts.TotalMinutes <= innerDependencyData.ObjectToObjectCompMinutes)
								{
									continue;
								}

								// no luck on any of these
								return true;
							}
							else
							{
                                Util.MyTrace.WriteLineError("Unable to obtain dependency data for Job (" + innerDependencyData.CompObjectName);
							}
						}
						else
						{
							Util.MyTrace.WriteLineError("Facade failed to obtain dependency data for Job (" + innerDependencyData.CompObjectName);
						}
					}
				} // end for each dependency
			} // end locking

			return false;

		}

		internal StepObject CurrentStepObject
		{
			get
			{
				return currentStepObject;
			}
			set
			{
				currentStepObject = value;
			}
		}

		override protected bool IsDependent(String	appName, 
											string	objectType, 
											string	jobName, 
											string	paramGroup,
											bool	runInStep,
											bool	runInJob,
											ref		string dependsName)
		{
			try
			{
				// ignoreDependencies is set for "run a job despite dependencies" request
				if (ignoreDependencies)
				{
					// log the event
					Data.OperationData operationData           = new Data.OperationData();
					operationData.Logging                      = Data.LogOption.LogOnInfo;
					operationData.LogTo                        = Data.LogLocation.SmartBatchLog;
					Data.StepData stepData                     = new Data.StepData();

					LogIt(ref operationData, ref stepData, jobData, currentComputer, Data.LogOption.LogOnInfo,
						 "Dependencies are being ignored",
						 Data.HistoryEvents.DependencyIgnored, 0, this.objectId);
					return false;
				}

				if (dd != null)
				{
					if (dd.DependencyType == Data.DependencyTypes.ObjectToObject)
					{
						// This job has a dependency on another job
						// go to this method and return a decision
						if (IsJobDependent(dd, ref dependsName))
						{
							return true;
						}
					}
				}

				// just call IsDependent like other objects
				return base.IsDependent(appName, objectType, jobName, paramGroup, false, true, ref dependsName);

			}
			catch (Exception)
			{
				// treat a failed check as dependent
				return true;
			}
		}
	}	// end JobObject class
}	// end namespace
