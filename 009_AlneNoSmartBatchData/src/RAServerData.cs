/*
 * Describes one computer that runs operations: its name, processor count, processor level and a
 * CPU total, with audit user and date. ResponseData carries one of these.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// RA Server Data.
	/// </summary>
	[Serializable]
	public class RAServerData : AuditData
	{
		#region Instance Variables
		private string computer = string.Empty;
		/// <summary>
		/// The processor count and level start at 1 and the CPU total at 0, so an instance that was
		/// never filled reports one processor.
		/// </summary>
		private int numProcessors = 1;
		private int processorLevel = 1;
		private decimal totalCpu = 0;
		#endregion

		//
		// Accessors
		//
		#region Public Properties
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
		
		public int NumProcessors
		{
			get
			{
				return numProcessors;
			}

			set
			{
				numProcessors = value;
			}
		}
		
		public int ProcessorLevel
		{
			get
			{
				return processorLevel;
			}

			set
			{
				processorLevel = value;
			}
		}

		/// <summary>
		/// decimal keeps the CPU total exact in base ten.
		/// </summary>
		public decimal TotalCpu
		{
			get
			{
				return totalCpu;
			}

			set
			{
				totalCpu = value;
			}
		}
		
		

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
		public DateTime ModDate
		{
			get
			{
				return modDate;
			}
			set
			{
				modDate = DateTimeValue.SetDateTime(value);
			}
		}
		#endregion Public Properties
	}
}
