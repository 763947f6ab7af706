/*
 * Codes for schedule kinds, recurrence options, chosen weekdays, which occurrence in a month,
 * run-or-skip dates, the time a recurrence counts from, and startup options.
 */
namespace AlneNo.SmartBatch.Data
{
	public enum ScheduleTypes
	{
		SpecificDate		=	1,
		Daily				=	2,
		Weekly				=	4,
		MonthlyDOM			=	8,
		MonthlyDOW			=	16,
		MonthlySelectedDays	=	18
	}

	public enum ScheduleRecurringOptions
	{
		RunOnce					= 0,
		RunBetweenTimes			= 2,
		RunAllTime				= 4,
		RunSpecificTimes		= 8,
		RunUserDefinedOnce		= 16
	}

	public enum ScheduleOnDayOfWeek
	{
		/// <summary>
		/// Each weekday has its own bit, so days combine: Monday plus Wednesday is 2 | 8 = 10, and
		/// None (0) means no day is chosen.
		/// </summary>
		DOWSun					= 1,
		DOWMon					= 2,
		DOWTue					= 4,
		DOWWed					= 8,
		DOWThu					= 16,
		DOWFri					= 32,
		DOWSat					= 64,
		DOWDay					= 128,
		DOWWeekday				= 256,
		DOWWeekendDay			= 512,
		None					= 0		// no day selected
	}

	public enum ScheduleOnDayOfMonth
	{
		SchedFirst				= 1,
		SchedSecond				= 2,
		SchedThird				= 4,
		SchedFourth				= 8,
		SchedLast				= 16
	}

	public enum RunOnDateType
	{
		RunOnDate				= 0,
		DoNotRunOnDate			= 1
	}

	public enum ScheduleRecurringTime
	{
		None					= 0,
		CompletionTime			= 1,
		StartTime				= 2
	}

	public enum ScheduleStartupOptions
	{
		ProcessLeaveInPending		= 1,
		ProcessStartNow				= 2,
		ProcessRemoveAndReschedule	= 4
	}
}
