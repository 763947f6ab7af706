/*
 * Carries an application's name, description, archive location and a numeric options value, plus
 * the inherited modification user and a ModDate clamped by DateTimeValue.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class ApplicationData : AuditData, IData {
		private string appName = String.Empty;
		private string description = String.Empty;
		private string archiveLocation = String.Empty;
		/// <summary>
		/// This 64-bit value is stored and returned unchanged; nothing in this type interprets it.
		/// </summary>
		private long customOptions = 0;

		public ApplicationData() {
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public string ArchiveLocation {
			get { return archiveLocation; }
			set { archiveLocation = value; }
		}

		public long CustomOptions {
			get { return customOptions; }
			set { customOptions = value; }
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
