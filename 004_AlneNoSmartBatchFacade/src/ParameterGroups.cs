using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Security;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Security.Principal;
using System.Runtime.Serialization;
using AlneNo.Application.Parameters;

namespace AlneNo.SmartBatch.Facade
{
	public partial class ParameterGroups : MarshalByRefObject, IFacade, IDisposable
	{
		private bool paramError;
		private object objParameter;

		public override object InitializeLifetimeService()
		{
			// A null lease never expires, so the remoted object is not collected while the server
			// runs.
			return null;
		}

		private ArrayList errors = new ArrayList();
		
		/// <summary>
		/// 
		/// </summary>
		public ParameterGroups() {}

		private static object typeLockObject = new object();

		/// <summary>
		/// Shared by all instances and threads. When true, the next Item or Items call reads with
		/// refresh and then resets it. Every write sets it.
		/// </summary>
		internal static bool refreshParams = false;

		private static string quote = "\"";

		public static bool RefreshParameters
		{
			set {refreshParams = value;}
			get {return refreshParams;}
		}

		/// <summary>
		/// Return all parameter groups
		/// </summary>
		/// <returns></returns>
		public SortedList Items(String appName)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(Roles.All);

			// Read from fine or cache all parameter groups.
			SortedList list = ParamGroupListManager.Instance(
				appName, refreshParams).ParamGroupList;

			// Restore refresh flag.
			refreshParams = false;

			return list;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="appName"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public IData Item(String appName, String name)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(Roles.All);

			// Read all parameter groups.
			// This will grab from cache if still valid.
			SortedList list = ParamGroupListManager.Instance(
				appName, name, refreshParams).ParamGroupList;

			// Restore refresh flag.
			refreshParams = false;

			// Return correct one from list.
			return (IData)list[appName + name];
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


		public void LoadParameters()
		{
			// Sets the shared flag so the read below reloads the "Default" application's groups.
			// Items clears it as well.
			refreshParams = true;
			this.Items("Default");
			refreshParams = false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pgd"></param>
		public void Add(IData paramGroupData)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(new string[]
										{
											Roles.Administrators,
											Roles.Operators
										});

			ParamGroupData paramGroup = (ParamGroupData)paramGroupData;

			Validate(paramGroup);

			// The group is written first. Its old parameter rows are then removed and the new set
			// written, so the group ends up holding exactly ParamGroupParams.
			ParamGroupWriter.Write(paramGroup,true);
			// Remove any current ones.
			ParamGroupParamWriter.Delete(paramGroup);
			// Now add these.
			ParamGroupParamWriter.Write(paramGroup.ParamGroupParams);

			// Force a reload.
			RefreshParameters = true;

			//
			// Audit
			//
			Audit.WriteToAudit(
				HistoryEvents.AuditAdd,
				paramGroup.AppName,
				paramGroup.Name,
				"ParameterGroup",
				paramGroup.ModUser);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pgd"></param>
		public void Delete(IData paramGroupData)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(new string[]
										{
											Roles.Administrators,
											Roles.Operators
										});

			ParamGroupData paramGroup = (ParamGroupData)paramGroupData;

			DeleteValidate(paramGroup);

			ParamGroupWriter.Delete(paramGroup);
			ParamGroupParamWriter.Delete(paramGroup);
			// The group's runbook note is removed through the Runbooks facade, which runs its own
			// role check and writes its own audit entry before the group's entry below.
			Runbooks runbooks = new Runbooks();
			RunbookData rb = new RunbookData();
			rb.ObjectName = paramGroup.Name;
			// NOTE: We want to use 'ObjectType' here as defined in the 'RunbookData' data object.
			// NOTE: We do NOT want to use the Operational constant strings 'HistoryEventTypeOperation' here.
			rb.ObjectType = "ParameterGroup";
			rb.AppName = paramGroup.AppName;
			runbooks.Delete(rb);

			// Force a reload.
			RefreshParameters = true;

			//
			// Audit
			//
			Audit.WriteToAudit(
				HistoryEvents.AuditDelete,
				paramGroup.AppName,
				paramGroup.Name,
				"ParameterGroup",
				paramGroup.ModUser);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pgd"></param>
		public void Update(IData paramGroupData)
		{
			// [AUTHORIZATION *CALLBACK*]
			Authorize.CheckSecurity(new string[]
										{
											Roles.Administrators,
											Roles.Operators
										});

			ParamGroupData paramGroup = (ParamGroupData)paramGroupData;

			Validate(paramGroup);

			// We need the before image of this item for audit.
			ParamGroupData before = ParamGroupListManager.Instance(paramGroup.AppName).Item(
				paramGroup.AppName, paramGroup.Name);
			// Pull this out from the above cache value since that
			// object has chaged now that we have done a 'Write'.
			before.ParamGroupParams = ParamGroupParamReader.ReadAllParamGroupParams(
				paramGroup.AppName, paramGroup.Name);

			// Write the Parameter Group.
			// This also causes a removal from the cache.
			ParamGroupWriter.Write(paramGroup, false);
			// Remove the Parameter Group from the database (actually replace with inactive)
			ParamGroupParamWriter.Delete(paramGroup);
			// Write the Parameter Group in the database.
			ParamGroupParamWriter.Write(paramGroup.ParamGroupParams);

			// Force a reload.
			RefreshParameters = true;

			// Compares the image read before the writes with the new data.
			Audit.WriteAuditChange(FacadeUrl.ParameterGroups, before, paramGroup);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pd"></param>
		/// <param name="validateMethod"></param>
		/// <returns></returns>
		private bool ValidateParameter(ParamData pd)
		{
			object[] args = new object[1] {pd.ParamValue};
			try
			{
			// Invokes the method named by ValidateMethod on a Parameter instance, with the value
			// as its only argument. A missing method, an exception inside it, or a non-bool return
			// all count as invalid.
			return (bool)typeof(Parameter).InvokeMember(
										pd.ValidateMethod,
										BindingFlags.Public | 
										BindingFlags.NonPublic | 
										BindingFlags.Instance | 
										BindingFlags.InvokeMethod |
										BindingFlags.DeclaredOnly,
										null,
										GetParameterObject(),
										args);
			}
			catch(Exception e)
			{
				MyTrace.WriteLineError("Unable to validate parameter for AppGroup and Parameter (" +
					pd.AppName + " " + pd.Name + " " +
					"parameter value (" + pd.ParamValue + "). " +
					"Method (" + pd.ValidateMethod + ")." + 
					e.ToString());
				return false;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pd"></param>
		/// <param name="formatMethod"></param>
		/// <returns></returns>
		public string FormatParameter(ParamData pd)
		{
			string returnValue;

			if(pd.FormatMethod == "<none>")
			{
				return pd.ParamValue;
			}
      
			// Lock
			lock(typeLockObject)
			{
				object[] methodArgs;
				// Special Case
				if(pd.FormatMethod.StartsWith("DateTime"))
				{
					methodArgs = new object[2] {DateTime.Now.ToString("g"), pd.ParamValue};
				}
					// Check for additional arguments
				else if(pd.ParamValue.IndexOf("|") > 0)
				{
					methodArgs = pd.ParamValue.Split(new char[] {'|'});
				}
					// No 'delimted' arg list found.
				else
				{
					methodArgs = new object[2] {pd.ParamValue, ""};
				}

				try
				{
					// The method called is "Format" + FormatMethod, so FormatMethod X invokes
					// FormatX. DeclaredOnly limits the lookup to members declared on Parameter
					// itself. Any failure, including a non-string return, is logged and yields the
					// literal "Error", which ProcessApply substitutes like any other non-empty
					// value.
					returnValue = (string)typeof(Parameter).InvokeMember(
											"Format" + pd.FormatMethod,
											BindingFlags.Public | 
											BindingFlags.NonPublic | 
											BindingFlags.Instance | 
											BindingFlags.InvokeMethod |
											BindingFlags.DeclaredOnly,
											null,
											GetParameterObject(),
											methodArgs);
				}
				catch(Exception e)
				{
					MyTrace.WriteLineError("Unable to determine parameter format for AppGroup and Parameter (" +
						pd.AppName + " " + pd.Name + " " +
						"parameter value (" + pd.ParamValue + "). " +
						"Method (" + pd.FormatMethod + ")." + 
						e.ToString());
					return "Error";
				}
			}

			return returnValue;
		}

		/// <summary>
		/// The 018 Parameter instance whose validate and format methods are invoked by name.
		/// </summary>
		private object GetParameterObject()
		{
			if(objParameter == null)
			{
				objParameter = new Parameter();
			}
			return objParameter;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private SortedList GetMethods(string methodType)
		{
			SortedList returnValue = new SortedList();
			try
			{
				Type type = typeof(Parameter);

				String method = null;

				object[] args = new Object[0];
				// Parameter.Methods must return a SortedList whose values are method names. Names
				// are lowercased before the prefix test, so methodType must be lowercase. Result
				// keys are positions in that list and can skip numbers: "IsValidDate" at index 3
				// with "isvalid" becomes key 3, value "Date".
				SortedList list = (SortedList)type.InvokeMember(
					"Methods",
					BindingFlags.Public | 
					BindingFlags.NonPublic | 
					BindingFlags.Instance | 
					BindingFlags.InvokeMethod |
					BindingFlags.DeclaredOnly,
					null,
					GetParameterObject(),
					args);

				for(int i=0;i<list.Count;i++)
				{
					method = list.GetByIndex(i).ToString();

					if(method.ToLower().StartsWith(methodType))
					{
						// Chop off the prefix(get, format, validate)
						returnValue.Add(i, method.Substring(methodType.Length, method.Length-methodType.Length));
					}
				}
			}
			catch(Exception e)
			{
				// On failure an "Error" entry carrying the message is added to the result.
				MyTrace.WriteLineErrorEx(e.Message, e);
				returnValue.Add("Error", "Error: "+e.Message);
			}

			return returnValue;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public SortedList GetValidateMethods()
		{
			lock(typeLockObject)
			{
				return GetMethods("isvalid");
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public SortedList GetFormatMethods()
		{
			lock(typeLockObject)
			{
				return GetMethods("format");
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private string GetDateTimeFormat(ParamData param)
		{
			string value = null;
			// KLUDGE: We make the implicit assumption that a null ParamValue
			// for 'GetDateTime' is the same as just getting the date.
			if(param.ParamValue.Trim().Length == 0)
			{
				return "";
			}
			try
			{
				// ParamValue is a .NET date format string applied to the local current time, so
				// "yyyyMMdd" gives eight digits. A format that throws sets paramError, which makes
				// Apply return false, and the placeholder becomes "ERROR".
				value = DateTime.Now.ToString(param.ParamValue);
			}
			catch(Exception e)
			{
				paramError = true;
				value = "ERROR";
				MyTrace.WriteLineError("Unable to determine date format for AppGroup and Parameter (" +
					param.AppName + " " + param.Name + " " +
					"parameter value (" + param.ParamValue + "). " + 
					e.ToString());
			}
			return value;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pgp"></param>
		/// <param name="source"></param>
		private void ProcessApply(ParamData param,ref string source, 
			string operationName, string stepName, string jobName)
		{
			ProcessApply(param, ref source, operationName, stepName, jobName, string.Empty);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="param"></param>
		/// <param name="source"></param>
		/// <param name="operationName"></param>
		/// <param name="stepName"></param>
		/// <param name="jobName"></param>
		/// <param name="computerName"></param>
		private void ProcessApply(ParamData param, ref string source, 
			string operationName, string stepName, string jobName, string computerName)
		{
			try
			{
				string value;
				// Branches are tried in order and the first match wins. Prefixes are matched
				// case-insensitively, but String.Replace is ordinal and case-sensitive, so only
				// text spelled exactly like param.Name is replaced. An @@DT name is always
				// replaced, even by an empty string.
				if(param.Name.ToUpper().StartsWith("@@DT"))
				{
					value = this.GetDateTimeFormat(param);
					source = source.Replace(param.Name, value); 
				}
				else if(param.Name.ToUpper().StartsWith("@@OPERATION") && operationName.Length != 0)
				{
					// A ParamValue that starts with a double quote asks for the substituted name
					// to be quoted: job name abc becomes "abc" in the source. The same rule
					// applies to step, computer and application names below.
					if(param.ParamValue.StartsWith(quote))
					{
						source = source.Replace(param.Name, quote+operationName+quote); 
					}
					else
					{
						source = source.Replace(param.Name, operationName); 
					}
				}
				else if(param.Name.ToUpper().StartsWith("@@STEP") && stepName.Length != 0)
				{
					if(param.ParamValue.StartsWith(quote))
					{
						source = source.Replace(param.Name, quote+stepName+quote);
					}
					else
					{
						source = source.Replace(param.Name, stepName);
					}
				}
				else if(param.Name.ToUpper().StartsWith("@@JOB") && jobName.Length != 0)
				{
					if(param.ParamValue.StartsWith(quote))
					{
						source = source.Replace(param.Name, quote+jobName+quote); 
					}
					else
					{
						source = source.Replace(param.Name, jobName); 
					}
				}
				else if(param.Name.ToUpper().StartsWith("@@COMPUTER") && computerName.Length != 0)
				{
					if(param.ParamValue.StartsWith(quote))
					{
						source = source.Replace(param.Name, quote+computerName+quote); 
					}
					else
					{
						source = source.Replace(param.Name, computerName); 
					}
				}
				else if(param.Name.ToUpper().StartsWith("@@APPGROUP") && param.AppName.Length != 0)
				{
					if(param.ParamValue.StartsWith(quote))
					{
						source = source.Replace(param.Name, quote+param.AppName+quote); 
					}
					else
					{
						source = source.Replace(param.Name, param.AppName); 
					}
				}
					// Apply formats.
				else if(param.FormatMethod.Trim().Length != 0 && !param.Name.StartsWith("@@"))
				{
					// FormatParameter returns a 'string'
					value = this.FormatParameter(param);
					if(value.Length != 0)
					{
						source = source.Replace(param.Name, value);
					}
				}
					// Last but not least, 'regular-defaut' get type 'param'
				else
				{
					// By overwriting the @@ param types, we are documenting them.
					// This means we won't have a 'leak' of them during the real call.
					// NOTE: Shouldn't '.StartWith("@@")' be the same as this?
					if(param.Name.ToUpper().StartsWith("@@JOB") ||
						param.Name.ToUpper().StartsWith("@@STEP") ||
						param.Name.ToUpper().StartsWith("@@OPERATION") )
					{
						return;
					}
					source = source.Replace(param.Name, param.ParamValue);
				}
			}
			catch(Exception e)
			{
				MyTrace.WriteLineErrorEx(
					"Unable to apply parameter value for Param (" + param.Name + ") " +
					"Value (" + param.ParamValue + ") Operation (" + operationName + ") Step (" + stepName + ") Job (" + jobName +
					Environment.NewLine + e.Message, e); 
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pgp"></param>
		/// <param name="source"></param>
		private void processAllParameters(String appName,ref string source, 
			string operationName, string stepName, string jobName, string computerName)
		{
			Params parameters = new Params();

			// LOCK
			SortedList list = parameters.Items(appName);
			ParamData param = null;
			// The list's SyncRoot is held for the whole walk, with the default database lock
			// timeout, so the list cannot change during enumeration. SortedList enumerates in key
			// order and Replace works on plain text, so a name contained inside another name can
			// rewrite part of the longer one if it is applied first.
			using(LockTokenOn token = new SyncLockOn(
					  list.SyncRoot, "ParameterGroup", Database.DefaultLockObjectTimeout).Lock())
			{
				foreach(DictionaryEntry de in list)
				{
					param = (ParamData)de.Value;
					this.ProcessApply(param, ref source, operationName, stepName, jobName, computerName);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="list"></param>
		/// <param name="source"></param>
		private void ProcessParameters(SortedList list, ref string source, 
			string operationName, string stepName, string jobName, string computerName)
		{
			ParamGroupParamData pgp = null;
			ParamData param = null;
			// LOCK
			using(LockTokenOn token = new SyncLockOn(
					  list.SyncRoot, "ParameterGroup", Database.DefaultLockObjectTimeout).Lock())
			{
				foreach(DictionaryEntry de in list)
				{
					pgp = (ParamGroupParamData)de.Value;
					// Each group entry is resolved to its current ParamData by app and parameter
					// name. Entries with no matching parameter are skipped.
					param = (ParamData)new Params().Item(pgp.AppName, pgp.ParamName);
					if(param != null)
					{
						this.ProcessApply(param, ref source, operationName, stepName, jobName, computerName);
					}
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool ApplyParams(String appName, String name, 
			ref string source, string operationName, string stepName, string jobName)
		{
			return ApplyParams(appName, name, 
				ref source, operationName, stepName, jobName, string.Empty);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="appName"></param>
		/// <param name="name"></param>
		/// <param name="source"></param>
		/// <param name="operationName"></param>
		/// <param name="stepName"></param>
		/// <param name="jobName"></param>
		/// <param name="computerName"></param>
		/// <returns></returns>
		private bool ApplyParams(String appName, String name, 
			ref string source, string operationName, string stepName, string jobName, string computerName)
		{
			lock(typeLockObject)
			{

				// Within this class only GetDateTimeFormat sets this flag. It is read at both
				// returns below.
				paramError = false;

				// This is separated out here by count.  We could force ALL
				// applications to have a group called "Default", which would
				// get all the parameters.  That way we wouldn't need the
				// <none> check.  But we allow the return of the source, if
				// there is not group name.  We don't want an inserted blank
				// group with ALL the parameters in it.
				// If app name is blank, nothing ot do.
				if(appName.Trim().Length == 0)
				{
					return true;
				}

				// Return source if group name is <none>
				if(name.Trim() == "<none>")
				{
					return true;
				}

				// Return source if source is blank!
				if(source.Trim().Length == 0)
				{
					return true;
				}

				// Force a name of <all>, so that we get the proper
				// parameters in the group.
				if(name.Trim().Length == 0)
				{
					// A blank group name means every parameter of the application.
					name = "<all>";
				}
       
				// Load all those specified params set the values.
				// This requires three loops.  One for data, one for the group and one for getting
				// the param data from the parameters collections.
				// NOTE: There is not need to consider parameter groups in here, because it is assumed
				// 'the mother of all parameter groups'  (that is always reloaded properly by the
				// ParameterGrouplistHelper class) doesn't include other parameter groups.
        
				// Handle ALL parameters.
				if(name.Trim() == "<all>")
				{
					this.processAllParameters(appName, ref source, operationName, stepName, jobName, computerName);
					return !paramError;
				}

				// Item runs the Roles.All check for the current caller, so Apply needs an
				// authorized principal. On a miss, the shared refresh flag is set and the lookup
				// is retried once; Item clears the flag again. A second miss throws and leaves
				// source unchanged.
				ParamGroupData pgd = (ParamGroupData)new ParameterGroups().Item(appName, name);
 
				// If we find this group is missing, it is possible this is a recently added group.  Cache has
				// lost ILease or this install does not have proper IP<-->Machine name mapping.  Force a refresh
				// of the parameters and try again.
				if(pgd == null)
				{
					ParameterGroups.refreshParams = true;
					pgd = (ParamGroupData)new ParameterGroups().Item(appName, name);

					if(pgd == null)
					{
						string message =
							string.Format("Unable to find Parameter Group {0} for Operation {1}, Step {2}, Job {3}.  Contact support.",
							name, operationName, stepName, jobName);
						MyTrace.WriteLineError(message);
						throw new ApplicationException(message);
					}
				}

        
				// LOCK
				this.ProcessParameters(pgd.ParamGroupParams, ref source,
					operationName, stepName, jobName, computerName);

				return !paramError;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="source"></param>
		/// <param name="operationName"></param>
		/// <param name="stepName"></param>
		/// <param name="jobName"></param>
		/// <returns></returns>
		public bool Apply(String appName, String name, 
			ref string source, 
			string operationName, string stepName, string jobName, string computerName)
		{
			return this.ApplyParams(appName, name, 
				ref source, operationName, stepName, jobName, computerName);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="source"></param>
		/// <param name="operationName"></param>
		/// <param name="stepName"></param>
		/// <param name="jobName"></param>
		/// <returns></returns>
		public bool Apply(String appName, String name, 
			ref string source, string operationName, string stepName, string jobName)
		{
			return this.ApplyParams(appName, name, ref source, operationName, stepName, jobName);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="source"></param>
		/// <returns></returns>
		public bool Apply(String appName, String name, ref string source)
		{
			return this.ApplyParams(appName, name, ref source, "", "", "");
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pgd"></param>
		private void CheckUser(ParamGroupData pgd)
		{
			// The thread principal's name wins over any ModUser sent by the client. The sent value
			// is kept only when the principal has no name.
			IPrincipal principal = System.Threading.Thread.CurrentPrincipal;
			if(principal != null && principal.Identity != null &&
				principal.Identity.Name != null && principal.Identity.Name.Length != 0)
			{
				pgd.ModUser = principal.Identity.Name;
			}
			else if(pgd.ModUser == null || pgd.ModUser.Length == 0)
			{
				GenericPrincipal thread = (GenericPrincipal)System.Threading.Thread.CurrentPrincipal;
				pgd.ModUser = thread.Identity.Name;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="param"></param>
		private void DeleteValidate(ParamGroupData paramGroupData)
		{
			// pgv shares this.errors by reference, so clearing pgv.errors clears the facade's
			// list. Deleting checks only the app name.
			ParameterGroupValidate pgv = new ParameterGroupValidate(this.errors);
			pgv.errors.Clear();
			pgv.CheckAppName(paramGroupData.AppName);

			if(pgv.errors.Count != 0)
			{
				throw new Validation(errors);
			}

			CheckUser(paramGroupData);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="param"></param>
		private void Validate(ParamGroupData paramGroupData)
		{
			// Messages from all four checks are collected before throwing, so the client sees
			// every problem at once. CheckUser runs only once validation passes.
			errors.Clear();

			ParameterGroupValidate pgv = new ParameterGroupValidate(this.errors);
			pgv.CheckAppName(paramGroupData.AppName);
			pgv.CheckName(paramGroupData.Name);
			pgv.CheckDescription(paramGroupData.Description);
			pgv.CheckParameters(paramGroupData.ParamGroupParams);

			if(pgv.errors.Count != 0)
			{
				throw new Validation(errors);
			}

			CheckUser(paramGroupData);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="format"></param>
		/// <returns></returns>
		private string GetFormatDate(DateTime dt, string format)
		{
			// The named keywords are case-insensitive, and any other text is used as a .NET date
			// format. Any failure returns today's short date, not dt.
			string value;
			try
			{
				switch(format.ToLower())
				{
					case "shortdate":
						value = dt.ToShortDateString();
						break;
					case "longdate":
						value = dt.ToLongDateString();
						break;
					case "longtime":
						value = dt.ToLongTimeString();
						break;
					case "shorttime":
						value = dt.ToShortTimeString();
						break;
					case "year":
						value = dt.Year.ToString();
						break;
					case "month":
						value = dt.Month.ToString();
						break;
					case "hour":
						value = dt.Hour.ToString();
						break;
					case "minute":
						value = dt.Minute.ToString();
						break;
					case "second":
						value = dt.Second.ToString();
						break;
					case "millisecond":
						value = dt.Millisecond.ToString();
						break;
					case "ampm":
						value = dt.ToString("ampm");
						break;
					case "day":
						value = dt.Day.ToString();
						break;
					case "dayofweek":
						value = dt.DayOfWeek.ToString();
						break;
					case "dayofyear":
						value = dt.DayOfYear.ToString();
						break;
					default:
						value = dt.ToString(format);
						break;
				}
			}
			catch(Exception e)
			{
				MyTrace.WriteLineErrorEx("Unknown date format request." + e.Message, e);
				value = System.DateTime.Now.ToShortDateString();
			}

			return value;
		}

		/// <summary>
		/// 
		/// </summary>
		~ParameterGroups()
		{
			Dispose(false);
		}
	}

	[Serializable]
	public class ParameterGroupValidate : Validate
	{
		#region Constructors
		/// <summary>
		/// Restores the list that GetObjectData writes under "errors".
		/// </summary>
		public ParameterGroupValidate(SerializationInfo info, StreamingContext context) : base()
		{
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
		/// <summary>
		/// Keeps the caller's list, so messages go straight into the facade's errors.
		/// </summary>
		internal ParameterGroupValidate(ArrayList errors)
		{
			this.errors = errors;
		}

		private string message;
		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		internal void CheckName(String name)
		{
			// Checked with size 32 here; CheckDescription uses 64.
			if(!ValidateField.CheckSizeAndName(name, 32, "Parameter Group Name", ref message))
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="description"></param>
		internal void CheckDescription(String description)
		{
			if(!ValidateField.CheckSizeAndName(description, 64, "Description", ref message))
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="appName"></param>
		internal void CheckAppName(String appName)
		{
			if(!ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message))
			{
				errors.Add(message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="parameters"></param>
		internal void CheckParameters(SortedList parameters)
		{
			// Only the count is passed, and a null list throws here.
			if(!ValidateField.MustHaveItems(parameters.Count, "Parameter", "Parameter Group", ref message))
			{
				errors.Add(message);
			}
		}
		#endregion
	}
}
