using System;
using System.Collections;
using System.Threading;
using System.Security.Principal;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>Summary description for Operations.</summary>
	public class Operations : MarshalByRefObject, IOperations, IFacade, IDisposable
	{

		#region public
        
        /// <summary>
        /// InitializeLifetimeService
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService() 
		{
			// Returning null gives the remoted object an infinite lease, so it is not collected
			// while clients still hold a proxy.
			return null; 
		}
                
        /// <summary> 
        /// Gets list of Operation Items
        /// </summary>
        /// <returns>SortedList</returns>
        public SortedList Items(string appName) 
		{ 
			// The list queries are open to every role. Changes and actions need narrower roles.
			Authorize.CheckSecurity(Roles.All);

			OperationListManager operationListMgr = OperationListManager.Instance(appName);
			return operationListMgr.OperationList;
		}
        
        /// <summary>
        /// SortedList
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns> 
        public SortedList ScheduledOperationsByUser(string appName, string user) 
		{ 
			Authorize.CheckSecurity(Roles.All);

			OperationListManager operationListMgr = OperationListManager.Instance(appName, user);
			return operationListMgr.OperationList;
		} 
	
        /// <summary>
        /// SortedList
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public SortedList TodayItems(string appName) 
		{ 
			Authorize.CheckSecurity(Roles.All);

			return OperationListManager.TodayItems(appName);
		}
        
        /// <summary>
        /// SortedList
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public SortedList ItemsWithSpecificComputer(string appName) 
		{  
			Authorize.CheckSecurity(Roles.All);

			return OperationListManager.SpecificComputerItems(appName);
		}
        
        /// <summary>
        /// SortedList
        /// </summary>
        /// <param name="dateTime"></param> 
        public SortedList ScheduledByDate(DateTime dateTime) 
		{  
			Authorize.CheckSecurity(Roles.All);

			return OperationListManager.ScheduledByDate(dateTime);
		}

		/// <summary>
		/// Returns OperationData
		/// </summary>
		/// <param name="appName"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);

			return OperationReader.ReadRow(appName, name);
		}

		/// <summary>Implementation of IDisposable interface</summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Used by Dispose method to free local resources</summary>
		protected virtual void Dispose(bool disposing)
		{
		}

        /// <summary>
        /// Notify IOperation list changed
        /// </summary>
        /// <param name="operationData"></param>
        /// <param name="eventType"></param>
        private void Notify(OperationData operationData, EventChangedTypes eventType) 
		{
			// The role check runs again here, after the write, before listeners hear of the
			// change. Any role passes.
			Authorize.CheckSecurity(Roles.All);

			OperationChangedEventArgs e = new OperationChangedEventArgs();
			e.OperationData = operationData;
			e.EventChangedType = eventType;
			OnEventOperationChanged(e); 
		}
        
        /// <summary>
		/// Add
		/// </summary>
		/// <param name="operationData"></param>
		public void Add(IData operationData)
		{
			// EndUser may add and delete operations, but Update admits only Administrators and
			// Operators.
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.EndUser});

			OperationData opData = (OperationData)operationData;
            
			// Runs before the lock is taken. It throws Validation on any error and stamps ModUser,
			// which the audit below records.
			Validate(opData);

			// Add, Delete and Update all lock the shared operation list manager under "Operation",
			// so their writes are serialized. Listeners are told only after the lock is released.
			using (LockTokenOn l = new SyncLockOn(OperationListManager.Instance(), "Operation",
				Database.DefaultLockObjectTimeout).Lock())
			{
				OperationWriter.Write(opData, true);

				Audit.WriteToAudit(HistoryEvents.AuditAdd, opData.AppName, opData.Name,
					"Operation", opData.ModUser);
			}
			// notify
			Notify(opData, EventChangedTypes.Add);
		}
        
		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="operationData"></param>
		public void Delete(IData operationData) 
		{  
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.EndUser});

			OperationData opData = (OperationData)operationData;

			// Throws before anything is removed if the app is invalid, the row is missing, or
			// other rows depend on it. It also stamps ModUser.
			DeleteValidate(opData);

			// An empty Description is taken as a request that may hold only names, so the stored
			// row is reloaded to get fields such as SchedName. If no row is found, the passed data
			// is used as is. A null Description throws here.
			if (opData.Description.Length == 0)
			{
				// This could be a name.  Let's make sure by calling ReadRow
				Operations operations = new Operations();
				OperationData newOpData = (OperationData) operations.Item(opData.AppName, opData.Name);
				if (newOpData != null)
				{
					opData = newOpData;
					// The reloaded row carries the stored ModUser, so it is stamped with the
					// caller again.
					CheckUser(opData);
				}
            
			}

			// The operation, its runbook entries, the audit record, the user access row and
			// possibly its schedule are all removed under one lock.
			using (LockTokenOn l = new SyncLockOn(OperationListManager.Instance(), "Operation",
				Database.DefaultLockObjectTimeout).Lock())
			{
				// Delete Operation
				OperationWriter.Delete(opData);

				// Removes runbook entries of type "Operation" that have this name in this
				// application.
				Runbooks rb = new Runbooks();
				RunbookData rbData = new RunbookData();
				rbData.ObjectName = opData.Name;
				rbData.ObjectType = "Operation";
				rbData.AppName = opData.AppName;
				rb.Delete(rbData);

				Audit.WriteToAudit(HistoryEvents.AuditDelete, opData.AppName, opData.Name,
					"Operation", opData.ModUser);

				// The access row is matched by ModUser, which is the caller stamped above, not the
				// operation's original owner.
				UserObjectAccess userObjectaccess = new UserObjectAccess();

				UserObjectAccessData userObjectAccessData = new UserObjectAccessData();
				userObjectAccessData.AppName = opData.AppName;
				userObjectAccessData.UserName = opData.ModUser;
				userObjectAccessData.OriginalName = opData.Name;
				userObjectAccessData.ObjectType = ObjectTypes.Operation;
				userObjectAccessData.ObjectName = opData.Name;

				userObjectaccess.DeleteUserObjectObject(userObjectAccessData);

				// if Operation is scheduled then check to see if Schedule should be removed.
				if (!(String.IsNullOrEmpty(opData.SchedName)) && opData.SchedName != "<none>")
				{
					Schedules scheds = new Schedules();
					ScheduleData schedData = (ScheduleData) scheds.Item(opData.AppName, opData.SchedName);
					if (schedData != null)
					{
						if (schedData.RunBetween == ScheduleRecurringOptions.RunOnce)
						{
							scheds.Delete(schedData);
						}
					}
				}

			}

			// notify
			Notify(opData, EventChangedTypes.Delete);
		}
        
		/// <summary>
		/// Update
		/// </summary>
		/// <param name="operationData"></param>
		public void Update(IData operationData) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators,Roles.Operators});

			OperationData opData = (OperationData)operationData;

			Validate(opData);

			// The stored row is read before the write so the audit can compare old and new values.
			OperationData origOpData = OperationReader.ReadRow(opData.AppName, opData.Name);

			// A blank or whitespace UserId clears the password, so no password is stored without a
			// user. A null UserId throws here.
			if (opData.UserId.Trim().Length == 0) 
			{
				opData.Password = "";
			}

			// Only the write is locked. The audit and the notification run after the lock is
			// released.
			using (LockTokenOn l = new SyncLockOn(OperationListManager.Instance(), "Operation",
				Database.DefaultLockObjectTimeout).Lock())
			{
				OperationWriter.Write(opData, false);
			}
                        
			Audit.WriteAuditChange(FacadeUrl.Operations, origOpData, (IData)opData);

			// notify
			Notify(opData, EventChangedTypes.Update);
		}

		#region operation action
		
		#region events
		/// <summary> 
		/// Event which notifies OpService for an operation request        
		/// </summary>
		public event OperationActionEventHandler operationAction;


		/// <summary>
		/// OnEventOperationAction
		/// </summary>
		/// <param name="e"></param>
		private void OnEventOperationAction(OperationActionEventArgs e)
		{ 
			// With no subscribers, the request is only logged and nothing is carried out.
			if (operationAction == null) // no listeners.
			{
				MyTrace.WriteLineError("Unable to raise executeOperation event as there are no listners.");
				return;
			}
			else
			{   
				// Each subscriber is started separately with BeginInvoke and no callback, so a
				// slow listener neither blocks the others nor the caller, and results are not
				// awaited.
				IEnumerator ie = operationAction.GetInvocationList().GetEnumerator();
				while (ie.MoveNext())
				{
					OperationActionEventHandler operation = (OperationActionEventHandler)ie.Current;
					try
					{
						operation.BeginInvoke(this, e, null, null); // invoke OperationAction
					}
					catch (Exception ex) // Failed to notify Operation Action
					{ 
						// A listener whose BeginInvoke throws is unsubscribed. The loop walks the
						// invocation list taken beforehand, so removing a listener here does not
						// disturb it.
						MyTrace.WriteLineError("Unable to notify listner of Action request.  " + ex.ToString());
						operationAction -= operation; // Remove 'Operation Action listener'
					} 
				}
			}
		}
		#endregion

		private  OperationActionEventArgs SetupAction(OperationData operationData, string dependencyName, ObjectAction action)
		{
			// Stamps ModUser first so e.User is the calling identity rather than what the client
			// sent.
			CheckUser(operationData);

			OperationActionEventArgs e = 
				new OperationActionEventArgs();
			e.AppName = operationData.AppName;
			e.OperationName = operationData.Name;
			e.DependencyName = dependencyName; 
			e.User = operationData.ModUser;
			e.Action = action;

			return e;
		}

		/// <summary>
		/// Hold
		/// </summary>
		/// <param name="operationData"></param>
		/// <returns></returns>
		public void Hold(OperationData operationData) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, null, ObjectAction.Hold));
		}
		
		/// <summary>
		/// Hold
		/// </summary>
		/// <param name="operationData"></param>
		/// <param name="dependencyName"></param>
		/// <returns></returns>
		public void Hold(OperationData operationData, string dependencyName) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, dependencyName, ObjectAction.Hold));
		}

		/// <summary>
		/// Resume
		/// </summary>
		/// <param name="operationData"></param>
		/// <returns></returns>
		public void Resume(OperationData operationData) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, null, ObjectAction.ResumeFromHold));
		}

		/// <summary>
		/// Resume
		/// </summary>
		/// <param name="operationData"></param>
		/// <param name="dependencyName"></param>
		/// <returns></returns>
		public void Resume(OperationData operationData, string dependencyName) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, dependencyName, ObjectAction.ResumeFromHold));
		}
        
		/// <summary>
		/// Remove
		/// </summary>
		/// <param name="operationData"></param>
		/// <returns></returns>
		public void Remove(OperationData operationData) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, null, ObjectAction.Remove));
		}

		/// <summary>
		/// Remove
		/// </summary>
		/// <param name="operationData"></param>
		/// <param name="dependencyName"></param>
		/// <returns></returns>
		public void Remove(OperationData operationData, string dependencyName) 
		{
			// Unlike the other action overloads, this Remove also admits EndUser.
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators, Roles.EndUser});

			OnEventOperationAction(SetupAction(operationData, dependencyName, ObjectAction.Remove));
		}

		/// <summary>
		/// Execute
		/// </summary>
		/// <param name="operationData"></param>
		/// <returns></returns>
		public void Execute(OperationData operationData) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, null, ObjectAction.Execute));
		}

		/// <summary>
		/// Execute
		/// </summary>
		/// <param name="operationData"></param>
		/// <param name="ignoreAll"></param>
		/// <returns></returns>
		public void Execute(OperationData operationData, bool ignoreAll) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators, Roles.MonitorAndControlUsers});

			// ignoreAll selects ExecuteOverrideDependenies. Both branches pass an empty dependency
			// name, while Execute(operationData) passes null.
			if (ignoreAll)
			{
				OperationActionEventArgs e = null;
				e = SetupAction(operationData, String.Empty, ObjectAction.ExecuteOverrideDependenies);
				OnEventOperationAction(e);
			}
			else
			{
				OperationActionEventArgs e = null;
				e = SetupAction(operationData, String.Empty, ObjectAction.Execute);
				OnEventOperationAction(e);
			}
		}

		/// <summary>
		/// Execute
		/// </summary>
		/// <param name="operationData"></param>
		/// <param name="dependencyName"></param>
		/// <returns></returns>
		public void Execute(OperationData operationData, string dependencyName) 
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.MonitorAndControlUsers, Roles.Operators});

			OnEventOperationAction(SetupAction(operationData, dependencyName, ObjectAction.Execute));
		}

		#endregion
        
		#region event operation changed
		#region events		
        
		/// <summary> 
		/// Event which notifies that Operation List has changed
		/// </summary>
		public event OperationChangedEventHandler changedOperation;
  
		/// <summary>
		/// OnEventOperationChanged
		/// </summary>
		/// <param name="e"></param>
		private void OnEventOperationChanged(OperationChangedEventArgs e)
		{ 
			// With no subscribers, the change is only logged.
			if (changedOperation == null) // no listeners.
			{
				MyTrace.WriteLineError("Unable to raise changedOperation event as there are no listners.");
				return;
			}
			else
			{   
				// Same delivery rule as operationAction: each listener is invoked asynchronously,
				// and one whose BeginInvoke throws is unsubscribed.
				IEnumerator ie = changedOperation.GetInvocationList().GetEnumerator();
				while (ie.MoveNext())
				{
					OperationChangedEventHandler operation = (OperationChangedEventHandler)ie.Current;
					try
					{
						operation.BeginInvoke(this, e, null, null); // invoke OperationChanged
					}
					catch (Exception ex) // Failed to notify Operation Changed listener
					{ 
						MyTrace.WriteLineError("Unable to notify listner of Changed Operation request.  " + ex.ToString());
						changedOperation -= operation; // Remove 'Operation Changed listener'
					} 
				}
			}
		}

		#endregion

		#endregion
        
		#region validation
        
		private void CheckUser(OperationData operationData) 
		{ 
			IPrincipal Principal = Thread.CurrentPrincipal;
			operationData.ModUser = Principal.Identity.Name;
		}
        
		/// <summary>
		/// Check for deleting rows that have other rows dependent on them (dependency rows)
		/// </summary>
		/// <param name="operationData"></param>
		private void DeleteValidate(OperationData operationData)
		{
			// A list per call, so errors from other calls on this instance are never raised here.
			ArrayList errors = new ArrayList();
			OperationValidate operationValidate = new OperationValidate(errors);

			operationValidate.CheckAppName(operationData.AppName);
			operationValidate.CheckExists(operationData);
            operationValidate.CheckExistsDepend(operationData);

			if (operationValidate.errors.Count > 0)
				throw (new Validation(errors));

			CheckUser(operationData);
		}

		/// <summary>
		/// Validate Operation information
		/// </summary>
		/// <param name="operationData"></param>
		/// <returns></returns>
		private void Validate(OperationData operationData) 
		{
			// A list per call, so errors from other calls on this instance are never raised here.
			ArrayList errors = new ArrayList();

			OperationValidate operationValidate = new OperationValidate(errors);
            
			// Check AppName  
			operationValidate.CheckAppName(operationData.AppName);
			
			// Check Name
			operationValidate.CheckName(operationData.Name);

			// Check Operation
			operationValidate.CheckOperation(operationData.OperationText);

			// Check Description
			operationValidate.CheckDescription(operationData.Description);

			operationValidate.CheckUserId(operationData.UserId);

			operationValidate.CheckFSWDependency(operationData);

			// The password and its confirmation are checked only when PasswordChange is set.
			if (operationData.PasswordChange)
			{
				operationValidate.CheckPassword(operationData.Password, 
					operationData.ConfirmPassword,
					operationData.UserId);
			}

			// The counts are passed as strings, so the validator receives their text form.
			operationValidate.CheckKeywordMatchCount(operationData.KeywordMatchCount.ToString());			
			operationValidate.CheckExitCodeMatchCount(operationData.ExitCodeMatchCount.ToString());

			operationValidate.CheckOnErrorObjectNameAndType(operationData.OnErrorObjectName, 
				operationData.OnErrorObjectType);

            operationValidate.CheckLiteCount(operationData.AppName);
            operationValidate.CheckFreeCount(operationData.AppName);

			if (operationValidate.errors.Count > 0)
				throw (new Validation(errors));

			// ModUser is stamped only after every check has passed.
			CheckUser(operationData);
		}

		#endregion

		#endregion

        #region private classes

        /// <summary> 
        /// For finalization before garbage collection
        /// </summary> 
        ~Operations()
		{
			Dispose(false);
		}
		#endregion
	}
}
