/*
 * Exposes runbook records through a remoting-hosted facade: each public call first checks the
 * caller's roles, then stamps the modifying user, validates the application name where required,
 * and hands the record to RunbookReader or RunbookWriter. Add, Delete and Update then write an
 * audit entry, with Update passing the before and after images for comparison. RunbookValidate
 * appends its messages to the facade's own errors list, and Validate throws that list inside a
 * Validation exception. ParameterGroups.Delete creates a Runbooks instance and calls Delete to
 * remove the runbook of type "ParameterGroup" for the deleted group.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Security;
using System.Collections;
using System.Threading;
using System.Security.Principal;
using System.Runtime.Serialization;

namespace AlneNo.SmartBatch.Facade
{
	public class Runbooks : MarshalByRefObject, IRunbooks, IDisposable
	{
		/// <summary>
		/// Shared by Validate and DeleteValidate, and handed to RunbookValidate by reference, so
		/// the list thrown in Validation is this same instance.
		/// </summary>
		private ArrayList errors = new ArrayList();

		/// <summary>
		/// Override for .Net Remoting system.
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService()
		{
			// A null lease tells .NET Remoting never to expire this object, so it lives until its
			// application domain unloads.
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		public Runbooks() {}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="appName"></param>
		/// <param name="objectName"></param>
		/// <param name="objectType"></param>
		/// <param name="category"></param>
		/// <returns></returns>
		public RunbookData Item(String appName, string objectName, string objectType, String category)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(Roles.All);

			return RunbookReader.ReadRunbook(appName, objectName, objectType, category);
		}

		/// <summary>
		/// 
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="rb"></param>
		private void CheckUser(RunbookData rb)
		{
			IPrincipal principal = System.Threading.Thread.CurrentPrincipal;
			// A non-empty name on the thread principal always wins; a ModUser already set by the
			// caller is kept only when the principal gives no name.
			if(principal != null && principal.Identity != null &&
				principal.Identity.Name != null && principal.Identity.Name.Length != 0)
			{
				rb.ModUser = principal.Identity.Name;
			}
			else if(rb.ModUser == null || rb.ModUser.Length == 0)
			{
				GenericPrincipal thread = (GenericPrincipal)System.Threading.Thread.CurrentPrincipal;
				rb.ModUser = thread.Identity.Name;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="runbookData"></param>
		public void Add(RunbookData runbookData)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(new string[]
										{
											Roles.Administrators,
											Roles.Operators
										});

			// The user is stamped before the write, so the stored record and the audit entry both
			// name the current caller.
			CheckUser(runbookData);
			this.Validate(runbookData);
			RunbookWriter.Write(runbookData);

			//
			// Audit
			//
			Audit.WriteToAudit(
				HistoryEvents.AuditAdd,
				runbookData.AppName,
				runbookData.ObjectName,
				"Runbook",
				runbookData.ModUser);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="runbookData"></param>
		public void Delete(RunbookData runbookData)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(new string[]
										{
											Roles.Administrators,
											Roles.Operators,
											Roles.EndUser
										});

			// Unlike Add and Update, end users may delete, and the record goes to the writer right
			// after the user stamp.
			CheckUser(runbookData);
			RunbookWriter.Delete(runbookData);

			//
			// Audit
			//
			Audit.WriteToAudit(
				HistoryEvents.AuditDelete,
				runbookData.AppName,
				runbookData.ObjectName,
				"Runbook",
				runbookData.ModUser);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="runbookData"></param>
		public void Update(RunbookData runbookData)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(new string[]
									{
										Roles.Administrators,
										Roles.Operators
									});

			CheckUser(runbookData);
			this.Validate(runbookData);

			// The stored record is read before the write; read afterwards, it would equal the new
			// data and the audit change would show nothing.
			RunbookData before = RunbookReader.ReadRunbook(runbookData.AppName,
				runbookData.ObjectName, runbookData.ObjectType, runbookData.Category);

			RunbookWriter.Write(runbookData);

			Audit.WriteAuditChange(FacadeUrl.Runbooks, before, runbookData);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string[] Categories(String appName)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(Roles.All);

			return RunbookReader.ReadCategories(appName);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="runbook"></param>
		private void DeleteValidate(RunbookData runbook)
		{
			RunbookValidate rv = new RunbookValidate(this.errors);
			// Clearing through rv.errors empties this.errors too, because both names refer to the
			// same list.
			rv.errors.Clear();
			rv.CheckAppName(runbook.AppName);

			if(rv.errors.Count != 0)
			{
				throw new Validation(errors);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="runbook"></param>
		private void Validate(RunbookData runbook)
		{
			// Cleared first so that messages from an earlier call on this instance don't make a
			// valid record fail.
			errors.Clear();

			RunbookValidate rv = new RunbookValidate(this.errors);
			rv.CheckAppName(runbook.AppName);

			if(rv.errors.Count != 0)
			{
				throw new Validation(errors);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		~Runbooks()
		{
			this.Dispose(false);
		}
	}

	[Serializable]
	public class RunbookValidate : Validate
	{
		#region Constructors
		public RunbookValidate(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Restores the list that GetObjectData saved under the key "errors".
			errors  = (ArrayList)info.GetValue("errors", typeof(ArrayList));
		}
		#endregion

		#region ISerializable overrides
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("errors", errors);
			base.GetObjectData(info, context);
		}
		#endregion

		#region Internal
		internal RunbookValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		private string message;
		/// <summary>
		/// 
		/// </summary>
		/// <param name="appName"></param>
		internal void CheckAppName(String appName)
		{
			// Names longer than 32 characters or otherwise rejected by CheckSizeAndName leave a
			// message in the ref field, which is appended here.
			if(!ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message))
			{
				errors.Add(message);
			}
		}
		#endregion
	}
}
