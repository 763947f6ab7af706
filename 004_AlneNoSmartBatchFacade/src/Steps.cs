using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>Wrapper class for the StepsData class.  Handles logging and exceptions encountered by the base class.</summary>
	/// <remarks>Passes all requests off to the StepReader and StepWriter classes for processing and data retrieval.
	/// Perform basic sanity checks on the inputs and outputs to make sure we have quality data for processing.</remarks>
	public class Steps : MarshalByRefObject,ISteps, IFacade, IDisposable
	{
		/// <summary>
		/// One list per instance. Validate clears it at the start, and the Validation exception is
		/// built from it.
		/// </summary>
		private ArrayList errors = new ArrayList();

		#region StepChangedEventHandler
		public event StepChangedEventHandler changedStep;
		private void OnEventStepChanged(StepChangedEventArgs e)
		{
			// With no subscribers the request is only traced, and no step change reaches anyone.
			if (changedStep == null)
			{
			  MyTrace.WriteLineError("Unable to raise changedStep event as there are no listners.");
			  return;
			}
			// Each handler is started asynchronously on its own. The loop uses a copy of the list,
			// so unsubscribing inside it is allowed.
			IEnumerator enumerator = changedStep.GetInvocationList().GetEnumerator();
			while (enumerator.MoveNext())
			{
				StepChangedEventHandler handler = (StepChangedEventHandler)enumerator.Current;

				try
				{
					handler.BeginInvoke(this,e,null,null);    
				}
				catch (Exception ex)
				{
				  MyTrace.WriteLineError("Unable to notify listner of Changed Step request.  " + ex.ToString());
				  // A listener whose call could not be started is unsubscribed and gets no further
				  // step change events.
				  changedStep -= handler;
				}
			}

		}
		#endregion StepChangedEventHandler

		#region StepActionEventHandler
		public event StepActionEventHandler stepAction;
		private void OnEventStepAction(StepActionEventArgs e)
		{
			if (stepAction == null)
			{
				MyTrace.WriteLineError("Unable to raise stepAction event as there are no listners.");
				return;
			}
			// Same pattern as changedStep. Hold, Resume, Remove and Execute depend on at least one
			// stepAction subscriber to have any effect.
			IEnumerator enumerator = stepAction.GetInvocationList().GetEnumerator();
			while (enumerator.MoveNext())
			{
				StepActionEventHandler handler = (StepActionEventHandler)enumerator.Current;

				try
				{
					handler.BeginInvoke(this,e,null,null);    
				}
				catch (Exception ex)
				{
				  MyTrace.WriteLineError("Unable to notify listner of action request.  " + ex.ToString());
				  stepAction -= handler;
				}
			}

		}
		#endregion StepActionEventHandler
		
		public override Object InitializeLifetimeService()
		{
			// A null lease keeps this remoted object alive for as long as the host runs.
			return null;
		}

		/// <summary>returns a StepDataItems collection that readily available data for the application, primarily for use by the
		/// GUI for displaying abbrieviated lists for names and descriptions.  These lists are initialized when the
		/// database is opened.  Any operations that undergo any changes by way of an insert, update or delete 
		/// query automatically update these lists so they always reflect the underlying database. </summary>
		///  <returns>A collection of StepData objects based on the underlying database for the Steps table.</returns>
		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			// Items and ItemsShort differ only in the flag passed to StepListManager.Instance.
			return StepListManager.Instance(appName, true).StepList;
		}

		/// <summary>returns a StepDataItemsShort collection that readily available data for the application, 
		/// primarily for use by the GUI for displaying abbrieviated lists for names. only.  
		/// These lists are initialized when the database is opened.  Any operations that undergo any changes by way 
		/// of an insert, update or delete query automatically update these lists so they always reflect the underlying database. </summary>
		///  <returns>A collection of StepData objects based on the underlying database for the Steps table.</returns>
		public SortedList ItemsShort(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			return StepListManager.Instance(appName, false).StepList;
		}

		/// <summary>returns a StepDataItems collection of the steps for a given user, primarily for use by the
		/// GUI for displaying abbrieviated lists for names and descriptions.  These lists are initialized when the
		/// database is opened.  Any operations that undergo any changes by way of an insert, update or delete 
		/// query automatically update these lists so they always reflect the underlying database. </summary>
		///  <returns>A collection of StepData objects based on the underlying database for the Steps table.</returns>
		public SortedList ScheduledStepsByUser(string appName, string user)
		{
			Authorize.CheckSecurity(Roles.All);
			return StepListManager.Instance(appName, user).StepList;
		}

		///<summary>returns a StepDataItems collection of this current day.</summary>
		///<returns>A collection of StepData objects based on the underlying database for the Steps table.</returns>
		public SortedList TodayItems(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			return StepListManager.TodayItems(appName);
		}

		///<summary>returns a StepData object that contains the values for the given name primary key for a given application.</summary>
		///<param name="appName">Application Name part of the fully qualified key.</param>
		///<param name="name">Step Name part of the fully qualified key.</param>
		///<returns>A StepData object from the underlying database.</returns>
		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return StepReader.ReadRow(appName, name); 
		}

		///<summary>returns a StepData collection for the given StepOperation name a given application.</summary>
        ///<param name="appName">ApplicationName being operated on.</param>
		///<param name="name">OperationName part of the key to search for in the step operations table.</param>
		///<returns>A collection of StepData objects based on the underlying database for the Steps table.</returns>
		public SortedList ContainedInSteps(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return StepListManager.ContainedInSteps(appName, name); 
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		~Steps()
		{
			Dispose(false);
		}

		/// <summary>Notifies listeners that a step has changed.</summary>
		/// <param name="stepData">Data Object contained representative of the type of object we are acting on step or step operations.</param>
		/// <param name="eventType">Corresponds to an insert, update, or delete event.</param>
		private void Notify(StepData stepData, EventChangedTypes eventType)
		{
			// Listeners receive the same StepData instance that was written, together with the
			// kind of change.
			StepChangedEventArgs stepChangedEvent = new StepChangedEventArgs();
			stepChangedEvent.StepData = stepData;
			stepChangedEvent.EventChangedType = eventType;
			OnEventStepChanged(stepChangedEvent);
		}

		/// <summary>Inserts a new step into the steps data tables of the underlying database, and notifies listeners of an event.</summary>
		/// <param name="stepData">Data Object contained representative of the step that needs to be added to the database.</param>
		public void Add(IData stepData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.EndUser});
			StepData sd = (StepData)stepData;
			Validate(sd);
            // The steps lock covers the step row, its operations and the audit record, so other
            // holders of this lock never see a step without its operations. Disposing the token at
            // the end of the using block releases the lock.
            using (LockTokenOn lockTokenOn = new SyncLockOn(StepListManager.Instance(), "Steps", Database.DefaultLockObjectTimeout).Lock())
            {
                StepWriter.Write(sd, true);
                // Existing step operations are deleted before the new set is written, so the
                // stored set is replaced rather than merged.
                StepOperationWriter.Delete(sd);
                StepOperationWriter.Write(sd.StepOperations);
                Audit.WriteToAudit(HistoryEvents.AuditAdd, sd.AppName, sd.Name, "Step", sd.ModUser);

            }
		    // Listeners are notified only after the lock is released and all writes have
		    // completed.
		    Notify(sd, EventChangedTypes.Add);
		}

		/// <summary>Deletes a step from the step data tables of the underlying database, and notifies listeners of an event.</summary>
		/// <param name="stepData">TData Object contained representative of the step that needs to be deleted in the database.</param>
		public void Delete(IData stepData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.EndUser});
			StepData sd = (StepData) stepData;
			//sd.Name may only be filed in --- nothing else --- GUI --- fetch all fields for sd from datbase
			if (sd.Description.Length == 0)
			{
				// A caller may send only the name. An empty Description triggers a reload of the
				// full record, and if no record is found the caller's object is kept.
				Steps steps = new Steps();
				StepData localSd = (StepData)steps.Item(sd.AppName, sd.Name);
				if (localSd != null)
				sd = localSd;
			}

			// Validation runs on the reloaded data, so the job and dependency checks see the
			// stored values.
			DeleteValidate(sd);
            using (LockTokenOn lockTokenOn = new SyncLockOn(StepListManager.Instance(), "Steps", Database.DefaultLockObjectTimeout).Lock())
            {
                StepWriter.Delete(sd);
                StepOperationWriter.Delete(sd);
                // Runbook entries are keyed by step name, app name and the type "Step", and are
                // removed with the step.
                Runbooks runbooks = new Runbooks();
                RunbookData rb = new RunbookData();
                rb.ObjectName = sd.Name;
                rb.ObjectType = "Step";
                rb.AppName = sd.AppName;
                runbooks.Delete(rb);

		        Audit.WriteToAudit(HistoryEvents.AuditDelete, sd.AppName, sd.Name, "Step", sd.ModUser);
                // The extra cleanup runs only for run-once steps, and only inside the lock.
                if (sd.RunOnce)
                {
                    Operations operations = new Operations();
                    foreach (DictionaryEntry de in sd.StepOperations)
                    {
                        StepOperationData stepOperationData = (StepOperationData) de.Value;
                        OperationData operationData = (OperationData) operations.Item(stepOperationData.AppName, stepOperationData.OperationName);
                        // Only operations that are themselves run-once are deleted along with the
                        // step. Key fields are copied from the step operation before the delete.
                        if (operationData.RunOnce)
                        {
                            operationData.AppName = stepOperationData.AppName;
                            operationData.Name = stepOperationData.OperationName;
                            operations.Delete(operationData);
                        }
                    }

                    // ModUser has already been filled by CheckUser in DeleteValidate if it was
                    // blank, so this removes the access entry for that user.
                    UserObjectAccess userObjectAccess = new UserObjectAccess();
                    UserObjectAccessData uoa = new UserObjectAccessData();
                    uoa.AppName = sd.AppName;
                    uoa.UserName = sd.ModUser;
                    uoa.OriginalName = sd.Name;
                    uoa.ObjectType = ObjectTypes.Step;
                    uoa.ObjectName = sd.Name;
                    userObjectAccess.DeleteUserObjectObject(uoa);

                    if ((!string.IsNullOrEmpty(sd.SchedName)) && (sd.SchedName != "<none>"))
                    {
                        Schedules schedules = new Schedules();
                        ScheduleData scheduleData = (ScheduleData) schedules.Item(sd.AppName, sd.SchedName);
                        // The schedule is deleted only if it exists and is itself run-once.
                        if ((scheduleData != null) && (scheduleData.RunBetween == ScheduleRecurringOptions.RunOnce))
                        {
                            schedules.Delete(scheduleData);
                        }
                    }
                }
		    }
			Notify(sd, EventChangedTypes.Delete);
		}

		/// <summary>Updates a step in the step data tables of the underlying database, and notifies listeners of an event.</summary>
		/// <param name="stepData">Data Object contained representative of the step that needs to be updated to the database.</param>
		public void Update(IData stepData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});
			StepData sd = (StepData)stepData;
			Validate(sd);
		    // The stored row is read before the write so the audit can compare old and new values.
		    StepData sdOriginal = StepReader.ReadRow(sd.AppName, sd.Name);
  
            using (LockTokenOn lockTokenOn = new SyncLockOn(StepListManager.Instance(), "Steps", Database.DefaultLockObjectTimeout).Lock())
            {
                StepWriter.Write(sd, false);
                StepOperationWriter.Delete(sd);
                StepOperationWriter.Write(sd.StepOperations);
            }
            // The audit change is written after the lock is released, and only if the writes
            // inside the lock did not throw.
            Audit.WriteAuditChange(FacadeUrl.Steps, sdOriginal, sd);
			Notify(sd, EventChangedTypes.Update);
		}

		/// <summary>returns a StepDataItems collection of a given passed in date.</summary>
		///<returns>A collection of StepData objects based on the underlying database for the Steps table.</returns>
		public SortedList ScheduledByDate(DateTime dateTime)
		{
			Authorize.CheckSecurity(Roles.All);
			return StepListManager.ScheduledByDate(dateTime);
		}

		///<summary>Puts the active user into the step data object if it is blank.</summary>
		///<param name="sd">The step data object that may or may not be filled in with the current user.</param>
		private void CheckUser(StepData sd)
		{
			// Fills in the current user only when ModUser is null or empty. A value the caller
			// supplied is kept.
			if (sd.ModUser == null || sd.ModUser.Length == 0)
			{
				// The thread principal must be a GenericPrincipal, or this cast throws.
				GenericPrincipal gp = (GenericPrincipal)Thread.CurrentPrincipal;
				sd.ModUser = gp.Identity.Name;
			}
		}

		/// <summary>Checks the data integrity of a StepData object and raises a validation exception.</summary>
		/// <param name="sd">Data Object contained representative of the step that needs to be deleted in the database.</param>
		private void  DeleteValidate(StepData sd)
		{
			StepValidate sdv = new StepValidate(errors);

			// The list is cleared before the checks, so only this call's problems decide whether
			// the delete goes ahead.
			sdv.errors.Clear();
			sdv.CheckName(sd.Name);
			sdv.CheckAppName(sd.AppName);
			sdv.CheckExistsInJob(sd);
			sdv.CheckExistsInDepend(sd);
			if (sdv.errors.Count != 0)
				throw new Validation(errors);

			CheckUser(sd);
		}

		///<summary>Makes sure the step data object has all the needs necessary to go forward with an add or update command.
		///Will throw a ValidationException if errors or missing data are found.</summary>
		///<param name="step">The Step data object that we will validate.</param>
		private void Validate(StepData step)
		{
			errors.Clear();
			StepValidate stepValidate = new StepValidate(errors);

			stepValidate.CheckName(step.Name);
			stepValidate.CheckDescription(step.Description);
			stepValidate.CheckAppName(step.AppName);
			stepValidate.CheckOperations(step.StepOperations);
			stepValidate.CheckComputerGroup(step.ComputerGroup);
			stepValidate.CheckParamList(step.ParamList);
			stepValidate.CheckScheduleName(step);
			stepValidate.CheckFSWDependency(step);
			// DateTime.MinValue is replaced by DateTimeValue.DateTimeMinValue before any write.
			// The caller's object is changed even if validation then fails.
			if (step.DateTime == DateTime.MinValue)
				step.DateTime = DateTimeValue.DateTimeMinValue;
			if (step.CompletedDateTime == DateTime.MinValue)
				step.CompletedDateTime = DateTimeValue.DateTimeMinValue;
			if (stepValidate.errors.Count != 0)
				throw new Validation(errors);

			// ModUser is filled only after validation passes, so a rejected step keeps its blank
			// user.
			CheckUser(step);
		}

		/// <summary>Called by the facade to raise an event for an action being taken on this step. [Hold, ResumeFromHold, Execute, Remove].</summary>
		/// <param name="stepData">Data object containing the key values and other needed values to complete the requested action.</param>
		/// <param name="dependencyName">Dependency name that triggered the action.</param>
		/// <param name="action">The action to take on the step.</param>
		private StepActionEventArgs SetupAction(AlneNo.SmartBatch.Data.StepData stepData, String dependencyName, ObjectAction action)
		{
			StepActionEventArgs stepAction = new StepActionEventArgs();
			stepAction.AppName = stepData.AppName;
			stepAction.StepName = stepData.Name;
			// The restart sequence number is passed along with the action, so the subscriber
			// receives it with every action.
			stepAction.OperationSeqNbr = stepData.RestartOperationSeqNbr;
			stepAction.Action = action;
			stepAction.DependencyName = dependencyName;
            stepAction.User = stepData.ModUser; 
			return stepAction;
		}
		
		/// <summary>Places a step into the hold pattern.</summary>
		/// <param name="stepData">Data object containing the key values and other needed values to complete the requested action.</param>
		/// <param name="dependencyName">Dependency name, if the model is triggered by a dependency then this name will be fill in with that name
		/// or else it will be the name of the other process related to this one. [like a job>step, another step, or operation?]</param>
		public void Hold(StepData stepData, String dependencyName)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			// Nothing is written here. The hold happens only through stepAction subscribers.
			OnEventStepAction(SetupAction(stepData, dependencyName, ObjectAction.Hold));
		}
		
		/// <summary>Releases or resumes a step from a held pattern.</summary>
		/// <param name="stepData">Data object containing the key values and other needed values to complete the requested action.</param>
		/// <param name="dependencyName">Dependency name, if the model is triggered by a dependency then this name will be fill in with that name
		/// or else it will be the name of the other process related to this one. [like a job>step, another step, or operation?]</param>
		public void Resume(StepData stepData, String dependencyName)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			OnEventStepAction(SetupAction(stepData, dependencyName, ObjectAction.ResumeFromHold));
		}

		/// <summary>Removes a currently error or executing step from the active process list.</summary>
		/// <param name="stepData">Data object containing the key values and other needed values to complete the requested action.</param>
		/// <param name="dependencyName">Dependency name, if the model is triggered by a dependency then this name will be fill in with that name
		/// or else it will be the name of the other process related to this one. [like a job>step, another step, or operation?]</param>
		public void Remove(StepData stepData, String dependencyName)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers, Roles.EndUser});
			// Remove also allows EndUser, which Hold, Resume and Execute do not.
			OnEventStepAction(SetupAction(stepData, dependencyName, ObjectAction.Remove));
		}

		/// <summary>Executes a step. [Can exist without dependency information, as when executed from the GUI.]</summary>
		/// <param name="stepData">Data object containing the key values and other needed values to complete the requested action.</param>
		/// <param name="dependencyName">Dependency name, if the model is triggered by a dependency then this name will be fill in with that name
		/// or else it will be the name of the other process related to this one. [like a job>step, another step, or operation?]</param>
		public void Execute(StepData stepData, String dependencyName)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			OnEventStepAction(SetupAction(stepData, dependencyName, ObjectAction.Execute));
		}

		/// <summary>Executes a step. [Can exist without dependency information, as when executed from the GUI.]</summary>
		/// <param name="stepData">Data object containing the key values and other needed values to complete the requested action.</param>
		/// <param name="ignoreAll">Ignore the dependencies.</param>
		public void Execute(StepData stepData, Boolean ignoreAll)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			// Status.ExecuteIt calls this overload because it passes a Boolean. Both branches send
			// an empty dependency name.
			if (ignoreAll)
			{
				// ignoreAll selects the ExecuteOverrideDependenies action. Otherwise this overload
				// raises a plain Execute.
				OnEventStepAction(SetupAction(stepData, string.Empty, ObjectAction.ExecuteOverrideDependenies));				
			}
			else
			{
				OnEventStepAction(SetupAction(stepData, string.Empty, ObjectAction.Execute));
			}
		}
	}
}
