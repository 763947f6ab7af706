/*
 * Holds a computer group: its name, a NewName value, description, group type and the list of
 * member computers. It also carries the inherited modification user and a ModDate clamped by
 * DateTimeValue.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class ComputerGroupData : AuditData, IData {
		private string appName = String.Empty;
		private string name = String.Empty;
		/// <summary>
		/// No initializer, so NewName is null until set, while Name and Description start empty.
		/// </summary>
		private string newName;
		private string description = String.Empty;
		private ComputerGroupType type;
		/// <summary>
		/// Null until assigned. ComputerGroupDataAudit casts each element to
		/// ComputerGroupComputerData.
		/// </summary>
		private ArrayList computers;

		public ComputerGroupData() {
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public string NewName {
			get { return newName; }
			set { newName = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public ComputerGroupType Type {
			get { return type; }
			set { type = value; }
		}

		public ArrayList Computers {
			get { return computers; }
			set { computers = value; }
		}

		public string ModUser {
			get { return modUser; }
			set { modUser = value; }
		}

		public DateTime ModDate {
			get { return modDate; }
			set { modDate = DateTimeValue.SetDateTime(value); }
		}
	}
}
