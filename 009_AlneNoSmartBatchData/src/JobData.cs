/*
 * Holds a job's definition and run state as serializable property objects. JobData carries the
 * job's names, schedule, status, restart point and its steps as a SortedList of JobStepData.
 * JobStepData ties one step to an application and job by name, with a sequence number.
 * JobDataAudit is built from a JobData and keeps the same values in flatter form, with the step
 * list reduced to step names. Most setters store what they are given; the date setters pass values
 * through DateTimeValue.SetDateTime, and ScheduleStartTime is the exception.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Marked Serializable, so every field is written out when the object is serialized, including
	/// the SortedList in jobSteps and each object stored in it; anything placed in JobSteps must
	/// itself be serializable.
	/// </summary>
	[Serializable]
	public class JobData : AuditData, IData
	{
		# region Private Members

		private bool enabled;
		private int  seqnbr;
		private DateTime datetime;
		private int statusCode;
		/// <summary>
		/// Null on a new JobData, because neither an initializer nor the constructor sets it.
		/// JobDataAudit's constructor expects it to be set and to hold only JobStepData values.
		/// </summary>
		private SortedList jobSteps;
		private bool runOnce;
		/// <summary>
		/// The restart point is held both as sequence numbers here and as names in restartStepName
		/// and restartOperationName. Each of the four setters updates only its own field, so
		/// keeping a name and its number consistent is up to the caller.
		/// </summary>
		private int restartStepSeqNbr;
		private int restartOperationSeqNbr;
		private bool scheduleEnabled = false;
		private DateTime nextRunDate;
		private DateTime scheduleStartTime;
		private ScheduleRecurringOptions runBetween;
		/// <summary>
		/// The strings start as String.Empty, so a new object can be read without null checks. The
		/// uninitialised DateTime fields (datetime, nextRunDate, scheduleStartTime) start at
		/// DateTime.MinValue, and the ints and bools start at 0 and false.
		/// </summary>
		private string appName =  String.Empty;
		private string newName = String.Empty;
		private string name = String.Empty;
		private string description = String.Empty;
		private string stepName = String.Empty;
		private string paramList = String.Empty;
		private string schedName = String.Empty;
		/// <summary>
		/// The completion time starts at ScheduleData.LowDate, not at DateTime.MinValue like the
		/// other uninitialised dates in this class.
		/// </summary>
		private DateTime compdatetime = ScheduleData.LowDate;
		private string computerGroup = String.Empty;
		private string restartStepName = String.Empty;
		private string restartOperationName = String.Empty;

		# endregion

		public JobData()
		{
			// Empty constructor
		}

		#region Properties

		public String AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string NewName
		{
			get { return newName; }
			set { newName = value;}
		}

		
		public string Description
		{
			get{ return description; }
			set{ description = value; }
		}

		
		public bool Enabled
		{
			get{ return enabled; }
			set{ enabled = value; }
		}

		/// <summary>
		/// The setter stores the caller's SortedList itself, not a copy, so later changes to it
		/// show here. A JobDataAudit that is already built does not see them, because it took only
		/// the step names.
		/// </summary>
		public SortedList JobSteps
		{
			get{ return jobSteps; }
			set{ jobSteps = value; }
		}

		public string StepName
		{
			get{ return stepName; }
			set{ stepName = value; }
		}
		

		public int SeqNbr
		{
			get{ return seqnbr; }
			set{ seqnbr = value; }
		}

	
		public string ParamList
		{
			get{ return paramList; }
			set{ paramList = value; }
		}

		public string SchedName
		{
			get{ return schedName; }
			set{ schedName = value; }
		}

		/// <summary>
		/// Assigned values pass through DateTimeValue.SetDateTime, so a read returns whatever that
		/// call produced. CompletedDateTime, ModDate and NextRunDate work the same way.
		/// </summary>
		public DateTime DateTime 
		{
			get	{ return datetime; }
			set	{ datetime = DateTimeValue.SetDateTime(value); }
		}

		public DateTime CompletedDateTime 
		{
			get	{ return compdatetime; }
			set { compdatetime = DateTimeValue.SetDateTime(value); }
		}
                			

		public string ComputerGroup 
		{
			get { return computerGroup; }
			set { computerGroup = value; }
		}

		public int StatusCode 
		{
			get{ return statusCode; }
			set{ statusCode = value; }
		}

		public bool RunOnce
		{
			get { return runOnce; }
			set { runOnce = value; }
		}

		public string RestartStepName
		{
			get { return restartStepName; }
			set { restartStepName = value; }
		}

		public int RestartStepSeqNbr
		{
			get { return restartStepSeqNbr; }
			set { restartStepSeqNbr = value; }
		}

		public string RestartOperationName
		{
			get { return restartOperationName; }
			set { restartOperationName = value; }
		}

		public int RestartOperationSeqNbr
		{
			get { return restartOperationSeqNbr; }
			set { restartOperationSeqNbr = value; }
		}

		/// <summary>
		/// Wraps modUser and, below, modDate, both inherited from AuditData.
		/// </summary>
		public string ModUser 
		{
			get{ return modUser; }
			set{ modUser = value; }
		}

		public DateTime ModDate 
		{
			get{ return modDate; }
			set{ modDate = DateTimeValue.SetDateTime(value); }
		}

		public DateTime NextRunDate 
		{
			get	{ return nextRunDate; }
			set	{ nextRunDate = DateTimeValue.SetDateTime(value); }
		}

		/// <summary>
		/// Stored exactly as assigned, without DateTimeValue.SetDateTime, unlike the other DateTime
		/// properties here.
		/// </summary>
		public DateTime ScheduleStartTime 
		{
			get { return scheduleStartTime; }
			set { scheduleStartTime = value; }
		}

		public ScheduleRecurringOptions RunBetween
		{
			get { return runBetween; }
			set { runBetween = value; }
		}

		public bool ScheduleEnabled
		{
			get { return scheduleEnabled; }
			set { scheduleEnabled = value; }
		}

		# endregion
	}
	
	#region Job Step Sequence Data
	/// <summary>
	/// Job step base data class
	/// </summary>
	[Serializable]
	public class JobStepData : AuditData, IData
	{
		# region Private Members

		private int seqNbr;
		private string appName =  String.Empty;
		private string jobName = String.Empty;
		private string stepName = String.Empty;

		# endregion

		public JobStepData()
		{
			// Empty Constructor
		}

		#region Properties

		public String AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string JobName
		{
			get { return jobName; }
			set { jobName = value; }
		}

		/// <summary>
		/// This is the only JobStepData member that JobDataAudit's constructor reads; the AppName,
		/// JobName and SeqNbr of each step are not carried into the audit copy.
		/// </summary>
		public string StepName
		{
			get { return stepName; }
			set { stepName = value; }
		}

		public int SeqNbr
		{
			get { return seqNbr; }
			set { seqNbr = value; }
		}

		public string ModUser 
		{
			get{ return modUser; }
			set{ modUser = value; }
		}

		public DateTime ModDate 
		{
			get{ return modDate; }
			set{ modDate = DateTimeValue.SetDateTime(value); }
		}

		# endregion
	}
	#endregion

	/// <summary>
	/// Holds selected columns from a job row
	/// </summary>
	[Serializable]
	public class JobDataAudit : AuditData, IData
	{
		# region Private Members

		private bool enabled = false;
		private int  seqnbr = 0;
		private DateTime datetime;
		/// <summary>
		/// This field has no initializer, so a JobDataAudit made with the parameterless constructor
		/// starts CompletedDateTime at DateTime.MinValue, whereas a new JobData starts it at
		/// ScheduleData.LowDate.
		/// </summary>
		private DateTime compdatetime;
		private int statusCode = 0;
		/// <summary>
		/// Holds step names only, as strings. It is null after the parameterless constructor and a
		/// fresh list after the copying one.
		/// </summary>
		private ArrayList jobSteps;
		private bool runOnce = false;
		private int restartStepSeqNbr;
		private int restartOperationSeqNbr;
		private bool scheduleEnabled = false;
		private DateTime nextRunDate;
		private DateTime scheduleStartTime;
		private string appName = String.Empty;
		private string newName = String.Empty;
		private string name = String.Empty;
		private string description = String.Empty;
		private string stepName = String.Empty;
		private string paramList = String.Empty;
		private string schedName = String.Empty;
		private string computerGroup = String.Empty;
		private string restartStepName = String.Empty;
		private string restartOperationName = String.Empty;

		# endregion
		
		public JobDataAudit()
		{
			// For serialization
		}

		/// <summary>
		/// Copies jd property by property through this class's own setters, so the four date values
		/// that use SetDateTime pass through DateTimeValue.SetDateTime again on the way in. jd must
		/// not be null, and jd.JobSteps must be set, or a NullReferenceException is thrown.
		/// </summary>
		public JobDataAudit( JobData jd )
		{
			AppName				= jd.AppName;
			CompletedDateTime	= jd.CompletedDateTime;
			ComputerGroup		= jd.ComputerGroup;
			DateTime			= jd.DateTime;
			Description			= jd.Description;
			Enabled				= jd.Enabled;
			ModDate				= jd.ModDate;
			ModUser				= jd.ModUser;
			Name				= jd.Name;
			NewName				= jd.NewName;
			NextRunDate			= jd.NextRunDate;
			StepName			= jd.StepName;
			ParamList			= jd.ParamList;
			RestartStepName		= jd.RestartStepName;
			RestartStepSeqNbr	= jd.RestartStepSeqNbr;
			RunOnce				= jd.RunOnce;
			SchedName			= jd.SchedName;
			ScheduleEnabled		= jd.ScheduleEnabled;
			ScheduleStartTime	= jd.ScheduleStartTime;
			SeqNbr				= jd.SeqNbr;
			StatusCode			= jd.StatusCode;

			// A new ArrayList is created, so the audit copy shares no list with jd. A SortedList
			// enumerates in key order: with keys 1, 2 and 3 mapped to steps named Load, Sort and
			// Send, JobSteps becomes Load, Sort, Send. Duplicate names are kept.
			JobSteps = new ArrayList();
			foreach(DictionaryEntry de in jd.JobSteps)
			{
				// Throws InvalidCastException if a value is not a JobStepData. A null value passes
				// the cast and then throws on StepName.
				JobStepData stepData = (JobStepData)de.Value;
				JobSteps.Add(stepData.StepName);
			}

		}

		#region Properties

		public String AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string NewName
		{
			get { return newName; }
			set { newName = value;}
		}

		
		public string Description
		{
			get{ return description; }
			set{ description = value; }
		}

		
		public bool Enabled
		{
			get{ return enabled; }
			set{ enabled = value; }
		}

		public ArrayList JobSteps
		{
			get{ return jobSteps; }
			set{ jobSteps = value; }
		}

		public string StepName
		{
			get{ return stepName; }
			set{ stepName = value; }
		}
		

		public int SeqNbr
		{
			get{ return seqnbr; }
			set{ seqnbr = value; }
		}

	
		public string ParamList
		{
			get{ return paramList; }
			set{ paramList = value; }
		}

		public string SchedName
		{
			get{ return schedName; }
			set{ schedName = value; }
		}

		public DateTime DateTime 
		{
			get	{ return datetime; }
			set	{ datetime = DateTimeValue.SetDateTime(value); }
		}

		public DateTime CompletedDateTime 
		{
			get	{ return compdatetime; }
			set { compdatetime = DateTimeValue.SetDateTime(value); }
		}
                			

		public string ComputerGroup 
		{
			get { return computerGroup; }
			set { computerGroup = value; }
		}

		public int StatusCode 
		{
			get{ return statusCode; }
			set{ statusCode = value; }
		}

		public bool RunOnce
		{
			get { return runOnce; }
			set { runOnce = value; }
		}

		public string RestartStepName
		{
			get { return restartStepName; }
			set { restartStepName = value; }
		}

		public int RestartStepSeqNbr
		{
			get { return restartStepSeqNbr; }
			set { restartStepSeqNbr = value; }
		}

		public string RestartOperationName
		{
			get { return restartOperationName; }
			set { restartOperationName = value; }
		}

		public int RestartOperationSeqNbr
		{
			get { return restartOperationSeqNbr; }
			set { restartOperationSeqNbr = value; }
		}

		public string ModUser 
		{
			get{ return modUser; }
			set{ modUser = value; }
		}

		public DateTime ModDate 
		{
			get{ return modDate; }
			set{ modDate = DateTimeValue.SetDateTime(value); }
		}

		public DateTime NextRunDate 
		{
			get	{ return nextRunDate; }
			set	{ nextRunDate = DateTimeValue.SetDateTime(value); }
		}

		public DateTime ScheduleStartTime 
		{
			get { return scheduleStartTime; }
			set { scheduleStartTime = value; }
		}

		public bool ScheduleEnabled
		{
			get { return scheduleEnabled; }
			set { scheduleEnabled = value; }
		}

		# endregion

	}
}
