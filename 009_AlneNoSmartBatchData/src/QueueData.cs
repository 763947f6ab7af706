/*
 * One queued entry for an application. It records when and on which computer the entry was
 * created, an id, and a payload that may be any IData object, plus audit user and date.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Summary description for Queue.
	/// </summary>
	[Serializable]
	public class QueueData : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		/// <summary>
		/// Stored as given. Unlike ModDate, it is not passed through DateTimeValue.SetDateTime.
		/// </summary>
		private DateTime createDate;
		private string computerName = string.Empty;
		/// <summary>
		/// Null until set. The field holds the payload through its IData interface.
		/// </summary>
		private IData data;
		private int id;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		public QueueData()
		{
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public string AppName
		{
			get
			{
				return appName;
			}

			set
			{
				appName = value;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				return createDate;
			}
			set
			{
				createDate = value;
			}
		}
		
		public string ComputerName
		{
			get
			{
				return computerName;
			}
			set
			{
				// Trims surrounding whitespace, e.g. " host1 " becomes "host1". A null value
				// throws NullReferenceException.
				computerName = value.Trim();
			}
		}
		
		public IData Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}
		
		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		
		public string ModUser
		{
			get
			{
				return modUser;
			}
			set
			{
				modUser = value;
			}
		}
		
		public DateTime ModDate
		{
			get
			{
				return modDate;
			}
			set
			{
				modDate = DateTimeValue.SetDateTime(value);
			}
		}
		#endregion Public Properties
	}
}
