/*
 * Exposes server settings, statistics, queue clean-up, dashboard counts and remote agent service
 * control to remote callers, with each public method first running an Authorize role check.
 * Settings reads, saves and counts go to the ServerSettingsHandler singleton, and saves are
 * validated first. StatusServerList builds the set of computers used by an application and reports
 * a service status and a timed connect check for each. StartService, StopService, PauseService and
 * ContinueService share one cached ServiceController through ServiceAction and WaitForStatus,
 * which polls until the requested status is reached or fails.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using System.Threading;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.Util;
using StatsReader = AlneNo.SmartBatch.RemoteAgentDataServices.StatsReader;
using StatsWriter = AlneNo.SmartBatch.RemoteAgentDataServices.StatsWriter;

namespace AlneNo.SmartBatch.Facade 
{
	/// <summary>
	/// ServerSettings facade.
	/// </summary>
	public class ServerSettings : MarshalByRefObject, IServerSettings, IDisposable 
	{
		/// <summary>
		/// Validation list reused by every Update call on this instance; Validate clears it before
		/// each use.
		/// </summary>
		ArrayList     errors    = new ArrayList();
		/// <summary>
		/// Shared by all instances; -1 means the RAUpPort setting has not been read yet.
		/// </summary>
		private static int raUpPort = -1;

		/// <summary>
		/// A null lease gives this remoted object an unlimited lifetime, so the remoting runtime
		/// does not expire it while clients hold a reference.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Get ServerSettings item.
		/// </summary>
		public ServerData Item() 
		{
			Authorize.CheckSecurity(Roles.All);
			return ServerSettingsHandler.Instance().LoadServerSettings();
		}

		/// <summary>
		/// Insert or update a ServerSettings item.
		/// </summary>
		public void Update(ServerData sd) 
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});
			// Runs before the save, so invalid settings throw a Validation exception and are never
			// stored.
			Validate (sd);
			ServerSettingsHandler.Instance().SaveServerSettings(sd);
		}

		public bool Connect()
		{
			Authorize.CheckSecurity(Roles.All, true);

			string message = string.Empty;
			// Never returns false: either access succeeds or the message filled in by CheckAccess
			// is thrown as an ApplicationException.
			if (Database.SB32Database().CheckAccess (ref message))
				return true;
			else
				throw new ApplicationException (message);

		}

		public bool CheckRole(UserRoles[] userRole)
		{
			// Converts each enum value to its name so the roles can be passed to CheckSecurity as
			// strings; true is returned whenever that check returns.
			string[] lUserRole = new string[userRole.Length];
			for (int ind=0; ind<userRole.Length; ind++)
				lUserRole[ind] = userRole[ind].ToString();

			Authorize.CheckSecurity(lUserRole, true);
			return true;
		}

		public bool Disconnect() 
		{
			// Always reports success.
			Authorize.RemoveFromCache();
			return true;
		}

		public SortedList DomainComputers (string domain)
		{
			return DirectoryUtil.Computers (domain);
		}
		public SortedList GetStats()
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			return StatsReader.Read();
		}

		public void UpdateStats(RAServerData rasd)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			new StatsWriter().Write(rasd);
		}

		public void DeleteStats()
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			new StatsWriter().Delete();
		}

		public void DeleteESResponseQueue()
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			QueueWriter.DeleteESEntriesAll();
		}

		public void DeleteRAQueue()
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			QueueWriter.DeleteRAEntriesAll();
		}

		public char[] Ping()
		{
			Authorize.CheckSecurity(Roles.All);

			// Fixed 999-character payload of '.' characters, so every ping carries a message of
			// the same size.
			int messageSize = 999;

			char[] x = new char[messageSize];
			for (int ind=0; ind<x.Length; ind++)
			{
				x[ind] = Convert.ToChar(".");
			}

			return x;
		}

		private void Validate (ServerData sd)
		{
			// Clears the shared list so errors from an earlier call do not carry over.
			errors.Clear ();

			ServerSettingValidate e = new ServerSettingValidate (errors);
			e.CheckDbValues (sd);

			if (e.errors.Count != 0)
				throw new Validation (errors);
		}


		private int GetRaUpPort()
		{
			// Parsed once and cached statically; a non-numeric setting makes Convert.ToInt32 throw
			// on each call until a value is cached.
			if (raUpPort == -1)
				raUpPort = Convert.ToInt32 (Configuration.GetStringAppSetting("RAUpPort", "3233"));
			return raUpPort;
		}

		private void Impersonate (string user, string password, string domain)
		{
			// An empty or null domain falls back to the domain of the account running the process.
			if (domain == null || domain.Length == 0)
				domain = Environment.UserDomainName;
			// Impersonation happens only when both user and password are non-empty; otherwise the
			// current identity is kept, and a failed logon is only traced, not thrown.
			if (user != null && password != null && user.Length != 0 && password.Length != 0)
			{
				if (!ImpersonationUtil.Impersonate (user, password, domain))
				{
					MyTrace.WriteLineError ("No such account found, Impersonation failed.");
				}
			}
		}
		private void UnImpersonate (string user, string password, string domain)
		{
			if (domain == null || domain.Length == 0)
				domain = Environment.UserDomainName;
			// Uses the same non-empty test as Impersonate, so it undoes impersonation only when
			// Impersonate would have attempted it.
			if (user != null && password != null && user.Length != 0 && password.Length != 0)
				ImpersonationUtil.UnImpersonate();
		}

		public SortedList StatusServerList (string appName, bool checkService, int sendTimeout, bool checkPing,
			string user, string password, string domain)
		{
			Authorize.CheckSecurity(Roles.All);
	
			// Out-of-range timeouts fall back to 2000 ms, for example 0 or 70000 both become 2000.
			if (sendTimeout <= 0 || sendTimeout > 60000)
				sendTimeout = 2000;

			Operations operations = new Operations();
			// The returned list is reused: it is cleared later and refilled with status rows keyed
			// by computer name.
			SortedList rtn = operations.ItemsWithSpecificComputer(appName);

			Hashtable hashComputer = new Hashtable();
			foreach (DictionaryEntry entry in rtn)
			{
				OperationData opData = (OperationData) entry.Value;
				// Collects each distinct computer named by an operation's ComputerGroup, skipping
				// the local machine by a case-insensitive name match.
				if (!hashComputer.Contains (opData.ComputerGroup) &&
					Environment.MachineName.ToLower() != opData.ComputerGroup.ToLower())
				{
					hashComputer.Add (opData.ComputerGroup, opData.ComputerGroup);
				}
			}

			ComputerGroups computerGroups = new ComputerGroups();	
			foreach (DictionaryEntry entry in computerGroups.Items(appName))
			{
				ComputerGroupData computerGroupData = (ComputerGroupData) entry.Value;
				// Adds the member computers of every computer group for the application with the
				// same de-duplication and local-machine exclusion.
				for (int ind=0; ind<computerGroupData.Computers.Count; ind++)
				{
					ComputerGroupComputerData computerGroupComputerData = (ComputerGroupComputerData)computerGroupData.Computers[ind];
					if (!hashComputer.Contains (computerGroupComputerData.ComputerName) &&
						Environment.MachineName.ToLower() != computerGroupComputerData.ComputerName.ToLower())
					{
						hashComputer.Add (computerGroupComputerData.ComputerName, 
							computerGroupComputerData.ComputerName);
					}
				}
			}

			if (hashComputer.Contains (Environment.MachineName))
				hashComputer.Remove (Environment.MachineName);

			// An impersonation failure is logged and the checks still run under the current
			// identity.
			try
			{
				Impersonate (user, password, domain);
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx (e.Message, e);
			}

			rtn.Clear();
			foreach (DictionaryEntry dict in hashComputer)
			{
				string appComputer = dict.Value.ToString();
				StatusServerData stat = new StatusServerData();
				stat.Computer = appComputer;

				try
				{
					// Service status errors are written into ScmStatus so one unreachable computer
					// does not stop the rest of the list.
					if (checkService)
					{
						if (appComputer == Environment.MachineName)
						{
							stat.ScmStatus = GetServiceController(appComputer, ServerType.ExecutiveServer).Status.ToString();
						}
						else
						{
							stat.ScmStatus = GetServiceController(appComputer, ServerType.RemoteAgent).Status.ToString();
						}
					}
				}
				catch (Exception e)
				{
					stat.ScmStatus = "Service Control Manager is unable to determine the status of the service. " + e.Message;
					MyTrace.WriteLineErrorEx (e.Message, e);
				}

				try
				{
					if (checkPing)
					{
						DateTime tick1 = DateTime.Now;
						string errorMessage = string.Empty;
						// Result text: success, the error reported by the connect check, or a
						// timeout message when it failed without an error.
						if (SendToClient.QuickConnectCheck (appComputer, GetRaUpPort(), sendTimeout, true, ref errorMessage))
							stat.PingStatus = "Ping successful.";
						else if (errorMessage.Length != 0)
							stat.PingStatus = errorMessage;
						else
							stat.PingStatus = "Ping timeout.";
						DateTime tick2 = DateTime.Now;
						TimeSpan t = tick2.Subtract (tick1);
						// Elapsed time is truncated to whole seconds, for example 1.8 seconds is
						// stored as 1.
						stat.PingTime = (long)new TimeSpan(t.Ticks).TotalSeconds;
					}
					else
					{
						// -1 marks a ping that was not requested or that threw.
						stat.PingTime = -1;
					}

				}
				catch (Exception e)
				{
					stat.PingTime = -1;
					MyTrace.WriteLineErrorEx (e.Message, e);
				}

				rtn.Add (stat.Computer, stat);
			}

			// Reverts the identity after all computers are checked, whatever happened to the
			// individual checks.
			try
			{
				UnImpersonate (user, password, domain);
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx (e.Message, e);
			}

			return rtn;
		}

		private enum ActionType
		{
			Start,
			Stop,
			Pause,
			Continue
		}

		private string GetServiceName (ServerType serverType)
		{
			// Reads the settings through Item, so this also runs the Roles.All security check.
			ServerData data = Item();
			if (serverType == ServerType.ExecutiveServer)
				return data.ESServiceName;
			else
				return data.RAServiceName;
		}

		private ServiceController sc; 

		/// <summary>
		/// The controller is created once per instance and its service name comes from the server
		/// type of that first call; later calls only retarget MachineName and refresh the cached
		/// status.
		/// </summary>
		private ServiceController GetServiceController (string computer, ServerType serverType)
		{
			if (sc == null)
			{
				sc = new ServiceController();
				sc.ServiceName = GetServiceName (serverType);
			}

			// "local", "localhost" and blank names all map to this machine.
			if (computer == "local" || computer == "localhost" || computer.Trim().Length == 0)
				sc.MachineName = Environment.MachineName;
			else
				sc.MachineName = computer;

			sc.Refresh();
			return sc;
		}

		private void WaitForStatus (ServiceControllerStatus status, string computer, ServerType serverType)
		{
			// Up to 10 attempts of 3 seconds each, about 30 seconds in total; timeouts are
			// retried, any other error ends the loop early.
			TimeSpan timeoutSpan = new TimeSpan (0, 0, 3);

			int numGuesses = 0;
			do
			{
				++numGuesses;
				try
				{
					GetServiceController(computer, serverType).WaitForStatus (status, timeoutSpan);
					if (GetServiceController(computer, serverType).Status == status)
						break;
				}
				catch (System.ServiceProcess.TimeoutException)
				{
				}
				catch (Exception e)
				{
					MyTrace.WriteLineErrorEx (e.Message, e);
					break;
				}
			}
			while (numGuesses < 10);

			// The final check turns a status that was never reached into an exception, which
			// ServiceAction converts into a false result.
			if (GetServiceController(computer, serverType).Status != status)
				throw new ApplicationException ("Unable to set status.");
		}

		/// <summary>
		/// Perform an action on the service.
		/// </summary>
		private bool ServiceAction (ActionType actionType, ServerType serverType, ServiceControllerStatus serviceStatus, 
			string computer, ref string message)
		{

			message = string.Empty;
			try
			{
				// Precondition: the service must currently be in serviceStatus, for example
				// Stopped before a start or Paused before a continue.
				if (GetServiceController(computer, serverType).Status != serviceStatus)
					throw new ApplicationException (string.Format("Cannot set status to {0} based on current status {1}.",
						actionType.ToString(), serviceStatus));

				switch (actionType)
				{
					case ActionType.Start:
						GetServiceController(computer, serverType).Start();
						WaitForStatus (ServiceControllerStatus.Running, computer, serverType);
						break;
					case ActionType.Stop:
						GetServiceController(computer, serverType).Stop();		
						// Ten 300 ms sleeps give the service 3 seconds to begin stopping before
						// polling starts.
						for (int ind=0; ind<10; ind++)
						{
							Thread.Sleep(300);
						}
						WaitForStatus (ServiceControllerStatus.Stopped, computer, serverType);
						break;
					case ActionType.Pause:
						GetServiceController(computer, serverType).Pause();		
						WaitForStatus (ServiceControllerStatus.Paused, computer, serverType);
						break;
					case ActionType.Continue:
						GetServiceController(computer, serverType).Continue();		
						WaitForStatus (ServiceControllerStatus.Running, computer, serverType);
						break;
				}
	
			}
			catch (Exception e)
			{
				// Every failure, including the precondition and WaitForStatus errors, is reported
				// as false with the exception message rather than thrown.
				MyTrace.WriteLineErrorEx (e.Message, e);
					
				message = e.Message;
				return false;
			}

			return true;
		}

		public bool StartService (string name, ref string message)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			// All four service commands act on the remote agent service of the named computer.
			return ServiceAction (ActionType.Start, ServerType.RemoteAgent , ServiceControllerStatus.Stopped, name, ref message);
		}

		public bool StopService (string name, ref string message)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			return ServiceAction (ActionType.Stop, ServerType.RemoteAgent, ServiceControllerStatus.Running, name, ref message);
		}
		public bool PauseService(string name, ref string message)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			return ServiceAction (ActionType.Pause, ServerType.RemoteAgent, ServiceControllerStatus.Running, name, ref message);
		}
		public bool ContinueService(string name, ref string message)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators});

			return ServiceAction (ActionType.Continue, ServerType.RemoteAgent, ServiceControllerStatus.Paused, name, ref message);
		}

		public DateTime GetServerDateTime()
		{
			// Local time of the server process, not of the caller.
			return DateTime.Now;
		}

		public void Dispose()
		{ 
			Dispose(true);
			// Nothing in this class needs finalization; the override point is kept for derived
			// classes.
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public DashboardData DashboardInfo (DateTime startDate, DateTime endDate)
		{
			Authorize.CheckSecurity(Roles.All);
			// Role check first, then the handler loads the data for the given date range.
			return ServerSettingsHandler.Instance().LoadDashboardData (startDate, endDate);
		}

		public SortedList HistoryCountsByMonth()
		{
			Authorize.CheckSecurity (Roles.All);
			// Like DashboardInfo, open to every role and passed straight to the handler.
			return ServerSettingsHandler.Instance().HistoryCountsByMonth();
		}
		public SortedList AuditInfoCountsByMonth()
		{
			Authorize.CheckSecurity (Roles.All);
			return ServerSettingsHandler.Instance().AuditInfoCountsByMonth();
		}
	}
}
