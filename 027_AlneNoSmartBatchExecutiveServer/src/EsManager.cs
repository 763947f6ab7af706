using System;
using System.Collections;
using System.Threading;

using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	/// <summary>
	/// Drives the Executive Server: starts the managers, runs their start-up passes and the queue
	/// loop, rolls the day over at midnight and follows changes of the system clock until Stop.
	/// </summary>
	public class EsManager
	{
		public static string esFile = null;
		internal static bool isLocalSystem = false;
		internal static int DefaultLockObjectTimeout = 30000;
		internal static int DefaultLockCollObjectTimeout = 180000;

		private const int CheckTimeInterval = 60000;
		private const int AbortWait = 5000;
		private static System.Threading.Timer timeTimer = null;
		private static DateTime lastCheck;
		private static int lastTicks;

		public static void Process()
		{
			isLocalSystem = DirectoryUtil.IsLocalSystem(Environment.UserName);

			OperationsManager operations = OperationsManager.Instance;
			StepsManager steps = StepsManager.Instance;
			JobsManager jobs = JobsManager.Instance;

			operations.ProcessOutOfDate();
			steps.ProcessOutOfDate();
			jobs.ProcessOutOfDate();

			operations.ProcessFileWatchOperations();
			steps.ProcessFileWatchSteps();
			jobs.ProcessFileWatchJobs();

			ProcessScheduled();

			lastCheck = DateTime.Now;
			lastTicks = Environment.TickCount;
			timeTimer = new System.Threading.Timer(new TimerCallback(CheckTime), null, CheckTimeInterval, CheckTimeInterval);

			MyTrace.WriteLineInfo("Executive Server started.");
			operations.GetQueueEntries();
		}

		private static void ProcessScheduled()
		{
			OperationsManager.Instance.ProcessScheduledOperations();
			StepsManager.Instance.ProcessScheduledSteps();
			JobsManager.Instance.ProcessScheduledJobs();
		}

		/// <summary>
		/// A clock that moved more than the check interval away from the elapsed ticks was changed:
		/// the timers are set again. A new day loads the objects scheduled for it.
		/// </summary>
		private static void CheckTime(object state)
		{
			try
			{
				DateTime now = DateTime.Now;
				int ticks = Environment.TickCount;
				double drift = now.Subtract(lastCheck).TotalMilliseconds - unchecked(ticks - lastTicks);
				if (Math.Abs(drift) > CheckTimeInterval)
				{
					MyTrace.WriteLineInfo("The system time has changed by " + ((int)(drift / 1000)).ToString() + " seconds.");
					OperationsManager.TimeHasChanged();
					StepsManager.TimeHasChanged();
					JobsManager.TimeHasChanged();
				}
				if (now.Date != lastCheck.Date)
				{
					MyTrace.WriteLineInfo("New day " + now.ToShortDateString() + ".");
					ProcessScheduled();
				}
				lastCheck = now;
				lastTicks = ticks;
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx("Unable to check the system time. " + e.Message, e);
			}
		}

		public static void Stop()
		{
			OperationsManager.ShutdownThread = true;
			if (Listen.autoEvent != null)
			{
				Listen.autoEvent.Set();
			}
			if (timeTimer != null)
			{
				timeTimer.Dispose();
			}
			JobsManager.Stop();
			StepsManager.Stop();
			OperationsManager.Stop();
		}

		/// <summary>
		/// Gives the thread a few seconds to end by itself, then aborts it.
		/// </summary>
		public static void AbortThread(Thread thread)
		{
			if (thread == null || thread.Join(AbortWait))
			{
				return;
			}
			thread.Abort();
			MyTrace.WriteLineInfo(thread.Name + " thread was aborted.");
		}

		/// <summary>
		/// True while an enabled schedule whose next run date is today has a run left today.
		/// </summary>
		internal static bool ScheduleRunsLaterToday(ScheduleData sd)
		{
			return sd != null && sd.Enabled && sd.NextRunDate.Date == DateTime.Today && AlneNo.SmartBatch.DataServices.ScheduleWriter.RunsLaterToday(sd);
		}

		/// <summary>
		/// Moves the schedule to its next run date, counted from the given date, or from now when it
		/// is DateTime.MinValue. Unless forced, a schedule whose next run date is still ahead of
		/// today is left as it is.
		/// </summary>
		internal static void UpdateSchedule(ScheduleData sd, bool force, DateTime from)
		{
			if (sd == null)
			{
				return;
			}
			try
			{
				Schedules schedules = new Schedules();
				if (from != DateTime.MinValue)
				{
					schedules.UpdateNextRunDate(sd, from);
				}
				else if (force || sd.NextRunDate.Date <= DateTime.Now.Date)
				{
					schedules.UpdateNextRunDate(sd, true);
				}
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx("Unable to update the next run date of schedule (" + sd.SchedName + "). " + e.Message, e);
			}
		}

		/// <summary>
		/// Deletes the schedule of a run-once object; a schedule still in use is kept.
		/// </summary>
		internal static void DeleteSchedule(ScheduleData sd)
		{
			if (sd == null || sd.SchedName == null || sd.SchedName.Trim().Length == 0)
			{
				return;
			}
			try
			{
				((IFacade)Activator.GetObject(typeof(ISchedules), Remote.Url("Schedules"))).Delete(sd);
			}
			catch (Exception e)
			{
				MyTrace.WriteLineError("Schedule (" + sd.SchedName + ") was not deleted. " + e.Message);
			}
		}

		internal static void DeleteUserObjectObject(string appName, ObjectTypes objectType, string name, string user)
		{
			UserObjectAccessData uoad = new UserObjectAccessData();
			uoad.AppName = appName;
			uoad.ObjectType = objectType;
			uoad.ObjectName = name;
			uoad.UserName = user;
			uoad.ModUser = user;
			new UserObjectAccess().DeleteUserObjectObject(uoad);
		}

		/// <summary>
		/// Replaces the @@ parameters in the text with the values of the parameter groups of the
		/// operation, then of its step and of its job.
		/// </summary>
		internal static string ApplyParameters(OperationData od, StepData sd, JobData jd, string text)
		{
			if (text == null || od == null)
			{
				return text;
			}
			string stepName = sd == null ? string.Empty : sd.Name;
			string jobName = jd == null ? string.Empty : jd.Name;
			ParameterGroups groups = new ParameterGroups();
			groups.Apply(od.AppName, od.ParamList, ref text, od.Name, stepName, jobName, Environment.MachineName);
			if (sd != null)
			{
				groups.Apply(sd.AppName, sd.ParamList, ref text, od.Name, stepName, jobName, Environment.MachineName);
			}
			if (jd != null)
			{
				groups.Apply(jd.AppName, jd.ParamList, ref text, od.Name, stepName, jobName, Environment.MachineName);
			}
			return text;
		}
	}
}
