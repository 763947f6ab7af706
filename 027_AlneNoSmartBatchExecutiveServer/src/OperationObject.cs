/*
 * Each OperationObject carries one operation through its runs. A timer tick checks hold, early
 * time, enablement and dependencies, and then Execute starts the program. It runs locally through
 * WinProcess, or remotely as a queued request whose end comes back through
 * ProcessEndOfRemoteOperation. Every ending goes through EndOfOperation, which retries, or calls
 * Finish to hand the result to the step or to re-arm the operation's own schedule or file watch.
 * The running flag is the shared state that keeps local exits, remote responses and user actions
 * from starting or ending a run twice.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	/// <summary>
	/// Runs one operation: on this computer through WinProcess, or on a Remote Agent by writing
	/// its request to the RAQueue. It runs on its schedule, on demand, on a file watch, or as an
	/// operation of a step, which it tells of the end through OperationCompleted.
	/// </summary>
	internal class OperationObject : CurrentObject
	{
		/// <summary>
		/// The step's entry for this operation; Finish passes it back to the step along with the
		/// result.
		/// </summary>
		private StepOperationData sod = null;
		/// <summary>
		/// Set only for an operation of a step. When it is set, Finish hands the result here and
		/// does nothing else.
		/// </summary>
		private StepObject.OperationCompleted onCompleted = null;
		/// <summary>
		/// Built only for a Start action; Hold, Resume and Stop resend the same object with just
		/// Action changed.
		/// </summary>
		private RequestData request = null;
		private System.Diagnostics.Process process = null;
		/// <summary>
		/// The WinProcess handle of a local run. It is zero while nothing runs locally and is
		/// cleared once the exit is handled.
		/// </summary>
		private IntPtr hProcess = IntPtr.Zero;
		private IntPtr hThread = IntPtr.Zero;
		private WinProcess.PROFILEINFO profileInfo = new WinProcess.PROFILEINFO();
		private IntPtr logonUserHandle = IntPtr.Zero;
		/// <summary>
		/// A one-shot timer for the run threshold, created on first use and armed again for each
		/// run.
		/// </summary>
		private System.Timers.Timer thTimer = null;
		/// <summary>
		/// Either 0 or 1, swapped with Interlocked.Exchange. Execute starts a run only when it was
		/// 0, and only the first of the ending paths finds it at 1.
		/// </summary>
		private int running = 0;
		/// <summary>
		/// The number of failures retried in the current series. It goes back to 0 after a success,
		/// after the final failure and on demand.
		/// </summary>
		private int retryCount = 0;
		private bool runThresholdExceeded = false;
		/// <summary>
		/// Once set, timer ticks and run endings are ignored.
		/// </summary>
		private bool removed = false;
		/// <summary>
		/// Blocks retries and the rescheduling part of Finish for an object being disposed.
		/// </summary>
		private bool disposed = false;

		#region Constructors

		/// <summary>
		/// An operation on its schedule. addToList is cleared when it has no schedule, or no run
		/// left today.
		/// </summary>
		internal OperationObject(StepObject parent, OperationData od, bool setToRun, ref bool addToList)
		{
			try
			{
				Load(od);
				// Example: with a schedule and setToRun false, the object is added without arming
				// a timer; with setToRun true, it is added only when SetTimeToRun found a run left
				// today.
				addToList = sd != null && (!setToRun || SetTimeToRun());
			}
			catch (Exception e)
			{
				UnexpectedError(e, true, true, "OperationObject.OperationObject1");
			}
		}

		/// <summary>
		/// An operation that runs when its file watch dependency sees a change.
		/// </summary>
		internal OperationObject(StepObject parent, OperationData od, DependencyData dd)
		{
			try
			{
				Load(od);
				this.dd = dd;
				SetStatus(StatusCodeValue.WaitingOnDependency, "File watch on " + Path.Combine(dd.DirName, dd.FileName));
				SetFileWatch();
			}
			catch (Exception e)
			{
				UnexpectedError(e, true, true, "OperationObject.OperationObject2");
			}
		}

		/// <summary>
		/// An operation run on demand at once.
		/// </summary>
		internal OperationObject(StepObject parent, OperationData od, StatusCodeValue status, string user)
		{
			try
			{
				Load(od);
				SetStatus(status, "Executed on demand by user (" + user + ")");
				// The object is new, so ExecuteOnDemand's running check cannot fail here.
				ExecuteOnDemand(user);
			}
			catch (Exception e)
			{
				UnexpectedError(e, true, true, "OperationObject.OperationObject3");
			}
		}

		internal OperationObject(StepObject parent, StepData stepData, StepOperationData sod, int seq, int count, StepObject.OperationCompleted onCompleted, StatusData statusData, ref bool updateStatus, Guid objectId)
			: this(parent, null, stepData, sod, seq, count, onCompleted, statusData, ref updateStatus, objectId)
		{
		}

		/// <summary>
		/// An operation of a step: it starts at once, except a disabled one in a parallel step,
		/// which the step counts as done.
		/// </summary>
		internal OperationObject(StepObject parent, JobData jobData, StepData stepData, StepOperationData sod, int seq, int count, StepObject.OperationCompleted onCompleted, StatusData statusData, ref bool updateStatus, Guid objectId)
		{
			this.jobData = jobData;
			this.stepData = stepData;
			this.sod = sod;
			this.onCompleted = onCompleted;
			this.statusData = statusData;
			this.objectId = objectId;
			stepSequence = sod.SeqNbr;
			// This constructor always tells the caller to update the status, even when loading
			// fails.
			updateStatus = true;
			try
			{
				// The operation is read fresh by the names in the step entry. Load is not called,
				// so no schedule is attached and statusData stays the one from the step.
				od = (OperationData)new Operations().Item(sod.AppName, sod.OperationName);
				// A disabled operation in a sequential step still gets a tick, and myTimer_Elapsed
				// then finishes it as Completed with "not enabled". In a parallel step it gets no
				// tick at all.
				if (od.Enabled || !stepData.ParallelMode)
				{
					SetTimer(100, true);
				}
			}
			catch (Exception e)
			{
				UnexpectedError(e, true, true, "OperationObject.OperationObject4");
			}
		}

		private void Load(OperationData od)
		{
			this.od = od;
			sd = (ScheduleData)new Schedules().Item(od.AppName, od.SchedName);
			// A status row that is not stored yet starts out as empty StatusData.
			statusData = new Status().Item(od.ComputerGroup, od.AppName, ObjectTypes.Operation.ToString(), od.Name) ?? new StatusData();
			statusData.NextDateTime = od.NextRunDate;
		}

		#endregion

		internal OperationData Operation
		{
			get { return od; }
			set { od = value; }
		}

		private void SetStatus(StatusCodeValue status, string text)
		{
			UpdateStatusEx(currentComputer, od, stepData, jobData, status, text, statusData, stepSequence);
		}

		#region Scheduling

		/// <summary>
		/// Waits for today's start time, or for the next run of a recurring schedule. Returns
		/// false, and moves the schedule on, when no run is left today.
		/// </summary>
		internal bool SetTimeToRun()
		{
			if (onHold || sd == null)
			{
				return false;
			}
			DateTime now = DateTime.Now;
			long nextTime;
			string msg = "Waiting for scheduled time.";
			// Example: start 08:00, now 07:30 and not specific times gives a wait of 1,800,000 ms.
			// The shown next time is the next run date at 08:00.
			if (sd.RunBetween != ScheduleRecurringOptions.RunSpecificTimes && sd.StartTime.TimeOfDay > now.TimeOfDay)
			{
				nextTime = (long)sd.StartTime.TimeOfDay.Subtract(now.TimeOfDay).TotalMilliseconds;
				statusData.NextDateTime = sd.NextRunDate.Date.Add(sd.StartTime.TimeOfDay);
			}
			else
			{
				nextTime = CalcNextTime(now);
				msg = GetTimeMsg(now.AddMilliseconds(nextTime));
			}
			// A negative wait means no run is left today. The object reports an error, moves the
			// schedule on without forcing it, and is not kept waiting.
			if (nextTime < 0)
			{
				msg = String.Format(TimePassedMsg, od.AppName, ObjectTypes.Operation.ToString(), od.Name);
				MyTrace.WriteLineError(msg);
				SetStatus(StatusCodeValue.Error, msg);
				UpdateSchedule(false);
				return false;
			}
			SetStatus(StatusCodeValue.Waiting, msg);
			SetTimer(nextTime, true);
			return true;
		}

		/// <summary>
		/// The next run today of a recurring schedule, in milliseconds, or -1.
		/// </summary>
		protected override long CalcNextTime(DateTime now)
		{
			// An operation with a file watch dependency has no recurring next time, because its
			// runs come from file events.
			if (sd == null || dd != null)
			{
				return -1;
			}
			if (sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
			{
				return GetNextSpecificTime();
			}
			// Any other RunBetween value means a single daily run, so no further run comes today.
			if (sd.RunBetween != ScheduleRecurringOptions.RunBetweenTimes && sd.RunBetween != ScheduleRecurringOptions.RunAllTime)
			{
				return -1;
			}
			long nextTime = base.CalcNextTime(now);
			DateTime next = now.AddMilliseconds(nextTime);
			// Example: with RunBetweenTimes ending at 17:00, a next run at 17:15 gives -1. A next
			// run that falls after midnight gives -1 in any mode.
			if (nextTime < 0 || next.Date != now.Date ||
				(sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes && next.TimeOfDay > sd.EndTime.TimeOfDay))
			{
				return -1;
			}
			return nextTime;
		}

		internal void ScheduleReset(ScheduleData scheduleData, bool timeChanged)
		{
			// A schedule change is ignored while a run is going on or when no timer is armed; the
			// run's end sets the next wait.
			if (sd == null || myTimer == null || running != 0)
			{
				return;
			}
			if (ResetSchedule(scheduleData, timeChanged))
			{
				// lastSpecificTime is cleared before SetTimeToRun works out the wait again from
				// the new schedule.
				lastSpecificTime = DateTime.MinValue;
				SetTimeToRun();
			}
		}

		protected override void myTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				((System.Timers.Timer)sender).Stop();
				if (removed)
				{
					return;
				}
				// This tick is the end of the WaitAfter pause after a file-watch run, so watching
				// resumes instead of running.
				if (afterDelay)
				{
					afterDelay = false;
					fsw.EnableRaisingEvents = true;
					return;
				}
				if (onHold)
				{
					// The missed tick is remembered so that ResumeFromHold can start the object
					// again.
					holdTimerEnabled = true;
					return;
				}
				// The early-time check applies only to a first attempt; retries run as soon as
				// DelayTime has passed.
				if (retryCount == 0 && CheckEarly())
				{
					SetTimeToRun();
					return;
				}
				if (stepData != null && !od.Enabled)
				{
					Finish(StatusCodeValue.Completed, "The Operation is not enabled.");
					return;
				}
				string dependsOnName = string.Empty;
				if (!ignoreDependencies && IsDependent(od.AppName, ObjectTypes.Operation.ToString(), od.Name, od.ParamList, stepData != null, jobData != null, ref dependsOnName))
				{
					if (dependsContinue)
					{
						// Example: with the DependencyDelay default of 1, the dependency is
						// checked again after 60,000 ms.
						SetTimer(Configuration.GetIntAppSetting("DependencyDelay", 1) * 60000L, true);
					}
					else
					{
						Finish(StatusCodeValue.Error, statusData.StatusDetail);
					}
					return;
				}
				Execute();
			}
			catch (Exception ex)
			{
				UnexpectedError(ex, true, true, "OperationObject.myTimer_Elapsed");
			}
		}

		internal void DisableTimers()
		{
			if (myTimer != null)
			{
				// The timer is also set to null, so later checks such as ScheduleReset and
				// PlaceOnHold treat it as having no timer.
				myTimer.Enabled = false;
				myTimer = null;
			}
			if (thTimer != null)
			{
				thTimer.Enabled = false;
				thTimer = null;
			}
		}

		public override void Dispose()
		{
			// This is set before the timers stop, so a run that ends later neither retries nor
			// reschedules.
			disposed = true;
			DisableTimers();
			base.Dispose();
		}

		#endregion

		#region Running

		private void Execute()
		{
			// Exchange returns the old value, so a second tick or an on-demand run during a run
			// returns here.
			if (Interlocked.Exchange(ref running, 1) != 0)
			{
				return;
			}
			runThresholdExceeded = false;
			startTime = DateTime.Now;
			string computer = od.ComputerGroup;
			// An empty, local or None group runs on this computer. Otherwise the group gives the
			// next computer, unless SpecificComputer means the group value names the computer
			// itself.
			if (computer == null || computer.Trim().Length == 0 || computer == Msg.DefaultValues.localSelection || computer == Msg.DefaultValues.None)
			{
				computer = Environment.MachineName;
			}
			else if (!od.SpecificComputer)
			{
				computer = OperationsManager.Instance.GetNextComputer(od.AppName, od.ComputerGroup);
			}
			// No computer is free: the run is given up, running is reset, and the object tries
			// again after DependencyDelay minutes.
			if (computer.Length == 0)
			{
				running = 0;
				SetStatus(StatusCodeValue.Queued, "No computer of computer group (" + od.ComputerGroup + ") is available");
				SetTimer(Configuration.GetIntAppSetting("DependencyDelay", 1) * 60000L, true);
				return;
			}
			// This computer's name becomes empty, and an empty currentComputer means "local"
			// everywhere after this point. Example: group value "HostA" on HostA gives "".
			computer = computer.ToLower() == Environment.MachineName.ToLower() ? string.Empty : computer;
			if (stepData == null && !string.Equals(computer, currentComputer, StringComparison.OrdinalIgnoreCase))
			{
				// The status entry is kept per computer: the one under the computer before goes.
				SetStatus(StatusCodeValue.Deleted, string.Empty);
			}
			currentComputer = computer;

			LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnStart, "Started", HistoryEvents.StartedOperation, 0, objectId);
			NotifyStart(od, stepData, jobData, stepData != null, jobData != null, currentComputer);
			if (stepData == null)
			{
				UpdateStartedTime(od.AppName, od.Name, null, null);
			}
			// For a remote run, running stays 1 until ProcessEndOfRemoteOperation; no threshold
			// timer or process is set up here.
			if (currentComputer.Length > 0)
			{
				SendRequest(ActionType.Start);
				SetStatus(StatusCodeValue.Pending, "Sent to the Remote Agent on computer (" + currentComputer + ")");
				return;
			}

			string msg = string.Empty;
			process = Invoke(od, stepData, jobData, ref msg, ref hProcess, ref hThread, ref profileInfo, ref logonUserHandle, objectId);
			// A zero handle means Invoke could not start the program. msg holds the reason, and
			// the failure goes through the normal retry path.
			if (hProcess == IntPtr.Zero)
			{
				running = 0;
				EndOfOperation(false, -1, msg);
				return;
			}
			SetStatus(StatusCodeValue.Running, "Running");
			if (od.MoreThan > 0)
			{
				SetThresholdTimer();
			}
			// The Exited handler is attached before the HasExited check, so a process that ended
			// in between is still handled. The running swap in ProcessExited makes the second call
			// do nothing.
			if (process != null)
			{
				process.EnableRaisingEvents = true;
				process.Exited += new EventHandler(process_Exited);
			}
			if (process == null || process.HasExited)
			{
				ProcessExited();
			}
		}

		private void process_Exited(object sender, EventArgs e)
		{
			try
			{
				ProcessExited();
			}
			catch (Exception ex)
			{
				UnexpectedError(ex, true, true, "OperationObject.process_Exited");
			}
		}

		private void ProcessExited()
		{
			// Only the first caller, whether the Exited event or Execute, sees 1 and goes on.
			if (Interlocked.Exchange(ref running, 0) == 0)
			{
				return;
			}
			if (thTimer != null)
			{
				thTimer.Enabled = false;
			}
			IntPtr exitCode = IntPtr.Zero;
			// The exit code is read before CloseHandle. After CloseHandle, WinProcess no longer
			// knows the handle and would leave exitCode at zero.
			WinProcess.GetExitCodeProcess(hProcess, ref exitCode);
			WinProcess.CloseHandle(hProcess);
			hProcess = IntPtr.Zero;
			hThread = IntPtr.Zero;
			process = null;
			string detail = string.Empty;
			bool success = IsSuccess(exitCode.ToInt32(), ref detail);
			EndOfOperation(success, exitCode.ToInt32(), detail);
		}

		/// <summary>
		/// Success rules: the run threshold was not passed, the exit code expression and the
		/// keyword expression (in the output log file) match as many times as their condition
		/// asks, and the operation ran for its minimum time.
		/// </summary>
		private bool IsSuccess(int exitCode, ref string detail)
		{
			if (runThresholdExceeded)
			{
				detail = "The Operation has exceeded its run threshold time of " + od.MoreThan.ToString() + " " + od.MoreThanUnit.ToString() + ".";
				return false;
			}
			// The exit code is matched as text. Example: expression "^0$", condition EqualTo,
			// count 1, and exit code 0 pass when MyMatch finds one match.
			if (!IsMatch(exitCode.ToString(), od.ExitCodeExpression, RegexOptions.IgnoreCase, od.ExitCodeCondition, od.ExitCodeMatchCount))
			{
				detail = "Exit code expression (" + od.ExitCodeExpression + ") did not match exit code (" + exitCode.ToString() + ").";
				return false;
			}
			if (od.KeywordExpression != null && od.KeywordExpression.Trim().Length > 0)
			{
				// The log file path can hold @@ parameters, which are filled in from the
				// operation, step and job first.
				string logFile = EsManager.ApplyParameters(od, stepData, jobData, od.OutputLogFile);
				if (!File.Exists(logFile))
				{
					detail = "The Application Log file (" + logFile + ") was not found.";
					return false;
				}
				if (!IsMatch(GetFileAsString(logFile), od.KeywordExpression, od.KeywordMatchCase ? RegexOptions.None : RegexOptions.IgnoreCase, od.KeywordCondition, od.KeywordMatchCount))
				{
					detail = "Keyword expression (" + od.KeywordExpression + ") did not match.";
					return false;
				}
			}
			TimeSpan ran = DateTime.Now.Subtract(startTime);
			// Example: LessThan 2 Minutes with a run of 90 s gives TotalMinutes 1.5, which is less
			// than 2, so the run fails.
			if (od.LessThan > 0 && (od.LessThanUnit == OperationRunTimeUnit.Seconds ? ran.TotalSeconds : ran.TotalMinutes) < od.LessThan)
			{
				detail = "The Operation did not run for the minimum time specified (" + od.LessThan.ToString() + " " + od.LessThanUnit.ToString() + ").";
				return false;
			}
			return true;
		}

		private bool IsMatch(string text, string expression, RegexOptions options, ExitCondition condition, int count)
		{
			// An empty expression places no condition on the run.
			if (expression == null || expression.Trim().Length == 0)
			{
				return true;
			}
			int matches = MyMatch(text, expression, options);
			// A condition value other than these three never matches.
			return (condition == ExitCondition.EqualTo && matches == count) ||
				(condition == ExitCondition.LessThan && matches < count) ||
				(condition == ExitCondition.GreaterThan && matches > count);
		}

		private void SetThresholdTimer()
		{
			if (thTimer == null)
			{
				thTimer = new System.Timers.Timer();
				thTimer.AutoReset = false;
				thTimer.Elapsed += new System.Timers.ElapsedEventHandler(Threshold_Elapsed);
			}
			// Example: MoreThan 5 in Minutes gives 300,000 ms.
			thTimer.Interval = od.MoreThan * (od.MoreThanUnit == OperationRunTimeUnit.Seconds ? 1000 : 60000);
			thTimer.Enabled = true;
		}

		/// <summary>
		/// The run counts as failed once it passes its threshold; it is ended when Terminate is set.
		/// </summary>
		private void Threshold_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			runThresholdExceeded = true;
			MyTrace.WriteLineError("Operation (" + od.Name + ") has exceeded its run threshold time.");
			if (od.Terminate)
			{
				IntPtr exitCode = IntPtr.Zero;
				// Killing the process makes it exit, and IsSuccess then reports the threshold
				// failure because the flag is already set.
				WinProcess.TerminateProcess(hProcess, ref exitCode);
			}
		}

		/// <summary>
		/// The end of a run: history, notifications, a retry after DelayTime minutes while retries
		/// are left, the on-error object, and then the next step of the object.
		/// </summary>
		private void EndOfOperation(bool success, int exitCode, string detail)
		{
			if (removed)
			{
				return;
			}
			lastCompletedTime = DateTime.Now;
			string text;
			if (success)
			{
				retryCount = 0;
				text = "Completed successfully. Exit code (" + exitCode.ToString() + ")";
				LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnSuccess, text, HistoryEvents.CompletedOperation, exitCode, objectId);
				NotifySuccess(od, stepData, jobData, stepData != null, jobData != null, currentComputer);
				Finish(StatusCodeValue.Completed, text);
				return;
			}
			text = "Failed. Exit code (" + exitCode.ToString() + "). " + detail;
			// Example: with Retries 2, the first failure becomes "Retry 1 of 2", the second "Retry
			// 2 of 2", and the third takes the error path below.
			if (retryCount < od.Retries && !disposed)
			{
				retryCount++;
				text = text + " Retry " + retryCount.ToString() + " of " + od.Retries.ToString() + ".";
				LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnFailure, text, HistoryEvents.Retry, exitCode, objectId);
				SetStatus(StatusCodeValue.Retry, text);
				SetTimer(od.DelayTime * 60000L, true);
				return;
			}
			retryCount = 0;
			LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnFailure, text, HistoryEvents.Error, exitCode, objectId);
			NotifyFailure(od, stepData, jobData, stepData != null, jobData != null, text, currentComputer);
			// The on-error object is started before Finish moves the schedule or removes this
			// object.
			ExecuteOnErrorObject();
			Finish(StatusCodeValue.Error, text);
		}

		/// <summary>
		/// Hands the result to the step, or for an operation of its own: watches its file again,
		/// waits for its next recurring run, or, after a failure whose on-exit action stops, or
		/// with no run left today, moves its schedule on and leaves the current list; a failure
		/// stays on the status list, a success leaves it (its result is in the history).
		/// </summary>
		private void Finish(StatusCodeValue status, string text)
		{
			// For an operation of a step, the step decides what comes next, including what
			// OnExitAction means.
			if (onCompleted != null)
			{
				onCompleted(od, sod, status, text, od.OnExitAction);
				return;
			}
			if (status == StatusCodeValue.Completed)
			{
				UpdateCompletedTime(od.AppName, od.Name, null, null);
			}
			if (dd != null)
			{
				SetStatus(StatusCodeValue.WaitingOnDependency, text + ". File watch on " + Path.Combine(dd.DirName, dd.FileName));
				// With WaitAfter set, the watcher stays off and the afterDelay tick turns it back
				// on. Otherwise watching resumes at once.
				if (dd.WaitAfter > 0)
				{
					afterDelay = true;
					SetTimer(dd.WaitAfter * 60000L, true);
				}
				else
				{
					fsw.EnableRaisingEvents = true;
				}
				return;
			}
			if (status == StatusCodeValue.Error)
			{
				SetStatus(status, text);
			}
			if (disposed)
			{
				return;
			}
			// An error stops the recurring runs unless its on-exit action is Continue or NextStep.
			bool stop = status == StatusCodeValue.Error && od.OnExitAction != OnExit.Continue && od.OnExitAction != OnExit.NextStep;
			// An on-demand run never sets a recurring next time.
			long nextTime = onDemand || stop ? -1 : CalcNextTime(DateTime.Now);
			if (nextTime >= 0)
			{
				SetStatus(StatusCodeValue.Waiting, GetTimeMsg(DateTime.Now.AddMilliseconds(nextTime)));
				SetTimer(nextTime, true);
				return;
			}
			// After an on-demand run, the object goes back to its schedule when the schedule still
			// has a run later today.
			if (onDemand && EsManager.ScheduleRunsLaterToday(sd))
			{
				onDemand = false;
				SetTimeToRun();
				return;
			}
			if (!onDemand)
			{
				// The move is forced only after an error whose action is StopAndReschedule.
				UpdateSchedule(status == StatusCodeValue.Error && od.OnExitAction == OnExit.StopAndReschedule);
			}
			if (status != StatusCodeValue.Error)
			{
				SetStatus(StatusCodeValue.Deleted, text);
			}
			// The object is removed from the list only if it is still the one listed under its
			// name.
			if (OperationsManager.Instance.CurrentListItem(od.AppName, od.Name) == this)
			{
				OperationsManager.Remove(od.AppName, od.Name);
			}
		}

		private void ExecuteOnErrorObject()
		{
			string name = od.OnErrorObjectName;
			if (name == null || name.Trim().Length == 0 || name == Msg.DefaultValues.None)
			{
				return;
			}
			try
			{
				// The on-error object is looked up by its type text through the remote facades. An
				// unknown type starts nothing, and a failure is only traced.
				if (od.OnErrorObjectType == ObjectTypes.Operation.ToString())
				{
					((IOperations)Activator.GetObject(typeof(IOperations), Remote.Url("Operations"))).Execute(new OperationData { AppName = od.AppName, Name = name });
				}
				else if (od.OnErrorObjectType == ObjectTypes.Step.ToString())
				{
					((ISteps)Activator.GetObject(typeof(ISteps), Remote.Url("Steps"))).Execute(new StepData { AppName = od.AppName, Name = name }, false);
				}
				else if (od.OnErrorObjectType == ObjectTypes.Job.ToString())
				{
					((IJobs)Activator.GetObject(typeof(IJobs), Remote.Url("Jobs"))).Execute(new JobData { AppName = od.AppName, Name = name }, false);
				}
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx("Unable to execute the on error object (" + name + ") of Operation (" + od.Name + "). " + e.Message, e);
			}
		}

		#endregion

		#region Remote Agent

		/// <summary>
		/// Writes the request to the RAQueue of the computer and wakes its Remote Agent.
		/// </summary>
		private void SendRequest(ActionType action)
		{
			if (action == ActionType.Start)
			{
				request = new RequestData();
				request.OperationData = od;
				request.ComputerGroupName = od.ComputerGroup;
				request.RaComputer = currentComputer;
				request.EsComputer = Environment.MachineName;
				request.OperationSeqNbr = stepSequence;
				if (stepData != null)
				{
					request.StepName = stepData.Name;
				}
				if (jobData != null)
				{
					request.JobName = jobData.Name;
					request.StepSeqNbr = jobData.RestartStepSeqNbr;
				}
				if (dd != null)
				{
					request.DependencyName = dd.Name;
				}
			}
			request.Action = action;
			MemoryStream ms = new MemoryStream();
			// The request is serialized with BinaryFormatter into the queue entry for the Remote
			// Agent's computer.
			new BinaryFormatter().Serialize(ms, request);
			QueueData qd = new QueueData();
			qd.AppName = od.AppName;
			qd.ComputerName = currentComputer;
			qd.CreateDate = DateTime.Now;
			qd.ModUser = od.ModUser;
			QueueWriter.Write(qd, ms);
			string error = string.Empty;
			// The entry is already written when the agent is contacted, so a failed notification
			// is only traced.
			if (!SendToClient.ContactRA(currentComputer, ref error, NotifyMessageCode.SBNT))
			{
				MyTrace.WriteLineError("Unable to notify the Remote Agent on computer (" + currentComputer + "). " + error);
			}
		}

		internal void UpdateStatusFromRA(StatusCodeValue status, string msg, string computer)
		{
			currentComputer = computer;
			SetStatus(status, msg);
		}

		/// <summary>
		/// The Remote Agent's result ends the run; a hold it reports only changes the status.
		/// </summary>
		internal void ProcessEndOfRemoteOperation(ResponseData rd)
		{
			if (rd.Status == StatusCodeValue.Hold)
			{
				UpdateStatusFromRA(rd.Status, rd.Message, rd.Computer);
				return;
			}
			// A response that arrives after the run has already ended, or a second response, is
			// ignored.
			if (Interlocked.Exchange(ref running, 0) == 0)
			{
				return;
			}
			EndOfOperation(rd.Status == StatusCodeValue.Completed, rd.ExitCode, rd.Message);
		}

		#endregion

		#region User actions

		internal void ExecuteOnDemand(string user)
		{
			if (running != 0)
			{
				throw new InvalidOperationException("The Operation " + od.Name + " in app group " + od.AppName + " cannot be executed on demand. It is currently in the running status.");
			}
			// An on-demand run clears the hold, the dependency wait and the retry count, and then
			// runs about 100 ms later.
			onDemand = true;
			onHold = false;
			dependsContinue = true;
			dependencyTime = DateTimeValue.DateTimeMinValue;
			retryCount = 0;
			LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Executed on demand by user (" + user + ")", HistoryEvents.OperatorAction, 0, objectId);
			SetTimer(100, true);
		}

		internal void ExecuteOnDemandFsw(string user)
		{
			// The watcher is turned off first, so that a file change does not start a second run.
			fsw.EnableRaisingEvents = false;
			ExecuteOnDemand(user);
		}

		internal void PlaceOnHold(string user)
		{
			// A pending wait is remembered so that ResumeFromHold can arm the timer again.
			if (myTimer != null && myTimer.Enabled)
			{
				myTimer.Enabled = false;
				holdTimerEnabled = true;
			}
			onHold = true;
			// A local run is stopped through SuspendThread on its handle; a remote run gets a Hold
			// request.
			if (running != 0)
			{
				if (currentComputer.Length > 0)
				{
					SendRequest(ActionType.Hold);
				}
				else
				{
					WinProcess.SuspendThread(hThread);
				}
			}
			if (stepData == null)
			{
				string msg = String.Format(OnHoldObjMsg, user);
				LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, msg, HistoryEvents.OperatorAction, 0, objectId);
				SetStatus(StatusCodeValue.Hold, msg);
			}
		}

		internal void ResumeFromHold(string user)
		{
			onHold = false;
			if (stepData == null)
			{
				string msg = String.Format(ResumeFromHoldMsg, user);
				LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, msg, HistoryEvents.OperatorAction, 0, objectId);
				SetStatus(running != 0 ? StatusCodeValue.Running : StatusCodeValue.Waiting, msg);
			}
			if (running != 0)
			{
				if (currentComputer.Length > 0)
				{
					SendRequest(ActionType.Resume);
				}
				else
				{
					WinProcess.ResumeThread(hThread);
				}
			}
			else if (holdTimerEnabled)
			{
				holdTimerEnabled = false;
				// An operation of its own with a run later today works out its wait again; in
				// every other case the object ticks after 1 s.
				if (stepData == null && !onDemand && EsManager.ScheduleRunsLaterToday(sd))
				{
					SetTimeToRun();
				}
				else
				{
					SetTimer(1000, true);
				}
			}
		}

		internal void Remove(string user)
		{
			if (stepData == null)
			{
				LogIt(ref od, ref stepData, jobData, currentComputer, LogOption.LogOnInfo, "Removed by user (" + user + ")", HistoryEvents.OperatorAction, 0, objectId);
			}
			Remove();
		}

		/// <summary>
		/// Stops the timers and the file watch, ends a run that is going on, and takes an
		/// operation of its own off the status list.
		/// </summary>
		internal void Remove()
		{
			// removed is set first, so ticks and results that arrive during the removal are
			// ignored.
			removed = true;
			DisableTimers();
			if (fsw != null)
			{
				fsw.EnableRaisingEvents = false;
			}
			if (running != 0)
			{
				if (currentComputer.Length > 0)
				{
					SendRequest(ActionType.Stop);
				}
				else
				{
					IntPtr exitCode = IntPtr.Zero;
					WinProcess.TerminateProcess(hProcess, ref exitCode);
				}
			}
			if (stepData == null)
			{
				SetStatus(StatusCodeValue.Deleted, "Deleted");
				if (!onDemand)
				{
					UpdateSchedule(false);
				}
			}
		}

		#endregion

		#region File watch

		protected override void FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
		{
			FileEvent("Created", e);
		}

		protected override void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
			FileEvent("Deleted", e);
		}

		protected override void FileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
		{
			FileEvent("Renamed", e);
		}

		protected override void FileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			FileEvent("Changed", e);
		}

		/// <summary>
		/// Watching stops until the run is over; the run starts after WaitBefore minutes.
		/// </summary>
		private void FileEvent(string change, FileSystemEventArgs e)
		{
			try
			{
				// The watcher is turned off first, so further events during the wait do not start
				// more runs.
				fsw.EnableRaisingEvents = false;
				MyTrace.WriteLineInfo(Msg.GetMsg(144, change, dd.Name, Path.Combine(dd.DirName, dd.FileName), dd.WaitBefore.ToString()));
				UpdateFileWatchParameter(od.AppName, od.Name, e);
				// Example: WaitBefore 2 gives a wait of 120,000 ms.
				SetTimer(dd.WaitBefore * 60000L, true);
			}
			catch (Exception ex)
			{
				UnexpectedError(ex, true, true, "OperationObject.FileSystemWatcher_" + change);
			}
		}

		#endregion
	}
}
