/*
 * Offers remotable create, read, update and delete of notification configuration records, and
 * checks the caller's role before each call. Writes first go through Validate, which forces the
 * app name and sets ModUser to the current user. They are then stored by NotifyConfigWriter and
 * recorded by Audit. Update reads the stored record first so that the audit can compare the old
 * and new values.
 */
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using System;
using System.Collections;
using System.Threading;
using System.Security.Principal;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>NotifyConfigs</summary>
	public class NotifyConfigs : MarshalByRefObject, INotifyConfigs, IDisposable
    {
		#region private
        
        /// <summary>
        /// Shared by every Validate call on this instance, and handed to the Validation exception
        /// when one is thrown.
        /// </summary>
        ArrayList errors = new ArrayList();

		#endregion

		#region public
        
        /// <summary>
        /// InitializeLifetimeService
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService() 
		{
			// A null lease keeps this remoted object alive for as long as the host runs, instead
			// of letting it expire after the default lease.
			return null; 
		}
        
        /// <summary>
        /// Gets the NotifyConfigData
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public NotifyConfigData Item(string appName) 
		{
			Authorize.CheckSecurity(Roles.All);

			return NotifyConfigReader.ReadConfigData(appName);
		}

		/// <summary>Implementation of IDisposable interface</summary>
		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from calling Dispose(false) again after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		/// <summary>Used by Dispose method to free local resources</summary>
		protected virtual void Dispose(bool disposing)
		{
		}
     
        /// <summary>
        /// Update
        /// </summary>
        /// <param name="notifyConfigData"></param>
        public void Update(NotifyConfigData notifyConfigData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});

			Validate(notifyConfigData);

			// Read before the write so that the audit below can compare the stored record with the
			// new one.
			NotifyConfigData origNotifyListData = NotifyConfigReader.ReadConfigData(notifyConfigData.AppName);
			NotifyConfigWriter notifyWriter = new NotifyConfigWriter(notifyConfigData);
			notifyWriter.Write();

			Audit.WriteAuditChange(FacadeUrl.NotifyConfigs, origNotifyListData, (IData)notifyConfigData);
		}
                        
		/// <summary>
		/// Add
		/// </summary>
		/// <param name="notifyConfigData"></param>
		public void Add(NotifyConfigData notifyConfigData)
		{
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});

			Validate(notifyConfigData);

			NotifyConfigWriter notifyConfigWriter = new NotifyConfigWriter(notifyConfigData);

            // Here the audit entry is written before the row is stored, whereas Update audits
            // after writing.
            Audit.WriteToAudit(HistoryEvents.AuditAdd, notifyConfigData.AppName, "NotifyConfig",
                                "NotifyConfig", notifyConfigData.ModUser);

			notifyConfigWriter.Write();

		}
        
		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="notifyConfigData"></param> 
		public void Delete(NotifyConfigData notifyConfigData) 
		{  
			Authorize.CheckSecurity(new string[] {Roles.Administrators, Roles.Operators});

			// Delete skips Validate but still sets ModUser, so the audit records the calling user.
			CheckUser(notifyConfigData);

			NotifyConfigWriter notifyConfigWriter = new NotifyConfigWriter(notifyConfigData);

            Audit.WriteToAudit(HistoryEvents.AuditDelete, notifyConfigData.AppName, "NotifyConfig",
                                "NotifyConfig", notifyConfigData.ModUser);

			notifyConfigWriter.Delete();
		}

        /// <summary>
        /// Sets the user to the current one.
        /// </summary>
        /// <param name="notifyConfigData"></param>
        private void CheckUser(NotifyConfigData notifyConfigData) 
		{ 
			IPrincipal Principal = Thread.CurrentPrincipal;
			notifyConfigData.ModUser = Principal.Identity.Name;
		}
		/// <summary>
		/// Validate NotifyConfig information
		/// </summary>
		/// <param name="notifyConfigData"></param>
		/// <returns></returns>
		private void Validate(NotifyConfigData notifyConfigData) 
		{
			NotifyConfigValidate notifyValidate = new  NotifyConfigValidate(errors);

			// Any name other than default, compared without regard to case, is replaced: Payroll
			// becomes Default, while DEFAULT is kept as given.
			if (notifyConfigData.AppName.ToLower() != "default")
			{
				notifyConfigData.AppName = "Default";
			}

			if (notifyValidate.errors.Count > 0)            
				throw (new Validation(errors));

			// Reached only when no errors were collected, so ModUser is set only on input that
			// passes.
			CheckUser(notifyConfigData);
		}
		#endregion

		#region private classes

        /// <summary> 
        /// For finalization before garbage collection
        /// </summary> 
        ~NotifyConfigs()
		{
			Dispose(false);
		} 
        
		#endregion
	}
}
