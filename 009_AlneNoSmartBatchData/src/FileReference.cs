/*
 * Pairs a file type text and a path with a date. The only constructor needs all three values, so
 * the DateTime.MinValue initializer is always replaced. The date is stored without clamping.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable()]
	public class FileReference {
		private string fileType = String.Empty;
		private string path = String.Empty;
		private DateTime fileDateTime = DateTime.MinValue;
  
		public FileReference(string fileType, string path, DateTime fileDateTime) {
			this.fileType = fileType;
			this.path = path;
			this.fileDateTime = fileDateTime;
    
		}
  
    #region Public Properties
  
		public String FileType {
			get { return fileType; }
			set { fileType = value; }
		}

		public String Path
		{
			get { return path; }
			set { path = value; }
		}

		public DateTime FileDateTime {
			get { return fileDateTime; }
			set { fileDateTime = value; }
		}
    
		#endregion
  }
}
