/*
 * Records one status event for an object of an application. It holds which operation and step ran
 * on which computer, the status code and detail, the time of the event, an original and a next
 * date and time, and an action value. The constructor starts both the original and the next times
 * at ScheduleData.LowDate.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	#region StatusData
	/// <summary>
	/// This class hold information pertaining to the response
	/// of the operation that ran.
	/// </summary>
	[Serializable]
	public class StatusData : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string computer = string.Empty;
		private int operationSeqNbr;
		private int stepSeqNbr;
		private string objectName = string.Empty;
		private string objectType = string.Empty;
		/// <summary>
		/// The constructor does not set it, so it reads as DateTime.MinValue until assigned.
		/// </summary>
		private DateTime statusDateTime;
		private StatusCodeValue statusCode;
		private string operationName = string.Empty;
		private string stepName = string.Empty;
		private string dependencyName = string.Empty;
		private DateTime originalDateTime;
		private DateTime nextDateTime;
		private string statusDetail = string.Empty;
		/// <summary>
		/// StatusCode and Action start at their enums' zero values, and the sequence numbers start
		/// at 0.
		/// </summary>
		private StatusAction action;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// StatusData object constructor
		/// </summary>
		public StatusData()
		{
			// The field is written directly, which bypasses DateTimeValue.SetDateTime, while
			// NextDateTime is assigned through its setter, which applies it. Reading
			// ScheduleData.LowDate triggers ScheduleData's static initialization if it has not yet
			// run.
			originalDateTime = ScheduleData.LowDate;
			NextDateTime = ScheduleData.LowDate;
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public string AppName
		{
			get
			{
				return appName;
			}
			set
			{
				appName = value;
			}
		}
		
		public int OperationSeqNbr
		{
			get
			{
				return operationSeqNbr;
			}
			set
			{
				operationSeqNbr = value;
			}
		}
		
		public int StepSeqNbr
		{
			get
			{
				return stepSeqNbr;
			}
			set
			{
				stepSeqNbr = value;
			}
		}

		public DateTime StatusDateTime
		{
			get
			{
				return statusDateTime;
			}
			set
			{
				statusDateTime = DateTimeValue.SetDateTime(value);
			}
		}
		public string Computer
		{
			get
			{
				return computer;
			}
			set
			{
				computer = value;
			}
		}
		public string ObjectName
		{
			get
			{
				return objectName;
			}
			set
			{
				objectName = value;
			}
		}
		
		public string ObjectType
		{
			get
			{
				return objectType;
			}
			set
			{
				objectType = value;
			}
		}
		
		public StatusCodeValue StatusCode
		{
			get
			{
				return statusCode;
			}
			set
			{
				statusCode = value;
			}
		}		

		public string OperationName
		{
			get
			{
				return operationName;
			}
			set
			{
				operationName = value;
			}
		}

		public string StepName
		{
			get
			{
				return stepName;
			}
			set
			{
				stepName = value;
			}
		}
		
		public string DependencyName
		{
			get
			{
				return dependencyName;
			}
			set
			{
				dependencyName = value;
			}
		}
		
		public DateTime OriginalDateTime
		{
			get
			{
				return originalDateTime;
			}
			set
			{
				originalDateTime = DateTimeValue.SetDateTime(value);
			}
		}
		
		public DateTime NextDateTime
		{
			get
			{
				return nextDateTime;
			}
			set
			{
				nextDateTime = DateTimeValue.SetDateTime(value);
			}
		}
		
		public string StatusDetail
		{
			get
			{
				return statusDetail;
			}
			set
			{
				statusDetail = value;
				// Single quotes become spaces, e.g. "won't run" becomes "won t run". A null detail
				// leaves the field null and then throws NullReferenceException.
				statusDetail = statusDetail.Replace("'", " ");
			}
		}
		
		/// <summary>
		/// modUser is the backing field inherited from AuditData.
		/// </summary>
		public string ModUser
		{
			get
			{
				return modUser;
			}
			set
			{
				modUser = value;
			}
		}
		
		public StatusAction Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
			}
		}
		#endregion Public Properties
	}
	#endregion StatusData
}
