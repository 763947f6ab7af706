/*
 * Holds free text for an application, attached to an object that is identified by name and type
 * and filed under a category, with audit user and date.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class RunbookData : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string objectName = string.Empty;
		private string objectType = string.Empty;
		private string category = string.Empty;
		/// <summary>
		/// All text fields default to empty strings. They are stored exactly as given, with no
		/// trimming or quote replacement.
		/// </summary>
		private string userText = string.Empty;
		#endregion

		#region Constructors

		
		public RunbookData()
		{
		}

		#endregion Constructors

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
		
		public string ObjectName
		{
			get
			{
				return objectName;
			}

			set
			{
				objectName = value;
			}
		}

		public string ObjectType
		{
			get
			{
				return objectType;
			}

			set
			{
				objectType = value;
			}
		}
		
		
		
		public string Category
		{
			get
			{
				return category;
			}

			set
			{
				category = value;
			}
		}
		
		public string UserText
		{
			get
			{
				return userText;
			}

			set
			{
				userText = value;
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
		/// <summary>
		/// Dates pass through DateTimeValue.SetDateTime before storage. modUser and modDate live in
		/// AuditData.
		/// </summary>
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
