/*
 * Numeric codes that label history records, choose which history list is wanted, and set how a
 * date filter matches.
 */
namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Enumerated values for history events.
	/// </summary>
	public enum HistoryEvents
	{
		/// <summary>
		/// Start codes run 10–12 and completion codes 20–22 in the order operation, step, job, so
		/// StartedStep is 11 and CompletedStep is 21.
		/// </summary>
		StartedOperation		= 10,
		CompletedOperation		= 20,
		Retry					= 2,
		Error					= 1,
		OperatorAction			= 6,
		StartedJob				= 12, 
		CompletedJob			= 22, 
		StartedStep				= 11, 
		CompletedStep			= 21, 
		DependencyIgnored		= 80, 
		DependencyResume		= 81, 
		DependencyTimeout		= 82,
		AuditAdd				= 90, 
		AuditDelete				= 91, 
		AuditChange				= 92,
		Notification			= 99
	}

	public enum HistoryListType
	{
		Operation				= 1,
		Step					= 2,
		Job						= 3,
		Notification			= 4,
		SpecificOperation		= 5,
		SpecificStep			= 6,
		SpecificJob				= 7,
		NotificationStatus		= 8,
		AuditInfo				= 9,
		Invalid					= 0		// the value of an unset list type
	}

	public enum HistoryDateSpecifier
	{
		None					= 0,
		StartsWith				= 1,
		Exact					= 2
	}
}
