/*
 * Records one history entry: the instance, object, step and operation it concerns, a log event
 * code and text, the user, output file, computer, priority and exit code. EntryDate and the
 * inherited ModDate are clamped by DateTimeValue.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class HistoryData : AuditData, IData {
		private Guid instanceId = Guid.Empty;
		private DateTime entryDate;
		private string appName = String.Empty;
		private Guid objectId;
		private string objectName = String.Empty;
		private string objectType = String.Empty;
		private string stepName = String.Empty;
		private string operationName = String.Empty;
		private int logEventCd;
		private string logEvent = String.Empty;
		private string userName = String.Empty;
		private string outputFile = String.Empty;
		private string computer = String.Empty;
		private int basePriority = 0;
		private int exitCode = 0;

		/// <summary>
		/// Takes a given instance id. Passing Guid.Empty means the getter generates one on first
		/// read.
		/// </summary>
		public HistoryData(System.Guid guid) {
			this.instanceId = guid;
		}

		public HistoryData() {
		}

		public System.Guid InstanceId {
			get {
				// Fills an empty id lazily, so the first read fixes a new Guid and later reads
				// return the same one. Setting Guid.Empty makes the next read generate a fresh id.
				if (this.instanceId.CompareTo(System.Guid.Empty) == 0) {
					this.instanceId = System.Guid.NewGuid();
				}

				return this.instanceId;
			}

			set { this.instanceId = value; }
		}

		public DateTime EntryDate {
			get { return entryDate; }
			set { entryDate = DateTimeValue.SetDateTime(value); }
		}

		public string AppName {
			get { return appName; }
			set { appName = value; }
		}

		public string ObjectName {
			get { return objectName; }
			set { objectName = value; }
		}

		public string ObjectType {
			get { return objectType; }
			set { objectType = value; }
		}

		public string StepName {
			get { return stepName; }
			set { stepName = value; }
		}

		public string OperationName {
			get { return operationName; }
			set { operationName = value; }
		}

		public int LogEventCd {
			get { return logEventCd; }
			set { logEventCd = value; }
		}

		public string LogEvent {
			get { return logEvent; }
			set { logEvent = value;
				// Single quotes become spaces, so it's done is stored as it s done. A null value
				// throws NullReferenceException at this Replace call.
				logEvent = logEvent.Replace("'", " ");
			}
		}

		public string UserName {
			get { return userName; }
			set { userName = value; }
		}

		public string OutputFile {
			get { return outputFile; }
			set { outputFile = value; }
		}

		public string Computer {
			get { return computer; }
			set { computer = value; }
		}

		public int BasePriority {
			get { return basePriority; }
			set { basePriority = value; }
		}

		public int ExitCode {
			get { return exitCode; }
			set { exitCode = value; }
		}

		public Guid ObjectId {
			get { return objectId; }
			set { objectId = value; }
		}
	}
}
