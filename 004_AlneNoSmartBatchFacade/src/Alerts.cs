/*
 * Serves an application's alert lists to remote callers. Reads return the list cached by
 * AlertListManager. Add, Update and Delete check the caller's role and validate into this
 * instance's shared errors list. Then, inside a SyncLockOn lock, they write the alert, replace its
 * operator rows and record an audit entry. Operators are deleted before the new set is written, so
 * they are replaced rather than merged.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Summary description for Alerts.
    /// </summary>
	public class Alerts : MarshalByRefObject, IFacade, IDisposable
	{
		/// <summary>
		/// Reused by every validation on this instance: it is cleared at the start of a check,
		/// AlertValidate appends to this same list, and the list is handed to Validation when
		/// thrown.
		/// </summary>
		ArrayList errors = new ArrayList();

		/// <summary>
		/// Returning null gives this remoted object an infinite lease, so it is not collected
		/// between calls.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			// Tell .net not to timeout
			return null;
		}

		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			return AlertListManager.Instance(appName).AlertList;
		}

		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			// Keys join application name and alert name with no separator, so app "App1" and alert
			// "Nightly" look up "App1Nightly"; a missing key yields null.
			return AlertListManager.Instance(appName).AlertList[appName + name] as IData;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		// Add a new Alert
		public void Add(IData alert)
		{
				Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.Operators });

				AlertData alertData = (AlertData)alert;
				alertData.OriginalName = alertData.Name;
				Validate(alertData);

				// Holding one lock across the writer, operator and audit calls stops another
				// change that takes the same lock from interleaving;
				// Database.DefaultLockObjectTimeout bounds the wait.
				using(LockTokenOn token
					= new SyncLockOn(AlertListManager.Instance(),
					"Alerts", Database.DefaultLockObjectTimeout).Lock())
				{
					AlertWriter.Write(alertData, true);
					// Clearing operator rows stored under this name before writing keeps the
					// stored operators equal to AlertOperators.
					AlertOperatorWriter.Delete(alertData.AppName, alertData.Name);
					AlertOperatorWriter.Write(alertData.AlertOperators);
					Audit.WriteToAudit(HistoryEvents.AuditAdd,
						alertData.AppName,
						alertData.Name, "Alert",
						alertData.ModUser);
				}

				return;
		}

		// Delete an Alert
		public void Delete(IData alert)
		{
				Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.Operators });

				AlertData alertData = (AlertData)alert;
				alertData.OriginalName = alertData.Name;
				// Delete checks only the application name, so an alert whose name or description
				// would fail Validate can still be removed.
				DeleteValidate(alertData);

				using(LockTokenOn token
					= new SyncLockOn(AlertListManager.Instance(),
					"Alerts", Database.DefaultLockObjectTimeout).Lock())
				{
					AlertWriter.Delete(alertData);
					AlertOperatorWriter.Delete(alertData.AppName, alertData.Name);
					Audit.WriteToAudit(HistoryEvents.AuditDelete,
						alertData.AppName, alertData.Name, "Alert",
						alertData.ModUser);
				}

				return;
		}


		// Update an Alert
		public void Update(IData alert)
		{
				Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.Operators });

				AlertData alertData = (AlertData)alert;
				Validate(alertData);

				// Read before any write so the audit can compare the stored alert with the
				// incoming one.
				AlertData originalAlertData
					= AlertListManager.Instance(alertData.AppName).Item(alertData.AppName, alertData.Name);

				using(LockTokenOn token
					= new SyncLockOn(alertData.AppName,
					"Alert", Database.DefaultLockObjectTimeout).Lock())
				{
					// A blank OriginalName means no rename. Otherwise the operator rows removed
					// are those under the old name, so a rename carries the new operator set over
					// to the new name.
					if(alertData.OriginalName == null ||
						alertData.OriginalName.Trim().Length == 0)
					{
						alertData.OriginalName = alertData.Name;
					}

					AlertWriter.Write(alertData, false);
					AlertOperatorWriter.Delete(alertData.AppName,
						alertData.OriginalName);

					AlertOperatorWriter.Write(alertData.AlertOperators);
					Audit.WriteAuditChange(FacadeUrl.Alerts,
						originalAlertData, alertData);
				}

				return;
		}

		// Operator is in Alert List?
		internal string InAlertList(string appName, string operatorName)
		{
			return AlertReader.ReadOperatorInAlertList(appName, operatorName);
		}

		private void CheckUser(AlertData alert)
		{
				// If teh caller did not set the mod user then do it.
				if(alert.ModUser == null || alert.ModUser.Length == 0)
				{
					// An empty or null ModUser is replaced by the thread principal's identity
					// name, while a caller-supplied value is kept. The cast throws
					// InvalidCastException if the principal is not a GenericPrincipal.
					GenericPrincipal principal = (GenericPrincipal)Thread.CurrentPrincipal;
					alert.ModUser = principal.Identity.Name;
				}
		}


		// Make sure integrity is good for delete
		private void DeleteValidate(AlertData alert)
		{
				AlertValidate av = new AlertValidate(errors);

				av.errors.Clear();
				av.CheckAppName(alert.AppName);

				if(av.errors.Count != 0)
				{
					throw new Validation(errors);
				}

				CheckUser(alert);
				return;
		}


		// Validate Alert List
		private void Validate(AlertData alert)
		{
				errors.Clear();

				AlertValidate av = new AlertValidate(errors);

				av.CheckAppName(alert.AppName);
				av.CheckName(alert.Name);
				av.CheckDescription(alert.Description);

				// All checks run before this test, so one Validation carries every failed field's
				// message.
				if(av.errors.Count != 0)
				{
					throw new Validation(errors);
				}

				CheckUser(alert);

				return;
		}

		~Alerts()
		{
			Dispose(false);
		}
	}

	[Serializable]
	public class AlertValidate : AlneNo.SmartBatch.Facade.Validate
	{
		string message;

		// Must implement this constructor.
		public AlertValidate(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}

		// Must implement this method.
		public override void GetObjectData(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("errors", errors);
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Keeps a reference to the caller's list rather than a copy, so messages added here appear
		/// in the facade's errors.
		/// </summary>
		internal AlertValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		internal void CheckAppName(string appName)
		{
				// Passes a size limit of 32 for application names; CheckName also uses 32 and
				// CheckDescription 64, each adding message only on failure.
				if(!ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message))
				{
					errors.Add(message);
				}
		}

		internal void CheckName(string name)
		{
				if(!ValidateField.CheckSizeAndName(name, 32, "Alert List Name", ref message))
				{
					errors.Add(message);
				}
		}

		internal void CheckDescription(string desc)
		{
				if(!ValidateField.CheckSizeAndName(desc, 64, "Description", ref message))
				{
					errors.Add(message);
				}
		}
	}
}
