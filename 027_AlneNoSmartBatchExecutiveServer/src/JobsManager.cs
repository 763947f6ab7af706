using System;
using System.Collections;
using System.Security.Principal;
using System.Text;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	/// <summary>
	/// Handles starting up Jobs in relation to the Schedule
	/// or a dependency.
	/// </summary>
	internal sealed class JobsManager : MarshalByRefObject
	{
		internal static readonly JobsManager Instance = new JobsManager();

		IFacade apps;
		Jobs job;
		SortedList appGroupList;
		private static object typeLockObject = new Object();
		internal static Hashtable currentJobs = new Hashtable();
		// Used for command-line testing
		internal bool reloadAppGroups;

		///<summary>
		///Private constructor to create a singleton instance of this class
		///</summary>
		JobsManager()
		{
			try
			{	
				IJobs iJobs = (IJobs)Activator.GetObject(typeof(IJobs),Remote.Url("Jobs"));
				iJobs.jobAction += new JobActionEventHandler(job_JobAction);
				iJobs.changedJob += new JobChangedEventHandler(job_ChangedJob);
				ISchedules schedules = (ISchedules)Activator.GetObject(typeof(ISchedules), Remote.Url("Schedules"));
				schedules.changedSchedule += new ScheduleChangedEventHandler(schedule_ChangedSchedule);
				IDependency iDependency = (IDependency)Activator.GetObject(typeof(IDependency), Remote.Url("Dependency"));
				iDependency.changedDependency +=new DependencyChangedEventHandler(dependency_changedDependency);
			}
			catch(Exception ex)
			{
				MyTrace.WriteEventLog(MyTrace.ESEventLogSource,ex.Message);
				MyTrace.WriteLineErrorEx("Failed during startup.  " + ex.Message,ex);
			}
		}

		/// <summary>
		/// Counts how many instances of the Schedule the passed in Schedule is being used in.
		/// </summary>
		/// <param name="sd"></param>
		/// <returns></returns>
		internal static int UsingScheduleCount(ScheduleData sd)
		{
			lock (typeLockObject)
			{
				int count = 0;


				using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
				{
					foreach(DictionaryEntry de in currentJobs)
					{
						JobObject jo = de.Value as JobObject;

						if (jo.Job.SchedName == sd.SchedName && 
							jo.Job.AppName == sd.AppName)
						{
							count++;
						}
					}
				}

				return count;
			}
		}

		DependencyData CheckFileWatchDependency(string appName,string jobName)
		{
			using (new SyncLockOn(currentJobs.Values.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			{
				// Go through all the dependencies to see if we are a file watch
				foreach(JobObject job in currentJobs.Values)
				{
					// if we are a dependant
					if (job.DependencyData != null)
					{
						if (job.DependencyData.DependencyType == DependencyTypes.FileWatch)
						{
							// and we match
							if (appName == job.Job.AppName && jobName == job.Job.Name)
							{
								return job.DependencyData;	
							}
						}
					}
				}
			}

			return null;
		}

		private void ExecuteOnDemand(JobActionEventArgs e,JobObject jo)
		{
			DependencyData dd = CheckFileWatchDependency(e.AppName,e.JobName);

			if (dd != null)
			{
				// The step and operation numbers are decremented before use, so the callee sees
				// values one lower than the request carried.
				e.StepSeqNbr--;
				e.OperationSeqNbr--;
				// A file-watch job is keyed by application, job and dependency name, so it is
				// looked up with GetKeyDepends rather than application plus job name.
				jo = currentJobs[GetKeyDepends(dd)] as JobObject;
				jo.ExecuteOnDemandFsw(e.StepSeqNbr,e.OperationSeqNbr,e.User);
			}
			else
			{
				if (currentJobs.ContainsKey(e.AppName + e.JobName))
				{
					jo = currentJobs[e.AppName + e.JobName] as JobObject;
					if (e.Action == ObjectAction.ExecuteOverrideDependenies)
					{
						jo.IgnoreDependencies = true;
					}
					else
					{
						jo.IgnoreDependencies = false;
					}
					e.StepSeqNbr--;
					e.OperationSeqNbr--;
					jo.ExecuteOnDemand(e.StepSeqNbr,e.OperationSeqNbr,e.User);
				}
				else
				{
					JobData submitJobData = (JobData)new Jobs().Item(e.AppName,e.JobName);

					// Post-decrement: the restart numbers get the values as received, and the
					// decrement only changes the event args afterwards, unlike the two branches
					// above.
					submitJobData.RestartOperationSeqNbr = e.OperationSeqNbr--;
					submitJobData.RestartStepSeqNbr = e.StepSeqNbr--;
					jo = new JobObject(submitJobData,StatusCodeValue.OnDemand,e.User);
					currentJobs.Add(e.AppName + e.JobName,jo);
				}
			}
		}
		private void PlaceOnHold(JobActionEventArgs e,JobObject jo)
		{

			DependencyData dd = CheckFileWatchDependency(e.AppName,e.JobName);

			if (dd != null)
			{
				if (currentJobs.Contains(e.AppName+e.JobName+dd.Name))
				{
					jo = currentJobs[e.AppName + e.JobName + dd.Name] as JobObject;
				}
			}

			// When a plain job entry exists under application plus job name it replaces any
			// file-watch entry found above, so the plain entry wins.
			if (currentJobs.ContainsKey(e.AppName + e.JobName))
			{
				jo = currentJobs[e.AppName + e.JobName] as JobObject;
			}

			if (jo != null)
			{
				jo.PlaceOnHold(e.User);
			}
			else
			{
				// Reached only when neither a file-watch entry nor a plain entry exists for the
				// job.
				throw new ApplicationException("Object (" + e.JobName + ") type (" + ObjectTypes.Job.ToString() + ") was not found in the Status."); 
			}

		}
		private void ResumeFromHold(JobActionEventArgs e,JobObject jo)
		{
			
			DependencyData dd = CheckFileWatchDependency(e.AppName,e.JobName);

			if (dd != null)
			{
				if (currentJobs.Contains(e.AppName+e.JobName+dd.Name))
				{
					jo = currentJobs[e.AppName + e.JobName + dd.Name] as JobObject;
				}
			}

			// As in PlaceOnHold, a plain entry found here overrides the file-watch entry chosen
			// above.
			if (currentJobs.ContainsKey(e.AppName + e.JobName))
			{
				jo = currentJobs[e.AppName + e.JobName] as JobObject;
			}

			if (jo != null)
			{
				jo.ResumeFromHold(e.User);
			}
			else
			{
				throw new ApplicationException("Object (" + e.JobName + ") type (" + ObjectTypes.Job.ToString() + ") was not found in the Status."); 
			}
		}

		/// <summary>
		/// This event handler is responsible for managing the executive
		/// servers in-memory copy of the state of the schedulable
		/// objects.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void job_JobAction(object sender, JobActionEventArgs e)
		{
			using (new SyncLock("JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
			{
				JobObject jo=null;

				try
				{
					switch (e.Action)
					{
						case ObjectAction.Execute:
							ExecuteOnDemand(e,jo);
							break;
						case ObjectAction.Remove:
							Remove(e,jo);
							break;
						case ObjectAction.ExecuteOverrideDependenies:
							ExecuteOnDemand(e,jo);
							break;
						case ObjectAction.Hold:
							PlaceOnHold(e,jo);
							break;
						case ObjectAction.ResumeFromHold:
							ResumeFromHold(e,jo);
							break;
					}
				}
				catch (Exception ex)
				{
					if (jo!=null)
					{
						jo.statusData.StatusDetail = ex.ToString();
					}
					MyTrace.WriteLineError("Unexpected error. " + ex.ToString());
				}
			}

		}

		/// <summary>
		/// This event handler is responsible for managing the executive
		/// servers in-memory copy of the state of the schedulable
		/// objects.
		/// 
		/// This method filters to see if the job should be put
		/// on hold waiting for a time within the Schedule.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void job_ChangedJob(object sender, JobChangedEventArgs e)
		{
			JobData jd = e.JobData;

			JobObject jo = null;
			
			// If the job has been Deleted, remove it from the current list
			using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			if (e.EventChangedType == EventChangedTypes.Delete)
			{
				if (currentJobs.ContainsKey(GetKey(jd)))
				{
					jo = currentJobs[GetKey(jd)] as JobObject;
					jo.Remove(e.JobData.ModUser);
					jo.Dispose();
					MyTrace.WriteLineInfo(string.Format("3. Removed job {0}, {1}",jd.AppName,jd.Name));
					currentJobs.Remove(GetKey(jd));

				}
				return;
			}
			using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			if (!jd.Enabled
				|| jd.SchedName == null
				|| jd.SchedName.Length == 0
				|| jd.SchedName == "<none>")
			{
				DependencyData dd = CheckFileWatchDependency(jd.AppName,jd.Name);

				if (dd != null && dd.DependencyType == DependencyTypes.FileWatch)
				{
					jo = currentJobs[GetKeyDepends(dd)] as JobObject;
					if (jo != null)
					{
						jo.Dispose();
						jo.Remove();
						currentJobs.Remove(GetKeyDepends(dd));
					}
				}
				return;
			}


			// If the Schedule runs today
			ScheduleData sd = (ScheduleData)(new Schedules().Item(jd.AppName,jd.SchedName));

			// Only schedules whose next run date is today go on; any other date leaves the list
			// untouched.
			if (sd.NextRunDate.Date.CompareTo(DateTime.Now.Date)!=0) return;

			// If the Schedule is for today but after the current time
			using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			if (sd.NextRunDate.Date.CompareTo(DateTime.Now.Date)==0 &&
				sd.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay)>=0) {}
			// else it is not for today
			else if(sd.NextRunDate.Date.CompareTo(DateTime.Now.Date)==0 && sd.RunBetween != ScheduleRecurringOptions.RunAllTime)
			{
				if (currentJobs.ContainsKey(GetKey(jd)))
				{
					jo = currentJobs[GetKey(jd)] as JobObject;

					if (jo!=null) jo.Job = jd;

				}
				else if (sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes &&
					sd.EndTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay)>0)
				{
					// A 30-minute interval job whose window has not yet closed is added here and
					// the method returns, so the Insert and Update handling is skipped.
					jo = new JobObject(jd,true);
					jd.RestartStepSeqNbr = -1;
					jd.RestartOperationSeqNbr = -1;
					currentJobs.Add(GetKey(jd),jo);
					return;
				}
			}

			// Which object to use changes
			// The File Watcher Dependency uses JobData
			// and the Stored Object Dependency uses
			// JobObject

			// Put the object on hold to wait
			using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			if (e.EventChangedType == EventChangedTypes.Add)
			{
				// Insert never replaces an existing entry; a job already listed keeps its current
				// object.
				if (!currentJobs.Contains(GetKey(jd)))
				{
					try
					{
						jo = new JobObject(jd,true);
						currentJobs.Add(GetKey(jd),jo);
						jd.RestartStepSeqNbr = -1;
						jd.RestartOperationSeqNbr=-1;
					}
					catch (Exception ex)
					{
						MyTrace.WriteLineErrorEx(string.Format("Unable to add job to current list.  AppGroup {0}, Job Name {1}.  ",jd.AppName,jd.Name)+ex.Message,ex);
					}
				}
				return;
			}

			// Put the object on hold to wait
			using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			if (e.EventChangedType == EventChangedTypes.Update)
			{
				if (currentJobs.ContainsKey(GetKey(jd)))
				{
					jo = currentJobs[GetKey(jd)] as JobObject;
					jo.Job.SchedName = jd.SchedName;
					jo.Job.ComputerGroup = jd.ComputerGroup;
					jo.Job.Description = jd.Description;
					jo.Job.JobSteps = jd.JobSteps;
					jo.Job.ParamList = jd.ParamList;
					jo.Job.RunOnce = jd.RunOnce;
					jo.Job.ScheduleEnabled = jd.ScheduleEnabled;
				}
				else
				{
					jd.RestartStepSeqNbr = -1;
					jd.RestartOperationSeqNbr=-1;
					jo = new JobObject(jd,true);
				}
				// On Update the entry is written by indexer, so a job not yet listed is added and
				// an existing one is reassigned to itself after its fields are copied.
				currentJobs[GetKey(jd)] = jo;
			}
		}

		public void schedule_ChangedSchedule(object sender, ScheduleChangedEventArgs e)
		{

			JobObject jo=null;
			ArrayList removedJobs = new ArrayList();
			using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
			{
				// enumrate through list of current Jobs in the table created in mem
				foreach(DictionaryEntry de in currentJobs)
				{
					jo = de.Value as JobObject;
					// Every job on the changed schedule is reset; jobs whose schedule no longer
					// runs today are collected and removed after the loop.
					if (jo.Job.SchedName == e.ScheduleData.SchedName &&
						jo.Job.AppName == e.ScheduleData.AppName)
					{
						// if changed schedule starts after current time
						if (e.ScheduleData.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay)>=0 &&
							e.ScheduleData.RunBetween != ScheduleRecurringOptions.RunSpecificTimes)
						{
							jo.ScheduleReset(e.ScheduleData,false);
						}
						// if changed schedule starts on Today's schedule
						else if(EsManager.ScheduleRunsLaterToday(e.ScheduleData) &&
							e.ScheduleData.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
						{
							jo.ScheduleReset(e.ScheduleData,false);
						}
						else if (!EsManager.ScheduleRunsLaterToday(e.ScheduleData))
						{
							if (jo.Job.Enabled)
							{
								removedJobs.Add(jo);
							}
							continue;
						}
						jo.sd = e.ScheduleData;
					}
				}
				foreach (JobObject removedJob in removedJobs)
				{
					Remove(removedJob.Job.AppName,removedJob.Job.Name);
					RemoveJob(removedJob.Job.AppName,removedJob.Job.Name);
				}
			}
			// This last step was put in here to pick up new jobs that
			// didn't exist in the Status table rather then looping through
			// the jobs in the next part of the code that already exist in the Status
			// table and had a schedule associated with them at the executive startup.
			ProcessScheduledJobs();

		}

		public void dependency_changedDependency(object sender, DependencyChangedEventArgs e)
		{
			DependencyData dtData = e.DependencyData;

			// Dependencies that belong to anything other than a job are ignored.
			if (dtData.ObjectType != ObjectTypes.Job.ToString()) return;

			JobObject jo=null;

			if (e.EventChangedType == EventChangedTypes.Delete)
			{
				if (currentJobs.ContainsKey(GetKeyDepends(dtData))
					&& dtData.DependencyType == DependencyTypes.FileWatch)
				{
					jo  = currentJobs[GetKeyDepends(dtData)] as JobObject;
					jo.Remove();
					jo.Dispose();
					currentJobs.Remove(GetKeyDepends(dtData));
					return;
				}
				// jo is still null at this point, so the listed job is looked up by the
				// dependency's application and object name.
				if (dtData.DependencyType != DependencyTypes.FileWatch)
				{
					if (currentJobs.ContainsKey(GetKey(e)))
					{
						jo = currentJobs[GetKey(e)] as JobObject;
						jo.DependencyData = null;
						return;
					}
				}
			}
			JobData jd=null;
			if(e.EventChangedType == EventChangedTypes.Update)
			{
				// if the new JobData an FSW?
				if (dtData.DependencyType == DependencyTypes.FileWatch)
				{
					jd = (JobData)(GetJobs().Item(dtData.AppName,dtData.ObjectName));
					// Are we changing an existing dependency?
					if (currentJobs.ContainsKey(GetKeyDepends(dtData)))
					{
						jo  = currentJobs[GetKeyDepends(dtData)] as JobObject;
						// Just remove it
						jo.RemoveJob();
						jo.Dispose();
						currentJobs.Remove(GetKeyDepends(dtData));
						jo = null;
						// Add it to start watching the folder again
						if(dtData.Enabled)
						{
							// The file-watch object is rebuilt only when the dependency is still
							// enabled; a disabled one stays removed.
							jo = new JobObject(jd,dtData,0);
							currentJobs.Add(GetKeyDepends(dtData),jo);
						}
						return;
					}
					else if(dtData.Enabled)
					{
						jo = new JobObject(jd,dtData,0);
						currentJobs.Add(GetKeyDepends(dtData),jo);
						return;
					}
					return;
				}
				else
				{
					if (currentJobs.ContainsKey(GetKey(e)))
					{
						jo = currentJobs[GetKey(e)] as JobObject;
						jo.DependencyData = dtData;
						return;
					}

				}
			}
			if(e.EventChangedType == EventChangedTypes.Add)
			{
				// if the new JobData an FSW?
				if (dtData.DependencyType == DependencyTypes.FileWatch)
				{
					jd = (JobData)(GetJobs().Item(dtData.AppName,dtData.ObjectName));
					jo = new JobObject(jd,dtData,0);
					currentJobs.Add(GetKeyDepends(dtData),jo);
					return;
				}
				else
				{
					if (jo != null)
					{
						if (currentJobs.ContainsKey(GetKey(jo.Job)))
						{
							jo = currentJobs[GetKey(jo.Job)] as JobObject;
							jo.DependencyData = dtData;
							jo.IgnoreDependencies = false;
						}

					}
				}
			}
			// Placed on hold for dependency
			if(e.EventChangedType == EventChangedTypes.Reset)
			{
				// Disabled -- don't care if it is on hold
				if (!dtData.Enabled) return; // Nothing to do
				// A hold on a dependency can only reset a file-watch dependency; any other type
				// throws after logging.
				if (dtData.DependencyType != DependencyTypes.FileWatch)
				{
					string message = "A reset can only be preformed on File System watch dependencies.";
					MyTrace.WriteLineError(message);
					throw new ApplicationException(message);
				}
				// Do cleanup on any existing FSW Job
				if (currentJobs.ContainsKey(GetKeyDepends(dtData)))
				{
					jo  = currentJobs[GetKeyDepends(dtData)] as JobObject;

					jo.Remove(e.User);
					jo.Dispose();
					currentJobs.Remove(GetKeyDepends(dtData));
				}
				jd = (JobData)(GetJobs().Item(dtData.AppName,dtData.ObjectName));
				// The hold path rebuilds the watcher with -1 as the last argument, where the other
				// paths use 0.
				jo = new JobObject(jd,dtData,-1);
				currentJobs.Add(GetKeyDepends(dtData),jo);
				return;
			}

		}

		private void RemoveJob(string appName,string name)
		{		
			AlneNo.SmartBatch.Facade.Status statusBs = new AlneNo.SmartBatch.Facade.Status();

			StatusData statusData = new StatusData();

			statusData.ObjectName = name;
			statusData.ObjectType = ObjectTypes.Job.ToString();

			statusData.AppName = appName;
			statusBs.RemoveStatusEntry(statusData);
		}

		internal static void RemoveRunOnceOperations(StepData stepData)
		{
			Operations	opsFacade = null;
			OperationData od = null;
			// Verify if the job is run once, and verify if the Operations
			// are run once.  Remove the Operations if they are run once.
			foreach(DictionaryEntry de in stepData.StepOperations)
			{
				StepOperationData sod = (StepOperationData)de.Value;
				opsFacade = OperationsManager.Instance.GetOperations();
				od = (OperationData)opsFacade.Item(sod.AppName,sod.OperationName);

				if (od != null)
				{
					if (od.RunOnce)
					{
						opsFacade.Delete(od);
						EsManager.DeleteUserObjectObject(od.AppName,ObjectTypes.Operation,od.Name,od.ModUser);
					}
				}

			}

		}
		private static void RemoveRunOnce(JobObject jo)
		{
			// Returns at once for jobs that are not run-once, so the check below always holds and
			// the schedule is deleted only for run-once jobs.
			if (!jo.Job.RunOnce) return;

			if (jo.Job.RunOnce)
			{
				MyTrace.WriteLineInfo(string.Format("Deleting run once Job {0} {1} run once {2}.",jo.Job.AppName,jo.Job.Name,jo.Job.RunOnce.ToString()));
				IJobs iJobs = (IJobs)Activator.GetObject(typeof(IJobs),Remote.Url("Jobs"));
				iJobs.Delete(jo.Job);
			}

			if (!string.IsNullOrEmpty(jo.Job.SchedName) && jo.Job.SchedName != "<none>")
			{
				EsManager.DeleteSchedule(jo.sd);
			}
		}

		private void Remove(JobActionEventArgs e,JobObject jo)
		{
			
			DependencyData dd = CheckFileWatchDependency(e.AppName,e.JobName);

			if (dd != null)
			{
				// A file-watch entry is removed without RemoveRunOnce and without clearing the
				// status entry below.
				jo = currentJobs[GetKeyDepends(dd)] as JobObject;
				jo.Remove(e.User);
				currentJobs.Remove(GetKeyDepends(dd));
				jo.Dispose();
				return;
			}

			if (currentJobs.ContainsKey(GetKey(e)))
			{
				// The lookup uses application plus job name even though the ContainsKey check uses
				// GetKey(e), which can add the dependency name.
				jo = currentJobs[e.AppName + e.JobName] as JobObject;

				jo.Remove(e.User);
				RemoveRunOnce(jo);
				MyTrace.WriteLineInfo(string.Format("1. Removed job {0}, {1}",e.AppName,e.JobName));
				currentJobs.Remove(e.AppName + e.JobName);
				jo.Dispose();
				return;
			}
			else
			{
				MyTrace.WriteLineWarning(new StringBuilder("No current Job on remove request for Job ").Append(e.AppName).Append(" ").Append(e.JobName).ToString());
			}

			// The status entry is cleared only when no listed job matched.
			RemoveJob(e.AppName,e.JobName);
		}
		private static void DeleteJob(JobObject jo)
		{
			IJobs iJobs = (IJobs)Activator.GetObject(typeof(IJobs),Remote.Url("Jobs"));
			iJobs.Delete(jo.Job);
		}

		/// <summary>
		/// Removes a job from the in-memory list by application and job name, deleting it first if
		/// it is run-once. Callers outside the class use this to drop a listed job.
		/// </summary>
		internal static void Remove(string appName, string name)
		{
			lock (typeLockObject)
			{
				if (currentJobs.ContainsKey(appName + name))
				{
					JobObject jo = currentJobs[appName + name] as JobObject;
					RemoveRunOnce(jo);
					jo.Dispose();
					MyTrace.WriteLineInfo(string.Format("2. Removed job {0}, {1}",appName,name));
					currentJobs.Remove(appName + name);
				}
			}
		}

		Jobs GetJobs()
		{
			if (job == null) 
			{
				job = new Jobs();
			}
			return job;
		}

		SortedList GetAppGroups()
		{

			// It is null when the server starts
			// reloadAppGroups is for the command-line
			// so we can test with this property on
			if (apps == null || reloadAppGroups) 
			{
				apps = (IFacade)Activator.GetObject(typeof(IFacade),
					Remote.Url(FacadeUrl.ApplicationGroups.ToString()));
			}
			
			int iteration = 0;
			SortedList groups = null;
			// Asks for the application groups up to three times while the result is empty; an
			// empty list is logged and still returned.
			do
			{
				groups = apps.Items("");
				iteration++;
			}
			while(groups.Count==0 && iteration < 3);

			if (groups.Count == 0)
			{
				MyTrace.WriteLineError("Unable to enumerate the Application Groups in JobsManager.");
			}

			return groups;
		}

		/// <summary>
		/// This method is called on startup -- it determines
		/// which Jobs were out of date and processes them.
		/// For Jobs with schedules it processes the Out of
		/// date jobs based on the schedule startup
		/// and recurring rules.  For file watch jobs
		/// no Job Objects are added into the Hashtable
		/// as they are created as part of the dependency
		/// process for those jobs.
		/// <remarks>This method requires a lock before being called.</remarks>
		/// </summary>
		///
		internal void ProcessOutOfDate()
		{
			using (new SyncLock("JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
			{
				DateTime newRunDate = ScheduleData.LowDate;
				Jobs jobsFacade = GetJobs();
				JobData jd = null;
				ScheduleData sd = null;
				Schedules schedsFacade = new Schedules();

				// See if any jobs that are scheduled, but do not have dependencies,
				// were not processed
				DateTime today = DateTime.Now;
				SortedList sl = jobsFacade.ScheduledByDate(today);
				using (new SyncLockOn(sl.SyncRoot,"JobsManager",EsManager.DefaultLockCollObjectTimeout).Lock())
				{
					foreach(DictionaryEntry de in sl)
					{
						jd = (JobData)de.Value;

						// If there isn't a schedule, there isn't anything to do
						if (jd.SchedName != null 
							&& jd.Enabled
							&& jd.SchedName.Trim().Length != 0)
						{

							sd=null;
							sd = (ScheduleData)schedsFacade.Item(jd.AppName,jd.SchedName);
							if (sd != null && sd.Enabled)
							{


								// Now the date was changed to today, or the jobs was changed
								// to enabled since 12:00:01 am.
								if (sd.NextRunDate.Date.CompareTo(today.Date)==0)
								{
									// See if the time was
									// changed to be earlier than
									// today, meaning the job was out of date.
									if (sd.StartTime.TimeOfDay.CompareTo(today.TimeOfDay)<0)
									{
										// Missed runs are replayed at startup only when the
										// schedule asks to check missed jobs and it is not a
										// 15-minute interval.
										if (sd.ScheduleStartup == ScheduleStartupOptions.ProcessLeaveInPending 
											&& sd.RunBetween != ScheduleRecurringOptions.RunAllTime)
										{
											// Many of the Job Objects use one Schedule Data object per application
											// So we update the next run date one time here at the end -- this is
											// not used in processing of jobs, so the last one will pick up all
											// updates that are needed
											if (sd.RunBetween == ScheduleRecurringOptions.RunOnce
												||
												(sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes
												&& sd.EndTime.TimeOfDay.CompareTo(today.TimeOfDay)<=0)
												)
											{
												JobObject jo = new JobObject(jd,false);

												 // Hashtable.Add throws if the key already exists, so
												 // a job seen twice here would end the whole loop.
												 currentJobs.Add(GetKey(jd),jo);

												CurrentObject.UpdateStatus("",null,null,jd,StatusCodeValue.Waiting,"The schedule date/time passed or the Executive Server was restarted when the Job may have been running.",new StatusData());

												continue;
											}
										}

										if (sd.ScheduleStartup == ScheduleStartupOptions.ProcessStartNow 
											|| sd.RunBetween == ScheduleRecurringOptions.RunAllTime)
										{
											// The "Run" command starts the jobs, we need to
											// find out if it is a one time schedule
											if (sd.RunBetween == ScheduleRecurringOptions.RunOnce)
											{
												JobObject jo = new JobObject(jd,StatusCodeValue.OnDemand,WindowsIdentity.GetCurrent().Name);
												currentJobs.Add(GetKey(jd),jo);
											}
											else if (sd.RunBetween == ScheduleRecurringOptions.RunAllTime)
											{
												try
												{
													// If this update throws, newRunDate keeps its
													// earlier value, LowDate or the date from a previous
													// job, and that value decides the check below.
													newRunDate = schedsFacade.UpdateNextRunDate(sd,true);
												}
												catch (ApplicationException exp)
												{
													MyTrace.WriteLineError(exp.Message);
												}
												// if new date time is still today, add new job to list
												if (newRunDate.Date.CompareTo(today.Date)==0)
												{
													JobObject jo = new JobObject(jd,true);
													currentJobs.Add(GetKey(jd),jo);
												}
											}
											else if(sd.RunBetween == ScheduleRecurringOptions.RunBetweenTimes)
											{
												// A 30-minute interval job still inside its window
												// is added; one past its end time only has its next
												// run date moved forward.
												if (today.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) <=0)
												{
													jd.RestartStepSeqNbr = -1;
													jd.RestartOperationSeqNbr=-1;
													JobObject jo = new JobObject(jd,true);
													currentJobs.Add(GetKey(jd),jo);
												}
												else
												{
													// The previous statement: today.TimeOfDay.CompareTo(sd.EndTime.TimeOfDay) <=0
													// will (MostLikely) take care of the rest of this case statement
													// but most likely, is not guaranteed, so we will update
													// the schedule here in case (optomistic coding to error on
													// the side of safety)
													try
													{
														schedsFacade.UpdateNextRunDate(sd,true);
													}
													catch (ApplicationException exp)
													{
														MyTrace.WriteLineError(exp.Message);
													}
												}
											}
										}
										else if (sd.ScheduleStartup == ScheduleStartupOptions.ProcessRemoveAndReschedule)
										{
											// On startup, if Job was set to restart without schedule, 
											// remove from status table
											CurrentObject.UpdateStatus("",null,null,jd,(StatusCodeValue)(-99),"Removed from status on restart and determination of expired schedule.  The schedule has been updated.",new StatusData());	
											// RunWithoutSchedule jobs get a status of -99 and
											// their schedule saved, and no job object is created
											// for them.
											schedsFacade.Update(sd);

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
		/// This method is called on startup -- it determines
		/// which FileWatch Jobs have been scheduled to be watched
		/// since last Job Completion.
		/// 
		/// <remarks>This method requires a lock before being called.</remarks>
		/// </summary>
		///
		internal void ProcessFileWatchJobs()
		{
			using (new SyncLock("JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
			{
				appGroupList = GetAppGroups();

				if (appGroupList.Count == 0)
				{
					return;
				}

				
				using (new SyncLockOn(appGroupList.SyncRoot,"JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
				{
					foreach (DictionaryEntry de in appGroupList)
					{
						ApplicationData ag = (ApplicationData)de.Value;
						// Get the list of enabled FSW Dependencies
						foreach(DictionaryEntry dictEntry in new AlneNo.SmartBatch.Facade.Dependency().DependencyByType(ag.AppName,DependencyTypes.FileWatch, ObjectTypes.Job.ToString()))
						{
							DependencyData dtData = (DependencyData)dictEntry.Value;
							// Only enabled dependencies whose job is also enabled get a watcher at
							// startup; the key includes the dependency name, so one job may have
							// several watchers.
							if (dtData.Enabled)
							{
								job = GetJobs();
								JobData jd = (JobData)job.Item(dtData.AppName,dtData.ObjectName);
								if (jd.Enabled)
								{
									JobObject jo = new JobObject(jd,dtData,0);
									currentJobs.Add(GetKeyDepends(dtData),jo);
								}
							}
						}
					}
				}
			}
		}

		internal void ProcessScheduledJobs()
		{
			using (new SyncLock("JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
			{
				try
				{
					appGroupList = GetAppGroups();
					if (appGroupList.Count == 0)
					{
						return;
					}
					job = GetJobs();

					using (new SyncLockOn(appGroupList.SyncRoot,"JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
					{
						// For each Application Group
						foreach (DictionaryEntry agDictEntry in appGroupList)
						{
							ApplicationData ag = (ApplicationData)agDictEntry.Value;
							
							// Get all of the jobs that are scheduled today
							SortedList sl = job.TodayItems(ag.AppName);

							using (new SyncLockOn(sl.SyncRoot,"JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
							{

								// For each job scheduled today create a JobObject (starts the watch process/sql scheduler)
								foreach(DictionaryEntry dictEntry in sl)
								{
									JobData jd = (AlneNo.SmartBatch.Data.JobData)dictEntry.Value;
									// Safety check if there just isn't a schedule
									if (jd.SchedName != null 
										&& jd.Enabled
										&& jd.SchedName.Trim().Length != 0
										&& jd.ScheduleEnabled
										&& !currentJobs.ContainsKey(GetKey(jd)) )
									{
										jd.RestartStepSeqNbr = -1;
										jd.RestartOperationSeqNbr = -1;
											JobObject jo = new JobObject(jd,true);
											currentJobs.Add(GetKey(jd),jo);
									} // if
								} //foreach
							} // lock
						} // foreach
					} // lock 
				} // try
				catch(Exception ex)
				{
					MyTrace.WriteLineErrorEx(ex.Message,ex);
				}
			}
		}

		/// <summary>
		/// The dependency name joins the key only when it names a file-system dependency; other
		/// dependency types use the plain application plus job key.
		/// </summary>
		private string GetKey(JobActionEventArgs e)
		{
			if (e.DependencyName != null && e.DependencyName.Length != 0)
			{
				DependencyData dd = (DependencyData)new Dependency().Item(e.AppName,e.DependencyName);
				if (dd != null && dd.DependencyType == DependencyTypes.FileWatch)
				{
					return e.AppName + e.JobName + e.DependencyName;
				}
				else
				{
					return e.AppName + e.JobName;
				}
			}
			else
			{
				return e.AppName + e.JobName;
			}
		}

		private string GetKey(JobData jobData)
		{
			return jobData.AppName + jobData.Name;
		}
		
		private string GetKey(DependencyChangedEventArgs e)
		{
			return e.DependencyData.AppName + e.DependencyData.ObjectName;
		}

		/// <summary>
		/// Key for file-watch entries, e.g. "App" + "Job" + "Dep" gives "AppJobDep"; plain jobs use
		/// "AppJob".
		/// </summary>
		private string GetKeyDepends(DependencyData dd)
		{
			return dd.AppName + dd.ObjectName + dd.Name;
		}

		/// <summary>
		/// The real time has changed, apply it to the current jobs
		/// </summary>
		internal static void TimeHasChanged()
		{
			try
			{
				JobObject jo = null;
				ISchedules ISchedules = new Schedules();
				using (new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
				{
					foreach (DictionaryEntry de in currentJobs)
					{
						jo = de.Value as JobObject;
						// Jobs without a schedule name are skipped.
						if (jo.Job.SchedName != null && jo.Job.SchedName.Trim().Length != 0)
						{
							jo.ScheduleReset((ScheduleData)ISchedules.Item(jo.Job.AppName,jo.Job.SchedName),true);
						}
					}
				}
			}
			catch(Exception ex)
			{
				MyTrace.WriteLineErrorEx("Unable to process time change for Job.  " + ex.Message,ex);
			}
		}

		internal JobObject CurrentListItem(string appName,string name)
		{
			if (currentJobs.Contains(appName + name))
			{
				return currentJobs[appName + name] as JobObject;
			}
			return null;
		}

		/// <summary>
		/// Disables every timer and leaves the entries in the list.
		/// </summary>
		internal static void Stop()
		{
			using(new SyncLockOn(currentJobs.SyncRoot,"JobsManager",EsManager.DefaultLockObjectTimeout).Lock())
			{
				foreach(DictionaryEntry de in currentJobs)
				{
					JobObject jo = de.Value as JobObject;
					jo.DisableTimers();
				}
			}
		}
	}
}
