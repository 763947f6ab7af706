using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Web.Services;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using msg = AlneNo.SmartBatch.Util.Msg;


namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// This class contains the methods to manage the computer group data.  
    /// </summary>
    public class ComputerGroups : MarshalByRefObject, IComputerGroups, IFacade, IDisposable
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
			return null;
		}
		/// <summary>
		/// Get all the computer groups
		/// </summary>
		/// <remarks>Returns the list of computer groups</remarks>
		/// <param name="appName">The application name</param>
		/// <returns>Returns a list of computer group name</returns>
		[WebMethod(Description = "Get all computer groups")]
		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			ComputerGroupListManager computerGroupManager =
				ComputerGroupListManager.Instance(appName, true);

			return computerGroupManager.ComputerGroupList;
		}


		/// <summary>
		/// Get a single computer group
		/// </summary>
		/// <remarks>Returns a single computer group</remarks>
		/// <param name="appName">The application name</param>
		/// <param name="name">The computer group name</param>
		/// <returns>Returns a computer group data</returns>
		[WebMethod(Description = "Get a single computer group")]
		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return ComputerGroupListManager.ReadRow(appName, name);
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
		/// <param name="computerGroupData">the computer group data</param>
		/// <param name="eventType">the event type</param>
		private void Notify(ComputerGroupData computerGroupData, 
			EventChangedTypes eventType)
		{
			Authorize.CheckSecurity(Roles.All);
			//Raising an event for a computer group Changed
			ComputerGroupChangedEventArgs computerGroupChangedEventArgs = new ComputerGroupChangedEventArgs();

			//pass the computerGroupData object
			computerGroupChangedEventArgs.ComputerGroupData = computerGroupData;

			//pass an indicator if it is db add/delete or update
			computerGroupChangedEventArgs.EventChangedType = eventType;

			OnEventComputerGroupChanged(computerGroupChangedEventArgs);
		}

		/// <summary>
		/// Add a new computer group
		/// </summary>
		/// <remarks>Adds a new computer group object to the store</remarks>
		/// <param name="computerGroupData">The computer group object</param>
		[WebMethod(Description = "Add a computer group")]
		public void Add(IData computerGroupData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			ComputerGroupData cgData = (ComputerGroupData)computerGroupData;

			Validate(cgData);

			ComputerGroupListManager computerGroupListManager =
				ComputerGroupListManager.Instance(cgData.AppName, false);

			using (LockTokenOn l = new SyncLockOn(computerGroupListManager,
				"ComputerGroup", Database.DefaultLockObjectTimeout).Lock())
			{
				ComputerGroupWriter.Write(cgData, true);
				ComputerGroupComputerWriter.Write(cgData.Computers);
				computerGroupListManager = ComputerGroupListManager.Instance(cgData.AppName, true);
				computerGroupListManager.AddToList(cgData);
			}

			// write audit message
			Audit.WriteToAudit(HistoryEvents.AuditAdd, cgData.AppName,
				cgData.Name, "Application", cgData.ModUser);

			Notify(cgData, EventChangedTypes.Add);
		}

		/// <summary>
		/// Delete a computer group object
		/// </summary>
		/// <remarks>This will delete an existing computer group</remarks>
		/// <param name="computerGroupData">The computer group data</param>
		[WebMethod(Description = "Delete a computer group")]
		public void Delete(IData computerGroupData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			ComputerGroupData cgData = (ComputerGroupData)computerGroupData;

			DeleteValidate(cgData);

			ComputerGroupListManager computerGroupListManager =
				ComputerGroupListManager.Instance(cgData.AppName, false);

			using (LockTokenOn l = new SyncLockOn(computerGroupListManager,
				"ComputerGroup", Database.DefaultLockObjectTimeout).Lock())
			{
				ComputerGroupWriter.Delete(cgData);
				ComputerGroupComputerWriter.Delete(cgData);
			}

			// write audit message
			Audit.WriteToAudit(HistoryEvents.AuditDelete, cgData.AppName,
				cgData.Name, "Application", cgData.ModUser);

			Notify(cgData, EventChangedTypes.Delete);
		}

		/// <summary>
		/// Update a computer group object
		/// </summary>
		/// <remarks>This will update an existing computer group object</remarks>
		/// <param name="computerGroupData">The computer group object</param>
		[WebMethod(Description = "Update a computer group")]
		public void Update(IData computerGroupData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			ComputerGroupData cgData = (ComputerGroupData)computerGroupData;

			Validate(cgData);

			ComputerGroupData oldComputerGroup = 
				ComputerGroupListManager.ReadRow(cgData.AppName, cgData.Name);

			ComputerGroupListManager computerGroupListManager =
				ComputerGroupListManager.Instance(cgData.AppName, false);

			using (LockTokenOn l = new SyncLockOn(computerGroupListManager,
				"ComputerGroup", Database.DefaultLockObjectTimeout).Lock())
			{
				ComputerGroupWriter.Write(cgData, false);

				ComputerGroupComputerWriter.Delete(cgData);
				ComputerGroupComputerWriter.Write(cgData.Computers);
			}

			// write audit message
			Audit.WriteAuditChange(FacadeUrl.ComputerGroups, oldComputerGroup, cgData);

			Notify((ComputerGroupData)computerGroupData, EventChangedTypes.Update);
		}

		/// <summary>
		/// Update the status of running computers
		/// </summary>
		/// <remarks>This is use to display the status of computers in a group</remarks>
		/// <param name="computerGroupComputerData">The computer group computer data</param>
		[WebMethod(Description = "None")]
		public void UpdateComputerStatus(ComputerGroupComputerData computerGroupComputerData)
		{
			Authorize.CheckSecurity(Roles.All);
			ComputerGroupComputerWriter.Update(computerGroupComputerData);
		}

        /// <summary>
		/// Check the fields prior to delete
        /// </summary>
        /// <param name="computerGroup">The computer group data</param>
		private void DeleteValidate(ComputerGroupData computerGroup)
		{
			ComputerGroupValidate validate = new ComputerGroupValidate(errors);
			validate.errors.Clear();

			validate.CheckAppName(computerGroup.AppName);

			validate.CheckExists(computerGroup);

			if(validate.errors.Count != 0)
				throw new Facade.Validation(errors);

			CheckUser(computerGroup);
		}


		/// <summary>
		/// Check the user and pass the name if one was not provided
		/// </summary>
		/// <param name="computerGroup">The computer group data</param>
		private void CheckUser(ComputerGroupData computerGroup)
		{
			//pass the user through if it was not provided
			if(computerGroup.ModUser == null || computerGroup.ModUser.Length == 0)
			{
				GenericPrincipal currentUser = (GenericPrincipal) Thread.CurrentPrincipal;
				computerGroup.ModUser = currentUser.Identity.Name;
			}
		}

		/// <summary>
		/// Check all the fields prior to update
		/// </summary>
		/// <param name="computerGroup">The computer group data</param> 
		private void Validate(ComputerGroupData computerGroup)
		{
			errors.Clear();

			ComputerGroupValidate validate = new ComputerGroupValidate(errors);

			validate.CheckAppName(computerGroup.AppName);

			validate.CheckName(computerGroup.Name);

			validate.CheckDescription(computerGroup.Description);

			validate.CheckComputers(computerGroup.Computers);

			if(validate.errors.Count != 0)
				throw new Facade.Validation(errors);

			CheckUser(computerGroup);
		}

		/// <summary>
		/// Raising an event when a Computer Group is added/deleted or Updated
		/// </summary>
		public event ComputerGroupChangedEventHandler changedComputerGroup;

		private void OnEventComputerGroupChanged(ComputerGroupChangedEventArgs e)
		{
			if (changedComputerGroup == null) 
			{
				MyTrace.WriteLineError("Unable to raise changedComputerGroup event as there are no listners.");
				return;
			}

			//invoke a method called
			Delegate[] dels = changedComputerGroup.GetInvocationList ();
			IEnumerator ie = dels.GetEnumerator();
			while (ie.MoveNext())
			{
				ComputerGroupChangedEventHandler del =
					(ComputerGroupChangedEventHandler)ie.Current;
				try
				{
					del.BeginInvoke(this, e, null, null);
					}
				catch(Exception ex)
				{
					MyTrace.WriteLineError("Unable to notify listner of Changed Computer Group request.  " + ex.ToString());
					changedComputerGroup -= del;
				}
			}
		}

		/// <summary>
		/// Release memory
		/// </summary>
		~ComputerGroups()
		{
			Dispose(false);
		}

		ArrayList errors = new ArrayList();
    }
}
