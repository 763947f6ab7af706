/*
 * Defines two remotable facades, one for operators and one for parameters, along with validators
 * for operations, operators and parameters and two event-argument carriers. Every Add, Update and
 * Delete on a facade follows the same path: role check through Authorize.CheckSecurity, cast of
 * the IData to its concrete type, then a validator run. The validator appends messages to the
 * facade's own errors list and a Validation exception carrying that list is thrown if any were
 * added; otherwise ModUser is filled in, the writer persists the change, and an audit entry is
 * recorded. Deletes also remove the matching runbook entries, and parameter changes set
 * ParameterGroups.RefreshParameters.
 */
using System;
using System.Threading;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Serialization;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// Validation rules for operations. Each Check method appends a message to the inherited errors
	/// list when its field fails and never throws, so callers run several checks and then inspect
	/// errors once.
	/// </summary>
	[Serializable]
	public class OperationValidate : Validate
	{
		/// <summary>
		/// Scratch buffer that ValidateField fills through ref; it is read only right after a
		/// failed check, so its leftover value between calls does not matter.
		/// </summary>
		private string message;

		public OperationValidate()
		{
		}

		/// <summary>
		/// Deserialization constructor: restores the errors list from the "errors" entry of the
		/// serialized data after the base class has restored its own state.
		/// </summary>
		public OperationValidate(SerializationInfo info,StreamingContext context) : base(info,context)
		{
			errors = (ArrayList) info.GetValue("errors",typeof(ArrayList));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}


		/// <summary>
		/// Stores the caller's list by reference, so every message added here shows up directly in
		/// the caller's list without copying.
		/// </summary>
		internal OperationValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		internal void CheckAppName(String appName)
		{
			if (ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckName(String name)
		{
			if (ValidateField.CheckSizeAndName(name, 32, "Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckDescription(String description)
		{
			if (ValidateField.CheckSizeAndName(description, 64, "Description", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// Operation text gets a much larger limit (2048) than names (32) and descriptions (64).
		/// </summary>
		internal void CheckOperation(string operation)
		{
			if (ValidateField.CheckSizeAndName(operation, 2048, "Operation", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// A blank or whitespace-only user id skips the check entirely, so the id is optional; the
		/// argument itself must not be null because Trim is called on it.
		/// </summary>
		internal void CheckUserId(string userId)
		{
			if (userId.Trim().Length > 0)
			{
				if (ValidateField.CheckSizeAndName(userId, 32, "User ID", ref message) == false) 
				{
					errors.Add(message);
				}
			}
		}

		/// <summary>
		/// Runs only when a user id is given. Message 156 is added if exactly one of password and
		/// confirmation is null, if after trimming one is empty and the other is not, or if both
		/// are non-empty and differ; for example "abc " and "abc" trim equal and pass. The length
		/// check (64) runs separately and can add a second message.
		/// </summary>
		internal void CheckPassword(String password, String confirmPassword, string userId)
		{
			if (userId == null || userId.Length == 0) return;

			if ((confirmPassword == null && password != null) || 
				(password == null && confirmPassword != null)) 
			{
				errors.Add(Msg.GetMsg(156));
			}
			else if (password != null && ((confirmPassword.Trim().Length > 0 && password.Trim().Length == 0) ||
				(password.Trim().Length > 0 && confirmPassword.Trim().Length == 0) || 
				( password.Trim().Length > 0 && confirmPassword.Trim().Length > 0 && (password.Trim() != confirmPassword.Trim())) )) 
			{
				errors.Add(Msg.GetMsg(156));
			}
			if (password != null && ValidateField.CheckSizeNotRequired(password, 64, "Password", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckFSWDependency(OperationData od)
		{
			if (od.SchedName != null  && 
				od.SchedName.Trim().Length > 0 && 
				od.SchedName != "<none>" )
			{
				Dependency depend = new Dependency();

				string appName = od.AppName;
				DependencyTypes depType = DependencyTypes.FileWatch;
				AlneNo.SmartBatch.Data.ObjectTypes objType = AlneNo.SmartBatch.Data.ObjectTypes.Schedule;
				SortedList dependencies = depend.DependencyByType(appName,depType,objType.ToString());
				DependencyData dependData;
				string msg;

				dependData = null;
				foreach(DictionaryEntry dictionaryEntry in dependencies)
				{
					dependData = (DependencyData) dictionaryEntry.Value;
					if (dependData.ObjectName == od.Name)
					{
						msg = Msg.GetMsg(152, od.Name, dependData.Name);
						errors.Add(msg);
						return;
					}
				}
			}
		}

		/// <summary>
		/// The count must be numeric with an upper bound of int.MaxValue; parsing and range rules
		/// live in ValidateField.CheckNumber.
		/// </summary>
		internal void CheckKeywordMatchCount(String count)
		{
			if (ValidateField.CheckNumber("Keyword Match", count, int.MaxValue, ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckExitCodeMatchCount(String count)
		{
			if (ValidateField.CheckNumber("Exit Code Match", count, int.MaxValue, ref message) == false) 
			{
				errors.Add(message);
			}
		}

 		/// <summary>
 		/// ReadExistsInStep returns null when the operation is not referenced; any other value is
 		/// reported with message 146 next to the operation name.
 		/// </summary>
 		internal void CheckExists(OperationData operationData)
		{
			string str;
			str = OperationReader.ReadExistsInStep(operationData);
			if (str != null)
			{
				errors.Add(Msg.GetMsg(146, operationData.Name, str));
			}
		}

		/// <summary>
		/// Same pattern as CheckExists, but for dependency references and message 147.
		/// </summary>
		internal void CheckExistsDepend(OperationData operationData)
		{
			string str;
			str = OperationReader.ReadExistsInDepend(operationData);
			if (str != null)
			{
				errors.Add(Msg.GetMsg(147, operationData.Name, str));
			}
		}

		internal void CheckOnErrorObjectNameAndType(string objectName, string objectType)
		{
			if ((objectName == null) && 
				(objectType == null) ) return;

			if (objectName.ToLower() == "<none>".ToLower() && 
				objectType.ToLower() == "<none>".ToLower()) return;

			if (objectName.Length > 0 && objectType.Length == 0)
			{
				errors.Add(Msg.GetMsg(170, objectName, objectType));
			}
			else if (objectName.Length == 0 && objectType.Length > 0)
			{
				errors.Add(Msg.GetMsg(170, objectName, objectType));
			}
			else if (objectName.ToLower() == "<none>".ToLower() ||
				objectType.ToLower() == "<none>".ToLower())
			{
				errors.Add(Msg.GetMsg(170, objectName, objectType));
			}
		}

		/// <summary>
		/// In the lite edition an error is added once the existing list already holds 50 or more
		/// operations (Count &gt; 49), which caps the list at 50 when this runs before an add.
		/// </summary>
		internal void CheckLiteCount(string appName)
		{
			if (Edition.LiteEdition())
			{
				if (OperationListManager.Instance(appName).OperationList.Count > 49)
				{
					errors.Add(Msg.GetMsg(177)); // Lite Limitation Operation count
				}	
			}
		}
		/// <summary>
		/// Same as CheckLiteCount, but for the free edition with a cap of 20 (Count &gt; 19) and
		/// message 187.
		/// </summary>
		internal void CheckFreeCount(string appName)
		{
			if (Edition.FreeEdition())
			{
				if (OperationListManager.Instance(appName).OperationList.Count > 19)
				{
					errors.Add(Msg.GetMsg(187)); // Free Limitation Operation count
				}	
			}
		}
	}

	/// <summary>
	/// Serializable data carrier describing an action taken on an operation, with plain get/set
	/// properties and no logic.
	/// </summary>
	[Serializable]
	public class OperationActionEventArgs : EventArgs
	{
		private string appName;
		private string operationName;
		private ObjectAction action;
		private string dependencyName;
		private string user;

		public string AppName
		{
			set { appName = value;}
			get { return appName;}
		}

		public string OperationName
		{
			set {operationName = value;}
			get { return operationName;}
		}

		public string DependencyName
		{
			set { dependencyName = value;}
			get { return dependencyName;}
		}

		public ObjectAction Action
		{
			set { action = value;}
			get { return action;}
		}

		public string User
		{
			set { user = value;}
			get { return user;}
		}

	}

	/// <summary>
	/// Serializable carrier pairing an operation's data with the kind of change made to it.
	/// </summary>
	[Serializable]
	public class OperationChangedEventArgs : EventArgs
	{
		private OperationData operationData;
		private EventChangedTypes eventChangedType;

		public OperationData OperationData
		{
			set { operationData = value;}
			get { return operationData;}
		}

		public EventChangedTypes EventChangedType
		{
			set {eventChangedType = value;}
			get { return eventChangedType;}
		}

	}

	/// <summary>
	/// Facade for operator records. Reads need any role; writes need Administrators or Operators.
	/// </summary>
	public class Operators : MarshalByRefObject, IFacade, IDisposable
	{
		/// <summary>
		/// One list per facade instance, cleared and refilled by each validation and handed to the
		/// Validation exception; calls on the same instance reuse it, so each validation replaces
		/// the previous results.
		/// </summary>
		ArrayList errors = new ArrayList();


		/// <summary>
		/// Returning null gives the remoted object an infinite lease under .NET Remoting, so it is
		/// not collected while clients still hold a proxy.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			return OperatorListManager.Instance(appName).OperatorList;
		}

		public SortedList Items(string appName, string alertListName)
		{
			Authorize.CheckSecurity(Roles.All);
			return OperatorListManager.Instance(appName, alertListName).OperatorList;
		}

		/// <summary>
		/// List keys are app name and operator name joined with no separator; for example "App1" +
		/// "Bob" looks up "App1Bob". A missing key yields null from the SortedList indexer.
		/// </summary>
		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			SortedList list = OperatorListManager.Instance(appName).OperatorList;
			return (IData) list[appName + name];
		}


		//Implement IDisposable.
		//Do not make this method virtual.
		//A derived class should not be able to override this method.
		public void Dispose()
		{
			Dispose(true);
			//This object will be cleaned up by the Dispose method.
			//Therefore, you should call GC.SupressFinalize to
			//take this object off the finalization queue
			//and prevent finalization code for this object
			//from executing a second time.
			GC.SuppressFinalize(this);
		}

		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		protected virtual void Dispose(bool disposing)
		{
		}


		/// <summary>
		/// OriginalName is set to Name before validation and writing. Validate may throw before
		/// anything is written, and it also fills ModUser, which the audit entry then uses.
		/// </summary>
		public void Add(IData operatorData)
		{
			Authorize.CheckSecurity(new String[] {Roles.Administrators, Roles.Operators});
			OperatorData od = (OperatorData) operatorData;
			od.OriginalName = od.Name;
			this.Validate(od);
			OperatorWriter.Write(od,true);
			Audit.WriteToAudit(HistoryEvents.AuditAdd, od.AppName, od.Name, "Operator", od.ModUser);
		}

		/// <summary>
		/// Deletion is refused while the operator is in an alert list. After the record is removed,
		/// runbook entries for this name, type "Operator" and app are deleted too.
		/// </summary>
		public void Delete(IData operatorData)
		{
			Authorize.CheckSecurity(new String[] {Roles.Administrators, Roles.Operators});
			OperatorData od = (OperatorData) operatorData;
			this.DeleteValidate(od);
			OperatorWriter.Delete(od);

			Runbooks runbooks = new Runbooks();
			RunbookData rd = new RunbookData();

			rd.ObjectName = od.Name;
			rd.ObjectType = "Operator";
			rd.AppName = od.AppName;

			runbooks.Delete(rd);
			Audit.WriteToAudit(HistoryEvents.AuditDelete, od.AppName, od.Name, "Operator", od.ModUser);
		}

		/// <summary>
		/// The previous copy is read before the write so that WriteAuditChange can compare the
		/// prior values with the new ones.
		/// </summary>
		public void Update(IData operatorData) 
		{
			Authorize.CheckSecurity(new String[] {Roles.Administrators, Roles.Operators});
			OperatorData od = (OperatorData) operatorData;
			this.Validate(od);
            OperatorData oldOd = OperatorListManager.Instance(od.AppName).Item(od.AppName, od.Name);
			OperatorWriter.Write(od,false);
			Audit.WriteAuditChange(FacadeUrl.Operators,(OperatorData) oldOd,(OperatorData) od);
		}

		/// <summary>
		/// Falls back to the current thread principal when no modifying user is supplied. The cast
		/// requires that principal to be a GenericPrincipal, otherwise it throws
		/// InvalidCastException.
		/// </summary>
		private void CheckUser(OperatorData od)
		{
			if ((od.ModUser == null) || (od.ModUser.Length == 0))
			{
				GenericPrincipal principal = (GenericPrincipal) Thread.CurrentPrincipal;
				od.ModUser = principal.Identity.Name;
			}
		}

		/// <summary>
		/// The validator holds the same list as this.errors, so clearing through it and throwing
		/// this.errors act on one list. Only the app name, the name and alert-list membership are
		/// checked before a delete.
		/// </summary>
		private void DeleteValidate(OperatorData od)
		{
			OperatorValidate operatorValidate = new OperatorValidate(errors);
			operatorValidate.errors.Clear();

			operatorValidate.CheckAppName(od.AppName);
			operatorValidate.CheckName(od.Name);
			operatorValidate.CheckNameInAlertList(od.AppName, od.Name);

			if (operatorValidate.errors.Count != 0)
			{
				throw new Validation(this.errors);
			}
			else
			{
				CheckUser(od);
			}
		}

		/// <summary>
		/// The address and location checks each depend on the operator's notification flags, so
		/// fields for unused channels are not validated.
		/// </summary>
		private void Validate(OperatorData od)
		{
			this.errors.Clear();
			OperatorValidate operatorValidate = new OperatorValidate(errors);
			operatorValidate.CheckAppName(od.AppName);
			operatorValidate.CheckName(od.Name);
			operatorValidate.CheckEmailAddress(od);
			operatorValidate.CheckAltEmailAddress(od);
			operatorValidate.CheckPagerEmailAddress(od);
			operatorValidate.CheckLocation(od);
			operatorValidate.CheckTimes(od);

			if (operatorValidate.errors.Count != 0)
			{
				throw new Validation(this.errors);
			}
			else
			{
				CheckUser(od);
			}
		}

		/// <summary>
		/// The finalizer calls Dispose(false); an explicit Dispose call suppresses it. Both Dispose
		/// overloads currently release nothing.
		/// </summary>
		~Operators()
		{
			Dispose(false);
		}

	}

	/// <summary>
	/// Operator validation rules. Unlike OperationValidate, GetObjectData here writes the errors
	/// list under "errors" before the base data.
	/// </summary>
	[Serializable]
	public class OperatorValidate : Validate
	{
		private String message;

		public OperatorValidate(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			errors = (ArrayList) info.GetValue("errors", typeof(ArrayList));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("errors",errors);
			base.GetObjectData (info, context);
		}

		internal OperatorValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		internal void CheckAppName(String appName)
		{
			if (ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// A null or empty result from InAlertList means the operator is not listed; otherwise
		/// message 150 names the operator and the returned text.
		/// </summary>
		internal void CheckNameInAlertList(string appName, string name) 
		{
			Alerts alerts = new Alerts();

			string exists =alerts.InAlertList(appName, name);
            if (exists == null || exists.Length == 0) return;
            errors.Add(Msg.GetMsg(150, name, exists));
		}


		internal void CheckName(String name)
		{
			if (ValidateField.CheckSizeAndName(name, 32, "Operator Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// The address is required and limited to 64 characters only when e-mail notification is
		/// on.
		/// </summary>
		internal void CheckEmailAddress(OperatorData od)
		{
			if (od.NotifyByEmail == false) return;
			if (ValidateField.CheckSizeAndName(od.EmailAddress, 64, "EMail Address", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckPagerEmailAddress(OperatorData od)
		{
			if (od.NotifyByPager == false) return;
			if (ValidateField.CheckSizeAndName(od.PagerEmailAddress, 64, "Pager EMail Address", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// The alternate address stays optional even with e-mail on: blank values are skipped. It
		/// must be non-null because Trim is called on it.
		/// </summary>
		internal void CheckAltEmailAddress(OperatorData od)
		{
			if (od.NotifyByEmail == false) return;
			if (od.AlternateEmailAddress.Trim().Length == 0) return;
			if (ValidateField.CheckSizeAndName(od.AlternateEmailAddress, 64, "Alternate EMail Address", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// Location is required (32 characters) only for messenger notification.
		/// </summary>
		internal void CheckLocation(OperatorData od)
		{
			if (od.NotifyByMsgr == false) return;
			if (ValidateField.CheckSizeAndName(od.Location, 32, "Location", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// Each day is checked on its own, so up to seven messages can result. Equal begin and end
		/// times pass; a begin time after the end time, for example Monday 18:00 to 09:00, adds
		/// message 1029 naming that day.
		/// </summary>
		internal void CheckTimes(OperatorData od)
		{
			if (od.NotifySunBTime.CompareTo(od.NotifySunETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Sunday"));
			}

			if (od.NotifyMonBTime.CompareTo(od.NotifyMonETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Monday"));
			}

			if (od.NotifyTueBTime.CompareTo(od.NotifyTueETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Tuesday"));
			}

			if (od.NotifyWedBTime.CompareTo(od.NotifyWedETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Wednesday"));
			}

			if (od.NotifyThuBTime.CompareTo(od.NotifyThuETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Thursday"));
			}

			if (od.NotifyFriBTime.CompareTo(od.NotifyFriETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Friday"));
			}

			if (od.NotifySatBTime.CompareTo(od.NotifySatETime) > 0)
			{
				errors.Add(Msg.GetMsg(1029, "Saturday"));
			}

		}

	}

	/// <summary>
	/// Facade for parameters, following the same security, validate, write and audit sequence as
	/// Operators.
	/// </summary>
	public class Params : MarshalByRefObject, IFacade, IDisposable
	{
		ArrayList errors = new ArrayList();


		public override object InitializeLifetimeService()
		{
			return null;
		}

		public SortedList Items(string appName)
		{
			Authorize.CheckSecurity(Roles.All);
			return ParamListManager.Instance(appName).ParamList;
		}

		/// <summary>
		/// Single items are read straight from ParamReader rather than from the cached list
		/// returned by Items.
		/// </summary>
		public IData Item(string appName, string name)
		{
			Authorize.CheckSecurity(Roles.All);
			return ParamReader.ReadRow(appName, name);
		}


		//Implement IDisposable.
		//Do not make this method virtual.
		//A derived class should not be able to override this method.
		public void Dispose()
		{
			Dispose(true);
			//This object will be cleaned up by the Dispose method.
			//Therefore, you should call GC.SupressFinalize to
			//take this object off the finalization queue
			//and prevent finalization code for this object
			//from executing a second time.
			GC.SuppressFinalize(this);
		}

		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the
		// runtime from inside the finalizer and you should not reference
		// other objects. Only unmanaged resources can be disposed.
		protected virtual void Dispose(bool disposing)
		{
		}


		/// <summary>
		/// RefreshParameters is set only after a successful write, so a failed validation leaves
		/// the flag untouched.
		/// </summary>
		public void Add(IData paramData)
		{
			Authorize.CheckSecurity(new String[] {Roles.Administrators, Roles.Operators});
			ParamData param = (ParamData) paramData;
			this.Validate(param);
			ParamWriter.Write(param,true);
			ParameterGroups.RefreshParameters = true;
			Audit.WriteToAudit(HistoryEvents.AuditAdd, param.AppName, param.Name, "Parameter", param.ModUser);
		}

		/// <summary>
		/// The delete is blocked while the parameter belongs to a parameter group. Runbook entries
		/// of type "Parameter" are removed after the record is deleted.
		/// </summary>
		public void Delete(IData paramData)
		{
			Authorize.CheckSecurity(new String[] {Roles.Administrators, Roles.Operators});
			ParamData param = (ParamData) paramData;
			this.DeleteValidate(param);
			ParamWriter.Delete(param);

			Runbooks runbooks = new Runbooks();
			RunbookData rd = new RunbookData();

			rd.ObjectName = param.Name;
			rd.ObjectType = "Parameter";
			rd.AppName = param.AppName;

			runbooks.Delete(rd);
			ParameterGroups.RefreshParameters = true;
			Audit.WriteToAudit(HistoryEvents.AuditDelete, param.AppName, param.Name, "Parameter", param.ModUser);
		}

		/// <summary>
		/// The old row is read before the write so the audit change entry has the prior values to
		/// compare against.
		/// </summary>
		public void Update(IData paramData) 
		{
			Authorize.CheckSecurity(new String[] {Roles.Administrators, Roles.Operators});
			ParamData param = (ParamData) paramData;
			this.Validate(param);
            ParamData oldParam = ParamReader.ReadRow(param.AppName, param.Name);
			ParamWriter.Write(param,false);
			ParameterGroups.RefreshParameters = true;
			Audit.WriteAuditChange(FacadeUrl.Parameters,(ParamData) oldParam,(ParamData) param);
		}

		private void CheckUser(ParamData param)
		{
			if ((param.ModUser == null) || (param.ModUser.Length == 0))
			{
				GenericPrincipal principal = (GenericPrincipal) Thread.CurrentPrincipal;
				param.ModUser = principal.Identity.Name;
			}
		}

		/// <summary>
		/// Only the app name and group membership are checked; the parameter name is not validated
		/// before a delete.
		/// </summary>
		private void DeleteValidate(ParamData param)
		{
			ParamValidate paramValidate = new ParamValidate(errors);
			paramValidate.errors.Clear();

			paramValidate.CheckAppName(param.AppName);
			paramValidate.CheckInParamGroup(param);

			if (paramValidate.errors.Count != 0)
			{
				throw new Validation(this.errors);
			}
			else
			{
				CheckUser(param);
			}
		}

		/// <summary>
		/// Only the app name and description (64 characters) are checked on add and update; the
		/// name is not validated here.
		/// </summary>
		private void Validate(ParamData param)
		{
			this.errors.Clear();
			ParamValidate paramValidate = new ParamValidate(errors);
			paramValidate.CheckAppName(param.AppName);
			paramValidate.CheckDescription(param.Description);
			if (paramValidate.errors.Count != 0)
			{
				throw new Validation(this.errors);
			}
			else
			{
				CheckUser(param);
			}
		}

		~Params()
		{
			Dispose(false);
		}
	}

	/// <summary>
	/// Parameter validation rules, sharing the caller's errors list in the same way as the other
	/// validators.
	/// </summary>
	[Serializable]
	public class ParamValidate : Validate
	{
		private String message;

		public ParamValidate(SerializationInfo info,StreamingContext context) : base(info,context)
		{
			errors = (ArrayList) info.GetValue("errors",typeof(ArrayList));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("errors",errors);
			base.GetObjectData (info, context);
		}

		internal ParamValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		internal void CheckAppName(String appName)
		{
			if (ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckName(String name)
		{
			if (ValidateField.CheckSizeAndName(name, 32, "Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// Validates a proposed new name against the same 32-character rule as CheckName, labelled
		/// "New Name" in the message.
		/// </summary>
		internal void CheckRename(String newName)
		{
			if (ValidateField.CheckSizeAndName(newName, 32, "New Name", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		internal void CheckDescription(String description)
		{
			if (ValidateField.CheckSizeAndName(description, 64, "Description", ref message) == false) 
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// ReadExistsInParamGroup returns null when the parameter belongs to no group; any other
		/// value is reported with message 160.
		/// </summary>
		internal void CheckInParamGroup(ParamData paramData)
		{
			string str;
			str = ParamReader.ReadExistsInParamGroup(paramData);
			if (str != null)
			{
				errors.Add(Msg.GetMsg(160, paramData.Name, str));
			}
		}

	}


}
