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
	/// <summary>Summary description for Notifications.</summary>
	public class Notifications : MarshalByRefObject, INotifications, IDisposable
    {
		#region private

		/// <summary>
		/// Shared by every instance. Notify fills it from the current instance's event only while
		/// it is still null, then keeps it for all later instances.
		/// </summary>
		private static NotificationEventHandler notifyEventHandler = null;
        /// <summary>
        /// This list is handed to the validator by reference. Validate clears it first so errors
        /// from an earlier call on this instance are not raised again.
        /// </summary>
        private ArrayList errors = new ArrayList();

		#endregion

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
        /// Items SortedList
        /// </summary>
        /// <returns></returns> 
        public SortedList Items() 
		{  
			// Any role may read. Add, Delete and DeleteAll require Administrators or Operators.
			Authorize.CheckSecurity(Roles.All);

			NotifyListManager notifyListMgr = NotifyListManager.Instance(); 
			return notifyListMgr.NotifyList;
		}

		/// <summary>Implementation of IDisposable interface</summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already run, so the finalizer is not needed.
			GC.SuppressFinalize(this);
		}

		/// <summary>Used by Dispose method to free local resources</summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Add
		/// </summary>
		/// <param name="notifyData"></param>
		public void Add(NotifyData notifyData)
		{
			// Locks this notification under the "Notify" key for the default database timeout. The
			// using block releases the lock even when the role check or write throws.
			using (LockTokenOn l = new SyncLockOn(notifyData, "Notify",
				Database.DefaultLockObjectTimeout).Lock())
			{
				Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});

				NotifyWriter notifyWriter = new NotifyWriter(notifyData);
				notifyWriter.Write();

				// Starts the Notify service after a new entry is written. Delete does not do this.
				NotifyWakeUp(true);
			}
		}

		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="notifyData"></param>
		public void Delete(NotifyData notifyData)
		{
			using (LockTokenOn l = new SyncLockOn(notifyData, "Notify",
				Database.DefaultLockObjectTimeout).Lock())
			{
				Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});

				NotifyWriter notifyWriter = new NotifyWriter(notifyData);
				notifyWriter.Delete();
			}
		}

		/// <summary>
		/// Deletes all notifications of an application
		/// </summary>
		/// <param name="appName"></param>
		public void DeleteAll(string appName)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});

			// The writer needs a data object, so an empty one is passed. The application is chosen
			// by appName alone.
			NotifyWriter notifyWriter = new NotifyWriter(new NotifyData());
			notifyWriter.DeleteAll(appName);
		}
        
		#endregion

		#region events
		/// <summary> 
		/// Event which notifies OpService of a new Notification        
		/// </summary>
		public event NotificationEventHandler newNotification;

		#endregion
        
        #region helpers
        
        /// <summary>
        /// Starts/stops Notify service
        /// </summary>
        /// <param name="startIt"></param>
        private void NotifyWakeUp(bool startIt) 
		{
			NotifyUtil.NotifyStart(startIt);
		}
        
		/// <summary>
		/// Validates the NotifyData
		/// </summary>
		/// <param name="notifyData"></param> 
		private void Validate(NotifyData notifyData)
		{
			errors.Clear();
            
			// The validator shares the same list, so whatever it records is what Validation
			// carries.
			NotifyValidate validateNotify = new NotifyValidate(errors);
                        
			if (validateNotify.errors.Count > 0)            
				throw (new Validation(errors));
		}
        
        /// <summary>
        /// Checks to see if the Notify service is started, and
        /// raises newNotification if it is running.
        /// (If it is not, starts up the service)
        /// </summary>
        /// <param name="id">the id of the notification</param>
        private void Notify(int id) 
		{
			// Only the first call that finds the static handler empty sets it. Later instances
			// reuse that handler.
			if (notifyEventHandler == null)
			{
				notifyEventHandler = this.newNotification;
			}
			NotificationEventArgs e = new NotificationEventArgs();
			e.Id = id;
			OnEventNotification(e); 
		}
		#endregion

		#region event async execution
		/// <summary>
		/// Callback called when delegate's execution of a newNotification event complete
		/// </summary>
		/// <param name="ar"></param>
		private void MyAsyncCallback(IAsyncResult ar) 
		{ 
		}

		/// <summary>
		/// OnEventNotification
		/// </summary>
		/// <param name="e"></param> 
		private void OnEventNotification(NotificationEventArgs e)
		{ 
			// When there are no subscribers, the Notify service is stopped and then started, and
			// these event args are not sent.
			if (newNotification == null) // no listeners.  Start NS.
			{
				MyTrace.WriteLineInfo("Unable to raise newNotification event as there are no listners.  Attempting to start NS.");
				// Let's try starting NotifyService (just in case it wasn't running)
				NotifyUtil.NotifyStop(); 
				NotifyWakeUp(true); 
				return;
			}
			IEnumerator ie = newNotification.GetInvocationList().GetEnumerator();
			while (ie.MoveNext())
			{
				NotificationEventHandler callback = (NotificationEventHandler) ie.Current;
				try
				{
					callback.BeginInvoke(this, e, new AsyncCallback(MyAsyncCallback), null);
				}
				catch (Exception ex)
				{
					MyTrace.WriteLineError("Unable to notify listner of new notification.  " + ex.ToString());
					newNotification -= callback;
				}
			}
		}


		#endregion

        #region private classes
        
        /// <summary> 
        /// For finalization before garbage collection
        /// </summary> 
        ~Notifications()
		{
			// Passes false because managed fields may already be finalized when this runs.
			Dispose(false);
		} 
        
		#endregion
	}
}
