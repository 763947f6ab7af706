/*
 * Carries what is needed to ask for one operation to run. That is the OperationData itself, its
 * job, step and dependency names, the computer group, the two computers involved, the requested
 * action, and the operation and step sequence numbers.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	#region RequestData
	/// <summary>
	/// This class holds information pertaining to requesting 
	/// the execution of an individual operation.
	/// </summary>
	[Serializable]
	public class RequestData : IData
	{
		#region Instance Variables
		/// <summary>
		/// Null until assigned through the OperationData property.
		/// </summary>
		private OperationData od;
		private string computerGroupName = string.Empty;
		private string stepName = string.Empty;
		private string jobName = string.Empty;
		private string dependencyName = string.Empty;
		private string raComputer = string.Empty;
		private string esComputer = string.Empty;
		private string queuePath = string.Empty;
		/// <summary>
		/// Action starts at its enum's zero value, and both sequence numbers start at 0, until set.
		/// </summary>
		private ActionType action;
		private int operationSeqNbr;
		private int stepSeqNbr;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// Request object constructor
		/// </summary>
		public RequestData()
		{
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public string ComputerGroupName
		{
			get
			{
				return computerGroupName;
			}
			set
			{
				// Computer names are trimmed on the way in, e.g. " host1 " becomes "host1". Step,
				// job and dependency names are stored exactly as given. A null computer name
				// throws NullReferenceException.
				computerGroupName = value.Trim();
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

		public string RaComputer
		{
			get
			{
				return raComputer;
			}
			set
			{
				// Follows the same trimming and null rule as ComputerGroupName.
				raComputer = value.Trim();
			}
		}
		
		public string EsComputer
		{
			get
			{
				return esComputer;
			}
			set
			{
				esComputer = value.Trim();
			}
		}
		
		public ActionType Action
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
	#endregion RequestData
}
