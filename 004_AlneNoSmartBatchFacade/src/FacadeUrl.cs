/*
 * Names the facade areas, from Alerts to UserObjectAccess, each with an explicit integer from 0 to
 * 23 and no gaps.
 */
namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// FacadeUrl enumeration
	/// </summary>
	public enum FacadeUrl
	{
		/// <summary>
		/// Because every value is explicit, reordering the members does not change any member's
		/// number.
		/// </summary>
		Alerts = 0,
		ApplicationGroups = 1,
		ComputerGroups = 2,
		Dependency = 3,
		History = 4,
		Jobs = 5,
		NotifyConfigs = 6,
		Notifications = 7,
		Operations = 8,
		Operators = 9,
		ParameterGroups = 10,
		Parameters = 11,
		ProcessManager = 12,
		Runbooks = 13,
		Schedules = 14,
		ServerSettings = 15,
		Steps = 16,
		Status = 17,
		UserProfiles = 18,
		UserRoles = 19,
		FileData = 20,            
		SecurityAccess = 21,
		RemoteAgentServerInfo = 22,
        UserObjectAccess = 23
	}
}
