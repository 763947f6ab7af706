/*
 * Holds an application's archive settings: a drive location, a default path and a default
 * retention period in days. It also carries the inherited modification user and a ModDate clamped
 * by DateTimeValue.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class ArchiveData : AuditData, IData {
		private string appName = String.Empty;
		private string driveLocation = String.Empty;
		private string defaultPath = String.Empty;
		/// <summary>
		/// Zero by default; the setter accepts any int, including negative values.
		/// </summary>
		private int defaultRetentionDays = 0;

		public ArchiveData() {
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string DriveLocation {
			get { return driveLocation; }
			set { driveLocation = value; }
		}

		public string DefaultPath {
			get { return defaultPath; }
			set { defaultPath = value; }
		}

		public int DefaultRetentionDays {
			get { return defaultRetentionDays; }
			set { defaultRetentionDays = value; }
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
