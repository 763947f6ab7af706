/*
 * Records audit entries for configuration changes, and does nothing unless the static constructor
 * has turned auditing on. The static constructor reads the settings once into shared static
 * fields. WriteToAudit logs add and delete events. WriteAuditChange serializes the before and
 * after objects to XML, and WriteChangeToAudit diffs the two texts into a single history entry.
 * Both paths write a HistoryData through HistoryWriter and then call Notify, which sends an
 * AuditInfo notification to the configured alert list through a remote INotifications proxy that
 * is created once and then reused. Errors in WriteToAudit and WriteAuditChange are traced rather
 * than thrown to the caller.
 */
using System;
using System.Collections;
using System.IO;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DiffEngine;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Util;
using System.Xml.Serialization;
using System.Text;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Holds only static state and static methods, so every caller in the process shares one audit
    /// setting, one alert list and one notification proxy.
    /// </summary>
    internal abstract class Audit 
    {
        /// <summary>
        /// Stays false unless the edition check passes and the "Audit" setting parses as true;
        /// every write method returns at once while it is false.
        /// </summary>
        private static bool auditOn = false;
        private static string auditAlertList = string.Empty;
        /// <summary>
        /// Cached remote proxy, filled on first use by GetNotify.
        /// </summary>
        private static INotifications notify = null;

        /// <summary>
        /// Runs once, before the first use of the class.
        /// </summary>
        static Audit() 
        { 
            try 
            {
                // Returning here leaves auditOn false, so outside the enterprise edition no audit
                // record or notification is ever produced.
                if (!Edition.EnterpriseEdition(false))
                    return;

                // Convert.ToBoolean accepts "true" or "false" in any case; any other text throws
                // and is caught below, which leaves auditing off.
                auditOn = Convert.ToBoolean(Configuration.GetStringAppSetting("Audit","false"));
                auditAlertList = Configuration.GetStringAppSetting("AuditAlertList", "<none>").ToLower();
                MyTrace.WriteLineError("Auditing is set to: "+auditOn);
            } 
            catch (Exception ex) 
            {
                // A bad setting is only traced and never stops the type from loading, so callers
                // see auditing as off rather than getting a type initialization error.
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
        }

        internal Audit()
        {
        }

		/// <summary>
		/// Set Notify
		/// </summary>
		internal static INotifications GetNotify()
		{
			// Created lazily with no lock, so two threads that arrive together may each build a
			// proxy and the last one wins. Activator.GetObject only builds a remoting proxy; a
			// wrong URL shows up when Add is called on it, not here.
			if (notify == null)
				notify = (INotifications) Activator.GetObject(typeof(INotifications),
					Remote.Url("Notifications"));  

			return notify;
		}
        
		/// <summary>
		/// Send an audit notification to the audit alert list
		/// </summary>
		internal static void Notify(string name, string eventType, string user, HistoryData hd)
        {
            if (auditAlertList == null || auditAlertList == string.Empty || auditAlertList == "<none>")
                return;

			// Only AppName and LogEvent are taken from the history record; the step and job fields
			// are set to empty, since an audit event belongs to neither.
			NotifyData nd = new NotifyData();
			nd.AppName = hd.AppName;
			nd.DateTime = DateTime.Now;
			nd.AlertListName = auditAlertList;
			nd.OperationName = eventType;
			nd.StepName = string.Empty;
			nd.JobName = string.Empty;

            nd.Type = NotificationType.AuditInfo;
            Notifications notifications = new Notifications();
            // Carries the same "objectType name" text, or the diff report, that was written to
            // history.
            nd.MessageAlpha = $"Audit Info: {hd.LogEvent}";
            // Any remoting failure here goes back to the caller; from WriteToAudit and
            // WriteAuditChange it is caught and traced there.
            GetNotify().Add(nd);
        }

        /// <summary>
        /// Any eventType other than AuditDelete is recorded as AuditAdd. For example, passing
        /// AuditChange is logged as an add.
        /// </summary>
        internal static void WriteToAudit(HistoryEvents eventType, string appName, string name, string objectType, string user)
		{
            if (!auditOn)
                return;

			try
			{
				HistoryData historyData = new HistoryData();
				string eventname;

				// eventname is taken from the enum name so the notification's OperationName
				// matches the stored event code.
				if(eventType == HistoryEvents.AuditDelete)
				{
					historyData.LogEventCd = (int)HistoryEvents.AuditDelete;
					eventname = HistoryEvents.AuditDelete.ToString();		
				}
				else
				{
					historyData.LogEventCd = (int)HistoryEvents.AuditAdd;
					eventname = HistoryEvents.AuditAdd.ToString();	
				}

                // For example, objectType "Job" and name "Nightly" give the log text "Job
                // Nightly".
                historyData.LogEvent = $"{objectType} {name}";
                historyData.AppName = appName;
                historyData.EntryDate = DateTime.Now;
				historyData.UserName = user;
                historyData.ObjectName = name;
				// Every audit row uses the fixed ObjectType "AuditInfo"; the real object type is
				// kept only inside LogEvent.
				historyData.ObjectType = "AuditInfo";
				HistoryWriter.Write(historyData);
				Notify(name, eventname, user, historyData);
            }
			catch(Exception ex)
			{
				MyTrace.WriteLineErrorEx($"Unable to write audit change {appName} {name} {objectType}: " +
					ex.Message, ex);
			}
		}

		/// <summary>
		/// Expects before and after to be the data class that matches auditObjectType; a mismatch
		/// makes the cast throw, and that is caught and traced below. after is serialized first
		/// into xml1 and before into xml2, and the two are then passed as (xml2, xml1), so
		/// WriteChangeToAudit receives the old text first.
		/// </summary>
		internal static void WriteAuditChange(FacadeUrl auditObjectType, object before, object after)
		{
			if (!auditOn)
				return;

			try
			{
				// Holds the first serialization; each case swaps in a new stream before the second
				// one, so the two documents are never written into the same buffer.
				MemoryStream m = new MemoryStream();
				// ASCIIEncoding turns every byte above 127 into '?', so non-ASCII characters
				// appear as '?' in the diff.
				ASCIIEncoding enc = new ASCIIEncoding();

				string xml1 = string.Empty;
				string xml2 = string.Empty;
			    XmlSerializer x;
			    switch(auditObjectType)
			    {
					// Alerts, ComputerGroups, Jobs, ParameterGroups, Schedules and Steps are
					// wrapped in their matching *Audit type before serialization. The other cases
					// serialize the data object itself.
					case FacadeUrl.Alerts:

						AlertData alertData1 = (AlertData)after;
						AlertDataAudit alertDataAudit1 = new AlertDataAudit(alertData1);
						x = new XmlSerializer(alertDataAudit1.GetType());
						x.Serialize(m, alertDataAudit1);
						// GetBuffer returns the whole internal array, which may be longer than the
						// written data, so the decode is cut to m.Length bytes.
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						AlertDataAudit alertDataAudit2 = new AlertDataAudit((AlertData)before);
						x = new XmlSerializer(alertDataAudit2.GetType());
						m = new MemoryStream();
						x.Serialize(m, alertDataAudit2); 
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(alertData1.AppName, alertData1.Name, "Alert", alertData1.ModUser, xml2, xml1);
						break;
		          
	                case FacadeUrl.ApplicationGroups:
		          
						ApplicationData appData1 = (ApplicationData)after;
						x = new XmlSerializer(appData1.GetType());
						x.Serialize(m, appData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						ApplicationData appData2 = (ApplicationData)before;
						x = new XmlSerializer(appData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, appData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						// Applications have no separate name, so AppName serves as both the group
						// and the object name.
						WriteChangeToAudit(appData1.AppName, appData1.AppName, "Application", appData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.ComputerGroups:
		          
						ComputerGroupData compGroupData1 = (ComputerGroupData)after;
						ComputerGroupDataAudit compGroupDataAudit1 = new ComputerGroupDataAudit(compGroupData1);
						x = new XmlSerializer(compGroupDataAudit1.GetType());
						x.Serialize(m, compGroupDataAudit1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						ComputerGroupDataAudit compGroupDataAudit2 = new ComputerGroupDataAudit((ComputerGroupData)before);
						x = new XmlSerializer(compGroupDataAudit2.GetType());
						m = new MemoryStream();
						x.Serialize(m, compGroupDataAudit2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(compGroupData1.AppName, compGroupData1.Name, "ComputerGroup", compGroupData1.ModUser, xml2, xml1);
						
						break;
		          
	                case FacadeUrl.Dependency:
		          
						DependencyData depData1 = (DependencyData)after;
						x = new XmlSerializer(depData1.GetType());
						x.Serialize(m, depData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						DependencyData depData2 = (DependencyData)before;
						x = new XmlSerializer(depData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, depData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(depData1.AppName, depData1.Name, "Dependency", depData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.Jobs:
		          
						JobData jobData1 = (JobData)after;
						JobDataAudit jobDataAudit = new JobDataAudit(jobData1);
						x = new XmlSerializer(jobDataAudit.GetType());
						x.Serialize(m, jobDataAudit);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						JobDataAudit jobDataAudit2 = new JobDataAudit((JobData)before);
						x = new XmlSerializer(jobDataAudit2.GetType());
						m = new MemoryStream();
						x.Serialize(m, jobDataAudit2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(jobData1.AppName, jobData1.Name, "Job", jobData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.NotifyConfigs:
		          
						NotifyConfigData notifyData1 = (NotifyConfigData)after;
						x = new XmlSerializer(notifyData1.GetType());
						x.Serialize(m, notifyData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						NotifyConfigData notifyData2 = (NotifyConfigData)before;
						x = new XmlSerializer(notifyData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, notifyData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						// The object name is fixed as "Notify" because a notify configuration is
						// recorded per application, not by its own name.
						WriteChangeToAudit(notifyData1.AppName, "Notify", "Notify", notifyData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.Operations:
		          
						OperationData operData1 = (OperationData)after;
						x = new XmlSerializer(operData1.GetType());
						x.Serialize(m, operData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						OperationData operData2 = (OperationData)before;
						x = new XmlSerializer(operData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, operData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(operData1.AppName, operData1.Name, "Operation", operData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.Operators:
		          
						OperatorData operatorData1 = (OperatorData)after;
						x = new XmlSerializer(operatorData1.GetType());
						x.Serialize(m, operatorData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						OperatorData operatorData2 = (OperatorData)before;
						x = new XmlSerializer(operatorData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, operatorData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(operatorData1.AppName, operatorData1.Name, "Operator", operatorData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.ParameterGroups:
		          
						ParamGroupData paramGroupData1 = (ParamGroupData)after;
						ParamGroupDataAudit paramGroupDataAudit1 = new ParamGroupDataAudit(paramGroupData1);
						x = new XmlSerializer(paramGroupDataAudit1.GetType());
						x.Serialize(m, paramGroupDataAudit1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						
						ParamGroupDataAudit paramGroupDataAudit2 = new ParamGroupDataAudit((ParamGroupData)before);
						x = new XmlSerializer(paramGroupDataAudit2.GetType());
						m = new MemoryStream();
						x.Serialize(m, paramGroupDataAudit2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(paramGroupData1.AppName, paramGroupData1.Name, "ParameterGroup", paramGroupData1.ModUser, xml2, xml1);

						break;
		          
	                case FacadeUrl.Parameters:
		          
						ParamData paramData1 = (ParamData)after;
						x = new XmlSerializer(paramData1.GetType());
						x.Serialize(m, paramData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						ParamData paramData2 = (ParamData)before;
						x = new XmlSerializer(paramData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, paramData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(paramData1.AppName, paramData1.Name, "Parameter", paramData1.ModUser, xml2, xml1);
		          
						break;

	                case FacadeUrl.Runbooks:
		          
						RunbookData runbookData1 = (RunbookData)after;
						x = new XmlSerializer(runbookData1.GetType());
						x.Serialize(m, runbookData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						
						RunbookData runbookData2 = (RunbookData)before;
						x = new XmlSerializer(runbookData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, runbookData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						// The object name is fixed as "Runbook" in the same way.
						WriteChangeToAudit(runbookData1.AppName, "Runbook", "Runbook", runbookData1.ModUser, xml2, xml1);

						break;
		          
	                case FacadeUrl.Schedules:
		          
						ScheduleData schedData1 = (ScheduleData)after;
						ScheduleDataAudit schedDataAudit1 = new ScheduleDataAudit(schedData1);
						x = new XmlSerializer(schedDataAudit1.GetType());
						x.Serialize(m, schedDataAudit1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						ScheduleDataAudit schedDataAudit2 = new ScheduleDataAudit((ScheduleData)before);
						x = new XmlSerializer(schedDataAudit2.GetType());
						m = new MemoryStream();
						x.Serialize(m, schedDataAudit2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(schedData1.AppName, schedData1.SchedName, "Schedule", schedData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.Steps:
		          
						StepData stepData1 = (StepData)after;
						StepDataAudit stepDataAudit1 = new StepDataAudit(stepData1);
						x = new XmlSerializer(stepDataAudit1.GetType());
						x.Serialize(m, stepDataAudit1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						StepDataAudit stepDataAudit2 = new StepDataAudit((StepData)before);
						x = new XmlSerializer(stepDataAudit2.GetType());
						m = new MemoryStream();
						x.Serialize(m, stepDataAudit2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(stepData1.AppName, stepData1.Name, "Step", stepData1.ModUser, xml2, xml1);
		          
						break;
		          
	                case FacadeUrl.UserProfiles:
		          
						UserProfileData userProfiledata1 = (UserProfileData)after;
						x = new XmlSerializer(userProfiledata1.GetType());
						x.Serialize(m, userProfiledata1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						
						UserProfileData userProfiledata2 = (UserProfileData)before;
						x = new XmlSerializer(userProfiledata2.GetType());
						m = new MemoryStream();
						x.Serialize(m, userProfiledata2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						WriteChangeToAudit(userProfiledata1.AppName, userProfiledata1.Account, "UserProfile", userProfiledata1.ModUser, xml2, xml1);

						break;
		          
	                case FacadeUrl.UserRoles:
		          
						UserRoleData userRoleData1 = (UserRoleData)after;
						x = new XmlSerializer(userRoleData1.GetType());
						x.Serialize(m, userRoleData1);
						xml1 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);

						UserRoleData userRoleData2 = (UserRoleData)before;
						x = new XmlSerializer(userRoleData2.GetType());
						m = new MemoryStream();
						x.Serialize(m, userRoleData2);
						xml2 = enc.GetString(m.GetBuffer(), 0, (int)m.Length);
						// User roles are recorded with an empty application name and the role's
						// UserName as the object name.
						WriteChangeToAudit("", userRoleData1.UserName, "UserRole", userRoleData1.ModUser, xml2, xml1);
		          
						break;
		          
                    // Any other FacadeUrl value writes no audit record and no notification.
                    default:
		          
						break;
		          
			    }
				
			}	
			catch(Exception ex)
			{
				// A failed cast, serialization, diff or history write only gets traced, so the
				// caller's own change is never rolled back because of auditing.
				MyTrace.WriteLineErrorEx("Unable to write audit change: " +
					ex.Message, ex);
			}
		}

		/// <summary>
		/// xml1 is the old text and xml2 the new one; the caller passes them in that order. This
		/// method has no try/catch of its own and relies on WriteAuditChange to catch its errors.
		/// </summary>
		private static void WriteChangeToAudit(string appName, string name, string objectType, string user,
			string xml1, string xml2)
		{
			// Repeats the guard because the method can also be entered without going through
			// WriteAuditChange's check.
			if (!auditOn)
				return;

			DiffList_BasicText list1 = null;
			DiffList_BasicText list2 = null;

			// Each XML text is split into a list of lines for the diff engine, the old text on the
			// left and the new one on the right.
			list1 = new DiffList_BasicText(xml1);
			list2 = new DiffList_BasicText(xml2);

			DiffEngine.DiffEngine diff = new DiffEngine.DiffEngine();
			diff.ProcessDiff(list1, list2);
			// The report is built from the DiffEngine's comparison of the two lists.
			ArrayList diffList = diff.DiffReport();
			
			//insert blank lines and zero lines where deleted
			diffList = new Results().GetResultsList(list1, list2, diffList);

			HistoryData historyData = new HistoryData();
			historyData.LogEventCd = (int)HistoryEvents.AuditChange;

			// The entry starts with a header line, for example "Job Nightly:", followed by one
			// line for each item in the aligned result list.
			StringBuilder log = new StringBuilder().Append($"{objectType} {name}:{Environment.NewLine}");
			for (int i=0;i<diffList.Count;i++)
			{
				log.Append(diffList[i].ToString()).Append(Environment.NewLine);
			}
			historyData.LogEvent = log.ToString();

            historyData.AppName = appName;
			historyData.EntryDate = DateTime.Now;
			historyData.LogEventCd = (int)HistoryEvents.AuditChange;
			historyData.UserName = user;
			historyData.ObjectName = name;
			historyData.ObjectType = "AuditInfo";
			// The history row is written before the notification, so a failed notification still
			// leaves the audit record in place.
			HistoryWriter.Write(historyData);
			Notify(name, HistoryEvents.AuditChange.ToString(), user, historyData);
        }
    }
}
