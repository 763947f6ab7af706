using System;
using System.Collections;
using System.IO;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade
{
	#region History
	/// <summary>
	/// History facade class.
	/// </summary>
	/// <remarks>
	/// This class implements the main method for managing the history information. 
	/// This class is the interface between the History methods and it's user.
	/// </remarks>
	/// <example>
	/// n/a
	/// </example>
	/// <seealso cref="IHistory"/>
	///	<seealso cref="HistoryData"/>
	///	<seealso cref="Validation"/>
	public class History : MarshalByRefObject, IHistory
	{
		/// <seealso cref="System.MarshalByRefObject"/>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region Working Methods
		#region Public
		/// <seealso cref="IHistory"/>
		public SortedList Items (string appName, string inTypes)
		{
			Authorize.CheckSecurity(Roles.All);
			return HistoryListManager.Instance (appName, inTypes).HistoryList;
		}

		/// <seealso cref="IHistory"/>
		public SortedList Items (string appName, HistoryListType listType, string objectType, string objectName, string inTypes)
		{
			Authorize.CheckSecurity(Roles.All);
			return HistoryListManager.Instance (appName, listType, objectType, objectName, inTypes).HistoryList;
		}

		/// <seealso cref="IHistory"/>
		public SortedList Items (string appName, HistoryListType listType, string objectType, string objectName, string inTypes, string domainName, string userName)
		{
			Authorize.CheckSecurity(Roles.All);
			return HistoryListManager.Instance (appName, listType, objectType, objectName, inTypes, domainName, userName).HistoryList;
		}

		/// <seealso cref="IHistory"/>
		public SortedList Items (string appName, string objectType, string objectName, HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes)
		{
			Authorize.CheckSecurity(Roles.All);
			return HistoryListManager.Instance (appName, objectType, objectName, dateSpecifier, dateTime, inTypes).HistoryList;
		}

		/// <seealso cref="IHistory"/>
		public SortedList Items (string appName, string objectType, string objectName, HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes, string domainName, string userName)
		{
			Authorize.CheckSecurity(Roles.All);
			return HistoryListManager.Instance (appName, objectType, objectName, dateSpecifier, dateTime, inTypes, domainName, userName).HistoryList;
		}

		/// <seealso cref="System.IDisposable">IDisposable</seealso>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <seealso cref="System.IDisposable">IDisposable</seealso>
		protected virtual void Dispose(bool disposing) 
		{
			// Do nothing.  If the class holds onto disposable objects, they should be disposed from this method.
		}

		/// <seealso cref="IHistory"/>
		public void Add (HistoryData history)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators, Roles.EndUser);
			HistoryWriter.Write(history);
		}

		/// <seealso cref="IHistory"/>
		public void DeleteNotification(string appName)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators);
			HistoryWriter.DeleteAllNotification(appName);
		}

		/// <seealso cref="IHistory"/>
		public void DeleteAll(string appName)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators);
			HistoryWriter.DeleteAll(appName);
		}

		/// <seealso cref="IHistory"/>
		public void DeleteAllInRange(string appName, DateTime startDate, DateTime endDate)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators);
			HistoryWriter.DeleteAllInRange(appName, startDate, endDate);
		}

		/// <seealso cref="IHistory"/>
		public void DeleteList (ArrayList historyList)
		{
			Authorize.CheckSecurity(Roles.Administrators, Roles.Operators);
			HistoryWriter.DeleteList(historyList);
		}

		/// <seealso cref="IHistory"/>
		public FileInfoData GetApplicationLogFile(HistoryData historyData)
		{
			Authorize.CheckSecurity(Roles.All);
			// Only a file that the group's history names as an output file is read.
			bool logged = false;
			foreach (HistoryData hd in HistoryListManager.Instance(historyData.AppName, null).HistoryList.Values)
				logged = logged || (hd.OutputFile != null && hd.OutputFile.Length > 0 && hd.OutputFile == historyData.OutputFile);
			if (!logged)
				throw new Validation(new ArrayList(new string[] { "The file (" + historyData.OutputFile + ") is not an output file in the history of (" + historyData.AppName + ")." }));
			FileInfoData fileInfoData = new FileInfoData();
			Util.FileUtil fileUtil = new AlneNo.SmartBatch.Util.FileUtil();
			string fileContents = fileUtil.GetFileContents(historyData.OutputFile);
			fileInfoData.Contents = fileContents;

			FileInfo fileInfo = new FileInfo(historyData.OutputFile);
			fileInfoData.Attributes = fileInfo.Attributes;
			fileInfoData.LastWriteTime = fileInfo.LastWriteTime;
			fileInfoData.CreationTime = fileInfo.CreationTime;
			fileInfoData.Size = fileInfo.Length;
			return fileInfoData;
		}
		#endregion Public
		#endregion Working Methods
		#region Utility Methods
		#region Private
		private ArrayList errors = new ArrayList();
		/// <summary>
		/// This method, Validates the HistoryData format and required data.
		/// </summary>
		/// <param name="history">HistoryData object to be validated.</param>
		/// <exception cref="Validation">Thrown when the validation of the HistoryData 
		/// fails.</exception>
		///	<seealso cref="HistoryData"/>
		///	<seealso cref="Validation"/>
		void DeleteValidate (HistoryData history)
		{
			HistoryValidate hv = new HistoryValidate(errors);
			if (hv.errors.Count > 0)
			{
				throw new Validation(errors);
			}
		}

		/// <summary>
		/// This method, Validates the HistoryData format and required data.
		/// </summary>
		/// <param name="history">HistoryData object to be validated.</param>
		/// <exception cref="Validation">Thrown when the validation of the HistoryData 
		/// fails.</exception>
		///	<seealso cref="HistoryData"/>
		///	<seealso cref="Validation"/>
		void Validate (HistoryData history)
		{
			HistoryValidate hv = new HistoryValidate(errors);
			if (hv.errors.Count > 0)
			{
				throw new Validation(errors);
			}
		}

		/// <summary>
		/// Deconstructor, invokes the Dispose method with 'False'
		/// </summary>
		~History()
		{
			Dispose(false);
		}
		#endregion Private
		#endregion Utility Methods
	}
	#endregion History

	#region HistoryValidate
	/// <summary>
	/// HistoryValidate class contains validation methods consumed by the History class.
	/// </summary>
	/// <seealso cref="Validate">Validate</seealso>
	/// <seealso cref="Validation">Validation</seealso>
	/// <seealso cref="HistoryData">HistoryData</seealso>
	[Serializable]
	public class HistoryValidate : Validate
	{
		/// <seealso cref="System.Runtime.Serialization.ISerializable">ISerializable</seealso>
		public HistoryValidate(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			errors = (ArrayList) info.GetValue("errors",typeof(ArrayList));
		}

		/// <seealso cref="System.Runtime.Serialization.ISerializable">ISerializable</seealso>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			info.AddValue("errors",errors);
			base.GetObjectData(info, context);
		}

		internal HistoryValidate(ArrayList errors)
		{
			this.errors = errors;
		}
	}
	#endregion HistoryValidate
}
