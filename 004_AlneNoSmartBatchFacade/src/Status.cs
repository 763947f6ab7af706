/*
 * Exposes the status table to remote clients as a long-lived remoting object. Reads come from
 * StatusListManager and writes go through StatusWriter. Remove, Hold, Resume and Execute check the
 * caller's roles, turn the StatusData into an OperationData, StepData or JobData with SetupAction,
 * and then call the same action on the matching remote facade. That facade is reached through
 * Activator.GetObject at Remote.Url. Insert, the two Update methods and the remove methods end in
 * Notify, which stamps the change time and raises statusChanged to each subscriber asynchronously.
 */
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
	/// <summary>Lists all the active jobs, steps, or operations that occurred today.</summary>
	public class Status : MarshalByRefObject,IStatus, IDisposable
	{
		#region StatusChangedEventHandler
		/// <summary>
		/// Subscribers are called one at a time by OnEventStatusChanged, never through a single
		/// multicast invoke.
		/// </summary>
		public event StatusChangedEventHandler statusChanged;
		/// <summary>
		/// Holds DateTime.MinValue until the first Notify, so LastStatusChange reports MinValue
		/// until something has changed.
		/// </summary>
		private DateTime lastNotityTime = DateTime.MinValue;
		/// <summary>
		/// Calls each subscriber on its own, so one handler that cannot be started does not stop
		/// the rest from being raised.
		/// </summary>
		private void OnEventStatusChanged()
		{
			// With no subscribers there is nothing to raise; Notify has already recorded the time.
			if (statusChanged == null) return;
			// GetInvocationList returns an array, so removing a handler from the event inside the
			// loop does not disturb this enumeration.
			IEnumerator enumerator = statusChanged.GetInvocationList().GetEnumerator();
			while (enumerator.MoveNext())
			{
				StatusChangedEventHandler handler = (StatusChangedEventHandler)enumerator.Current;

				try
				{
				    // BeginInvoke returns without waiting for the handler, so only a failure to
				    // start the call reaches the catch below.
				    handler.BeginInvoke(this, null, null);    
				}
				catch (Exception)
				{
				    // A subscriber whose call cannot be started is unsubscribed, so later
				    // notifications skip it.
				    statusChanged -= handler;
				}
			}

		}
		#endregion StatusChangedEventHandler

		/// <summary>
		/// A null lease means remoting never expires this object, so clients can keep their proxy
		/// and event subscriptions indefinitely.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>The last time the event fired for status changing, default in the constructor is DateTime.MinValue</summary>
		public DateTime LastStatusChange
		{
			get { return lastNotityTime; }
		}
 

		/// <summary>returns a StatusDataItems collection that represents the data found in the database for all Status Items.</summary>
		/// <returns>The Status table.</returns>
		public SortedList Items(string appName)
		{
			// Each appName gets its own StatusListManager instance, and this returns that
			// instance's list.
			return StatusListManager.Instance(appName).StatusList;
		}

		/// <summary>returns a StatusDataItems collection that represents the data found in the database for a given 
		/// user and role combination.</summary>
		/// <param name="appName">Name of the application that the user is running in.</param>
		/// <param name="userName">Current user loggin into the system.</param>
		/// <returns>The Status table.</returns>
		public SortedList Items(string appName, string userName)
		{
			return StatusListManager.Instance(appName, userName).StatusList;
		}

		/// <summary>returns a StatusData object that contains the values for the given composite key.</summary>
		/// <param name="computerName">Computer Name part of the composite key.</param>
		/// <param name="appName">Application Name part of the composite key.</param>
		/// <param name="objectType">Object Type part of the composite key.</param>
		/// <param name="objectName">Object Name part of the fully qualified key.</param>
		/// <returns>An object of StatusData.</returns>
		public StatusData Item(string computerName, string appName, string objectType, string objectName)
		{
            // Uses the parameterless StatusListManager instance and passes appName as part of the
            // key, unlike the Items overloads.
            return StatusListManager.Instance().Item(computerName, appName, objectType, objectName);
		}

		/// <summary>
		/// Standard dispose pattern: suppresses finalization after the shared Dispose(bool) runs.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Holds no resources at present, so both the Dispose and finalizer paths do nothing beyond
		/// calling it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		~Status()
		{
			Dispose(false);
		}

		/// <summary>    Removes an entry from the status log.  It does this without raising an event.  It by-passes
		///              the other Remove commands and does not call the corresponding action object facades as the others
		///              do.  This is designed specifically for stateless objects following an insert/update/delete 
		///              operation for a given section of the system and the status log has to be cleaned up so that
		///              the system knows that this action has occurred.</summary>
		/// <param name="statusData">StatusData object of the entry to remove.</param>
		public void RemoveStatusEntry(StatusData statusData)
		{
			// Locks on the caller's StatusData object, so only calls that use that same instance
			// are serialized. Notify runs after the lock is released.
			lock (statusData)
			{
				Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.EndUser});
				StatusWriter.Delete(statusData);
			}
			Notify(statusData);
		}

		/// <summary>    Removes a currently running object from the status log.  It calls the remove method on the corresponding
		///              action object facade (job, step, operation).</summary>
		/// <param name="statusData">StatusData object of the entry to remove.</param>
		public void Remove(StatusData statusData)
		{
            Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators, Roles.EndUser }); 
		    // For an unknown ObjectType, SetupAction returns null and no case below matches, so no
		    // facade is called but Notify still runs.
		    IData data = SetupAction(statusData);   //Convert from a statusData object to a jobData, stepData, operationData object

			switch (statusData.ObjectType)
			{
				// Each cast matches its case because SetupAction built the data object from the
				// same ObjectType.
				case  "Operation": ((IOperations)Activator.GetObject(typeof (IOperations), Remote.Url("Operations"))).Remove((OperationData)data, statusData.DependencyName);  break;
				case  "Step":      ((ISteps)Activator.GetObject      (typeof (ISteps),      Remote.Url("Steps"))).Remove((StepData)data, statusData.DependencyName);  break;

				case  "Job":       ((IJobs)Activator.GetObject       (typeof (IJobs),       Remote.Url("Jobs"))).Remove((JobData)data, statusData.DependencyName);  break;
			}            
            Notify(statusData);            
		}

		/// <summary>    Places an object in a Holding pattern.  It calls the hold method on the corresponding
		///              action object object facade (job, step, operation).</summary>
		/// <param name="statusData">StatusData object of the entry to hold.</param>
		public void Hold(StatusData statusData)
		{
			// Unlike Remove, Hold does not call Notify, so LastStatusChange and subscribers are
			// left untouched here.
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
   			IData data = SetupAction(statusData);

			switch (statusData.ObjectType)
			{
				case  "Operation":  ((IOperations)Activator.GetObject(typeof (IOperations), Remote.Url("Operations"))).Hold((OperationData)data, statusData.DependencyName);  break;
				case  "Step":       ((ISteps)Activator.GetObject      (typeof (ISteps),      Remote.Url("Steps"))).Hold((StepData)data, statusData.DependencyName);  break;
				case  "Job":        ((IJobs)Activator.GetObject       (typeof (IJobs),       Remote.Url("Jobs"))).Hold((JobData)data, statusData.DependencyName);  break;
			}
		}

		/// <summary>    Resumes an object that was in a holding pattern.  It calls the resume method on the corresponding
		///              action object object facade (job, step, operation).</summary>
		/// <param name="statusData">StatusData object of the entry to hold.</param>
		public void Resume(StatusData statusData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			IData data = SetupAction(statusData);

			switch (statusData.ObjectType)
			{
				// ModUser is replaced with the current principal's name, overriding the value
				// SetupAction copied from the status entry.
				case  "Operation":              IOperations o = (IOperations)Activator.GetObject(typeof (IOperations), Remote.Url("Operations"));
                                                ((OperationData)data).ModUser = Thread.CurrentPrincipal.Identity.Name;   //override so that we see the person who resumed this object not the creator of the object
                                                o.Resume((OperationData)data, statusData.DependencyName);  
                                                break;

				case  "Step":                   ISteps s = (ISteps)Activator.GetObject(typeof (ISteps), Remote.Url("Steps"));
                                                ((StepData)data).ModUser = Thread.CurrentPrincipal.Identity.Name;
                                                s.Resume((StepData)data, statusData.DependencyName);  
                                                break;

				case  "Job":                    IJobs j = (IJobs)Activator.GetObject(typeof (IJobs), Remote.Url("Jobs"));
                                                ((JobData)data).ModUser = Thread.CurrentPrincipal.Identity.Name;
                                                j.Resume((JobData)data, statusData.DependencyName);  
                                                break;
			}
		}

		/// <summary>     converts the data from a statusData object to an object data object such as a jobData, stepData,
		///				or operationData object.</summary>
		/// <param name="statusData">StatusData object of the entry to convert.</param>
		/// <returns>A Data object that corresponds to the status type.</returns>
		private IData SetupAction(StatusData statusData)
		{
		    // Allows a wider set of roles than Hold, Resume and Execute. Each public caller checks
		    // its own narrower list first, so this check alone does not decide access.
		    Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers, Roles.EndUser});
            switch (statusData.ObjectType)
			{
				// Only the application, the name and ModUser are carried over; the facade must
				// work from these fields.
				case "Operation":  return new OperationData{AppName=statusData.AppName, Name=statusData.ObjectName, ModUser = statusData.ModUser};
				case "Step":       return new StepData{Name=statusData.ObjectName, AppName=statusData.AppName, ModUser = statusData.ModUser};
				case "Job":        return new JobData{Name=statusData.ObjectName, AppName=statusData.AppName, ModUser = statusData.ModUser};
				// Any other ObjectType gives null, which every caller's switch then ignores.
				default:           return null;
			}
		}

		/// <summary>    Executes a given action object by calling is execute method by way of the facade object.</summary>
		/// <param name="statusData">StatusData object for the operation.</param>
		/// <param name="ignoreDepends">Do we check the dependencies to determine if we should run the object.</param>
		private void ExecuteIt(StatusData statusData, Boolean ignoreDepends)
		{
			// Reloads the current entry by its composite key rather than trusting the status code
			// in the caller's copy.
			StatusData sd = Item(statusData.Computer, statusData.AppName, statusData.ObjectType, statusData.ObjectName); 

			// Refuses a second start: a running object cannot be restarted.
			switch (sd.StatusCode)
			{
				case StatusCodeValue.Running: throw new ApplicationException("The object (" + statusData.ObjectName + ") type (" + statusData.ObjectType + ") is already running and cannot be restarted.");
				// This check runs whatever ignoreDepends is, so an entry already marked
				// WaitingOnDependency is refused even by ExecuteIgnoreDependencies.
				case StatusCodeValue.WaitingOnDependency: throw new ApplicationException("The object (" + statusData.ObjectName + ") type (" + statusData.ObjectType + ") is waiting on a dependency.  Use the Execute Override Dependency capability from the Status window if you want this object to execute without adhearing to any dependencies.");
			}

			// Conversion happens only after the status checks pass; no path in ExecuteIt calls
			// Notify.
			IData data = SetupAction(statusData);

			switch (statusData.ObjectType)
			{
				case  "Operation": ((IOperations)Activator.GetObject(typeof (IOperations), Remote.Url("Operations"))).Execute((OperationData)data, ignoreDepends);  break;
				case  "Step"     : ((ISteps)Activator.GetObject      (typeof (ISteps),      Remote.Url("Steps"))).Execute((StepData)data, ignoreDepends);  break;
				case  "Job"      : ((IJobs)Activator.GetObject       (typeof (IJobs),       Remote.Url("Jobs"))).Execute((JobData)data, ignoreDepends);  break;
			}
		}

		/// <summary>    Executes a given action object by calling is execute method by way of the facade object,
		///              This one call the executeIgnoreDependencies version.</summary>
		/// <param name="statusData">StatusData object for the operation.</param>
		public void ExecuteIgnoreDependencies(StatusData statusData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			// Passing true lets the remote Execute skip its dependency checks, subject to the
			// status checks in ExecuteIt.
			ExecuteIt(statusData, true);  
		}

		/// <summary>    Executes a given action object by calling is execute method by way of the facade object.</summary>
		/// <param name="statusData">StatusData object for the operation.</param>
		public void Execute(StatusData statusData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});
			// Passing false keeps dependency checking in the remote Execute.
			ExecuteIt(statusData, false);  
		}

		/// <summary>    Notifies other interested parties via a messaging system of a status data object change.</summary>
		/// <param name="statusData">StatusData object of the entry that changed.</param>
		private void Notify(StatusData statusData)
		{
            // Records local time, which LastStatusChange then reports; the statusData argument
            // itself is not used.
            lastNotityTime = DateTime.Now;
			OnEventStatusChanged();
		}

		/// <summary>   Inserts a new item into the status table.  This is used by the operation worker, step worker, and job worker
		///				classes that manage the inital starting and stopping, and dependency checking.</summary>
		/// <param name="statusData">statusData object that represents what needs to be added to the database.</param>
		public void Insert(StatusData statusData)
		{
			// Only administrators and operators may insert; Update and UpdateStatus also admit
			// EndUser.
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});
			StatusWriter.Write(statusData);
			Notify(statusData);
		}

		private void CheckDetail(StatusData statusData)
		{
            // Trims one trailing period when the detail ends in a double period, e.g. "Loading.."
            // becomes "Loading.". Runs before writing in all three update paths.
            if (statusData.StatusDetail.EndsWith(".."))
                statusData.StatusDetail = statusData.StatusDetail.Substring(0, statusData.StatusDetail.Length - 1);
            // Checked after the first trim, so "Done. .." becomes "Done. ." and then "Done. ":
            // each check drops only the final character.
            if (statusData.StatusDetail.EndsWith(". ."))
                statusData.StatusDetail = statusData.StatusDetail.Substring(0, statusData.StatusDetail.Length - 1);
		}

		/// <summary>   Updates an item in the status table.  This is used by the operation worker, step worker, and job worker
		///				classes that manage the inital starting and stopping, and dependency checking.  Also used for the duration
		///				override changes if present.</summary>
		/// <param name="statusData">statusData object that represents what needs to be added to the database.</param>
		public void Update(StatusData statusData)
		{
            // Every failure, including a failed role check or write, is logged here and not thrown
            // to the caller. The write and Notify are skipped once a step fails.
            try
            {
                Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.Operators, Roles.EndUser });
                CheckDetail(statusData);
                StatusWriter.Write(statusData);
                Notify(statusData);
            }
            catch (Exception exception)
            {
                MyTrace.WriteLineErrorEx(exception.Message, exception);
            }
		}

        /// <summary>   Updates an item in the status table by it's status value.  This is used by the operation worker, step worker, and job worker
        ///				classes that manage the inital starting and stopping, and dependency checking.  This command does not cause an audit 
        ///             event to be raised.</summary>
        /// <param name="statusData">statusData object that represents what needs to be added to the database.</param>
        public void UpdateToStatusValue(StatusData statusData)
        {
            try
            {
                Authorize.CheckSecurity(new[] {Roles.Administrators, Roles.Operators});
                CheckDetail(statusData);
                // No Notify follows, so this update raises no statusChanged event and leaves
                // LastStatusChange unchanged; failures are only logged.
                StatusWriter.UpdateToStatusValue(statusData);
            }
            catch (Exception exception)
            {
                MyTrace.WriteLineErrorEx(exception.Message, exception);
            }
        }

        public void Clear()
        {
            Authorize.CheckSecurity(new[] {Roles.Administrators, Roles.Operators});
            // Empties the table through StatusWriter without calling Notify, so subscribers are
            // not told.
            StatusWriter.Clear();
        }

		/// <summary>   Updates an item in the status table.  When only one column can be changed, and none of the dependencies are
		///				involved this can be used.  Notably used to update the progress report be an operation.</summary>
		/// <param name="statusData">statusData object that represents what needs to be added to the database.</param>
		public void UpdateStatus(StatusData statusData)
		{
			// Same steps as Update, but exceptions from the role check, CheckDetail or the write
			// reach the caller instead of being logged.
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.EndUser});
            CheckDetail(statusData); 
			StatusWriter.Write(statusData);
			Notify(statusData);
		}
	}
}
