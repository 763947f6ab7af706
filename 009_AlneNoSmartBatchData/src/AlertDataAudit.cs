/*
 * Builds a flattened audit copy of an AlertData. The scalar fields are copied across, and the
 * sorted operator entries are reduced to a plain list of operator names. These fields have no
 * initializers, so the parameterless constructor leaves every string and the list null.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class AlertDataAudit : AuditData, IData {
		private string appName;
		private string name;
		private string originalName;
		private string description;
		private bool systemList;
		private ArrayList alertOperators;

		public AlertDataAudit() {
		}

		public AlertDataAudit(AlertData ad) {
			this.AppName = ad.AppName;
			this.Description = ad.Description;
			this.ModDate = ad.ModDate;
			this.ModUser = ad.ModUser;
			this.Name = ad.Name;
			this.OriginalName = ad.OriginalName;
			this.SystemList = ad.SystemList;

			// The list is created even when the source has no operators, so a copy built from an
			// AlertData never has a null AlertOperators.
			this.AlertOperators = new ArrayList();

			if (ad.AlertOperators != null) {
				// SortedList enumerates in key order, so the names are added in that order. Each
				// Value must be an AlertOperatorData, or the cast throws InvalidCastException.
				foreach (DictionaryEntry de in ad.AlertOperators) {
					AlertOperatorData od = (AlertOperatorData)de.Value;
					this.AlertOperators.Add(od.OperatorName);
				}
			}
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

		public ArrayList AlertOperators {
			get { return alertOperators; }
			set { alertOperators = value; }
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
