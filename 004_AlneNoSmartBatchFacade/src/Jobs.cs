/*
 * Each public member first checks the caller's roles with Authorize.CheckSecurity, then reads jobs
 * through JobListManager or JobReader, or writes them through JobWriter and JobStepWriter. Add,
 * Delete and Update validate the JobData first, which also fills in ModUser from the current
 * principal when it is empty. They then write inside a SyncLockOn lock taken on
 * JobListManager.Instance() and, once the lock is released, raise changedJob to each subscriber
 * without waiting. Hold, Resume, Remove and Execute write nothing; they copy the job's restart
 * position into a JobActionEventArgs and raise jobAction for listeners to act on. JobValidate
 * appends its messages to the facade's errors list, and a non-empty list is thrown as a Validation
 * exception.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
	#region Jobs
	/// <summary>
	/// Jobs facade class.
	/// </summary>
	/// <remarks>
	/// This class implements the main method for managing the job information. 
	/// This class is the interface between the Job methods and it's user.
	/// </remarks>
	/// <example>
	/// n/a
	/// </example>
	/// <seealso cref="IJobs"/>
	///	<seealso cref="JobData"/>
	///	<seealso cref="Validation"/>
	public class Jobs : MarshalByRefObject, IJobs, IFacade
	{
		/// <seealso cref="System.MarshalByRefObject"/>
		public override object InitializeLifetimeService()
		{
			// A null lease means the remoting infrastructure never times out this object, so a
			// client proxy stays usable for as long as the server runs.
			return null;
		}

		/// <summary>
		/// The list is shared by every validation on this instance; Validate and DeleteValidate
		/// both clear it before checking, so a Validation exception carries only the current call's
		/// messages.
		/// </summary>
		private ArrayList errors = new ArrayList();
		#region Working Methods
		#region Public
		/// <seealso cref="IJobs"/>
		public SortedList Items (string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			// The list comes from the JobListManager instance for this application name.
			return JobListManager.Instance (appName).JobList;
		}

		/// <seealso cref="IJobs"/>
		public IData Item (string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return JobReader.ReadRow(appName, name);
		}

		/// <seealso cref="IJobs"/>
		public SortedList ScheduledJobsByUser (string appName, string user)
		{
			Authorize.CheckSecurity(Roles.All);
			return JobListManager.Instance (appName, user).JobList;
		}

		/// <seealso cref="IJobs"/>
		public SortedList TodayItems (string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			// Only the application name is passed; how "today" is decided is left entirely to
			// JobListManager.TodayItems.
			return JobListManager.TodayItems (appName);
		}

		/// <seealso cref="IJobs"/>
		public SortedList OperationContainedInJobs (string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			// Operations map to JobListManager.ContainedInJobs, while StepContainedInJobs below
			// maps to ContainedInSteps.
			return JobListManager.ContainedInJobs (appName, name);
		}

		/// <seealso cref="IJobs"/>
		public SortedList StepContainedInJobs (string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return JobListManager.ContainedInSteps (appName, name);
		}

		#region Dispose/Notify
		/// <seealso cref="System.IDisposable">IDisposable</seealso>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <seealso cref="System.IDisposable">IDisposable</seealso>
		protected virtual void Dispose(bool disposing) 
		{
			// Do nothing.  If the class holds onto disposable objects, they should be disposed from this method.
		}

		/// <summary>
		/// The args carry only the job and the change type. Callers invoke this only after their
		/// database work and lock have finished without an exception.
		/// </summary>
		void Notify(JobData jobData, EventChangedTypes eventType)
		{
			JobChangedEventArgs jobChangedEventArgs;
			
			jobChangedEventArgs = new JobChangedEventArgs();
			jobChangedEventArgs.JobData = jobData;
			jobChangedEventArgs.EventChangedType = eventType;
			OnEventJobChanged(jobChangedEventArgs);
		}
		#endregion Dispose/Notify
		#region Add/Delete/Update
		/// <seealso cref="IJobs"/>
		public void Add (IData jobData)
		{
			// EndUser may add jobs, but Update below is limited to Administrators and Operators.
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators, Roles.EndUser);			
			JobData jd = (JobData)jobData;
			// Validation runs before the lock, so bad input throws before anything is written, and
			// the ModUser that the audit record uses is already filled in.
			Validate (jd);
			// The using block releases the lock token when the block ends, even if a write throws,
			// so a failed add never leaves the job list locked.
			using (LockTokenOn lockClass = new SyncLockOn (JobListManager.Instance (), "Job", Database.DefaultLockObjectTimeout).Lock ())
			{					
				// Add passes true here and Update passes false; the flag is the only difference
				// between the two job-row writes.
				JobWriter.Write(jd, true);
				// Stored steps are replaced rather than merged. All existing step rows for the job
				// are deleted and then jd.JobSteps is written, so afterwards the stored steps
				// match the submitted set exactly.
				JobStepWriter.Delete(jd);
				JobStepWriter.Write(jd.JobSteps);
				Audit.WriteToAudit(HistoryEvents.AuditAdd, jd.AppName, jd.Name, "Job", jd.ModUser);
			}
			Notify(jd, EventChangedTypes.Add);
		}

		/// <seealso cref="IJobs"/>
		public void Delete (IData jobData)
		{
			Authorize.CheckSecurity (Roles.Administrators, Roles.Operators, Roles.EndUser);			
			JobData jd = (JobData)jobData;
			// This fails if the name or application name is invalid, or if any dependency still
			// refers to the job.
			DeleteValidate(jd);
					
			// An empty description is taken to mean the caller sent only identifying fields. The
			// full stored row is then loaded so that JobSteps, RunOnce and SchedName are available
			// for the cleanup below. The reloaded object keeps the stored ModUser, not the one
			// that CheckUser filled in on the original.
			if (jd.Description.Length == 0)
			{
				// The extra facade instance repeats the role check inside Item. If no row is
				// returned, the caller's object is used as it is.
				Jobs jobs = new Jobs();
				JobData jobd = (JobData)jobs.Item (jd.AppName, jd.Name);

				if (jobd != null)
					jd = jobd;
			}
			using (LockTokenOn lockClass = new SyncLockOn (JobListManager.Instance (), "Job", Database.DefaultLockObjectTimeout).Lock ())
			{					
				// The job row and its step rows are removed first; the runbook entry keyed by job
				// name, type "Job" and application is deleted afterwards under the same lock.
				JobWriter.Delete(jd);
				JobStepWriter.Delete(jd);

				//Delete Runbook
				Runbooks runbook = new Runbooks();
				RunbookData runbookData = new RunbookData();
				runbookData.ObjectName = jd.Name;
				runbookData.ObjectType = "Job";
				runbookData.AppName = jd.AppName;
				runbook.Delete(runbookData);
				Audit.WriteToAudit (HistoryEvents.AuditDelete, jd.AppName, jd.Name, "Job", jd.ModUser);

				// Only a RunOnce job also removes what was created for it: its RunOnce steps, its
				// user-object record and a RunOnce schedule.
				if(jd.RunOnce)
				{
					Steps steps = new Steps();
					foreach(DictionaryEntry de in jd.JobSteps)
					{
						JobStepData jobStepData = (JobStepData)de.Value;
						// Each step is looked up by name. Its AppName and Name are then set from
						// the job step so that the step delete targets exactly that row.
						StepData stepData = (StepData)steps.Item(jobStepData.AppName, jobStepData.StepName);
						if(stepData.RunOnce == true)
						{
							stepData.AppName = jobStepData.AppName;
							stepData.Name = jobStepData.StepName;
							steps.Delete(stepData);
						}
					}

					//Delete the UserObject Record.
					UserObjectAccess userObjectAccess = new UserObjectAccess();
					UserObjectAccessData uoad = new UserObjectAccessData();
					uoad.AppName = jd.AppName;
					// The user-object record is found by the job's ModUser together with the job
					// name, so it is removed only if it was recorded under that user.
					uoad.UserName = jd.ModUser;
					uoad.OriginalName = jd.Name;
					uoad.ObjectType = ObjectTypes.Job;
					uoad.ObjectName = jd.Name;
					userObjectAccess.DeleteUserObjectObject(uoad);

					//Delete the Schedule
					if(!string.IsNullOrEmpty(jd.SchedName) && jd.SchedName != "<none>")
					{
						Schedules scheduleFacade = new Schedules();
						ScheduleData tempData = (ScheduleData) scheduleFacade.Item(jd.AppName, jd.SchedName);
						if(tempData != null && tempData.RunBetween == ScheduleRecurringOptions.RunOnce) 
						{
							scheduleFacade.Delete(tempData);
						}
					}
				}
			}
			Notify(jd, EventChangedTypes.Delete);
		}

		/// <seealso cref="IJobs"/>
		public void Update (IData jobData)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators);			
			JobData jd = (JobData)jobData;
			Validate (jd);
			// The stored row is read before the write, and outside the lock, so that
			// WriteAuditChange can compare the old values with the new ones.
			JobData currentJD = JobReader.ReadRow (jd.AppName, jd.Name);
			using (LockTokenOn lockClass = new SyncLockOn (JobListManager.Instance (), "Job", Database.DefaultLockObjectTimeout).Lock ())
			{					
				// Steps are replaced in the same way as in Add: existing step rows are deleted,
				// then the submitted set is written.
				JobWriter.Write(jd, false);
				JobStepWriter.Delete(jd);
				JobStepWriter.Write(jd.JobSteps);
			}
			Audit.WriteAuditChange(FacadeUrl.Jobs, currentJD, jd);
			Notify(jd, EventChangedTypes.Update);
		}
		#endregion Add/Delete/Update
		#region Scheduled
		/// <seealso cref="IJobs"/>
		public SortedList ScheduledByDate (DateTime dateTime)
		{
			Authorize.CheckSecurity(Roles.All);
			// Unlike the other list methods, this query takes no application name.
			return JobListManager.ScheduledByDate (dateTime);
		}
		#endregion Scheduled
		#endregion Public
		#region Private
		#region CheckUser
		/// <summary>
		/// ModUser is filled from Thread.CurrentPrincipal only when it is null or empty; the cast
		/// requires that principal to be a GenericPrincipal.
		/// </summary>
		void CheckUser(JobData jobData)
		{
			if (jobData.ModUser == null || jobData.ModUser.Length == 0)
			{
				GenericPrincipal user = (GenericPrincipal) Thread.CurrentPrincipal;
				jobData.ModUser = user.Identity.Name;
			}
		}
		#endregion
		#region _Validate
		// Validate the input parameters for an delete
		void DeleteValidate (JobData jobData)
		{
			JobValidate jv = new JobValidate(errors);
			// jv.errors is the same list object as this.errors, so clearing it here resets the
			// facade's list and the exception below carries these messages.
			jv.errors.Clear();
			
			jv.CheckName(jobData.Name);
			jv.CheckAppName(jobData.AppName);				
			jv.CheckExistsInDepend(jobData);

			if (jv.errors.Count > 0)
			{
				throw new Validation(errors);
			}

			// The user is filled in only after every check has passed.
			CheckUser(jobData);
		}

		/// <summary>
		/// This method, Validates the JobData format and required data.
		/// </summary>
		/// <param name="jobData">JobData object to be validated.</param>
		/// <exception cref="Validation">Thrown when the validation of the JobData 
		/// fails.</exception>
		///	<seealso cref="JobData"/>
		///	<seealso cref="Validation"/>
		void Validate (JobData jobData)
		{
			errors.Clear();

			JobValidate jv = new JobValidate(errors);
			
			jv.CheckName(jobData.Name);
			jv.CheckDescription(jobData.Description);
			jv.CheckAppName(jobData.AppName);
			jv.CheckSteps(jobData.JobSteps);
			jv.CheckComputerGroup(jobData.ComputerGroup);
			jv.CheckParamList(jobData.ParamList);
			jv.CheckScheduleName(jobData);
			jv.CheckFSWDependency(jobData);

			// Both dates are rewritten before the error check, so the caller's object is changed
			// from DateTime.MinValue to DateTimeValue.DateTimeMinValue even when validation then
			// throws.
			if(jobData.DateTime == System.DateTime.MinValue)
				jobData.DateTime = DateTimeValue.DateTimeMinValue;

			if(jobData.CompletedDateTime == System.DateTime.MinValue)
				jobData.CompletedDateTime = DateTimeValue.DateTimeMinValue;
			
			if (jv.errors.Count > 0)
			{
				throw new Validation(errors);
			}
			CheckUser(jobData);
		}
		#endregion _Validate
		#region Action
		/// <summary>
		/// Declares the delegate for the jobAction  event.
		/// </summary>		
		public event JobActionEventHandler jobAction;

		/// <summary>
		/// Raises the jobAction event for a requested job action.
		/// </summary>
		/// <param name="e">JobActionEventArgs</param>
		private void OnEventJobAction(JobActionEventArgs e)
		{
			// With no subscribers, the action is only traced and the caller gets no exception, so
			// Hold or Execute can have no effect without any sign to the caller.
			if (jobAction == null)
			{
				MyTrace.WriteLineError("Unable to raise jobAction event as there are no listners.");
			}
			else
			{
				// Each handler is started with BeginInvoke, so the caller does not wait. A handler
				// that cannot be started is traced and unsubscribed. Exceptions thrown inside a
				// handler would surface only through EndInvoke, which is never called.
				IEnumerator ie = jobAction.GetInvocationList().GetEnumerator();
				while (ie.MoveNext())
				{
					JobActionEventHandler callback = (JobActionEventHandler) ie.Current;
					try
					{
						callback.BeginInvoke(this, e, null, null);
					}
					catch (Exception ex) 
					{
						MyTrace.WriteLineError("Unable to notify listner of action request.  " + ex.ToString());
						jobAction -= callback;
					}
				}
			}
		}

		/// <summary>
		/// The restart step, operation and their sequence numbers come from the JobData, so
		/// listeners act from the job's recorded restart position.
		/// </summary>
		private JobActionEventArgs SetupAction(JobData jobData, string dependencyName, ObjectAction action)
		{
			JobActionEventArgs args = new JobActionEventArgs ();  

			args.AppName = jobData.AppName;
			args.JobName = jobData.Name;
			args.StepName = jobData.RestartStepName;
			args.StepSeqNbr = jobData.RestartStepSeqNbr;						
			args.OperationSeqNbr = jobData.RestartOperationSeqNbr;
			args.OperationName = jobData.RestartOperationName;
			args.User = jobData.ModUser;
			args.DependencyName = dependencyName;
			args.Action = action;
			return args;
		}

		/// <seealso cref="IJobs"/>
		public void Hold (JobData jobData, string dependencyName)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers);
			// Hold, Resume and the one-dependency Execute pass the caller's dependency name;
			// Execute with a flag passes an empty one.
			OnEventJobAction (SetupAction (jobData, dependencyName, ObjectAction.Hold));	
		}

		/// <seealso cref="IJobs"/>
		public void Resume (JobData jobData, string dependencyName)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers);
			OnEventJobAction (SetupAction (jobData, dependencyName, ObjectAction.ResumeFromHold));
		}

		/// <seealso cref="IJobs"/>
		public void Remove (JobData jobData, string dependencyName)
		{
			Authorize.CheckSecurity (Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers, Roles.EndUser);
			OnEventJobAction (SetupAction (jobData, dependencyName, ObjectAction.Remove));	
		}

		/// <seealso cref="IJobs"/>
		public void Execute (JobData jobData, bool ignoreAll)
		{
			Authorize.CheckSecurity (Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers);
			// When ignoreAll is true the action is ExecuteOverrideDependenies; when it is false it
			// is a plain Execute, in both cases with no dependency name.
			if (ignoreAll)
			{
				OnEventJobAction (SetupAction (jobData, string.Empty, ObjectAction.ExecuteOverrideDependenies));	
			}
			else
			{
				OnEventJobAction (SetupAction (jobData, string.Empty, ObjectAction.Execute));					
			}
		}

		/// <seealso cref="IJobs"/>
		public void Execute (JobData jobData, string dependencyName)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers);
			OnEventJobAction (SetupAction (jobData, dependencyName, ObjectAction.Execute));	
		}
		#endregion Action
		#region Notify
		/// <summary>
		/// Declares the delegate for the changedJob event.
		/// </summary>		
		public event JobChangedEventHandler changedJob;

		/// <summary>
		/// Raises the changedJob event when a Job has been Inserted/Updated/Deleted.
		/// </summary>
		/// <param name="e">JobChangedEventArgs</param>
		private void OnEventJobChanged(JobChangedEventArgs e)
		{
			// This follows the same pattern as OnEventJobAction: with no listeners it only traces,
			// each handler runs without waiting, and one that fails to start is unsubscribed.
			if (changedJob == null)
			{
				MyTrace.WriteLineError("Unable to raise changedJob event as there are no listners.");
			}
			else
			{
				IEnumerator ie = changedJob.GetInvocationList().GetEnumerator();
				while (ie.MoveNext())
				{
					JobChangedEventHandler callback = (JobChangedEventHandler) ie.Current;
					try
					{
						callback.BeginInvoke(this, e, null, null);
					}
					catch (Exception ex) 
					{
						MyTrace.WriteLineError("Unable to notify listner of Changed Step request.  " + ex.ToString());
						changedJob -= callback;
					}
				}
			}
		}
		#endregion Notify
		#region Dispose/Deconstructor
		/// <summary>
		/// Deconstructor, invokes the Dispose method with 'False'
		/// </summary>
		~Jobs()
		{			
			// A finalizer passes false so that Dispose(bool) does not touch other managed objects,
			// which may already be finalized.
			Dispose(false);
		}
		#endregion Dispose/Deconstructor
		#endregion Private
		#endregion Working Methods
	}
	#endregion Jobs

	#region JobValidate
	/// <summary>
	/// JobValidate class contains validation methods consumed by the Job class.
	/// </summary>
	/// <seealso cref="Validate">Validate</seealso>
	/// <seealso cref="Validation">Validation</seealso>
	/// <seealso cref="JobData">JobData</seealso>
	[Serializable]
	public class JobValidate : Validate
	{
		#region ISerializable Members
		/// <seealso cref="System.Runtime.Serialization.ISerializable">ISerializable</seealso>
		public JobValidate(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// The list is restored under the key "errors", which must match the one GetObjectData
			// writes.
			errors = (ArrayList) info.GetValue("errors",typeof(ArrayList));
		}

		/// <seealso cref="System.Runtime.Serialization.ISerializable">ISerializable</seealso>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			info.AddValue("errors",errors);
			base.GetObjectData(info, context);
		}
		#endregion ISerializable Members

		/// <summary>
		/// The caller's list is kept by reference, not copied, so every failed check appends
		/// straight into the facade's list.
		/// </summary>
		internal JobValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		/// <summary>
		/// ValidateField fills this through its ref parameter; the same field is reused by every
		/// check and holds the latest message.
		/// </summary>
		private string message;
		#region _CheckName
		internal void CheckName (string name)
		{
			// Name, description and application name use CheckSizeAndName, while computer group,
			// parameter list and schedule name use CheckSizeNotRequired.
			if (!ValidateField.CheckSizeAndName(name, IJobsSchema.NameMaxLength, IJobsSchema.NameFieldName, ref message))
			{
				errors.Add(message);
			}
		}
		#endregion _CheckName

		#region _CheckDescription
		internal void CheckDescription (string description)
		{
			if (!ValidateField.CheckSizeAndName(description, IJobsSchema.DescriptionMaxLength, IJobsSchema.DescriptionFieldName, ref message))
			{
				errors.Add(message);
			}
		}
		#endregion _CheckDescription

		#region _CheckAppName
		internal void CheckAppName (string appName)
		{
			if (!ValidateField.CheckSizeAndName(appName, IJobsSchema.AppNameMaxLength, IJobsSchema.AppNameFieldName, ref message))
			{
				errors.Add(message);
			}
		}
		#endregion _CheckAppName

		#region _CheckComputerGroup
		internal void CheckComputerGroup (string computerGroup)
		{
			// A null computer group, parameter list or schedule name is not checked at all.
			if (computerGroup != null)
			{
				if (!ValidateField.CheckSizeNotRequired(computerGroup, IJobsSchema.ComputerGroupMaxLength, IJobsSchema.ComputerGroupFieldName, ref message))
				{
					errors.Add(message);
				}
			}
		}
		#endregion _CheckComputerGroup

		#region _CheckParamList
		internal void CheckParamList (string paramList)
		{
			if (paramList != null)
			{
				if (!ValidateField.CheckSizeNotRequired(paramList, IJobsSchema.ParamListMaxLength, IJobsSchema.ParamListFieldName, ref message))
				{
					errors.Add (message);
				}
			}
		}
		#endregion _CheckParamList

		#region _CheckScheduleName
		internal void CheckScheduleName (JobData jd)
		{
			if (jd.SchedName != null)
			{
				if (!ValidateField.CheckSizeNotRequired(jd.SchedName, IJobsSchema.SchedNameMaxLength, IJobsSchema.SchedNameFieldName, ref message))
				{
					errors.Add(message);
					return ;
				}
			}
		}
		#endregion _CheckScheduleName

		internal void CheckSteps (SortedList jobSteps)
		{
			// Only the number of steps is passed, together with the job and job-step table names
			// used to build the message.
			if (!ValidateField.MustHaveItems (jobSteps.Count, IJobsSchema.TableName, IJobStepsSchema.TableName, ref message))
			{
				errors.Add (message);
			}
		}

		internal void CheckExistsInDepend (JobData jobData)
		{
			// A non-null result lists the dependencies that refer to the job; message 149 is built
			// from the job name and that list.
			string list = JobReader.ReadExistsInDepend (jobData);
			if (list != null)
			{
				errors.Add (Msg.GetMsg(149, jobData.Name, list));
			}
		}

		internal void CheckFSWDependency(JobData jd) 
		{
			if (jd.SchedName != null && jd.SchedName.Trim().Length != 0 && jd.SchedName != "<none>")
			{
				Dependency myDependencies = new Dependency();
				foreach (DictionaryEntry de in myDependencies.DependencyByType(jd.AppName,
					DependencyTypes.FileWatch, ObjectTypes.Job.ToString()))
				{
					DependencyData myData = (DependencyData) de.Value;
					if(myData.ObjectName == jd.Name)
					{
						errors.Add(Msg.GetMsg(152, jd.Name, myData.Name));
						return;
					}
				}
			}			
		}
	}
	#endregion JobValidate

	#region JobActionEventArgs
	/// <summary>
	/// JobActionEventArgs contains the arguments for the actionJob event for the JobActionEventHandler.
	/// </summary>
	[Serializable]
	public class JobActionEventArgs : EventArgs
	{
		/// <summary>
		/// SetupAction fills every field from the JobData, except the dependency name and action,
		/// which the caller supplies.
		/// </summary>
		private string appName;
		private string jobName;
		private string stepName;
		private string operationName;
		private string dependencyName;
		private int    stepSeqNbr;
		private int    operationSeqNbr;
		private string user;
		private ObjectAction action;

		/// <summary>
		/// Gets and sets the AppName.
		/// </summary>
		public string AppName
		{
			get { return appName; }
			set { appName = value;}
		}

		/// <summary>
		/// Gets and sets the JobName.
		/// </summary>
		public string JobName
		{
			get { return jobName; }
			set { jobName = value;}
		}

		/// <summary>
		/// Gets and sets the StepName.
		/// </summary>
		public string StepName
		{
			get { return stepName; }
			set { stepName = value;}
		}

		/// <summary>
		/// Gets and sets the OpName.
		/// </summary>
		public string OperationName
		{
			get { return operationName; }
			set { operationName = value;}
		}

		/// <summary>
		/// Gets and sets the StepSeqNbr.
		/// </summary>
		public int StepSeqNbr
		{
			get { return stepSeqNbr; }
			set { stepSeqNbr = value;}
		}

		/// <summary>
		/// Gets and sets the OperationSeqNbr.
		/// </summary>
		public int OperationSeqNbr
		{
			get { return operationSeqNbr; }
			set { operationSeqNbr = value;}
		}

		/// <summary>
		/// Gets and sets the DependencyName.
		/// </summary>
		public string DependencyName
		{
			get { return dependencyName; }
			set { dependencyName = value;}
		}

		/// <summary>
		/// Gets and sets the action.
		/// </summary>
		public ObjectAction Action
		{
			get { return action; }
			set { action = value;}
		}

		/// <summary>
		/// Gets and sets the Job user.
		/// </summary>
		public string User
		{
			get { return user; }
			set { user = value;}
		}
	}
	#endregion JobActionEventArgs
	
	#region JobChangedEventArgs
	/// <summary>
	/// JobChangedEventArgs contains the arguments for the changedJob event for the JobChangedEventHandler.
	/// </summary>
	[Serializable]
	public class JobChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Notify sets both fields before raising changedJob.
		/// </summary>
		private JobData jobData;
		private EventChangedTypes eventChangedType;

		/// <summary>
		/// Gets and sets the JobData object.
		/// </summary>
		public JobData JobData
		{
			get { return jobData; }
			set { jobData = value;}
		}

		/// <summary>
		/// Gets and sets the event changed type.
		/// </summary>
		public EventChangedTypes EventChangedType
		{
			get { return eventChangedType; }
			set { eventChangedType = value;}
		}
	}
	#endregion JobChangedEventArgs
}
