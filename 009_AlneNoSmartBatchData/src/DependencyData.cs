/*
 * Holds one dependency's settings for an application: its object, a comparison object, file and
 * directory watch options, and a .NET assembly, type and method. It also holds timeout and wait
 * values and file event flags. Fields for every kind of dependency sit side by side, and this type
 * neither clears nor checks the fields that a given DependencyType would not use. ModDate is
 * clamped by DateTimeValue.
 */
using System;

namespace AlneNo.SmartBatch.Data {
	[Serializable()]
	public class DependencyData : AuditData, IData {
		private string appName = String.Empty;
		private string name = String.Empty;
		private string objectName = String.Empty;
		private string objectType = String.Empty;
		private string description = String.Empty;
		private string compObjectName = String.Empty;
		private string compObjectType = String.Empty;
		private string fileName = String.Empty;
		private string fileString = String.Empty;
		/// <summary>
		/// No initializer, so NewName is null until set, while the other strings start empty.
		/// </summary>
		private string newName;
		private bool searchSpec;
		private FileSetting fileAttribute;
		private DependencyFileCondition condition;
		private string paramName = String.Empty;
		private bool enabled = false;
		private string dirName = String.Empty;
		/// <summary>
		/// Starts as NotifyFilters value zero, with no filter flags set, until assigned.
		/// </summary>
		private System.IO.NotifyFilters dirFilter;
		private DependencyTypes dependencyType;
		/// <summary>
		/// False by default and stored only; nothing here checks FileName against it.
		/// </summary>
		private bool fileUseRegEx = false;

		/// <summary>
		/// The assembly, type and method names are plain strings; nothing here loads or resolves
		/// them.
		/// </summary>
		private string dotNetAssembly = String.Empty;
		private string dotNetMethod = String.Empty;
		private string dotNetType = String.Empty;

		private bool checkSubDirs = false;

		/// <summary>
		/// The timeout and wait values default to zero and accept any int, including negative
		/// values.
		/// </summary>
		private bool continueAfterTimeout;
		private int timeoutMinutes;
		private int waitBefore;
		private int waitAfter;

		/// <summary>
		/// The four file event flags are independent booleans, all false by default, so any
		/// combination, including none, can be stored.
		/// </summary>
		private bool fileCreated;
		private bool fileDeleted;
		private bool fileRenamed;
		private bool fileChanged;

		/// <summary>
		/// Defaults to zero and is stored as given.
		/// </summary>
		private int objectToObjectCompMinutes;

		public DependencyData() {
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

		public string ObjectName {
			get { return objectName; }
			set { objectName = value; }
		}

		public string ObjectType {
			get { return objectType; }
			set { objectType = value; }
		}

		public DependencyTypes DependencyType {
			get { return dependencyType; }
			set { dependencyType = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		public string CompObjectName {
			get { return compObjectName; }
			set { compObjectName = value; }
		}

		public string CompObjectType {
			get { return compObjectType; }
			set { compObjectType = value; }
		}

		public string FileName {
			get { return fileName; }
			set { fileName = value; }
		}

		public string FileString {
			get { return fileString; }
			set { fileString = value; }
		}

		public bool SearchSpec {
			get { return searchSpec; }
			set { searchSpec = value; }
		}

		public FileSetting FileAttribute {
			get { return fileAttribute; }
			set { fileAttribute = value; }
		}

		public DependencyFileCondition Condition {
			get { return condition; }
			set { condition = value; }
		}

		public string ParamName {
			get { return paramName; }
			set { paramName = value; }
		}

		public bool Enabled {
			get { return enabled; }
			set { enabled = value; }
		}

		public string DirName {
			get { return dirName; }
			set { dirName = value; }
		}
		public System.IO.NotifyFilters DirFilter {
			get { return dirFilter; }
			set { dirFilter = value; }
		}
		public string DotNetAssembly {
			get { return dotNetAssembly; }
			set { dotNetAssembly = value; }
		}

		public string DotNetType {
			get { return dotNetType; }
			set { dotNetType = value; }
		}

		public string DotNetMethod {
			get { return dotNetMethod; }
			set { dotNetMethod = value; }
		}

		public bool CheckSubDirs {
			get { return checkSubDirs; }
			set { checkSubDirs = value; }
		}

		public bool ContinueAfterTimeout {
			get { return continueAfterTimeout; }
			set { continueAfterTimeout = value; }
		}

		public int TimeoutMinutes {
			get { return timeoutMinutes; }
			set { timeoutMinutes = value; }
		}

		public int WaitBefore {
			get { return waitBefore; }
			set { waitBefore = value; }
		}

		public int WaitAfter {
			get { return waitAfter; }
			set { waitAfter = value; }
		}

		public bool FileCreated {
			get { return fileCreated; }
			set { fileCreated = value; }
		}

		public bool FileDeleted {
			get { return fileDeleted; }
			set { fileDeleted = value; }
		}

		public bool FileRenamed {
			get { return fileRenamed; }
			set { fileRenamed = value; }
		}

		public bool FileChanged {
			get { return fileChanged; }
			set { fileChanged = value; }
		}

		public int ObjectToObjectCompMinutes {
			get { return objectToObjectCompMinutes; }
			set { objectToObjectCompMinutes = value; }
		}

		public bool FileUseRegEx {
			get { return fileUseRegEx; }
			set { fileUseRegEx = value; }
		}

		public String ModUser {
			get { return modUser; }
			set { modUser = value; }
		}

		/// <summary>
		/// Passing DateTime.MinValue stores 1800-01-01, not year 1, because SetDateTime raises it
		/// to that floor.
		/// </summary>
		public DateTime ModDate {
			get { return modDate; }
			set { modDate = DateTimeValue.SetDateTime(value); }
		}

	}
}
