using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Web.Services; 
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security; 

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// This class contains the methods to manage the Dependency data.  
    /// </summary>
	public class Dependency : MarshalByRefObject, IDependency, IFacade, IDisposable
	{
		/// <summary>
		/// Control the persistence of the sponsership
		/// </summary> 
		/// <returns>
		/// Always null, giving this instance an infinite lifetime.
		/// </returns>
		/// <remarks>
		/// This is a static object to allow communication between clients
		/// </remarks>
		///<link SdkDoc-Remoting.html#RetainingSponsorshipBeyondDefaultLease>
		///Retaining Sponsorship Beyond the Default Lease</link>
		[WebMethod(Description = "None")]
		public override object InitializeLifetimeService() 
		{
			// With no lease, the remoted instance stays alive, and dependency listeners stay
			// subscribed.
			return null;
		}
		/// <summary>
		/// Get all the Dependency
		/// </summary>
		/// <remarks>Returns the list of Dependency</remarks>
		/// <param name="appName">The application name</param>
		[WebMethod(Description = "None")]
		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			DependencyListManager dependencyManager =
				DependencyListManager.Instance(appName);

			return dependencyManager.DependencyList;
		}

		/// <summary>
		/// Get a single Dependency
		/// </summary>
		/// <remarks>Returns a single Dependency</remarks>
		/// <param name="appName">The application name</param>
		/// <param name="name">The dependency name</param>
		/// <returns>Returns a Dependency data</returns>
		[WebMethod(Description = "None")]
		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return DependencyReader.ReadDependencyRow(appName, name);
		}

		/// <summary>
		/// Reads a Job Dependency list from Smart Batch
		/// </summary>
		/// <param name="appName">Name of the Application</param>
		/// <param name="objectType">Type of Object</param>
		/// <param name="objectName">Name of the Object</param>
		/// <returns>Dependency Sortedlist</returns>
		[WebMethod(Description = "None")]
		public SortedList ObjectList(string appName,
			string objectType, string objectName)
		{
			Authorize.CheckSecurity(Roles.All);
			return DependencyListManager.ObjectList(appName, objectType, objectName);
		}

		/// <summary>
		/// Reads dependencies by Type
		/// <param name="dependencyType">DependencyTypes Data DependencyTypes</param>
		/// <param name="objectType">Object Types</param>
		/// <returns>SortedList of Dependency</returns>
		/// </summary>
		[WebMethod(Description = "None")]
		public SortedList DependencyByType(string appName, DependencyTypes dependencyType,
			string objectType)
		{
			Authorize.CheckSecurity(Roles.All);
			return DependencyListManager.DependencyByType(appName, dependencyType,
				objectType);
		}

		/// <summary>
		/// Reads object Dependency
		/// SortedList
		/// </summary>
		/// <param name="dependencyData">The dependency data</param>
		[WebMethod(Description = "None")]
		public SortedList DependencyByObjectToObject(DependencyData dependencyData)
		{
			Authorize.CheckSecurity(Roles.All);
			return DependencyListManager.DependencyByObjectToObject(dependencyData);
		}

        /// <summary>
        /// Release memory
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release memory
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }


		/// <summary>
		/// Notify the subscriber of a change
		/// </summary>
		/// <param name="dependencyData">the Dependency data</param>
		/// <param name="eventType">the Event type</param>
		private void Notify(DependencyData dependencyData, EventChangedTypes eventType)
		{
			//Raising an event for a Dependency Changed
			DependencyChangedEventArgs dependencyChangedEventArgs = 
				new DependencyChangedEventArgs();

			//pass the dependencyData object
			dependencyChangedEventArgs.DependencyData = dependencyData;

			//pass an indicator if it is db add/delete or update
			dependencyChangedEventArgs.EventChangedType = eventType;

			// The event user comes from the Windows process or thread identity. CheckUser uses
			// Thread.CurrentPrincipal instead, so this can differ from ModUser.
			dependencyChangedEventArgs.User = 
				WindowsIdentity.GetCurrent().Name;

			OnEventDependencyChanged(dependencyChangedEventArgs);
		}

		/// <summary>
		/// Add a new Dependency
		/// </summary>
		/// <remarks>Adds a new Dependency object to the store</remarks>
		/// <param name="dependencyData">The Dependency object</param>
		[WebMethod(Description = "This is used to add a new dependency object")]
		public void Add(IData dependencyData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DependencyData dd = (DependencyData)dependencyData;

			// Passing true makes the FileWatch duplicate check reject any existing FileWatch on
			// the same object.
			Validate(dd, true);

			DependencyListManager dependencyListManager = DependencyListManager.Instance();

			using (LockTokenOn l = new SyncLockOn(dependencyListManager,
					   "Dependency", Database.DefaultLockObjectTimeout).Lock())
			{
				// Here the audit entry is written inside the lock, directly after the row.
				DependencyWriter.Write(dd, true);

			    // write audit message
			    Audit.WriteToAudit(HistoryEvents.AuditAdd, dd.AppName,
			    	dd.Name, "Dependency", dd.ModUser);
			}

			Notify(dd, EventChangedTypes.Add);
		}

		/// <summary>
		/// Delete a Dependency object
		/// </summary>
		/// <remarks>This will delete an existing Dependency</remarks>
		/// <param name="dependencyData">The Dependency object</param>
		[WebMethod(Description = "This is used to delete a dependency object")]
		public void Delete(IData dependencyData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DependencyData dd = (DependencyData)dependencyData;

			DeleteValidate(dd);

			DependencyListManager dependencyListManager = DependencyListManager.Instance(dd.AppName);

			using (LockTokenOn l = new SyncLockOn(dependencyListManager,
					   "Dependency", Database.DefaultLockObjectTimeout).Lock())
			{
			    // The dependency row is removed first. Then its runbook is removed, keyed by
			    // object type. For example, ObjectType "Job" gives runbook type "Dependency-Job".
			    DependencyWriter.Delete(dd);

			    //delete runbook
			    Runbooks runbooks = new Runbooks();
			
			    RunbookData runbookData = new RunbookData();
			    runbookData.ObjectName = dd.Name;
			    runbookData.ObjectType = "Dependency-" + dd.ObjectType;
			    runbookData.AppName = dd.AppName;
			
			    runbooks.Delete(runbookData);

                // write audit message
                Audit.WriteToAudit(HistoryEvents.AuditDelete, dd.AppName,
                    dd.Name, "Dependency", dd.ModUser);
			}

			Notify(dd, EventChangedTypes.Delete);
		}

		/// <summary>
		/// Update a Dependency object
		/// </summary>
		/// <remarks>This will update an existing Dependency object</remarks>
		/// <param name="dependencyData">The Dependency object</param>
		[WebMethod(Description = "This is used to update a dependency object")]
		public void Update(IData dependencyData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			DependencyData dd = (DependencyData)dependencyData;

			// Passing false makes the FileWatch check compare against the stored row instead of
			// searching for duplicates.
			Validate(dd, false);

			// The stored row is read before the write. It feeds the audit comparison and the
			// FileWatch delete notice below.
			DependencyData oldDependencyData = 
				DependencyReader.ReadDependencyRow(dd.AppName, dd.Name);

			DependencyListManager dependencyListManager =
				DependencyListManager.Instance();

			using (LockTokenOn l = new SyncLockOn(dependencyListManager,
					   "Dependency", Database.DefaultLockObjectTimeout).Lock())
			{
				DependencyWriter.Write(dd, false);
			}

			// write audit message
			Audit.WriteAuditChange(FacadeUrl.Dependency, oldDependencyData, dd);

			// When the old row was a FileWatch, listeners first get Delete with the old data, then
			// Update with the new. This applies even if the new type is not FileWatch.
			if (oldDependencyData.DependencyType == DependencyTypes.FileWatch)
			{
				Notify(oldDependencyData, EventChangedTypes.Delete);
				// Both notifications are dispatched asynchronously. The one-second pause gives the
				// Delete a head start before the Update is sent.
				Thread.Sleep(1000);
			}

			Notify(dd, EventChangedTypes.Update);
		}

		/// <summary>
		/// Reset a File Watcher
		/// </summary>
		/// <remarks>This action will simulate a delete and then create a new filewatcher</remarks>
		/// <param name="dependencyData">The Dependency data</param>
		[WebMethod(Description = "This is used to delete and recreate a dependency file watcher")]
		public void ResetFsw(DependencyData dependencyData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			// There is no validation and no write. Listeners simply receive a Reset event for the
			// supplied data.
			Notify(dependencyData, EventChangedTypes.Reset);
		}

		/// <summary>
		/// Raising an event when a Dependency is added/deleted or Updated
		/// </summary>
		public event DependencyChangedEventHandler changedDependency;

		private void OnEventDependencyChanged(DependencyChangedEventArgs e)
		{
			// Having no listener is only logged. The row change has already been committed.
			if (changedDependency == null) 
			{
				MyTrace.WriteLineError("Unable to raise changedDependency event as there are no listners.");
				return;
			}

			//invoke a method called
			Delegate[] dels = changedDependency.GetInvocationList ();
			IEnumerator ie = dels.GetEnumerator();
			while (ie.MoveNext())
			{
				DependencyChangedEventHandler del =
					(DependencyChangedEventHandler)ie.Current;
				try
				{
					// The call is fire-and-forget with no EndInvoke, so the catch covers only
					// dispatch failures.
					del.BeginInvoke(this, e, null, null);
					}
				catch(Exception ex)
				{
					MyTrace.WriteLineError("Unable to notify listner of Changed Dependency request.  " + ex.ToString());
					// A listener that cannot be reached is dropped from later events.
					changedDependency -= del;
				}
			}
		}

		/// <summary>
		/// Check the user and pass the name if one was not provided
		/// </summary>
		/// <param name="dd">The Dependency data</param>
		private void CheckUser(DependencyData dd)
		{
			//pass the user through if it was not provided
			if(dd.ModUser == null || dd.ModUser.Length == 0)
			{
				GenericPrincipal currentUser = (GenericPrincipal) Thread.CurrentPrincipal;
				dd.ModUser = currentUser.Identity.Name;
			}
		}

        /// <summary>
        /// Validate for delete
        /// </summary>
        /// <param name="dd">The Dependency data</param>
        private void DeleteValidate(DependencyData dd)
        {
			DependencyValidate validate = new DependencyValidate(errors);
			// This is the same list as the errors field, so clearing here also clears the list
			// thrown below.
			validate.errors.Clear();
			
			validate.CheckAppName(dd);

			validate.CheckName(dd);

			validate.CheckObjectName(dd);

			validate.CheckObjectType(dd);

			if(validate.errors.Count != 0)
				throw new Facade.Validation(errors);

			CheckUser(dd);
        }

		/// <summary>
		/// Check all the Dependency data prior to update
		/// </summary>
		/// <param name="dd">The Dependency data</param>
		private void Validate(DependencyData dd, bool add)
		{
			// The shared list is cleared so messages from an earlier request on this instance are
			// not reported again.
			errors.Clear();

			DependencyValidate validate = new DependencyValidate(errors);

			validate.CheckAppName(dd);

			validate.CheckName(dd);

			validate.CheckObjectName(dd);

			validate.CheckObjectType(dd);

			validate.CheckDescription(dd);

			validate.CheckChangeInDirectoryFields(dd);

			// This check reads existing dependencies through a new Dependency facade, which runs
			// its own Roles.All check.
			validate.CheckFswDuplicate(dd, add);

			validate.CheckFileName(dd); 

			validate.CheckDotNet(dd);

			validate.CheckJobName(dd);

			validate.CheckObjectToObject(dd);

			// GeneralCheck runs only when no error has been found so far. It then looks up jobs,
			// steps or operations.
			if (validate.Errors.Count == 0)
			validate.GeneralCheck(dd);
 
			if(validate.errors.Count != 0)
				throw new Facade.Validation(errors);

			// ModUser is filled only after every check has passed.
			CheckUser(dd);
		}

		/// <summary>
		/// Release memory
		/// </summary>
		~Dependency()
		{
			Dispose(false);
		}

		/// <summary>
		/// One list shared by every validation on this instance. It is cleared at the start of each
		/// validation.
		/// </summary>
		ArrayList errors = new ArrayList();
	}
}
