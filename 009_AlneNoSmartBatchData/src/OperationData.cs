/*
 * Holds every setting of one operation as a serializable property object. It covers the command
 * text and parameters, the computer group, working directory, window style, priority, credentials
 * and environment, and the scheduling, delay and retry values. It also holds the keyword and
 * exit-code conditions, the on-error target, and the start, success and failure alerts, messages
 * and attachments. Unlike JobData or ParamData, it does not derive from AuditData and declares its
 * own modUser and modDate. ComputerGroup trims its value, the DateTime, Retension, ModDate,
 * NextRunDate and CompletedDateTime setters pass through DateTimeValue.SetDateTime, and the rest
 * store what they are given.
 */
using System;
using System.Diagnostics;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Base data class for all operations objects
	/// </summary>
	[Serializable]
	public class OperationData : IData
	{
		# region Private Members

		private string appName =  String.Empty;

		private string name = String.Empty;
		private string newName = String.Empty;
		private string description = String.Empty;
		private string operationText = String.Empty;
		private string paramList = String.Empty;
		private string computerGroup = String.Empty;
		private string schedName = String.Empty;
		private int statusCode = 0;
		/// <summary>
		/// The date defaults differ by field. dateTime and scheduleStartTime start at
		/// DateTimeValue.DateTimeMinValue and retension at DateTimeValue.DateTimeMaxValue, while
		/// nextRunDate starts at default(DateTime) and modDate at DateTime.MinValue. A caller
		/// testing whether a date was ever set must compare against the default that field actually
		/// starts with.
		/// </summary>
		private DateTime dateTime = DateTimeValue.DateTimeMinValue;
		private string outputLogFile = String.Empty;
		private string outputAppFile = String.Empty;
		/// <summary>
		/// This field has no initializer, so it starts at the zero value of ProcessWindowStyle,
		/// which is Normal.
		/// </summary>
		private System.Diagnostics.ProcessWindowStyle executeStyle;
		private bool enabled;
		private OnExit onExitAction; 
		private int delayTime = 0;
		private int retries = 0;
		private string alertName = String.Empty;
		private string alertNameStart = String.Empty;
		private string alertNameSuccess = String.Empty;
		private string alertNameFailure = String.Empty;
		private string attachFileStart = String.Empty;
		private string attachFileSuccess = String.Empty;
		private string attachFileFailure = String.Empty;
		private string workingDir = String.Empty;
		private bool attachLogFileStart;
		private bool attachLogFileSuccess;
		private bool attachLogFileFailure;
		private NotifyOption notifyOn;
		private LogOption logging;
		private LogLocation logTo;
		private ProcessPriorityClass priority;
		private int lessThan = 0;
		private int moreThan = 0;
		private OperationRunTimeUnit lessThanUnit;
		private OperationRunTimeUnit moreThanUnit;
		private string onErrorObjectName = String.Empty;
		private string onErrorObjectType = String.Empty;
		private bool terminate;
		private bool runOnce;
		private string msgStart = String.Empty;
		private string msgSuccess = String.Empty;
		private string msgFailure = String.Empty;
		private string keywordExpression = String.Empty;
		/// <summary>
		/// The keyword check and the exit-code check each keep an expression, a match count and an
		/// ExitCondition in separate fields. Nothing here ties the count to the expression or
		/// checks that the expression parses.
		/// </summary>
		private string exitCodeExpression = String.Empty;
		private int keywordMatchCount = 0;
		private ExitCondition keywordCondition;
		private int exitCodeMatchCount = 0;
		private ExitCondition exitCodeCondition;
		private string userId = String.Empty;
		/// <summary>
		/// Password and ConfirmPassword are held as two independent strings, and this class never
		/// compares them.
		/// </summary>
		private string password = String.Empty;
		private string confirmPassword = String.Empty;
		private bool passwordChange;
		private bool interact;
		private string env = String.Empty;
		private bool scheduleEnabled = false;
		private DateTime nextRunDate;
		private DateTime scheduleStartTime = DateTimeValue.DateTimeMinValue;
		private ScheduleRecurringOptions runBetween;
		private DateTime retension = DateTimeValue.DateTimeMaxValue;
		/// <summary>
		/// A 64-bit value stored and returned as given; nothing in this class reads its bits.
		/// </summary>
		private long customOptions = 0;
		private bool keywordMatchCase = false;
		/// <summary>
		/// specificComputer is the only bool field here that starts true; every other bool field
		/// starts false.
		/// </summary>
		private bool specificComputer = true;
		/// <summary>
		/// The completion time starts at ScheduleData.LowDate rather than at either of the
		/// DateTimeValue defaults used above.
		/// </summary>
		private DateTime compdatetime = ScheduleData.LowDate;
		private string sourceFile = String.Empty;
		/// <summary>
		/// Declared in this class because it does not derive from AuditData. ModUser and ModDate
		/// read and write these fields, which start at String.Empty and DateTime.MinValue.
		/// </summary>
		private string modUser = String.Empty;
		private DateTime modDate = DateTime.MinValue;


		# endregion
		

		public OperationData()
		{
			// Empty Constructor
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
			set	{ newName = value; }
		}

		public string Description
		{
			get{ return description; }
			set{ description = value; }
		}

		public string OperationText
		{
			get{ return operationText; }
			set{ operationText = value; }
		}

		public string ParamList
		{
			get	{ return paramList; }
			set	{ paramList = value; }
		}

		/// <summary>
		/// The setter trims leading and trailing white space, so " Group1 " is stored as "Group1".
		/// A null value throws from Trim.
		/// </summary>
		public string ComputerGroup 
		{
			get { return computerGroup; }
			set { computerGroup = value.Trim();}
		}

		public string SchedName
		{
			get { return schedName; }
			set { schedName = value; }
		}
		
		public int StatusCode 
		{
			get{ return statusCode; }
			set{ statusCode = value; }
		}

		public DateTime DateTime 
		{
			get{ return dateTime; }
			set{ dateTime = DateTimeValue.SetDateTime(value); }
		}

		public string OutputLogFile
		{
			get	{ return outputLogFile; }
			set	{ outputLogFile = value; }
		}

		public string OutputAppFile
		{
			get	{ return outputAppFile; }
			set	{ outputAppFile = value; }
		}


		public ProcessWindowStyle ExecuteStyle
		{
			get	{ return executeStyle; }
			set	{ executeStyle = value; }
		}
		
		public bool Enabled
		{
			get	{ return enabled; }
			set	{ enabled = value; }
		}

		public OnExit OnExitAction
		{
			get	{ return onExitAction; }
			set	{ onExitAction = value; }
		}

		/// <summary>
		/// Neither DelayTime nor Retries has a bound, so negative values are stored as given; both
		/// start at 0.
		/// </summary>
		public int DelayTime
		{
			get	{ return delayTime; }
			set	{ delayTime = value; }
		}
		
		public int Retries
		{
			get	{ return retries; }
			set	{ retries = value; }
		}

		public string AlertName 
		{
			get{ return alertName; }
			set{ alertName = value; }
		}

		public string AlertNameStart 
		{
			get { return alertNameStart; }
			set { alertNameStart = value; }
		}
		
		public string AlertNameSuccess 
		{
			get { return alertNameSuccess; }
			set { alertNameSuccess = value; }
		}
		
		public string AlertNameFailure 
		{
			get { return alertNameFailure; }
			set { alertNameFailure = value; }
		}

		public string AttachFileStart 
		{
			get	{ return attachFileStart; }
			set	{ attachFileStart = value; }
		}

		public string AttachFileSuccess 
		{
			get	{ return attachFileSuccess; }
			set	{ attachFileSuccess = value; }
		}

		public string AttachFileFailure 
		{
			get	{ return attachFileFailure; }
			set	{ attachFileFailure = value; }
		}

		public bool AttachLogFileStart
		{
			get	{ return attachLogFileStart; }
			set	{ attachLogFileStart = value; }
		}

		public bool AttachLogFileSuccess
		{
			get	{ return attachLogFileSuccess; }
			set	{ attachLogFileSuccess = value; }
		}

		public bool AttachLogFileFailure
		{
			get	{ return attachLogFileFailure; }
			set	{ attachLogFileFailure = value; }
		}

		public NotifyOption NotifyOn 
		{
			get	{ return notifyOn; }
			set	{ notifyOn = value; }
		}

		public LogOption Logging
		{
			get	{ return logging; }
			set	{ logging = value; }
		}

		public LogLocation LogTo
		{
			get	{ return logTo; }
			set	{ logTo = value; }
		}

		public ProcessPriorityClass Priority
		{
			get	{ return priority; }
			set{ priority = value; }
		}

		public string WorkingDir
		{
			get { return workingDir; }
			set { workingDir = value; }
		}

		/// <summary>
		/// LessThan and MoreThan are bare numbers that are read with LessThanUnit and MoreThanUnit
		/// to mean anything. Both start at 0, and no range or ordering between them is enforced.
		/// </summary>
		public int LessThan
		{
			get { return lessThan; }
			set { lessThan = value; }
		}

		public int MoreThan
		{
			get { return moreThan; }
			set { moreThan = value; }
		}


		public OperationRunTimeUnit LessThanUnit
		{
			get { return lessThanUnit; }
			set { lessThanUnit = value; }
		}

		public OperationRunTimeUnit MoreThanUnit
		{
			get { return moreThanUnit; }
			set { moreThanUnit = value; }
		}


		/// <summary>
		/// The on-error target is given by two free strings, and nothing here checks that they name
		/// an existing object.
		/// </summary>
		public string OnErrorObjectName
		{
			get { return onErrorObjectName; }
			set { onErrorObjectName = value; }
		}

		public string OnErrorObjectType
		{
			get { return onErrorObjectType; }
			set { onErrorObjectType = value; }
		}

		public bool Terminate
		{
			get { return terminate; }
			set	{ terminate = value; }
		}

		public bool RunOnce
		{
			get	{ return runOnce; }
			set	{ runOnce = value; }
		}

		public string MsgStart
		{
			get	{ return msgStart; }
			set	{ msgStart = value; }
		}

		public string MsgSuccess
		{
			get	{ return msgSuccess; }
			set	{ msgSuccess = value; }
		}

		public string MsgFailure
		{
			get	{ return msgFailure; }
			set	{ msgFailure = value; }
		}

		public string KeywordExpression 
		{
			get { return keywordExpression; }
			set { keywordExpression = value; }
		}
		
		
		public string ExitCodeExpression
		{
			get { return exitCodeExpression; }
			set { exitCodeExpression = value; }
		}

		public int KeywordMatchCount
		{
			get { return keywordMatchCount; }
			set { keywordMatchCount = value; }
		}

		public ExitCondition KeywordCondition
		{
			get { return keywordCondition; }
			set { keywordCondition = value; }
		}

		public int ExitCodeMatchCount
		{
			get { return exitCodeMatchCount; }
			set { exitCodeMatchCount = value; }
		}

		public ExitCondition ExitCodeCondition
		{
			get { return exitCodeCondition; }
			set { exitCodeCondition = value; }
		}

		public string UserId 
		{
			get	{ return userId; }
			set	{ userId = value; }
		}

		public string Password
		{
			get	{ return password; }
			set	{ password = value; }
		}

		public string ConfirmPassword
		{
			get	{ return confirmPassword; }
			set	{ confirmPassword = value; }
		}

		public bool PasswordChange
		{
			get	{ return passwordChange; }
			set	{ passwordChange = value; }
		}

		public bool Interact
		{
			get	{ return interact; }
			set	{ interact = value; }
		}

		public string Env
		{
			get	{ return env; }
			set	{ env = value; }
		}

		/// <summary>
		/// Assigned values go through DateTimeValue.SetDateTime like the other dates. The initial
		/// DateTimeValue.DateTimeMaxValue is set on the field directly, so it does not.
		/// </summary>
		public DateTime Retension
		{
			get	{ return retension; }
			set	{ retension = DateTimeValue.SetDateTime(value); }
		}

		public long CustomOptions
		{
			get	{ return customOptions; }
			set	{ customOptions = value; }
		}

		public bool SpecificComputer 
		{
			get	{ return specificComputer; }
			set	{ specificComputer = value; }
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

		/// <summary>
		/// Stored as assigned, without DateTimeValue.SetDateTime; a new object holds
		/// DateTimeValue.DateTimeMinValue here.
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

		public bool KeywordMatchCase 
		{
			get { return keywordMatchCase; }
			set { keywordMatchCase = value; }
		}

		public DateTime CompletedDateTime 
		{
			get	{ return compdatetime; }
			set { compdatetime = DateTimeValue.SetDateTime(value); }
		}

		public string SourceFile
		{
			get { return sourceFile; }
			set {sourceFile = value; }
		}
		# endregion

	}
}
