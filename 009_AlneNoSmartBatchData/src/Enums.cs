using System;

// General Enumerations
namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Enumerated values for an object type.
	/// </summary>
	public enum ObjectTypes
	{
		Operation				= 1,
		Step					= 2,
		Job						= 3,
		Schedule				= 4,
		Dependency				= 5,
		Parameter				= 6,
		ParameterGroup			= 7,
		ApplicationGroup		= 8,
		Runbook					= 9,
		Operator				= 10,
		Alert					= 11,
		ComputerGroup			= 12,
		Computer				= 13,
		Location				= 14
	}

	/// <summary>
	/// Enumerated values for an object status code.
	/// </summary>
	public enum StatusCodeValue
	{
		/// <summary>
		/// Negative values are failure or removal states and zero is the initial state. The numbers
		/// may be stored, so existing values must not be renumbered.
		/// </summary>
		Deleted					= -99,		// when removed by user.
		Warning					= -2,		// when exit code was not recognized as a failure or success.
		Error					= -1,		// when error exit or cancel occurred.
		Waiting					= 0,		// Base state when first added
		Running					= 1,		// when running.
		Pending					= 2,		// merged operator, step or job.  meaning: in pending queue.
		Hold					= 3,		// merged operator, step or job.
		Incomplete				= 4,		// when tried to start but didn't for some reason.
		Retry					= 5,		// when operation retry has occurred.
		Completed				= 6,		// Step and Job Completed (operation never has this status).
		RunningProgram			= 7,		// when operation has executeUsing option is true.
		OnDemand				= 8,		// when step or job started by executive dependency.
		WaitingOnDependency		= 9,		// Pending executive dependencies
		ReoccurringTime			= 10,		// Step or Job is waiting for next reoccurring time
		Staged					= 11,		// when completed but there are other parallel steps running and can't notify.
		Queued					= 12,		// when waiting for on demand on computer group.
	}

	/// <summary>
	/// Enumerated values for an action on an object status.
	/// </summary>
	public enum StatusAction
	{
		Execute					= 1,
		Hold					= 2,
		Resume					= 3,
		Remove					= 4,
		IgnoreDependency		= 5
	}

	public enum ExitCondition
	{
		EqualTo						= 0,
		LessThan					= 1,
		GreaterThan					= 2
	}

	public enum NotificationType
	{
		Started						= 1,
		Completed					= 2,
		Failed						= 3,
		/// <summary>
		/// Declared out of numeric order; each value is set explicitly, so moving members does not
		/// change them.
		/// </summary>
		Test						= 0,
		AuditInfo					= 4,
		Unknown						= 99,
		OperatorMessage				= 5		// free text sent to an alert list (SmartNotify)
	}

    public enum FlagOption
    {
        None                        = 0,
        Terminate                   = 1
    }

    public enum ActionType
    {
        Start                       = 1,
        Hold                        = 2,
        Resume                      = 3,
        Stop                        = 4,
        Terminate                   = 5
    }

	public enum DependencyFileCondition
	{
		Equal						= 0,
		GreaterThan					= 1,
		LessThan					= 2,
		GreaterOrEqual				= 3,
		LessOrEqual					= 4,
		NotEqual					= 5,
		None						= 6		// no condition given
	}

	public enum FileSetting
	{
		SizeEof					=	1,
		DateTime				=	2,
		None					=	0		// no attribute selected
	}

	/// <summary>
	/// String forms that match the FileSetting members.
	/// </summary>
	public struct FileSettingText
	{
		public const string SizeEof			= "Size/Eof";
		public const string DateTime		= "Date/Time";
	}

	public enum ComputerGroupType
	{
		None					=	0,
		All						=	1,
		/// <summary>
		/// Values are spaced by ten, leaving unused numbers between the members.
		/// </summary>
		RoundRobin				=	10,
		ApplicationGrid			=	20
	}

	public enum DependencyTypes
	{
		ObjectToObject			=	1,
		FileExistence			=	2,
		FileWatch				=	3,
		Custom					=	4,
	}

	/// <summary>
	/// Display strings that match the DependencyTypes members.
	/// </summary>
	public struct DependencyTypesText
	{
		public const string ObjectToObject		= "Object to Object";
		public const string FileExistence		= "File Existence";
		public const string FileWatch			= "File Watch";
		public const string Custom				= "Custom";
	}

	/// <summary>
	/// These strings use the same spelling as the ProcessPriorityClass member names.
	/// </summary>
	public struct ProcessPriorityText
	{
		public const string AboveNormal			= "AboveNormal";
		public const string BelowNormal			= "BelowNormal";
		public const string High				= "High";
		public const string Normal				= "Normal";
		public const string RealTime			= "RealTime";
		public const string Idle				= "Idle";
	}
}
