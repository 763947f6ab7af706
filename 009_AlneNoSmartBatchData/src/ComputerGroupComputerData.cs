/*
 * Describes one computer's membership in a computer group: an enabled flag, processor figures, an
 * operation limit and a status text. It also carries the inherited modification user and a clamped
 * ModDate. ComputerGroupDataAudit reads only ComputerName from each entry in a group's Computers
 * list.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable()]
	public class ComputerGroupComputerData : AuditData
	{
		private string appName = String.Empty;
		private string groupName = String.Empty;
		private string computerName = String.Empty;
		private bool enabled = false;
		/// <summary>
		/// The three processor values and MaxOperations start at zero and are stored as given;
		/// nothing here checks their ranges.
		/// </summary>
		private int cpu = 0;
		private int cpuLevel = 0;
		private int cpuNum = 0;
		private int maxOperations = 0;
		/// <summary>
		/// Status is free text that starts empty; the code here gives it no fixed set of values.
		/// </summary>
		private string status = String.Empty;

		public ComputerGroupComputerData()
		{
		}

		public string AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string GroupName
		{
			get { return groupName; }
			set { groupName = value; }
		}

		public string ComputerName
		{
			get { return computerName; }
			set { computerName = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		public int Cpu
		{
			get { return cpu; }
			set { cpu = value; }
		}

		public int CpuLevel
		{
			get { return cpuLevel; }
			set { cpuLevel = value; }
		}

		public int CpuNum
		{
			get { return cpuNum; }
			set { cpuNum = value; }
		}

		public string Status
		{
			get { return status; }
			set { status = value; }
		}

		public int MaxOperations
		{
			get { return maxOperations; }
			set { maxOperations = value; }
		}

		public string ModUser
		{
			get { return modUser; }
			set { modUser = value; }
		}

		public DateTime ModDate
		{
			get { return modDate; }
			set { modDate = DateTimeValue.SetDateTime(value); }
		}
	}
}
