/*
 * Links one operator name to an alert list within an application, with the inherited modification
 * user and a ModDate clamped by DateTimeValue. Unlike the alert types it does not implement IData,
 * and its strings start null.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class AlertOperatorData : AuditData {
		private string appName;
		private string alertListName;
		private string operatorName;

		public AlertOperatorData() {
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string AlertListName {
			get { return alertListName; }
			set { alertListName = value; }
		}

		public string OperatorName {
			get { return operatorName; }
			set { operatorName = value; }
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
