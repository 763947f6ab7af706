/*
 * Carries a file's text or binary contents, size, times, attributes and a list of compiler errors.
 * It implements IData but does not derive from AuditData, so it has no modification fields.
 * CreationTime is clamped through SetDateTime, while LastWriteTime is kept as given.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class FileInfoData : IData {
		private string contents = String.Empty;
		/// <summary>
		/// Null until set, unlike Contents, which starts empty.
		/// </summary>
		private byte[] contentsBinary;
		private Int64 size;
		private DateTime creationTime;
		private DateTime lastWriteTime;
		private System.IO.FileAttributes attributes;
		private ArrayList compilerErrors;

		public string Contents {
			get { return contents; }
			set { contents = value; }
		}

		
		public byte[] ContentsBinary {
			get { return contentsBinary; }
			set { contentsBinary = value; }
		}

		public long Size
		{
			get { return size; }
			set { size = value; }
		}

		public DateTime CreationTime {
			get { return creationTime; }
			set { creationTime = DateTimeValue.SetDateTime(value); }
		}

		public DateTime LastWriteTime {
			get { return lastWriteTime; }
			set { lastWriteTime = value; }
		}

		public System.IO.FileAttributes Attributes {
			get { return attributes; }
			set { attributes = value; }
		}

		public ArrayList CompilerErrors {
			get { return compilerErrors; }
			set { compilerErrors = value; }
		}

	}
}
