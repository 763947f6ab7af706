/*
 * Carries summary figures for a date range: history counts, status counts by state and by
 * operation, step and job, audit counts, totals of configured objects, dependency counts and a
 * remote computer count. Every member is a plain stored value, and no property computes anything
 * from another. Totals and their breakdowns therefore agree only if the code filling the object
 * makes them agree. It does not derive from AuditData and has no modification fields.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	/// <summary>
	/// Marked serializable, so runtime serialization writes its private fields. Renaming or
	/// removing a field changes the serialized shape that any reader of it must match.
	/// </summary>
	[Serializable()]
	public class DashboardData {
		/// <summary>
		/// StartDate and EndDate are stored without clamping, unlike audit ModDate values. Left
		/// unset they stay DateTime.MinValue (year 1), below the 1800 floor that
		/// DateTimeValue.SetDateTime applies elsewhere.
		/// </summary>
		private DateTime startDate;
		private DateTime endDate;
		/// <summary>
		/// Stored as given; nothing here relates it to StartDate or EndDate.
		/// </summary>
		private DateTime lowestHistoryDate;
		/// <summary>
		/// HistoryCount is independent of the three per-kind history counts. For example, 10
		/// operations, 4 steps and 2 jobs do not make it 16 unless the filler sets it so.
		/// </summary>
		private int historyCount;
		private int historyCountOperations;
		private int historyCountSteps;
		private int historyCountJobs;
		/// <summary>
		/// The error history counts use the same operation, step and job split as the plain history
		/// counts and default to zero.
		/// </summary>
		private int historyErrorCountOperations;
		private int historyErrorCountSteps;
		private int historyErrorCountJobs;
		/// <summary>
		/// StatusCount and its per-kind counts mirror the history group for status entries, and
		/// again nothing sums them.
		/// </summary>
		private int statusCount;
		private int statusCountOperations;
		private int statusCountSteps;
		private int statusCountJobs;
		/// <summary>
		/// Per-state totals across all kinds. The waiting-on-dependencies total is named
		/// WaitingOnDepends, while its per-kind breakdown further down uses WaitDepends.
		/// </summary>
		private int statusPendingCount;
		private int statusWaitingCount;
		private int statusRunningCount;
		private int statusErrorCount;
		private int statusWaitingOnDependsCount;
		private int statusQueuedCount;
		private int statusRetryCount;
		private int statusHoldCount;
		/// <summary>
		/// From here, each state has three counters in the fixed order operation, step, job. Adding
		/// a state means adding three fields and three properties in the same pattern.
		/// </summary>
		private int statusErrorOperCount;
		private int statusErrorStepCount;
		private int statusErrorJobCount;
		private int statusWaitingOperCount;
		private int statusWaitingStepCount;
		private int statusWaitingJobCount;
		private int statusRunningOperCount;
		private int statusRunningStepCount;
		private int statusRunningJobCount;
		private int statusPendingOperCount;
		private int statusPendingStepCount;
		private int statusPendingJobCount;
		private int statusHoldOperCount;
		private int statusHoldStepCount;
		private int statusHoldJobCount;
		private int statusRetryOperCount;
		private int statusRetryStepCount;
		private int statusRetryJobCount;
		/// <summary>
		/// On-demand counts exist only per kind; there is no matching total among the per-state
		/// totals above.
		/// </summary>
		private int statusOnDemandOperCount;
		private int statusOnDemandStepCount;
		private int statusOnDemandJobCount;
		private int statusWaitDependsOperCount;
		private int statusWaitDependsStepCount;
		private int statusWaitDependsJobCount;
		private int statusQueuedOperCount;
		private int statusQueuedStepCount;
		private int statusQueuedJobCount;
		/// <summary>
		/// Audit counts for adds, updates and deletes, stored separately with no combined total.
		/// </summary>
		private int auditAddCount;
		private int auditUpdateCount;
		private int auditDeleteCount;
		/// <summary>
		/// Totals of configured objects by type, independent of the history and status counts.
		/// </summary>
		private int countOperations;
		private int countSteps;
		private int countJobs;
		private int countSchedules;
		private int countParameters;
		private int countParameterGroups;
		private int countAlertLists;
		private int countOperators;
		/// <summary>
		/// Three dependency counters, each set on its own and not summed into any total.
		/// </summary>
		private int dependencyCountFileWatch;
		private int dependencyCountFileExistence;
		private int dependencyCountObjectToObject;
		/// <summary>
		/// Every int counter defaults to zero and can hold up to int.MaxValue; nothing here rejects
		/// negative values.
		/// </summary>
		private int remoteComputerCount;


		/// <summary>
		/// The constructor does no work. A new instance has all counts at zero and all dates at
		/// DateTime.MinValue until each property is set.
		/// </summary>
		public DashboardData() {
		}


		/// <summary>
		/// The setters do not check order, so an EndDate earlier than StartDate is accepted as is.
		/// </summary>
		public DateTime StartDate {
			get { return startDate; }
			set { startDate = value; }
		}

		public DateTime EndDate {
			get { return endDate; }
			set { endDate = value; }
		}

		public DateTime LowestHistoryDate {
			get { return lowestHistoryDate; }
			set { lowestHistoryDate = value; }
		}

		/// <summary>
		/// Every property from here on is a direct field read and write with no validation or side
		/// effects.
		/// </summary>
		public int HistoryCount {
			get { return historyCount; }
			set { historyCount = value; }
		}

		public int HistoryCountOperations {
			get { return historyCountOperations; }
			set { historyCountOperations = value; }
		}

		public int HistoryCountSteps {
			get { return historyCountSteps; }
			set { historyCountSteps = value; }
		}

		public int HistoryCountJobs {
			get { return historyCountJobs; }
			set { historyCountJobs = value; }
		}

		public int HistoryErrorCountOperations {
			get { return historyErrorCountOperations; }
			set { historyErrorCountOperations = value; }
		}

		public int HistoryErrorCountSteps {
			get { return historyErrorCountSteps; }
			set { historyErrorCountSteps = value; }
		}

		public int HistoryErrorCountJobs {
			get { return historyErrorCountJobs; }
			set { historyErrorCountJobs = value; }
		}

		public int StatusCount {
			get { return statusCount; }
			set { statusCount = value; }
		}

		public int StatusCountOperations {
			get { return statusCountOperations; }
			set { statusCountOperations = value; }
		}

		public int StatusCountSteps {
			get { return statusCountSteps; }
			set { statusCountSteps = value; }
		}

		public int StatusCountJobs {
			get { return statusCountJobs; }
			set { statusCountJobs = value; }
		}

		public int StatusPendingCount {
			get { return statusPendingCount; }
			set { statusPendingCount = value; }
		}

		public int StatusWaitingCount {
			get { return statusWaitingCount; }
			set { statusWaitingCount = value; }
		}

		public int StatusRunningCount {
			get { return statusRunningCount; }
			set { statusRunningCount = value; }
		}

		public int StatusErrorCount {
			get { return statusErrorCount; }
			set { statusErrorCount = value; }
		}

		public int StatusWaitingOnDependsCount {
			get { return statusWaitingOnDependsCount; }
			set { statusWaitingOnDependsCount = value; }
		}

		public int StatusQueuedCount {
			get { return statusQueuedCount; }
			set { statusQueuedCount = value; }
		}

		public int StatusRetryCount {
			get { return statusRetryCount; }
			set { statusRetryCount = value; }
		}

		public int StatusHoldCount {
			get { return statusHoldCount; }
			set { statusHoldCount = value; }
		}

		/// <summary>
		/// These three break down StatusErrorCount, but setting one never updates the others or the
		/// total.
		/// </summary>
		public int StatusErrorOperCount {
			get { return statusErrorOperCount; }
			set { statusErrorOperCount = value; }
		}

		public int StatusErrorStepCount {
			get { return statusErrorStepCount; }
			set { statusErrorStepCount = value; }
		}

		public int StatusErrorJobCount {
			get { return statusErrorJobCount; }
			set { statusErrorJobCount = value; }
		}

		public int StatusWaitingOperCount {
			get { return statusWaitingOperCount; }
			set { statusWaitingOperCount = value; }
		}

		public int StatusWaitingStepCount {
			get { return statusWaitingStepCount; }
			set { statusWaitingStepCount = value; }
		}

		public int StatusWaitingJobCount {
			get { return statusWaitingJobCount; }
			set { statusWaitingJobCount = value; }
		}

		public int StatusRunningOperCount {
			get { return statusRunningOperCount; }
			set { statusRunningOperCount = value; }
		}

		public int StatusRunningStepCount {
			get { return statusRunningStepCount; }
			set { statusRunningStepCount = value; }
		}

		public int StatusRunningJobCount {
			get { return statusRunningJobCount; }
			set { statusRunningJobCount = value; }
		}

		public int StatusPendingOperCount {
			get { return statusPendingOperCount; }
			set { statusPendingOperCount = value; }
		}

		public int StatusPendingStepCount {
			get { return statusPendingStepCount; }
			set { statusPendingStepCount = value; }
		}

		public int StatusPendingJobCount {
			get { return statusPendingJobCount; }
			set { statusPendingJobCount = value; }
		}

		public int StatusHoldOperCount {
			get { return statusHoldOperCount; }
			set { statusHoldOperCount = value; }
		}

		public int StatusHoldStepCount {
			get { return statusHoldStepCount; }
			set { statusHoldStepCount = value; }
		}

		public int StatusHoldJobCount {
			get { return statusHoldJobCount; }
			set { statusHoldJobCount = value; }
		}

		public int StatusRetryOperCount {
			get { return statusRetryOperCount; }
			set { statusRetryOperCount = value; }
		}

		public int StatusRetryStepCount {
			get { return statusRetryStepCount; }
			set { statusRetryStepCount = value; }
		}

		public int StatusRetryJobCount {
			get { return statusRetryJobCount; }
			set { statusRetryJobCount = value; }
		}

		/// <summary>
		/// The on-demand properties have no total counterpart among StatusPendingCount through
		/// StatusHoldCount.
		/// </summary>
		public int StatusOnDemandOperCount {
			get { return statusOnDemandOperCount; }
			set { statusOnDemandOperCount = value; }
		}

		public int StatusOnDemandStepCount {
			get { return statusOnDemandStepCount; }
			set { statusOnDemandStepCount = value; }
		}

		public int StatusOnDemandJobCount {
			get { return statusOnDemandJobCount; }
			set { statusOnDemandJobCount = value; }
		}

		public int StatusWaitDependsOperCount {
			get { return statusWaitDependsOperCount; }
			set { statusWaitDependsOperCount = value; }
		}

		public int StatusWaitDependsStepCount {
			get { return statusWaitDependsStepCount; }
			set { statusWaitDependsStepCount = value; }
		}

		public int StatusWaitDependsJobCount {
			get { return statusWaitDependsJobCount; }
			set { statusWaitDependsJobCount = value; }
		}

		public int StatusQueuedOperCount {
			get { return statusQueuedOperCount; }
			set { statusQueuedOperCount = value; }
		}

		public int StatusQueuedStepCount {
			get { return statusQueuedStepCount; }
			set { statusQueuedStepCount = value; }
		}

		public int StatusQueuedJobCount {
			get { return statusQueuedJobCount; }
			set { statusQueuedJobCount = value; }
		}

		/// <summary>
		/// The audit properties hold counts only, not the audit entries themselves.
		/// </summary>
		public int AuditAddCount {
			get { return auditAddCount; }
			set { auditAddCount = value; }
		}

		public int AuditUpdateCount {
			get { return auditUpdateCount; }
			set { auditUpdateCount = value; }
		}

		public int AuditDeleteCount {
			get { return auditDeleteCount; }
			set { auditDeleteCount = value; }
		}

		public int CountOperations {
			get { return countOperations; }
			set { countOperations = value; }
		}

		public int CountSteps {
			get { return countSteps; }
			set { countSteps = value; }
		}

		public int CountJobs {
			get { return countJobs; }
			set { countJobs = value; }
		}

		public int CountSchedules {
			get { return countSchedules; }
			set { countSchedules = value; }
		}

		public int CountParameters {
			get { return countParameters; }
			set { countParameters = value; }
		}

		public int CountParameterGroups {
			get { return countParameterGroups; }
			set { countParameterGroups = value; }
		}

		public int CountAlertLists {
			get { return countAlertLists; }
			set { countAlertLists = value; }
		}

		public int CountOperators {
			get { return countOperators; }
			set { countOperators = value; }
		}

		public int DependencyCountFileWatch {
			get { return dependencyCountFileWatch; }
			set { dependencyCountFileWatch = value; }
		}

		public int DependencyCountFileExistence {
			get { return dependencyCountFileExistence; }
			set { dependencyCountFileExistence = value; }
		}

		public int DependencyCountObjectToObject {
			get { return dependencyCountObjectToObject; }
			set { dependencyCountObjectToObject = value; }
		}

		public int RemoteComputerCount {
			get { return remoteComputerCount; }
			set { remoteComputerCount = value; }
		}

	}
}
