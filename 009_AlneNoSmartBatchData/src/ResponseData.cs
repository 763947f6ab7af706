/*
 * Carries the outcome of one operation run. It holds where the operation ran, its job, step and
 * dependency, its exit code, status and message, three pass flags for separate checks, and details
 * of the computer that ran it. It repeats RequestData's job, step, dependency and sequence-number
 * fields.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	#region ResponseData
	/// <summary>
	/// This class holds the response values that were entered into the 
	/// database by the Operation.
	/// </summary>
	[Serializable]
	public class ResponseData : IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string jobName = string.Empty;
		private string stepName = string.Empty;
		private string dependencyName = string.Empty;
		private string message = string.Empty;
		private string computerGroupName = string.Empty;
		private string computer = string.Empty;
		/// <summary>
		/// The three check flags start true, so a flag that is never set reads as passed. ExitCode
		/// starts at 0.
		/// </summary>
		private bool successExitCode = true;
		private bool successKeyword = true;
		private bool successRunThreshold = true;
		private int exitCode;
		/// <summary>
		/// Null until set.
		/// </summary>
		private OperationData od;
		private StatusCodeValue status;
		/// <summary>
		/// Null until set. It points to the RAServerData object describing the computer, kept apart
		/// from the Computer string.
		/// </summary>
		private RAServerData raServerData;
		private int operationSeqNbr;
		private int stepSeqNbr;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// ResponseData object constructor
		/// </summary>
		public ResponseData()
		{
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
		public string ComputerGroupName
		{
			get
			{
				return computerGroupName;
			}
			set
			{
				// Trims the value, e.g. "grp1 " becomes "grp1". A null value throws
				// NullReferenceException. Computer follows the same rule.
				computerGroupName = value.Trim();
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
				computer = value.Trim();
			}
		}		

		public string JobName
		{
			get
			{
				return jobName;
			}
			set
			{
				jobName = value;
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
		
		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
				// Every single quote is replaced by a space, e.g. "can't start" becomes "can t
				// start". A null message throws NullReferenceException at Replace, after the field
				// has already been set to null.
				message = message.Replace("'", " ");
			}
		}
		
		public OperationData OperationData
		{
			get
			{
				return od;
			}
			set
			{
				od = value;
			}
		}		

		/// <summary>
		/// Starts at StatusCodeValue's zero value until assigned.
		/// </summary>
		public StatusCodeValue Status
		{
			get
			{
				return status;
			}
			
			set
			{
				status = value;
			}
		}
		
		public bool SuccessExitCode
		{
			get
			{
				return successExitCode;
			}
			set
			{
				successExitCode = value;
			}
		}
		
		public bool SuccessKeyword
		{
			get
			{
				return successKeyword;
			}
			set
			{
				successKeyword = value;
			}
		}
		
		public bool SuccessRunThreshold
		{
			get
			{
				return successRunThreshold;
			}
			set
			{
				successRunThreshold = value;
			}
		}
		
		public RAServerData RAServerData
		{
			get
			{
				return raServerData;
			}
			set
			{
				raServerData = value;
			}
		}
		
		public int ExitCode
		{
			get
			{
				return exitCode;
			}
			
			set
			{
				exitCode = value;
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
		#endregion Public Properties
	}
	#endregion ResponseData
}
