/*
 * Holds an alert's settings for one application: its name, OriginalName, description, a system
 * flag and a sorted collection of operators. It also carries the inherited modification user and a
 * ModDate clamped by DateTimeValue.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class AlertData : AuditData, IData {
		private string appName = String.Empty;
		private string name = String.Empty;
		private string originalName = String.Empty;
		private string description = String.Empty;
		private bool systemList = false;
		/// <summary>
		/// Starts null, not empty. AlertDataAudit treats null as no operators and casts each value
		/// in this list to AlertOperatorData.
		/// </summary>
		private SortedList alertOperators = null;

		public AlertData() {
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public string OriginalName {
			get { return originalName; }
			set { originalName = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public bool SystemList {
			get { return systemList; }
			set { systemList = value; }
		}

		public SortedList AlertOperators {
			get { return alertOperators; }
			set { alertOperators = value; }
		}

		public string ModUser {
			get { return modUser; }
			set { modUser = value; }
		}

		public DateTime ModDate {
			get { return modDate; }
			// Passing DateTime.MinValue stores 1800-01-01, not year 1, because SetDateTime raises
			// any earlier date to that floor.
			set { modDate = DateTimeValue.SetDateTime(value); }
		}
	}
}
