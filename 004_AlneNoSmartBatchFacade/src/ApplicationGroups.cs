/*
 * Manages application groups for remote callers. Reads return the list cached by
 * ApplicationListManager. Add, Update and Delete require the Administrators role, fill in the
 * modifying user and validate into this instance's shared errors list. They then call
 * ApplicationWriter and the audit log. No lock is taken around the write and audit calls. Both
 * validation paths reject changes in the Free, Lite and Standard editions.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Runtime.Serialization;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Summary description for ApplicationGroups.
    /// </summary>
	public class ApplicationGroups : MarshalByRefObject, IFacade, IDisposable
	{
		ArrayList errors = new ArrayList();

		public override object InitializeLifetimeService()
		{
			// Tell .net not to timeout
			return null;
		}

		/// <summary>
		/// appName is ignored; every caller gets the full application list.
		/// </summary>
		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			return ApplicationListManager.Instance().ApplicationList;
		}

		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			// Looked up by name alone with appName unused; a missing key gives null.
			return ApplicationListManager.Instance().ApplicationList[name] as IData;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		private void CheckUser(IData applicationData)
		{
				ApplicationData applicationAppData
					= (ApplicationData)applicationData;

				// If teh caller did not set the mod user then do it.
				if(applicationAppData.ModUser == null || applicationAppData.ModUser.Length == 0)
				{
					GenericPrincipal principal = (GenericPrincipal)Thread.CurrentPrincipal;
					applicationAppData.ModUser = principal.Identity.Name;
				}
		}

		// Add a new Application
		public void Add(IData applicationData)
		{
				Authorize.CheckSecurity(new string[] { Roles.Administrators });
				// CheckUser runs before Validate here, so ModUser is set even when validation then
				// throws.
				CheckUser((ApplicationData)applicationData);
				Validate((ApplicationData)applicationData);
				ApplicationWriter.Write((ApplicationData)applicationData);
				Audit.WriteToAudit(HistoryEvents.AuditAdd,
					((ApplicationData)applicationData).AppName,
					((ApplicationData)applicationData).AppName,
					"Application",
					((ApplicationData)applicationData).ModUser);
				return;
		}

		// Delete an Application Group
		public void Delete(IData applicationData)
		{
				Authorize.CheckSecurity(new string[] { Roles.Administrators });
				CheckUser((ApplicationData)applicationData);
				DeleteValidate((ApplicationData)applicationData);
				ApplicationWriter.Delete((ApplicationData)applicationData);

				Audit.WriteToAudit(HistoryEvents.AuditDelete,
					((ApplicationData)applicationData).AppName,
					((ApplicationData)applicationData).AppName,
					"Application",
					((ApplicationData)applicationData).ModUser);

				return;
		}

		// Update an Application
		public void Update(IData applicationData)
		{
				Authorize.CheckSecurity(new string[] { Roles.Administrators });
				CheckUser((ApplicationData)applicationData);
				Validate((ApplicationData)applicationData);

				// Fetched before the write so WriteAuditChange can compare old and new values;
				// ApplicationWriter.Write serves both Add and Update.
				ApplicationData originalApplicationData
					= ApplicationListManager.Instance().Item(
						((ApplicationData)applicationData).AppName);

				ApplicationWriter.Write((ApplicationData)applicationData);
				Audit.WriteAuditChange(FacadeUrl.ApplicationGroups,
					originalApplicationData, (ApplicationData)applicationData);

				return;
		}


		// Make sure integrity is good for delete
		private void DeleteValidate(ApplicationData applicationData)
		{
				ApplicationValidate av = new ApplicationValidate(errors);

				av.errors.Clear();
				av.CheckAppName(applicationData.AppName);

				// The edition, group-count and name checks each add their own message, so one
				// thrown Validation can list several reasons.
				if(Edition.FreeEdition() || Edition.LiteEdition()
					|| Edition.StandardEdition())
				{
					errors.Add(Msg.GetMsg(178));
				}

				// Deletion is refused when the reader reports one group or none.
				if(ApplicationReader.ApplicationGroupCount() < 2)
				{
					errors.Add(Msg.GetMsg(169));
				}

				// ToLower makes the comparison case-insensitive, so "Default" and "DEFAULT" are
				// refused as well.
				if(applicationData.AppName.ToLower() == "default")
				{
					errors.Add(Msg.GetMsg(179));
				}

				// av.errors is the same list as errors, so messages added directly above also
				// trigger the throw.
				if(av.errors.Count != 0)
				{
					throw new Validation(errors);
				}

				return;
		}

		// Validate Application Group
		private void Validate(ApplicationData app)
		{
				errors.Clear();

				ApplicationValidate av = new ApplicationValidate(errors);

				// The edition message is added before the field checks, so in those editions
				// Validate throws even for well-formed data.
				if(Edition.FreeEdition() || Edition.LiteEdition()
					|| Edition.StandardEdition())
				{
					errors.Add(Msg.GetMsg(178));
				}

				av.CheckAppName(app.AppName);
				av.CheckDescription(app.Description);


				if(av.errors.Count != 0)
				{
					throw new Validation(errors);
				}

				return;
		}

		~ApplicationGroups()
		{
			Dispose(false);
		}
	}

	[Serializable]
	public class ApplicationValidate : System.Exception, IValidation
	{
		string message;
		public ArrayList errors = new ArrayList();

		// Must implement this constructor.
		public ApplicationValidate(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// Reads back the list stored under "errors" by GetObjectData.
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

		public ArrayList Errors
		{
			get
			{
				return errors;
			}
		}

		/// <summary>
		/// Holds the caller's list by reference, so messages from CheckAppName (size limit 32) and
		/// CheckDescription (64) land in the facade's errors.
		/// </summary>
		internal ApplicationValidate(ArrayList errors)
		{
				this.errors = errors;
		}

		internal void CheckAppName(string appName)
		{
				if(!ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message))
				{
					errors.Add(message);
				}
		}

		internal void CheckDescription(string description)
		{
				if(!ValidateField.CheckSizeAndName(description, 64, "Description", ref message))
				{
					errors.Add(message);
				}
		}

	}
}
