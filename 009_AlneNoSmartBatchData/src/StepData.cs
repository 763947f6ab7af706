using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Holds one step of an application: its settings, its schedule state and its ordered
	/// operations. Marked serializable so it can cross process or storage boundaries; every field
	/// type it adds must stay serializable too.
	/// </summary>
	[Serializable]
	public class StepData : AuditData, IData
	{
		private const string STEP_TABLE = "Step";
		private string appName = String.Empty;
		private string name = String.Empty;
		private string newName = String.Empty;
		private string description = String.Empty;
		private bool enabled;
		private int seqnbr;
		private DateTime datetime;
		/// <summary>
		/// Starts at the schedule low date rather than the DateTime default, so a step that never
		/// completed carries the same sentinel the schedule code uses.
		/// </summary>
		private DateTime compdatetime = ScheduleData.LowDate;
		private string computerGroup = String.Empty;
		private int statusCode;
		private string operationName = String.Empty;
		/// <summary>
		/// Left null until assigned; the audit constructor enumerates it, so it must be set before
		/// a StepDataAudit is built from this step.
		/// </summary>
		private SortedList stepOperations;
		private string paramList = String.Empty;
		private string schedName = String.Empty;
		private bool runOnce;
		private string restartOperation = String.Empty;
		private int restartOperationSeqNbr;
		/// <summary>
		/// Starts at the schedule low date, the same sentinel as the completion time, until a next
		/// run is worked out.
		/// </summary>
		private DateTime nextRunDate = ScheduleData.LowDate;
		private DateTime scheduleStartTime;
		private ScheduleRecurringOptions runBetween;
		private bool scheduleEnabled;
		private bool parallelMode;
		
		public StepData() : base()
		{
		}

		/// <summary>
		/// Gets/Sets the application name.
		/// </summary>
		public string AppName
		{
			get
			{
				return this.appName;
			}
			set
			{
				this.appName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the step name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Gets/Sets the new step name.
		/// </summary>
		public string NewName
		{
			get
			{
				return this.newName;
			}
			set
			{
				this.newName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the description of the step.
		/// </summary>
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		/// <summary>
		/// Gets/Sets the enabled flag for the step.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		/// <summary>
		/// Gets/Sets the List of StepOperation objects for this step.
		/// </summary>
		public SortedList StepOperations
		{
			get
			{
				return this.stepOperations;
			}
			set
			{
				this.stepOperations = value;
			}
		}

		/// <summary>
		/// Gets/Sets the operation associated with the step.
		/// </summary>
		public string OperationName
		{
			get
			{
				return this.operationName;
			}
			set
			{
				this.operationName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the sequence number for the step.
		/// </summary>
		public int SeqNbr
		{
			get
			{
				return this.seqnbr;
			}
			set
			{
				this.seqnbr = value;
			}
		}

		/// <summary>
		/// Gets/Sets the list of parameters to be passed to the step.
		/// </summary>
		public string ParamList
		{
			get
			{
				return this.paramList;
			}
			set
			{
				this.paramList = value;
			}
		}

		/// <summary>
		/// Gets/Sets the name of the schedule associated with the step.
		/// </summary>
		public string SchedName
		{
			get
			{
				return this.schedName;
			}
			set
			{
				this.schedName = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the datetime the step was executed
		/// </summary>
		public DateTime DateTime
		{
			get
			{
				return this.datetime;
			}
			set
			{
				// Every date setter except the schedule start time passes through
				// DateTimeValue.SetDateTime, so values set here may differ from the value given.
				this.datetime = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the datetime the step completed.
		/// </summary>
		public DateTime CompletedDateTime
		{
			get
			{
				return this.compdatetime;
			}
			set
			{
				this.compdatetime = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the name of the computer group to run the step.
		/// </summary>
		public string ComputerGroup
		{
			get
			{
				return this.computerGroup;
			}
			set
			{
				this.computerGroup = value;
			}
		}

		/// <summary>
		/// Gets/Sets the status of the step.
		/// </summary>
		public int StatusCode
		{
			get
			{
				return this.statusCode;
			}
			set
			{
				this.statusCode = value;
			}
		}

		/// <summary>
		/// Gets/Sets the flag whether scheduled steps should run only once.
		/// </summary>
		public bool RunOnce
		{
			get
			{
				return this.runOnce;
			}
			set
			{
				this.runOnce = value;
			}
		}

		/// <summary>
		/// Gets/Sets the operation in the step to restart when the step reruns.
		/// </summary>
		public string RestartOperation
		{
			get
			{
				return this.restartOperation;
			}
			set
			{
				this.restartOperation = value;
			}
		}

		/// <summary>
		/// Gets/Sets the sequence number of the operation in the step to restart when the step reruns.
		/// </summary>
		public int RestartOperationSeqNbr
		{
			get
			{
				return this.restartOperationSeqNbr;
			}
			set
			{
				this.restartOperationSeqNbr = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify user for this Step.
		/// </summary>
		public string ModUser
		{
			get
			{
				// modUser and modDate are declared in AuditData; these properties only expose
				// them.
				return this.modUser;
			}
			set
			{
				this.modUser = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify date for the Step.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return this.modDate;
			}
			set
			{
				this.modDate = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the date/time to run the next schedule iteration.
		/// </summary>
		public DateTime NextRunDate
		{
			get
			{
				return this.nextRunDate;
			}
			set
			{
				this.nextRunDate = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the schedule start time of the step.
		/// </summary>
		public DateTime ScheduleStartTime
		{
			get
			{
				return this.scheduleStartTime;
			}
			set
			{
				// Stored as given, unlike the other date properties, which go through
				// DateTimeValue.SetDateTime.
				this.scheduleStartTime = value;
			}
		}

		/// <summary>
		/// Gets/Sets how to start the step in a schedule.
		/// </summary>
		public ScheduleRecurringOptions RunBetween
		{
			get
			{
				return this.runBetween;
			}
			set
			{
				this.runBetween = value;
			}
		}

		/// <summary>
		/// Gets/Sets flag if schedule is enabled.
		/// </summary>
		public bool ScheduleEnabled
		{
			get
			{
				return this.scheduleEnabled;
			}
			set
			{
				this.scheduleEnabled = value;
			}
		}

		/// <summary>
		/// Gets/Sets the parallel mode flag of the step.
		/// </summary>
		public bool ParallelMode
		{
			get
			{
				return this.parallelMode;
			}
			set
			{
				this.parallelMode = value;
			}
		}
	}

	/// <summary>
	/// One link between a step and an operation; SeqNbr gives its place in the step's run order.
	/// </summary>
	[Serializable]
	public class StepOperationData : AuditData
	{
		private string appName = String.Empty;
		private string stepName = String.Empty;
		private string operationName = String.Empty;
		private int seqNbr;
		
		public StepOperationData() : base()
		{
		}

		/// <summary>
		/// Gets/Sets the application name.
		/// </summary>
		public string AppName
		{
			get
			{
				return this.appName;
			}
			set
			{
				this.appName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the step name.
		/// </summary>
		public string StepName
		{
			get
			{
				return this.stepName;
			}
			set
			{
				this.stepName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the operation name.
		/// </summary>
		public string OperationName
		{
			get
			{
				return this.operationName;
			}
			set
			{
				this.operationName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the seq nbr used to sort the Step relationships.
		/// </summary>
		public int SeqNbr
		{
			get
			{
				return this.seqNbr;
			}
			set
			{
				this.seqNbr = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify user for this StepOperation.
		/// </summary>
		public string ModUser
		{
			get
			{
				return this.modUser;
			}
			set
			{
				this.modUser = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify date for the StepOperation.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return this.modDate;
			}
			set
			{
				this.modDate = DateTimeValue.SetDateTime(value);
			}
		}
	}

	/// <summary>
	/// Flat audit copy of a step. It keeps operation names only, and it has no ParallelMode or
	/// RunBetween, so those two are not recorded.
	/// </summary>
	[Serializable]
	public class StepDataAudit : AuditData, IData
	{
		private const string STEP_TABLE = "Step";
		private string appName = String.Empty;
		private string name = String.Empty;
		private string newName = String.Empty;
		private string description = String.Empty;
		private bool enabled;
		private int seqnbr;
		private DateTime datetime;
		/// <summary>
		/// Unlike StepData, this starts at the DateTime default, but the copy constructor
		/// overwrites it.
		/// </summary>
		private DateTime compdatetime;
		private string computerGroup = String.Empty;
		private int statusCode;
		private string operationName = String.Empty;
		private ArrayList stepOperations;
		private string paramList = String.Empty;
		private string schedName = String.Empty;
		private bool runOnce;
		private string restartOperation = String.Empty;
		private int restartOperationSeqNbr;
		private DateTime nextRunDate = ScheduleData.LowDate;
		private DateTime scheduleStartTime;
		private bool scheduleEnabled;
		
		public StepDataAudit() : base()
		{
		}

		/// <summary>
		/// Copies every audited field from the step. Throws if sd or sd.StepOperations is null.
		/// </summary>
		public StepDataAudit(StepData sd) : base()
		{
			AppName					= sd.AppName;
			CompletedDateTime		= sd.CompletedDateTime;
			ComputerGroup			= sd.ComputerGroup;
			DateTime				= sd.DateTime;
			Description				= sd.Description;
			Enabled					= sd.Enabled;
			ModDate					= sd.ModDate;
			ModUser					= sd.ModUser;
			Name					= sd.Name;
			NewName					= sd.NewName;
			NextRunDate				= sd.NextRunDate;
			OperationName			= sd.OperationName;
			ParamList				= sd.ParamList;
			RestartOperation		= sd.RestartOperation;
			RestartOperationSeqNbr	= sd.RestartOperationSeqNbr;
			RunOnce					= sd.RunOnce;
			SchedName				= sd.SchedName;
			ScheduleEnabled			= sd.ScheduleEnabled;
			ScheduleStartTime		= sd.ScheduleStartTime;
			SeqNbr					= sd.SeqNbr;
			StatusCode				= sd.StatusCode;
			// A new list, so later changes to the step's operations do not alter the audit copy.
			StepOperations			= new ArrayList();
			
			// Enumerates the sorted list in key order, so the names keep the step's operation
			// order. Each value must be a StepOperationData, or the cast throws.
			foreach ( DictionaryEntry entry in sd.StepOperations )
			{
				StepOperationData sod = (StepOperationData) entry.Value;
				StepOperations.Add( sod.OperationName );
			}
		}

		/// <summary>
		/// Gets/Sets the application name.
		/// </summary>
		public string AppName
		{
			get
			{
				return this.appName;
			}
			set
			{
				this.appName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the step name.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Gets/Sets the new step name.
		/// </summary>
		public string NewName
		{
			get
			{
				return this.newName;
			}
			set
			{
				this.newName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the description of the step.
		/// </summary>
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		/// <summary>
		/// Gets/Sets the enabled flag for the step.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		/// <summary>
		/// Gets/Sets the list of operation names for this step.
		/// </summary>
		public ArrayList StepOperations
		{
			get
			{
				return this.stepOperations;
			}
			set
			{
				this.stepOperations = value;
			}
		}

		/// <summary>
		/// Gets/Sets the operation associated with the step.
		/// </summary>
		public string OperationName
		{
			get
			{
				return this.operationName;
			}
			set
			{
				this.operationName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the sequence number for the step.
		/// </summary>
		public int SeqNbr
		{
			get
			{
				return this.seqnbr;
			}
			set
			{
				this.seqnbr = value;
			}
		}

		/// <summary>
		/// Gets/Sets the list of parameters to be passed to the step.
		/// </summary>
		public string ParamList
		{
			get
			{
				return this.paramList;
			}
			set
			{
				this.paramList = value;
			}
		}

		/// <summary>
		/// Gets/Sets the name of the schedule associated with the step.
		/// </summary>
		public string SchedName
		{
			get
			{
				return this.schedName;
			}
			set
			{
				this.schedName = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the datetime the step was executed
		/// </summary>
		public DateTime DateTime
		{
			get
			{
				return this.datetime;
			}
			set
			{
				this.datetime = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the datetime the step completed.
		/// </summary>
		public DateTime CompletedDateTime
		{
			get
			{
				return this.compdatetime;
			}
			set
			{
				this.compdatetime = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the name of the computer group to run the step.
		/// </summary>
		public string ComputerGroup
		{
			get
			{
				return this.computerGroup;
			}
			set
			{
				this.computerGroup = value;
			}
		}

		/// <summary>
		/// Gets/Sets the status of the step.
		/// </summary>
		public int StatusCode
		{
			get
			{
				return this.statusCode;
			}
			set
			{
				this.statusCode = value;
			}
		}

		/// <summary>
		/// Gets/Sets the flag whether scheduled steps should run only once.
		/// </summary>
		public bool RunOnce
		{
			get
			{
				return this.runOnce;
			}
			set
			{
				this.runOnce = value;
			}
		}

		/// <summary>
		/// Gets/Sets the operation in the step to restart when the step reruns.
		/// </summary>
		public string RestartOperation
		{
			get
			{
				return this.restartOperation;
			}
			set
			{
				this.restartOperation = value;
			}
		}

		/// <summary>
		/// Gets/Sets the sequence number of the operation in the step to restart when the step reruns.
		/// </summary>
		public int RestartOperationSeqNbr
		{
			get
			{
				return this.restartOperationSeqNbr;
			}
			set
			{
				this.restartOperationSeqNbr = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify user for this Step.
		/// </summary>
		public string ModUser
		{
			get
			{
				return this.modUser;
			}
			set
			{
				this.modUser = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify date for the Step.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return this.modDate;
			}
			set
			{
				this.modDate = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the date to run the next schedule iteration.
		/// </summary>
		public DateTime NextRunDate
		{
			get
			{
				return this.nextRunDate;
			}
			set
			{
				this.nextRunDate = DateTimeValue.SetDateTime(value);
			}
		}

		/// <summary>
		/// Gets/Sets the schedule start time of the step.
		/// </summary>
		public DateTime ScheduleStartTime
		{
			get
			{
				return this.scheduleStartTime;
			}
			set
			{
				this.scheduleStartTime = value;
			}
		}

		/// <summary>
		/// Gets/Sets flag if schedule is enabled.
		/// </summary>
		public bool ScheduleEnabled
		{
			get
			{
				return this.scheduleEnabled;
			}
			set
			{
				this.scheduleEnabled = value;
			}
		}
	}
}
