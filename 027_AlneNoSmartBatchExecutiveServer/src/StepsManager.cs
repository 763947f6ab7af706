/*
 * Keeps an in-memory table of active batch steps and keeps it in line with the remote Steps,
 * Schedules and Dependency services. The private constructor of the single Instance subscribes to
 * their change and action events. ProcessOutOfDate, ProcessFileWatchSteps and
 * ProcessScheduledSteps fill the static currentSteps table from stored step, schedule and
 * dependency data. The event handlers then execute, hold, resume, update or remove StepObject
 * entries as actions and changes arrive. Scheduled and on-demand entries are keyed by application
 * name plus step name, and file-watch entries append the dependency name. Access is serialized by
 * a lock on the table's SyncRoot, a named "StepObject" lock or a private type lock, depending on
 * the method.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;
using System.Threading;
using System.Security.Principal;
namespace AlneNo.SmartBatch.ExecutiveServer
{
	/// <summary>
	/// Derives from MarshalByRefObject, so remote objects that raise the subscribed events reach
	/// this instance through a proxy rather than a serialized copy.
	/// </summary>
	internal sealed class StepsManager : MarshalByRefObject
	{
		/// <summary>
		/// Created during type initialization, so the first use of StepsManager runs the
		/// constructor and its event subscriptions.
		/// </summary>
		internal static readonly StepsManager Instance = new StepsManager();
		/// <summary>
		/// Guards UsingScheduleCount and the static Remove, separately from the SyncRoot and named
		/// locks used elsewhere.
		/// </summary>
		static object typeLockObject = new object();
		/// <summary>
		/// Maps a key string to a StepObject. The key is app+step for scheduled or on-demand
		/// entries, and app+step+dependency name for file-watch entries (see GetKey and
		/// GetKeyDepends).
		/// </summary>
		internal static Hashtable currentSteps = new Hashtable();
		/// <summary>
		/// Cached facade proxy for application groups. It is recreated when null or when
		/// reloadAppGroups is set.
		/// </summary>
		IFacade apps;
		/// <summary>
		/// Lazily created by GetSteps and reused by later calls.
		/// </summary>
		Steps step;
		/// <summary>
		/// Holds the application groups from the most recent GetAppGroups call made by the process
		/// methods.
		/// </summary>
		SortedList appGroupList;
		/// <summary>
		/// While true, GetAppGroups obtains a new facade proxy on every call instead of reusing the
		/// cached one.
		/// </summary>
		internal bool reloadAppGroups;
		/// <summary>
		/// Subscribes in order to step, schedule and dependency events. If one subscription throws,
		/// the later ones are skipped and the error is only logged, so the instance exists but
		/// receives fewer or no events.
		/// </summary>
		private StepsManager()
		{
			try
			{
				ISteps iStep = (ISteps) Activator.GetObject(typeof(ISteps), Remote.Url("Steps"));
				iStep.stepAction += new StepActionEventHandler(step_StepAction);
				iStep.changedStep += new StepChangedEventHandler(step_ChangedStep);

				ISchedules iSchedule = (ISchedules) Activator.GetObject(typeof(ISchedules), Remote.Url("Schedules"));
				iSchedule.changedSchedule += new ScheduleChangedEventHandler(schedule_ChangedSchedule);

				IDependency iDependency = (IDependency)Activator.GetObject(typeof(IDependency), Remote.Url("Dependency"));
				iDependency.changedDependency += new DependencyChangedEventHandler(dependency_changedDependency);
			}
			catch (Exception exp)
			{
				MyTrace.WriteEventLog(MyTrace.ESEventLogSource, exp.Message);
				MyTrace.WriteLineErrorEx("Failed during startup.  " + exp.Message, exp);
			}
		}

		/// <summary>
		/// Counts entries whose step names the same schedule in the same application. For example,
		/// two steps of app "A" on schedule "Nightly" give 2. It holds the type lock and then the
		/// SyncRoot lock while scanning.
		/// </summary>
		internal static int UsingScheduleCount(ScheduleData sd)
		{
			lock (typeLockObject)
			{
				int result = 0;
				using (var token = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
					foreach (DictionaryEntry de in currentSteps)
					{
						StepObject so = (StepObject)de.Value;
						if (so.Step.SchedName == sd.SchedName && so.Step.AppName == sd.AppName)
						{
							result++;
						}
					}
				return result;
			}
		}

		/// <summary>
		/// Returns the DependencyData of the first entry found that carries a FileWatch dependency
		/// for this app and step, or null. Hashtable order is unspecified, so if several file-watch
		/// entries exist for one step, which one is returned is arbitrary.
		/// </summary>
		private DependencyData CheckFileWatchDependency(string appName, string stepName)
		{
			using (LockTokenOn token = new SyncLockOn(currentSteps.Values.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
				foreach (StepObject so in currentSteps.Values)
				{
					if (so.DependencyData != null
						&& so.DependencyData.DependencyType == DependencyTypes.FileWatch
						&& appName == so.StepData.AppName
						&& stepName == so.StepData.Name
						)
					{
						return so.DependencyData;
					}
				}
			return null;
		}
		/// <summary>
		/// Picks the entry to run in three ways: the file-watch entry for the step, the plain
		/// entry, or a new OnDemand entry built from the stored definition. The so argument is
		/// replaced in every branch. Each branch sets RestartOperationSeqNbr to one less than the
		/// requested sequence number. For example, OperationSeqNbr 3 gives a restart number of 2
		/// and stepsCompleted 3.
		/// </summary>
		private void ExecuteOnDemand(StepActionEventArgs e, StepObject so)
		{
			StepData sd = null;
			DependencyData dd = CheckFileWatchDependency(e.AppName, e.StepName);
			if (dd != null)
			{
				so = (StepObject)currentSteps[GetKeyDepends(dd)];
				// Modify the step's restart operation sequencer number now that the step will be
				// ran again until it finishes.
				so.StepData.RestartOperationSeqNbr = e.OperationSeqNbr - 1;
				so.stepsCompleted = e.OperationSeqNbr;
				so.ExecuteOnDemandFsw(e.User);
			}
			else if (currentSteps.ContainsKey(e.AppName + e.StepName))
			{
				so = (StepObject)currentSteps[e.AppName + e.StepName];
				// An override action sets IgnoreDependencies. A plain Execute clears it, so an
				// earlier override does not carry over to this run.
				if (e.Action == ObjectAction.ExecuteOverrideDependenies)
				{
					so.IgnoreDependencies = true;
				}
				else
				{
					so.IgnoreDependencies = false;
				}
				// Modify the step's restart operation sequencer number now that the step will be
				// ran again until it finishes.
				so.StepData.RestartOperationSeqNbr = e.OperationSeqNbr - 1;
				so.stepsCompleted = e.OperationSeqNbr;
				so.ExecuteOnDemand(e.User);
			}
			else
			{
				// Nothing for this step is in the table, so its definition is loaded and it is run
				// as an OnDemand entry for the requesting user. The entry is added to the table
				// before execution, so later hold, resume or remove actions find it.
				sd = (StepData)new Steps().Item (e.AppName, e.StepName);
				so = new StepObject (null, sd, StatusCodeValue.OnDemand, e.User);
				so.stepsCompleted = e.OperationSeqNbr;
				so.StepData.RestartOperationSeqNbr = e.OperationSeqNbr - 1;
				currentSteps.Add (e.AppName + e.StepName, so);
				so.ExecuteOnDemand (e.User);
			}
		}

		/// <summary>
		/// Looks up the file-watch entry first and then the plain entry. When both exist, the plain
		/// entry wins because it is assigned last. The ApplicationException raised when neither
		/// exists is caught and logged by step_StepAction.
		/// </summary>
		private void PlaceOnHold(StepActionEventArgs e, StepObject so)
		{
			DependencyData dd = CheckFileWatchDependency(e.AppName, e.StepName);
			if (dd != null &&currentSteps.Contains(e.AppName+e.StepName+dd.Name))
			{
				so = (StepObject)currentSteps[e.AppName+e.StepName+dd.Name];
			}
			if (currentSteps.ContainsKey(e.AppName + e.StepName))
			{
				so = (StepObject)currentSteps[e.AppName + e.StepName];
			}
			if (so != null)
			{
				so.PlaceOnHold(e.User);
			}
			else
			{
				throw new ApplicationException ("Object (" + e.StepName + ") type (" + "Step" + ") was not found in the Status.");
			}
		}

		/// <summary>
		/// Uses the same lookup order as PlaceOnHold: the plain entry overrides a file-watch entry,
		/// and a missing entry raises ApplicationException.
		/// </summary>
		private void ResumeFromHold(StepActionEventArgs e, StepObject so)
		{
			DependencyData dd = CheckFileWatchDependency(e.AppName, e.StepName);
			if (dd != null &&currentSteps.Contains(e.AppName+e.StepName+dd.Name))
			{
				so = (StepObject)currentSteps[e.AppName+e.StepName+dd.Name];
			}
			if (currentSteps.ContainsKey(e.AppName + e.StepName))
			{
				so = (StepObject)currentSteps[e.AppName + e.StepName];
			}
			if (so != null)
			{
				so.ResumeFromHold(e.User);
			}
			else
			{
				throw new ApplicationException ("Object (" + e.StepName + ") type (" + "Step" + ") was not found in the Status.");
			}
		}

		/// <summary>
		/// Clears the persisted status record for a step, identified by name, type "Step" and
		/// application. currentSteps is not touched.
		/// </summary>
		private void RemoveStep(string appName, string name)
        {
            Status sObj = new Status();
			StatusData sd = new StatusData();
			sd.ObjectName = name;
			sd.ObjectType = ObjectTypes.Step.ToString();
			sd.AppName = appName;
			sObj.RemoveStatusEntry(sd);
        }

		/// <summary>
		/// A file-watch entry is removed under its dependency key. A plain entry is removed, and if
		/// it is run-once its definition and schedule are deleted first. With no entry, only a
		/// warning is logged and the stored status record is cleared.
		/// </summary>
		private void Remove(StepActionEventArgs e, StepObject so)
		{
			DependencyData dd = CheckFileWatchDependency(e.AppName, e.StepName);
			if (dd != null)
			{
				so = (StepObject)currentSteps[GetKeyDepends(dd)];
				so.Remove(e.User);
				currentSteps.Remove(GetKeyDepends(dd));
				so.Dispose();
			}
			else if (currentSteps.ContainsKey(GetKey(e)))
			{
				so = (StepObject)currentSteps[e.AppName+e.StepName];
				so.Remove(e.User);
				// A run-once step is deleted from storage while its entry is still in the table.
				// Removal from the table and disposal follow.
				if(so.Step.RunOnce)
				{
					MyTrace.WriteLineInfo(string.Format("Deleting run once Step {0} {1} run once {2}.", so.Step.AppName, so.Step.Name, so.Step.RunOnce.ToString()));
					DeleteStep(so);
				}
				currentSteps.Remove(e.AppName + e.StepName);
				so.Dispose();
			}
			else
			{
				MyTrace.WriteLineWarning("No current Step on remove request for Step " + e.AppName + " " + e.StepName);
				RemoveStep(e.AppName, e.StepName);
			}
		}

		/// <summary>
		/// Runs under the named "StepObject" lock, which the process methods also take, so actions
		/// do not interleave with the startup scans. Actions not listed in the switch are ignored.
		/// Exceptions are logged and not rethrown, so a failed action does not propagate to whoever
		/// raised the event.
		/// </summary>
		public void step_StepAction(object sender, StepActionEventArgs e)
		{
			using (LockToken token = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
			{
				StepObject so = null;
				try
				{
					switch (e.Action)
					{
						case ObjectAction.Execute:
							ExecuteOnDemand(e, so);
							break;
						case ObjectAction.ExecuteOverrideDependenies:
							ExecuteOnDemand(e, so);
							break;
						case ObjectAction.Remove:
							Remove(e, so);
							break;
						case ObjectAction.Hold:
							PlaceOnHold(e, so);
							break;
						case ObjectAction.ResumeFromHold:
							ResumeFromHold(e, so);
							break;
					}
				}
				catch(Exception exp)
				{
					MyTrace.WriteLineError("Unexpected error. " + exp.ToString());
				}
			}
		}
		/// <summary>
		/// Handles a change to a step definition in stages, and each stage takes its own SyncRoot
		/// lock that covers only the statement after it. The stages are: delete, disabled or
		/// unscheduled, schedule not due today, time-window checks, and finally add or update.
		/// </summary>
		public void step_ChangedStep(object sender, StepChangedEventArgs e)
		{
			StepData sd = e.StepData;
			StepObject so = null;
			// For a Delete, the plain entry, if present, is removed, disposed and dropped from the
			// table. Any other change type continues to the next stage.
			using (LockTokenOn token = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
			if (e.EventChangedType == EventChangedTypes.Delete)
			{
				if (currentSteps.ContainsKey (GetKey (sd)))
				{
					so = (StepObject) currentSteps[GetKey (sd)];
					so.Remove (e.StepData.ModUser);
					so.Dispose ();
					currentSteps.Remove (GetKey (sd));
				}
				return;
			}
// If we are processing a change we are always 
// dealing with a real step not a step with dependencies.
			using (LockTokenOn token = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
			if(sd.Enabled == false
				|| sd.SchedName == null
				|| sd.SchedName.Length == 0
				|| sd.SchedName == "<none>")
				
			{
				DependencyData dd = CheckFileWatchDependency(sd.AppName, sd.Name);
				if (dd != null && dd.DependencyType == DependencyTypes.FileWatch)
				{
					// The Hashtable indexer returns null for a missing key, which is why the
					// result is checked before use.
					so = (StepObject) currentSteps[GetKeyDepends (dd)];
					if (so != null)
					{
						so.Dispose ();
						so.Remove ();
						currentSteps.Remove (GetKeyDepends (dd));
					}
				}
				if (currentSteps.ContainsKey (GetKey (sd))
					&& ((StepObject) currentSteps[GetKey (sd)]).statusData.StatusCode == StatusCodeValue.Waiting)
				{
					so = (StepObject) currentSteps[GetKey (sd)];
					so.Dispose ();
					so.Remove ();
					currentSteps.Remove (GetKey (sd));
				}
				return;
			}
// Determine if the step has expired based on the schedule date/time
			ISchedules schedules = new Schedules();
			// A schedule whose next run date is not today ends processing here. For example, a
			// NextRunDate of tomorrow leaves the table unchanged.
			ScheduleData scd = (ScheduleData)schedules.Item(sd.AppName, sd.SchedName);
			if (scd.NextRunDate.Date.CompareTo(DateTime.Now.Date) != 0)
			{
				return;
			}
			// The first branch is empty on purpose: when the start time is still ahead today,
			// processing falls through to the add/update stage. When the start time has passed and
			// the schedule is not RunAllTime, an existing entry only gets the new StepData. A
			// missing entry is created only for RunBetweenTimes while the end time is still ahead.
			// For example, a window of 08:00–18:00 at 12:00 adds an entry, while at 19:00
			// processing falls through.
			using (LockTokenOn token = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
			if(scd.NextRunDate.Date.CompareTo(DateTime.Now.Date) == 0 && scd.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) >= 0)
			{
			}
			else if(scd.NextRunDate.Date.CompareTo(DateTime.Now.Date) == 0 && scd.RunBetween != ScheduleRecurringOptions.RunAllTime)
			{
				// Find the step in the current list and update it with the latest data
				if (currentSteps.ContainsKey(GetKey(sd)))
				{
					so = (StepObject)currentSteps[GetKey(sd)];
					if (so != null)
					{
						so.StepData = sd;
					}
					return;
				}
				else if(scd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes && scd.EndTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) > 0)
				{
					so = new StepObject(null, sd, true);
					currentSteps.Add(GetKey(sd), so);
					return;
				}
			}
			// Add creates an entry only when the key is absent, and logs any failure. Update
			// copies selected definition fields into the existing StepData, keeping its run state,
			// or builds a new entry with restart number -1. Other change types do nothing here.
			using (LockTokenOn token = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
			if(e.EventChangedType == EventChangedTypes.Add)
			{
				if (!currentSteps.Contains(GetKey(sd)))
				{
					try
					{
						so = new StepObject(null, sd, true);
						currentSteps.Add(GetKey(sd), so);
					}
					catch(Exception exp)
					{
						MyTrace.WriteLineErrorEx(string.Format("Unable to add step to current list.  AppGroup {0}, Step Name {1}.  ", sd.AppName, sd.Name) + exp.Message, exp);
					}
				}
			}
			else if(e.EventChangedType == EventChangedTypes.Update)
			{
				if (currentSteps.ContainsKey(GetKey(sd)))
				{
					so = (StepObject) currentSteps[GetKey(sd)];
					so.StepData.SchedName = sd.SchedName;
					so.StepData.ComputerGroup = sd.ComputerGroup;
					so.StepData.Description = sd.Description;
					so.StepData.StepOperations = sd.StepOperations;
					so.StepData.ParamList = sd.ParamList;
					so.StepData.RunOnce = sd.RunOnce;
					so.StepData.ScheduleEnabled = sd.ScheduleEnabled;
				}
				else
				{
					sd.RestartOperationSeqNbr = -1;
					so = new StepObject(null, sd, true);
				}
				// For an existing entry this stores the same object again. For a missing one it
				// inserts the newly built entry.
				currentSteps[GetKey(sd)] = so;
			}
		}
		/// <summary>
		/// Applies a schedule change to every entry that uses it, and then calls
		/// ProcessScheduledSteps to add today's steps that are not yet present.
		/// </summary>
		public void schedule_ChangedSchedule(object sender, ScheduleChangedEventArgs e)
		{
// Find all the steps that match the schedule name also affecting overall order of dependency.
			StepObject so = null;
			// The loop enumerates a copy of the table because Remove below deletes entries from
			// currentSteps, which would invalidate an enumerator over the live table.
			using (LockTokenOn token = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
				foreach (DictionaryEntry de in new Hashtable(currentSteps))
				{
					so = (StepObject)de.Value;
					if (so.Step.SchedName == e.ScheduleData.SchedName && so.Step.AppName == e.ScheduleData.AppName)
					{
						// The entry is reset when its start time is still ahead and the schedule
						// is not RunSpecificTimes, or when a RunSpecificTimes schedule runs later
						// today. Otherwise, with no later run today, the entry is removed (only if
						// its step is enabled) and skipped. In the remaining cases only the
						// schedule data below is replaced.
						if(e.ScheduleData.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) >= 0
							&& e.ScheduleData.RunBetween != ScheduleRecurringOptions.RunSpecificTimes)
						{
							so.ScheduleReset(e.ScheduleData, false);
						}
						else if(EsManager.ScheduleRunsLaterToday(e.ScheduleData) && e.ScheduleData.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
						{
							so.ScheduleReset(e.ScheduleData, false);
						}
						else if(!EsManager.ScheduleRunsLaterToday(e.ScheduleData))
						{
							if (so.StepData.Enabled)
							{
								// The static Remove takes the type lock while this method still
								// holds the SyncRoot lock.
								Remove(so.StepData.AppName, so.StepData.Name);
								RemoveStep(so.StepData.AppName, so.StepData.Name);
							}
							continue;
						}
						so.sd = e.ScheduleData;
					}
				}
			// Called after the SyncRoot lock is released. It takes the named "StepObject" lock
			// itself.
			ProcessScheduledSteps();
		}
		/// <summary>
		/// Reacts only to dependencies on steps, and takes no lock on the table. FileWatch
		/// dependencies own separate entries keyed with the dependency name, while other dependency
		/// types are attached to the step's plain entry as DependencyData.
		/// </summary>
		public void dependency_changedDependency(object sender, DependencyChangedEventArgs e)
		{
			DependencyData dd = e.DependencyData;
			if(dd.ObjectType != ObjectTypes.Step.ToString())
			{
				return;
			}
			StepObject so = null;
			if (e.EventChangedType == EventChangedTypes.Delete)
			{
				// A deleted file-watch dependency removes its own entry. Otherwise the plain entry
				// just loses its DependencyData. When neither key exists, nothing changes.
				if (currentSteps.ContainsKey (GetKeyDepends (dd)))
				{
					so = (StepObject) currentSteps[GetKeyDepends (dd)];
					so.Remove();
					so.Dispose ();
					currentSteps.Remove (GetKeyDepends (dd));
					return;
				}
				else if(currentSteps.ContainsKey (GetKey (e)))
				{
					so = (StepObject) currentSteps[GetKey (e)];
					so.DependencyData = null;
					return;
				}
			}
			StepData sd = null;
			if (e.EventChangedType == EventChangedTypes.Update)
			{
				// A file-watch update reloads the step definition and replaces any existing entry.
				// The replacement is recreated only while the dependency is enabled, so disabling
				// it simply drops the entry.
				if (dd.DependencyType == DependencyTypes.FileWatch)
				{
					sd = (StepData) (GetSteps()).Item (dd.AppName, dd.ObjectName);
					sd.RestartOperationSeqNbr = -1;
					if (currentSteps.ContainsKey (GetKeyDepends (dd)))
					{
						so = (StepObject) currentSteps[GetKeyDepends (dd)];
						so.RemoveStep();
						so.Dispose();
						currentSteps.Remove (GetKeyDepends (dd));
						so = null;
						if (dd.Enabled)
						{
							so = new StepObject (null, sd, dd);
							currentSteps.Add (GetKeyDepends (dd), so);
						}
					}
					else if (dd.Enabled)
					{
						so = new StepObject (null, sd, dd);
						currentSteps.Add (GetKeyDepends (dd), so);
					}
					return;
				}
				if (currentSteps.ContainsKey (GetKey (e)))
				{
					so = (StepObject) currentSteps[GetKey (e)];
					so.DependencyData = dd;
				}
			}

			if (e.EventChangedType == EventChangedTypes.Add)
			{
				if (dd.DependencyType == DependencyTypes.FileWatch)
				{
					sd = (StepData) (GetSteps()).Item (dd.AppName, dd.ObjectName);
					// Hashtable.Add throws ArgumentException if an entry already exists under this
					// dependency key.
					sd.RestartOperationSeqNbr = 0;
					so = new StepObject(null, sd, dd);
					currentSteps.Add(GetKeyDepends(dd), so);
				}
				else if(sd != null && currentSteps.ContainsKey (GetKey (sd)))
				{
					so = (StepObject) currentSteps[GetKey (sd)];
					so.DependencyData = dd;
					so.IgnoreDependencies = false;
				}
			}

			// A reset is accepted only for an enabled FileWatch dependency. A reset for any other
			// type throws ApplicationException out of this handler, because the handler has no
			// catch.
			if (e.EventChangedType == EventChangedTypes.Reset)
			{
				if(!dd.Enabled)
				{
					return;
				}
				if (dd.DependencyType != DependencyTypes.FileWatch)
				{
					string msg = "A reset can only be preformed on File System watch dependencies.";
					MyTrace.WriteLineError(msg);
					throw new ApplicationException(msg);
				}
				if (currentSteps.ContainsKey (GetKeyDepends (dd)))
				{
					so = (StepObject) currentSteps[GetKeyDepends (dd)];
					so.Remove(e.User);
					so.Dispose ();
				}
				sd = (StepData) (GetSteps()).Item (dd.AppName, dd.ObjectName);
				so = new StepObject(null, sd, dd);
				// Uses indexer assignment instead of Add, so a reset works whether or not an entry
				// already exists.
				currentSteps[GetKeyDepends(dd)] = so;
			}
		}

		static void DeleteStep(StepObject so)
		{
			ISteps iStep = (ISteps) Activator.GetObject(typeof(ISteps), Remote.Url("Steps"));
			iStep.Delete(so.Step);
			if(so.Step.SchedName != null && so.Step.SchedName.Length > 0 && so.Step.SchedName != "<none>")
			{
				EsManager.DeleteSchedule(so.sd);
			}
		}

		/// <summary>
		/// Removes an entry by its plain key under the type lock, deleting a run-once step's
		/// definition and schedule and clearing its parallel list before disposal.
		/// </summary>
		internal static void Remove (string appName, string name)
		{
			lock (typeLockObject)
			{
				// Looks up only the plain app+step key, so file-watch entries keyed with a
				// dependency name are not matched.
				if (currentSteps.ContainsKey (appName + name))
				{
					StepObject so = (StepObject) currentSteps[appName + name];
					if(so.Step.RunOnce)
					{
						MyTrace.WriteLineInfo(string.Format("Deleting run once Step {0} {1} run once {2}.", so.Step.AppName, so.Step.Name, so.Step.RunOnce.ToString()));
						DeleteStep(so);
					}
					if (so.parallelList != null && so.parallelList.Count > 0)
					{
						so.parallelList.Clear();
					}
					so.Dispose();
					currentSteps.Remove (appName + name);
				}
			}
		}

		/// <summary>
		/// Creates the Steps instance once and returns the cached one on later calls.
		/// </summary>
		internal Steps GetSteps()
		{
			if (step == null)
			{
				step = new Steps();
			}
			return step;
		}

		/// <summary>
		/// Calls Items("") up to three times until it returns a non-empty list. For example, empty,
		/// empty, then five groups returns the five. After three empty results it logs an error and
		/// returns the empty list, and callers treat that as nothing to do.
		/// </summary>
		private SortedList GetAppGroups()
		{
			if (apps == null || reloadAppGroups)
			{
				apps = (IFacade) Activator.GetObject(typeof(IFacade), Remote.Url(FacadeUrl.ApplicationGroups.ToString()));
			}
			int tries = 0;
			SortedList sl = null;
			do
			{
				sl = apps.Items ("");
				tries++;

			} while (sl.Count == 0 && tries < 3);

			if (sl.Count == 0)
			{
				MyTrace.WriteLineError("Unable to enumerate the Application Groups in StepsManager.");
			}

			return sl;
		}

		/// <summary>
		/// Under the named lock, walks the steps scheduled for the current date and deals with
		/// those whose schedule is due today but whose start time has already passed. It either
		/// leaves them in error, starts them, or reschedules them according to ScheduleStartup and
		/// RunBetween.
		/// </summary>
		internal void ProcessOutOfDate()
		{
			using (LockToken token = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
			{
				// If UpdateNextRunDate throws, the comparison below uses the value held before
				// that call.
				DateTime nextRunDate = ScheduleData.LowDate;
				Steps s = GetSteps();

				StepData sd;
// Get schedules with todays next date processed (which is really for yesterday).
				ScheduleData scd;
				Schedules iSchedules = new Schedules();
		// Get today's scheduled (yesterday's actually) steps for all the application groups
				DateTime dtNow = DateTime.Now;
				SortedList scheduledList = s.ScheduledByDate(dtNow);
		// Reluctantly for the moment I am going to forgo multithreading for this operation.
				using (LockTokenOn on = new SyncLockOn(scheduledList.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
				foreach (DictionaryEntry sli in scheduledList)
				{
					sd = (StepData)sli.Value;

					// Steps that are disabled, have no schedule name, or have a disabled or
					// missing schedule are skipped.
					if (sd.SchedName == null
						|| sd.Enabled == false
						|| sd.SchedName.Trim().Length == 0)
					{
						continue;
					}
					scd = null;
					scd = (ScheduleData)iSchedules.Item(sd.AppName, sd.SchedName);
					if (scd == null || scd.Enabled == false)
					{
						continue;
					}
					if((scd.NextRunDate.Date).CompareTo(dtNow.Date) == 0)
					{
						if(scd.StartTime.TimeOfDay.CompareTo(dtNow.TimeOfDay) < 0)
						{
							// With ProcessLeaveInPending, a RunOnce schedule, or a RunBetweenTimes
							// schedule whose window has ended, gets an unstarted entry and an
							// Error status. A RunBetweenTimes schedule still inside its window
							// matches neither branch below, so no entry is created for it.
							if(scd.ScheduleStartup == ScheduleStartupOptions.ProcessLeaveInPending && scd.RunBetween != ScheduleRecurringOptions.RunAllTime)
							{
								if(scd.RunBetween == ScheduleRecurringOptions.RunOnce)
								{
									StepObject so= new StepObject(null, sd, false);
									currentSteps.Add(GetKey(sd), so);
									CurrentObject.UpdateStatus("", null, sd, null, StatusCodeValue.Error, "The schedule date/time passed or the Executive Server was restarted when the Step may have been running.", new StatusData());
									continue;
								}
								if(scd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes && scd.EndTime.TimeOfDay.CompareTo(dtNow.TimeOfDay) <= 0)
								{
									StepObject so= new StepObject(null, sd, false);
									currentSteps.Add(GetKey(sd), so);
									CurrentObject.UpdateStatus("", null, sd, null, StatusCodeValue.Error, "The schedule date/time passed or the Executive Server was restarted when the Step may have been running.", new StatusData());
									continue;
								}
							}
							// With ProcessStartNow or RunAllTime: a RunOnce step becomes an
							// OnDemand entry under the process's Windows account. A RunAllTime
							// step is added only if its advanced next run date is still today. A
							// RunBetweenTimes step is added while now is at or before its end
							// time, and is rescheduled otherwise. For example, a window of
							// 08:00–17:00 at a restart time of 18:30 only advances the schedule.
							if(scd.ScheduleStartup == ScheduleStartupOptions.ProcessStartNow || scd.RunBetween == ScheduleRecurringOptions.RunAllTime)
							{
								if(scd.RunBetween == ScheduleRecurringOptions.RunOnce)
								{
									StepObject so= new StepObject(null, sd , StatusCodeValue.OnDemand, WindowsIdentity.GetCurrent().Name);
									currentSteps.Add(GetKey(sd), so);
								}
								else if(scd.RunBetween == ScheduleRecurringOptions.RunAllTime)
								{
									try
									{
										nextRunDate = iSchedules.UpdateNextRunDate(scd, true);
									}
									catch(ApplicationException aex)
									{
										MyTrace.WriteLineError(aex.Message);
									}
									if(nextRunDate.Date.CompareTo(dtNow.Date) == 0)
									{
										StepObject so = new StepObject(null, sd, true);
										currentSteps.Add(GetKey(sd), so);
									}
								}
								else if(scd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes)
								{
									if(dtNow.TimeOfDay.CompareTo(scd.EndTime.TimeOfDay) <= 0)
									{
										StepObject so = new StepObject(null, sd, true);
										currentSteps.Add(GetKey(sd), so);
									}
									else
									{
										try
										{
											iSchedules.UpdateNextRunDate(scd, true);
										}
										catch(ApplicationException aex)
										{
											MyTrace.WriteLineError(aex.Message);
										}
									}
								}
							}
							else if(scd.ScheduleStartup == ScheduleStartupOptions.ProcessRemoveAndReschedule)
							{
// People are funny in that they go by their own comfortable math of today or tomorrow.  Tomorrow presents a problem so that's what 
// we are fixing here.  We already know from the if statement above that the step is out of date, no question.
// so it should not pass this way.  
								CurrentObject.UpdateStatus("", null, sd, null, (StatusCodeValue)StatusCodeValue.Deleted, "Removed from status on restart and determination of expired schedule.  The schedule has been updated.", new StatusData());
								// Marks the step Deleted in status and saves the schedule. No
								// table entry is created.
								iSchedules.Update(scd);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one entry per enabled FileWatch dependency whose step is enabled, keyed by the
		/// dependency, with restart number 0. Hashtable.Add throws ArgumentException on an existing
		/// key, and this method has no catch.
		/// </summary>
		internal void ProcessFileWatchSteps()
		{
			using (LockToken token = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
			{
				appGroupList = GetAppGroups();

				if (appGroupList.Count == 0)
				{
					return;
				}

				using (LockTokenOn onToken = new SyncLockOn(appGroupList.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
					foreach (DictionaryEntry dsd in appGroupList)
					{
						ApplicationData ssd = (ApplicationData) dsd.Value;
		// iterating over dependencies will be better in the long run but we need to follow the object to the stepsStatus for now.
						SortedList dependencyList = new Dependency().DependencyByType(ssd.AppName, DependencyTypes.FileWatch, ObjectTypes.Step.ToString());
						using (LockTokenOn sLockOn = new SyncLockOn(dependencyList.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
						foreach(DictionaryEntry de in dependencyList)
						{
							DependencyData dd = (DependencyData)de.Value;
							if(dd.Enabled)
							{
								step = GetSteps();
								StepData sd = (StepData) step.Item(dd.AppName, dd.ObjectName);
								if(sd.Enabled)
								{
									sd.RestartOperationSeqNbr = 0 ;
									StepObject so = new StepObject(null, sd, dd);
									currentSteps.Add(GetKeyDepends(dd), so);
								}
							}
						}
					}
				return;
			}
		}

		/// <summary>
		/// Adds entries, with restart number -1, for today's steps that are enabled,
		/// schedule-enabled, have a non-blank schedule name and are not already present. Because
		/// existing keys are skipped, repeated calls such as the one from schedule_ChangedSchedule
		/// leave current entries untouched. Errors are logged.
		/// </summary>
		internal void ProcessScheduledSteps()
		{
			using (LockToken token = new SyncLock("StepObject", EsManager.DefaultLockObjectTimeout).Lock())
			{
				try
				{
					appGroupList = GetAppGroups();

					if (appGroupList.Count == 0)
					{
						return;
					}

					step = GetSteps();
		// First ensure that we have the latest definition file of the step.
					using (LockTokenOn onToken = new SyncLockOn(appGroupList, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
					foreach (DictionaryEntry dsd in appGroupList)
					{
						ApplicationData ssd = (ApplicationData) dsd.Value;
						SortedList todayStepObjectSL = step.TodayItems(ssd.AppName);
						// Reluctantly for the moment I am going to forgo multithreading for this operation.
						using (LockTokenOn twoLock = new SyncLockOn(todayStepObjectSL.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
						foreach (DictionaryEntry de in todayStepObjectSL)
						{
							StepData sd = (StepData) de.Value;
							if ( sd.SchedName != null
								&& sd.Enabled
								&& sd.SchedName.Trim().Length != 0
								&& sd.ScheduleEnabled
								&& !currentSteps.ContainsKey(GetKey(sd)))
							{
								sd.RestartOperationSeqNbr = -1 ;
								StepObject so = new StepObject(null, sd, true);
								currentSteps.Add(GetKey(sd), so);
							}
						}
					}
					return;
				}
				catch (Exception exp)
				{
					MyTrace.WriteLineErrorEx(exp.Message, exp);
				}
			}
		}

		/// <summary>
		/// Appends the dependency name only when it names an existing FileWatch dependency. For
		/// example, app "Pay", step "Run" and file-watch dependency "Drop" give "PayRunDrop", while
		/// a dependency of another type gives "PayRun".
		/// </summary>
		string GetKey(StepActionEventArgs e)
		{
			if(e.DependencyName != null && e.DependencyName.Length != 0)
			{
				DependencyData dd = (DependencyData)(new Dependency()).Item(e.AppName, e.DependencyName);
				if(dd != null && dd.DependencyType == DependencyTypes.FileWatch)
				{
					return e.AppName + e.StepName + e.DependencyName;
				}
				return e.AppName + e.StepName;
			}
			return e.AppName + e.StepName;
		}
		string GetKey(StepData stepData)
		{
			return stepData.AppName + stepData.Name;
		}
		string GetKey(DependencyChangedEventArgs e)
		{
			return e.DependencyData.AppName + e.DependencyData.ObjectName;
		}
		/// <summary>
		/// Produces the same form as the file-watch case of GetKey(StepActionEventArgs),
		/// app+object+dependency name, so both find the same entry.
		/// </summary>
		string GetKeyDepends(DependencyData dd)
		{
			return dd.AppName + dd.ObjectName + dd.Name;
		}

		/// <summary>
		/// Resets each entry that has a schedule name against freshly loaded schedule data. An
		/// exception stops the loop, so the remaining entries are not reset, and the error is
		/// logged.
		/// </summary>
		internal static void TimeHasChanged()
		{
			try
			{
				StepObject so = null;
				ISchedules schedules = new Schedules();
				using (LockTokenOn onToken = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
				foreach (DictionaryEntry de in StepsManager.currentSteps)
				{
					so = (StepObject) de.Value;
					if(so.Step.SchedName != null && so.Step.SchedName.Trim().Length != 0) {	// Ignoring schedules
						so.ScheduleReset ((ScheduleData) schedules.Item(so.Step.AppName,so.Step.SchedName), true);
					}
				}
			}
			catch (Exception exp)
			{
				MyTrace.WriteLineErrorEx("Unable to process time change for Step.  " + exp.Message, exp);
			}
		}

		/// <summary>
		/// Looks up the plain app+step key without taking a lock, and returns null when the key is
		/// absent.
		/// </summary>
		internal StepObject CurrentListItem(string appName, string name)
		{
			if (currentSteps.Contains(appName + name))
			{
				return (StepObject)currentSteps[appName + name];
			}
			return null;
		}

		/// <summary>
		/// Disables the timers of every entry under the SyncRoot lock. The entries themselves stay
		/// in the table.
		/// </summary>
		internal static void Stop()
		{
			using (LockTokenOn onToken = new SyncLockOn(currentSteps.SyncRoot, "StepsManager", EsManager.DefaultLockObjectTimeout).Lock())
			foreach (DictionaryEntry de in currentSteps)
			{
				((StepObject) de.Value).DisableTimers();
			}
		}
	}
}
